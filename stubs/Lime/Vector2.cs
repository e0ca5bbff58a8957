// Stand-in for the engine's Vector2 (namespace Lime): a plain 2D vector with real math.
using System;
using System.Globalization;

namespace Lime
{
	public partial struct Vector2 : IEquatable<Vector2>
	{
		public float X;
		public float Y;

		public Vector2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public Vector2(float xy) : this(xy, xy) { }

		public static readonly Vector2 Zero = new Vector2(0, 0);
		public static readonly Vector2 One = new Vector2(1, 1);
		public static readonly Vector2 Half = new Vector2(0.5f, 0.5f);
		public static readonly Vector2 Right = new Vector2(1, 0);
		public static readonly Vector2 Down = new Vector2(0, 1);
		public static readonly Vector2 PositiveInfinity = new Vector2(float.PositiveInfinity);
		public static readonly Vector2 Left = new Vector2(-1, 0);
		public static readonly Vector2 Up = new Vector2(0, -1);
		public static readonly Vector2 NaN = new Vector2(float.NaN);

		// Degrees of the vector's angle from the X axis.
		public float Atan2Deg => (float)(Math.Atan2(Y, X) * 180 / Math.PI);

		public static Vector2 Min(Vector2 a, Vector2 b) => new Vector2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
		public static Vector2 Max(Vector2 a, Vector2 b) => new Vector2(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
		public static Vector2 Lerp(float t, Vector2 a, Vector2 b) => a + (b - a) * t;
		public static float Distance(Vector2 a, Vector2 b) => (a - b).Length;
		public static float DotProduct(Vector2 a, Vector2 b) => a.X * b.X + a.Y * b.Y;
		/// <summary>
		/// Exact cosine and sine here; the engine's version approximates them from a table, so
		/// values and rotations here can differ slightly from it.
		/// </summary>
		public static Vector2 CosSinRough(float radians) => new Vector2((float)Math.Cos(radians), (float)Math.Sin(radians));

		public static Vector2 RotateRad(Vector2 v, float radians)
		{
			var cs = CosSinRough(radians);
			return new Vector2(v.X * cs.X - v.Y * cs.Y, v.X * cs.Y + v.Y * cs.X);
		}

		public IntVector2 CeilingVector() => new IntVector2((int)Math.Ceiling(X), (int)Math.Ceiling(Y));

		public float Length => (float)Math.Sqrt(X * X + Y * Y);
		public float SqrLength => X * X + Y * Y;
		// A zero vector stays zero.
		public Vector2 Normalized => Length > 0 ? this / Length : Zero;

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
		public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.X * b.X, a.Y * b.Y);
		public static Vector2 operator *(Vector2 a, float k) => new Vector2(a.X * k, a.Y * k);
		public static Vector2 operator *(float k, Vector2 a) => new Vector2(a.X * k, a.Y * k);
		public static Vector2 operator /(Vector2 a, float k) => new Vector2(a.X / k, a.Y / k);
		public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.X / b.X, a.Y / b.Y);
		public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);

		public bool Equals(Vector2 other) => this == other;
		public override bool Equals(object obj) => obj is Vector2 v && this == v;
		public override int GetHashCode() => HashCode.Combine(X, Y);

		public override string ToString() =>
			string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
	}
}
