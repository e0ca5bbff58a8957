using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
#if IOS
using UIKit;
#endif

using Lime;
using Yuzu;
using Match.Events;
using Facebook;
using RainbowDash;
using Match.Analytics;
using Match.BFGServices;
using Match.BuildYourIsland;
using Match.BuildYourIsland.TicketMania;
using static Match.Config;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.GameScreen;
using Match.Social;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.Events;


#if UNITY_ANDROID
using Match.Localization;
#endif



namespace Match
{
	public partial class GlobalMap : AsyncDialog, IMapInternals, IIslandBadgeHandler
	{
		#region Loading Cities


		/// <summary>
		/// Loads the city and gets all previous cities completed using Cheat methods.
		/// </summary>
		/// <param name="city">The city to be loaded.</param>
		private void LoadCityAndCompleteAllPrevious(City city)
		{
			Root.Tasks.Add(LoadCityAndCompleteAllPreviousTask(city));
		}



		#endregion

		#region Cheats

		#region Secondary Objectives to test

		private void CreateSOMenuItems(RainbowDash.Menu menu, IEnumerable<string> dirNames, IEnumerable<string> cities, string mainDir)
		{
			Section soSection = menu.Section("SO Animations");

			if (!loadedSOTestBundles)
			{
				soSection.Item("Attach bundles", () => {
					AggregateAssetBundle aggregateBundle = new AggregateAssetBundle(new AssetBundle[] { AssetBundle.Current });
					bundleNames = new List<string>();
					foreach (var dirName in dirNames)
					{
						if (!cities.Contains(dirName))
						{
							var pckPath = mainDir + dirName + ".Desktop";
							if (System.IO.File.Exists(pckPath))
							{
								var bundle = new PackedAssetBundle(pckPath);

								var animPath = "Game\\Levels\\" + dirName + "\\SecondaryObjectiveAni";
								if (bundle.FileExists(animPath + ".tan"))
								{
									aggregateBundle.Attach(bundle);

									bundleNames.Add(dirName);
								}
							}
						}
					}

					AssetBundle.SetCurrent(aggregateBundle);

					loadedSOTestBundles = true;
				});
				return;
			}

			foreach (string bundleName in bundleNames)
			{
				Section section = soSection.SubSection(bundleName + " SO");

				var animPath = "Game\\Levels\\" + bundleName + "\\SecondaryObjectiveAni";

				var soFrame = Node.Load(animPath);
				foreach (var node in soFrame.Nodes)
				{
					section.Item(node.Id, () => {
						var levelInfo = CreateInfoForSOAnim(node);

						int priceToBackToMap = soFrame.Nodes.IndexOf(node);

						GameScreenImplementation gameScreen = new GameScreenImplementation(City.Seattle, levelInfo.GetAllBoards(), priceToBackToMap, -1, 0, false, node.Id, false, false, null, false, path: "Shell/GameScreenNew");
						gameScreen.CustomSOAnim = animPath;
						gameScreen.LevelComplete = (win, lose, replay, loseWithoutLosingLife) =>
						{
							gameScreen.Close();
						};
						gameScreen.SuppressLosing = true;
						gameScreen.StartLoading();
					});
				}
			}
		}

