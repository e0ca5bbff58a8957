// Stand-in for the engine's integer and 3D math (namespace Lime): real results.
using System;
using System.Globalization;
using System.Linq;

namespace Lime
{
	public partial struct IntVector2 : IEquatable<IntVector2>
	{
		public int X;
		public int Y;

		public IntVector2(int x, int y)
		{
			X = x;
			Y = y;
		}

		public IntVector2(int xy) : this(xy, xy) { }

		public static readonly IntVector2 Zero = new IntVector2(0, 0);
		public static readonly IntVector2 One = new IntVector2(1, 1);
		public static readonly IntVector2 Left = new IntVector2(-1, 0);
		public static readonly IntVector2 Right = new IntVector2(1, 0);
		public static readonly IntVector2 Up = new IntVector2(0, -1);
		public static readonly IntVector2 Down = new IntVector2(0, 1);

		public static IntVector2 operator +(IntVector2 a, IntVector2 b) => new IntVector2(a.X + b.X, a.Y + b.Y);
		public static IntVector2 operator -(IntVector2 a, IntVector2 b) => new IntVector2(a.X - b.X, a.Y - b.Y);
		public static IntVector2 operator -(IntVector2 a) => new IntVector2(-a.X, -a.Y);
		public static IntVector2 operator *(IntVector2 a, int k) => new IntVector2(a.X * k, a.Y * k);
		public static IntVector2 operator *(int k, IntVector2 a) => a * k;
		public static IntVector2 operator /(IntVector2 a, int k) => new IntVector2(a.X / k, a.Y / k);
		public static bool operator ==(IntVector2 a, IntVector2 b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(IntVector2 a, IntVector2 b) => !(a == b);
		public static explicit operator Vector2(IntVector2 v) => new Vector2(v.X, v.Y);
		public static Vector2 operator *(Vector2 a, IntVector2 b) => new Vector2(a.X * b.X, a.Y * b.Y);

		public static IntVector2 Min(IntVector2 a, IntVector2 b) => new IntVector2(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y));
		public static IntVector2 Max(IntVector2 a, IntVector2 b) => new IntVector2(Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
		public Vector2 ToVector2() => (Vector2)this;

		public bool Equals(IntVector2 other) => this == other;
		public override bool Equals(object obj) => obj is IntVector2 v && this == v;
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
	}

	/// <summary>
	/// A is the top-left corner, B the bottom-right one (exclusive).
	/// </summary>
	public struct IntRectangle : IEquatable<IntRectangle>
	{
		public IntVector2 A;
		public IntVector2 B;

		public IntRectangle(int left, int top, int right, int bottom)
		{
			A = new IntVector2(left, top);
			B = new IntVector2(right, bottom);
		}

		public IntRectangle(IntVector2 a, IntVector2 b)
		{
			A = a;
			B = b;
		}

		public static readonly IntRectangle Empty = new IntRectangle();

		public int Left { get => A.X; set => A.X = value; }
		public int Top { get => A.Y; set => A.Y = value; }
		public int Right { get => B.X; set => B.X = value; }
		public int Bottom { get => B.Y; set => B.Y = value; }
		public int Width => B.X - A.X;
		public int Height => B.Y - A.Y;
		public IntVector2 Size => B - A;

		public bool Contains(IntVector2 v) => v.X >= A.X && v.Y >= A.Y && v.X < B.X && v.Y < B.Y;

		public static implicit operator Rectangle(IntRectangle r) => new Rectangle((Vector2)r.A, (Vector2)r.B);
		public static explicit operator IntRectangle(Rectangle r) => new IntRectangle((int)r.A.X, (int)r.A.Y, (int)r.B.X, (int)r.B.Y);

		public static bool operator ==(IntRectangle a, IntRectangle b) => a.A == b.A && a.B == b.B;
		public static bool operator !=(IntRectangle a, IntRectangle b) => !(a == b);
		public bool Equals(IntRectangle other) => this == other;
		public override bool Equals(object obj) => obj is IntRectangle r && this == r;
		public override int GetHashCode() => HashCode.Combine(A, B);
	}

	public partial struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Vector3(Vector2 xy, float z) : this(xy.X, xy.Y, z) { }

		public static readonly Vector3 Zero = new Vector3();
		public static readonly Vector3 One = new Vector3(1, 1, 1);
		public static readonly Vector3 UnitZ = new Vector3(0, 0, 1);

