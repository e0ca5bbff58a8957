/*
 * Measures mouse movement since construction, both as a raw offset and as a dot product with the
 * given direction vector.
 */
using Lime;

namespace Match
{
	class MouseDragMeter
	{
		public Vector2 Direction;
		Vector2 dragOrigin;

		WindowInput Input => The.Window.Input;

		public MouseDragMeter(Vector2 direction)
		{
			Direction = direction;
			dragOrigin = Input.MousePosition;
		}

		public Vector2 Delta => Input.MousePosition - dragOrigin;
		public float Distance => Delta.Length;
		public float ProjectedDelta => Vector2.DotProduct(Delta, Direction);
		public float ProjectedDistance => ProjectedDelta.Abs();
	}
}