		Section AddCurrentCityNavigationButtonCheatSection(RainbowDash.Menu menu)
		{
			Section currentCitySection = menu.Section("CurrentCityNavigationButton");

			bool buttonEnabled = The.Config.CurrentCityNavigationButtonEnable;
			string buttonTitle = buttonEnabled ? "Disable" : "Enable";
			currentCitySection.Item(buttonTitle, () =>
			{
				The.Config.CurrentCityNavigationButtonEnable = !buttonEnabled;
				Reopen();
			});
			return currentCitySection;
		}

		
		LevelInfo CreateInfoForSOAnim(Node animNode)
		{
			LevelInfo levelInfo = new LevelInfo();
			levelInfo.extraAnimation = animNode.Id;
			
			var board = new Board(2, true, null);
			for (int i = 0; i < board.Width; i++)
			{
				for (int j = 0; j < board.Height; j++)
				{
					board.Cells[i, j] = new Cell();
				}
			}

			var soFrame = animNode.Find<Node>("SO");
			if (soFrame.TryFindNode("WallReplacement") != null)
			{
				int numWalls = 0;
				while (soFrame.TryFind<Node>("Grow" + (numWalls + 1)) != null)
				{
					++numWalls;
				}
				foreach (Cell cell in board.EnumerateCells())
				{
					if (numWalls == 0)
					{
						break;
					}
					cell.blocked = 1;
					--numWalls;
				}
			}
			else
			{
				var internalNode = soFrame?.TryFindNode("_Internal") ?? soFrame;
				int numWalls = 0;
				while (internalNode.DefaultAnimation.Markers.TryFind((numWalls + 1).ToString()) != null)
				{
					++numWalls;
				}
				foreach (Cell cell in board.EnumerateCells())
				{
					if (numWalls == 0)
					{
						break;
					}
					cell.Item = new Item();
					cell.Item.kind = ItemKind.Cornerstone;
					--numWalls;
				}
			}

			levelInfo.board = board.SaveToString();
			levelInfo.items = "1234";
			levelInfo.scoreGoal = 1000000;
			levelInfo.isSecondary = true;
			
			return levelInfo;
		}
		#endregion

		#region Event Citys

		private void CreateCityMenuItem(Section s, City city, Action activated = null)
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

				if (city.IsWeekendGetawayCity())
				{
					sb.Append("(getaway)");
				}

				if (!city.IsReskinnableCity() || !ReskinnableCityConfig.GetConfig(city).IsUnknown)
				{
					DLCBundle bundle = city.GetBundle();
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
			RainbowDash.Item item = s.Item(GetCityText(), activated);
			UpdateHandler itemUpdateHandler = delta =>
			{
				item.Text = GetCityText();
			};
			Root.Updating += itemUpdateHandler;
			s.Menu.OnClose += () => Root.Updating -= itemUpdateHandler;
		}

		/// <summary>
		/// Callback called after the result of bundle download of city is available
		/// </summary>
		void BundleDownloadFinished(DownloadResult result)
		{
			if (result.Exception != null && !closing)
			{
				string errorMessage = result.Exception.Message;
				errorMessage = errorMessage.Replace("/", "/\u2028");
				errorMessage = errorMessage.Replace("\\", "\\\u2028");
			
				new AlertDialog("Error downloading city: " + errorMessage,
						Layer.Alert);
			}
		}

		/// <summary>
		/// Callback called after the result of bundle download of city is available
		/// </summary>
		void CityOpenedWithCheatBundleDownloadFinished(DownloadResult result)
		{
			if (result.Exception == null && !closing && !result.Canceled)
			{
				Match.ScreensAndDialogs.Map.Map.EnteredWithACheat = true;
			}
		}

		/// <summary>
		/// Checks, that bundle is attached
		/// </summary>
		static bool CheckBundle(DLCBundle bundle, string title, string size)
		{
			if (bundle.Downloading)
			{
				return false;
			}

			if (!bundle.Attach())
			{
				Action startDownload = () =>
				{
					if (!Toolbox.IsNetworkAvailable())
					{
						new NoInternetConnectionDialog(Layer.Alert);
					}
					else
					{
						bundle.StartDownload(false, true);
					}
				};

				if (bundle.PartiallyDownloaded)
				{
					startDownload();
				}
				else
				{
					new NeedDownload(title, size, startDownload);
				}
				return false;
			}
			return true;
		}

		static bool CheckBundle(City city)
		{
			if (city.GetBundle() != null)
				return CheckBundle(
					city.GetBundle(),
					city.GetLocalizationName(),
					city.GetBundleSize().ToString());

			return true;
		}

