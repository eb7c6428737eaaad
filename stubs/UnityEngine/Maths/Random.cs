// Stand-in for Unity's Random (UnityEngine): a seeded xorshift128 generator.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;
		static int lastSeed;
		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed)
		{
			lastSeed = seed;
			s0 = (uint)seed; s1 = s0 * 1812433253u + 1; s2 = s1 * 1812433253u + 1; s3 = s2 * 1812433253u + 1;
		}
		public static int seed { get { return lastSeed; } set { InitState(value); } }

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			return s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
		}

		public static float value => (Next() & 0x7FFFFF) / 8388607f;
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (max > min) return min + (int)(Next() % (uint)(max - min));
			return min - (int)(Next() % (uint)(min - max));
		}
	}
}
