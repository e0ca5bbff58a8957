using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start (the intro skipped to Sydney's city map) with the script map_daily.txt, shared by the daily rewards'
	/// and ads' tests.
	/// </summary>
	public class DailyRewardRun
	{
		public readonly string Log = QaStartTests.Run("--frames 12000 --testscript:map_daily.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class DailyRewardTests : IClassFixture<DailyRewardRun>
	{
		readonly string log;

		public DailyRewardTests(DailyRewardRun run) => log = run.Log;

		// Back on the map after the first win (the calendar needs one level completed, set in the config), the map's flow
		// (DailyRewardOnMapEnteredEvent) opens the reward calendar, which claims the day's first chest (a shovel) into the
		// profile and saves; its OK closes it. The next entry the same day (after a lost level) shows none.
		[Fact]
		public void MapEntryGrantsTheDaysChestOnceADay()
		{
			var shown = log.IndexOf("calendar shown");
			Assert.True(shown >= 0, log);
			var calendar = log.Substring(shown, log.IndexOf("after calendar") - shown);
			Assert.Contains("Analytics event collect 1 0 economy/Shovel/daily_reward", calendar);
			Assert.Contains("calendar: RewardCalendar.Sam", calendar);
			Assert.Contains("Closed dialog: RewardCalendar.Sam", calendar);
			var second = log.Substring(log.IndexOf("lose cheat"));
			Assert.Contains("map_after_level_failed", second);
			Assert.DoesNotContain("RewardCalendar", second);
			Assert.Contains("top on second entry: CityMapScreenNEW", second);
		}

		// The welcome-back gift (on in the config, with a gift for each kind of lapse): its cheat sets the last time seen
		// four days back and saves, but the lapse is counted only at a start (Application.DaysSinceLastPlayed), so the
		// map's "Get welcome back gift" finds none yet. The lottery cheat ends at once: nothing turns lottery tickets on
		// (Map.LotteryTicketsEnabled), so the map stays on top.
		[Fact]
		public void WelcomeBackGiftWaitsForALapseAtStartAndTheLotteryIsOff()
		{
			Assert.Contains("[CHEAT]: WelcomeBack/SetLastTimeSeen4daysWelcomeBackGiftRewards1LapsedStartDay", log);
			Assert.Contains("Welcome back gift enabled, but not enough days has been passed (0 passed, 4 required)", log);
			Assert.Contains("after welcome back: CityMapScreenNEW", log);
			Assert.Contains("[CHEAT]: Generate/Generatelotteryticket", log);
			Assert.Contains("after lottery: CityMapScreenNEW", log);
		}

		// The after-level ad (enabled in the config, interstitial) is asked for as the win closes; no ad is ready, so it
		// is skipped: the map's level rewards follow at once, with no ad watched and no "no video" alert.
		[Fact]
		public void AfterLevelInterstitialIsSkipped()
		{
			var win = log.IndexOf("Closed dialog: WinLevel");
			Assert.True(win >= 0, log);
			var after = log.Substring(win, log.IndexOf("calendar shown") - win);
			Assert.Contains("Finish loading dialog ClaimRewards", after);
			Assert.Contains("map_after_level_finished", after);
			Assert.DoesNotContain("/ads/", after);
			Assert.DoesNotContain("Alert", after);
		}
	}
}
