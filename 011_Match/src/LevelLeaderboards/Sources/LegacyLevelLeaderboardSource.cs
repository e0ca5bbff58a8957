/*
 * Builds a leaderboard from the scores stored in each friend's and the local player's game
 * progress, without any network call.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Social;


namespace Match.LevelLeaderboards.Sources
{
	public class LegacyLevelLeaderboardSource : ILevelLeaderboardSource
	{
		public IEnumerator<object> GetLeaderboard(
			City city,
			int level,
			int subLevel,
			TaskResult<List<LevelLeaderboardItem>> taskResult)
		{
			// Finished challenges of reskinnable cities yield no leaderboard, and the task ends
			// without setting a value.
			if (city.IsReskinnableCity() && city.IsChallengeFinished())
			{
				yield break;
			}

			var leaderboard = new List<LevelLeaderboardItem>();

			var users = The.SocialDatabase.Users.ToList();

			users.Add(The.SocialDatabase.Me);

			foreach (SocialUser user in users)
			{
				var score = user.GetGameProgress().GetScoreAtLevel(city, level, subLevel);
				if (score != null)
				{
					// The local player's row uses The.Progress rather than user.GameProgress; rows
					// are left unsorted.
					leaderboard.Add(new LevelLeaderboardItem
					{
						User = user,
						Score = (long) score,
						Progress = user == The.SocialDatabase.Me ? The.Progress : user.GameProgress
					});
				}
			}

			taskResult.Value = leaderboard;
		}
	}
}
