using System.IO;
using Xunit;

namespace Match.Tests
{
	/// <summary>
	/// Three QA starts on one HOME: the first makes the save a returning player's (returning_seen.txt); the second
	/// opens Tokyo from the globe's cheat menu with Sydney completed (globe_open_city.txt); the third runs globe_hub.txt
	/// on that player's common globe.
	/// </summary>
	public class GlobeRun
	{
		public readonly string OpenCityLog, Log;

		public GlobeRun()
		{
			var home = Directory.CreateTempSubdirectory("match-globe").FullName;
			QaStartTests.Run("--frames 600 --testscript:returning_seen.txt --TestLocal --DisableIntroAndTutorials", home);
			OpenCityLog = QaStartTests.Run("--frames 900 --testscript:globe_open_city.txt --TestLocal", home);
			Log = QaStartTests.Run("--frames 3000 --testscript:globe_hub.txt --TestLocal", home);
		}
	}

	public class GlobeTests : IClassFixture<GlobeRun>
	{
		readonly string log;

		readonly string openCityLog;

		public GlobeTests(GlobeRun run)
		{
			log = run.Log;
			openCityLog = run.OpenCityLog;
		}

		// The globe shows its lives, its store, messages, options and passport buttons and the city list; the current
		// city's slot selects the city, whose popup opens unlocked.
		[Fact]
		public void HubShowsItsButtonsAndTheCityListAndACitySelectedOpensItsPopup()
		{
			Assert.Contains("[GlobalMap] PrepareCityListSlotsAsync completed", log);
			Assert.Contains("lives: 3", log);
			foreach (var button in new[] { "Store", "Messages", "Options", "Passport" }) {
				Assert.Contains($"Visible for /Btn{button}$ returned true", log);
			}
			Assert.Contains("city slots: 177", log);
			Assert.Contains("city popup: Unlocked", log);
		}

		// The cheat menu's city (TryLoadCity) asks first for Tokyo's bundle, which isn't downloaded (NeedDownload). Then,
		// with travelling on, the next city's popup is locked; its "use travel vouchers" opens SpendVouchersDialog, where a
		// pack without enough vouchers brings up the shop on its vouchers page and, with enough, unlocks the city for a
		// while (the vouchers spent); the city after it offers a vacation for a universal ticket. The unlocked city's Play
		// stays on the globe, as its bundle isn't downloaded.
		[Fact]
		public void TravelUnlocksACityWithVouchers()
		{
			Assert.Contains("after open city: NeedDownload", openCityLog);
			Assert.Contains("next city popup: Locked", log);
			Assert.Contains("use vouchers: SpendVouchersDialogNEW.Sam", log);
			Assert.Contains("[CustomPlacement]: vouchers_enter", log);
			Assert.Contains("Analytics event spend 400 0 economy/vouchers/voucher_unlock", log);
			Assert.Contains("unlocked city popup: TmpUnlockedFirst", log);
			Assert.Contains("city after popup: Vacation", log);
			Assert.Contains("after play: GlobalMapNewCamera", log);
		}
	}
}
