/*
 * Bot run settings: play goal, attempt reset mode and per-level counters.
 */
namespace Match.Testing
{
	public struct BotRunOptions
	{
		public Bot.BatchPlayGoal PlayMode;
		public Bot.AttemptsResetMode AttemptsResetMode;
		public int WinsPerLevel;
		public int LoseInARow;
		public int TriesPerLevel;
	}
}
