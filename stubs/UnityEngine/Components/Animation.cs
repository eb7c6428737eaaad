// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and Gizmos (UnityEngine): play state only; Gizmos draw nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60;
		public bool legacy { get; set; } = true;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
		public float weight { get; set; }
		public float length => clip != null ? clip.length : 0;
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		readonly List<AnimationState> states = new List<AnimationState>();

		List<AnimationState> States { get { if (clip != null && this[clip.name] == null) AddClip(clip, clip.name); return states; } }
		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
		public int GetClipCount() { return States.Count; }
		public void AddClip(AnimationClip c, string name) { states.RemoveAll(s => s.name == name); states.Add(new AnimationState { clip = c, name = name }); }
		public bool isPlaying => States.Any(s => s.enabled);
		public bool IsPlaying(string name) { var s = States.FirstOrDefault(x => x.name == name); return s != null && s.enabled; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			var st = States.FirstOrDefault(s => s.name == name);
			if (st == null) return false;
			foreach (var s in states) { s.enabled = s == st; s.weight = s == st ? 1 : 0; }
			st.time = 0;
			return true;
		}
		public void Stop() { foreach (var s in States) { s.enabled = false; s.time = 0; } }
		public void Stop(string name) { var s = this[name]; if (s != null) { s.enabled = false; s.time = 0; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
