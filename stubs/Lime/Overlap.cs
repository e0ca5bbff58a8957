// Stand-in for the engine's quadrangle overlap test (separating axes of two convex quadrangles), node lookup by a formatted id, and a delay given in double seconds (namespace Lime).
namespace Lime
{
	public partial struct Quadrangle
	{
		Vector2 this[int i] => i == 0 ? V1 : i == 1 ? V2 : i == 2 ? V3 : V4;

		public bool Overlaps(Quadrangle other) => !Separates(this, other) && !Separates(other, this);

		static bool Separates(Quadrangle a, Quadrangle b)
		{
			for (int i = 0; i < 4; i++) {
				Vector2 p = a[i], q = a[(i + 1) % 4];
				float nx = p.Y - q.Y, ny = q.X - p.X;
				float aMin = float.MaxValue, aMax = float.MinValue, bMin = float.MaxValue, bMax = float.MinValue;
				for (int j = 0; j < 4; j++) {
					float da = a[j].X * nx + a[j].Y * ny, db = b[j].X * nx + b[j].Y * ny;
					if (da < aMin) aMin = da;
					if (da > aMax) aMax = da;
					if (db < bMin) bMin = db;
					if (db > bMax) bMax = db;
				}
				if (aMax < bMin || bMax < aMin) {
					return true;
				}
			}
			return false;
		}
	}

	public partial class Node
	{
		public T TryFind<T>(string format, params object[] args) where T : Node => TryFind<T>(string.Format(format, args));
	}

	public partial class Task
	{
		public static System.Collections.Generic.IEnumerator<object> Delay(double seconds, System.Action action) => Delay((float)seconds, action);
	}
}
