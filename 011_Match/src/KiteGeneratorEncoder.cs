/*
 * Converts the board's kite generators to and from a base64 text string. Encode writes a count,
 * then each generator's cell X, Y and state, and Decode reads them back in that order and has the
 * board recreate each generator.
 */
using System.Linq;

namespace Match
{
	public static class KiteGeneratorEncoder
	{
		public static string Encode(Board board)
		{
			BitStream bitStream = new BitStream(0);
			bitStream.WriteDimension(board.KiteGenerators.Count);

			foreach (PlayBoard.KiteGeneratorController value in board.KiteGenerators)
			{
				bitStream.WriteDimension(value.Item.cell.Position.X);
				bitStream.WriteDimension(value.Item.cell.Position.Y);
				bitStream.WriteDimension((int)value.State);
			}

			return Toolbox.ToBase64Sensible(bitStream.GetBytes());
		}

		public static void Decode(string data, Board board)
		{
			BitStream bitStream = new BitStream(Toolbox.FromBase64Sensible(data));

			var count = bitStream.ReadDimension();

			for (int i = 0; i < count; i++)
			{
				var x = bitStream.ReadDimension();
				var y = bitStream.ReadDimension();
				// The state is stored as its integer value, so the enum numbering must match on
				// both sides.
				var createState = (PlayBoard.KiteGeneratorController.KiteGeneratorState)bitStream.ReadDimension();
				board.CreateKiteGenerator(new Lime.IntVector2(x, y), createState);
			}
		}
	}
}
