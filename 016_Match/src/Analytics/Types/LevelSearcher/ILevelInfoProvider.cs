/*
 * Internal source that yields LevelInfo entries for level searching as a sequence.
 */
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Match;
using Match.Shop;

namespace Match.Analytics.Types.LevelSearcher
{
	internal interface ILevelInfoProvider
	{
		IEnumerable<LevelInfo> EnumerateLevels();
	}
}
