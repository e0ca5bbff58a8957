/*
 * Declares an internal source that enumerates LevelInfo entries for the level searcher.
 */
using System.Collections.Generic;

namespace Match.Analytics.Types.LevelSearcher
{
	interface ILevelInfoProvider
	{
		IEnumerable<LevelInfo> EnumerateLevels();
	}
}
