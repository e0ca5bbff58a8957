/*
 * Value struct of level number, tier and branch index, all zero by default.
 */
namespace Match
{
	public struct LevelRecord
	{
		public int Level;
		public int Tier;
		public int BranchIndex;
	}
}
