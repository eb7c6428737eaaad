using UnityEngine;

/// <summary>
/// Marker component. CarLogic finds it among the car's children and enables its Renderer.
/// </summary>
public class CarMarker : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
