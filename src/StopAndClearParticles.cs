/*
 * Stops an effect at once: every system under the emitter, itself included, loses emission and its
 * live particles, then all are stopped.
 */
using UnityEngine;

public class StopAndClearParticles : EventReceiver
{
	public ParticleSystem particleEmitter;

	public override void Trigger()
	{
		if (particleEmitter)
		{
			ParticleSystem[] componentsInChildren = particleEmitter.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				ParticleSystem particleSystem = componentsInChildren[i];
				particleSystem.enableEmission = false;
				particleSystem.Clear(true);
			}
			particleEmitter.Stop(true);
		}
	}
}
