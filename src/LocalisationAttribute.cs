using UnityEngine;

/// <summary>
/// used to mark an int as being a localisation key
/// </summary>
public class LocalisationAttribute : PropertyAttribute
{
    /// <summary>
    /// Holds no data; the attribute type alone tags the field.
    /// </summary>
    public LocalisationAttribute()
        : base()
    {

    }
}
