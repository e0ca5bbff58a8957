using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_buy_res.txt, intro and tutorials skipped): on Sydney's map, with the trade center
	/// built and the city's resources taken, the second key building's build offers the missing resources for gold.
	/// </summary>
	public class CityBuyResTests
	{
		// The build dialog's build, short of 550 bricks, opens BuyNeededRes (its price from the config's buy rates: 100
		// gold a 10 bricks); its OK takes the 5500 gold and gives the bricks, the build dialog stays, and its build takes them.
		[Fact]
		public void TheTradeCenterSellsTheMissingResourcesForTheBuild()
		{
			var log = QaStartTests.Run("--frames 8000 --testscript:city_buy_res.txt --TestLocal --DisableIntroAndTutorials");
			Assert.Contains("buy dialog: BuyNeededRes", log);
			Assert.Contains("resources before the buy: 0 0 0 gold 10800", log);
			Assert.Contains("resources after the buy: 550 0 0 gold 5300", log);
			Assert.Contains("after the buy: BuildThisBuildingNEW", log);
			Assert.Contains("Analytics event spend 550 0 economy/tech/kb_2_built", log);
		}
	}
}
