/*
 * Keeps a camera's far clip just past this object, at camera distance plus half the scale's
 * diagonal, with the near clip fixed at two.
 */
using UnityEngine;
public class BoundingBox : MonoBehaviour
{
	float largestDimension;
	private Camera cam;
	private float minnear = 2.0f;



	// Use this for initialization
	void Start ()
	{
		Vector3 half = gameObject.transform.localScale / 2.0f;
		// Half-diagonal of the scaled box; e.g. scale (2,2,2) gives half (1,1,1), length √3 ≈
		// 1.73.
		largestDimension = half.magnitude;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (cam == null)
		{
			return;
		}

		Vector3 diff = cam.transform.position - gameObject.transform.position;
		float delta = diff.magnitude;

		float farClip = delta + largestDimension;
		cam.farClipPlane = farClip;
		cam.nearClipPlane = minnear;
	}
}
