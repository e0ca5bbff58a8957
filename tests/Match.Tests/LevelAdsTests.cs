using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map) with the script level_ads.txt, shared by the tests of the
	/// level loop's ads: the cheat menu's ads section sets the test mode (every placement ready, a show is the game's
	/// "Let's pretend" alert, whose OK completes it) and lifts the placements' config gates.
	/// </summary>
	public class LevelAdsRun
	{
		public readonly string Log = QaStartTests.Run("--frames 6000 --testscript:level_ads.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class LevelAdsTests : IClassFixture<LevelAdsRun>
	{
		readonly string log;

		public LevelAdsTests(LevelAdsRun run)
		{
			log = run.Log;
		}

		// The level's start dialog on a sixth attempt offers the extra moves video; watched, the level starts with the
		// extra moves added (GameScreen's ad extra moves, spent as level_ads).
		[Fact]
		public void TheStartDialogsVideoGivesExtraMoves()
		{
			var video = log.IndexOf("start level video");
			Assert.True(video >= 0, log);
			Assert.Contains("start level ad: true", log);
			var after = log.Substring(video, log.IndexOf("win cheat") - video);
			Assert.Contains("watch 1 0 app/ads/rewarded_video_startoflevel_extramoves", after);
			Assert.Contains("spend 1 0 economy/extra_moves/level_ads", after);
		}

		// The win's dialog closes into the after-level interstitial (the cheat menu's after-level ads on, its mode
		// Interstitial), whose alert closes on to the rewards.
		[Fact]
		public void TheWinShowsTheAfterLevelInterstitial()
		{
			Assert.Contains("after win ad: true", log);
			Assert.Contains("watch 1 0 app/ads/interstitial_end_level_complete", log);
			Assert.Contains("claim after the win's ad: true", log);
		}

		// The claimed rewards' multiplier video: watched, the level's resources are given again.
		[Fact]
		public void TheRewardsVideoMultipliesTheResources()
		{
			var video = log.IndexOf("win bonus video");
			Assert.True(video >= 0, log);
			var after = log.Substring(video, log.IndexOf("map after win") - video);
			Assert.Contains("watch 1 0 app/ads/rewarded_video_rewardscreenresources", after);
			Assert.Contains("collect 10 0 economy/tech/rewarded_video_rewardscreenresources", after);
			Assert.Contains("Closed dialog: ClaimRewards", after);
		}

		// Out of moves with the wheel recharging (spun once), the wheel's video unlocks it; its spin gives extra moves and
		// the level plays on.
		[Fact]
		public void TheWheelsVideoGivesAnotherSpinOfExtraMoves()
		{
			var video = log.IndexOf("wheel video");
			Assert.True(video >= 0, log);
			Assert.Contains("wheel ad: true", log);
			var after = log.Substring(video, log.IndexOf("out of moves at the end") - video);
			Assert.Contains("watch 1 0 app/ads/rewarded_video_lose_level_wheel", after);
			Assert.Contains("economy/powerups/wof_end_level", after);
			Assert.Contains("Closed dialog: EndOfLimits.Sam", after);
		}

		// The third loss of a level in a row, at zero lives, brings up RefillLives (its cheat menu switch on); its video
		// refills the lives.
		[Fact]
		public void TheRefillVideoRestoresTheLives()
		{
			Assert.Contains("top after giving up: RefillLives", log);
			Assert.Contains("refill ad: true", log);
			Assert.Contains("lives at the refill: 0", log);
			Assert.Contains("lives after the refill: 3", log);
			Assert.Contains("top after the claim: LoseLevel.Sam", log);
		}

		// At zero lives a bullet opens NeedLives, whose video button adds a life and closes it.
		[Fact]
		public void TheNeedLivesVideoAddsALife()
		{
			Assert.Contains("top at zero lives: NeedLives", log);
			Assert.Contains("need lives ad: true", log);
			Assert.Contains("collect 1 0 economy/Lives/rewarded_video_needlives", log);
			Assert.Contains("lives after the video: 1", log);
			Assert.Contains("top after the video: CityMapScreenNEW", log);
		}
	}
}
