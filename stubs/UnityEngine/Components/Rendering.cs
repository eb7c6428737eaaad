// Stand-in for Unity's rendering types (UnityEngine): renderers, materials, shaders, textures, sprites, meshes, projector, light. They hold state; nothing is drawn.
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
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		internal static readonly List<string> idNames = new List<string>();
		// Property names the shader declares; Unity's default shaders have a colour and a main texture.
		internal readonly HashSet<string> properties = new HashSet<string> { "_Color", "_MainTex" };
		public Shader() { name = "Standard"; }
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id)) { ids[name] = id = idNames.Count; idNames.Add(name); }
			return id;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		readonly HashSet<string> keywords = new HashSet<string>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Material() : this(new Shader()) { }
		public Material(Shader shader) { this.shader = shader; name = ""; }
		public Material(Material source) : this(source.shader) { CopyPropertiesFromMaterial(source); name = source.name; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var kv in m.values) values[kv.Key] = kv.Value; keywords.UnionWith(m.keywords); renderQueue = m.renderQueue; }

		T Get<T>(string n, T d) { object v; return values.TryGetValue(n, out v) && v is T t ? t : d; }
		static string N(int id) { return Shader.idNames[id]; }
		public bool HasProperty(string n) { return values.ContainsKey(n) || shader != null && shader.properties.Contains(n); }
		public bool HasProperty(int id) { return HasProperty(N(id)); }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		public void SetColor(string n, Color c) { values[n] = c; }
		public void SetColor(int id, Color c) { SetColor(N(id), c); }
		public Color GetColor(string n) { return Get(n, n == "_Color" ? Color.white : Color.clear); }
		public Color GetColor(int id) { return GetColor(N(id)); }
		public void SetFloat(string n, float f) { values[n] = f; }
		public void SetFloat(int id, float f) { SetFloat(N(id), f); }
		public float GetFloat(string n) { return Get(n, 0f); }
		public float GetFloat(int id) { return GetFloat(N(id)); }
		public void SetInt(string n, int i) { SetFloat(n, i); }
		public int GetInt(string n) { return (int)GetFloat(n); }
		public void SetVector(string n, Vector4 v) { values[n] = v; }
		public void SetVector(int id, Vector4 v) { SetVector(N(id), v); }
		public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
		public void SetTexture(string n, Texture t) { values[n] = t; }
		public void SetTexture(int id, Texture t) { SetTexture(N(id), t); }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTextureOffset(string n, Vector2 v) { values[n + "_ST.offset"] = v; }
		public Vector2 GetTextureOffset(string n) { return Get(n + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string n, Vector2 v) { values[n + "_ST.scale"] = v; }
		public Vector2 GetTextureScale(string n) { return Get(n + "_ST.scale", Vector2.one); }
		public void EnableKeyword(string k) { keywords.Add(k); }
		public void DisableKeyword(string k) { keywords.Remove(k); }
		public bool IsKeywordEnabled(string k) { return keywords.Contains(k); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] pixels = new Color[0];
		byte[] encoded;
		public Texture2D() { }
		public Texture2D(int width, int height) { Resize(width, height); }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		void Resize(int w, int h) { base.width = w; base.height = h; pixels = Enumerable.Repeat(Color.white, w * h).ToArray(); }
		public bool Resize(int w, int h, TextureFormat format, bool hasMipMap) { Resize(w, h); return true; }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Repeat) { x = ((x % width) + width) % width; y = ((y % height) + height) % height; }
			else { x = Mathf.Clamp(x, 0, width - 1); y = Mathf.Clamp(y, 0, height - 1); }
			return y * width + x;
		}
		// A blank placeholder (no pixels) reads as white.
		public Color GetPixel(int x, int y) { return pixels.Length == 0 ? Color.white : pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color c) { if (pixels.Length > 0) pixels[Index(x, y)] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] c) { Array.Copy(c, pixels, Math.Min(c.Length, pixels.Length)); }
		public Color32[] GetPixels32() { return pixels.Select(c => (Color32)c).ToArray(); }
		public void SetPixels32(Color32[] c) { for (int i = 0; i < Math.Min(c.Length, pixels.Length); i++) pixels[i] = c[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

		// Keeps the bytes and takes the size from a PNG or JPEG header; pixels are not decoded (they stay white).
		public bool LoadImage(byte[] data)
		{
			int w = 0, h = 0;
			if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P') { w = Be(data, 16, 4); h = Be(data, 20, 4); }
			else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
				for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
				{
					int m = data[i + 1], len = Be(data, i + 2, 2);
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = Be(data, i + 5, 2); w = Be(data, i + 7, 2); break; }
					i += 2 + len;
				}
			if (w <= 0 || h <= 0) return false;
			encoded = data;
			Resize(w, h);
			return true;
		}
		static int Be(byte[] d, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | d[at + i]; return v; }
		public byte[] EncodeToPNG() { return encoded; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture() { }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit), new Vector3(rect.width, rect.height) / pixelsPerUnit);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public int vertexCount => _vertices.Length;
		public void Clear() { _vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; normals = new Vector3[0]; colors = new Color[0]; }
		public void MarkDynamic() { }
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
		internal Mesh Copy() { var m = (Mesh)MemberwiseClone(); m.name = name + " Instance"; return m; }
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		bool instanced;
		public Mesh sharedMesh { get { return shared; } set { shared = value; instanced = false; } }
		// Reading mesh gives this filter its own copy of the shared mesh, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (shared == null) { shared = new Mesh(); instanced = true; }
				else if (!instanced) { shared = shared.Copy(); instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;
		public bool enabled { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Material sharedMaterial { get { return shared.Length > 0 ? shared[0] : null; } set { shared = new[] { value }; instanced = false; } }
		public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }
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
		public Bounds bounds
		{
			get
			{
				var f = GetComponent<MeshFilter>();
				if (f == null || f.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
				Bounds l = f.sharedMesh.bounds, w = new Bounds(transform.TransformPoint(l.min), Vector3.zero);
				for (int i = 0; i < 8; i++) w.Encapsulate(transform.TransformPoint(new Vector3((i & 1) == 0 ? l.min.x : l.max.x, (i & 2) == 0 ? l.min.y : l.max.y, (i & 4) == 0 ? l.min.z : l.max.z)));
				return w;
			}
		}
		// Seen when enabled, active and its centre is in front of and inside the view of an active camera.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Vector3 c = bounds.center;
				return Camera.allCameras.Any(cam => { Vector3 v = cam.WorldToViewportPoint(c); return v.z >= cam.nearClipPlane && v.z <= cam.farClipPlane && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1; });
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5;
		public bool emitting { get; set; } = true;
		public float startWidth { get; set; } = 1;
		public float endWidth { get; set; } = 1;
		public void Clear() { }
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1;
		public float range { get; set; } = 10;
	}
}
