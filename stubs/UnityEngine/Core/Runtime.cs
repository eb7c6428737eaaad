// Stand-in for Unity's player loop (UnityEngine): StandIn runs frames, lifecycle messages, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class StandIn
	{
		public static event Action BeforeUpdate, FixedStep, AfterFrame;
		// Raised at the start of Reset, so library stand-ins with static state can start afresh.
		public static event Action Resetting;
		public static bool QuitRequested { get; set; }
		public static string ResourcesFolder { get; set; } = Environment.GetEnvironmentVariable("GAME_RESOURCES") ?? Path.Combine(AppContext.BaseDirectory, "Resources");
		static string prefsFolder = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs");
		public static string PlayerPrefsFolder { get { return prefsFolder; } set { prefsFolder = value; PlayerPrefs.Forget(); } }
		public static string DeviceModel { get; set; } = Environment.GetEnvironmentVariable("GAME_DEVICE_MODEL") ?? "PC";
		// The pads attached (GAME_PADS, names separated by commas); Rewired reads them again at each Reset.
		public static string[] JoystickNames { get; set; } = (Environment.GetEnvironmentVariable("GAME_PADS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries);

		internal static int assetMode, suspend;
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<GameObject> deferred = new List<GameObject>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static string pendingScene;
		internal static AsyncOperation pendingSceneOp;
		internal static Scene activeScene;
		internal static bool inFrame;

		internal static IEnumerable<GameObject> SceneObjects { get { return objects.ToArray(); } }
		internal static void Register(GameObject g) { if (!g.isAsset) objects.Add(g); }

		public static void RegisterScene(string name, Action build)
		{
			scenes.RemoveAll(s => s.name == name);
			scenes.Add((name, build));
		}

		public static void PressKey(KeyCode key) { Input.Press(key); }

		public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void Step()
		{
			inFrame = true;
			try
			{
				// Every frame lasts exactly 1/60 second of game time here, whereas Unity's frame
				// time follows the real time that elapsed.
				Time.Advance(1.0 / 60.0);
				BeforeUpdate?.Invoke();
				StartPass();
				while (Time.fixedClock + Time.fixedDeltaTime <= Time.clock + 1e-9)
				{
					Time.fixedClock += Time.fixedDeltaTime;
					Time.inFixed = true;
					Pass("FixedUpdate");
					FixedStep?.Invoke();
					Time.inFixed = false;
				}
				StartPass();
				Pass("Update");
				Coroutines.Resume(Coroutines.Phase.Normal);
				Coroutines.RunInvokes();
				Pass("LateUpdate");
				// OnGUI runs once per frame here, whereas Unity calls it once for each GUI event,
				// often several times in a frame.
				Pass("OnGUI");
				Coroutines.Resume(Coroutines.Phase.EndOfFrame);
				AfterFrame?.Invoke();
				foreach (var d in pendingDestroys.ToArray()) { pendingDestroys.Remove(d); DestroyNow(d); }
				if (pendingScene != null) LoadNow();
			}
			finally { inFrame = false; Time.inFixed = false; }
		}

		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(g);
			objects.Clear(); deferred.Clear(); pendingDestroys.Clear();
			pendingScene = null; pendingSceneOp = null; suspend = 0; assetMode = 0; inFrame = false;
			activeScene = default(Scene);
			Coroutines.Clear();
			Time.Reset();
			Resources.ClearCache();
			Input.Reset();
			PlayerPrefs.Forget();
			QuitRequested = false;
		}

		static IEnumerable<Behaviour> Behaviours()
		{
			foreach (var g in objects.ToArray())
				foreach (var c in g.components.ToArray())
					if (c is Behaviour b && !b.destroyed) yield return b;
		}
		static void StartPass()
		{
			foreach (var b in Behaviours())
				if (b.onEnabled && !b.started)
				{
					b.started = true;
					if (Messages.Call(b, "Start") is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
				}
		}
		static void Pass(string message)
		{
			foreach (var b in Behaviours())
				if (b.onEnabled && b.started) Messages.Call(b, message);
		}

		internal static void Refresh(Behaviour b)
		{
			if (b.destroyed || b.go == null || b.go.isAsset) return;
			if (suspend > 0) { if (!deferred.Contains(b.go)) deferred.Add(b.go); return; }
			bool active = b.go.activeInHierarchy;
			if (active && !b.awoken)
			{
				b.awoken = true;
				Messages.Call(b, "Awake");
				if (b.destroyed) return;
				active = b.go.activeInHierarchy;
			}
			bool on = active && b.enabled && b.awoken;
			if (on && !b.onEnabled) { b.onEnabled = true; Messages.Call(b, "OnEnable"); }
			else if (!on && b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
			if (!active && b is MonoBehaviour mb) Coroutines.Stop(mb);
		}
		internal static void RefreshTree(GameObject root)
		{
			foreach (var g in root.Tree(true)) RefreshObject(g);
		}
		static void RefreshObject(GameObject g)
		{
			foreach (var c in g.components.ToArray())
				if (c is Behaviour b) Refresh(b);
		}
		internal static void BeginDefer() { suspend++; }
		internal static void EndDefer()
		{
			if (--suspend > 0) return;
			while (deferred.Count > 0)
			{
				var list = deferred.OrderBy(g => g.GetInstanceID()).ToList();
				deferred.Clear();
				foreach (var g in list) RefreshObject(g);
			}
		}

		internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
		{
			foreach (var g in objects.ToArray())
			{
				if (g.destroyed || !includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components.ToArray())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static Array TypedArray(Type type, IEnumerable<object> items)
		{
			var list = items.ToList();
			var array = Array.CreateInstance(type, list.Count);
			for (int i = 0; i < list.Count; i++) array.SetValue(list[i], i);
			return array;
		}

		internal static void QueueDestroy(Object obj) { pendingDestroys.Add(obj); }
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				var tree = g.Tree(true).ToList();
				if (!g.isAsset)
					foreach (var x in tree)
						foreach (var c in x.components.ToArray())
							if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
				foreach (var x in tree)
				{
					foreach (var c in x.components.ToArray()) Kill(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				g.transform._parent?.children.Remove(g.transform);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Messages.Call(b, "OnDisable"); }
				Kill(c);
				c.go.components.Remove(c);
			}
			else
			{
				if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
				obj.destroyed = true;
			}
		}
		static void Kill(Component c)
		{
			if (c is Behaviour b && b.awoken) Messages.Call(b, "OnDestroy");
			if (c is MonoBehaviour mb) { Coroutines.Stop(mb); Coroutines.CancelInvoke(mb); }
			c.destroyed = true;
		}

		internal static void LoadNow()
		{
			var name = pendingScene; var op = pendingSceneOp;
			pendingScene = null; pendingSceneOp = null;
			int index = scenes.FindIndex(s => s.name == name);
			if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered."); return; }
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(g);
			activeScene = new Scene(name, index);
			BeginDefer();
			try
			{
				scenes[index].build();
				foreach (var g in deferred.ToArray())
					foreach (var c in g.components.OfType<MonoBehaviour>()) Serial.Defaults(c, 0);
			}
			finally { EndDefer(); }
			if (op != null) op.doneFrame = Time.frameCount;
		}
	}

	static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Find(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (cache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return cache[key] = m;
		}
		internal static object Call(object target, string name) { return Invoke(target, Find(target.GetType(), name, 0), null); }
		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			if (m == null) return null;
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}
		internal static void Send(IEnumerable<GameObject> gos, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var g in gos.ToArray())
				foreach (var c in g.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					var m1 = Find(c.GetType(), name, 1);
					if (m1 != null && value != null && !m1.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m1 = null;
					var m0 = Find(c.GetType(), name, 0);
					var m = value != null ? m1 ?? m0 : m0 ?? m1;
					if (m == null) continue;
					received = true;
					Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
	}
}
