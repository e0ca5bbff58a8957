/*
 * Saves and restores which board cells are kite generator targets as a base64 text string, written
 * as a count followed by each flagged cell's X and Y.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match
{
	public static class KiteGeneratorTargetEncoder
	{
		public static string Encode(Board board)
		{
			BitStream bitStream = new BitStream(0);
			List<Cell> list = board.EnumerateCells().Where((c) => c.IsKiteGeneratorTarget).ToList();
			bitStream.WriteDimension(list.Count);

			foreach (Cell cell in list)
			{
				bitStream.WriteDimension(cell.Position.X);
				bitStream.WriteDimension(cell.Position.Y);
			}

			return Toolbox.ToBase64Sensible(bitStream.GetBytes());
		}

		public static void Decode(string data, Board board)
		{
			BitStream bitStream = new BitStream(Toolbox.FromBase64Sensible(data));

			var count = bitStream.ReadDimension();

			for (int i = 0; i < count; i++)
			{
				// C# evaluates arguments left to right, so X is read before Y, matching the write
				// order.
				var cellPos = new Lime.IntVector2(bitStream.ReadDimension(), bitStream.ReadDimension());
				// Decode only sets flags to true, so cells not listed keep whatever flag they
				// already had.
				board.Cells[cellPos.X, cellPos.Y].IsKiteGeneratorTarget = true;
			}
		}
	}
}
