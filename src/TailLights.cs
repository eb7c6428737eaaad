/*
 * Shortens the trail's lifetime in proportion to the car's speed below thresholdSpeed, and
 * restores the full lifetime set at Start when the speed is at or above it.
 */
using UnityEngine;

public class TailLights : MonoBehaviour {

	TrailRenderer trail;
	public GameObject car;

	float lifetime;
	public float thresholdSpeed;

	void Start () {
		trail = gameObject.GetComponent<TrailRenderer>();
		lifetime = trail.time;
	}

	void Update () {
		var rigid = car.GetComponent<Rigidbody>();
		if (rigid) {
			var v = rigid.velocity;
			float vmag = v.magnitude;
			if (vmag >= thresholdSpeed) {
				trail.time = lifetime;
			} else {
				// With lifetime 2 s, threshold 10 and speed 5, the lifetime is 2 * 5 / 10 = 1 s.
				trail.time = lifetime * vmag / thresholdSpeed;
			}			
		}
	}
}
