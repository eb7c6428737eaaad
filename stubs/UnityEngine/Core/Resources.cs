// Stand-in for Unity's Resources, TextAsset and ResourceRequest (UnityEngine): assets read from StandIn.ResourcesFolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { _bytes = bytes; }
		public string text { get { return Encoding.UTF8.GetString(_bytes); } }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var type = systemTypeInstance;
			var asset = type == typeof(TextAsset) ? Cached("text:" + path, () => LoadText(path, true)) : Cached(path, () => LoadFile(path));
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
			if (asset != null || type.IsAbstract || type == typeof(Object) || typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)
				|| typeof(ScriptableObject).IsAssignableFrom(type) || typeof(TextAsset).IsAssignableFrom(type)) return null;
			// Where nothing is found and the type is none of those above, a new empty instance
			// named after the file is made and cached; Unity returns null for a missing asset.
			return Cached(type.FullName + ":" + path, () =>
			{
				var o = (Object)Activator.CreateInstance(type, true);
				o.name = Path.GetFileName(path);
				return o;
			});
		}
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// The asset is loaded at once and isDone turns true on the next frame; Unity loads in
			// the background and fills asset when done.
			return new ResourceRequest { asset = Load(path, type), doneFrame = Time.frameCount + 1 };
		}

		/// <summary>
		/// Only scene objects and assets already in the Load cache are found; Unity's search covers
		/// every loaded object.
		/// </summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var found = StandIn.FindObjects(type, true).ToList();
			foreach (var a in cache.Values.Distinct().ToList())
			{
				if (a is GameObject g)
					foreach (var x in g.Tree(true))
					{
						if (type.IsInstanceOfType(x)) found.Add(x);
						found.AddRange(x.components.Where(type.IsInstanceOfType));
					}
				else if (type.IsInstanceOfType(a)) found.Add(a);
			}
			return (Object[])StandIn.TypedArray(type, found.Where(o => o));
		}
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return (T[])FindObjectsOfTypeAll(typeof(T)); }

		static Object Cached(string key, Func<Object> load)
		{
			if (cache.TryGetValue(key, out var o) && o) return o;
			o = load();
			if (o != null) cache[key] = o;
			return o;
		}

		static string Full(string path) { return Path.Combine(StandIn.ResourcesFolder, path.Replace('\\', '/')); }

		static Object LoadText(string path, bool anyExtension)
		{
			var full = Full(path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*")
				.Where(f => f.EndsWith(".txt") || anyExtension || !f.EndsWith(".json") && !f.EndsWith(".meta"))
				.OrderBy(f => f.EndsWith(".txt") ? 0 : 1).FirstOrDefault();
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		static Object LoadFile(string path)
		{
			var file = Full(path) + ".json";
			if (!File.Exists(file)) return LoadText(path, false);
			var json = JObject.Parse(File.ReadAllText(file));
			var name = Path.GetFileName(path);
			if (json["$type"] != null)
			{
				var type = Serial.TypeByName((string)json["$type"]);
				if (type == null) { Debug.LogError("Resources: unknown type " + json["$type"] + " in " + path); return null; }
				var so = (ScriptableObject)Activator.CreateInstance(type, true);
				so.name = name;
				cache[path] = so;
				Serial.Fill(so, json, null);
				Messages.Call(so, "Awake");
				Messages.Call(so, "OnEnable");
				return so;
			}
			StandIn.assetMode++;
			try
			{
				var fills = new List<(object, JObject)>();
				var root = Build(json, null, fills);
				if (json["name"] == null) root.name = name;
				cache[path] = root;
				foreach (var (target, data) in fills) Serial.Fill(target, data, root);
				return root;
			}
			finally { StandIn.assetMode--; }
		}

		static GameObject Build(JObject node, Transform parent, List<(object, JObject)> fills)
		{
			var g = new GameObject((string)node["name"] ?? "GameObject");
			if (parent != null) g.transform.SetParent(parent, false);
			g.tag = (string)node["tag"] ?? "Untagged";
			g.layer = (int?)node["layer"] ?? 0;
			g.SetActive((bool?)node["active"] ?? true);
			var listed = new List<Component>();
			foreach (JObject c in node["components"] ?? new JArray())
			{
				var type = Serial.TypeByName((string)c["$type"]);
				if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("Resources: unknown component " + c["$type"] + " on " + g.name); continue; }
				// A component that a RequireComponent of an earlier one already added is that one, as in Unity.
				var comp = g.GetComponent(type);
				if (comp == null || listed.Contains(comp)) comp = g.AddComponent(type);
				listed.Add(comp);
				if (comp is Behaviour b) b.enabled = (bool?)c["$enabled"] ?? true;
				fills.Add((comp, c));
			}
			var t = g.transform;
			if (node["position"] != null) t.localPosition = (Vector3)Serial.FromJson(node["position"], typeof(Vector3), null);
			if (node["rotation"] != null) t.localEulerAngles = (Vector3)Serial.FromJson(node["rotation"], typeof(Vector3), null);
			if (node["scale"] != null) t.localScale = (Vector3)Serial.FromJson(node["scale"], typeof(Vector3), null);
			foreach (JObject child in node["children"] ?? new JArray()) Build(child, t, fills);
			return g;
		}
	}
}
