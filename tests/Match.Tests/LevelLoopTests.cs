using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map) with the script level_loop.txt, shared by the level loop's
	/// tests.
	/// </summary>
	public class LevelLoopRun
	{
		public readonly string Log = QaStartTests.Run("--frames 1800 --testscript:level_loop.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class LevelLoopTests : IClassFixture<LevelLoopRun>
	{
		readonly string log;

		public LevelLoopTests(LevelLoopRun run)
		{
			log = run.Log;
		}

		// The first level's bullet on the city map (Map.BulletClicked) opens the level's start dialog.
		[Fact]
		public void ALevelsBulletOpensItsStartDialog()
		{
			var click = log.IndexOf("bullet click");
			Assert.True(click >= 0, log);
			Assert.Contains("Finish loading dialog CityMapStartLevelPreloadedAsyncAssetDialog", log.Substring(click));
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
	}
}
