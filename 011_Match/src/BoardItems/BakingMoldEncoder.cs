/*
 * Converts a baking mold's cells to a string through ToBase64Sensible and back, either from live
 * board cells or from a detached BakingMoldData grid. Both encoders write the same layout: the
 * bounding-box origin, width minus one, height minus one, palette size minus one, the palette of
 * 4-bit cell codes sorted by frequency, one palette index per grid entry in x-then-y order, and
 * finally the color in 8 bits. CellToCode and CodeToCell map a cell's originallyBlocked/blocked
 * pair to a code from 1 to 15, with 0 meaning the cell is not part of this mold.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.BoardItems
{
	public static class BakingMoldEncoder
	{
		public static string Encode(BakingMold bakingMold, Board board)
		{
			// The first loop shrinks min and grows max over every cell owned by this mold to get
			// its bounding box; e.g. cells (2,3), (3,3) and (2,4) give min (2,3) and max (3,4), so
			// width 2 and height 2.
			IntVector2 min = new IntVector2(int.MaxValue);
			IntVector2 max = new IntVector2(int.MinValue);

			for (int x = 0; x < board.Width; ++x) {
				for (int y = 0; y < board.Height; ++y) {
					var cell = board.Cells[x, y];
					if (cell != null && cell.BakingMold == bakingMold) {
						// A cell that points at this mold must also report IsBakingMold, otherwise
						// encoding aborts.
						if (!cell.IsBakingMold) {
							throw new Exception("Baking mold incostistency");
						}
						IntVector2 position = new IntVector2(x, y);
						min = IntVector2.Min(min, position);
						max = IntVector2.Max(max, position);
					}
				}
			}

			// min stays at int.MaxValue when no cell matched, so this check catches a mold that
			// owns no board cells.
			if (min.X > max.X || min.Y > max.Y) {
				throw new Exception("No cells for baking mold");
			}

			int width = max.X - min.X + 1;
			int height = max.Y - min.Y + 1;

			// Codes fit in 4 bits, so 16 counters cover every value CellToCode can return. Box
			// cells owned by another mold, or by none, count as code 0; in the example above (3,4)
			// adds one to codeFrequency[0]. Null cells are skipped here and in the write loop, so
			// Decode(string, Board) must find the same null cells in the box or the stream falls
			// out of step.
			int[] codeFrequency = new int[16];
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = board.Cells[min.X + x, min.Y + y];
					if (cell != null) {
						codeFrequency[CellToCode(cell, bakingMold)]++;
					}
				}
			}

			var commonCodesList = new List<Tuple<int, int>>();
			for (int i = 0; i < codeFrequency.Length; i++) {
				if (codeFrequency[i] > 0) {
					commonCodesList.Add(Tuple.Create(i, codeFrequency[i]));
				}
			}
			// Sorting by descending count puts the most frequent code at palette index 0.
			// List.Sort is not stable, so ties may land in any order; decoding still works because
			// the palette itself is written out.
			commonCodesList.Sort((a, b) => b.Item2.CompareTo(a.Item2));
			if (commonCodesList.Count == 0) {
				throw new Exception("EncodeBakingMold internal error");
			}

			// complexity is the highest palette index. It goes into the header so the decoders can
			// size their lookup and read each index with the same bound.
			int complexity = commonCodesList.Count - 1;
			// Maps a code to its palette position; only entries for codes that appear in the
			// palette are filled.
			int[] commonCodesLookup = new int[16];

			// The field order written here must match the reads in both Decode overloads exactly.
			BitStream bits = new BitStream(16);
			bits.WriteDimension(min.X);
			bits.WriteDimension(min.Y);
			bits.WriteDimension(width - 1);
			bits.WriteDimension(height - 1);
			bits.WriteDimension(complexity);
			for (int px = 0; px < commonCodesList.Count; ++px) {
				int code = commonCodesList[px].Item1;
				bits.WriteInt(code, 4);
				commonCodesLookup[code] = px;
			}
			for (int x = 0; x < width; ++x) {
				for (int y = 0; y < height; ++y) {
					var cell = board.Cells[min.X + x, min.Y + y];
					if (cell != null) {
						bits.WriteFlexible(commonCodesLookup[CellToCode(cell, bakingMold)], complexity);
					}
				}
			}
			// Color comes after every cell index, and the decoders read it last.
			bits.WriteInt((int)bakingMold.Color, 8);
			return (bits.GetBytes()).ToBase64Sensible();
		}

		/// <summary>
		/// Detached copy of an encoded mold. Codes is indexed [x][y], and every column is expected
		/// to have Codes[0].Length entries; Max holds the highest palette index read from the
		/// header.
		/// </summary>
		public class BakingMoldData
		{
			public IntVector2 Position;
			public int Max;
			public int[][] Codes;
			public BakingMoldColor Color;

			/// <summary>
			/// Turns the grid a quarter turn and swaps width and height; Position and Color are
			/// left unchanged. Clockwise, new column i-1 takes old row height-i read along x; e.g.
			/// a grid 2 wide and 3 high becomes 3 wide and 2 high, and its new column 0 is old row
			/// y=2. Counter-clockwise fills from the opposite ends, so newCodes[k][m] equals
			/// Codes[width-1-m][k].
			/// </summary>
			public void RotateCodes(bool clockwise)
			{
				int[][] newCodes = new int[Codes[0].Length][];
				for (int i = 1; i < newCodes.Length + 1; ++i) {
					int[] row = new int[Codes.Length];
					if (clockwise) {
						for (int j = 0; j < Codes.Length; ++j) {
							row[j] = Codes[j][Codes[j].Length - i];
						}
						newCodes[i - 1] = row;
					} else {
						for (int j = 1; j < Codes.Length + 1; ++j) {
							row[row.Length - j] = Codes[j - 1][Codes[j - 1].Length - i];
						}
						newCodes[newCodes.Length - i] = row;
					}
				}
				Codes = newCodes;
			}
		}

		/// <summary>
		/// Unlike the board overload, every entry is written, including code 0. Indices are written
		/// with the palette bound stored in the header, so Max does not affect the bit widths.
		/// </summary>
		public static string Encode(BakingMoldData data)
		{
			// A code outside 0 to 15 in Codes throws IndexOutOfRangeException when it is counted.
			int[] commonCodesLookup = new int[16];
			int[] codeFrequency = new int[16];
			for (int x = 0; x < data.Codes.Length; ++x) {
				for (int y = 0; y < data.Codes[x].Length; ++y) {
					codeFrequency[data.Codes[x][y]]++;
				}
			}

			var commonCodesList = new List<Tuple<int, int>>();
			for (int i = 0; i < codeFrequency.Length; i++) {
				if (codeFrequency[i] > 0) {
					commonCodesList.Add(Tuple.Create(i, codeFrequency[i]));
				}
			}
			commonCodesList.Sort((a, b) => b.Item2.CompareTo(a.Item2));

			BitStream bits = new BitStream(16);
			bits.WriteDimension(data.Position.X);
			bits.WriteDimension(data.Position.Y);
			// Width comes from Codes and height from Codes[0], so an empty Codes array throws
			// here.
			bits.WriteDimension(data.Codes.Length - 1);
			bits.WriteDimension(data.Codes[0].Length - 1);
			bits.WriteDimension(commonCodesList.Count - 1);
			for (int i = 0; i < commonCodesList.Count; ++i) {
				int code = commonCodesList[i].Item1;
				bits.WriteInt(code, 4);
				commonCodesLookup[code] = i;
			}
			for (int x = 0; x < data.Codes.Length; ++x) {
				for (int y = 0; y < data.Codes[x].Length; ++y) {
					int code = data.Codes[x][y];
					bits.WriteFlexible(commonCodesLookup[code], commonCodesList.Count - 1);
				}
			}
			bits.WriteInt((int)data.Color, 8);
			return (bits.GetBytes()).ToBase64Sensible();
		}

		public static BakingMoldData Decode(string data)
		{
			// Max keeps the header's highest palette index. indexToCode holds Max+1 codes, and
			// each stored index is mapped through it to fill Codes column by column, in the same
			// x-then-y order the encoders use.
			var bits = new BitStream(data.FromBase64Sensible());
			BakingMoldData bakingMoldData = new BakingMoldData();
			bakingMoldData.Position = new IntVector2(bits.ReadDimension(), bits.ReadDimension());
			int width = bits.ReadDimension() + 1;
			int height = bits.ReadDimension() + 1;
			bakingMoldData.Max = bits.ReadDimension();
			int[] indexToCode = new int[bakingMoldData.Max + 1];
			for (int i = 0; i < indexToCode.Length; i++) {
				indexToCode[i] = bits.ReadInt(4);
			}
			bakingMoldData.Codes = new int[width][];
			for (int x = 0; x < width; ++x) {
				bakingMoldData.Codes[x] = new int[height];
				for (int y = 0; y < height; ++y) {
					bakingMoldData.Codes[x][y] = indexToCode[bits.ReadFlexible(bakingMoldData.Max)];
				}
			}
			bakingMoldData.Color = (BakingMoldColor)bits.ReadInt(8);
			return bakingMoldData;
		}

		/// <summary>
		/// Builds a new BakingMold on the existing board cells at the encoded origin. A cell that
		/// GetCell returns as null consumes no index, mirroring the board encoder, and a code-0
		/// entry leaves its cell untouched.
		/// </summary>
		public static void Decode(string data, Board board)
		{
			var bits = new BitStream(data.FromBase64Sensible());
			int x = bits.ReadDimension();
			int y = bits.ReadDimension();
			int width = bits.ReadDimension() + 1;
			int height = bits.ReadDimension() + 1;

			int max = bits.ReadDimension();
			int[] indexToCode = new int[max + 1];
			for (int i = 0; i < indexToCode.Length; i++) {
				indexToCode[i] = bits.ReadInt(4);
			}

			var bakingMold = new BakingMold();
			for (int lx = 0; lx < width; ++lx) {
				for (int ly = 0; ly < height; ++ly) {
					var cell = board.GetCell(x + lx, y + ly);
					if (cell != null) {
						CodeToCell(indexToCode[bits.ReadFlexible(max)], cell, bakingMold);
					}
				}
			}
			bakingMold.Color = (BakingMoldColor)bits.ReadInt(8);
			// The first decoded mold sets the board-wide color; later molds keep their own Color
			// but do not override it.
			if (!board.BakingMoldGlobalColor.HasValue) {
				board.BakingMoldGlobalColor = bakingMold.Color;
			}
		}

		/// <summary>
		/// Cells owned by another mold, or by none, map to 0. Every accepted pair has blocked no
		/// greater than originallyBlocked, both within 11 to 15, and codes are numbered in order of
		/// originallyBlocked and then blocked. Any other pair throws.
		/// </summary>
		private static int CellToCode(Cell cell, BakingMold bakingMold)
		{
			if (cell.BakingMold != bakingMold) {
				return 0;
			}
			return cell.originallyBlocked == 11 && cell.blocked == 11 ? 1 :
				cell.originallyBlocked == 12 && cell.blocked == 11 ? 2 :
				cell.originallyBlocked == 12 && cell.blocked == 12 ? 3 :
				cell.originallyBlocked == 13 && cell.blocked == 11 ? 4 :
				cell.originallyBlocked == 13 && cell.blocked == 12 ? 5 :
				cell.originallyBlocked == 13 && cell.blocked == 13 ? 6 :
				cell.originallyBlocked == 14 && cell.blocked == 11 ? 7 :
				cell.originallyBlocked == 14 && cell.blocked == 12 ? 8 :
				cell.originallyBlocked == 14 && cell.blocked == 13 ? 9 :
				cell.originallyBlocked == 14 && cell.blocked == 14 ? 10 :
				cell.originallyBlocked == 15 && cell.blocked == 11 ? 11 :
				cell.originallyBlocked == 15 && cell.blocked == 12 ? 12 :
				cell.originallyBlocked == 15 && cell.blocked == 13 ? 13 :
				cell.originallyBlocked == 15 && cell.blocked == 14 ? 14 :
				cell.originallyBlocked == 15 && cell.blocked == 15 ? 15 :
				throw new Exception("Invalid baking mold blocked/originallyBlocked settings");
		}

		/// <summary>
		/// Inverse of CellToCode. Code 0 returns before the cell is attached, so the cell neither
		/// joins the mold nor counts toward NumTotalCells.
		/// </summary>
		private static void CodeToCell(int code, Cell cell, BakingMold bakingMold)
		{
			switch (code) {
			case 0:
				return;
			case 1:
				cell.originallyBlocked = 11;
				cell.blocked = 11;
				break;
			case 2:
				cell.originallyBlocked = 12;
				cell.blocked = 11;
				break;
			case 3:
				cell.originallyBlocked = 12;
				cell.blocked = 12;
				break;
			case 4:
				cell.originallyBlocked = 13;
				cell.blocked = 11;
				break;
			case 5:
				cell.originallyBlocked = 13;
				cell.blocked = 12;
				break;
			case 6:
				cell.originallyBlocked = 13;
				cell.blocked = 13;
				break;
			case 7:
				cell.originallyBlocked = 14;
				cell.blocked = 11;
				break;
			case 8:
				cell.originallyBlocked = 14;
				cell.blocked = 12;
				break;
			case 9:
				cell.originallyBlocked = 14;
				cell.blocked = 13;
				break;
			case 10:
				cell.originallyBlocked = 14;
				cell.blocked = 14;
				break;
			case 11:
				cell.originallyBlocked = 15;
				cell.blocked = 11;
				break;
			case 12:
				cell.originallyBlocked = 15;
				cell.blocked = 12;
				break;
			case 13:
				cell.originallyBlocked = 15;
				cell.blocked = 13;
				break;
			case 14:
				cell.originallyBlocked = 15;
				cell.blocked = 14;
				break;
			case 15:
				cell.originallyBlocked = 15;
				cell.blocked = 15;
				break;
			default:
				throw new Exception($"Invalid baking mold code: {code}");
			}
			cell.BakingMold = bakingMold;
			bakingMold.NumTotalCells++;
			// IsBakingMoldFull is checked after blocked has been set, so filled cells are counted
			// from the decoded values.
			if (cell.IsBakingMoldFull) {
				bakingMold.NumFilledCells++;
			}
		}
	}
}
