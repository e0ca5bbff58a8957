using System.Text.RegularExpressions;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One QA start shared by the map's and live ops' rewarded ads: map_ads.txt (the intro skipped to Sydney's city map)
	/// checks the ads' "Test mode" and "Ignore configs" in the cheat menu, so that each placement is ready and a show is the
	/// game's pretend alert (TestModeAdvertisementSystem), whose OK completes it rewarded.
	/// </summary>
	public class MapAdsRun
	{
		public readonly string Log = QaStartTests.Run("--frames 5000 --testscript:map_ads.txt --TestLocal --DisableIntroAndTutorials");
	}

	public class MapAdsTests : IClassFixture<MapAdsRun>
	{
		readonly string log;

		public MapAdsTests(MapAdsRun run)
		{
			log = run.Log;
		}

		// The part of the log from one line of the script to the next.
		string Between(string from, string to)
		{
			var start = log.IndexOf(from);
			Assert.True(start >= 0, log);
			var end = log.IndexOf(to, start);
			Assert.True(end >= 0, log);
			return log.Substring(start, end - start);
		}

		// The shop's coins page shows its video slot (CoinsPageController); its ad adds the payout (1 coin) to the profile.
		[Fact]
		public void ShopVideoSlotAddsCoins()
		{
			var shop = Between("gold before the shop's video", "after shop");
			Assert.Contains("gold before the shop's video: 0", shop);
			Assert.Contains("start_watch 0 0 app/ads/rewarded_video_shop", shop);
			Assert.Contains("shop ad: true", shop);
			Assert.Contains("economy/gold/rewarded_video_shop", shop);
			Assert.Contains("gold after the shop's video: 1", shop);
		}

		// The reward calendar's video (RewardCalendar's BtnAd) gives the day's chest again.
		[Fact]
		public void CalendarVideoDoublesTheDaysChest()
		{
			var calendar = Between("calendar: RewardCalendar.Sam", "after calendar");
			Assert.Contains("start_watch 0 0 app/ads/rewarded_video_double_daily_reward", calendar);
			Assert.Contains("calendar ad: true", calendar);
			Assert.Contains("economy/Shovel/daily_reward_ads", calendar);
		}

		// The boat's skip (SkipBoat's BtnMovie) plays its video in place of the gold: the boat has arrived, so the send
		// button brings up its waiting alert.
		[Fact]
		public void BoatVideoSkipsTheWait()
		{
			var boat = Between("skip: ResCargoSkipBoat", "quest wheel goal");
			Assert.Contains("start_watch 0 0 app/ads/rewarded_video_resource_shipping", boat);
			Assert.Contains("boat ad: true", boat);
			Assert.Contains("watch 1 0 app/ads/rewarded_video_resource_shipping", boat);
			Assert.Contains("gold before the boat's video: 1211", boat);
			Assert.Contains("gold after the boat's video: 1211", boat);
			Assert.Contains("send after the skip: Alert", boat);
		}

		// With the passports open, the map shows the quest wheel's video goal; its video opens the free wheel
		// (WheelOfFortuneFree), whose spin gives one of Sydney's rewards.
		[Fact]
		public void QuestWheelGoalOpensTheFreeWheel()
		{
			var quest = Between("quest wheel goal", "script done");
			Assert.Contains("start_watch 0 0 app/ads/rewarded_video_questwheel", quest);
			Assert.Contains("quest wheel ad: true", quest);
			Assert.Contains("free wheel: WheelOfFortuneFree", quest);
			Assert.Matches(new Regex(@"collect \d+ 0 economy/\w+/rewarded_video_questwheel"), quest);
			Assert.Contains("after free wheel: CityMapScreenNEW", quest);
		}
	}
}
