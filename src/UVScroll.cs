/*
 * Scrolls a texture by adding speed times frame time to a stored offset and writing it to the
 * material of the renderer and/or projector under propertyName.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour
{
	public bool IsProjector;

	public bool IsRender = true;

	public Renderer OffsetObjectRen;

	public Projector OffsetObjectPro;

	public Vector2 UVScrollSpeed = Vector2.zero;

	public Vector2 mCurrentUVScroll = Vector2.zero;

	public string propertyName;

	private void Start()
	{
		if (IsRender)
		{
			OffsetObjectRen = base.GetComponent<Renderer>();
		}
		if (IsProjector)
		{
			OffsetObjectPro = base.GetComponent<Projector>();
		}
	}

	private void Update()
	{
		// Speed is in UV units per second, so 0.5 on x adds about 0.0083 per frame at 60 fps.
		mCurrentUVScroll.x += Time.deltaTime * UVScrollSpeed.x;
		mCurrentUVScroll.y += Time.deltaTime * UVScrollSpeed.y;
		if (IsRender)
		{
			OffsetObjectRen.material.SetTextureOffset(propertyName, mCurrentUVScroll);
		}
		if (IsProjector)
		{
			OffsetObjectPro.material.SetTextureOffset(propertyName, mCurrentUVScroll);
		}
	}
}
