/*
 * Bot run settings in a struct copied by value, plus input actions with Unaltered at 0.
 */
namespace Match.Testing
{
	public struct BotRunOptions
	{
		public Testing.Bot.BatchPlayGoal PlayMode;

		public Testing.Bot.AttemptsResetMode AttemptsResetMode;

		public int WinsPerLevel;

		public int LoseInARow;

		public int TriesPerLevel;
	}

	public enum InputActionType
	{
		Unaltered,
		Press,
		Release
	}
}
