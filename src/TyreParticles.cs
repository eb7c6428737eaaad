/*
 * Plays or stops one tyre's drift particle systems as the wheel drifts and slips, using the full
 * or the cheaper set depending on the quality setting. Update drives a two-state machine, and
 * SetState starts or stops every system in the chosen set only when the state actually changes.
 */
using UnityEngine;

public class TyreParticles : MonoBehaviour {

	public bool useOptimisedParticles = false;
	public ParticleSystem[] particles;
	public ParticleSystem[] particlesOptimised;
	[HideInInspector]
	public ParticleSystem[] particlesUsed;

	Wheel2D wheel;
	public float slip;
	bool drift;

	public float minslip;
	public float maxslip;
	public float thresholdpower;
	float fullpower;

	public enum eEmitState {
		EMIT,
		DONT_EMIT
	};
	eEmitState state;

	void Start () {
		useOptimisedParticles = QualityManager.Instance.LowQualityEnabled;
		wheel = gameObject.GetComponent<Wheel2D>();
		if (particles == null) {
			enabled = false;
			return;
		}
		// Networked wheels return here, which leaves particlesUsed unassigned and no emitters
		// toggled.
		if (wheel.networked) {
			return;
		}
		// state starts as EMIT, the enum's zero value, so this call gets past the equality check
		// and stops every system.
		SetState( eEmitState.DONT_EMIT );

		if (useOptimisedParticles) {
			particlesUsed = particlesOptimised;
		} else {
			particlesUsed = particles;
		}

		for (int i = 0; i < particlesUsed.Length; i++) {
			particles[i].gameObject.SetActive( ! useOptimisedParticles );
			particlesOptimised[i].gameObject.SetActive( useOptimisedParticles );
		}
	}
	
	void Update () {
		drift = wheel.InDrift();
		// Wheel2D.Slip is the cosine between travel and wheel heading, so this value is 0 when
		// rolling straight forward and 1 when moving sideways.
		slip = 1.0f - wheel.Slip();
		if (!wheel.OnGround()) {
			drift = false;
		}
		switch (state) {

			case eEmitState.DONT_EMIT:
				// Emission needs a drift and a slip above minslip; dropping to minslip or leaving
				// the ground stops it.
				if (drift && slip > minslip) {
					SetState( eEmitState.EMIT );
				}
				break;

			case eEmitState.EMIT:
				if (!drift || slip <= minslip) {
					SetState( eEmitState.DONT_EMIT );
				} else {
					ContinueEmitting();
				}
				break;
		}
	}
	
	public void SetState( eEmitState zstate )
	{
		if (state == zstate) {
			return;
		}

		if (zstate == eEmitState.EMIT) {
			for (int i = 0; i < particlesUsed.Length; i++) {
				particlesUsed[i].Play();
			}		
		} else {
			for (int i = 0; i < particlesUsed.Length; i++) {
				particlesUsed[i].Stop();
			}
		}
		state = zstate;
	}

	public void ContinueEmitting()
	{
		float forwardRange = maxslip - minslip;
		float threshold = forwardRange * thresholdpower;
		float powerRange = slip - minslip;
		float power = 0.0f;
		if (powerRange < threshold) {
			power = 0.0f;
		} else {
			powerRange = slip - threshold;
			power = (powerRange / (forwardRange-threshold)) + thresholdpower;
		}
	}
}
