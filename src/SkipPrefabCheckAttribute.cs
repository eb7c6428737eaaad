/*
 * Marker attribute with no data; TL_VirtualMaterialEffect puts it on its serialized target list.
 */
using UnityEngine;
using System;

public class SkipPrefabCheckAttribute : Attribute
{
    public SkipPrefabCheckAttribute()
    {
    }
}
