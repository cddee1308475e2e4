// Stand-in for Unity's Mathf and Random (engine not available here).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static float Pow (float f, float p) { return (float)Math.Pow (f, p); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Sin (float f) { return (float)Math.Sin (f); }
	}

	public static class Random
	{
		static System.Random s_rand = new System.Random ();

		public static int Range (int min, int max)
		{
			return max <= min ? min : s_rand.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			// Never returns max, whereas Unity's float Range includes max.
			return min + (float)s_rand.NextDouble () * (max - min);
		}
	}
}
