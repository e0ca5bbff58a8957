/*
 * Extension helpers for integer vectors: component signs, float length and component-wise
 * division.
 */
using System;
using Lime;

namespace Match
{
	public static class VectorExtensions
	{
		public static IntVector2 Sign(this IntVector2 v)
		{
			return new IntVector2(Math.Sign(v.X), Math.Sign(v.Y));
		}

		public static float Length(this IntVector2 vector)
		{
			return vector.ToVector2().Length;
		}

		public static IntVector2 Div(this IntVector2 vector1, IntVector2 vector2)
		{
			// Integer division truncates toward zero: (7,-7) divided by (2,2) gives (3,-3). A zero
			// component throws.
			return new IntVector2(vector1.X / vector2.X, vector1.Y / vector2.Y);
		}

		public static IntVector2 Div(this IntVector2 vector1, float value)
		{
			// The cast truncates: (7,5) divided by 2.0 gives (3,2).
			return new IntVector2((int)(vector1.X / value), (int)(vector1.Y / value));
		}
	}
}
