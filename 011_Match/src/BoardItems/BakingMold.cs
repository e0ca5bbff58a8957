/*
 * Tracks a baking mold's color and cell fill counts; the mold counts as dying once a removal
 * effect is assigned.
 */
namespace Match.BoardItems
{
	public class BakingMold
	{
		public BakingMoldColor Color = BakingMoldColor.Green;
		public int NumTotalCells = 0;
		public int NumFilledCells = 0;
		public int NumUnfilledCells => NumTotalCells - NumFilledCells;
		public Board.BakingMoldRemovalEffect RemovalEffect;
		
		public bool IsDying => RemovalEffect != null;
	}
}
