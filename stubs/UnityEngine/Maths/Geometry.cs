// Stand-in for Unity's Rect, Bounds and Ray (UnityEngine): plain geometry.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Rect : IEquatable<Rect>
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public static Rect zero => new Rect(0, 0, 0, 0);
		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }
		/// <summary>
		/// With a negative width this gives the smaller edge, and the xMin setter builds on it; in
		/// Unity xMin is always x and xMax is x + width.
		/// </summary>
		public float xMin { get { return Math.Min(x, x + width); } set { float m = xMax; x = value; width = m - x; } }
		public float yMin { get { return Math.Min(y, y + height); } set { float m = yMax; y = value; height = m - y; } }
		public float xMax { get { return Math.Max(x, x + width); } set { width = value - x; } }
		public float yMax { get { return Math.Max(y, y + height); } set { height = value - y; } }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public bool Equals(Rect o) { return this == o; }
		public override bool Equals(object o) { return o is Rect r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
		public override string ToString() { return "(x:" + Vectors.F(x) + ", y:" + Vectors.F(y) + ", width:" + Vectors.F(width) + ", height:" + Vectors.F(height) + ")"; }
	}

	[Serializable]
	public struct Bounds : IEquatable<Bounds>
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }
		public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }
		public bool Contains(Vector3 p) { Vector3 a = min, b = max; return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public bool IntersectRay(Ray ray, out float distance)
		{
			// Slab test; distance is 0 when the origin is inside.
			float t0 = 0, t1 = float.PositiveInfinity; Vector3 a = min, b = max;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-9f) { if (o < a[i] || o > b[i]) return false; continue; }
				float n = (a[i] - o) / d, f = (b[i] - o) / d;
				if (n > f) { float s = n; n = f; f = s; }
				t0 = Math.Max(t0, n); t1 = Math.Min(t1, f);
				if (t0 > t1) return false;
			}
			distance = t0;
			return true;
		}
		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public bool Equals(Bounds o) { return this == o; }
		public override bool Equals(object o) { return o is Bounds b && this == b; }
		public override int GetHashCode() { return HashCode.Combine(center, extents); }
		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
		public override string ToString() { return "Origin: " + origin + ", Dir: " + dir; }
	}

}
