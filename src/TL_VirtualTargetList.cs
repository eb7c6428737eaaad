/*
 * Scene singleton mapping string keys to scene objects through two parallel lists, where index i
 * of _targetKeys names the object at index i of _targetValues. The virtual keyframe targets save a
 * key with GetKey and turn it back into an object with GetObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class TL_VirtualTargetList : SceneSingleton<TL_VirtualTargetList>
{
	public List<string> _targetKeys = new List<string>();
	public List<GameObject> _targetValues = new List<GameObject>();
	
	public string GetKey(GameObject obj)
	{
		// Finds the object's index in the values list, logging every comparison, and returns the
		// key at that same index.
		return _targetKeys[_targetValues.FindIndex(o => {
                Debug.Log("Comparing list element " + (o == null ? "null" : o.name) + " with passed in object " + (obj == null ? "null" : obj.name), obj);
                return o == obj;
            })];
	}
	
	public void DeleteKey(string key)
	{
		DeleteKey(_targetKeys.FindIndex(k => k == key));
	}
	
	public void DeleteKey(int index)
	{
		// FindIndex gives -1 for an unknown key, and then nothing is removed; both lists lose the
		// same index so they stay aligned.
		if(index > -1)
		{
			_targetKeys.RemoveAt(index);
			_targetValues.RemoveAt(index);
		}
	}

    public bool HasValue(GameObject target)
    {
        foreach(GameObject go in _targetValues)
        {
            if(go == target)
            {
                return true;
            }
        }
        return false;
    }
	
	public GameObject GetObject(string key)
	{
        // A null or empty key falls back to the first stored object.
        if(string.IsNullOrEmpty(key))
        {
            return _targetValues[0];   
        }
        int index = _targetKeys.FindIndex(k => k == key);
        if(index > -1)
        {
            return _targetValues[_targetKeys.FindIndex(k => k == key)];
        }
        return null;
	}
	
	public void SetObject(string key, GameObject obj)
	{
		// Replaces the object stored under an existing key; the key list is left as it is.
		_targetValues[_targetKeys.FindIndex(k => k == key)] = obj;
	}
}
