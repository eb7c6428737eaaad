/*
 * On Awake, sets each object returned by GameObjectUtils.GetAllObjectsOfType for
 * GameObjectStateEnforcer active or inactive to match its _RuntimeStartState.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectStateController : MonoBehaviour 
{
    void Awake()
    {
        EnforceAllStartStates();
    }

    public static void EnforceAllStartStates()
    {
        List<GameObjectStateEnforcer> toggledObjs = GameObjectUtils.GetAllObjectsOfType<GameObjectStateEnforcer>();

        for(int i=0;i<toggledObjs.Count;i++)
        {
            toggledObjs[i].gameObject.SetActive(toggledObjs[i]._RuntimeStartState == GameObjectStateEnforcer.State.ENABLED);            
        }
    }
}
