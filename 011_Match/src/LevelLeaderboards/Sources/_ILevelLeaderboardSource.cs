/*
 * Names four leaderboard sources; a source fills a TaskResult with entries for a city, level and
 * sublevel.
 */
using System.Collections.Generic;
using Lime;

namespace Match.LevelLeaderboards.Sources
{
	public enum LevelLeaderboardSource
	{
		BrainCloud,
		Legacy,
		Aggregate,
		Simulated
	}

	public interface ILevelLeaderboardSource
	{
		IEnumerator<object> GetLeaderboard(City city, int level, int subLevel, TaskResult<List<LevelLeaderboardItem>> taskResult);
	}
}
