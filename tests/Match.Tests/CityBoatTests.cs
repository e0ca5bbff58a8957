using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// One run of the QA start (city_boat.txt, intro and tutorials skipped): on Sydney's map, with thirty levels won and
	/// Tokyo unlocked, the resources port is built, sends a boat of bricks and skips it for gold.
	/// </summary>
	public class CityBoatTests
	{
		// The port's build takes its 100 gold; its send button opens the cargo dialog, whose bricks go by boat to the
		// city picked; the send button again opens the boat's skip, whose OK takes its 10 gold.
		[Fact]
		public void ThePortSendsABoatSkippedForGold()
		{
			var log = QaStartTests.Run("--frames 8000 --testscript:city_boat.txt --TestLocal --DisableIntroAndTutorials");
			Assert.Contains("port: BuildResCargo", log);
			Assert.Contains("Analytics event spend 100 0 economy/gold/build_port", log);
			Assert.Contains("send: ResCargoSend", log);
			Assert.Contains("city select: ResCargoCitySelect", log);
			Assert.Contains("Analytics event spend 600 0 economy/tech/port", log);
			Assert.Contains("bricks after the boat: 0", log);
			Assert.Contains("skip: ResCargoSkipBoat", log);
			Assert.Contains("Analytics event spend 10 0 economy/gold/skip_boat", log);
			Assert.Contains("gold after the skip: 1190", log);
		}
	}
}
