/*
 * Shared asset listing car prefabs plus per-player car and UI colours.
 */
using UnityEngine;

public class Cars : SingletonAsset<Cars> 
{
	public GameObject[]	_Cars;
	public Color[]		_Colours;
	public Color[]		_UIColours;

}
