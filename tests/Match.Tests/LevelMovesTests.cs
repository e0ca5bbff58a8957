using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map, a fresh profile) with the script level_moves.txt, shared by
	/// the tests of a level's end of moves and of lives.
	/// </summary>
	public class LevelMovesRun
	{
		public readonly string Log = QaStartTests.Run("--frames 6000 --testscript:level_moves.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class LevelMovesTests : IClassFixture<LevelMovesRun>
	{
		readonly string log;

		public LevelMovesTests(LevelMovesRun run)
		{
			log = run.Log;
		}

		// EndOfLimits' OK without the gold for the moves: the game's not-enough path opens the compact coins shop.
		[Fact]
		public void BuyingMovesWithoutGoldOpensTheCompactShop()
		{
			Assert.Contains("out of moves: true", log);
			Assert.Contains("gold before buying moves: 0", log);
			Assert.Contains("[CustomPlacement]: context_iap_coins", log);
			Assert.Contains("top without gold: CompactShop", log);
		}

		// EndOfLimits' wheel button opens the wheel; a spin's extra moves are claimed and the level plays on.
		[Fact]
		public void TheWheelsExtraMovesPlayOn()
		{
			var wheel = log.IndexOf("wheel button");
			Assert.True(wheel >= 0, log);
			Assert.Contains("top at the wheel: WheelOfFortuneRandom", log);
			var claimed = log.Substring(wheel, log.IndexOf("out of moves again") - wheel);
			Assert.Contains("economy/powerups/wof_end_level", claimed);
			Assert.Contains("Closed dialog: EndOfLimits.Sam", claimed);
			Assert.Contains("out of moves again: true", log);
		}

		// EndOfLimits' cancel, confirmed: the level is lost (LoseLevel, its fail event), a life spent, back to the map.
		[Fact]
		public void GivingUpLosesTheLevel()
		{
			Assert.Contains("give up with lives: 3", log);
			Assert.Contains("top after giving up: LoseLevel.Sam", log);
			Assert.Contains("saga/level/fail", log.Substring(log.IndexOf("give up with lives")));
			Assert.Contains("map after giving up: true", log);
			Assert.Contains("lives before the clock: 2", log);
		}

		// The map's clock cheat moves the time a day on: the spent life comes back (Components.Lives).
		[Fact]
		public void ALifeComesBackWithTime()
		{
			Assert.Contains("lives before the clock: 2", log);
			Assert.Contains("lives a day later: 3", log);
		}

		// At zero lives a bullet opens NeedLives, whose refill button opens BuyLives; its OK refills the lives with gold.
		[Fact]
		public void NeedLivesRefillsTheLivesWithGold()
		{
			Assert.Contains("top at zero lives: NeedLives", log);
			Assert.Contains("top on refill: BuyLives", log);
			Assert.Contains("economy/gold/life_refill", log);
			Assert.Contains("gold before refill: 200", log);
			Assert.Contains("lives after refill: 3", log);
			Assert.Contains("gold after refill: 85", log);
		}
	}
}
