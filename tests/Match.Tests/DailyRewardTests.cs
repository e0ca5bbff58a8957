using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Two QA starts on one HOME, shared by the daily rewards' and ads' tests: map_daily.txt (the intro skipped to Sydney's
	/// city map), which leaves a returning player last seen 4 days ago, then map_welcome_back.txt.
	/// </summary>
	public class DailyRewardRun
	{
		public readonly string Log, BackLog;

		public DailyRewardRun()
		{
			var home = Directory.CreateTempSubdirectory("match-daily").FullName;
			Log = QaStartTests.Run("--frames 12000 --testscript:map_daily.txt --TestLocal --DisableIntroAndTutorials", home);
			BackLog = QaStartTests.Run("--frames 3000 --testscript:map_welcome_back.txt --TestLocal", home);
		}
	}

	public class DailyRewardTests : IClassFixture<DailyRewardRun>
	{
		readonly string log, backLog;

		public DailyRewardTests(DailyRewardRun run)
		{
			log = run.Log;
			backLog = run.BackLog;
		}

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

		// The welcome-back gift (on in the config, 100 coins for a lapse of 4 days): its cheat sets the last time seen four
		// days back and saves, but the game counts a lapse at a start (Application.DaysSinceLastPlayed), so in the same run
		// the map's gift cheat finds 0 days. The next start's map entry (WelcomeBackGiftEvent) gives it: the gold is added
		// and its dialog shown. The lottery cheat ends at once, as nothing turns lottery tickets on (Map.LotteryTicketsEnabled).
		[Fact]
		public void WelcomeBackGiftAfterALapseAndTheLotteryIsOff()
		{
			Assert.Contains("Welcome back gift enabled, but not enough days has been passed (0 passed, 4 required)", log);
			Assert.Contains("after lottery: CityMapScreenNEW", log);
			Assert.Contains("Analytics event collect 100 0 economy/Coins/welcomeback", backLog);
			Assert.Contains("Finish loading dialog DeeplinkPromoReward", backLog);
			Assert.Contains("gold before gift: 10", backLog);
			Assert.Contains("gold after gift: 110", backLog);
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
