/*
 * Each frame sets this particle system's start colour to the track colour map's colour at its
 * position, once the map exists.
 */
using UnityEngine;

public class ParticleColourFromColourMap : MonoBehaviour
{
	ParticleSystem.MainModule main;

	void Awake()
	{
		main = GetComponent<ParticleSystem>().main;
	}

	void Update () 
	{
		if ( TrackColourMap.IsInitialised )
		{
			Color c = TrackColourMap.Instance.GetColour( transform.position ) ;

			main.startColor = c;
		}
	}
}
