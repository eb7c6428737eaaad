/*
 * Looks up its stored key in the shared common-object list on every access and returns the result
 * as a GameObject.
 */
using UnityEngine;

[System.Serializable]
public class CommonObject
{
    public string _CommonObjectName;

    public GameObject gameObject
    {
        get
        {
            return CommonObjectsList.Instance.GetObject(_CommonObjectName) as GameObject;
        }
    }
}
