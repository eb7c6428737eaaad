/*
 * Gives other code the EventSystem, through the shared Instance, for setting UI selection.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemPrefab : PrefabSingleton<EventSystemPrefab>
{
    public EventSystem _EventSystem;
}
