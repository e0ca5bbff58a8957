/*
 * Converts between the four-way Direction enum, the Diagonal enum, their Directions and Diagonals
 * flag sets, and integer or float vectors, and rotates or inverts directions. All conversions
 * share one frame in which negative Y is Up and positive Y is Down, as ToDirection and the
 * Diagonal vectors show. Undefined, or any unnamed value, maps to a zero vector, Undefined or None
 * instead of throwing; ToAngleDeg is the one method here that throws. Enumerate, All and the
 * RotateCW cycle share the order Left, Up, Right, Down.
 */
using System;
using Lime;

namespace Match
{
	public static class DirectionHelpers
	{
		/// <summary>
		/// Undefined and any value outside the four named cases yield the zero vector, so adding
		/// the result to a position leaves it unchanged.
		/// </summary>
		public static Vector2 ToVector (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return Vector2.Left;
			case Direction.Up:
				return Vector2.Up;
			case Direction.Right:
				return Vector2.Right;
			case Direction.Down:
				return Vector2.Down;
			default:
				return Vector2.Zero;
			}
		}

		public static IntVector2 ToIntVector (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return IntVector2.Left;
			case Direction.Up:
				return IntVector2.Up;
			case Direction.Right:
				return IntVector2.Right;
			case Direction.Down:
				return IntVector2.Down;
			default:
				return IntVector2.Zero;
			}
		}

		/// <summary>
		/// Only non-zero vectors lying on an axis give a direction, and magnitude is ignored: (-3,
		/// 0) is Left and (0, 7) is Down. A diagonal such as (2, 5), or the zero vector, falls
		/// through to Undefined.
		/// </summary>
		public static Direction ToDirection (this IntVector2 vec)
		{
			if (vec.X < 0) {
				if (vec.Y == 0) {
					return Direction.Left;
				}
			} else if (vec.X > 0) {
				if (vec.Y == 0) {
					return Direction.Right;
				}
			} else {
				if (vec.Y < 0) {
					return Direction.Up;
				} else if (vec.Y > 0) {
					return Direction.Down;
				}
			}
			return Direction.Undefined;
		}

		/// <summary>
		/// Same rules as the integer overload, but with exact comparisons against 0.0f, so (1,
		/// 0.0001f) gives Undefined rather than Right.
		/// </summary>
		public static Direction ToDirection (this Vector2 vec)
		{
			if (vec.X < 0.0f) {
				if (vec.Y == 0.0f) {
					return Direction.Left;
				}
			} else if (vec.X > 0.0f) {
				if (vec.Y == 0.0f) {
					return Direction.Right;
				}
			} else {
				if (vec.Y < 0.0f) {
					return Direction.Up;
				} else if (vec.Y > 0.0f) {
					return Direction.Down;
				}
			}
			return Direction.Undefined;
		}

		/// <summary>
		/// Angles grow clockwise on screen, because Down (positive Y) is 90 and Up is 270, with
		/// Right at 0. Undefined has no angle and reaches the throw.
		/// </summary>
		public static float ToAngleDeg (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return 180.0f;
			case Direction.Up:
				return 270.0f;
			case Direction.Right:
				return 0.0f;
			case Direction.Down:
				return 90.0f;
			}
			throw new Exception ($"ToAngleDeg({dir})");
		}

		public static Direction Inverse (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return Direction.Right;
			case Direction.Up:
				return Direction.Down;
			case Direction.Right:
				return Direction.Left;
			case Direction.Down:
				return Direction.Up;
			default:
				return Direction.Undefined;
			}
		}

		/// <summary>
		/// The clockwise cycle is Left, Up, Right, Down. RotateCCW walks it backwards, so applying
		/// one rotation and then the other returns the input for the four named values.
		/// </summary>
		public static Direction RotateCW (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return Direction.Up;
			case Direction.Up:
				return Direction.Right;
			case Direction.Right:
				return Direction.Down;
			case Direction.Down:
				return Direction.Left;
			default:
				return Direction.Undefined;
			}
		}

		public static Direction RotateCCW (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return Direction.Down;
			case Direction.Down:
				return Direction.Right;
			case Direction.Right:
				return Direction.Up;
			case Direction.Up:
				return Direction.Left;
			default:
				return Direction.Undefined;
			}
		}

		/// <summary>
		/// Casts Direction enum to Directions flags.
		/// </summary>
		/// <param name="dir">Direction enum.</param>
		public static Directions GetFlag (this Direction dir)
		{
			// Undefined gives None, so OR-ing the result into a flag set adds nothing.
			switch (dir) {
			case Direction.Left:
				return Directions.Left;
			case Direction.Up:
				return Directions.Up;
			case Direction.Right:
				return Directions.Right;
			case Direction.Down:
				return Directions.Down;
			default:
				return Directions.None;
			}
		}

		/// <summary>
		/// Converts Directions flags into an stream of Direction. Called by foreach loop.
		/// </summary>
		/// <param name="flags">Direction flags to cover</param>
		public static System.Collections.Generic.IEnumerable<Direction> Enumerate (this Directions flags)
		{
			// The yield order is fixed by these checks as Left, Up, Right, Down, whatever the
			// numeric flag values are; None yields nothing.
			if ((flags & Directions.Left) != 0) {
				yield return Direction.Left;
			}
			if ((flags & Directions.Up) != 0) {
				yield return Direction.Up;
			}
			if ((flags & Directions.Right) != 0) {
				yield return Direction.Right;
			}
			if ((flags & Directions.Down) != 0) {
				yield return Direction.Down;
			}
		}

		/// <summary>
		/// Each direction turns 45 degrees clockwise in the negative-Y-is-up frame, so Left (-1, 0)
		/// becomes LeftTop (-1, -1) and Up becomes RightTop.
		/// </summary>
		public static Diagonal Rotate45CW (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return Diagonal.LeftTop;
			case Direction.Up:
				return Diagonal.RightTop;
			case Direction.Right:
				return Diagonal.RightBottom;
			case Direction.Down:
				return Diagonal.LeftBottom;
			default:
				return Diagonal.Undefined;
			}
		}

		/// <summary>
		/// Turns the other way from Rotate45CW: Left becomes LeftBottom and Up becomes LeftTop.
		/// </summary>
		public static Diagonal Rotate45CCW (this Direction dir)
		{
			switch (dir) {
			case Direction.Left:
				return Diagonal.LeftBottom;
			case Direction.Down:
				return Diagonal.RightBottom;
			case Direction.Right:
				return Diagonal.RightTop;
			case Direction.Up:
				return Diagonal.LeftTop;
			default:
				return Diagonal.Undefined;
			}
		}

		/// <summary>
		/// Same order as Enumerate's yield order and the RotateCW cycle.
		/// </summary>
		public static Direction[] All = new Direction[] { Direction.Left, Direction.Up, Direction.Right, Direction.Down };

		public static bool IsHorizontal (this Direction dir)
		{
			return dir == Direction.Left || dir == Direction.Right;
		}

		/// <summary>
		/// Left and Top are -1 on their axes, so LeftTop is (-1, -1) and RightBottom is (1, 1);
		/// Undefined gives zero.
		/// </summary>
		public static IntVector2 ToIntVector (this Diagonal dir)
		{
			switch (dir) {
			case Diagonal.LeftTop:
				return new IntVector2 (-1, -1);
			case Diagonal.RightTop:
				return new IntVector2 (1, -1);
			case Diagonal.RightBottom:
				return new IntVector2 (1, 1);
			case Diagonal.LeftBottom:
				return new IntVector2 (-1, 1);
			default:
				return IntVector2.Zero;
			}
		}

		public static Diagonal Inverse (this Diagonal dir)
		{
			switch (dir) {
			case Diagonal.LeftTop:
				return Diagonal.RightBottom;
			case Diagonal.RightTop:
				return Diagonal.LeftBottom;
			case Diagonal.RightBottom:
				return Diagonal.LeftTop;
			case Diagonal.LeftBottom:
				return Diagonal.RightTop;
			default:
				return Diagonal.Undefined;
			}
		}

		/// <summary>
		/// Casts Diagonal enum to Diagonals flags.
		/// </summary>
		/// <param name="dir">Diagonal enum.</param>
		public static Diagonals GetFlag (this Diagonal dir)
		{
			switch (dir) {
			case Diagonal.LeftTop:
				return Diagonals.LeftTop;
			case Diagonal.RightTop:
				return Diagonals.RightTop;
			case Diagonal.RightBottom:
				return Diagonals.RightBottom;
			case Diagonal.LeftBottom:
				return Diagonals.LeftBottom;
			default:
				return Diagonals.None;
			}
		}

		/// <summary>
		/// Converts Diagonal flags into an stream of Diagonal. Called by foreach loop.
		/// </summary>
		/// <param name="flags">Diagonal flags to cover</param>
		public static System.Collections.Generic.IEnumerable<Diagonal> Enumerate (this Diagonals flags)
		{
			// Yields clockwise starting from LeftTop, in an order fixed by these checks rather
			// than by the flag values.
			if ((flags & Diagonals.LeftTop) != 0) {
				yield return Diagonal.LeftTop;
			}
			if ((flags & Diagonals.RightTop) != 0) {
				yield return Diagonal.RightTop;
			}
			if ((flags & Diagonals.RightBottom) != 0) {
				yield return Diagonal.RightBottom;
			}
			if ((flags & Diagonals.LeftBottom) != 0) {
				yield return Diagonal.LeftBottom;
			}
		}
	}
}
