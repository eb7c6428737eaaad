using System.Reflection;
using System;
using UnityEngine;

using Fabric;

public class FabricUtils 
{
    public static void ClearFabricEventManagerInstance()
    {
        Type eventManagerType = typeof(EventManager);
        // GetField returns null if the private field is absent or renamed, and SetValue below
        // would then throw.
        FieldInfo fieldInfo = eventManagerType.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        // this does not reset the fabric/unity references, only eliminates the receipt of events in the event manager
        fieldInfo.SetValue(null, null);
    }
}
