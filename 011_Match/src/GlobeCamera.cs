/*
 * Orbits a Camera3D around the origin from yaw, pitch and zoom. Each setter normalizes its value
 * and repositions the camera at once, so the camera doesn't move until one of them is set.
 */
using Lime;

namespace Match
{
	public class GlobeCamera
	{
		private const float MinPitch = -1.2707963f;
		private const float MaxPitch = 1.2707963f;
		private const float MinYaw = 0f;
		private const float MaxYaw = 6.2831855f;
		private float yaw;
		private float pitch;
		private float zoom;
		private Vector3 target;

		public readonly Camera3D camera;

		public float Zoom
		{
			get { return zoom; }
			set
			{
				zoom = value;
				UpdateCamera();
			}
		}

		public float Yaw
		{
			get { return yaw; }
			set
			{
				yaw = Mathf.Wrap(value, MinYaw, MaxYaw);
				UpdateCamera();
			}
		}

		public float Pitch
		{
			get { return pitch; }
			set
			{
				pitch = Mathf.Clamp(value, MinPitch, MaxPitch);
				UpdateCamera();
			}
		}

		public Matrix44 ViewProjection => camera.ViewProjection;

		public GlobeCamera(Camera3D camera)
		{
			this.camera = camera;
		}

		void UpdateCamera()
		{
			// Pitch gets a quarter turn added and is then combined with yaw, applied as a Z roll;
			// the camera sits Zoom units out along the rotated Z axis.
			var rotation =
				Quaternion.Concatenate(Quaternion.CreateFromYawPitchRoll(0, Pitch + 1.5707964f, 0), Quaternion.CreateFromYawPitchRoll(0, 0, Yaw));
			var position = Zoom * Vector3.UnitZ * Matrix44.CreateRotation(rotation);
			camera.Rotation = rotation;
			camera.Position = position;
		}
	}
}
