// Stand-in for UnityEngine.Random (Unity engine): only the members the game's scripts call.
using System;

namespace UnityEngine
{
	/// Xorshift128 generator. It starts from a fixed seed so runs repeat; set seed to change it.
	public sealed class Random
	{
		static int s_Seed;
		static uint s_X, s_Y, s_Z, s_W;

		static Random()
		{
			seed = 0;
		}

		public static int seed
		{
			get { return s_Seed; }
			set
			{
				s_Seed = value;
				s_X = (uint)value;
				s_Y = s_X * 1812433253u + 1u;
				s_Z = s_Y * 1812433253u + 1u;
				s_W = s_Z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = (s_W ^ (s_W >> 19)) ^ (t ^ (t >> 8));
			return s_W;
		}

		/// 0..1, both ends included.
		public static float value
		{
			get { return (Next() & 0x007FFFFFu) * (1f / 8388607f); }
		}

		/// min..max, both ends included.
		public static float Range(float min, float max)
		{
			float t = value;
			return min * t + (1f - t) * max;
		}

		/// min included, max excluded; returns min when they are equal.
		public static int Range(int min, int max)
		{
			if (min < max) return min + (int)(Next() % (uint)(max - min));
			if (min > max) return min - (int)(Next() % (uint)(min - max));
			return min;
		}

		/// A point on the sphere of radius 1, evenly spread.
		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				double angle = Range(0f, 2f * Mathf.PI);
				float r = (float)Math.Sqrt(Math.Max(0.0, 1.0 - (double)z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}
	}
}
