/*
 * Builds and shows a debug cheat menu for the global map. Each item is a lambda that, when picked,
 * changes config, progress, flags or server settings, opens dialogs, or starts tasks on the map
 * root. Item labels and some gating predicates read the current state while the menu is being
 * built, so a label shows the state at that moment. Many actions end with Reopen() so the map
 * reflects the change. A few other parts of the game add their own sections to the same menu
 * before it is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Lime;
using Match.Audit;
using Match.Bonuses;
using Match.Diagnostics;
using Match.PinUps;
using Match.Presentation;
using Match.RewardDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.Social;
using Match.Tournament;
using Match.Triggering;
using Match.BFGServices;
using Match.Traffic;

using BFGAchievement = BFG.Achievements.Achievement;
using BFGServices = BFG.Services.Services;
using Match.Social.EditProfile;
using Match.Social.Outposts;
using BFG.Apps.App;
using Match.DetailView;
using BFG.Kite;
using Match.BFGSupport;
using Match.EasterScramble;
using Facebook;
using Match.DeepLinkingService;
using Match.Promo;
using GuestData = RaveSDK.GuestData;
using GuestDataPair = PairType<RaveSDK.GuestData, System.DateTime>;
using Match.Rave;
using Match.Partners;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;
using Resources = Match.Properties.Resources;

namespace Match
{
	public partial class GlobalMap : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Fills one menu section by section and calls menu.Show() only at the very end, so every
		/// section added before that point is part of what gets shown.
		/// </summary>
		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);
			var section = menu.Section("Main");

			var issuesSection = menu.Section("Issues")
				.SubSection("WSAG-11256: CRASH: mutable city");

			issuesSection.Item("Enable fix", () => mutableCityCrashFixDisabled = false);
			issuesSection.Item("Disable fix", () => mutableCityCrashFixDisabled = true);
			// Makes the city "PetShop2" the active mutable event city for the next 24 hours and
			// wipes its saved progress. It then replaces this map with a new GlobalMap at the same
			// place in the scene tree and starts playing Sydney before the config reload runs.
			issuesSection.Item("Start Check", () => {

				string id = "PetShop2";

				The.Config.MutableEventCityId = id;

				The.Config.MutableEventCityUnlockRange = new CityUnlockRange
				{
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + TimeSpan.FromHours(24)
				};

				// Resetting the forced bundle versions means no version override is kept from an
				// earlier setup.
				The.Config.MutableCityBundleVersions = default(MsonParser.MsonObject);

				// Removing the saved entry makes the city start with no prior mutable-city
				// progress.
				if (The.Progress.MutableCitiesData.ContainsKey(id)) {
					The.Progress.MutableCitiesData.Remove(id);
				}

				// Parent and index are captured before Close(), so the new map can be inserted
				// where the old one was.
				var parent = Root.Parent;
				int index = parent.Nodes.IndexOf(Root);
				var newGlobalMap = new GlobalMap(changingSize: false, showPopups: showPopups, fadeIn: false);
				newGlobalMap.SidePanelOpened = SidePanelOpened;
				newGlobalMap.SelectSidePanelPage(activeSidePanelPage);
				var city = GetSelectedCity();
				// The new map's city chain may not include the city selected on the old map. In
				// that case its current city is used instead.
				if (!newGlobalMap.cityInfoChain.Contains(city))
					city = newGlobalMap.GetCurrentCityInfo();
				newGlobalMap.SelectCity(city, applyToMainPanel: true);
				newGlobalMap.cityListView.ScrollPosition = cityListView.ScrollPosition;
				newGlobalMap.boatListView.ScrollPosition = boatListView.ScrollPosition;
				Close();
				// Detaches the new root from wherever construction put it, so it can be inserted
				// at the old map's index.
				newGlobalMap.Root.Unlink();
				newGlobalMap.allowToShowDialogs = true;
				parent.Nodes.Insert(index, newGlobalMap.Root);

				newGlobalMap.Root.Update(0.48f);
				newGlobalMap.PlayCity(newGlobalMap.GetCityInfo(City.Sydney));

				// Four frames are stepped after Sydney starts playing and before the config
				// reload, so the reload happens while the transition is already running.
				Toolbox.UpdateOneFrame(The.World);
				Toolbox.UpdateOneFrame(The.World);
				Toolbox.UpdateOneFrame(The.World);
				Toolbox.UpdateOneFrame(The.World);

				newGlobalMap.OnConfigReload();
			});
		
			// Plays the intro levels in a GameScreen starting from index -1. Whatever the result,
			// a cloud crossfade loads the Sydney map, marks the splash and intro as shown, saves,
			// and closes the game screen. The map closes right after the game screen is shown.
			section.Item("StartCruiseShipLevels", () => {
				LevelInfo[] levels;
				using (var stream = AssetsBundle.Instance.OpenFile("Levels/IntroLevels.txt")) {
					levels = LevelInfo.LoadLevels(stream).ToArray();
				}
				
				var city=City.Sydney;
				var gameScreen = new GameScreen(city, levels, startingLevelIndex: -1, username: "", replay: false);
				gameScreen.LevelComplete=(win, lose, replay, loseWithoutLosingLife)=>{
					new MapLoader("Shell/LoadingCrossfadeClouds", city, () => {
						The.ApplicationData.SplashAndIntroShown = true;
						The.ApplicationData.Save();
						gameScreen.Close();
					});
				};
				gameScreen.Show();
				Close();
			});
			// Tournament cheats are added to this same menu rather than to a section of their own.
			Tournament.Cheats.FillCheatMenu(menu);

			// Runs scheduling, window activation and following a daily-bonus notification 100
			// times in a row to stress the notification queue.
			section.Item("Test notifications queue", () => {
				for (int i = 0; i < 100; i++) {
					LocalNotifications.Schedule(force: false, inBackground: false);
					LocalNotifications.OnWindowActivated();
					LocalNotifications.FollowNotification((int)LocalNotifications.Type.DailyBonus);
				}
			});

			// Builds the section title from the forced bundle versions. For example, {PetShop:3,
			// EasterEvent:5} gives "PetShop:3, EasterEvent:5", and a null or empty map gives "No
			// force versions".
			var cityBundles = The.Config.MutableCityBundleVersions.AsDictionary;
			var versionsString = String.Empty; 

			if (cityBundles != null && cityBundles.Count > 0) {
				versionsString = string.Join(", ", cityBundles.Select((pair) => $"{pair.Key}:{pair.Value.AsInt}").ToArray());
			} else {
				versionsString = "No force versions";
			}

			var reskinableCitySection = menu.Section($"Reskinnable city ({versionsString})");

			// Each id in this fixed list gets a subsection with Activate, Deactivate and Remove
			// bundle items.
			foreach (var id in new [] {"Birthday4","ReskinableCityTest","HarvestFestival", "NewYearParty", "ChineseNY", "PetShop", "StPatricksDay", "EasterEvent", "PetShop2"})
			{
				
				{
					var citySection = CreateMutableCitySection(reskinableCitySection, id);
					// active is computed once, while the menu is built. Both predicates below
					// return this captured value, so at most one of Activate and Deactivate
					// reports true for a city.
					var active = The.Config.MutableEventCityId == id && The.Config.MutableEventCityUnlockRange.IsEffective(TimeServer.GetTime(), The.Progress);

					// Uses the same 24-hour activation and progress wipe as "Start Check", but
					// calls Reopen() instead of rebuilding the map by hand.
					citySection.Item("Activate", () => {
						The.Config.MutableEventCityId = id;
						The.Config.MutableEventCityUnlockRange = new CityUnlockRange
						{
							Begin = TimeServer.GetTime(),
							End = TimeServer.GetTime() + TimeSpan.FromHours(24)
						};
						The.Config.MutableCityBundleVersions = default(MsonParser.MsonObject);

						if (The.Progress.MutableCitiesData.ContainsKey(id)) {
							The.Progress.MutableCitiesData.Remove(id);
						}

						Reopen();
					}, () => !active);

					citySection.Item("Deactivate", () => {
						The.Config.MutableEventCityId = null;
						// A default range together with a null id means no mutable event city is
						// configured.
						The.Config.MutableEventCityUnlockRange = default(CityUnlockRange);
						Reopen();
					}, () => active);
				
					// The predicate checks the bundle's Installed state each time it is called,
					// not once at build time. The action checks it again before deleting.
					citySection.Item("Remove bundle", () => {
						var bundle = DLCBundles.GetMutableCityBundle(id);

						if (bundle.Installed) {
							bundle.Delete();
						}
					}, () => DLCBundles.GetMutableCityBundle(id).Installed);
				}
			}

			var buildingRushSection = menu.Section("Building rush");
			// Clears the marathon range and opens building rush for three days from server time.
			// Both cohort lists are set to null. The item is gated on building rush not being
			// active already.
			buildingRushSection.Item("Enable BR and disable marathon", () => {
				The.Config.MarathonTimeRange = default(CityUnlockRange);
				The.Config.BuildingRushUnlockRange = new UnlockRange
				{
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + TimeSpan.FromDays(3)
				};
				The.Config.BuildingRushEnabledForNonPayersCohorts = null;
				The.Config.BuildingRushEnabledForPayersCohorts = null;
				Reopen();
			}, () => !BuildingRush.IsActive(The.Progress));

			// Clears the unlock range and resets the stored rush state: city, completion time
			// (default DateTime), last level set to 0, and multipliers.
			buildingRushSection.Item("Disable and reset", () 
				=> { 
					The.Config.BuildingRushUnlockRange = default(UnlockRange); 
					The.Progress.BuildingRushState.City = null;
					The.Progress.BuildingRushState.CompletionTime = new DateTime ();
					The.Progress.BuildingRushState.LastLevel = 0;
					The.Progress.BuildingRushState.LevelMultipliers = null;
					Reopen();
				}
			);
			
			var raveDebugSec = menu.Section("RaveDebug");

			// Cycles the server QA → ST → Prod → QA. Any value that is neither QA nor ST is
			// labelled "Prod" and moves to QA. The label is fixed when the menu is built.
			raveDebugSec.Item("set server : " + (currentServer == QAServer? "QA" : currentServer == STServer ? "ST" : "Prod"), () => {
				if (currentServer == QAServer) {
					currentServer = STServer;

				} else if (currentServer == STServer) {
					currentServer = ProdServer;

				} else {
					currentServer = QAServer;
				}
			});

			raveDebugSec.Item("fetch ADK state", () => {
				RaveManager.FetchCurrentState();
            });

			raveDebugSec.Item("fetch access token", () =>
            {
				RaveManager.FetchAccessToken();
			});

			raveDebugSec.Item("fetch ADK", () => {
				RaveManager.FetchADK();
            });

			// Queues one task that loads every id in this list. Its last three ids are the ones
			// the single-profile items below load.
			raveDebugSec.Item("LoadProfiles", () => {
				Root.Tasks.Add(LoadProfilesTask(

new List<string>{
"01053d6ab1e5472cbf59da85406f960f",
"081ab8f1c8964034995fc2137c0c37df",
"16b78da208f04ddb9d7dd7f03d740180",
"238d19ade74a403890b11e0e14a81fe7",
"24ff096b613c46f684521d3615c018e3",
"286e7ca2c223400887dfe34886a4b0c8",
"2c5fd58b770a4497bafe7c5d596ea947",
"3ce78d7c3651409fb64906713c3f20d2",
"489c0833a1ba46de90e7ccb0b60f1778",
"5060ded92a5448eaa0d7c9c055772528",
"51d1708b20d94e598530ee1f8958fc81",
"5aa33a7de4cc4ae4bb2e40ede78075a9",
"5e102d256158467ea467ef66ff4f30d9",
"6d45d5ab46eb4f06810a844ead926937",
"760029b3c8224a66974ed0477c3f3748",
"7b635e061f8f43fc9f56f96aa3bc20f4",
"7ed0e54f936c4ed3b00f79e44290018f",
"826df41fee03440fbd85f1a4c358cae0",
"849abc92d7474e679f2cad5b1e1502d1",
"884e21b79acd487bb1d55078f97c2178",
"8e63ce7caa9b46ffb082ad2b7f999dfd",
"9d763b054e9d48f2839208578a58d872",
"9dc3f1079a4e4a23bcd957f5e3f18b4e",
"a3724b159a4a4076be1a7314fe3ac031",
"a97edda61aa647b5b46786f659cba82e",
"abb8d3fef5c7425384185d85415b77de",
"acbbc1c60b6f40d5876a335df7de2ef7",
"dc98600ff7ac4d8a82d0507465008aba",
"e25388fffcdd481da7935b035526de8b",
"e329d0f8094145ad9a97c2af03b48d16",
"e51d4ea62e2543c1a694ceeff32df380",
"e81cd175b2aa4186acb38840cf24a0b7",
"e85c3c6018af463d9c90fd132bc07764",
"e9cec992914c4638a8bba5e5726d8f0e",
"ec3b9fd835bd4b80b20c16d348aa133e",
"ee00891958a143a59d08c2c8c9f8fd49",
"ef74694726d5477d8fbd212c62a7138c",
"faaa509ede7547eaa43cca8c5f04bd77",
"faf70ab3477e44fdafa75a115c8da933",
"5bce825401af4cb5b8a7e539226210e3",
"ced965c56fc0492e8e93e409c6e6186b",
"71f2a135a22f4194b7902c91c9d7b473"
}), null);

			});

			raveDebugSec.Item("Load Profile 1", () => {
				// Each "Load Profile" item queues a task for one id. The second argument is passed
				// as true for all three.
				Root.Tasks.Add(LoadProfileTask("5bce825401af4cb5b8a7e539226210e3", true), null);
			});

			raveDebugSec.Item("Load Profile 2", () => {
				Root.Tasks.Add(LoadProfileTask("ced965c56fc0492e8e93e409c6e6186b", true), null);
			});

			raveDebugSec.Item("Load Profile 3", () => {
				Root.Tasks.Add(LoadProfileTask("71f2a135a22f4194b7902c91c9d7b473", true), null);
			});

			raveDebugSec.Item("Send AppData", () => {
				Root.Tasks.Add(SendAppDataTask(), null);
			});

			var videoDebug = menu.Section("Video Ads");
			videoDebug.Item("Turn On Debug", () => {
				Application.Instance.DebugInfoMode = DebugInfoMode.VideoAds;
			});
			videoDebug.Item("Validate IronSource", () => {
				VideoAdManager.ValidateIntegration();
			});
			videoDebug.Item("Show Ad", () => {
				VideoAdManager.PlayAd(VideoAdManager.VideoLocation.DefaultRewardedVideo, true);
			});
			// The label is picked from testMode at build time, so it names the opposite of the
			// current mode.
			string testModeTextValue;
			if (VideoAdManager.testMode)
				testModeTextValue = "Turn test mode off";
			else
				testModeTextValue = "Turn test mode on";
			videoDebug.Item(testModeTextValue, () => {
				VideoAdManager.ToggleVideoAdTesting();
			});
			// Setting the count to 0 and the last-seen time to DateTime.MinValue, then saving,
			// clears the daily limit checks on rewarded videos at level start.
			videoDebug.Item("Reset Basic Checks", () => {
				The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = DateTime.MinValue;
				The.ApplicationData.Save();
			});
			var pinSection = menu.Section("Pins");
			pinSection.Item("Log Yaw/Pitch", () => {
				Logger.Write("Yaw: {0}, Pitch: {1}", camera.Yaw, camera.Pitch);
			});
			// Adds one subsection per city in the chain, labelled with its id and pin position.
			foreach (var cityInfo in cityInfoChain) {
				var subSection = pinSection.SubSection(cityInfo.SafeId + " " + cityInfo.GetPinPosition());
				subSection.Item("Run transition", () => {
					// The popup is closed immediately, and the city's bundle, if it has one, is
					// attached before PreTransit and Transit run in that order.
					CloseCityInfoPopup(andNow: true);

					var bundle = cityInfo.City.GetBundle();
					if (bundle != null) {
						bundle.Attach();
					}

					PreTransit(cityInfo);
					 Transit(cityInfo);
				});
				subSection.Item("Show", () => LookAtCity(cityInfo, jump: false, zoteAmount: 0, flickToLookDown: false, immediately: false));
			}

			section.Item("Show main menu", ReopenWithMainMenu);

			// Which item appears depends on whether the gift promo range is in effect at build
			// time.
			if (The.Config.GiftPromoTimeRange.IsEffective(TimeServer.GetTime())) {
				section.Item("Disable Gift Promo", () => {
					// Resets the claim date to the default DateTime and clears the range, then
					// saves.
					The.Progress.GiftClaimLastDate = new DateTime();
					The.Config.GiftPromoTimeRange = default(UnlockRange);
					The.ApplicationData.Save();
				});
			} else {
				section.Item("Enable Gift Promo", () => {

					// Adds one prize of exactly 100 vouchers only when no prizes are configured.
					// Prizes that already exist are kept.
					if (The.Config.GiftPromoPrizes == null || The.Config.GiftPromoPrizes.Count == 0) {
						The.Config.GiftPromoPrizes = new List<ChestBonusConfig>();
						The.Config.GiftPromoPrizes.Add(new ChestBonusConfig {
							MaxAmount = 100,
							MinAmount = 100,
							Type = ChestBonusType.Vouchers
						});
					}
					
					The.Config.GiftPromoTimeRange = new UnlockRange
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromHours(24)
					};
				});
			}

			section.Item("Setup Anniversary Gift", () => {
				The.Config.AnniversaryPromoTimeRange = new UnlockRange {
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + TimeSpan.FromHours(24)
				};
				The.Config.AnniversaryPromoGifts = Toolbox.ParseChestBonusConfigList("Coins(200), Energy(5), Earthquake(5), Lightning (5)");
				// Badge cities are the last three cities from the available-city flow, in reverse
				// order.
				The.Config.AnniversaryPromoBadgeGiftCities = Toolbox.EnumerateAvailableCitiesInFlow().Reverse().Take(3).ToList();
				The.Config.AnniversaryVouchersGiftValue = 4000;

				ShowAnniversaryPromo();
			});

			// Same setup as the item above, except that the only badge city is the player's
			// current city.
			section.Item("Setup Anniversary Gift (+force apply end-content user reward)", () => {
				The.Config.AnniversaryPromoTimeRange = new UnlockRange {
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + TimeSpan.FromHours(24)
				};
				The.Config.AnniversaryPromoGifts = Toolbox.ParseChestBonusConfigList("Coins(200), Energy(5), Earthquake(5), Lightning (5)");
                The.Config.AnniversaryPromoBadgeGiftCities = new List<City> { The.Progress.GetCurrentCity() };
				The.Config.AnniversaryVouchersGiftValue = 4000;

				ShowAnniversaryPromo();
			});
			
			section.Item((CityExtensions.UseNewTokyo ? "Disable" : "Enable") + " new Tokyo", () => {
				CityExtensions.UseNewTokyo = !CityExtensions.UseNewTokyo;
			});
			
			section.Item("Show conflict dialog", () => {
				Root.Tasks.Add(TestConflictDialogTask(), null);
			});
			
			section.Item("Show new conflict dialog", () => {
				Root.Tasks.Add(TestNewConflictDialogTask(), null);
			});

			// Opens the infinite-lives gift for seven days from server time.
			section.Item("Enable inf lives gift", () => {
				var now = TimeServer.GetTime();
				The.Config.InfiniteLivesGiftTimeRange = new UnlockRange {
					Begin = now,
					End = now.AddDays(7)
				};
				Reopen();
			});

			// Does the reverse of the building-rush item above: it clears building rush and opens
			// the marathon for one day.
			section.Item("Enable marathon and disable BR", () => {
				var now = TimeServer.GetTime();
				The.Config.BuildingRushUnlockRange = default(UnlockRange);
				The.Config.MarathonTimeRange = new CityUnlockRange {
					Begin = now,
					End = now.AddDays(1)
				};
				Reopen();
			});

			section.Item("Show Announcement", () => {
				Root.Tasks.Add(ShowPromoAnnouncement(), null);
			});

			// Falls back to "EN" when no current language is set. lang is used both in the label
			// and in the download request below.
			string lang = String.IsNullOrEmpty(AssetsBundle.CurrentLanguage) ? "EN" : AssetsBundle.CurrentLanguage;

			var tools = menu.Section("Tools");
			// The label names the state the toggle will switch to. For example, it shows "OFF"
			// while logging is enabled.
			tools.Item($"Toggle kontagent logging: {(Kontagent.EnableEventLogging ? "OFF" : "ON")}", () => {
				Kontagent.EnableEventLogging = !Kontagent.EnableEventLogging;
			});

			tools.Item("Fill disk space", () => Utility.FillDiskSpace());
			// The filled size is read at build time. The label shows the formatted size only when
			// it is greater than 0.
			var filled = Utility.GetFilledDiskSpace();
			tools.Item(filled > 0 ? $"Free disk space ({filled.FormatBytes()})" : "Free disk space", () => Utility.FreeDiskSpace());
			
			var shareMessageSection = menu.Section("Facebook Share");
			// Lists only event cities that have share assets.
			foreach (var city in Toolbox.GetEnumValues<City>().Where(c => c.IsEventCity() && c.GetEventCityFacebookShareAssets() != null)) {
				shareMessageSection.Item(city.Id(), () => ShowShareMessage(city));
			}
			
			var openCitySection = menu.Section("Open city");
			var openCityAndCompletePreviousSection = menu.Section("Open city and complete previous");
			// Every city except PowerUps and OutbackChallenge gets an item in both sections. Each
			// lambda captures its own cityCopy.
			foreach (var city in from city in Toolbox
						.GetEnumValues<City>() where city != City.PowerUps &&
						city != City.OutbackChallenge select city) {
				var cityCopy = city;
				CreateCityMenuItem(openCitySection, city, () => TryLoadCity(cityCopy));
				CreateCityMenuItem(openCityAndCompletePreviousSection, city, () => LoadCityAndCompleteAllPrevious(cityCopy));
			}

			var promoCheatsSection = menu.Section("Promo cheats");
			promoCheatsSection.Item("Reset seven day promo status", () =>
			{
				The.Progress.IsSevenDayPromoClaimed = false;
				The.ApplicationData.Save();
				// The session flag is cleared along with the saved claim, so the reward can be
				// shown again in this session.
				VacationTicketReward.IsShownInThisSession = false;
			});

			promoCheatsSection.Item("Drop VIP status", () =>
			{
				The.Progress.HonoraryCitizen = false;
				The.ApplicationData.Save();
			});

			promoCheatsSection.Item("Show VIP reward dialog", () =>
			{
				new HonoraryCitizenReward();
			});

			// Order matters: the new progress is initialized, then upgraded against the current
			// owner, and only then is the map reopened.
			section.Item("Reset progress", () => {
				The.ApplicationData.Progress = new GameProgress();
				The.ApplicationData.Progress.Init();
				The.ApplicationData.Progress.Upgrade(The.ApplicationData.ProgressOwner);
				Reopen();
			});

			section.Item("Reset tutorials", () => {
				The.Progress.ShownTutorials.Clear();
				Reopen();
			});

			// When events are turned off, all daily events are removed from progress.
			// UseLocalConfigsOnly is then set to the new EventsEnabled value, and city configs are
			// invalidated before the config reloads.
			section.Item(Toolbox.EventsEnabled ? "Disable events" : "Enable events", () => {
				Toolbox.EventsEnabled = !Toolbox.EventsEnabled;
				if (!Toolbox.EventsEnabled) {
					The.Progress.RemoveAllDailyEvents();
				}
				CfgManager.UseLocalConfigsOnly = Toolbox.EventsEnabled;
				CityConfigs.Invalidate();
				The.Config.Reload(false, true);
			});

			section.Item($"Load external dictionary ({lang})", () => {
				var url = "https://f2p-qa.example/php301/get.php?p=GummyDrop&l=" + lang;
				var dialog = new DownloadingDialog(url);
				dialog.Finished += (error) => {
					if (error != null) {
						new AlertDialog(error.Message);
					} else {
						var stream = dialog.Results[0];
						int numChanged;
						// Rewinds the downloaded stream so ApplyDictionary reads it from the
						// start.
						stream.Seek(0, SeekOrigin.Begin);
						The.Application.ApplyDictionary(stream, out numChanged);

						// Listeners are told about the language change before the alert with the
						// entry count and change count is shown. Reopen() runs on both success and
						// error.
						SelectLang.OnLanguageChanged.SafeInvoke();
						new AlertDialog(
							$"Loaded {Lime.Localization.Dictionary.Count} entries" +
							$"\n\n{numChanged} changes");
					}
					Reopen();
				};
			});

			section.Item((The.Application.InfiniteLotteryTicketsCheat ? "Disable" : "Enable") + " Infinite Lottery", () => {
				The.Application.InfiniteLotteryTicketsCheat = !The.Application.InfiniteLotteryTicketsCheat;
			});

			section.Item("Clear DLC cache", () => {
				DLCBundles.ClearCache();
				Reopen();
			});

			section.Item("Delete downloaded configs", () => {
				CfgManager.DeleteDownloadedConfigs();
				Reopen();
			});

			// A range from DateTime.MinValue to DateTime.MaxValue, shared by the three skin
			// toggles, that turns a skin on with no end.
			var permanentUnlock = new UnlockRange {
				Begin = DateTime.MinValue,
				End = DateTime.MaxValue
			};

			section.Item((Toolbox.ChristmasSkin() ? "Disable" : "Enable") + " Christmas features", () => {
				// If the skin is active, its range is set to default; otherwise it is set to
				// permanentUnlock. The skin is reapplied right away. The predicate depends on the
				// skins bundle being installed.
				The.Config.ChristmasSkinUnlock = Toolbox.ChristmasSkin() ? default(UnlockRange) : permanentUnlock;
				ApplyCristmasSkin();
			},
			() => DLCBundles.Skins.Installed);

			section.Item((Toolbox.HalloweenSkin() ? "Disable" : "Enable") + " Halloween features", () => {
				The.Config.HalloweenSkinUnlock = Toolbox.HalloweenSkin() ? default(UnlockRange) : permanentUnlock;
				ApplyHalloweenSkin();
			},
			() => DLCBundles.Skins.Installed);

			section.Item((Toolbox.BirthdaySkin() ? "Disable" : "Enable") + " Birthday features", () => {
				The.Config.BirthdaySkinUnlock = Toolbox.BirthdaySkin() ? default(UnlockRange) : permanentUnlock;
				ApplyBirthdaySkin();
			},
			() => DLCBundles.Skins.Installed);

			section.Item("Enable Las Vegas", () => {
				// Only sets the flag. No item in this menu clears it.
				The.Application.CommandLineFlags.Set("--EnableLasVegas");
				Reopen();
			});

			// The label names the source it will switch to. The "Dictionary" localization is
			// reloaded right after the flip.
			section.Item((DictionaryManager.UseBakedDictionaries ? "Use server dictionaries" : "Use baked dictionaries"), () => {
				DictionaryManager.UseBakedDictionaries = !DictionaryManager.UseBakedDictionaries;
				The.Application.ReloadLocalizationDictionary("Dictionary");
				Reopen();
			});

			section.Item(DLCBundle.UseLocalServer ? "Use default bundle server" : "Use local bundle server (192.168.0.64)", () => {
				// Before switching servers, stops downloads of bundles that are not installed and
				// are downloading in the foreground or background, so none of them continue from
				// the previous server.
				foreach (var city in cityInfoChain) {
					var bundle = city.GetBundle();
					if (bundle != null && !bundle.Installed) {
						if (bundle.BackgroundDownload || bundle.Downloading) {
							bundle.StopDownload();
						}
					}
				}
				DLCBundle.UseLocalServer ^= true;
			});

			section.Item(CfgManager.UseLocalConfigServer ? "Use default config server" : "Use local config server (192.168.0.64)", () => {
				CfgManager.UseLocalConfigServer ^= true;
			});

			section.Item(The.Progress.KnownTimeShifter ? "Disable KnownTimeShifter" : "Enable KnownTimeShifter", () => {
				The.Progress.KnownTimeShifter = !The.Progress.KnownTimeShifter;
			});

			section.Item("Levels Sandbox", () => {
				var sandbox = LevelsSandbox.Open();
				// While the sandbox is open, the map frame is hidden. When the sandbox closes, the
				// frame is shown again and the "Theme" music restarts. This wiring only happens
				// when a sandbox is returned and the root is a DialogFrame.
				if (sandbox != null && Root is DialogFrame) {
					(Root as DialogFrame).Hidden = true;
					sandbox.Closed += () => {
						(Root as DialogFrame).Hidden = false;
						The.SoundManager.PlayMusic("Theme", true);
					
					};
				}
			});

			section.Item("Unlock all towns (temporarily)", UnlockAllCities);
			section.Item("Get new Daily Event", () => {
				// Clears the daily event of each available city in the chain so RefreshDailyEvents
				// assigns new ones.
				foreach (var city in EnumerateAvailableCitiesFromChain()) {
					The.Progress.GetCityData(city).DailyEvent = null;
				}
				The.Progress.RefreshDailyEvents();
			});
			section.Item("Get 5000 vouchers", () => {
				The.Progress.Vouchers += 5000;
				The.ApplicationData.Save();
				// Saves first, then refreshes the voucher counter so it shows the new total.
				RefreshVoucherCounter(true);
			});

			section.Item("Load all bundles", LoadAllBundles);

			// These config values are ints used as flags. Any non-zero value counts as enabled and
			// is set to 0, and 0 is set to 1.
			section.Item(The.Config.AvatarsOnGlobalMapEnabled != 0 ? "Disable avatars" : "Enable avatars", () => {
				The.Config.AvatarsOnGlobalMapEnabled = The.Config.AvatarsOnGlobalMapEnabled != 0 ? 0 : 1;
				Reopen();
			});
			section.Item(The.Config.InviteFriendsEnabled != 0 ? "Disable 'Invite Friends' CTA" : "Enable 'Invite Friends' CTA", () => {
				The.Config.InviteFriendsEnabled = The.Config.InviteFriendsEnabled != 0 ? 0 : 1;
				Reopen();
			});
			section.Item(The.Config.ConnectWithFriendsEnabled != 0 ? "Disable 'Connect with friends' CTA" : "Enable 'Connect with friends' CTA", () => {
				The.Config.ConnectWithFriendsEnabled = The.Config.ConnectWithFriendsEnabled != 0 ? 0 : 1;
				Reopen();
			});

			section.Item("Show AppData path", () => {
				new AlertDialog(ApplicationData.GetDataFilePath());
			});

			section.Item("Spam notifications", SpamNotifications);

			// Adds social users with ids "0" through "19". Each has a fresh GameProgress and the
			// current server time as its timestamp.
			section.Item("Add 20 friends", () => {
				for (int i = 0; i < 20; i++) {
					GameProgress progress = new GameProgress();
					SocialUser user = new SocialUser();
					user.Id = i.ToString();
					user.Name = "User " + i.ToString();
					user.GameProgress = progress;
					user.GameProgressTimestamp = TimeServer.GetTime();
					The.SocialDatabase.Users.Add(user);
				}
			});

			var onCitySection = menu.Section("Activate event city");
			var onCitySectionSingle = menu.Section("Activate single event city");
			// Each available event city gets an item in both sections. The second one passes
			// buildSingle: true.
			foreach (var city in Toolbox.GetEnumValues<City>().Where(c => c.IsAvailable() && c.IsEventCity())) {
				var cityCopy = city;
				onCitySection.Item(city.Id(), () => ActivateEventCityCheat(cityCopy));
				onCitySectionSingle.Item(city.Id(), () => ActivateEventCityCheat(cityCopy, buildSingle: true));
			}

			Toolbox.AddDebugInfoMenu(menu, null);

			var eventCitiesSection = menu.Section("Event Cities Progress Menu");
			// Builds all KBs for each available event city.
			eventCitiesSection.Item("100% Complete All", () => {
				foreach (var city in Toolbox.GetEnumValues<City>().Where(c => c.IsAvailable() && c.IsEventCity())) {
					CheatEventCityBuildAllKBs(city);
				}
			});
			// The per-city subsections cover the same set of cities as "100% Complete All".
			foreach (var eventCity in Toolbox.GetEnumValues<City>().Where(c => c.IsAvailable() && c.IsEventCity())) {
				var subSection = eventCitiesSection.SubSection(eventCity.Id());
				subSection.Item("Build all KBs", () => CheatEventCityBuildAllKBs(eventCity));
				subSection.Item("Advance 1 tier for all levels", () => CheatEventCityAdvanceOneTier(eventCity));
				subSection.Item("100% Complete", () => CheatEventCityComplete(eventCity));
				subSection.Item("Reset progress", () => eventCity.ResetCurrentProgress(The.Progress));
			}

			// Both callbacks passed here do nothing.
			NeedDownloadLanguagePackAtStartUp.AddOpenCheats(menu.Section("Open download startup language pack dialog"),
				() => {}, () => {});
			
			BFGServiceManager.AddBFGGiftingDebugMenu(menu);
			// Shown only after every section, including those added by other parts of the game,
			// has been filled.
			menu.Show();
		}
	}
}