		public float Length => (float)Math.Sqrt(X * X + Y * Y + Z * Z);
		public Vector3 Normalized => Length > 0 ? this * (1 / Length) : Zero;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.X * k, a.Y * k, a.Z * k);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.X, v.Y);

		public static float DotProduct(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		public static Vector3 CrossProduct(Vector3 a, Vector3 b) =>
			new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
	}

	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		public static Vector4 operator /(Vector4 v, float k) => new Vector4(v.X / k, v.Y / k, v.Z / k, v.W / k);
		public static explicit operator Vector2(Vector4 v) => new Vector2(v.X, v.Y);
		public static explicit operator Vector3(Vector4 v) => new Vector3(v.X, v.Y, v.Z);
	}

	/// <summary>
	/// Row-vector 4x4 matrix, like Matrix32: a * b applies a, then b.
	/// </summary>
	public partial struct Matrix44
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static readonly Matrix44 Identity = new Matrix44 { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

		public Matrix44(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
			float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			M11 = m11; M12 = m12; M13 = m13; M14 = m14; M21 = m21; M22 = m22; M23 = m23; M24 = m24;
			M31 = m31; M32 = m32; M33 = m33; M34 = m34; M41 = m41; M42 = m42; M43 = m43; M44 = m44;
		}

		// The rotation part (the inverse of CreateRotation).
		public Quaternion Rotation
		{
			get {
				var q = System.Numerics.Quaternion.CreateFromRotationMatrix(new System.Numerics.Matrix4x4(
					M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44));
				return new Quaternion(q.X, q.Y, q.Z, q.W);
			}
		}

		// About the Z axis, in radians.
		public static Matrix44 CreateRotationZ(float radians)
		{
			var m = Identity;
			m.M11 = m.M22 = (float)Math.Cos(radians);
			m.M12 = (float)Math.Sin(radians);
			m.M21 = -m.M12;
			return m;
		}

		public static Matrix44 operator *(Matrix44 a, Matrix44 b)
		{
			float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
			for (var i = 0; i < 4; i++) {
				for (var j = 0; j < 4; j++) {
					for (var k = 0; k < 4; k++) {
						r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
					}
				}
			}
			return FromArray(r);
		}

		public static explicit operator Matrix44(Matrix32 m) => new Matrix44 {
			M11 = m.UX, M12 = m.UY, M21 = m.VX, M22 = m.VY, M33 = 1, M41 = m.TX, M42 = m.TY, M44 = 1
		};

		public Vector3 TransformVector(Vector3 v) => new Vector3(
			v.X * M11 + v.Y * M21 + v.Z * M31 + M41, v.X * M12 + v.Y * M22 + v.Z * M32 + M42, v.X * M13 + v.Y * M23 + v.Z * M33 + M43);

		public Vector4 TransformVector(Vector4 v) => new Vector4(
			v.X * M11 + v.Y * M21 + v.Z * M31 + v.W * M41, v.X * M12 + v.Y * M22 + v.Z * M32 + v.W * M42,
			v.X * M13 + v.Y * M23 + v.Z * M33 + v.W * M43, v.X * M14 + v.Y * M24 + v.Z * M34 + v.W * M44);

		// Transformed as a point, then divided by w.
		public Vector3 ProjectVector(Vector3 v)
		{
			var r = TransformVector(new Vector4(v.X, v.Y, v.Z, 1));
			return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
		}

		// Gauss-Jordan with partial pivoting; a singular matrix gives NaNs.
		public Matrix44 CalcInverted()
		{
			var a = ToArray();
			var r = Identity.ToArray();
			for (var c = 0; c < 4; c++) {
				var p = Enumerable.Range(c, 4 - c).OrderByDescending(i => Math.Abs(a[i * 4 + c])).First();
				for (var j = 0; j < 4; j++) {
					(a[c * 4 + j], a[p * 4 + j]) = (a[p * 4 + j], a[c * 4 + j]);
					(r[c * 4 + j], r[p * 4 + j]) = (r[p * 4 + j], r[c * 4 + j]);
				}
				var d = a[c * 4 + c];
				for (var j = 0; j < 4; j++) {
					a[c * 4 + j] /= d;
					r[c * 4 + j] /= d;
				}
				for (var i = 0; i < 4; i++) {
					if (i != c) {
						var f = a[i * 4 + c];
						for (var j = 0; j < 4; j++) {
							a[i * 4 + j] -= f * a[c * 4 + j];
							r[i * 4 + j] -= f * r[c * 4 + j];
						}
					}
				}
			}
			return FromArray(r);
		}

		float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };

		static Matrix44 FromArray(float[] r) => new Matrix44 {
			M11 = r[0], M12 = r[1], M13 = r[2], M14 = r[3], M21 = r[4], M22 = r[5], M23 = r[6], M24 = r[7],
			M31 = r[8], M32 = r[9], M33 = r[10], M34 = r[11], M41 = r[12], M42 = r[13], M43 = r[14], M44 = r[15]
		};
	}
}
