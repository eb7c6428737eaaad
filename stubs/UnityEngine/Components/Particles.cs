// Stand-in for Unity's ParticleSystem and ParticleSystemRenderer (UnityEngine): play state, counts and module settings; nothing is simulated.
using System;

namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace { Local, World, Custom }

	public class ParticleSystem : Component
	{
		[Serializable]
		public struct MinMaxCurve
		{
			public float constant;
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float f) { return new MinMaxCurve(f); }
		}

		[Serializable]
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
		}

		// Modules are handles on the system: setting a property through a copy changes the system, as in Unity.
		public struct MainModule
		{
			readonly ParticleSystem s;
			internal MainModule(ParticleSystem s) { this.s = s; }
			public MinMaxGradient startColor { get { return s.startColor; } set { s.startColor = value; } }
			public MinMaxCurve startSize { get { return s.startSize; } set { s.startSize = value; } }
			public MinMaxCurve startSpeed { get { return s.startSpeed; } set { s.startSpeed = value; } }
			public MinMaxCurve startLifetime { get { return s.startLifetime; } set { s.startLifetime = value; } }
			public bool loop { get { return s.loop; } set { s.loop = value; } }
			public ParticleSystemSimulationSpace simulationSpace { get { return s.simulationSpace; } set { s.simulationSpace = value; } }
		}

		public struct EmissionModule
		{
			readonly ParticleSystem s;
			internal EmissionModule(ParticleSystem s) { this.s = s; }
			public bool enabled { get { return s.emissionEnabled; } set { s.emissionEnabled = value; } }
			public MinMaxCurve rateOverTime { get { return s.rateOverTime; } set { s.rateOverTime = value; } }
		}

		public struct CollisionModule
		{
			readonly ParticleSystem s;
			internal CollisionModule(ParticleSystem s) { this.s = s; }
			public bool enabled { get { return s.collisionEnabled; } set { s.collisionEnabled = value; } }
			public void SetPlane(int index, Transform t) { s.planes[index] = t; }
			public Transform GetPlane(int index) { return s.planes[index]; }
		}

		public MinMaxGradient startColor = Color.white;
		public MinMaxCurve startSize = 1, startSpeed = 5, startLifetime = 5, rateOverTime = 10;
		public bool loop = true, playOnAwake = true, emissionEnabled = true, collisionEnabled;
		public ParticleSystemSimulationSpace simulationSpace;
		readonly Transform[] planes = new Transform[6];
		bool playing, paused;
		int count;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public CollisionModule collision => new CollisionModule(this);
		public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
		public bool isPlaying => playing && !paused;
		public bool isPaused => paused;
		public bool isStopped => !playing && !paused;
		public bool isEmitting => isPlaying && emissionEnabled;
		public int particleCount => count;

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.playing = true; p.paused = false; } }
		public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) if (p.playing) p.paused = true; }
		public void Clear(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.count = 0; }
		public void Emit(int n) { count += n; }
	}

	public class ParticleSystemRenderer : Renderer { }
}
