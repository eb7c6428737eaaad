/*
 * Stores a key-to-object table as two parallel lists, where a key and its value share the same
 * index. Every removal deletes from both lists together. Lookups find the key's index with
 * FindIndex and read the other list at that index, and value 0 doubles as the fallback result.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonObjectsListBase : MonoBehaviour
{
    public List<string> _objectKeys = new List<string>();
    public List<Object> _objectValues = new List<Object>();

    /// <summary>
    /// If obj is absent, FindIndex returns -1, and indexing the key list with it throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string GetKey(Object obj)
    {
        return _objectKeys[_objectValues.FindIndex(o =>
        {
			Debug.Log("Comparing list element " + (o == null ? "null" : o.name) + " with passed in object " + (obj == null ? "null" : obj.name), obj as GameObject);
        
			return o == obj;
        })];
    }

    public void DeleteKey(string key)
    {
        DeleteKey(_objectKeys.FindIndex(k =>
        {
            return k == key;
        }));
    }

    /// <summary>
    /// Index -1 is ignored; the string overload passes it for an unknown key.
    /// </summary>
    public void DeleteKey(int index)
    {
        if (index > -1)
        {
            _objectKeys.RemoveAt(index);
            _objectValues.RemoveAt(index);
        }
    }

    public bool HasValue(GameObject target)
    {
        return _objectValues.Contains(target);
    }

    public Object GetObject(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            // return this list's null ref
            return _objectValues[0];
        }
		// An unknown key logs an error against this list and returns the same element 0 that an
		// empty key gets.
		if (!_objectKeys.Contains(key))
		{
			Debug.LogError("Failed to find key '" + key+"' in common object list '"+ name+"'", gameObject);
            return _objectValues[0];
		}
        return _objectValues[_objectKeys.FindIndex(k =>
        {
            return k == key;
        })];
    }

    public void SetObject(string key, Object obj)
    {
        _objectValues[_objectKeys.FindIndex(k =>
        {
            return k == key;
        })] = obj;
    }
}
