// Stand-in for Unity's GameObject (UnityEngine): components, active state, tags, lookups, messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad;
		bool _active = true;
		public Transform transform { get; internal set; }
		/// <summary>
		/// Any string is accepted here; Unity reports an error when the tag is not defined in its
		/// tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// There is no range check here; Unity only allows layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Every non-asset object reports the active scene, whatever scene it was loaded into; in
		/// Unity each object belongs to its own scene.
		/// </summary>
		public Scene scene { get { return isAsset ? default(Scene) : SceneManager.GetActiveScene(); } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = StandIn.assetMode > 0;
			transform = (Transform)Attach(new Transform());
			StandIn.Register(this);
			foreach (var t in components) AddComponent(t);
		}

		internal Component Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			return c;
		}

		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (!isAsset && was != activeInHierarchy) StandIn.RefreshTree(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return transform;
			if (type == typeof(RectTransform) && transform is RectTransform) return transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is RectTransform rt)
			{
				var old = transform;
				c.go = this;
				components[0] = rt;
				rt.TakeOver(old);
				transform = rt;
				old.destroyed = true;
				return rt;
			}
			Attach(c);
			if (!isAsset && c is Behaviour b) StandIn.Refresh(b);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal IEnumerable<Component> Live { get { return components.Where(c => !c.destroyed); } }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }

		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (var child in transform.children.ToArray())
				foreach (var g in child.gameObject.Tree(includeInactive)) yield return g;
		}
		IEnumerable<GameObject> Ancestry()
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) yield return t.gameObject;
		}
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Tree(includeInactive).SelectMany(g => g.Live).Where(type.IsInstanceOfType).ToArray(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Tree(includeInactive).SelectMany(g => g.Live).OfType<T>().ToArray(); }
		public T GetComponentInParent<T>() { return Ancestry().SelectMany(g => g.Live).OfType<T>().FirstOrDefault(); }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var root in StandIn.SceneObjects.Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
				{
					var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			return StandIn.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// An undefined tag gives an empty array here; Unity throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return StandIn.SceneObjects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(new[] { this }, methodName, value, options); }
	}
}
