// Stand-in for Unity's rendering types (UnityEngine): renderers, materials, shaders, textures, sprites, meshes, projector. They hold state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
	public class Shader : Object
	{
		// Property names the shader declares; Unity's default shaders have a colour and a main texture.
		internal readonly HashSet<string> properties = new HashSet<string> { "_Color", "_MainTex" };
		public Shader() { name = "Standard"; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Material() : this(new Shader()) { }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) : this(source.shader) { CopyPropertiesFromMaterial(source); name = source.name; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.values) values[kv.Key] = kv.Value; }

		T Get<T>(string n, T d) { object v; return values.TryGetValue(n, out v) && v is T t ? t : d; }
		/// <summary>
		/// Also true for any name set through a setter, even one the shader lacks; Unity's
		/// HasProperty looks only at the shader's properties.
		/// </summary>
		public bool HasProperty(string n) { return values.ContainsKey(n) || shader != null && shader.properties.Contains(n); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public void SetColor(string n, Color c) { values[n] = c; }
		public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : Color.clear); }
		public void SetFloat(string n, float f) { values[n] = f; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetTexture(string n, Texture t) { values[n] = t; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 v) { values[n + "_ST.offset"] = v; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 v) { values[n + "_ST.scale"] = v; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST.scale", Vector2.one); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}


	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];
		public Texture2D() { }
		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { base.width = w; base.height = h; pixels = Enumerable.Repeat(Color.white, w * h).ToArray(); }

		int Index(int x, int y)
		{
			x = ((x % width) + width) % width; y = ((y % height) + height) % height;
			return y * width + x;
		}
		// A blank placeholder (no pixels) reads as white.
		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.white : pixels[Index(x, y)]; }
		/// <summary>
		/// An array shorter than the texture fills only its first pixels here, without the error
		/// Unity gives for an array whose size does not match.
		/// </summary>
		public void SetPixels32(Color32[] c) { for (int i = 0; i < Math.Min(c.Length, pixels.Length); i++) pixels[i] = c[i]; }
		public void Apply() { }
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		/// <summary>
		/// Triangles, normals and colors return and keep the very array given here, while Unity's
		/// copy it; in Unity, setting triangles also recalculates the bounds.
		/// </summary>
		public int[] triangles { get; set; } = new int[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public void Clear() { _vertices = new Vector3[0]; triangles = new int[0]; normals = new Vector3[0]; colors = new Color[0]; }
		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { bounds = default(Bounds); return; }
			var b = new Bounds(_vertices[0], Vector3.zero);
			foreach (var v in _vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals()
		{
			var n = new Vector3[_vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 f = Vector3.Cross(_vertices[t[i + 1]] - _vertices[t[i]], _vertices[t[i + 2]] - _vertices[t[i]]);
				n[t[i]] += f; n[t[i + 1]] += f; n[t[i + 2]] += f;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		/// <summary>
		/// Gives the held mesh itself, or a new empty one; in Unity, reading mesh first gives the
		/// filter its own copy of a shared mesh.
		/// </summary>
		public Mesh mesh { get { return shared ?? (shared = new Mesh()); } set { shared = value; } }
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;
		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
		// Reading material or materials gives this renderer its own copies of the shared materials, as in Unity.
		public Material material { get { return materials.FirstOrDefault(); } set { shared = new[] { value }; instanced = true; } }
		public Material[] materials
		{
			get
			{
				if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray(); instanced = true; }
				if (shared.Length == 0) shared = new[] { new Material() };
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5;
		public void Clear() { }
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; }
	}


}
