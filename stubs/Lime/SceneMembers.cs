// Stand-in for engine members (namespace Lime): attribute lookup, the node component naming a scene's bundle path, Find by format,
// Vector2 to IntVector2 (toward zero), list view items by index, random numbers from a given generator, Vector2 Abs,
// float wrap and truncation, a scene loaded by path, 3D products (row vectors, as Matrix44.TransformVector) and the rotation matrix of a quaternion.
using System;
using System.Reflection;

namespace Lime
{
	public static class Attributes<T> where T : Attribute
	{
		public static T Get(MemberInfo member, bool inherit) => (T)Attribute.GetCustomAttribute(member, typeof(T), inherit);
	}

	public partial class Node
	{
		public class AssetBundlePathComponent : NodeComponent { }

		public T Find<T>(string format, params object[] args) where T : Node, new() => Find<T>(string.Format(format, args));
	}

	public partial struct IntVector2
	{
		public static explicit operator IntVector2(Vector2 v) => new IntVector2((int)v.X, (int)v.Y);
	}

	public static class FrameLoader
	{
		public static Node Load(string path) => Node.Load(path);
	}

	public partial class ListView
	{
		public Widget this[int index] => (Widget)Content.Nodes[index];
	}

	public static partial class Mathf
	{
		public static int RandomInt(this Random rng, int max) => rng.Next(max);
		public static int RandomInt(Random rng, int min, int max) => RandomInt(min, max, rng);
		public static Vector2 Abs(Vector2 v) => new Vector2(Math.Abs(v.X), Math.Abs(v.Y));
		public static float Wrap(float v, float min, float max) => min + (((v - min) % (max - min)) + (max - min)) % (max - min);
		public static int Truncate(this float v) => (int)v;
		public static bool IsNaN(this float v) => float.IsNaN(v);
	}

	public partial struct Vector3
	{
		public static Vector3 operator *(float k, Vector3 a) => a * k;
		public static Vector3 operator *(Vector3 v, Matrix44 m) => m.TransformVector(v);
	}

	public partial struct Quaternion
	{
		// a * b rotates by b, then by a.
		public static Quaternion operator *(Quaternion a, Quaternion b) => Concatenate(b, a);
	}

	public partial struct Matrix44
	{
		public static Matrix44 CreateRotation(Quaternion q)
		{
			float x = q.X, y = q.Y, z = q.Z, w = q.W;
			return new Matrix44 {
				M11 = 1 - 2 * (y * y + z * z), M12 = 2 * (x * y + z * w), M13 = 2 * (x * z - y * w),
				M21 = 2 * (x * y - z * w), M22 = 1 - 2 * (x * x + z * z), M23 = 2 * (y * z + x * w),
				M31 = 2 * (x * z + y * w), M32 = 2 * (y * z - x * w), M33 = 1 - 2 * (x * x + y * y), M44 = 1
			};
		}
	}
}
