/*
 * Models conveyor belts as ordered lists of per-cell Conveyor pieces, and converts between
 * ConveyorDirection flags and unit grid vectors. A ConveyorBelt owns its chain and each Conveyor
 * points back to its belt and cell. The direction helpers also classify diagonals and rotate
 * directions by a quarter turn.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BoardItems
{
	public class Conveyor
	{
		public Widget Graphic;
		public Widget PortalWidget;
		public ConveyorBelt Belt;
		public Cell Cell;
		public ConveyorDirection Direction;

		public Conveyor(ConveyorBelt belt, Cell cell, ConveyorDirection direction = ConveyorDirection.Undefined)
		{
			Belt = belt;
			Cell = cell;
			Direction = direction;
		}
	}

	public static class ConveyorExtensions
	{
		/// <summary>
		/// Flags are tested one axis at a time. Right overrides Left and Up overrides Down when
		/// both are set, and y grows downward, so Down gives +1.
		/// </summary>
		public static IntVector2 ToIntVector2(this ConveyorDirection direction)
		{
			int x = 0;
			int y = 0;
			if ((direction & ConveyorDirection.Left) > 0) {
				x = -1;
			}
			if ((direction & ConveyorDirection.Right) > 0) {
				x = 1;
			}
			if ((direction & ConveyorDirection.Down) > 0) {
				y = 1;
			}
			if ((direction & ConveyorDirection.Up) > 0) {
				y = -1;
			}
			return new IntVector2(x, y);
		}

		/// <summary>
		/// Only components of exactly -1 or 1 map to a direction; any other value leaves that axis
		/// Undefined. The two axes are then OR-combined.
		/// </summary>
		public static ConveyorDirection ToConveyorDirection(this IntVector2 vector)
		{
			ConveyorDirection horizontalDirection = ConveyorDirection.Undefined;
			ConveyorDirection verticalDirection = ConveyorDirection.Undefined;
			if (vector.X == -1) {
				horizontalDirection = ConveyorDirection.Left;
			}
			if (vector.X == 1) {
				horizontalDirection = ConveyorDirection.Right;
			}
			if (vector.Y == -1) {
				verticalDirection = ConveyorDirection.Up;
			}
			if (vector.Y == 1) {
				verticalDirection = ConveyorDirection.Down;
			}
			return horizontalDirection | verticalDirection;
		}

		public static bool IsComplexDirection(this ConveyorDirection direction)
		{
			return direction == ConveyorDirection.DownLeft || direction == ConveyorDirection.DownRight || direction == ConveyorDirection.UpLeft || direction == ConveyorDirection.UpRight;
		}
	}

	public static class ConveyorDirectionExtensions
	{
		/// <summary>
		/// Turns the direction a quarter turn. Clockwise the straight directions cycle Up, Right,
		/// Down, Left, and the diagonals cycle UpLeft, UpRight, DownRight, DownLeft. Any other
		/// value, including Undefined, yields Undefined.
		/// </summary>
		public static ConveyorDirection Rotate(this ConveyorDirection dir, bool clockWise)
		{
			switch (dir) {
				case ConveyorDirection.Up:
					return clockWise ? ConveyorDirection.Right : ConveyorDirection.Left;

				case ConveyorDirection.Down:
					return clockWise ? ConveyorDirection.Left : ConveyorDirection.Right;

				case ConveyorDirection.Left:
					return clockWise ? ConveyorDirection.Up : ConveyorDirection.Down;

				case ConveyorDirection.Right:
					return clockWise ? ConveyorDirection.Down : ConveyorDirection.Up;

				case ConveyorDirection.UpLeft:
					return clockWise ? ConveyorDirection.UpRight : ConveyorDirection.DownLeft;

				case ConveyorDirection.UpRight:
					return clockWise ? ConveyorDirection.DownRight : ConveyorDirection.UpLeft;

				case ConveyorDirection.DownLeft:
					return clockWise ? ConveyorDirection.UpLeft : ConveyorDirection.DownRight;

				case ConveyorDirection.DownRight:
					return clockWise ? ConveyorDirection.DownLeft : ConveyorDirection.UpRight;

				default:
					return ConveyorDirection.Undefined;
			}
		}
	}

	public class ConveyorBelt
	{
		public List<Conveyor> ConveyorChain;
		public bool HandledPortalCell;

		/// <summary>
		/// Reports 0 rather than throwing when ConveyorChain is null.
		/// </summary>
		public int Count => ConveyorChain?.Count ?? 0;

		public ConveyorBelt()
		{
			ConveyorChain = new List<Conveyor>();
		}

		public void AddConveyor(Conveyor conveyor)
		{
			ConveyorChain.Add(conveyor);
		}

		public void RemoveConveyor(Conveyor conveyor)
		{
			ConveyorChain.Remove(conveyor);
		}

		/// <summary>
		/// Reads wrap around the chain; with 5 conveyors, index 7 gives element 2 and -1 gives the
		/// last one. Indices below -Count still throw, an empty chain makes the modulo divide by
		/// zero, and the setter does not wrap.
		/// </summary>
		public Conveyor this[int index] {
			get => index >= 0 ? ConveyorChain[index % Count] : ConveyorChain[Count + index];
			set => ConveyorChain[index] = value;
		}

		/// <summary>
		/// Last() throws on an empty chain; only a null chain yields null.
		/// </summary>
		public Conveyor Last => ConveyorChain?.Last();

		public bool IsLockedByLongboard()
		{
			return ConveyorChain.Any(c => c.Cell.isLockedByLongboard);
		}
	}
}
