// Stand-in for Unity's coroutine scheduler and yield instructions (UnityEngine), plus Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal int doneFrame = int.MaxValue;
		public bool isDone { get { return Time.frameCount >= doneFrame; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	static class Coroutines
	{
		internal enum Phase { Normal, EndOfFrame }
		class Timer { public MonoBehaviour owner; public string method; public double due; }
		static readonly List<Coroutine> running = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();

		internal static void Clear() { running.Clear(); timers.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				var top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (c.done) return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) Finish(c);
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.frame = Time.frameCount;
				if (y is WaitForSeconds w) c.until = Time.clock + w.seconds;
				return;
			}
		}
		static void Finish(Coroutine c) { c.done = true; running.Remove(c); }

		static bool Ready(Coroutine c, Phase phase)
		{
			var w = c.wait;
			if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
			if (phase != Phase.Normal || c.frame >= Time.frameCount) return false;
			if (w is WaitForSeconds) return Time.clock >= c.until;
			if (w is Coroutine k) return k.done;
			if (w is AsyncOperation a) return a.isDone;
			return true;
		}

		internal static void Resume(Phase phase)
		{
			foreach (var c in running.ToArray())
			{
				if (c.done) continue;
				if (!c.owner || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, phase)) Advance(c);
			}
		}

		internal static void Stop(MonoBehaviour owner)
		{
			foreach (var c in running.Where(c => c.owner == (object)owner).ToArray()) Finish(c);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			timers.Add(new Timer { owner = owner, method = method, due = Time.clock + time });
		}
		internal static void CancelInvoke(MonoBehaviour owner)
		{
			timers.RemoveAll(t => t.owner == (object)owner);
		}
		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return timers.Any(t => t.owner == (object)owner && t.method == method);
		}
		internal static void RunInvokes()
		{
			foreach (var t in timers.ToArray())
			{
				if (!t.owner) { timers.Remove(t); continue; }
				if (t.due > Time.clock || !timers.Contains(t)) continue;
				timers.Remove(t);
				var m = Messages.Find(t.owner.GetType(), t.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
				else Messages.Invoke(t.owner, m, null);
			}
		}
	}
}