		#endregion
		private IEnumerator<object> LoadCityAndCompleteAllPreviousTask(City city)
		{
			var cities = (City[])Enum.GetValues(typeof(City));
			int totalCities = (int)city;
			using (var bar = new NamedProgressBar("Completing previous cities..."))
			{
				for (int i = 0; cities[i] < city; i++)
				{
					if (cities[i].IsEventCity() ||
						cities[i] == City.PowerUps ||
						cities[i] == City.EoCTournament ||
						cities[i] == City.BuildYourIsland ||
						cities[i] == City.GummyOlympics || 
						cities[i] == City.PuzzleCity)
						totalCities--;
					else
					{
						CityTools.CheatComplete(cities[i], The.Progress, null, null, null, null);
						if ((i + 1) % 10 == 0)
						{
							yield return null;
							bar.Progress = (float)(i + 1) / totalCities;
						}
					}
				}

				bar.Progress = 1f;
			}

			TryLoadCity(city);
		}

		private void TryLoadCity(City city)
		{
			if (closing)
			{
				//We are already trying to load another city
				return;
			}

			if (city.IsReskinnableCity())
			{
				if (ReskinnableCityConfig.GetConfig(city).IsUnknown)
				{
					new AlertDialog("Reskinnable city is unknown so that couldn't be downloaded nor opened", Layer.Alert);
					return;
				}
				else if (city.IsPuzzleEventCity())
				{
					DLCBundles.PuzzleEventCommon.Attach();
				}
			}

			if (CheckBundle(city))
			{
				closing = true;
				Match.ScreensAndDialogs.Map.Map.EnteredWithACheat = true; // alredy completed progressed, so we won't simply lose

				RemoveCcsButton();
				new MapLoader(city, this.Close);
			}
			else
			{
				//While we are trying to load a city bundle
				//we temporary setting download callback on it
				//and on the other City bundles
				//because if some of other bundles is pending it will took
				//some time before are result will be available
				//and since GlobalMap is active I'm expecting some popup
				//to happen that will take away all the attention
				if (!bundleDownloadCallbacksSet)
				{
					SetCitiesDownloadCallback(BundleDownloadFinished);
					bundleDownloadCallbacksSet = true;

					//But callback on City's Bundle is an exception, since city is fully loaded
					//when result is available we just open city again
					if (city.GetBundle() != null)
						city.GetBundle().DownloadCompletionCallback +=
							CityOpenedWithCheatBundleDownloadFinished;
				}
			}
		}

		private static void SetCitiesDownloadCallback(FileDownloader.DownloadCallback callback)
		{
			foreach (var city in Toolbox.GetEnumValues<City>())
			{
				if (city.GetBundle() != null)
					city.GetBundle().DownloadCompletionCallback = callback;
			}
		}

		#region Spam Notifications
		private void SpamNotifications()
		{
			Root.Tasks.Add(SpamNotificationsTask);
		}

		private static IEnumerator<object> SpamNotificationsTask()
		{
			LocalNotifications.CancelAll();
			using (new LockingFrame(The.World, "SpamNotificationsTask"))
			{
				const int numMessages = 10;
				for (int m = 0; m < numMessages; ++m)
				{
					string msg = "Message number " + m + ". ";
					for (int r = 0; r < 3; ++r)
						msg = msg + msg;
					LocalNotifications.PostNotification(m, msg, m * 2, 100 + m);
				}
			}

			yield break;
		}
		#endregion

