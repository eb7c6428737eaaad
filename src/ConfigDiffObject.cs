using UnityEngine;

/// <summary>
/// Base of the game's config assets.
/// </summary>
public abstract class ConfigDiffObject : ScriptableObject
{
}
