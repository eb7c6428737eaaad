// Stand-in for Unity's AnimationCurve, Keyframe, Gradient and its keys (UnityEngine).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		/// <summary>
		/// Unlike Unity's Keyframe, this stub has no tangent weights or weighted mode, so Evaluate
		/// always uses plain cubic Hermite segments between keys.
		/// </summary>
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] k = new Keyframe[0];
		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public Keyframe[] keys { get { return (Keyframe[])k.Clone(); } set { k = (Keyframe[])(value ?? new Keyframe[0]).Clone(); Array.Sort(k, (a, b) => a.time.CompareTo(b.time)); } }
		public int length => k.Length;
		public Keyframe this[int i] => k[i];

		public float Evaluate(float t)
		{
			if (k.Length == 0) return 0;
			if (k.Length == 1) return k[0].value;
			float start = k[0].time, end = k[k.Length - 1].time;
			// This stub has no preWrapMode or postWrapMode, unlike Unity's AnimationCurve, so
			// times outside the keys always hold the end values, as Unity's default clamping does,
			// and never loop or ping-pong.
			if (t <= start) return k[0].value;
			if (t >= end) return k[k.Length - 1].value;
			int i = 0;
			while (k[i + 1].time < t) i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}

	public enum GradientMode { Blend = 0, Fixed = 1 }

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;
		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[Serializable]
	public class Gradient
	{
		GradientColorKey[] c = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
		GradientAlphaKey[] a = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
		public GradientMode mode = GradientMode.Blend;
		public GradientColorKey[] colorKeys { get { return (GradientColorKey[])c.Clone(); } set { c = Sorted(value, e => e.time); } }
		public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])a.Clone(); } set { a = Sorted(value, e => e.time); } }
		static T[] Sorted<T>(T[] v, Func<T, float> time) { var r = (T[])(v ?? new T[0]).Clone(); Array.Sort(r, (x, y) => time(x).CompareTo(time(y))); return r; }

		public Color Evaluate(float t)
		{
			Color col = Pick(c, t, e => e.time, e => (Vector4)e.color);
			col.a = Pick(a, t, e => e.time, e => new Vector4(e.alpha, 0, 0, 0)).x;
			return col;
		}
		Vector4 Pick<T>(T[] keys, float t, Func<T, float> time, Func<T, Vector4> val)
		{
			if (keys.Length == 0) return Vector4.one;
			if (t <= time(keys[0])) return val(keys[0]);
			for (int i = 1; i < keys.Length; i++)
			{
				float t1 = time(keys[i]);
				if (t <= t1)
				{
					if (mode == GradientMode.Fixed) return val(keys[i]);
					float t0 = time(keys[i - 1]);
					return Vector4.LerpUnclamped(val(keys[i - 1]), val(keys[i]), t1 > t0 ? (t - t0) / (t1 - t0) : 1);
				}
			}
			return val(keys[keys.Length - 1]);
		}
	}
}
