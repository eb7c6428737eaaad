// Stand-in for Unity's Object, Component, Behaviour, MonoBehaviour and ScriptableObject (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;
		string _name = "";
		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !this; }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = !a, bn = !b;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj) StandIn.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { StandIn.DestroyNow(obj); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { StandIn.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Instantiate(original, parent, false, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Instantiate(original, null, false, (position, rotation)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Instantiate(original, parent, false, (position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Instantiate((Object)original, position, rotation, parent); }

		public static Object FindObjectOfType(Type type) { return StandIn.FindObjects(type, false).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return (Object[])StandIn.TypedArray(type, StandIn.FindObjects(type, false)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return StandIn.FindObjects(typeof(T), false).Cast<T>().ToArray(); }
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return go.GetComponentInChildren(type, includeInactive); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { go.GetComponentsInChildren(includeInactive, results); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, started, onEnabled;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (go != null && !go.isAsset) StandIn.Refresh(this); }
		}
		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy && awoken; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Coroutines.Start(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
		}
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.Root == routine); }
		public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.Method == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { Coroutines.Invoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Coroutines.Invoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Coroutines.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Coroutines.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Coroutines.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Messages.Call(so, "Awake");
			Messages.Call(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
