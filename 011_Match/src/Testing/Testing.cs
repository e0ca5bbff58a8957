/*
 * Immutable, init-only value types that pair a level record (level, tier, branch index) with its
 * LevelInfo.
 */
using Lime;

namespace Match.Testing
{
	public struct LevelInfoRecordPair
	{
		public LevelRecord LevelRecord { get; init; }
		public LevelInfo LevelInfo { get; init; }
	}

	public struct LevelRecord
	{
		public int Level { get; init; }
		public int Tier { get; init; }
		public int BranchIndex { get; init; }
	}
}
