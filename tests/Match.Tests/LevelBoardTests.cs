using System.IO;
using Lime;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map) with the script level_board.txt: Sydney's first level played
	/// by a drag on its board, then its in-game menu. The save is read after it as the game wrote it (its own serializer).
	/// </summary>
	public class LevelBoardRun
	{
		public readonly string Log;
		public readonly ApplicationData Saved;

		public LevelBoardRun()
		{
			var home = Directory.CreateTempSubdirectory("match-board").FullName;
			LegacySerialization.Serializer = new Serializer();
			Log = QaStartTests.Run("--frames 8000 --testscript:level_board.txt --TestLocal --DisableIntroAndTutorials", home);
			Saved = LegacySerialization.ReadObjectFromFile<ApplicationData>(Path.Combine(home, ".local", "share", "Match", "Documents", "AppData"));
		}
	}

	public class LevelBoardTests : IClassFixture<LevelBoardRun>
	{
		readonly LevelBoardRun run;

		public LevelBoardTests(LevelBoardRun run) => this.run = run;

		// A drag from one cell to the next swaps them (PlayBoard's own drag handling): m m m clears, the l l above fall
		// beside the l and clear too. The game's counters move: a move made, the score goal nearer, the l goal (3) met,
		// and the first move takes the level's life.
		[Fact]
		public void ASwapByDragClearsALineAndMovesTheScoreAndGoals()
		{
			Assert.Contains("lives 3, moves 20, score left 100, marbles left 3", run.Log);
			Assert.Contains("Begin next turn", run.Log);
			Assert.Matches(@"lives 2, moves 19, score left [0-9]{1,2}, marbles left 0", run.Log);
		}

		// The in-game menu's help shows Help, whose close brings the level back; its exit, after a move, asks through
		// ExitConfirmation, whose confirm quits the level as failed (no second life taken) and shows the map again.
		[Fact]
		public void TheInGameMenuShowsHelpAndExitsThroughItsConfirmation()
		{
			Assert.Contains("help: Help", run.Log);
			Assert.Contains("Closed dialog: Help", run.Log);
			Assert.Contains("exit: ExitConfirmation.Sam", run.Log);
			var exit = run.Log.IndexOf("exit: ExitConfirmation.Sam");
			Assert.Contains("saga/level/fail", run.Log.Substring(exit));
			Assert.Contains("[CustomPlacement]: level_quit", run.Log.Substring(exit));
			Assert.Contains("map_after_level_failed", run.Log.Substring(exit));
			Assert.Contains("after exit: true CityMapScreenNEW", run.Log);
			Assert.Contains("lives after exit: 2", run.Log);
		}

		// Options from the in-game menu: the voiceovers switched off are saved by OK.
		[Fact]
		public void OptionsFromTheInGameMenuKeepAToggleInTheSave()
		{
			Assert.Contains("options: OptionsNEW", run.Log);
			Assert.True(run.Saved.DisableVoiceovers);
		}
	}
}
