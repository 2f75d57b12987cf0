// Stand-in for the Util.Noise helper: 3D gradient (Perlin) noise mapped to 0..1.
using System;

namespace Util
{
	public static class Noise
	{
		private static readonly int[] perm = MakePermutation();

		private static int[] MakePermutation()
		{
			int[] p = new int[512];
			for (int i = 0; i < 256; i++)
				p[i] = i;
			Random random = new Random(0);
			for (int i = 255; i > 0; i--)
			{
				int j = random.Next(i + 1);
				int tmp = p[i]; p[i] = p[j]; p[j] = tmp;
			}
			for (int i = 0; i < 256; i++)
				p[i + 256] = p[i];
			return p;
		}

		private static double Fade(double t)
		{
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		private static double Lerp(double t, double a, double b)
		{
			return a + t * (b - a);
		}

		// Dot product of (x, y, z) with one of the 12 cube-edge directions picked by the hash.
		private static double Grad(int hash, double x, double y, double z)
		{
			int h = hash & 15;
			double u = h < 8 ? x : y;
			double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
			return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
		}

		public static float GetNoise(double x, double y, double z)
		{
			double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
			int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
			x -= fx; y -= fy; z -= fz;
			double u = Fade(x), v = Fade(y), w = Fade(z);
			int A = perm[X] + Y, AA = perm[A] + Z, AB = perm[A + 1] + Z;
			int B = perm[X + 1] + Y, BA = perm[B] + Z, BB = perm[B + 1] + Z;
			double n = Lerp(w,
				Lerp(v, Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
					Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
				Lerp(v, Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
					Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
			return (float)Math.Max(0.0, Math.Min(1.0, (n + 1.0) * 0.5));
		}
	}
}
