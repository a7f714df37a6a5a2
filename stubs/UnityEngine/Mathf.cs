// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Mathf, Random.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float Deg2Rad = (float)(Math.PI * 2.0) / 360f;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		/// <summary>a + (b - a) * t, with t clamped to [0, 1].</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * (t < 0f ? 0f : (t > 1f ? 1f : t)); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		// As in Unity, halves round to the even neighbour (Math.Round's default).
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}

	public static class Random
	{
		private static System.Random s_Rng = new System.Random();

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value { get { return NextInclusive01(); } }

		/// <summary>An int in [min, max): max is excluded; min when both are equal; in (max, min] when max is below min.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + s_Rng.NextInt64((long)max - min));
			return (int)(min - s_Rng.NextInt64((long)min - max));
		}

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max)
		{
			return min + (max - min) * NextInclusive01();
		}

		private static float NextInclusive01()
		{
			const int steps = 1 << 24;
			return s_Rng.Next(steps + 1) / (float)steps;
		}
	}
}
