/*
 * A plain data row for a level leaderboard: a user, their game progress and a score.
 */
using Match.Social;
using Lime;

namespace Match.LevelLeaderboards
{
	public class LevelLeaderboardItem
	{
		public SocialUser User;
		public GameProgress Progress;
		public long Score;

		public LevelLeaderboardItem()
		{ }
	}
}
