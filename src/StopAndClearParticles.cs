using UnityEngine;

public class StopAndClearParticles : EventReceiver
{
	public ParticleSystem particleEmitter;

	public StopAndClearParticles()
	{
	}

	public override void Trigger()
	{
		bool flag = particleEmitter;
		if (flag)
		{
			// Emission is switched off and existing particles are cleared on every child, so
			// nothing lingers after Stop.
			ParticleSystem[] componentsInChildren = particleEmitter.GetComponentsInChildren<ParticleSystem>();
			ParticleSystem[] array = componentsInChildren;
			for (int i = 0; i < array.Length; i++)
			{
				ParticleSystem particleSystem = array[i];
				particleSystem.enableEmission = false;
				particleSystem.Clear(true);
			}
			particleEmitter.Stop(true);
		}
	}
}
