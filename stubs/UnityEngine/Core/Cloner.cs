// Stand-in for Unity's Instantiate (UnityEngine): deep copy of a GameObject tree with references remapped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldStays)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = copy;
				Serial.CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) { Messages.Call(copy, "Awake"); Messages.Call(copy, "OnEnable"); }
				return copy;
			}
			var src = original as GameObject ?? ((Component)original).gameObject;
			StandIn.BeginDefer();
			try
			{
				var root = CloneTree(src, map);
				root.name = src.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform))
						Serial.CopyFields(c, pair.Value, map);
				var t = root.transform;
				if (parent == null || worldStays)
				{
					t.localPosition = src.transform.position;
					t.localRotation = src.transform.rotation;
					t.localScale = src.transform.lossyScale;
					t.SetParent(parent, true);
				}
				else t.SetParent(parent, false);
				return map[original];
			}
			finally { StandIn.EndDefer(); }
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			g.SetActive(src.activeSelf);
			map[src] = g;
			foreach (var c in src.components.Where(x => !x.destroyed).ToList())
			{
				var d = g.AddComponent(c.GetType());
				if (c is Transform st) ((Transform)d).CopyValues(st);
				if (c is Behaviour b) ((Behaviour)d).enabled = b.enabled;
				map[c] = d;
			}
			foreach (var child in src.transform.children.ToList())
				CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
			return g;
		}
	}
}
