using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_build.txt, intro and tutorials skipped) shared by the city building tests: on Sydney's
	/// map, levels won earn bricks and the second key building is built with them; the bricks farm is upgraded and the
	/// trade center's offer sold.
	/// </summary>
	public class CityBuildRun
	{
		public readonly string Log = QaStartTests.Run("--frames 14000 --testscript:city_build.txt --TestLocal --DisableIntroAndTutorials");
	}

	/// <summary>Sydney's map and its building from the QA start.</summary>
	public class CityBuildTests : IClassFixture<CityBuildRun>
	{
		readonly string log;

		public CityBuildTests(CityBuildRun run)
		{
			log = run.Log;
		}

		// A level won (Main/Winfast) and ten more (the map's cheat) add their bricks to the arrival's 500; the second key
		// building's build button opens its build dialog, whose build takes its 550 bricks and shows the building's info.
		[Fact]
		public void BricksEarnedInLevelsBuildTheSecondKeyBuilding()
		{
			Assert.Contains("bricks after a win: 510", log);
			Assert.Contains("bricks after ten levels: 600", log);
			Assert.Contains("build dialog: BuildThisBuildingNEW", log);
			Assert.Contains("[CustomPlacement]: sydney_kb1_built", log);
			Assert.Contains("bricks after build: 50", log);
			Assert.Contains("after build: BuildingInfoNEW.Sam", log);
		}

		// The map's cheat (Map.RewardCompletionTask, the reward not applied) shows the city's completion reward dialog.
		[Fact]
		public void TheCompletionCheatShowsTheCitysReward()
		{
			Assert.Contains("[CHEAT]: Main/Showcitycompletionrewarddialog", log);
			Assert.Contains("Finish loading dialog CityCompletionRewardDialog", log);
			Assert.Contains("completion: RewardDialogNEW.Sam", log);
		}

		// The bricks farm (Sydney's first resource building) built on its plate, its bar's upgrade button opens the
		// upgrade dialog, whose OK takes its 100 gold.
		[Fact]
		public void TheBricksFarmIsUpgradedForGold()
		{
			Assert.Contains("upgrade: UpgradeDialogNEW", log);
			Assert.Contains("Analytics event spend 100 0 economy/gold/upgrade_res", log);
			Assert.Contains("gold after the upgrade: 10", log);
		}

		// With the trade center built, the resource bar's bricks button opens the shop's resources page, whose daily
		// offer sells a resource for gold.
		[Fact]
		public void ADailyOfferOfTheTradeCenterSellsResourcesForGold()
		{
			var exchange = log.IndexOf("gold before the exchange");
			Assert.True(exchange >= 0, log);
			Assert.Contains("Enqueue event 'ScrollToResourceRequest'", log.Substring(exchange));
			Assert.Contains("Dequeue event 'SlotClicked`1 : Match.Shop.Resources.DailyOfferSlot'", log.Substring(exchange));
			Assert.Matches(@"Analytics event collect \d+ 0 economy/gold/trade_center", log);
		}
	}
}
