using System.Collections.Generic;
using Lime;

namespace Match.GameScreenHighlights
{
	/// <summary>
	/// A possible match: the matched cells, their kind, and the cell whose item swaps in to make it.
	/// </summary>
	public class MatchEntry
	{
		public HashSet<IntVector2> Match;
		public ItemKind Kind;
		public IntVector2 SwapCellPos;
		public ItemKind SwapCellKind;
	}

	/// <summary>
	/// A match entry with the neighbour cell it is swapped with.
	/// </summary>
	public class MatchSolution
	{
		public MatchEntry MatchEntry;
		public IntVector2 SwapPos;
	}
}
