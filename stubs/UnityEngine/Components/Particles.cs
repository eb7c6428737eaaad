// Stand-in for Unity's ParticleSystem (UnityEngine): play state and module settings; nothing is simulated.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		/// <summary>
		/// Holds only one constant colour here; Unity's MinMaxGradient also has a mode, a second
		/// colour and gradients.
		/// </summary>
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
		}

		public struct EmissionModule
		{
			readonly ParticleSystem s;
			internal EmissionModule(ParticleSystem s) { this.s = s; }
			public bool enabled { get { return s.emissionEnabled; } set { s.emissionEnabled = value; } }
		}

		public struct CollisionModule
		{
			readonly ParticleSystem s;
			internal CollisionModule(ParticleSystem s) { this.s = s; }
			public bool enabled { get { return s.collisionEnabled; } set { s.collisionEnabled = value; } }
			public void SetPlane(int index, Transform t) { s.planes[index] = t; }
		}

		public MinMaxGradient startColor = Color.white;
		public bool emissionEnabled = true, collisionEnabled;
		readonly Transform[] planes = new Transform[6];
		bool playing, paused;

		public MainModule main => new MainModule(this);
		public EmissionModule emission => new EmissionModule(this);
		public CollisionModule collision => new CollisionModule(this);
		public bool enableEmission { get { return emissionEnabled; } set { emissionEnabled = value; } }
		public bool isPlaying => playing && !paused;

		ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.playing = true; p.paused = false; } }
		public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) { p.playing = false; p.paused = false; } }
		public void Pause(bool withChildren = true) { foreach (var p in Systems(withChildren)) if (p.playing) p.paused = true; }
		/// <summary>
		/// Does nothing here, as this stub keeps no particles; Unity's Clear removes every live
		/// particle of the system and, by default, of its children.
		/// </summary>
		public void Clear(bool withChildren = true) { }
	}
}
