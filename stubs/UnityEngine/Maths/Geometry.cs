// Stand-in for Unity's Rect, Bounds, Ray, Plane and Matrix4x4 (UnityEngine): plain geometry.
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
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } set { x = value.x - width / 2f; y = value.y - height / 2f; } }
		public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }
		public float xMin { get { return Math.Min(x, x + width); } set { float m = xMax; x = value; width = m - x; } }
		public float yMin { get { return Math.Min(y, y + height); } set { float m = yMax; y = value; height = m - y; } }
		public float xMax { get { return Math.Max(x, x + width); } set { width = value - x; } }
		public float yMax { get { return Math.Max(y, y + height); } set { height = value - y; } }
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }
		public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }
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
		public void Expand(float amount) { extents += Vector3.one * (amount * 0.5f); }
		public bool Intersects(Bounds b) { Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max; return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z; }
		public Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }
		public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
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

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }
		public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }
		public Plane(Vector3 a, Vector3 b, Vector3 c) : this(Vector3.Cross(b - a, c - a), a) { }
		public float GetDistanceToPoint(Vector3 p) { return Vector3.Dot(normal, p) + distance; }
		public bool GetSide(Vector3 p) { return GetDistanceToPoint(p) > 0; }
		public Vector3 ClosestPointOnPlane(Vector3 p) { return p - normal * GetDistanceToPoint(p); }
		public bool Raycast(Ray ray, out float enter)
		{
			float d = Vector3.Dot(ray.direction, normal), n = -Vector3.Dot(ray.origin, normal) - distance;
			if (Math.Abs(d) < 1e-9f) { enter = 0; return false; }
			enter = n / d;
			return enter > 0;
		}
	}

	public struct Matrix4x4
	{
		// Row-major storage: m[row * 4 + col]; column vectors (M * v) as in Unity.
		[System.Runtime.CompilerServices.InlineArray(16)] struct Cells { float e; }
		Cells m;
		public float this[int row, int col] { get { return m[row * 4 + col]; } set { m[row * 4 + col] = value; } }
		public static Matrix4x4 identity { get { var r = new Matrix4x4(); r[0, 0] = r[1, 1] = r[2, 2] = r[3, 3] = 1; return r; } }
		public static Matrix4x4 zero => new Matrix4x4();
		public static Matrix4x4 TRS(Vector3 t, Quaternion q, Vector3 s)
		{
			var r = identity;
			Vector3 c0 = q * new Vector3(s.x, 0, 0), c1 = q * new Vector3(0, s.y, 0), c2 = q * new Vector3(0, 0, s.z);
			for (int i = 0; i < 3; i++) { r[i, 0] = c0[i]; r[i, 1] = c1[i]; r[i, 2] = c2[i]; r[i, 3] = t[i]; }
			return r;
		}
		public static Matrix4x4 Translate(Vector3 t) { return TRS(t, Quaternion.identity, Vector3.one); }
		public static Matrix4x4 Scale(Vector3 s) { return TRS(Vector3.zero, Quaternion.identity, s); }
		public static Matrix4x4 Rotate(Quaternion q) { return TRS(Vector3.zero, q, Vector3.one); }
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) { float s = 0; for (int k = 0; k < 4; k++) s += a[i, k] * b[k, j]; r[i, j] = s; }
			return r;
		}
		public static Vector4 operator *(Matrix4x4 a, Vector4 v)
		{
			var r = new Vector4();
			for (int i = 0; i < 4; i++) r[i] = a[i, 0] * v.x + a[i, 1] * v.y + a[i, 2] * v.z + a[i, 3] * v.w;
			return r;
		}
		public Vector3 MultiplyPoint3x4(Vector3 p) { Vector4 r = this * new Vector4(p.x, p.y, p.z, 1); return r; }
		public Vector3 MultiplyPoint(Vector3 p) { Vector4 r = this * new Vector4(p.x, p.y, p.z, 1); return r.w != 0 ? (Vector3)r / r.w : (Vector3)r; }
		public Vector3 MultiplyVector(Vector3 v) { return this * new Vector4(v.x, v.y, v.z, 0); }
		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting.
				float[,] a = new float[4, 8];
				for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
					if (Math.Abs(a[p, c]) < 1e-12f) return zero;
					for (int j = 0; j < 8; j++) { float t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
					float d = a[c, c];
					for (int j = 0; j < 8; j++) a[c, j] /= d;
					for (int i = 0; i < 4; i++) if (i != c) { float f = a[i, c]; for (int j = 0; j < 8; j++) a[i, j] -= f * a[c, j]; }
				}
				var r = new Matrix4x4();
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = a[i, j + 4];
				return r;
			}
		}
	}
}
