using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_build.txt, intro and tutorials skipped) shared by the city building tests: on Sydney's
	/// map, levels won earn bricks and the second key building is built with them.
	/// </summary>
	public class CityBuildRun
	{
		public readonly string Log = QaStartTests.Run("--frames 10000 --testscript:city_build.txt --TestLocal --DisableIntroAndTutorials");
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

		// The resource bar's bricks button opens the shop on its resources page, the trade center's slot.
		[Fact]
		public void TheBricksButtonOpensTheShopsResourcesPage()
		{
			var exchange = log.IndexOf("gold before the exchange");
			Assert.True(exchange >= 0, log);
			Assert.Contains("Enqueue event 'ScrollToResourceRequest'", log.Substring(exchange));
			Assert.Contains("Shell/UiScenes/Shop/ResourcesFrame/SlotTradeCenter", log.Substring(exchange));
			Assert.Contains("Finish loading dialog ShopDialog", log.Substring(exchange));
		}
	}
}
