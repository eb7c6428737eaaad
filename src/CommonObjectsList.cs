/*
 * Keeps one scene-wide instance of the keyed object list. Awake registers it, the getter searches
 * the scene when none is registered, and OnDestroy clears it so a later access searches again.
 */
using UnityEngine;

public class CommonObjectsList : CommonObjectsListBase
{
    private static CommonObjectsList _instance;

    public static CommonObjectsList Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(CommonObjectsList)) as CommonObjectsList;
            }
            
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

}
