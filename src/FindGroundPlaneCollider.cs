/*
 * Points collision plane 0 of this object's particle system at the transform tagged GroundPlane,
 * if one exists; otherwise the inspector value stays.
 */
using UnityEngine;

public class FindGroundPlaneCollider : MonoBehaviour {

	public Transform colliderTransformRef;

	void Start () {	
		GameObject groundPlane = GameObject.FindGameObjectWithTag("GroundPlane");	
		if (groundPlane) {
			colliderTransformRef = groundPlane.transform;
			GetComponent<ParticleSystem>().collision.SetPlane(0, colliderTransformRef);
		}
	}
}
