/*
 * Produces a fake leaderboard from a shared static list of generated players plus the local
 * player's stored score, sorted by descending score.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Social;
using Match.Tournament;


namespace Match.LevelLeaderboards.Sources
{
	public class SimulatedLevelLeaderboardSource : ILevelLeaderboardSource
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// Each generated player gets a random localized name, new GUID-based ids and a picture
		/// address; no progress is attached.
		/// </summary>
		public static LevelLeaderboardItem GenerateItem(long score)
		{
			string name = Fixtures.DecodeAndLocalizeName(Fixtures.MakeEncodedName(random));
			string facebookId = Guid.NewGuid().ToString(), raveId = Guid.NewGuid().ToString();
			return new LevelLeaderboardItem
			{
				Score = score,
				User = new SocialUser
				{
					Name = name,
					FacebookId = facebookId,
					RaveId = raveId,
					NewPictureUrl = $"https://api.multiavatar.com/{Guid.NewGuid()}.png"
				}
			};
		}

		/// <summary>
		/// Five seeded entries scoring from 1 to 100000 are created once per process;
		/// AddNewItemInList appends to the same shared list.
		/// </summary>
		public static List<LevelLeaderboardItem> SimulatedList = new List<LevelLeaderboardItem>
		{
			GenerateItem(1),
			GenerateItem(100),
			GenerateItem(1000),
			GenerateItem(10000),
			GenerateItem(100000),
		};

		public static void AddNewItemInList(long score)
		{
			SimulatedList.Add(GenerateItem(score));
		}

		public IEnumerator<object> GetLeaderboard(City city, int level, int subLevel,
			TaskResult<List<LevelLeaderboardItem>> taskResult)
		{
			var result = new List<LevelLeaderboardItem>();

			var me = The.SocialDatabase.Me;

			var localPlayerScore = The.Progress.GetScoreAtLevel(city, level, subLevel);

			// Copies the shared list, so sorting and adding the local row leave it untouched.
			result.AddRange(SimulatedList);

			// If local player has a score, insert it in the list
			if (localPlayerScore != null)
			{
				result.Add(new LevelLeaderboardItem
				{
					User = me,
					Progress = The.Progress,
					Score = (long) localPlayerScore
				});
			}

			// Comparing b to a sorts the highest score first, for example 1000 before 100.
			result.Sort((a, b) => b.Score.CompareTo(a.Score));

			taskResult.Value = result;
			yield return null;
		}
	}
}
