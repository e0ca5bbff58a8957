/*
 * Holds the ranked entries for one city, level and sub-level, and is itself the list of those
 * entries. The constructor picks a data source once, from the debug settings when a DebugData
 * instance exists and otherwise a BrainCloud source. FetchData is a coroutine: it waits while the
 * source fills a TaskResult, then appends what it received.
 */
using System.Collections.Generic;
using Match.Testing;
using Match.LevelLeaderboards.Sources;
using Match.Social;
using Lime;

namespace Match.LevelLeaderboards
{
	/// <summary>
	/// Stores data about a specific level leaderboard.
	/// </summary>
	public class LevelLeaderboard : List<LevelLeaderboardItem>
	{
		public readonly City City;
		public readonly int Level;
		public readonly int SubLevel;

		/// <summary>
		/// Stores logic for retrieving data.
		/// </summary>
		private readonly ILevelLeaderboardSource source;

		public LevelLeaderboard(City city, int level, int subLevel)
		{
			City = city;
			Level = level;
			SubLevel = subLevel;

			// The source is fixed here, so changing the debug settings later affects only
			// leaderboards created after the change.
			source = GetLeaderboardSource();
		}

		public IEnumerator<object> FetchData()
		{
			var leaderboard = new TaskResult<List<LevelLeaderboardItem>>();
			yield return source.GetLeaderboard(City, Level, SubLevel, leaderboard);
			// Entries are added after whatever the list already holds; nothing clears it first.
			foreach (var item in leaderboard.Value) {
				Add(item);
			}
		}

		private static ILevelLeaderboardSource GetLeaderboardSource()
		{
			if (DebugData.TryGetInstance(out var debug)) {
				var result = debug.LevelLeaderboardSource switch {
					LevelLeaderboardSource.BrainCloud => (ILevelLeaderboardSource)new BrainCloudLeaderboardSource(),
					LevelLeaderboardSource.Legacy => new LegacyLevelLeaderboardSource(),
					LevelLeaderboardSource.Aggregate => new AggregateLevelLeaderboardSource(new List<ILevelLeaderboardSource>
					{
						new LegacyLevelLeaderboardSource(), new BrainCloudLeaderboardSource()
					}),
					LevelLeaderboardSource.Simulated => new SimulatedLevelLeaderboardSource(),
					_ => new BrainCloudLeaderboardSource(),
				};

				// A positive extra delay wraps whichever source was chosen above; zero or less
				// leaves it unwrapped.
				if (debug.LevelLeaderboardAdditionalDelay > 0) {
					result = new LevelLeaderboardSourceWithDelay(debug.LevelLeaderboardAdditionalDelay, result);
				}

				return result;
			} else {
				// Without debug data, the choice is always BrainCloud.
				return new BrainCloudLeaderboardSource();
			}
		}
	}
}