		#region Cheat event city methods to menu labels starting with 'event'
		private void CheatEventCityComplete(City city)
		{
			var data = The.Progress.GetCityData(city);
			var levelGroup = new LevelsGroup(city);
			var cityConfig = CityTools.GetConfig(city);
			var branches = city.GetBranches();

			levelGroup.Load(false, false, null);

			for (int index = 0; index < levelGroup.Count; ++index)
			{
				if (data.Levels.Count <= index)
					data.Levels.Add(new LevelStats());

				var levelStat = data.Levels[index];
				int branchCount = branches.GetValueOrDefault(index);
				if (branchCount > 0)
				{
					levelStat.BranchLevels = new List<LevelStats>();
					foreach (var level in levelStat.BranchLevels)
						level.rating = 3;

					for (int j = 0; j < branchCount; j++)
						levelStat.BranchLevels.Add(new LevelStats { rating = 3 });
				}

				levelStat.rating = 3;
			}

			foreach (var level in data.Levels)
				level.rating = 3;

			while (data.Levels.Count < levelGroup.Count)
				data.Levels.Add(new LevelStats { rating = 3 });


			var countOfSOLevels = cityConfig.ExtraLevels.Count;
			while (data.SecondaryLevels.Count < countOfSOLevels)
			{
				var secondaryLevel = new SecondaryLevel();
				secondaryLevel.Status = SecondaryLevelStatus.Activated;
				data.SecondaryLevels.Add(secondaryLevel);
			}

			for (int index = 0; index < cityConfig.ResourceBuildings.Count; ++index)
			{
				var res = data.ResourceBuildings[index];
				var resDesc = cityConfig.ResourceBuildings[index];
				if (resDesc.SpecificType != ResourceBuildingType.None)
				{
					res.Type = resDesc.SpecificType;
				}
				else
				{
					res.Type = ResourceBuildingType.Industrial;
					res.Level = 2;
				}
			}

			data.ResourcePortConstructed = true;
			data.ResourcePortLevel = 5;

			CheatEventCityBuildAllKBs(city);

		}
		private void CheatEventCityBuildAllKBs(City city)
		{
			var data = The.Progress.GetCityData(city);
			CityConfig cityConfig = CityTools.GetConfig(city);
			data.KeyBuildings = new List<bool>();
			for (int index = 0; index < cityConfig.KeyBuildings.Count; ++index)
			{
				data.KeyBuildings.Add(true);
			}
		}

		private void CheatEventCityAdvanceOneTier(City city)
		{
			var cityData = The.Progress.GetCityData(city);
			var levelsGroup = new LevelsGroup(city);
			var branches = city.GetBranches();
			levelsGroup.Load(false, false, null);
			while (cityData.Levels.Count < levelsGroup.Count)
				cityData.Levels.Add(new LevelStats() { rating = 0, topScore = 0 });
			foreach (var stats in cityData.Levels)
				stats.rating = Math.Min(stats.rating + 1, 3);
			
			foreach (var branch in branches)
			{
				LevelStats levelStats = cityData.Levels[branch.Key];
				if (levelStats.BranchLevels == null)
					levelStats.BranchLevels = new List< LevelStats >();
				List< LevelStats > branchLevels = levelStats.BranchLevels;
				while (branchLevels.Count < branch.Value)
				{
					branchLevels.Add(new LevelStats());
				}
			}

			foreach (var stats in branches.SelectMany(branch => cityData.Levels[branch.Key].BranchLevels))
				stats.rating = Math.Min(stats.rating + 1, 3);
		}


		private void ActivateEventCityCheat(City city, bool deactivateOther)
		{
			if (deactivateOther)
			{
				foreach (var c in Toolbox.GetEnumValues<City>().Where(c =>
					c.IsAvailable() && c.IsEventCity() && c.IsUnlockedByPromo() &&
					!c.IsReskinnableCity()))
					c.SetPromoUnlock(new CityUnlockRange());
			}

			city.SetPromoUnlock(new CityUnlockRange
			{
				Begin = TimeServer.GetTime(),
				End = TimeServer.GetTime().Add(TimeSpan.FromDays(1))
			});
			city.Data(The.Progress).ChallengeFinishDate = DateTime.MinValue;
			city.Data(The.Progress).EndMessageShown = false;
			Reopen();
		}
		#endregion
		#endregion

