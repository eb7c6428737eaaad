// Stand-in for Unity's legacy Animation, AnimationState, AnimationClip and Gizmos (UnityEngine): states' time and speed only; Gizmos draw nothing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1;
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip { get; set; }
		readonly List<AnimationState> states = new List<AnimationState>();

		List<AnimationState> States { get { if (clip != null && this[clip.name] == null) states.Add(new AnimationState { name = clip.name }); return states; } }
		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }
		/// <summary>
		/// Only rewinds each state; Unity's Stop also stops the animations playing.
		/// </summary>
		public void Stop() { foreach (var s in States) s.time = 0; }
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
