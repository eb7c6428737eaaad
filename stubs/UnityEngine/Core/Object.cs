// Stand-in for Unity's Object, Component, Behaviour, MonoBehaviour and ScriptableObject (UnityEngine).
using System;
using System.Collections;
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

		public static void Destroy(Object obj) { if (obj) StandIn.QueueDestroy(obj); }
		public static void DestroyImmediate(Object obj) { StandIn.DestroyNow(obj); }
		/// <summary>
		/// Marks the root of any object passed; Unity warns and keeps nothing when the object is
		/// not a root GameObject or on one.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null, false); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Instantiate(original, parent, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent, worldPositionStays); }

		public static Object FindObjectOfType(Type type) { return StandIn.FindObjects(type, false).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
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

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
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
		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }

		public void Invoke(string methodName, float time) { Coroutines.Invoke(this, methodName, time); }
		public bool IsInvoking(string methodName) { return Coroutines.IsInvoking(this, methodName); }
	}

	public class ScriptableObject : Object { }
}
