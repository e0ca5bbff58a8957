using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map) with the script level_loop.txt, shared by the level loop's
	/// tests.
	/// </summary>
	public class LevelLoopRun
	{
		public readonly string Log = QaStartTests.Run("--frames 11000 --testscript:level_loop.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class LevelLoopTests : IClassFixture<LevelLoopRun>
	{
		readonly string log;

		public LevelLoopTests(LevelLoopRun run)
		{
			log = run.Log;
		}

		// A tap closes Sam's first-run dialog; the arrival then clicks the first level's bullet (Map.BulletClicked), which
		// opens the level's start dialog.
		[Fact]
		public void ALevelsBulletOpensItsStartDialog()
		{
			var tap = log.IndexOf("tap on the map");
			Assert.True(tap >= 0, log);
			Assert.Contains("Finish loading dialog CityMapStartLevelPreloadedAsyncAssetDialog", log.Substring(tap));
		}

		// The start dialog's Play (NormalLevelTracker.PlayAsync) opens the level's game screen and closes the map.
		[Fact]
		public void PlayOpensTheLevelsGameScreen()
		{
			var play = log.IndexOf("play click");
			Assert.True(play >= 0, log);
			Assert.Contains("Finish loading dialog GameScreenImplementation", log.Substring(play));
			Assert.Contains("Closed dialog: CityMapScreenNEW", log.Substring(play));
		}

		// The game screen's win cheat: WinLevel, the level's gold counted into the profile and saved, its rewards claimed on
		// the map again.
		[Fact]
		public void TheWinCheatWinsTheLevelAndCountsItsRewards()
		{
			var win = log.IndexOf("win cheat");
			Assert.True(win >= 0, log);
			var after = log.Substring(win, log.IndexOf("gold after win") - win);
			Assert.Contains("saga/level/complete", after);
			Assert.Contains("Closed dialog: WinLevel", after);
			Assert.Contains("ApplicationData.Save Call", after);
			Assert.Contains("Closed dialog: ClaimRewards", after);
			Assert.Contains("gold before win: 0", log);
			Assert.Contains("gold after win: 10", log);
			Assert.Contains("map after win: true", log);
		}

		// The lose cheat: LoseLevel, NormalLevelTracker.HandleLoseLevel's fail event, a life spent, back to the map.
		[Fact]
		public void TheLoseCheatSpendsALifeAndGoesBackToTheMap()
		{
			var lose = log.IndexOf("lose cheat");
			Assert.True(lose >= 0, log);
			Assert.Contains("top after loss: LoseLevel.Sam", log);
			Assert.Contains("saga/level/fail", log.Substring(lose));
			Assert.Contains("lives before loss: 3", log);
			Assert.Contains("lives after loss: 2", log);
			Assert.Contains("map_after_level_failed", log.Substring(lose));
		}

		// With no lives left, a level's bullet asks for lives.
		[Fact]
		public void AtZeroLivesABulletAsksForLives()
		{
			Assert.Contains("top at zero lives: NeedLives", log);
		}

		// Out of moves (the moves used up by the cheat): EndOfLimits, whose OK buys extra moves with the profile's gold.
		[Fact]
		public void OutOfMovesBuysMovesWithGold()
		{
			var outOfMoves = log.IndexOf("out of moves");
			Assert.True(outOfMoves >= 0, log);
			Assert.Contains("top out of moves: EndOfLimits.Sam", log);
			Assert.Contains("economy/gold/end_of_limit", log.Substring(outOfMoves));
			Assert.Contains("gold before moves: 1010", log);
			Assert.Contains("gold after moves: 860", log);
		}
	}
}
