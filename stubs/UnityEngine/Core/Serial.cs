// Stand-in for Unity's serialization (UnityEngine): serialized fields set from Resources JSON, and Instantiate's deep copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	static class Serial
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		static List<Type> all;
		static int assemblyCount;
		internal static Type TypeByName(string name)
		{
			if (name == null) return null;
			bool known = types.TryGetValue(name, out var t);
			if (t != null) return t;
			var assemblies = AppDomain.CurrentDomain.GetAssemblies();
			if (known && assemblies.Length == assemblyCount) return null;
			if (all == null || assemblies.Length != assemblyCount)
			{
				assemblyCount = assemblies.Length;
				foreach (var miss in types.Where(p => p.Value == null).ToList()) types.Remove(miss.Key);
				all = assemblies.SelectMany(a =>
				{
					try { return a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); }
				}).ToList();
			}
			t = all.FirstOrDefault(x => x.Namespace == null && x.Name == name)
				?? all.FirstOrDefault(x => x.Name == name && x.Namespace.StartsWith("UnityEngine"))
				?? all.FirstOrDefault(x => x.Name == name)
				?? all.FirstOrDefault(x => x.FullName == name);
			types[name] = t;
			return t;
		}

		static bool IsSerialized(FieldInfo f)
		{
			// Readonly public fields count as serialized here, though Unity's serializer leaves
			// readonly fields out.
			return (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), true);
		}
		// The type and its bases below the engine's own classes.
		static IEnumerable<Type> OwnTypes(Type type)
		{
			for (var t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType) yield return t;
		}
		static bool IsStandIn(Type t)
		{
			var asm = t.Assembly.GetName().Name;
			return asm == "UnityEngine" || asm == "Libraries";
		}
		// Engine stand-in types keep all their state; game types only their serialized fields.
		static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			foreach (var t in OwnTypes(type))
			{
				bool all = IsStandIn(t);
				foreach (var f in t.GetFields(Fields))
					if (all || IsSerialized(f)) yield return f;
			}
		}
		static MemberInfo Member(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name, Fields);
				if (f != null && IsSerialized(f)) return f;
			}
			var p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
			return p != null && p.CanWrite ? p : null;
		}

		internal static void Fill(object target, JObject data, GameObject root)
		{
			foreach (var prop in data.Properties())
			{
				if (prop.Name.StartsWith("$")) continue;
				var m = Member(target.GetType(), prop.Name);
				try
				{
					if (m is FieldInfo f) f.SetValue(target, FromJson(prop.Value, f.FieldType, root));
					else if (m is PropertyInfo p) p.SetValue(target, FromJson(prop.Value, p.PropertyType, root));
					else Debug.LogWarning("Resources: " + target.GetType().Name + " has no serialized field " + prop.Name);
				}
				catch (Exception e) { Debug.LogError("Resources: " + target.GetType().Name + "." + prop.Name + ": " + (e.InnerException ?? e).Message); }
			}
			Defaults(target, 0);
		}

		// As Unity's deserializer: no serialized string, array, list or [Serializable] class field of a game type stays null.
		internal static void Defaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (var t in OwnTypes(target.GetType()))
			{
				if (IsStandIn(t)) continue;
				foreach (var f in t.GetFields(Fields))
				{
					if (!IsSerialized(f)) continue;
					var ft = f.FieldType;
					var v = f.GetValue(target);
					if (v == null)
					{
						if (ft == typeof(string)) v = "";
						else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (IsList(ft) || IsSerializableClass(ft)) v = New(ft);
						else continue;
						f.SetValue(target, v);
					}
					if (IsSerializableClass(ft)) Defaults(v, depth + 1);
				}
			}
		}
		static object New(Type t)
		{
			return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		internal static object FromJson(JToken tok, Type t, GameObject root)
		{
			if (tok == null || tok.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(object)) return tok is JValue v ? v.Value : tok;
			if (typeof(Object).IsAssignableFrom(t) || t.IsInterface && tok.Type == JTokenType.String) return Reference((string)tok, t, root);
			if (t == typeof(string)) return (string)tok;
			if (t.IsEnum) return tok.Type == JTokenType.String ? Enum.Parse(t, ((string)tok).Replace('|', ','), true) : Enum.ToObject(t, (long)tok);
			if (t.IsPrimitive || t == typeof(decimal)) return tok.ToObject(t);
			if (t.IsArray)
				return StandIn.TypedArray(t.GetElementType(), ((JArray)tok).Select(x => FromJson(x, t.GetElementType(), root)));
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in (JArray)tok) list.Add(FromJson(x, t.GetGenericArguments()[0], root));
				return list;
			}
			if (tok is JArray arr)
			{
				var n = arr.Count;
				if (t == typeof(Quaternion) && n == 3) return Quaternion.Euler((float)arr[0], (float)arr[1], (float)arr[2]);
				var ctor = t.GetConstructors().First(c => c.GetParameters().Length == n && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
				return ctor.Invoke(ctor.GetParameters().Select((p, i) => arr[i].ToObject(p.ParameterType)).ToArray());
			}
			if (tok is JObject o)
			{
				var inst = New(t);
				Fill(inst, o, root);
				return inst;
			}
			return tok.ToObject(t);
		}

		static Object Reference(string s, Type t, GameObject root)
		{
			if (s.StartsWith("@")) return Resources.Load(s.Substring(1), t);
			if (!s.StartsWith("#") || root == null) { Debug.LogWarning("Resources: bad object reference " + s); return null; }
			var parts = s.Substring(1).Split(':');
			var tr = parts[0] == "" ? root.transform : root.transform.Find(parts[0]);
			if (tr == null) { Debug.LogWarning("Resources: no object at " + s + " in " + root.name); return null; }
			var go = tr.gameObject;
			Object found = parts.Length > 1 ? go.GetComponent(TypeByName(parts[1]) ?? typeof(void))
				: t.IsAssignableFrom(typeof(GameObject)) ? go : go.GetComponent(t);
			if (found == null || !t.IsInstanceOfType(found)) { Debug.LogWarning("Resources: " + s + " is no " + t.Name); return null; }
			return found;
		}

		static readonly object Skip = new object();
		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (var f in CopiedFields(src.GetType()))
			{
				var v = Copy(f.GetValue(src), map);
				if (v != Skip) f.SetValue(dst, v);
			}
			Defaults(dst, 0);
		}
		static object Copy(object v, Dictionary<Object, Object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			var t = v.GetType();
			// Nested arrays and lists are copied element by element here, though Unity's
			// serializer does not serialize nested collections.
			if (v is Array a)
				return StandIn.TypedArray(t.GetElementType(), a.Cast<object>().Select(x => Copy(x, map)).Where(x => x != Skip));
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var y = Copy(x, map); if (y != Skip) list.Add(y); }
				return list;
			}
			if (!IsSerializableClass(t)) return Skip;
			// The copy takes the value's runtime type, so a subclass instance stays a subclass,
			// whereas Unity's serializer without SerializeReference rebuilds it as the field's
			// declared type.
			var inst = New(t);
			CopyFields(v, inst, map);
			return inst;
		}
	}
}
