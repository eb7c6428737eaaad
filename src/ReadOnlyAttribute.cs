using UnityEngine;

/// <summary>
/// Inspector only: shows the field greyed out.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
