/*
 * Wraps another leaderboard source and starts it only after a fixed delay.
 */
using System.Collections.Generic;
using Lime;


namespace Match.LevelLeaderboards.Sources
{
	public class LevelLeaderboardSourceWithDelay : ILevelLeaderboardSource
	{
		private readonly ILevelLeaderboardSource implementation;

		private readonly float delay;

		public LevelLeaderboardSourceWithDelay(float delay, ILevelLeaderboardSource implementation)
		{
			this.delay = delay;
			this.implementation = implementation;
		}

		public IEnumerator<object> GetLeaderboard(
			City city,
			int level,
			int subLevel,
			TaskResult<List<LevelLeaderboardItem>> taskResult)
		{
			// Yielding a number pauses the task for that delay; yielding the inner enumerator then
			// runs it to completion, filling the same taskResult.
			yield return delay;
			yield return implementation.GetLeaderboard(city, level, subLevel, taskResult);
		}
	}
}
