/*
 * Stores a name, description and icon as a Unity ScriptableObject asset.
 */
using UnityEngine;
using Fabric;
using Rewired;

public class EventData : ScriptableObject
{
    public string _Name;
    public string _Description;
    public Texture2D _Icon;
}
