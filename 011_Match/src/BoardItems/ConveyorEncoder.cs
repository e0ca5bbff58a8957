/*
 * Serializes a conveyor belt as a count followed by each conveyor's X, Y and 8-bit direction, and
 * rebuilds belts on a board from that data. Both Encode overloads write the same layout, and the
 * board Decode uses the stream's order as the belt's chain order.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BoardItems
{
	public static class ConveyorEncoder
	{
		public static string Encode(ConveyorBelt belt, Board board)
		{
			BitStream bits = new BitStream(0);
			bits.WriteDimension(belt.ConveyorChain.Count);
			foreach (var conveyor in belt.ConveyorChain) {
				bits.WriteDimension(conveyor.Cell.Position.X);
				bits.WriteDimension(conveyor.Cell.Position.Y);
				bits.WriteInt((int)conveyor.Direction, 8);
			}
			return (bits.GetBytes()).ToBase64Sensible();
		}

		public class ConveyorData
		{
			public IntVector2 Position;
			public ConveyorDirection Direction;
		}

		public static string Encode(List<ConveyorData> data)
		{
			BitStream bits = new BitStream(0);
			bits.WriteDimension(data.Count);
			foreach (var cd in data) {
				bits.WriteDimension(cd.Position.X);
				bits.WriteDimension(cd.Position.Y);
				bits.WriteInt((int)cd.Direction, 8);
			}
			return (bits.GetBytes()).ToBase64Sensible();
		}

		/// <summary>
		/// Each decoded entry creates a Conveyor on the cell at its position and adds it to the new
		/// belt and to board.Conveyors. The belt is registered once all entries are read.
		/// </summary>
		public static void Decode(string data, Board board)
		{
			var conveyorBelt = new ConveyorBelt();
			foreach (var conveyorData in Decode(data)) {
				var cell = board.GetCell(conveyorData.Position);
				cell.Conveyor = new Conveyor(conveyorBelt, cell, conveyorData.Direction);
				conveyorBelt.AddConveyor(cell.Conveyor);
				board.Conveyors.Add(cell.Conveyor);
			}
			board.ConveyorBelts.Add(conveyorBelt);
		}

		/// <summary>
		/// Lazy iterator: bits are read only as the caller enumerates, so malformed data fails
		/// during iteration.
		/// </summary>
		public static IEnumerable<ConveyorData> Decode(string data)
		{
			var bits = new BitStream(data.FromBase64Sensible());
			int size = bits.ReadDimension();
			for (int i = 0; i < size; i++) {
				int x = bits.ReadDimension();
				int y = bits.ReadDimension();
				ConveyorDirection direction = (ConveyorDirection)bits.ReadInt(8);
				yield return new ConveyorData {
					Position = new IntVector2(x, y),
					Direction = direction
				};
			}
		}
	}
}