		void UpdateRenratecInterstitial()
		{
			var allPromos = new List<RenratecCrossPromoGames>();

			var enableShowAd = true;
			if (allPromos.Count > 0)
			{
				int h = TimeServer.GetTime().Hour;
				selectedPromo = allPromos[h % allPromos.Count];
				if (selectedPromo != RenratecCrossPromoGames.None)
				{
					string animName = Enum.GetName(typeof(RenratecCrossPromoGames), selectedPromo);
					Root["RenratecImage"].RunAnimation(animName);
				}
			}
			else
			{
				enableShowAd = false;
				selectedPromo = RenratecCrossPromoGames.None;
			}
			// test internet on iOS device
			if (!Toolbox.IsNetworkAvailable())
				enableShowAd = false;
			Root["RenratecBtn"].Visible = enableShowAd;
		}

		void ShowRenratecInterstitial()
		{
			// test internet on iOS device
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog(Layer.Alert);
				Root["RenratecBtn"].Visible = false;
				return;
			}
			Root["RenratecBtn"].Visible = false;
		}

		/// <summary>
		/// Loads all unattached bundles from FileServer.
		/// </summary>
		private void LoadAllBundles()
		{
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog(Layer.Alert);
				return;
			}

			The.World.Tasks.Add(LoadAllBundlesTask());
		}

		/// <summary>
		/// Attaches all bundles that were not attached before.
		/// </summary>
		private IEnumerator<object> LoadAllBundlesTask()
		{
			foreach(var bundle in DLCBundles.All)
			{
				Debug.Write("Loading bundle {0}", bundle.Id);
				if (bundle.Downloading || bundle.Attach()) continue;

				bundle.StartDownload(false, true);
				while (bundle.Downloading)
					yield return null;
				Debug.Write("Bundle {0} Loaded", bundle.Id);
			}
		}

		private void UnlockAllCities()
		{
			AllCitiesAreUnlocked = true;
			Reopen();
		}

		#region Cheat help methods


		/// <summary>
		/// Gets the City Info gotten from the city, if the city does not exist it will throw an exception.
		/// </summary>
		/// <param name="city">The city to be selected.</param>
		/// <returns>The city info.</returns>
		/// 
		public CityInfo GetCityInfo(City city)
		{
			return cityInfoChain[city];
		}


		/// <summary>
		/// Tries to get the city info from the city.
		/// </summary>
		/// <param name="city">The city to be searched.</param>
		/// <param name="info">The CityInfo to be gotten.</param>
		/// <returns>True if the info was able to be retrieved.</returns>
		public bool TryGetCityInfo(City city, out CityInfo info)
		{
			return cityInfoChain.TryGetValue(city, out info);
		}



		#endregion
		#region CityInfos
		/// <summary>
		/// Gets the current city info.
		/// </summary>
		/// <returns> returns the CityBaseInfo for the current city accounting for completing the city.</returns>
		public CityInfo GetCurrentCityInfo()
		{
			City city = The.Progress.GetCurrentCity();
			try
			{
				CityInfo cityInfo = cityInfoChain[city];
				// WARNING: if the city is completed, display coming soon
				if (cityInfo.IsCompleted())
				{
					return comingSoonCityInfo;
				}
				else
				{
					return cityInfo;
				}
			}
			catch (KeyNotFoundException exc)
			{
				Logger.Write("CityInfoChain: {0}", string.Join(",", cityInfoChain.Select(s => s.OriginalId).ToArray()));
				Logger.Write("CurrentCity: {0}", city);
				throw;
			}
		}

		public bool IsComingSoonCityInfo(CityInfo cityInfo)
		{
			return cityInfo == comingSoonCityInfo;
		}

		/// <summary>
		/// Gets the last city info.
		/// </summary>
		/// <returns> The CityInfo for the last city.</returns>
		public CityInfo GetLastCityInfo()
		{
			return cityInfoChain.Last(city => city is ActualCityInfo);
		}
		#endregion

		#region Open Map

		public void Reopen()
		{
			// By default don't open any popups after reopen
			Reopen(false);
		}
		
		private void ReopenClosedMap()
		{
			if (IsClosed || closing)
			{
				var newMap = Create(false, false, false, false, false, false, gm =>
				{
					SyncSidePanelOnNewGlobalMap(gm);
					gm.SelectSidePanelPage(activeSidePanelPage);
					var cityInfo = GetSelectedCity();
					if (!gm.cityInfoChain.Contains(cityInfo))
						cityInfo = gm.GetCurrentCityInfo();
					gm.SelectCity(cityInfo, true);
					// Scroll to same place that player had scrolled list before
					gm.cityListView.ScrollTo(cityListView.ScrollPosition, true);
					gm.boatListView.ScrollPosition = boatListView.ScrollPosition;
					gm.allowToShowDialogs = true;
				});

				TransitionScreen.Transit("Shell/LoadingCrossfade", newMap.WaitTillLoaded());
			}
		}

		public IEnumerator<object> ReopenAfterLoadTask(bool showPopups, bool showMainMenu)
		{
			yield return Task.WaitWhile(() => !IsLoaded);
			Reopen(showPopups, showMainMenu);
		}

		public void Reopen(bool showPopups, bool showMainMenu = false)
		{
			if (closing) return;

			if (!IsLoaded)
			{
				if (!Root.Tasks.AnyTagged(ReopenAfterLoadTaskTag))
					Root.Tasks.Add(ReopenAfterLoadTask(showPopups, showMainMenu), ReopenAfterLoadTaskTag);
				return;
			}

			if (Root.Visible && Root.Parent != null)
			{
				Close();
				var newMap = Create(showMainMenu, showPopups, false, false, false, false, gm =>
				{
					gm.SelectSidePanelPage(activeSidePanelPage);
					CityInfo cityInfo = GetSelectedCity();
					// we should never create new instance of BuildYourIslandCityInfo.
					if (!gm.cityInfoChain.Contains(cityInfo) ||
						cityInfo == buildYourIslandCityInfo ||
						cityInfo is Match.Events.GummyOlympics.GummyOlympicsCityInfo)
						cityInfo = gm.GetCurrentCityInfo();							// while here is just a guard against crashes.
					if (!showMainMenu)
					{
						gm.SelectCity(cityInfo, true);
						// Scroll to same place that player had scrolled list before
						gm.cityListView.ScrollTo(cityListView.ScrollPosition, true);
						gm.boatListView.ScrollPosition = boatListView.ScrollPosition;
						gm.allowToShowDialogs = true;
					}
					SyncSidePanelOnNewGlobalMap(gm);
				});

				TransitionScreen.Transit("Shell/LoadingCrossfade", newMap.WaitTillLoaded());
			}
			else
				Close();
		}

		IEnumerator<object> ReopenWithoutCrossfade()
		{
			if (closing) yield break;

			if (Root.Visible && Root.Parent != null)
			{
				Close();
				var newMap = Create(false, false, false, false, false, false, gm =>
				{
					SyncSidePanelOnNewGlobalMap(gm);
					gm.SelectSidePanelPage(activeSidePanelPage);
					var cityInfo = GetSelectedCity();
					if (!gm.cityInfoChain.Contains(cityInfo))
						cityInfo = gm.GetCurrentCityInfo();
					gm.SelectCity(cityInfo, true);
					// Scroll to same place that player had scrolled list before
					gm.cityListView.ScrollTo(cityListView.ScrollPosition, true);
					gm.boatListView.ScrollPosition = boatListView.ScrollPosition;
					gm.allowToShowDialogs = true;
				});
				yield return newMap.WaitTillLoaded();
			} else
				Close();
		}

		public void ReopenWithFirstTime()
		{
			if (closing) return;

			if (Root.Visible && Root.Parent != null)
			{
				var parent = Root.Parent;
				var index = parent.Nodes.IndexOf(Root);
				var newMap = Create(true, false, true, true, false, false, newGlobalMap =>
				{
					Close();
					newGlobalMap.Show("Show");
					newGlobalMap.Root.Unlink();
					parent.Nodes.Insert(index, newGlobalMap.Root);
				});
				newMap.OnAfterMapShow += () => Root.Unlink();
			}
			else
				Close();
		}

		private void ReopenWithMainMenu()
		{
			if (closing) return;

			if (Root.Visible && Root.Parent != null)
			{
				var index = Root.Parent.Nodes.IndexOf(Root);
				var newMap = Create(true, false, false, false, false, false, gm =>
				{
					Close();
				});
			}
			else
				Close();
		}

		#endregion

		#region Close Map

		private void BeforeClose()
		{
			RemoveCcsButton();
			closing = true;
		}

		public override void Close()
		{
			if (IsClosed) return;

			BFGPurchaseManager.ProductPurchased -= PurchaseHandler;
			CfgManager.OnConfigReload -= RequestReinitialization;
			DLCBundle.BundleAttached -= DLCBundle_BundleAttached;
			SelectLang.OnLanguageChanged -= ReopenWithoutCrossfade;
			Match.BFGServices.Request.RequestsChanged -= RefreshMsgGroup;
			
			if (!keepCascadeEventScoreOnClose)
				The.EventManager.ActualCascadeEvent.ApplyScoresSilently(this);
			BeforeClose();
			if (TutorialScene.Instance != null)
			{
				TutorialScene.Instance.Close(false);
			}
			
			The.ApplicationData.Save();
			The.SocialManager.ProgressLoaded -= ProgressUpdated;
			The.SocialManager.TrySync();

			foreach (var bundle in cityInfoChain.Select(cityInfo => cityInfo.GetBundle())
						.Where(b => b != null))
			{
				bundle.DownloadCompletionCallback -= BundleDownloadingCompleted;
			}
			preloadedTexturesHandlers.ForEach(t =>
			{
				if (t.Item2)
				{
					Window.Current.InvokeOnRendering(() =>
					{
						t.Item1.Dispose();
					});
				}
			});
			globalMapFlowManager.Dispose();
			badgeManager.Dispose();
			base.Close();
			
			
		}


		/// <summary>
		/// Gets if new arrived boat exists
		/// </summary>
		private bool NewArrivedBoatExists()
		{
			Boat b;
			return TryFindNewArrivedBoat(out b);
		}

		private bool TryFindNewArrivedBoat(out Boat boat)
		{
			boat = boats.FirstOrDefault(b =>
				b.Arrived && !The.Progress.GetCityData(b.cityFrom).BoatArrivalHandled);
			return boat != null;
		}

		/// <summary>
		/// Checks if there's a new event or arrived boats to be sent and flashes side menu if so.
		/// </summary>
		private IEnumerator<object> CheckNewEventsTask()
		{
			while (true)
			{
				if ((The.Progress.HasNewDailyEvent || NewArrivedBoatExists()) 
					&& !sidePanelFlashing
					&& !slideController.IsOpened)
				{
					Root["SidePanelButton"]["Highlight"].RunAnimation("Start");
					sidePanelFlashing = true;
				}
				yield return null;
			}
		}

		#endregion

		private static bool IsCityFullyCompleted(CityInfo cityInfo)
		{
			if (cityInfo is BuildYourIslandCityInfo)
				return false;
			if (cityInfo is Match.Events.GummyOlympics.GummyOlympicsCityInfo gummyOlympicsInfo)
				return gummyOlympicsInfo.IsFullCompleted();
			
			if (!cityInfo.IsAvailable())
				return false;
			if (cityInfo.City.IsChallengeCity())
				return CityTools.IsChallengeFinished(cityInfo.City);
			if (cityInfo.IsReskinnable())
				return ReskinnableCityConfig.GetConfig(cityInfo.City).IsCompleted();
			if (cityInfo.City.IsTimeGateCity())
			{
				var cityData = CityExtensions.Data(cityInfo.City, The.Progress);
				return cityData.KeyBuildings?.Any() == true && cityData.KeyBuildings.All(b => b);
			}
			return CityTools.Is100PercentComplete(cityInfo.City);
		}
	}
}
