// Stand-in for the engine's math (namespace Lime): colours, 2D affine matrices, rectangles, random numbers and helpers,
// all computing real results.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Lime
{
	public partial struct Color4
	{
		public byte R;
		public byte G;
		public byte B;
		public byte A;

		public Color4(byte r, byte g, byte b, byte a = 255)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public static readonly Color4 White = new Color4(255, 255, 255);
		public static readonly Color4 Red = new Color4(255, 0, 0);
		public static readonly Color4 Yellow = new Color4(255, 255, 0);
		public static readonly Color4 Transparent = new Color4(255, 255, 255, 0);
		public static readonly Color4 Black = new Color4(0, 0, 0);
		public static readonly Color4 Green = new Color4(0, 255, 0);
		public static readonly Color4 Blue = new Color4(0, 0, 255);
		public static readonly Color4 Orange = new Color4(255, 128, 0);
		public static readonly Color4 Gray = new Color4(128, 128, 128);
		public static readonly Color4 DarkGray = new Color4(64, 64, 64);

		// Channels from 0 to 1.
		public static Color4 FromFloats(float r, float g, float b, float a = 1) =>
			new Color4((byte)(r * 255 + 0.5f), (byte)(g * 255 + 0.5f), (byte)(b * 255 + 0.5f), (byte)(a * 255 + 0.5f));

		// Channel by channel, t from 0 (a) to 1 (b).
		public static Color4 Lerp(float t, Color4 a, Color4 b) => new Color4(
			(byte)(a.R + (b.R - a.R) * t), (byte)(a.G + (b.G - a.G) * t), (byte)(a.B + (b.B - a.B) * t), (byte)(a.A + (b.A - a.A) * t));

		// Channel by channel, 255 standing for 1.
		public static Color4 operator *(Color4 a, Color4 b) => new Color4(
			(byte)((a.R * b.R + 127) / 255), (byte)((a.G * b.G + 127) / 255),
			(byte)((a.B * b.B + 127) / 255), (byte)((a.A * b.A + 127) / 255));
		public static bool operator ==(Color4 a, Color4 b) => a.R == b.R && a.G == b.G && a.B == b.B && a.A == b.A;
		public static bool operator !=(Color4 a, Color4 b) => !(a == b);

		// Takes away that share of the alpha: 0.8 leaves a fifth.
		public Color4 Transparentify(float amount) => new Color4(R, G, B, (byte)(A * (1 - amount)));
	}

	/// <summary>
	/// Row-vector affine matrix: a point p maps to p.X * U + p.Y * V + T; a * b applies a, then b.
	/// </summary>
	public partial struct Matrix32
	{
		public float UX;
		public float UY;
		public float VX;
		public float VY;
		public float TX;
		public float TY;

		public Matrix32(float ux, float uy, float vx, float vy, float tx, float ty)
		{
			UX = ux;
			UY = uy;
			VX = vx;
			VY = vy;
			TX = tx;
			TY = ty;
		}

		public static readonly Matrix32 Identity = new Matrix32(1, 0, 0, 1, 0, 0);

		public static Matrix32 Scaling(Vector2 scale) => new Matrix32(scale.X, 0, 0, scale.Y, 0, 0);
		public static Matrix32 Scaling(float x, float y) => new Matrix32(x, 0, 0, y, 0, 0);
		public static Matrix32 Translation(Vector2 offset) => new Matrix32(1, 0, 0, 1, offset.X, offset.Y);

		// Radians, clockwise on screen (Y down).
		public static Matrix32 Rotation(float radians)
		{
			var cs = Vector2.CosSinRough(radians);
			return new Matrix32(cs.X, cs.Y, -cs.Y, cs.X, 0, 0);
		}

		// Scales and rotates about the center, then moves by the translation.
		public static Matrix32 Transformation(Vector2 center, Vector2 scaling, float rotation, Vector2 translation) =>
			Translation(-center) * Scaling(scaling) * Rotation(rotation) * Translation(center + translation);

		public Vector2 T
		{
			get => new Vector2(TX, TY);
			set
			{
				TX = value.X;
				TY = value.Y;
			}
		}

		public static Matrix32 operator *(Matrix32 a, Matrix32 b) => new Matrix32(
			a.UX * b.UX + a.UY * b.VX, a.UX * b.UY + a.UY * b.VY,
			a.VX * b.UX + a.VY * b.VX, a.VX * b.UY + a.VY * b.VY,
			a.TX * b.UX + a.TY * b.VX + b.TX, a.TX * b.UY + a.TY * b.VY + b.TY);

		public static Vector2 operator *(Vector2 v, Matrix32 m) => m.TransformVector(v);

		public Vector2 TransformVector(Vector2 v) => new Vector2(v.X * UX + v.Y * VX + TX, v.X * UY + v.Y * VY + TY);

		public Matrix32 CalcInversed()
		{
			var d = 1 / (UX * VY - UY * VX);
			return new Matrix32(VY * d, -UY * d, -VX * d, UX * d, (VX * TY - VY * TX) * d, (UY * TX - UX * TY) * d);
		}

		// Scale.Y takes the sign of the determinant, so a mirrored matrix gives a negative Y; Rotation in degrees.
		public Transform2 ToTransform2()
		{
			var sx = (float)Math.Sqrt(UX * UX + UY * UY);
			return new Transform2 {
				Scale = new Vector2(sx, (UX * VY - UY * VX) / sx), Rotation = new Vector2(UX, UY).Atan2Deg, Translation = T
			};
		}
	}

	public struct Transform2
	{
		public Vector2 Scale;
		public float Rotation;
		public Vector2 Translation;
	}

	/// <summary>
	/// A is the top-left corner, B the bottom-right one.
	/// </summary>
	public partial struct Rectangle
	{
		public Vector2 A;
		public Vector2 B;

		public Rectangle(Vector2 a, Vector2 b)
		{
			A = a;
			B = b;
		}

		public Rectangle(float left, float top, float right, float bottom) : this(new Vector2(left, top), new Vector2(right, bottom)) { }

		public bool Contains(Vector2 p) => p.X >= A.X && p.Y >= A.Y && p.X < B.X && p.Y < B.Y;

		public static readonly Rectangle Empty = new Rectangle();

		public float Left { get => A.X; set => A.X = value; }
		public float Top { get => A.Y; set => A.Y = value; }
		public float Right { get => B.X; set => B.X = value; }
		public float Bottom { get => B.Y; set => B.Y = value; }
		public float AX { get => A.X; set => A.X = value; }
		public float AY { get => A.Y; set => A.Y = value; }
		public float BX { get => B.X; set => B.X = value; }
		public float BY { get => B.Y; set => B.Y = value; }
		public float Width => B.X - A.X;
		public float Height => B.Y - A.Y;
		public Vector2 Size => B - A;
		public Vector2 Center => (A + B) / 2;

		public Rectangle OffsetBy(Vector2 offset) => new Rectangle(A + offset, B + offset);

		// The smallest rectangle holding both.
		public static Rectangle Bounds(Rectangle a, Rectangle b) => a.Normalized.IncludingPoint(b.Normalized.A).IncludingPoint(b.Normalized.B);

		public Rectangle Normalized => new Rectangle(
			new Vector2(Math.Min(A.X, B.X), Math.Min(A.Y, B.Y)), new Vector2(Math.Max(A.X, B.X), Math.Max(A.Y, B.Y)));

		public Rectangle IncludingPoint(Vector2 p) => new Rectangle(
			new Vector2(Math.Min(A.X, p.X), Math.Min(A.Y, p.Y)), new Vector2(Math.Max(B.X, p.X), Math.Max(B.Y, p.Y)));

		// Maps the two corners only.
		public Rectangle Transform(Matrix32 m) => new Rectangle(A * m, B * m);
	}

	public struct Size
	{
		public int Width;
		public int Height;

		public Size(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public static explicit operator Vector2(Size size) => new Vector2(size.Width, size.Height);
		public static explicit operator Size(Vector2 v) => new Size((int)v.X, (int)v.Y);
	}

	public static partial class Mathf
	{
		static readonly Random random = new Random();

		public const float Pi = (float)Math.PI;
		public const float TwoPi = Pi * 2;
		public const float HalfPi = Pi / 2;
		public const float DegToRad = Pi / 180;
		public const float RadToDeg = 180 / Pi;
		public const float ZeroTolerance = 1e-6f;

		public static Random RandomGenerator { get; set; } = random;

		public static float Max(float a, float b) => Math.Max(a, b);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static int Min(int a, int b) => Math.Min(a, b);
		public static float Sin(float x) => (float)Math.Sin(x);
		public static float Cos(float x) => (float)Math.Cos(x);
		public static float Sqrt(float x) => (float)Math.Sqrt(x);
		public static float Sqr(float x) => x * x;
		public static float Pow(float x, float y) => (float)Math.Pow(x, y);
		// t from 0 (a) to 1 (b).
		public static float Lerp(float t, float a, float b) => a + (b - a) * t;
		public static Vector2 Lerp(float t, Vector2 a, Vector2 b) => Vector2.Lerp(t, a, b);
		// Into min..max, counting round: max + 1 gives min.
		public static int Wrap(int v, int min, int max) => min + ((v - min) % (max - min + 1) + max - min + 1) % (max - min + 1);
		public static bool RandomBool(Random rng = null) => (rng ?? RandomGenerator).Next(2) == 0;
		public static T RandomItem<T>(this IList<T> items) => items[random.Next(items.Count)];
		public static T RandomOf<T>(params T[] items) => RandomItem(items);

		public static Vector2 CatmullRomSpline(float t, Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3) =>
			0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
		public static float Abs(float v) => Math.Abs(v);
		// The lower bound wins when max < min.
		public static int Clamp(int v, int min, int max) => Math.Max(min, Math.Min(max, v));
		public static float Clamp(float v, float min, float max) => Math.Max(min, Math.Min(max, v));
		// 0 <= result < max.
		public static int RandomInt(int max) => random.Next(max);
		// min <= result <= max.
		public static int RandomInt(int min, int max, Random rng = null) => (int)(rng ?? random).NextInt64(min, max + 1L);
		public static float RandomFloat(Random rng = null) => (rng ?? random).NextSingle();
		public static float RandomFloat(float min, float max, Random rng = null) => min + (max - min) * (rng ?? random).NextSingle();
		// Gaussian with that mean and standard deviation (Box-Muller).
		public static float NormalRandom(float median, float dispersion) =>
			median + dispersion * (float)(Math.Sqrt(-2 * Math.Log(1 - random.NextDouble())) * Math.Cos(2 * Math.PI * random.NextDouble()));
		// Uniform on [median - dispersion / 2, median + dispersion / 2].
		public static float UniformRandom(float median, float dispersion) => median + dispersion * (random.NextSingle() - 0.5f);
	}

	public static partial class NumericExtensions
	{
		public static float Min(this float a, float b) => Math.Min(a, b);
		public static float Max(this float a, float b) => Math.Max(a, b);
		public static float Clamp(this float v, float min, float max) => Mathf.Clamp(v, min, max);
		public static int Min(this int a, int b) => Math.Min(a, b);
		public static int Max(this int a, int b) => Math.Max(a, b);
		public static int Round(this double v) => (int)Math.Round(v);
		public static int Round(this float v) => (int)Math.Round(v);
		public static int Wrap(this int v, int min, int max) => Mathf.Wrap(v, min, max);
	}

	public static class Toolbox
	{
		public static void Swap<T>(ref T a, ref T b)
		{
			var t = a;
			a = b;
			b = t;
		}

		// Removes the items from index to the end.
		public static void RemoveTail<T>(List<T> list, int index) => list.RemoveRange(index, list.Count - index);

		public static bool IsNullOrWhiteSpace(string s) => string.IsNullOrWhiteSpace(s);

		// Keeps the first of the items that equals calls alike, lazily.
		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> source, Func<T, T, bool> equals)
		{
			var kept = new List<T>();
			foreach (var item in source) {
				if (!kept.Any(k => equals(k, item))) {
					kept.Add(item);
					yield return item;
				}
			}
		}
	}

	public static class AnimationUtils
	{
		internal const int FramesPerSecond = 30;

		public static int SecondsToFrames(double seconds) => (int)Math.Round(seconds * FramesPerSecond);
		public static double FramesToSeconds(int frames) => (double)frames / FramesPerSecond;
	}

}
