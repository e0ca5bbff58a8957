/*
 * Queries several leaderboard sources concurrently and merges their rows into one list ordered by
 * score, with one row per player.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;


namespace Match.LevelLeaderboards.Sources
{
	public class AggregateLevelLeaderboardSource : ILevelLeaderboardSource
	{
		private readonly List<ILevelLeaderboardSource> sources;

		public AggregateLevelLeaderboardSource(List<ILevelLeaderboardSource> sources)
		{
			this.sources = sources;
		}

		public IEnumerator<object> GetLeaderboard(
			City city,
			int level,
			int subLevel,
			TaskResult<List<LevelLeaderboardItem>> taskResult)
		{
			// Each source gets its own result holder, which is read after all the tasks end.
			var results = new List<TaskResult<List<LevelLeaderboardItem>>>();
			var tasks = new TaskList();
			foreach (var source in sources)
			{
				var result = new TaskResult<List<LevelLeaderboardItem>>();
				tasks.Add(source.GetLeaderboard(city, level, subLevel, result));
				results.Add(result);
			}

			// Advances all source tasks together each frame until every one has finished.
			while (tasks.Any())
			{
				tasks.Update(Task.Current.Delta);
				yield return null;
			}

			var allLeaderboards = new List<LevelLeaderboardItem>();

			foreach (var result in results)
			{
				foreach (var item in result.Value)
				{
					allLeaderboards.Add(item);
				}
			}

			// After sorting by descending score, the first row seen for each RaveId is that
			// player's highest; for example, rows of 500 and 300 for one player keep only 500.
			var orderedItems = allLeaderboards.OrderByDescending(i => i.Score).ToList();
			var addedRaveIds = new HashSet<string>();
			var distinctItems = new List<LevelLeaderboardItem>();
			foreach (var orderedItem in orderedItems)
			{
				if (!addedRaveIds.Contains(orderedItem.User.RaveId))
				{
					distinctItems.Add(orderedItem);
					addedRaveIds.Add(orderedItem.User.RaveId);
				}
			}

			taskResult.Value = distinctItems;
		}
	}
}
