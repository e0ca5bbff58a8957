/*
 * Fetches a friends leaderboard from the remote service and remembers the last successful result
 * for one city, level and sublevel. It merges the local player's stored score into the rows, so
 * the list reflects results not yet uploaded.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;


namespace Match.LevelLeaderboards.Sources
{
	public class BrainCloudLeaderboardSource : ILevelLeaderboardSource
	{
		private class CachedLeaderboard
		{
			public readonly City City;
			public readonly int Level;
			public readonly int SubLevel;
			public readonly List<LevelLeaderboardItem> Rows;

			public CachedLeaderboard(City city, int level, int subLevel, List<LevelLeaderboardItem> rows)
			{
				City = city;
				Level = level;
				SubLevel = subLevel;
				Rows = rows;
			}
		}

		private CachedLeaderboard cache;

		public IEnumerator<object> GetLeaderboard(
			City city,
			int level,
			int subLevel,
			TaskResult<List<LevelLeaderboardItem>> taskResult)
		{
			// A cache hit reuses the stored rows and reapplies the local score, which may have
			// changed since the fetch.
			if (cache != null && cache.City == city && cache.Level == level && cache.SubLevel == subLevel)
			{
				taskResult.Value = cache.Rows;
				AddLocalDataToLeaderboard(taskResult.Value, city, level, subLevel);
				yield break;
			}
			else
			{
				cache = null;
			}

			var fetchInProgress = true;

			List<LevelLeaderboardItem> leaderboard = null;
			var success = false;
			The.BrainCloud.LevelLeaderboardsApi.FetchFriendsLeaderboard(city, level, subLevel,
				result =>
				{
					if (result.Item1.IsSuccess)
					{
						leaderboard = result.Item2;
						var localPlayerRaveId = The.SocialDatabase.Me.RaveId;
						var localPlayer = leaderboard.FirstOrDefault(p => p.User.RaveId == localPlayerRaveId);
						if (localPlayer != null)
						{
							localPlayer.Progress = The.Progress;
						}

						success = true;
					}

					fetchInProgress = false;
				}
			);

			yield return Task.WaitWhile(() => fetchInProgress);

			// A failed fetch still yields a list holding the local score, but it is not cached, so
			// the next call fetches again.
			if (leaderboard == null)
			{
				leaderboard = new List<LevelLeaderboardItem>();
			}

			AddLocalDataToLeaderboard(leaderboard, city, level, subLevel);

			if (success)
			{
				cache = new CachedLeaderboard(city, level, subLevel, leaderboard);
			}

			taskResult.Value = leaderboard;
		}

		/// <summary>
		/// Expects rows sorted by descending score. It finds the first row below the local score.
		/// If the player's own row appears earlier with an equal or higher score, nothing changes;
		/// if it appears later, its score is raised and it moves up; otherwise a new row is
		/// inserted. For example, with rows 900, 600, 400, the player at 400 and a local score of
		/// 700, that row becomes 700 and moves to index 1. With no lower row, the entry is
		/// appended.
		/// </summary>
		private void AddLocalDataToLeaderboard(List<LevelLeaderboardItem> leaderboard, City city, int level, int subLevel)
		{
			var localPlayerScore = The.Progress.GetScoreAtLevel(city, level, subLevel);
			if (localPlayerScore == null)
			{
				return;
			}

			var raveId = The.SocialDatabase.Me.RaveId;

			var insertPosition = leaderboard.Count;
			for (var i = 0; i < leaderboard.Count; i++)
			{
				var score = leaderboard[i].Score;
				if (leaderboard[i].User.RaveId == raveId && localPlayerScore <= score)
				{
					return;
				}

				if (localPlayerScore <= score)
				{
					continue;
				}

				insertPosition = i;
				for (var j = i; j < leaderboard.Count; j++)
				{
					if (leaderboard[j].User.RaveId == raveId)
					{
						var local = leaderboard[j];
						local.Score = localPlayerScore.Value;
						if (insertPosition < j)
						{
							leaderboard.RemoveAt(j);
							leaderboard.Insert(insertPosition, local);
						}

						return;
					}
				}

				break;
			}

			leaderboard.Insert(insertPosition,
				new LevelLeaderboardItem
				{
					Score = (int) localPlayerScore,
					User = The.SocialDatabase.Me,
					Progress = The.Progress
				});
		}
	}
}
