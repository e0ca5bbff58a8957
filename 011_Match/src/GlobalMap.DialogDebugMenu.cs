/*
 * Builds the global map's debug menu. FillDebugMenuItems adds named sections to the supplied Menu
 * and registers one callback per item, so nothing changes until a tester taps an item. Most
 * callbacks write directly into The.Config, The.Progress or The.ApplicationData, then call Reopen
 * or RequestReinitialization so the map is rebuilt with the new values. Toggle labels read their
 * state once, while the menu is built, so a label shows the state at that moment. Base-class items
 * are inserted partway through: after the event-city activation sections and before the event-city
 * progress sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CyvaRio;
using Foundation;
using Lime;
using Match.Events;
using Match.Tutorial;
using RainbowDash;
using TravelMatch;
using TravelMatch.Types;

namespace Match
{

	public partial class GlobalMap : AsyncDialog, IMapInternals
	{
		/// <summary>
		/// Sections and items appear in the order they are added here, so moving a call changes the
		/// menu layout. The lambdas capture this map instance, so each one acts on the map that
		/// built the menu.
		/// </summary>
		public override void FillDebugMenuItems (Menu menu)
		{
			// Main cheats
			var section = menu.Section ("Main");
			var currentCity = GetSelectedCity();

			// Economy cheats need a real city, so this section is added only when the current
			// selection is an ActualCityInfo.
			if (currentCity != null && currentCity is ActualCityInfo) {
				EconomyTracker.AddCheatSection(menu, currentCity.City);
			}

			var idfaMenuSection = menu.Section("IDFA");
			// At most one flag passed to ShowIDFA is true, and its position matches the item
			// label; Default passes all three as false.
			idfaMenuSection.Item("Default", () =>
			{
				IDFAPopup.ShowIDFA(false,false,false);
			});
			idfaMenuSection.Item("JP", () =>
			{
				IDFAPopup.ShowIDFA(true, false, false);
			});
			idfaMenuSection.Item("KR", () =>
			{
				IDFAPopup.ShowIDFA(false, true, false);
			});
			idfaMenuSection.Item("CN", () =>
			{
				IDFAPopup.ShowIDFA(false, false, true);
			});

			var issuesSection = menu.Section("Issues");

			// The config write is scheduled through Task.Delay(5, ...) on the world task list
			// instead of running inside the menu callback. RequestReinitialization then rebuilds
			// the map so the new mutable event city id takes effect.
			issuesSection.Item("Change MutableCity to NatureHike", () => The.World.Tasks.Add(Task.Delay(5, () =>
			{
				The.Config.MutableEventCityId = "NatureHike";
				RequestReinitialization();
			})));

			issuesSection.Item("Change MutableCity to NatureHike2", () => The.World.Tasks.Add(Task.Delay(5, () =>
			{
				The.Config.MutableEventCityId = "NatureHike2";
				RequestReinitialization();
			})));

			issuesSection.Item("WSAG-11824", () => {
				RaveSocial.AuthenticationManager.GetConnectPlugin("Facebook").LogOut();
			});

			var mutableCityCrashSection = issuesSection.SubSection("WSAG-11256: CRASH: mutable city");
			mutableCityCrashSection.Item("Enable fix", () => { mutableCityCrashFixDisabled = false; });
			mutableCityCrashSection.Item("Disable fix", () => { mutableCityCrashFixDisabled = true; });
			// This sets the mutable event city to PetShop2, unlocked from the current server time
			// for one day, and clears its stored reskin data. It then builds a replacement
			// GlobalMap and puts its root where this map's root was.
			mutableCityCrashSection.Item("Start Check", () => {
				// Set mutable city.
				string id = "PetShop2";
				The.Config.MutableEventCityId = id;
				The.Config.MutableEventCityUnlockRange = new CityUnlockRange()
				{
					Begin = TimeServer.GetTime(),
					End = TimeServer.GetTime() + TimeSpan.FromDays(1d)
				};
				The.Progress.ReskinnableCitiesData.Remove(id);
				 //Recreate global map for new city.
				Node parent = Root.Parent;
				// The sibling index is read while this root is still attached, so the new root can
				// be inserted at the same position under the same parent.
				int parentIndex = parent.Nodes.IndexOf(Root);
				var globalMap = GlobalMap.Create(
					loaded: (gm) =>
					{
						// The loaded callback copies UI state from this map into the new one: side
						// panel state, side panel page, selected city and both list scroll
						// positions.
						gm.SidePanelOpened = SidePanelOpened;
						gm.SelectSidePanelPage(activeSidePanelPage);

						var selectedCiryInfo = GetSelectedCity();
						// If the new map's chain does not contain the old selection, the new map's
						// current city is selected instead.
						if (!gm.cityInfoChain.Contains(selectedCiryInfo))
						{
							selectedCiryInfo = gm.GetCurrentCityInfo();
						}
						gm.SelectCity(selectedCiryInfo, true, false, true, true);

						gm.cityListView.ScrollPosition = cityListView.ScrollPosition;
						gm.boatListView.ScrollPosition = boatListView.ScrollPosition;

						// This map is closed only after all of its state has been copied.
						Close();

						gm.allowToShowDialogs = true;

						// The new root is inserted at the saved index under the old parent and
						// given one Update step before play starts.
						parent.Nodes.Insert(parentIndex, gm.Root);
						gm.Root.Update(0.48f);

						// Immediately metamorph into a new map.
						gm.PlayCity(gm.GetCityInfo(City.Sydney), false, false, false);
						Toolbox.UpdateOneFrame(The.World);
						Toolbox.UpdateOneFrame(The.World);
						Toolbox.UpdateOneFrame(The.World);
						Toolbox.UpdateOneFrame(The.World);
						gm.RequestReinitialization();
					});
				// The new root is unlinked once the loaded map reports that it has shown. This
				// handler is attached before StartLoading is called.
				globalMap.OnAfterMapShow += () => { globalMap.Root.Unlink(); };
				globalMap.StartLoading();
			});

			// The label reads the flag when the menu is built. A tap flips
			// CityListWithImagesEnabled to 1 if it is 0, and otherwise to 0. For example, a value
			// of 2 shows "Enabled", and a tap sets it to 0. Reopen then rebuilds the map with the
			// new list.
			section.Item(
				string.Format("NewCityList: {0}", The.Config.CityListWithImagesEnabled != 0 ? "Enabled" : "Disabled"),
				() => {
					The.Config.CityListWithImagesEnabled = The.Config.CityListWithImagesEnabled == 0 ? 1 : 0;
					Reopen();
				});

			section.Item("StartCruiseShipLevels", StartCruiseShipLevels);

			section.Item(
				"Test notifications queue",
				() => {
					// Schedules notifications, activates the window and follows the same
					// notification id, one hundred times in a row, to stress the local
					// notification queue.
					for (int i = 0; i < 100; i++)
					{
						LocalNotifications.Schedule(false, false, false, true);
						LocalNotifications.OnWindowActivated();
						LocalNotifications.FollowNotification(10856);
					}
				});

			// The popup's show task runs on this map's root task list.
			section.Item("Show gameroom deprecation alert", () => Root.Tasks.Add(new GameroomDeprecationPopup().ShowTask()));

			// The JSON maps a City enum name to a list of reskin names. The lookups below index it
			// directly, so the file must contain both the MutableCity and the WeekendGetawayCity
			// keys, or building the menu throws KeyNotFoundException.
			var reskinnableCitiesNames = The.Persistence.ReadFromCurrentBundle<Dictionary<string, List<string>>>("Testing/ReskinnableCityNames.json");

			var cities = menu.Section("mutable city");

			foreach (var name in reskinnableCitiesNames[City.MutableCity.ToString()])
			{
				CreateReskinnableCityCheats(cities, name, City.MutableCity);
			}

			var puzzleEvent = menu.Section("puzzle event");
			// CheckBox takes a getter for the ticked state and an action that inverts the config
			// flag.
			puzzleEvent.CheckBox("Use new puzzle collections", () => The.Config.UseNewPuzzleCollections,
				() => The.Config.UseNewPuzzleCollections = !The.Config.UseNewPuzzleCollections);
			puzzleEvent.CheckBox("Puzzle Event Show All Rewards", () => The.Config.PuzzleEventShowAllRewards, 
				() => The.Config.PuzzleEventShowAllRewards = !The.Config.PuzzleEventShowAllRewards);
			// Every City value flagged as a puzzle event city gets a cheat group named by its Id.
			foreach (var puzzleCity in Toolbox.GetEnumValues<City>().Where(c => c.IsPuzzleEventCity())) 
			{
				CreateReskinnableCityCheats(puzzleEvent, puzzleCity.Id(), puzzleCity);
			}

			var puzzleEventTutorials = puzzleEvent.SubSection("Puzzle event tutorials");
			var tutorials = new List<TutorialType>
				{
					TutorialType.PuzzleEventCompletedGlobeTutorial,
					TutorialType.PuzzleEventBookmarkTutorial,
					TutorialType.PuzzleOfferFirstPurchaseTutorial,
					TutorialType.PuzzleCollectionsCollectionTutorial,
					TutorialType.PuzzlePurchaseFromPassportTutorial,
					TutorialType.PuzzleEventFirstCompleteTutorial
				};
			foreach (var tutorial in tutorials)
			{
				// Removing the tutorial's int value from ShownTutorials marks it as not yet shown.
				puzzleEventTutorials.Item(tutorial.ToString(), () => The.Progress.ShownTutorials.Remove((int)tutorial));
			}
			puzzleEventTutorials.Item("Reset Puzzle tutorials", () =>
			{
				// Resets all six tutorials at once, using the same list the single items were
				// built from.
				tutorials.ForEach(tutorial => The.Progress.ShownTutorials.Remove((int)tutorial));
			});

			var weekendGetaway = menu.Section("Weekend getaway city");

			foreach (var name in reskinnableCitiesNames[City.WeekendGetawayCity.ToString()])
			{
				CreateReskinnableCityCheats(weekendGetaway, name, City.WeekendGetawayCity);
			}
			weekendGetaway.Item("Set level pack", () =>
			{
				// When the dialog closes, the entered text is parsed with int.Parse and stored as
				// WeekendGetawayLevelPack.
				var dlg = new TextInputDialog("Set level pack:", new Regex("[^-]?\\d+"), "");
				dlg.Closed += (pack) => { The.Config.WeekendGetawayLevelPack = int.Parse(pack); };
			});

			var pins = menu.Section("Pins");
			// Logs the current camera yaw and pitch, and on the next item the globe scale.
			pins.Item("Log Yaw/Pitch", () => { Logger.Debug("Yaw: {0}, Pitch: {1}".Format(camera.Yaw, camera.Pitch)); });
			pins.Item("Log Scale", () => { Logger.Debug("Scale: {0}".Format(The.Progress.GlobeScale)); });
			foreach (var cityInfo in cityInfoChain)
			{
				// Dummy entries always get a pin subsection. A real city is skipped when
				// NotUsingPin is true for it.
				if (!(cityInfo is DummyCityInfo) && cityInfo.City.NotUsingPin())
				{
					continue;
				}

				// The subsection title joins the city's SafeId with the camera rotation that
				// points at its pin.
				var pinSection = pins.SubSection(cityInfo.SafeId + " " + GetCameraRotationToPin(cityInfo));
				pinSection.Item("Run transition", () =>
				{
					// The transition first closes the info popup and attaches the city's bundle if
					// it has one. It then runs PreTransit before Transit for that city.
					CloseCityInfoPopup(true);

					var cb = cityInfo.City.GetBundle ();
					if (cb != null)
						cb.Attach ();

					PreTransit(cityInfo);
					Transit(cityInfo);
				});
				// Turns the camera to the city without transitioning into it.
				pinSection.Item("Show", () => LookAtCity(cityInfo));
			}

			// Both items reopen the map, one with the main menu and one with the first-time flow.
			section.Item("Show main menu", () => {ReopenWithMainMenu();});
			section.Item("Show FTUE", () => { ReopenWithFirstTime();});

			// Only one gift promo item is offered. The choice depends on whether the promo range
			// covers the server time at the moment the menu is built.
			if (The.Config.GiftPromoTimeRange.IsEffective(TimeServer.GetTime()))
			{
				section.Item("Disable Gift Promo",
				         () => {
					// Disabling resets the last claim date and the promo range to their defaults,
					// then saves.
					The.Progress.GiftClaimLastDate = default(DateTime);
					The.Config.GiftPromoTimeRange = default(UnlockRange);
					The.ApplicationData.Save();
				});
			}
			else
			{
				section.Item("Enable Gift Promo",
				         () => {
					// A single 100-voucher prize is supplied only when no prizes are configured.
					// The promo then opens for one day from now; this branch does not call Save.
					if ((The.Config.GiftPromoPrizes == null) || (The.Config.GiftPromoPrizes.Count == 0))
					{
						The.Config.GiftPromoPrizes = new List<ChestBonusConfig> ();
						The.Config.GiftPromoPrizes.Add (new ChestBonusConfig () {MaxAmount = 100, MinAmount = 100, Type = ChestBonusType.Vouchers});
					}
					The.Config.GiftPromoTimeRange = new UnlockRange()
					{
						Begin = TimeServer.GetTime(),
						End = TimeServer.GetTime() + TimeSpan.FromDays(1d)
					};
				});
			}

			section.Item("Setup Anniversary Gift", () => {
				The.Config.AnniversaryPromoTimeRange = new UnlockRange() {
					Begin = TimeServer.GetTime (),
					End = TimeServer.GetTime () + TimeSpan.FromDays (1d)
				};
				// Both anniversary items set a one-day range, the same four gifts and a voucher
				// value of 4000. This item picks the last three cities from
				// EnumerateAvailableCitiesInFlow (reversed, then the first three); the next item
				// uses only the current city.
				The.Config.AnniversaryPromoGifts = Toolbox.ParseChestBonusConfigList ("Coins(200), Energy(5), Earthquake(5), Lightning (5)");
				The.Config.AnniversaryPromoBadgeGiftCities = Toolbox.EnumerateAvailableCitiesInFlow()
					.Reverse ().Take (3).ToList ();
				The.Config.AnniversaryVouchersGiftValue = 4000;
			});

			section.Item("Setup Anniversary Gift (+force apply end-content user reward)", () => {
				The.Config.AnniversaryPromoTimeRange = new UnlockRange() {
					Begin = TimeServer.GetTime (),
					End = TimeServer.GetTime () + TimeSpan.FromDays (1d)
				};
				The.Config.AnniversaryPromoGifts = Toolbox.ParseChestBonusConfigList (
					"Coins(200), Energy(5), Earthquake(5), Lightning (5)");
				The.Config.AnniversaryPromoBadgeGiftCities = new List<City> {
					The.Progress.GetCurrentCity()
				};
				The.Config.AnniversaryVouchersGiftValue = 4000;
			});

			section.Item("Show conflict dialog", () =>
			{
				// The conflict dialog test runs as a task on this map's root.
				Root.Tasks.Add(TestConflictDialogTask());
			});

			section.Item("Enable inf lives gift", () =>
			{
				DateTime now = TimeServer.GetTime();
				// The infinite-lives gift window opens now and closes seven days later, then the
				// map reopens to show it.
				The.Config.InfiniteLivesGiftTimeRange = new UnlockRange { Begin = now, End = now.AddDays(7) };
				Reopen();
			});

			section.Item("Enable marathon and disable BR and TimeTrial", () =>
			{
				DateTime now = TimeServer.GetTime();
				// Time trial progress is replaced with a fresh object and the building rush range
				// is cleared. A one-day marathon window is then opened and the map reopens.
				The.EventManager.TimeTrialEvent.Progress = new TimeTrialEventProgress();
				The.Config.BuildingRushUnlockRange = default(UnlockRange);
				The.Config.MarathonTimeRange = new UnlockRange { Begin = now, End = now.AddDays(1) };
				Reopen();
			});

			var tools = menu.Section("Tools");
			tools.Item("Fill disk space", () =>
			{
				Utility.FillDiskSpace();
			});
			// Queried once, when the menu is built. If some space has been filled, the label shows
			// its size formatted by FormatBytes; otherwise it shows the plain text.
			var filledSpace = Utility.GetFilledDiskSpace();
			tools.Item(filledSpace > 0 ? $"Free disk space ({Toolbox.FormatBytes(filledSpace)})" : "Free disk space", () =>
			{
				Utility.FreeDiskSpace();
			});

			section.Item("Ask permission for notifications", () =>
			{
				// The AskedForPushNotifications flag makes this request happen only once. When
				// Toolbox.CheckiOSVersion(8, 0) passes, remote notification registration is also
				// requested through UIKit. The flag is then set and saved.
				if (!The.ApplicationData.AskedForPushNotifications)
				{
					CyvaRio.bfgPushNotificationManager.RegisterForPushNotifications();
					if (Toolbox.CheckiOSVersion(8, 0))
					{
						UIKit.UIApplication.SharedApplication.RegisterForRemoteNotifications();
					}
					The.ApplicationData.AskedForPushNotifications = true;
					The.ApplicationData.Save();
				}
			});

			section.Item("Register for Push", () => {
				// Unlike the item above, this registers every time and neither checks nor sets the
				// asked flag.
				CyvaRio.bfgPushNotificationManager.RegisterForPushNotifications();
			});

			section.Item("Print current Rave status", () => {
				// The guest check runs only inside the logged-in branch, and provider readiness is
				// logged only for logged-in users.
				if (CyvaRio.RaveSocial.IsLoggedIn)
				{
					if (CyvaRio.RaveSocial.IsLoggedInAsGuest)
					{
						Logger.Write("Rave login status: Logged In as Guest");
					}
					else
					{
						Logger.Write("Rave login status: Logged In");
					}
					Logger.Write("Facebook ready: {0}", CyvaRio.RaveSocial.IsProviderReady("Facebook"));
					Logger.Write("Twitter ready: {0}", CyvaRio.RaveSocial.IsProviderReady("Twitter"));
					Logger.Write("Google Plus ready: {0}", CyvaRio.RaveSocial.IsProviderReady("Gplus"));
				}
				else
				{
					Logger.Write("Rave login status: Logged Out");
				}
			});

			section.Item("Update current Rave user", () => {
				Logger.Write("Updating Rave user...");
				// The completion callback receives an NSError; a null error means the update
				// succeeded.
				CyvaRio.RaveSocial.UsersManager.UpdateCurrent(new CyvaRio.RaveCompletionCallback(delegate(Foundation.NSError error) {
					if (error != null)
					{
						Logger.Write("Error updating Rave user: {0}", error.ToString());
					}
					else
					{
						Logger.Write("Rave user updated.");
					}
				}));
			});

			// Shared printer for the three contact lists. It logs the count, then for each contact
			// whether it is a RaveContact and its text, followed by a separator line.
			var PrintContacts = new Action<string, NSOrderedSet>((title, contacts) => {
				Logger.Write("{0}: {1}", title, contacts.Count);
				foreach (NSObject contact in contacts) {
					Logger.Write("    is RaveContact: {0}", contact is CyvaRio.RaveContact);
					Logger.Write("    {0}", contact.ToString());
					Logger.Write("---");
				}
			});

			var printRaveContacts = menu.Section("Print Rave contacts");
			printRaveContacts.Item("All", () => PrintContacts("Listing all Rave contacts", CyvaRio.RaveSocial.ContactsManager.All));
			printRaveContacts.Item("This App", () => PrintContacts("Listing Rave contacts for this app", CyvaRio.RaveSocial.ContactsManager.AllUsingThisApplication));
			printRaveContacts.Item("Facebook", () => PrintContacts("Listing Facebook contacts", CyvaRio.RaveSocial.ContactsManager.Facebook));

			// One callback instance is shared by all three contact update items. It logs either
			// the error or the success.
			var contactsUpdatedHandler = new CyvaRio.RaveCompletionCallback(delegate(NSError error) {
				if (error != null)
				{
					Logger.Write("Error updating contacts: {0}", error.ToString());
				}
				else
				{
					Logger.Write("Contacts updated.");
				}
			});

			var updateRaveContacts = menu.Section("Update Rave contacts");
			updateRaveContacts.Item("All", () => {
				Logger.Write("Updating all Rave contacts");
				CyvaRio.RaveSocial.ContactsManager.UpdateAll(contactsUpdatedHandler);
			});
			updateRaveContacts.Item("This App", () => {
				Logger.Write("Updating Rave contacts for this app");
				CyvaRio.RaveSocial.ContactsManager.UpdateAllUsingThisApplication(contactsUpdatedHandler);
			});
			updateRaveContacts.Item("Facebook", () => {
				Logger.Write("Updating Facebook contacts");
				CyvaRio.RaveSocial.ContactsManager.UpdateFacebook(contactsUpdatedHandler);
			});

			var fbShare = menu.Section("Facebook Share");
			// Only event cities that have Facebook share assets get a share item.
			foreach( var city in Toolbox.GetEnumValues<City>().Where( c => c.IsEventCity() && c.GetEventCityFacebookShareAssets() != null) )
			{
				fbShare.Item(city.Id(), () => {
					ShowShareMessageCheat(city, null);
				});
			}

			var openCitySection = menu.Section("Open city");
			var loadCityAndCompletePrevious = menu.Section("Open city and complete previous");
			foreach (City city in Toolbox.GetEnumValues<City>())
			{
				// A city is listed if it is in flow or an event, is not a puzzle event city, and
				// either has its resources available or is not reskinnable. For example, a
				// reskinnable city without resources is skipped.
				if (city.IsInFlowOrEvent() && (city.IsResourcesAvailable() || !city.IsReskinnableCity()) && !city.IsPuzzleEventCity())
				{
					City cityCopy = city;
					// The first item only tries to load the city; the second also completes every
					// earlier city first.
					CreateCityMenuItem(openCitySection, city, () => TryLoadCity(cityCopy));
					CreateCityMenuItem(loadCityAndCompletePrevious, city, () => LoadCityAndCompleteAllPrevious(city));
				}
			}

			var promos = menu.Section("Promo cheats");
			promos.Item("Reset seven day promo status", () => {
				The.Progress.IsSevenDayPromoClaimed = false;
				The.ApplicationData.Save();
			});
			promos.Item("Drop VIP status", () => {
				The.Progress.HonoraryCitizen = false;
				The.ApplicationData.Save();
			});
			promos.Item("Show VIP reward dialog", () => {
				new HonoraryCitizenReward();
			});

			section.Item ("Reset progress", () => { ResetProgressCheat(); Reopen(); });
			section.Item ("Reset tutorials", () => { The.Progress.ShownTutorials.Clear (); Reopen(); });
			section.Item ("Reset progress tutorials and skip most annoying", () => { ResetProgressCheat(); The.Progress.ShownTutorials.Clear (); Toolbox.SkipMostAnnoyingTutorials(); Reopen(); });
			// This toggle does not reopen the map, so its label changes only the next time the
			// menu is built.
			section.Item (The.Application.InfiniteLotteryTicketsCheat ? "Disable Infinite Lottery" : "Enable Infinite Lottery",
						  () => The.Application.InfiniteLotteryTicketsCheat = !The.Application.InfiniteLotteryTicketsCheat);
			section.Item ("Clear DLC cache", () => { DLCBundles.ClearCache(); Reopen(); });
			section.Item ("Delete downloaded configs", () => { CfgManager.DeleteDownloadedConfigs(); Reopen(); });
			section.Item (DLCBundle.UseLocalServer ? "Use default bundle server" : "Use local bundle server (qa-server.example)", () => {
				// Before switching bundle servers, every bundle in the chain that is not installed
				// and is downloading, in the background or the foreground, has its download
				// stopped.
				foreach(var cityInfo in this.cityInfoChain)
				{
					var bundle = cityInfo.GetBundle();
					if(bundle != null && !bundle.Installed)
					{
						if(bundle.BackgroundDownload || bundle.Downloading)
						{
							bundle.StopDownload();
						}
					}
				}

				DLCBundle.UseLocalServer = !DLCBundle.UseLocalServer;
			});
			// Flips between the default and local config servers; it does not reopen the map.
			section.Item (CfgManager.UseLocalConfigServer? "Use default config server" : "Use local config server (qa-server.example)", () => {
				CfgManager.UseLocalConfigServer = !CfgManager.UseLocalConfigServer;
			});
			section.Item (The.Progress.KnownTimeShifter ? "Disable KnownTimeShifter" : "Enable KnownTimeShifter",
				() => The.Progress.KnownTimeShifter = !The.Progress.KnownTimeShifter);
			section.Item ("Levels Sandbox", () => {
				// Open may return null. The dialog is hidden only when a sandbox opens, and
				// closing the sandbox shows the dialog again and restarts the Theme music.
				var sandbox = LevelsSandbox.Open();
				if (sandbox != null)
				{
					DialogComponent.Hidden = true;
					sandbox.Closed += () => {
						DialogComponent.Hidden = false;
						The.SoundManager.PlayMusic("Theme", true, 1f, 0.5f);
					};
				}
			});
			section.Item ("Unlock all towns (temporarily)", UnlockAllCities);
			section.Item ("Get new Daily Event", () => {
				// The daily event of each available city in the chain is set to null before
				// RefreshDailyEvents is called.
				foreach (var city in this.EnumerateAvailableCitiesFromChain())
					The.Progress.GetCityData(city).DailyEvent = null;
				The.Progress.RefreshDailyEvents();
			});
			section.Item ("Get 5000 vouchers", () => {
				// Adds 5000 to the current balance, saves, then forces the voucher counter to
				// refresh. The next item does the same but sets the balance to zero.
				The.Progress.Vouchers += 5000;
				The.ApplicationData.Save ();
				RefreshVoucherCounter (true);
			});
			section.Item ("Remove vouchers", () => {
				The.Progress.Vouchers = 0;
				The.ApplicationData.Save ();
				RefreshVoucherCounter (true);
			});
			section.Item ("Load all bundles", LoadAllBundles);
			section.Item (The.Config.AvatarsOnGlobalMapEnabled != 0 ? "Disable avatars" : "Enable avatars", () =>
			{
				// Same toggle pattern as the city list flag: 0 becomes 1, any other value becomes
				// 0, and the map reopens.
				The.Config.AvatarsOnGlobalMapEnabled = The.Config.AvatarsOnGlobalMapEnabled == 0 ? 1 : 0;
				Reopen();
			});
			section.Item (The.Config.InviteFriendsEnabled != 0 ? "Disable 'Invite Friends' CTA" : "Enable 'Invite Friends' CTA", () =>
			{
				The.Config.InviteFriendsEnabled = The.Config.InviteFriendsEnabled == 0 ? 1 : 0;
				Reopen();
			});
			section.Item (The.Config.ConnectWithFriendsEnabled != 0 ? "Disable 'Connect with friends' CTA" : "Enable 'Connect with friends' CTA", () =>
			{
				The.Config.ConnectWithFriendsEnabled = The.Config.ConnectWithFriendsEnabled == 0 ? 1 : 0;
				Reopen();
			});
			section.Item ("Show AppData path", () =>
				new AlertDialog (ApplicationData.GetDataFilePath (), Layer.Alert));
			section.Item ("Spam notifications", SpamNotifications);

			section.Item ("Add 20 friends", () =>
				{
					// Adds twenty social users with FacebookId "0" through "19" and names "User 0"
					// through "User 19". Each gets a new GameProgress stamped with the current
					// server time.
					for (var i = 0; i < 20; ++i)
					{
						var gp = new GameProgress ();
						var u = new Social.SocialUser
						{
							FacebookId = i.ToString(),
							Name = "User " + i.ToString(),
							GameProgress = gp,
							GameProgressTimestamp = TimeServer.GetTime()
						};
						The.SocialDatabase.Users.Add (u);
					}
				});

			section.CheckBox ("Enable Speed Up for prelevels", () => The.Config.IsPrelevelSpeedUpEnabled, () =>
			{
				The.Config.IsPrelevelSpeedUpEnabled = !
				The.Config.IsPrelevelSpeedUpEnabled;
			});

			var activateCity = menu.Section("Activate event city");
			var activateCitySingle = menu.Section("Activate single event city");
			// Each available, non-reskinnable event city gets two items. The item in the
			// single-city section passes true to ActivateEventCityCheat; the other passes false.
			foreach (City city in Toolbox.GetEnumValues<City>().Where(c => c.IsAvailable() && c.IsEventCity() && !c.IsReskinnableCity()))
			{
				City c = city;

				activateCity.Item (city.Id (), () => ActivateEventCityCheat (c, false));
				activateCitySingle.Item (city.Id (), () => ActivateEventCityCheat (c, true));
			}
			
			// Base-class items are added here, between the event activation sections and the
			// event-city progress section.
			base.FillDebugMenuItems(menu);

			// ======= Event Cities Progress Menu
			var eventCitiesProgressMenu = menu.Section("Event Cities Progress Menu");
			// Runs the four completion cheats in this order: event, puzzle, decorative, then
			// decorative lite.
			eventCitiesProgressMenu.Item("100% Complete All", () => {
				CompleteAllEventCities();
				CompleteAllPuzzleCities();
				CompleteAllDecorativeCities();
				CompleteAllDecorativeLiteCities();
			});

			eventCitiesProgressMenu.Item("Complete all Event cities", () => CompleteAllEventCities());
			eventCitiesProgressMenu.Item("Complete all Puzzle cities", () => CompleteAllPuzzleCities());
			eventCitiesProgressMenu.Item("Complete all Decorative cities", () => CompleteAllDecorativeCities());
			eventCitiesProgressMenu.Item("Complete all DecorativeLite cities", () => CompleteAllDecorativeLiteCities());

			// The checkbox reads and flips the
			// disableFacebookShareMessagesWhenCompleteAllEventCities field of this map.
			eventCitiesProgressMenu.CheckBox("Disable facebook share messages when complete all event cities",
				() => disableFacebookShareMessagesWhenCompleteAllEventCities,
				() => disableFacebookShareMessagesWhenCompleteAllEventCities = !disableFacebookShareMessagesWhenCompleteAllEventCities);

			// Each available event city gets a subsection with build, tier-advance, complete and
			// reset items. Reset calls ResetCurrentProgress on The.Progress directly.
			foreach (var eventCity in Toolbox.GetEnumValues<City>().Where(c => c.IsAvailable() && c.IsEventCity()))
			{
				var utilsSection = eventCitiesProgressMenu.SubSection(eventCity.Id());

				utilsSection.Item("Build all KBs", () => CheatEventCityBuildAllKBs(eventCity));
				utilsSection.Item("Advance 1 tier for all levels", () => CheatEventCityAdvanceOneTier(eventCity));
				utilsSection.Item("100% Complete", () => CheatEventCityComplete(eventCity));
				utilsSection.Item("Reset progress", () => eventCity.ResetCurrentProgress(The.Progress));
			}
			
			// Both callbacks passed to the language pack cheats do nothing.
			NeedDownloadLanguagePackAtStartUp.AddOpenCheats(
				menu.Section("Open download startup language pack dialog"),
				() => {},
				() => {});

			// Navigation cheats for the current city are added last.
			AddCurrentCityNavigationButtonCheatSection(menu);
		}
	}
}
