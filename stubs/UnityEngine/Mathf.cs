// Stand-in for the Unity engine API (Mathf, Random, Color): float maths, Unity's random numbers and colours.
using System;

namespace UnityEngine {
	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Asin(float f) { return (float)Math.Asin(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Log(float f) { return (float)Math.Log(f); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		public static float Clamp(float value, float min, float max) {
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max) {
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value) {
			return Clamp(value, 0f, 1f);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp01(t);
		}

		public static float InverseLerp(float a, float b, float value) {
			return a != b ? Clamp01((value - a) / (b - a)) : 0f;
		}

		public static float SmoothStep(float from, float to, float t) {
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		/// <summary>2D gradient (Perlin) noise, roughly in [0, 1].</summary>
		public static float PerlinNoise(float x, float y) {
			// The gradients come from a hash of each lattice point, so values differ from Unity's
			// for the same x and y, and only the smoothness and rough range match.
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float xf = x - xi, yf = y - yi;
			float u = Fade(xf), v = Fade(yf);
			float n00 = Gradient(xi, yi, xf, yf), n10 = Gradient(xi + 1, yi, xf - 1f, yf);
			float n01 = Gradient(xi, yi + 1, xf, yf - 1f), n11 = Gradient(xi + 1, yi + 1, xf - 1f, yf - 1f);
			float noise = (n00 + (n10 - n00) * u) + ((n01 + (n11 - n01) * u) - (n00 + (n10 - n00) * u)) * v;
			return Clamp01(noise * 0.5f + 0.5f);
		}

		private static float Fade(float t) {
			return t * t * t * (t * (t * 6f - 15f) + 10f);
		}

		private static float Gradient(int ix, int iy, float dx, float dy) {
			uint h = (uint)(ix * 374761393 + iy * 668265263);
			h = (h ^ (h >> 13)) * 1274126177u;
			double angle = (h ^ (h >> 16)) / (double)uint.MaxValue * 2.0 * Math.PI;
			return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
		}
	}

	public static class Random {
		private static System.Random generator = new System.Random();

		[Obsolete("Use Random.InitState")]
		public static int seed {
			// The seed drives System.Random here, so a seeded run gives other numbers than Unity's
			// own generator gives for the same seed.
			set { generator = new System.Random(value); }
		}

		public static float value {
			get { return (float)generator.NextDouble(); }
		}

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) {
			return min + (max - min) * (float)generator.NextDouble();
		}

		/// <summary>An int in [min, max); min when max is not above it.</summary>
		public static int Range(int min, int max) {
			return max > min ? generator.Next(min, max) : min;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f) {
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t) {
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString() {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
