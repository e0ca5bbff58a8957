using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// The globe's cheat menu shows the save conflict dialog for two differing profiles (script options_conflict.txt):
	/// the cloud sync's own way to it needs a signed-in player, which the sign-in stand-in never is.
	/// </summary>
	public class SaveConflictTests
	{
		[Fact]
		public void ConflictDialogShowsForTwoDifferingProfiles()
		{
			var log = QaStartTests.Run("--frames 700 --testscript:options_conflict.txt --TestLocal --DisableIntroAndTutorials");
			Assert.Contains("[CHEAT]: Main/Showconflictdialog", log);
			Assert.Contains("conflict: SaveConflictDialogNEW", log);
		}
	}
}
