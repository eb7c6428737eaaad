/*
 * Blends two UI vertices field by field by fraction t. Normals use spherical interpolation, while
 * position, color, uvs and tangent use linear interpolation.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIVertexExtensions {
	public static UIVertex Lerp (this UIVertex a, UIVertex b, float t)
	{
		return new UIVertex { 
			position = Vector3.Lerp(a.position,b.position,t),
			color = Color32.Lerp(a.color,b.color,t),
			normal = Vector3.Slerp(a.normal,b.normal,t),
			uv0 = Vector2.Lerp(a.uv0,b.uv0,t),
			uv1 = Vector2.Lerp(a.uv1,b.uv1,t),
			tangent = Vector4.Lerp(a.tangent,b.tangent,t)
		};
	}
}
