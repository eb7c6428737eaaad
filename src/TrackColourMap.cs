/*
 * Maps a world position to a colour sampled from a texture laid over this object's area. The
 * object's own renderer is hidden at play time. Without a texture, GetColour returns
 * _DefaultColour.
 */
using UnityEngine;

public class TrackColourMap : SceneSingleton<TrackColourMap>
{
	public Texture2D _ColourMap;
	public Color _DefaultColour = Color.white;
	
	protected override void Awake()
	{
		base.Awake();

		if (Application.isPlaying)
		{
			Renderer renderer = GetComponent<Renderer>();
			if (renderer)
			{
				renderer.enabled = false;
			}
		}
	}
	
	public Color GetColour(Vector3 position)
	{
		if (!_ColourMap)
		{
			return _DefaultColour;
		}

		// Centre minus position, so texture coordinates increase as the position moves toward
		// smaller world x and z.
		Vector3 relative = transform.position - position;
		
		// The object spans lossyScale × 10 world units. At scale 2 that is 20 units, and a point 5
		// units below the centre in x gives 5 / 20 = 0.25, then 0.75 after the offset. On a
		// 256-wide map that is pixel 192.
		relative.x = relative.x / (transform.lossyScale.x * 10.0f);
		relative.z = relative.z / (transform.lossyScale.z * 10.0f);
		
		relative += Vector3.one * 0.5f;
		
		int xPos = (int)(relative.x * _ColourMap.width);
		int zPos = (int)(relative.z * _ColourMap.height);
		
		return _ColourMap.GetPixel(xPos, zPos);
	}
}
