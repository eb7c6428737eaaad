/*
 * Turns one wheel's drift state into on/off emission of a Trail. Starting a drift sets Emit true,
 * ending one sets it false, and ContinueDrift does nothing.
 */
using UnityEngine;
using PigeonCoopToolkit.Effects.Trails;

public class TyreTracks02 : MonoBehaviour {

	[HideInInspector]
	public Wheel2D wheel;

	bool drift;

	[HideInInspector]
	public float slip;

	public Trail TireTrails;

	enum eDriftState {
		NOT_DRIFTING,
		DRIFTING
	};
	eDriftState state;

	void Start () {
		wheel = gameObject.GetComponent<Wheel2D>();
	}

	void Update () {

		drift = wheel.InDrift();
		slip = wheel.Slip();
		// Being off the ground counts as not drifting, so a jump in mid-drift stops emission until
		// the wheel lands and drifts again.
		if (!wheel.OnGround()) {
			drift = false;
		}
		switch (state) {
		case eDriftState.NOT_DRIFTING:
			if (drift) {
				StartDrift();
				state = eDriftState.DRIFTING;
			}
			break;		
		case eDriftState.DRIFTING:
			if (!drift) {
				FinishDrift();
				state = eDriftState.NOT_DRIFTING;
			} else {
				ContinueDrift();
			}
			break;
		}
	}
	
	void StartDrift()
	{
		TireTrails.Emit = true;
	}
	
	void FinishDrift()
	{
		TireTrails.Emit = false;
	}
	
	void ContinueDrift()
	{
	}
}
