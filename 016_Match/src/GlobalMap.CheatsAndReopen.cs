/*
 * Adds to the global map dialog its debug menu actions (secondary-objective animation previews,
 * city bundle downloads, event-city progress cheats, notification spam), the in-place rebuild done
 * by Reopen, the Close teardown, and the coroutines behind side-panel highlights, startup popups
 * and bundle updates. Most cheats write straight into The.Progress city data and then call Reopen.
 * Reopen builds a fresh GlobalMap, copies the side-panel page, selected city and scroll positions
 * into it, closes this instance and inserts the new root at the old index in the parent. The
 * closing flag is set by BeforeClose or by a successful TryLoadCity, and it makes later Reopen,
 * TryLoadCity and popup work return early. ShowPopupsTask runs the startup dialogs one after
 * another and only then enables dialogs and bundle updates, which BundlesUpdateTask waits for
 * before it triggers a Reopen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using Lime;
using Match.Tournament;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.Map.Daily;
using Match.ScreensAndDialogs.Map.Vouchers;
using RainbowDash;

namespace Match
{
	public partial class GlobalMap : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Works in two stages across menu builds: while loadedSOTestBundles is false, the section
		/// offers only "Attach bundles". Once that action has run, later builds list one subsection
		/// per attached bundle, with one preview item for each node of its animation scene.
		/// </summary>
		private void CreateSOMenuItems(Menu menu, IEnumerable<string> dirNames, IEnumerable<string> cities, string mainDir)
		{
			Section section = menu.Section("SO Animations");

			if (!loadedSOTestBundles)
			{
				section.Item("Attach bundles", () =>
				{
					// The aggregate starts with the current global bundle so existing assets stay
					// reachable, and matching level bundles are layered on top of it.
					var agg = new AggregateAssetBundle(new AssetsBundle[] { AssetsBundle.Instance });

					bundleNames = new List<string>();
					foreach (string item in dirNames)
					{
						if (!cities.Contains(item))
						{
							// The path is a plain concatenation, so mainDir must already end with
							// a directory separator.
							string path = mainDir + item + ".Desktop";
							if (File.Exists(path))
							{
								var str = new PackedAssetsBundle(path);

								string soSceneName = "Game\\Levels\\" + item + "\\SecondaryObjectiveAni";
								// A directory is kept only if its packed bundle holds that level's
								// SecondaryObjectiveAni scene; bundleNames records exactly the
								// bundles attached here.
								if (str.FileExists(soSceneName + ".scene"))
								{
									agg.Attach(str);
									bundleNames.Add(item);
								}
							}
						}
					}
					// Swapping the global instance makes every later asset lookup, including the
					// Frame loads below, see the attached bundles.
					AssetsBundle.Instance = agg;

					loadedSOTestBundles = true;
				});
			}
			else
			{
				foreach (string cityName in bundleNames)
				{
					var szSection = section.SubSection(cityName + " SO");
					string szScenePath = "Game\\Levels\\" + cityName + "\\SecondaryObjectiveAni";

					var soFrame = new Frame(szScenePath);
					foreach (var node in soFrame.Nodes)
					{
						szSection.Item(node.Id, () =>
						{
							LevelInfo info = CreateInfoForSOAnim(node);
							// The node's position among the scene's top-level nodes is passed to
							// the game screen as the secondary index, and its Id is passed as the
							// animation name.
							int secondaryIndex = soFrame.Nodes.IndexOf(node);
							var gs = new Match.ScreensAndDialogs.GameScreen.GameScreen(
								City.Seattle, info, secondaryIndex, -1, 0, false, node.Id, false, false, null, null, true, null, false, null, true, null, false, szScenePath);
							// The preview cannot be lost, and any completion result just closes
							// the screen.
							gs.SuppressLosing = true;
							gs.LevelComplete =
								(win, lose, replay, loseWithoutLosingLife) =>
								{
									gs.Close();
								};
						});
					}
				}
			}
		}

		/// <summary>
		/// Builds a synthetic secondary level sized to what the animation needs. If the SO node has
		/// a WallReplacement child, it blocks one cell per consecutive GrowN child. Otherwise it
		/// places one item of kind -1 per consecutive numbered marker.
		/// </summary>
		LevelInfo CreateInfoForSOAnim(Node animNode)
		{
			LevelInfo info = new LevelInfo();
			info.extraAnimation = animNode.Id;

			var board = new Board(2);

			// Every cell must exist before EnumerateCells walks the board below.
			for (int i = 0; i < board.Width; ++i)
				for (int j = 0; j < board.Height; ++j)
					board.Cells[i, j] = new Cell();

			var soNode = animNode.Find<Node>("SO");

			if (soNode.TryFindNode("WallReplacement") != null)
			{
				int wallsCount = 0;
				// Counting stops at the first missing number: children Grow1, Grow2 and Grow4 give
				// 2 blocked cells.
				while (soNode.TryFind<Node>("Grow" + (wallsCount + 1)) != null)
					++wallsCount;

				// Cells are used in EnumerateCells order; if the count exceeds the cell count, the
				// extra is ignored.
				foreach (var c in board.EnumerateCells())
				{
					if (wallsCount <= 0)
						break;

					c.blocked = 1;
					--wallsCount;
				}
			}
			else
			{
				// Markers are read from the "_Internal" child when it exists, otherwise from the
				// SO node itself.
				var internalSoNode = soNode?.TryFindNode("_Internal") ?? soNode;
				int candyCount = 0;
				// Markers "1", "2" and "3" without a "4" give three items.
				while (internalSoNode.Markers.TryFind((candyCount + 1).ToString()) != null)
					++candyCount;

				foreach (var c in board.EnumerateCells())
				{
					if (candyCount <= 0)
						break;

					c.Item = new Item();
					c.Item.kind = -1;
					--candyCount;
				}
			}

			info.board = board.SaveToString();
			info.items = "1234";
			info.scoreGoal = 1000000;
			info.isSecondary = true;
			return info;
		}

		/// <summary>
		/// Adds a menu item whose label shows the city id plus resource, mutable and download
		/// status, and recomputes it on every Root update. The update handler is removed when the
		/// menu hides, so it lives only as long as the menu.
		/// </summary>
		void CreateCityMenuItem(Section s, City city, Action activated = null)
		{
			Func<string> GetCityText = () =>
			{
				var sb = new StringBuilder();
				sb.Append(city.Id());
				if (!city.IsResourcesAvailable())
				{
					sb.Append(" (resources not available)");
				}
				if (city.IsMutableCity())
				{
					sb.Append("(mutable)");
				}
				// Bundle status is skipped for the mutable city while its config is unknown.
				// Otherwise a downloading bundle at 40 appends " (downloading 40%)", and an idle
				// bundle that is not installed appends " -".
				if (!(city.IsMutableCity() && MutableCity.Config.IsUnknown))
				{
					var bundle = city.GetBundle();
					if (bundle != null)
					{
						if (bundle.Downloading)
						{
							sb.AppendFormat(" (downloading {0}%)", bundle.Progress);
						}
						else if (!bundle.Installed)
						{
							sb.Append(" -");
						}
					}
				}
				return sb.ToString();
			};

			var item = s.Item(GetCityText(), activated);
			UpdateHandler itemUpdateHandler = delta => item.Text = GetCityText();
			Root.Updating += itemUpdateHandler;
			s.Menu.Hidden += () => Root.Updating -= itemUpdateHandler;
		}

		/// <summary>
		/// Shows an alert for a failed city download unless the map is closing.
		/// </summary>
		void BundleDownloadFinished(bool cancelled, Exception error, System.Net.HttpStatusCode status)
		{
			if (error != null && !closing)
			{
				string msg = error.Message;
				// A Unicode line separator is inserted after every slash and backslash, so a long
				// path in the message can wrap inside the alert.
				msg = msg.Replace("/", "/\u2028");
				msg = msg.Replace("\\", "\\\u2028");
				new AlertDialog("Error downloading city: " + msg);
			}
		}

		/// <summary>
		/// Returns true only when the bundle can be attached right now. While it is downloading, or
		/// when it cannot be attached, it returns false. In that second case a partially downloaded
		/// bundle resumes at once, and otherwise NeedDownload asks the user before starting.
		/// </summary>
		private static bool CheckBundle(DLCBundle bundle, string title, string size)
		{
			if (bundle.Downloading)
				return false;

			if (!bundle.Attach())
			{
				Action setDownload = () =>
				{
					// Network availability is checked when the download action actually runs, not
					// when the dialog is created.
					if (!Toolbox.IsNetworkAvailable())
					{
						new NoInternetConnectionDialog(closeApp: false, layer: Layer.Alert);
						return;
					}

					bundle.StartDownload(forceReattach: false);
				};

				if (bundle.PartiallyDownloaded)
					setDownload();
				else
					new NeedDownload(title, size, setDownload);

				return false;
			}
			return true;
		}

		/// <summary>
		/// Cities without a DLC bundle always count as ready.
		/// </summary>
		static bool CheckBundle(City city)
		{
			if (city.GetBundle() != null)
				return CheckBundle(city.GetBundle(), city.GetLocalizationName(), city.GetBundleSize().ToString());

			return true;
		}

		void LoadCityAndCompleteAllPrevious(City city)
		{
			// Enum.GetValues returns the values sorted, so the loop walks every city whose numeric
			// value is below the target. The target must be one of the values, because nothing
			// else bounds the index.
			var availableCities = Enum.GetValues(typeof(City)) as City[];

			for (int i = 0; (int)availableCities[i] < (int)city; ++i)
			{
				// The Las Vegas, PowerUps and OutbackChallenge entries and all event cities are
				// left untouched; every other earlier city is cheat-completed.
				if (availableCities[i] != City.LasVegas && !availableCities[i].IsEventCity() && availableCities[i] != City.PowerUps
					&& availableCities[i] != City.OutbackChallenge)
				{
					CityTools.CheatComplete(availableCities[i], The.Progress);
				}
			}

			TryLoadCity(city);
		}

		/// <summary>
		/// Checks run in this order: closing, unknown mutable config, balloon race without a
		/// passport, then bundle readiness. On success the map marks itself closing and hands off
		/// to MapLoader, which gets Close as its callback.
		/// </summary>
		void TryLoadCity(City city)
		{
			if (closing)
				return;

			if (city == City.MutableCity && MutableCity.Config.IsUnknown)
			{
				new AlertDialog("Reskinnable city is unknown so that couldn't be downloaded nor opened");
				return;
			}

			if (city == City.BalloonRace && !Toolbox.IsPassportAvailable())
			{
				new AlertDialog("Balloon race could not be opened without unlocked passport");
				return;
			}

			if (CheckBundle(city))
			{
				closing = true;
				Map.Map.EnteredWithACheat = true;
				RemoveCcsButton();
				new MapLoader(city, Close);
			}
			else
			{
				// The download-finished alert is hooked to all city bundles only once per map
				// instance.
				if (!bundleDownloadCallbacksSet)
				{
					SetCitiesDownloadCallback(BundleDownloadFinished);
					bundleDownloadCallbacksSet = true;
				}
			}
		}

		static void SetCitiesDownloadCallback(FileDownloader.DownloadCallback callback)
		{
			foreach (var city in Toolbox.GetEnumValues<City>())
			{
				if (city.GetBundle() != null)
				{
					// Plain assignment replaces any callback the bundle already held.
					city.GetBundle().DownloadCompletionCallback = callback;
				}
			}
		}

		void SpamNotifications()
		{
			Root.Tasks.Add(SpamNotificationsTask);
		}

		/// <summary>
		/// Cancels all pending notifications, then schedules ten under a world lock, yielding 5f
		/// between them. Each text is doubled three times, so it holds eight copies of "Message
		/// number i. ". Tags run from 100 to 109.
		/// </summary>
		static IEnumerator<object> SpamNotificationsTask()
		{
			LocalNotifications.CancelAll();
			using (new LockingFrame(The.World))
			{
				for (int i = 0; i < 10; ++i)
				{
					string longMsg = "Message number " + i + ". ";
					for (int j = 0; j < 3; ++j)
					{
						longMsg = longMsg + longMsg;
					}
					LocalNotifications.ScheduleNotification(longMsg, delay: 0, tag: 100 + i);
					yield return 5f;
				}
			}
		}

		/// <summary>
		/// Marks an event city as finished. Every level gets rating 3 and the level list is padded
		/// to the level group's size. Branch lists are set to the configured count of three-star
		/// entries, missing secondary levels are added as Activated, the buildings and port are
		/// set, and all key buildings are built.
		/// </summary>
		void CheatEventCityComplete(City city)
		{
			CityData cityData = The.Progress.GetCityData(city);

			var levelsGroup = new LevelsGroup(city, false);
			var cityConfig = CityTools.GetConfig(city);
			var branches = city.GetBranches();
			levelsGroup.Load(regardVisibility: false, reloadIfLoaded: false);
			for (int i = 0; i < levelsGroup.Count; i++)
			{
				if (i >= cityData.Levels.Count)
				{
					cityData.Levels.Add(new LevelStats());
				}
				var levelStats = cityData.Levels[i];
				var branchCount = branches.GetValueOrDefault(i);
				if (branchCount > 0)
				{
					// Any existing branch entries are discarded and a new list of branchCount
					// three-star entries takes their place.
					levelStats.BranchLevels = new List<LevelStats>();
					foreach (var branchLevel in levelStats.BranchLevels)
					{
						branchLevel.rating = 3;
					}
					for (int j = 0; j < branchCount; j++)
					{
						levelStats.BranchLevels.Add(new LevelStats { rating = 3 });
					}
				}
				levelStats.rating = 3;
			}
			foreach (var levelStats in cityData.Levels)
			{
				levelStats.rating = 3;
			}
			while (cityData.Levels.Count < levelsGroup.Count)
			{
				cityData.Levels.Add(new LevelStats { rating = 3 });
			}

			var targetSecondaryLevelCount = cityConfig.ExtraLevels.Count;
			while (cityData.SecondaryLevels.Count < targetSecondaryLevelCount)
			{
				var secondaryLevel = new SecondaryLevel();
				secondaryLevel.Status = SecondaryLevelStatus.Activated;
				cityData.SecondaryLevels.Add(secondaryLevel);
			}

			for (int i = 0; i < cityConfig.ResourceBuildings.Count; i++)
			{
				// cityData.ResourceBuildings must have at least as many entries as the config, or
				// the index fails.
				var b1 = cityData.ResourceBuildings[i];
				var b2 = cityConfig.ResourceBuildings[i];

				// A configured specific type is copied as is; an Unknown one becomes Industrial at
				// level 2.
				if (b2.SpecificType != ResourceBuildingType.Unknown)
				{
					b1.Type = b2.SpecificType;
				}
				else
				{
					b1.Type = ResourceBuildingType.Industrial;
					b1.Level = 2;
				}
			}
			cityData.ResourcePortConstructed = true;
			cityData.ResourcePortLevel = 5;

			CheatEventCityBuildAllKBs(city);
		}

		void CheatEventCityBuildAllKBs(City city)
		{
			CityData cityData = The.Progress.GetCityData(city);
			var cityConfig = CityTools.GetConfig(city);
			// The list is rebuilt with one true entry per configured key building, whatever it
			// held before.
			cityData.KeyBuildings = new List<bool>();
			for (var i = 0; i < cityConfig.KeyBuildings.Count; i++)
			{
				cityData.KeyBuildings.Add(true);
			}
		}

		/// <summary>
		/// Pads the level list with zero-rated levels, then raises every rating by one, capped at 3
		/// (0 becomes 1, 2 becomes 3, 3 stays 3). Branch lists are created or padded to the
		/// configured branch count before their ratings are raised the same way.
		/// </summary>
		void CheatEventCityAdvanceOneTier(City city)
		{
			var cityData = The.Progress.GetCityData(city);
			var levelsGroup = new LevelsGroup(city, false);
			var branches = city.GetBranches();

			levelsGroup.Load(regardVisibility: false, reloadIfLoaded: false);
			while (cityData.Levels.Count < levelsGroup.Count)
			{
				cityData.Levels.Add(new LevelStats() { rating = 0, topScore = 0 });
			}
			foreach (var levelStats in cityData.Levels)
			{
				levelStats.rating = Math.Min(levelStats.rating + 1, 3);
			}
			foreach (var branch in branches)
			{
				// Branch keys index cityData.Levels, which the padding above has grown to the
				// level group's size.
				if (cityData.Levels[branch.Key].BranchLevels == null)
				{
					cityData.Levels[branch.Key].BranchLevels = new List<LevelStats>();
				}

				var branchLevels = cityData.Levels[branch.Key].BranchLevels;

				while (branchLevels.Count < branch.Value)
				{
					branchLevels.Add(new LevelStats());
				}
			}

			var branchLevelData = branches.SelectMany(branch => cityData.Levels[branch.Key].BranchLevels);
			foreach (var levelStats in branchLevelData)
			{
				levelStats.rating = Math.Min(levelStats.rating + 1, 3);
			}
		}

		/// <summary>
		/// When deactivateOther is set and the target is not the mutable city, promo unlocks of
		/// available promo-unlocked event cities are cleared first. The target then gets a one-day
		/// unlock from server time. Its challenge finish date is reset and the map is rebuilt to
		/// show the change.
		/// </summary>
		void ActivateEventCityCheat(City city, bool deactivateOther)
		{
			if (deactivateOther)
			{
				var cities = Toolbox.GetEnumValues<City>().Where(c => c.IsAvailable() && c.IsEventCity() && c.IsUnlockedByPromo() && !city.IsMutableCity());
				foreach (var c in cities)
				{
					c.SetPromoUnlock(default(CityUnlockRange));
				}
			}
			city.SetPromoUnlock(new CityUnlockRange {
				Begin = TimeServer.GetTime(),
				End = TimeServer.GetTime().Add(TimeSpan.FromDays(1))
			});
			city.Data(The.Progress).ChallengeFinishDate = DateTime.MinValue;
			Reopen();
		}

		void UpdateRenratecInterstitial()
		{
			var activeCrossPromos = new List<RenratecCrossPromoGames>();

			foreach (RenratecCrossPromoGames crossPromo in Enum.GetValues(typeof(RenratecCrossPromoGames)))
			{
				if (crossPromo == RenratecCrossPromoGames.None)
					continue;

				var crossPromoAsString = Enum.GetName(typeof(RenratecCrossPromoGames), crossPromo);
				var crossPromoAppId = "CB" + crossPromoAsString + "Cross";
			}

			bool showRenratecButton = true;
			if (activeCrossPromos.Count > 0)
			{
				// The promo rotates hourly by server time: with three active promos at hour 14,
				// index 14 % 3 = 2 is chosen.
				int currentHour = TimeServer.GetTime().Hour;
				selectedPromo = activeCrossPromos[currentHour % activeCrossPromos.Count];

				if (selectedPromo != RenratecCrossPromoGames.None)
				{
					var crossPromoAsString = Enum.GetName(typeof(RenratecCrossPromoGames), selectedPromo);
					var crossPromoAppId = "CB" + crossPromoAsString + "Cross";
					Root["RenratecImage"].RunAnimation(crossPromoAsString);
					Kontagent.FireEvent("corner", 1, 1, "cornercross", crossPromoAppId, "", null);
				}
			}
			else
			{
				showRenratecButton = false;
				selectedPromo = RenratecCrossPromoGames.None;
			}

			// Without a network connection the button stays hidden even when a promo was selected.
			if (!Toolbox.IsNetworkAvailable())
			{
				showRenratecButton = false;
			}

			Root["RenratecBtn"].Visible = showRenratecButton;
		}

		/// <summary>
		/// When offline, shows the no-connection dialog and hides the button; in every case the
		/// button ends hidden.
		/// </summary>
		void ShowRenratecInterstitial()
		{
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog(closeApp: false, layer: Layer.Alert);
				Root["RenratecBtn"].Visible = false;
				return;
			}

			if (selectedPromo != RenratecCrossPromoGames.None)
			{
				var crossPromoAsString = Enum.GetName(typeof(RenratecCrossPromoGames), selectedPromo);
				var crossPromoAppId = "CB" + crossPromoAsString + "Cross";
			}

			Root["RenratecBtn"].Visible = false;
		}

		void LoadAllBundles()
		{
			// The network is checked once up front; the task itself does not recheck it.
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog(closeApp: false, layer: Layer.Alert);
				return;
			}

			The.World.Tasks.Add(LoadAllBundlesTask());
		}

		/// <summary>
		/// Processes bundles strictly one at a time. Each is attached or starts downloading, and
		/// the task yields every frame until that download ends before moving on.
		/// </summary>
		IEnumerator<object> LoadAllBundlesTask()
		{
			foreach (var bundle in DLCBundles.All)
			{
				Debug.Write("Loading bundle {0}", bundle.Id);
				if (!(bundle.Downloading || bundle.Attach()))
				{
					bundle.StartDownload(forceReattach: false);
				}
				while (bundle.Downloading)
				{
					yield return null;
				}
				Debug.Write("Bundle {0} Loaded", bundle.Id);
			}
		}

		void UnlockAllCities()
		{
			// The flag only takes effect in the rebuilt map, which Reopen creates.
			AllCitiesAreUnlocked = true;
			Reopen();
		}

        public CityInfo GetCityInfo(City city)
        {
            return cityInfoChain[city];
        }

        /// <summary>
        /// Returns the current city's info, or the coming-soon placeholder once that city is
        /// completed. For a city missing from the chain, it logs the chain's cities and the current
        /// city, then rethrows.
        /// </summary>
        public CityInfo GetCurrentCityInfo()
        {
            var currentCity = The.Progress.GetCurrentCity();
            try {
                var cityInfo = cityInfoChain[currentCity];
                if (cityInfo.IsCompleted())
                    return comingSoonCityInfo;
                else
				    return cityInfo;
            }
            catch (KeyNotFoundException) {
                Logger.Write("CityInfoChain: {0}", string.Join(",", cityInfoChain.Select(s => s.City.ToString()).ToArray()));
                Logger.Write("CurrentCity: {0}", currentCity);
                throw;
            }
        }

        public void Reopen()
		{
			Reopen(false);
		}

		/// <summary>
		/// Rebuilds the map only when this one is visible and attached; otherwise it just closes.
		/// The previously selected city is kept if the new chain still has it, and otherwise falls
		/// back to the current city. Close runs before the new root is inserted at the old child
		/// index, so the layer order stays the same. This overload enables dialogs on the new map
		/// at once.
		/// </summary>
		public void Reopen(bool showPopups)
		{
			if (closing)
				return;

			if (Root.Visible && Root.Parent != null)
			{
				var p = Root.Parent;
				var id = p.Nodes.IndexOf(Root);
				var globalMap = new GlobalMap(false, showPopups);
				globalMap.SidePanelOpened = SidePanelOpened;
				globalMap.SelectSidePanelPage(activeSidePanelPage);
				var oldCity = GetSelectedCity();
				if (!globalMap.cityInfoChain.Contains(oldCity))
				{
					oldCity = globalMap.GetCurrentCityInfo();
				}
				globalMap.SelectCity(oldCity, isInitial: true);
				globalMap.cityListView.ScrollPosition = cityListView.ScrollPosition;
				globalMap.boatListView.ScrollPosition = boatListView.ScrollPosition;
				Close();
				// The new root is detached from any parent before the insert at the saved index.
				globalMap.Root.Unlink();
				globalMap.allowToShowDialogs = true;
				// Smooth layer transition 
				p.Nodes.Insert(id, globalMap.Root);
			}
			else
			{
				Close();
			}
		}

		/// <summary>
		/// Same rebuild as Reopen, but it uses the single-argument constructor and leaves
		/// allowToShowDialogs to the new map's own popup flow.
		/// </summary>
		private void ReopenWithMainMenu()
		{
			if (closing)
				return;

			if (Root.Visible && Root.Parent != null)
			{
				var p = Root.Parent;
				var id = p.Nodes.IndexOf(Root);
				var globalMap = new GlobalMap(true);
				globalMap.SidePanelOpened = SidePanelOpened;
				globalMap.SelectSidePanelPage(activeSidePanelPage);
				var oldCity = GetSelectedCity();
				if (!globalMap.cityInfoChain.Contains(oldCity))
				{
					oldCity = globalMap.GetCurrentCityInfo();
				}
				globalMap.SelectCity(oldCity, isInitial: true);
				globalMap.cityListView.ScrollPosition = cityListView.ScrollPosition;
				globalMap.boatListView.ScrollPosition = boatListView.ScrollPosition;
				Close();
				globalMap.Root.Unlink();
				// Smooth layer transition 
				p.Nodes.Insert(id, globalMap.Root);
			}
			else
			{
				Close();
			}
		}

		void BeforeClose()
		{
			RemoveCcsButton();
			closing = true;
		}

		/// <summary>
		/// Returns early if already closed, so repeated calls are harmless. It unsubscribes from
		/// config reload, language change, social progress and bundle completion, and saves and
		/// syncs progress. It discards preloaded textures whose flag is true, and calls base.Close
		/// last.
		/// </summary>
		public override void Close()
		{
			if (IsClosed)
			{
				return;

			}

			The.Config.OnReload -= OnConfigReload;
			SelectLang.OnLanguageChanged -= Reopen;
			BeforeClose();
			if (TutorialDialog.Instance != null)
			{
				TutorialDialog.Instance.Close(false);

			}

			The.ApplicationData.Save();
			The.SocialManager.ProgressLoaded -= ProgressUpdated;
			The.SocialManager.TrySync();
			foreach (var bundle in this.cityInfoChain.Select(cityInfo => cityInfo.GetBundle()).Where(b => b != null))
			{
				bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;

			}

			preloadedTexturesHandlers.ForEach((t) =>
			{
				if (t.Item2)
				{
					t.Item1.Discard();
				}
			});

			base.Close();
		}

		/// <summary>
		/// Scrolls the side panel to the newest event by priority: a daily event city, then a
		/// treasure city (its index must be inside the chain), then a newly arrived boat. It then
		/// clears all three notices, marks every arrived boat as handled and stops the button
		/// flash.
		/// </summary>
		void OnOpenSidePanel()
		{
			var boatHighlight = Root["BtnResCargoPage/Highlight"];
			var slideHighlight = false;
			if (The.Progress.HasNewDailyEvent)
			{
				var cityInfo = TryFindCityWithDailyEvent();
				if (cityInfo != null)
				{
					cityListView.ScrollToItem(FindCitySlot(cityInfo), isSmooth: true);
					SelectSidePanelPage(SidePanelPage.CityList);
				}
				The.Progress.HasNewDailyEvent = false;
			}
			else if (The.Progress.HasNewTreasure && The.Progress.ChestData.City < cityInfoChain.Count)
			{
				cityListView.ScrollToItem(FindCitySlot(cityInfoChain[The.Progress.ChestData.City]), isSmooth: true);
				SelectSidePanelPage(SidePanelPage.CityList);
				The.Progress.HasNewTreasure = false;
			}
			else
			{
				var boat = TryFindNewArrivedBoat();
				if (boat != null)
				{
					boatListView.ScrollToItem(boat.slot, isSmooth: true);
					SelectSidePanelPage(SidePanelPage.BoatList);
					slideHighlight = true;
				}
			}

			// The cargo-page button highlight starts only for a boat notice while the active page
			// is not BoatList.
			if (slideHighlight && activeSidePanelPage != SidePanelPage.BoatList)
			{
				Root["BtnResCargoPage/Highlight"].RunAnimation("Start");
			}

			The.Progress.HasNewDailyEvent = false;
			The.Progress.HasNewTreasure = false;
			foreach (var boat in boats)
			{
				if (boat.Arrived)
				{
					The.Progress.GetCityData(boat.cityFrom).BoatArrivalHandled = true;
				}
			}
			if (sidePanelFlashing)
			{
				sidePanelFlashing = false;
				Root["SidePanelButton"]["Highlight"].RunAnimation("Stop");
			}
		}

		bool NewArrivedBoatExists()
		{
			return TryFindNewArrivedBoat() != null;
		}

		Boat TryFindNewArrivedBoat()
		{
			// A boat counts as new until its origin city's BoatArrivalHandled is set, which
			// OnOpenSidePanel does.
			return boats.FirstOrDefault(boat => boat.Arrived && !The.Progress.GetCityData(boat.cityFrom).BoatArrivalHandled);
		}

		/// <summary>
		/// Polls every frame; sidePanelFlashing keeps the highlight animation from restarting each
		/// frame while the panel stays closed, and OnOpenSidePanel resets it.
		/// </summary>
		IEnumerator<object> CheckNewEventsTask()
		{
			while (true)
			{
				if ((The.Progress.HasNewDailyEvent || The.Progress.HasNewTreasure || NewArrivedBoatExists()) &&
					!sidePanelFlashing && !slideController.IsOpened)
				{
					Root["SidePanelButton"]["Highlight"].RunAnimation("Start");
					sidePanelFlashing = true;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Unavailable cities are never complete, and balloon race never reports complete;
		/// challenge, mutable and regular cities each use their own completion check.
		/// </summary>
		static bool IsCityFullyCompleted(CityInfo cityInfo)
		{
			if (!cityInfo.IsAvailable())
				return false;
			if (cityInfo.City.IsChallengeCity())
				return CityTools.IsChallengeFinished(cityInfo.City);
			else if (cityInfo.IsMutable())
				return MutableCity.IsCompleted();
			else if (cityInfo.City == City.BalloonRace)
				return false;
			else
				return CityTools.Is100PercentComplete(cityInfo.City);
		}

		static bool AreAllTiersCompleted(CityData cityData, int level, int subLevel)
		{
			return cityData.GetTier(level, subLevel) == 3;
		}

		/// <summary>
		/// Waits for the map animation to end, runs each popup check in this order, and only then
		/// allows dialogs and bundle updates.
		/// </summary>
		IEnumerator<object> ShowPopupsTask()
		{
			while (Animating)
			{
				yield return null;
			}
			yield return CheckCarnivalSupportTask();
			yield return ShowTutorialsTask();
			yield return ShowPromoTutorialTask();
			yield return Show400VoucherTutorialTask();
			yield return ShowLasVegasPromoTask();
			yield return CheckUnlockTimeoutsTask();
			yield return Check50thCelebrationGift();

			allowToShowDialogs = true;
			canUpdateBundles = true;
		}

		/// <summary>
		/// Once updates are allowed and an update is applied, the map rebuilds itself and this task
		/// ends, since this instance is being replaced.
		/// </summary>
		IEnumerator<object> BundlesUpdateTask()
		{
			while (true)
			{
				if (canUpdateBundles && DLCBundlesUpdater.TryUpdate())
				{
					Reopen();
					yield break;
				}
				yield return null;
			}
		}

		IEnumerator<object> Check50thCelebrationGift()
		{
			var time = TimeServer.GetTime();
			// The gift needs travelling enabled, passports not suppressed, the gift not yet
			// claimed, and server time strictly inside the celebration window.
			if (Toolbox.IsTravellingEnabled() && !The.Progress.ShouldSuppressPassports() &&
				!The.Progress.Gift50thCityCelebrationClaimed && time > The.Config.Gift50thCityCelebrationBegin &&
				time < The.Config.Gift50thCityCelebrationUntil)
			{
				var dialog = new EventGift();
				dialog.Closed += () => { voucherCounter.Set(The.Progress.Vouchers); };
				yield return dialog.WaitForDisappear();
			}
		}

		IEnumerator<object> CheckCarnivalSupportTask()
		{
			// Waits until the map is the top dialog, and gives up if it began closing meanwhile.
			while (!IsTopDialog())
			{
				yield return null;
			}
			if (closing)
				yield break;

			var dialog = CarnivalNotSupportedDialog.ShowIfNeeded();
			if (dialog != null)
				yield return dialog.WaitForDisappear();
		}

		/// <summary>
		/// Sorts available cities into share-completion messages, expired event-city invitations
		/// and expired regular unlocks, then shows each group in that order. An invitation counts
		/// as expired when the city is not unlocked in flow, not permanently unlocked and has no
		/// time left.
		/// </summary>
		IEnumerator<object> CheckUnlockTimeoutsTask()
		{
			var time = TimeServer.GetTime();
			var cities = new List<City>();
			var eventCities = new List<City>();
			var facebookShareMessages = new List<City>();
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var cityData = city.Data(The.Progress);
				bool permanentlyUnlocked = cityData.UnlockedUntil.Permanently();
				bool isFacebookShareCandidate;
				if (city.IsChallengeCity())
				{
					isFacebookShareCandidate =
						!cityData.FacebookEventCityCompletedShared && CityTools.IsChallengeFinished(city);
				}
				else
				{
					isFacebookShareCandidate =
						!cityData.FacebookEventCityCompletedShared && city.GetEventCityFacebookShareAssets() != null &&
						city.IsEventCity() &&
						(cityData.IsCityCompleted() || (city.IsMutableCity() && MutableCity.IsCompleted()));
				}
				bool completedInvitationInTime = !city.IsUnlockedInFlow(The.Progress) && !permanentlyUnlocked &&
					CityTools.GetUnlockRemainingTime(city).TotalSeconds <= 0;
				if (isFacebookShareCandidate || (completedInvitationInTime && !cityData.UnlockTimeoutHandled))
				{
					if (completedInvitationInTime)
					{
						// Marked handled and saved right away, so an expired unlock is announced
						// only once.
						cityData.UnlockTimeoutHandled = true;
						The.ApplicationData.Save();
					}
					// A share candidate goes only to the share list, even if its invitation has
					// also expired.
					if (isFacebookShareCandidate)
						facebookShareMessages.Add(city);
					else if (city.IsEventCity())
						eventCities.Add(city);
					else
						cities.Add(city);
				}
			}

			if (cities.Count > 0)
			{
				string message;
				// Several expired cities share one generic message, and a single city gets its own
				// timeout message.
				if (cities.Count > 1)
					message = "[4474]Your vacation to some cities is over! Do you want to fly back to {0} or extend your vacation? Your resources and city progress will be saved if you want to come back another time!".Localize(The.Progress.GetCurrentCity().GetLocalizationName());
				else
					message = cities[0].UnlockTimeoutMessage(The.Progress.GetCurrentCity());
				yield return new MapHelperMessage(message, Sam.Animation.IdleSmiling).WaitForDisappear();
			}

			foreach (var city in eventCities)
			{
				// Event cities whose reef challenge is done, that are already completed or whose
				// resources are missing get no message.
				if (city.IsReef() && BigBarrierReef.IsChallengeCompleted(city))
					continue;
				if (city.IsEventCity() && CityTools.IsCompleted(city))
					continue;
				if (!city.IsResourcesAvailable())
					continue;
				yield return new MapHelperMessage(city.UnlockTimeoutMessageForEventCity(0), Sam.Animation.IdleSmiling, city: city).WaitForDisappear();
			}

			foreach (var city in facebookShareMessages)
			{
				var asset = city.GetEventCityFacebookShareAssets();
				if (asset == null)
					continue;
				var dialog = new MapHelperMessage(asset.Text, Sam.Animation.HappyJump, facebookMessage: asset.Message, facebookIcon: asset.Icon, facebookTitle: asset.Title, city: city);
				yield return dialog.WaitForDisappear();
				// The shared flag is set only after the dialog has disappeared, and the save below
				// persists it.
				city.Data(The.Progress).FacebookEventCityCompletedShared = true;
			}

			The.ApplicationData.Save();
		}
	}
}
