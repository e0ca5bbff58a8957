// Stand-in for the engine's 3D nodes (namespace Lime): a tree of 3D nodes with transforms and materials as values; nothing
// is projected or drawn.
using System;
using System.Collections.Generic;

namespace Lime
{
	public partial struct Quaternion
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		// Rotates the vector: q v q*.
		public Vector3 TransformVector(Vector3 v)
		{
			var u = new Vector3(X, Y, Z);
			var t = Vector3.CrossProduct(u, v) * 2;
			return v + t * W + Vector3.CrossProduct(u, t);
		}

		public Quaternion(float x, float y, float z, float w)
		{
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		public static readonly Quaternion Identity = new Quaternion(0, 0, 0, 1);

		// Radians: yaw about Y, pitch about X, roll about Z.
		public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
		{
			double cy = Math.Cos(yaw / 2), sy = Math.Sin(yaw / 2), cp = Math.Cos(pitch / 2), sp = Math.Sin(pitch / 2);
			double cr = Math.Cos(roll / 2), sr = Math.Sin(roll / 2);
			return new Quaternion((float)(cy * sp * cr + sy * cp * sr), (float)(sy * cp * cr - cy * sp * sr),
				(float)(cy * cp * sr - sy * sp * cr), (float)(cy * cp * cr + sy * sp * sr));
		}

		// The inverse of CreateFromYawPitchRoll: X pitch, Y yaw, Z roll, in radians.
		public Vector3 ToEulerAngles() => new Vector3(
			(float)Math.Asin(Math.Clamp(2 * (W * X - Y * Z), -1f, 1f)),
			(float)Math.Atan2(2 * (W * Y + X * Z), 1 - 2 * (X * X + Y * Y)),
			(float)Math.Atan2(2 * (W * Z + X * Y), 1 - 2 * (X * X + Z * Z)));

		// The rotation a, then b.
		public static Quaternion Concatenate(Quaternion a, Quaternion b) => new Quaternion(
			b.W * a.X + b.X * a.W + b.Y * a.Z - b.Z * a.Y, b.W * a.Y - b.X * a.Z + b.Y * a.W + b.Z * a.X,
			b.W * a.Z + b.X * a.Y - b.Y * a.X + b.Z * a.W, b.W * a.W - b.X * a.X - b.Y * a.Y - b.Z * a.Z);

		// Radians about a unit axis.
		public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
		{
			var s = (float)Math.Sin(angle / 2);
			return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(angle / 2));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			var n = q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W;
			return new Quaternion(-q.X / n, -q.Y / n, -q.Z / n, q.W / n);
		}

		public static Quaternion Normalize(Quaternion q)
		{
			var l = (float)Math.Sqrt(q.X * q.X + q.Y * q.Y + q.Z * q.Z + q.W * q.W);
			return new Quaternion(q.X / l, q.Y / l, q.Z / l, q.W / l);
		}

		// The rotation's angle in radians, 0 to 2 pi.
		public float Angle => 2 * (float)Math.Acos(Math.Clamp(W, -1f, 1f));

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			var q = System.Numerics.Quaternion.Slerp(new System.Numerics.Quaternion(a.X, a.Y, a.Z, a.W), new System.Numerics.Quaternion(b.X, b.Y, b.Z, b.W), t);
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
	}

	public class Node3D : Node
	{
		public Vector3 Position { get; set; }
		public Vector3 Scale { get; set; } = Vector3.One;
		public Quaternion Rotation { get; set; } = Quaternion.Identity;
		public bool Visible { get; set; } = true;
		public bool Opaque { get; set; } = true;
		public bool SkipRender { get; set; }
		public bool HitTestTarget { get; set; }
		public Matrix44 GlobalTransform => Matrix44.Identity;

		// Nothing is projected, so no mesh is hit.
		public MeshHitTestResult HitTest(Vector2 point) => default;
	}

	public struct MeshHitTestResult
	{
		public Mesh3D Mesh;
	}

	public class CommonMaterial : IMaterial
	{
		public Blending Blending { get; set; }
		public ITexture DiffuseTexture { get; set; }
		public Color4 DiffuseColor { get; set; } = Color4.White;
	}

	public class Submesh3D
	{
		public IMaterial Material { get; set; } = new CommonMaterial();
	}

	public class Mesh3D : Node3D
	{
		// A mesh has a submesh.
		public List<Submesh3D> Submeshes { get; } = new List<Submesh3D> { new Submesh3D() };
	}

	public class Camera3D : Node3D
	{
		public float NearClipPlane { get; set; }
		public float FarClipPlane { get; set; }
		public Matrix44 ViewProjection => Matrix44.Identity;
	}

	public struct Plane { }

	public struct Ray
	{
		public Vector3 Position;
		public Vector3 Direction;

		// No plane is placed here, so no ray meets one.
		public float? Intersects(Plane plane) => null;
	}

	// The widget drawn flat in the 3D scene.
	public class WidgetAdapter3D : Node3D
	{
		public Widget Widget { get; set; }
		public Plane GetPlane() => default;
	}

	public class Model3D : Node3D
	{
		public class MeshData
		{
			// The mesh file isn't here: empty data.
			public static MeshData Load(string path) => new MeshData();
		}
	}

	public class Viewport3D : Widget
	{
		// A viewport has a camera.
		public Camera3D Camera { get; set; } = new Camera3D();

		// Nothing is projected: the default ray.
		public Ray ScreenPointToRay(Vector2 position) => default;
	}

	public partial class Widget
	{
		// The layers that a hit test of the widget takes (none is tested here).
		public int HitTestMask { get; set; }
	}
}
