/*
 * Runs much of the city map dialog: choosing a lottery prize, timing popups, drawing the tiled
 * background grid with its locked and unlocked masks, wiring HUD buttons and the exit back to the
 * global map, and building passport goals. Popup tasks poll CanShowPopups and then assign
 * childDialog, the shared slot for the next child dialog. The grid setup stores a Rendered handler
 * that reads the transition fields (gridTransitionFraction, gridTransitionFromMask) on every
 * frame, while UpdateGridMask rewrites both grids' masks from key building progress.
 * CreatePassportGoals clears OnRefreshPassportGoals before adding its handlers, so
 * RefreshPassportGoals reruns only the current set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tournament;
using Match.Tutorial;
using Match.Passport;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Returns prizes[0] unless every boost condition holds: this is the current city, a next
		/// key building exists that has not already been boosted, and the stored activity timestamp
		/// is at least 7 days old. The list must not be empty, because the fallback indexes it.
		/// </summary>
		private PrizeData ChooseLotteryPrize(List<PrizeData> prizes)
		{
			if (city == The.Progress.GetCurrentCity() && firstNotBuiltKeyBuildingId >= 0 && firstNotBuiltKeyBuildingId > cityData.LastResourceBoostKeyBuildingId && The.ApplicationData.ActivityTimestamp.HasValue && (TimeServer.GetTime() - The.ApplicationData.ActivityTimestamp.Value).TotalDays >= 7)
			{
				KeyBuildingDesc kb = cityConfig.KeyBuildings[firstNotBuiltKeyBuildingId];
				int missings = 0;
				if (cityData.TechResources < kb.CostTech) {
					missings++;
				}
				if (cityData.ScienceResources < kb.CostScience) {
					missings++;
				}
				if (cityData.ArtResources < kb.CostArt) {
					missings++;
				}
				// Only one resource is boosted, in the fixed order tech, science, art. Art is
				// boosted only when tech and science both already cover the building's cost.
				PrizeData chosenPrize = null;
				if (cityData.TechResources < kb.CostTech) {
					int give = CalcLotteryResourceBoost(cityData.TechResources, kb.CostTech);
					if (give > 0) {
						// A prize from the list with the same animation name and amount is reused.
						// Otherwise a new prize is built whose action adds give to the city's
						// tech.
						chosenPrize = FindPrize(prizes, "ResTech", give) ?? new PrizeData(0, "ResTech", PrizeCategory.Resources, null, () => { cityData.TechResources += give; }, give);
					}
				} else if (cityData.ScienceResources < kb.CostScience) {
					int give = CalcLotteryResourceBoost(cityData.ScienceResources, kb.CostScience);
					if (give > 0) {
						chosenPrize = FindPrize(prizes, "ResScience", give) ?? new PrizeData(0, "ResScience", PrizeCategory.Resources, null, () => { cityData.ScienceResources += give; }, give);
					}
				} else if (cityData.ArtResources < kb.CostArt) {
					int give = CalcLotteryResourceBoost(cityData.ArtResources, kb.CostArt);
					if (give > 0) {
						chosenPrize = FindPrize(prizes, "ResArt", give) ?? new PrizeData(0, "ResArt", PrizeCategory.Resources, null, () => { cityData.ArtResources += give; }, give);
					}
				}
				if (chosenPrize != null)
				{
					Logger.Write("Used resource boost for key building {0}: {1} {2}", firstNotBuiltKeyBuildingId, chosenPrize.Animation, chosenPrize.ResourceAmount.Localize());
					// Recording the building id stops a second boost for the same building.
					// Resetting the timestamp starts a new 7-day wait.
					cityData.LastResourceBoostKeyBuildingId = firstNotBuiltKeyBuildingId;
					The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();
					return chosenPrize;
				}
			}
			return prizes[0];
		}

		/// <summary>
		/// Yields a 0.8f wait on each pass until popups are allowed, then runs KeptUpdate once.
		/// </summary>
		IEnumerator<object> ShowKeptUpdateTask()
		{
			do
			{
				yield return (0.8f);
			}
			while (!CanShowPopups());

			KeptUpdate();
		}

		void CreateConnectCTADialog()
		{
			childDialog = new FBCallToAction(city.KontagentName());
		}

		/// <summary>
		/// Waits until popups can show and the player is not connected, then counts one event
		/// toward the connect prompt.
		/// </summary>
		protected IEnumerator<object> ShowConnectCTATask()
		{
			do
			{
				yield return (0.5f);
			}
			while (!CanShowPopups() || The.SocialManager.IsConnected);
			
			var doSaveData = false;
			var time = TimeServer.GetTime();
			// Both counters at zero means no session has started, so the current time starts one.
			if (The.ApplicationData.ConnectCTADisplays == 0 &&
			    The.ApplicationData.ConnectCTAEventCounter == 0)
			{
				The.ApplicationData.ConnectCTASessionStartTime = time;
				doSaveData = true;
			}
			else if ((time - The.ApplicationData.ConnectCTASessionStartTime).TotalSeconds >=
			         The.Config.ConnectCTASessionDuration)
			{
				The.ApplicationData.ConnectCTASessionStartTime = time;
				The.ApplicationData.ConnectCTADisplays = 0;
				The.ApplicationData.ConnectCTAEventCounter = 0;
				doSaveData = true;
			}
			// Once the display limit is reached, no more events are counted until the session
			// expires. For example, with a display interval of 3, the 3rd and 6th events create
			// the dialog.
			if (The.ApplicationData.ConnectCTADisplays < The.Config.ConnectCTAMaxDisplaysPerSession)
			{
				The.ApplicationData.ConnectCTAEventCounter++;
				if (The.ApplicationData.ConnectCTAEventCounter >=
				    The.Config.ConnectCTADisplayEachAfterNumEvents)
				{
					The.ApplicationData.ConnectCTAEventCounter = 0;
					The.ApplicationData.ConnectCTADisplays++;
					CreateConnectCTADialog();
				}
				doSaveData = true;
			}
			// Saves only when a counter or the session start time changed.
			if (doSaveData)
				The.ApplicationData.Save();
		}

		/// <summary>
		/// Builds a Grid from the image cells that are children of root, then removes them and
		/// draws the grid itself each frame.
		/// </summary>
		private Grid SetupGrid(Widget root)
		{
			var scale = 1.6f;
			if (city == City.Johannesburg)
			{
				scale = 1;
			}
			var cellSize = root["11"].Size;
			// Rounds the cell count up to cover partial cells. For example, a 1000x600 root with
			// 256x256 cells gives a 4x3 grid.
			var cells = Toolbox.CeilingVector(root.Size/cellSize);
			var grid = new Grid(cells);

			int cols = cells.X;
			int rows = cells.Y;

			for (int i = 0; i < cols; i++)
			{
				grid.SetColumnPosition(i, cellSize.X*i);
			}

			for (int i = 0; i < rows; i++)
			{
				grid.SetRowPosition(i, cellSize.Y*i);
			}

			// The closing boundaries use the real size of the last cell, which can be smaller than
			// cellSize. This relies on the child order: index cols-1 for the last column and
			// cols*rows-1 for the last cell.
			grid.SetColumnPosition(cols, cellSize.X * (cols-1) + (int)root.Nodes[cols-1].AsWidget.Width);
			grid.SetRowPosition(rows, cellSize.Y * (rows - 1) + (int)root.Nodes[cols * rows - 1].AsWidget.Height);

			for (int i = 0; i < cells.X; i++)
				for (int j = 0; j < cells.Y; j++)
				{
					// Cell names join the 1-based row with the 1-based column. For example, column
					// i=2 in row j=0 looks up "13".
					var img = root[(j + 1) + (i + 1).ToString()] as Image;
					grid.SetupCell(i, j, img.Texture, img.UV0, img.UV1);
					// Unlinked so that only the grid draws the cell texture.
					img.Unlink();
				}

			(root as Frame).Rendered += () =>
			{
				// View bounds are divided by the map scale: 1.6 by default and 1 for Johannesburg.
				var mins = viewMins / scale;
				var maxs = viewMaxs / scale;

				// During a transition, the unlocked grid draws first with the previous mask fully
				// opaque, then with its current mask at alpha 1 - fraction. At fraction 0.25, the
				// new mask is 75% opaque.
				if (gridTransitionFraction > 0 && grid == gridUnlocked)
				{
					var oldTexture = grid.MaskTexture;
					var oldCellMask = grid.CellMask;
					grid.MaskTexture = gridTransitionFromTex;
					grid.CellMask = gridTransitionFromMask;
					grid.Draw(mins, maxs, Color4.White);
					grid.MaskTexture = oldTexture;
					grid.CellMask = oldCellMask;
					grid.Draw(mins, maxs, Color4.FromFloats(1, 1, 1, 1 - gridTransitionFraction));
				} 
				else if (gridTransitionFraction > 0 && grid == gridLocked)
				{
					var oldCellMask = grid.CellMask;
					// The locked grid temporarily merges in the inverse of the previous mask. The
					// original cell mask is restored right after drawing.
					grid.CellMask = Grid.MergeMasks(oldCellMask, Grid.InverseMask(gridTransitionFromMask));
					grid.Draw(mins, maxs, Color4.White);
					grid.CellMask = oldCellMask;
				}
				else
				{
					grid.Draw(mins, maxs, Color4.White);
				}
			};
			return grid;
		}

		private void UpdateGridMask()
		{
			// Las Vegas instead counts only the leading run of built states. For example, Built,
			// Built, other, Built gives 2.
			int bonusBuildingsCount = cityData.KeyBuildings.Count(b=>b);
			if (city == City.LasVegas) {
				bonusBuildingsCount = 0;
				foreach (int buildState in CityConfigs.GetLVConfig().KBBuildStates) {
					if (buildState != (int)DepartmentExtensions.BUILD_STATE.Built) {
						break;
					}
					bonusBuildingsCount++;
				}
			}
			int totalCount = 0;
			// Special handling because of ability for LasVegas to be locked while it still has a few buildings
			if (city == City.LasVegas) {
				gridUnlocked.MaskTexture = null;
				if (bonusBuildingsCount != 0) {
					totalCount = bonusBuildingsCount;
					gridUnlocked.MaskTexture = CityExtensions.CreateMapMask(city, totalCount);
				}
				totalCount--;
			} else {
				if (city.IsSydneyNew() || city == City.NorthPole2) {
					totalCount = bonusBuildingsCount;
				} else {
					// Other cities reveal one area past the built count, capped at the number of
					// key buildings. For example, 2 built of 5 gives 3, and 5 of 5 gives 5.
					totalCount = Math.Min(bonusBuildingsCount + 1, cityConfig.KeyBuildings.Count);
				}
				gridUnlocked.MaskTexture = CityExtensions.CreateMapMask(city, totalCount);
			}
			gridUnlocked.CellMask = Grid.GetMask(city, totalCount);
			// The locked grid always covers exactly the cells the unlocked grid leaves out.
			gridLocked.CellMask = Grid.InverseMask(gridUnlocked.CellMask);
		}

		IEnumerator<object> ShowConnectToDownloadAssetsMsgTask()
		{
			// After a 1 second delay, checks every frame until popups are allowed and no
			// fly-to-target animation is running.
			yield return 1.0f;
			while (!CanShowPopups() || flyingToViewTarget) yield return null;
			childDialog = new AlertDialog("[11934]Connect to download the remaining assets", false);
		
			connectToDownloadAssetsMsgShown = true;
		}

		private void UpdateResourceExchangeButton()
		{
			// Las Vegas and cities without a trade center keep the exchange group unchanged.
			if (city == City.LasVegas || !city.IsTradeCenterAllowed()) return;
			if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
			{
				Root["ExchangeGroup"].Visible = true;
				// The "Show" animation plays only until one run has stopped and set the flag.
				// After that, "Def" is used.
				if (!The.ApplicationData.PlayedResourceExchangeAnimation)
				{
					Root["ExchangeGroup"].RunAnimation("Show");
					Root["ExchangeGroup"].AnimationStopped += () =>
						{
							The.ApplicationData.PlayedResourceExchangeAnimation = true;
						};
				}
				else
				{
					Root["ExchangeGroup"].RunAnimation("Def");
				}
				MakeResourceExchangeBuilt.SafeInvoke();
			}
			else
			{
				Root["ExchangeGroup"].Visible = false;
			}
		}

		private void HandleResourceExchangeTutorial()
		{
			if (city == City.LasVegas || !city.IsTradeCenterAllowed()) return;
            // Shows the tutorial only once, only while this is the top dialog with no active
            // camera and not closing. It is marked as shown before the tutorial dialog is created.
            if (!TutorialTypeExtensions.IsShown(TutorialType.ResourceExchangeButton) && IsTopDialog() && camera == null && !closing)
			{
				TutorialTypeExtensions.SetAsShown(TutorialType.ResourceExchangeButton, null);
				var data = new TutorialData
				{
					ForceLeftHighTarget = true,
						Text = "[63]From now on you can buy and sell resources using Resource Exchange!", Highlight = Highlight.Arrow,
						HighlightPositionFunc =
							() => Root["BtnExchange"].CalcPositionInSpaceOf(The.World)
				};
				NewTutorialDialog(data, city);
			}
		}

		private void GotLotteryResources(int gold, int tech, int sci,int art)
		{
			// Without a last bullet, no animation plays.
			var fly = GetLastBullet();
			if (fly != null)
			{
				ZoomAndFlyTo(fly, -1, false, false);
				SetupGenericGoldContainer(fly, new Vector2(0, -50));
				if (gold > 0)
				{
					// Gold drops one particle per coin, clamped to 1..30. Other resources drop one
					// per 200 units, clamped the same way. For example, tech 1500 gives 7, 100
					// gives 1, and 10000 gives 30.
					DropResourcesHelper(genericGoldContainer, gold.Clamp(1, 30), FlyResourceType.Gold);
				}
				if (sci > 0)
				{
					DropResourcesHelper(genericGoldContainer, (sci / 200).Clamp(1, 30), FlyResourceType.Science);
				}
				if (tech > 0)
				{
					DropResourcesHelper(genericGoldContainer, (tech / 200).Clamp(1, 30), FlyResourceType.Tech);
				}
				if (art > 0)
				{
					DropResourcesHelper(genericGoldContainer, (art / 200).Clamp(1, 30), FlyResourceType.Art);
				}
			}
		}

		private void ShowPopupTip(string msg, bool asAlert=false)
		{
			var root = GetResBar();
			var frame = root["ResToFurtherCityTip"]; 
			if (asAlert)
			{
				// Layer 27 lifts the tip above open dialogs. It is not reset when asAlert is
				// false.
				frame.Layer = 27; // higher than dialog
			}
			frame["Tip"].Text = msg;
			frame.RunAnimation("Show");
		}

		protected override bool HandleAndroidBackButton()
		{
			// Back closes the goals panel first, then the in-game menu, and only then exits. It
			// always reports the press as handled.
			if (goals != null && goals.Opened)
			{
				goals.Opened = false;
			}
			else if (inGameMenuControl.Opened)
			{
				inGameMenuControl.Hide();
			}
			else if (!disableBackButtonHandling)
			{
				OnBtnExitToMenuClick();
			}
			return true;
		}

		protected void OnBtnExitToMenuClick()
		{
			// The closing flag set by OnClosing blocks a second exit during the crossfade.
			if (closing) return;
			
			OnClosing();
			
			inGameMenuControl.DisableClicks = true;
			new ScreenCrossfadeScene("Shell/LoadingCrossfadeCloudsBack", () => 
			{
				OnExitedByMenu();
				Close();
				// After closing, opens the global map. A promo city is selected first if possible;
				// otherwise this city if it is available and is not a locked event city, else the
				// current city. A completed mutable city gets no selection.
				var map = new GlobalMap(false, true, false);
				map.placementKind = placementForNextGlobeEnter;
				if (!map.TrySelectAnyPromoCity(true))
				{
					var activable = city.IsAvailable() && (!city.IsEventCity() || CityTools.IsUnlockedByPromo(city));
					if (!city.IsMutableCity() || !MutableCity.IsCompleted())
						map.SelectCity(activable ? map.GetCityInfo(city) : map.GetCurrentCityInfo(), true, true, true);
				}
				map.FadeIn();
			});
		}

		protected virtual void OnExitedByMenu ( ) { }

		protected virtual void OnUiHide ( ) {
			ccsForceHide = true;
		}
		
		protected virtual void OnUiShow ( ) {
			ccsForceHide = false;
		}

		protected virtual void OnClosing()
		{
			// The ccs button is kept when the global map is already the top dialog.
			if (!(Dialog.GetTopDialog() is GlobalMap))	RemoveCcsButton();
			The.Config.OnReload -= OnConfigReloaded;
            // Other handlers, such as the tutorial check, read closing to skip work.
            closing = true;
		}

		private void OnBtnLivesClick()
		{
			// Lives can be restored only when they are restorable and not infinite. Otherwise the
			// life ability is offered, if not bought and the network is up.
			if (The.Progress.CanRestoreLives() && !The.Progress.InfiniteLives())
			{
				childDialog = NeedLives.Show(city, () =>
					{
						SaveViewPosAndApplicationData(true);
						LivesChanged();
						RefreshMoneyAndResources(false, RefreshFlags.Gold);
					}, BuyLivesKontagentEventHandler);
			}
			else if(!The.Progress.IsPurchased("AbilityLife") && Toolbox.IsNetworkAvailable())
			{
				childDialog = new BuyLifeLifter(() =>
					{
						LivesChanged();
					});
			}
		}

		private void OnBtnExchangeClick(string source)
		{
			OnBtnExchangeClick(null, source);
		}

		private void OnBtnExchangeClick(Action<Shop> opened, string source)
		{
			// Page 2 is the store page this handler opens.
			OpenStore(2, null, false, opened, source);
		}
		
		private void OnBtnStarterPackClick() {
			// Shown only if the starter pack is not yet bought, unless it is forced active.
			if (The.Application.StarterPackActiveForcedly || !The.Progress.IsPurchased("StarterPack")) Shop.Prepare(() => {
					childDialog = new StarterPackOffer();
				});
		}

		private void OnBtnStoreClick()
		{
			OpenStore(storeSalePage, null, false, null, "store_button");
		}

		/// <summary>
		/// Page -1 keeps the stored store page, except offline, where page 1 is used.
		/// </summary>
		public void OpenStore(int page, PowerUpType? forPowerUp = null, bool openDedicatedDialog = false, Action<Shop> opened = null, string source = null)
		{
			Shop.Prepare(() =>
				{
					if (page != -1)
					{
						The.ApplicationData.StorePage = page;
					}
					else if(!Toolbox.IsNetworkAvailable())
					{
						The.ApplicationData.StorePage = 1;
					}
                    var shop = new Shop(city, (sender, auto) =>
					{
						// If the map closed while the shop was open, a new map for this city
						// (argument -2) is inserted after the shop. Otherwise the hidden map is
						// shown again and refreshed.
						if (IsClosed)
						{
							Create(city, -2).InsertAfter(sender);
						}
						else
						{
							Root.Visible = true;
							RefreshMoneyAndResources();
							LivesChanged();
							UpdateResourceExchangeButton();
						}
						Toolbox.LogCustomPlacement("map_open");
					});
					shop.openedFrom = source;
					shop.OnAfterShow = () =>
						{
							// The map root stays hidden while the shop is on screen.
							Root.Visible = false;
						};
					if (forPowerUp != null)
					{
						shop.ScrollTo(forPowerUp.Value, openDedicatedDialog);
                    }
					shop.BonusLevelPlayRequested += Close;
					shop.BonusLevelPlayRequested += Close;
					shopButtonHighlight = false;
					opened.SafeInvoke(shop);
                });
		}

		private void CreateTierGoals()
		{
			// Walks levels in blocks of 10 and returns at the first level with tier 0. Each
			// complete block reports its count of tier-3 levels times 10. For example, 7 such
			// levels gives 70. A block containing a tier-0 level is never reported.
			for (var lvl = 0; true; lvl += 10)
			{
				int count100Percent = 0;

				for (var j = 0; j < 10; j++)
				{
					var tier = GetTier(lvl + j);
					if (tier == 0)
					{
						return;
					}
					if (tier >= 3)
					{
						count100Percent += 1;
					}
				}
				if (count100Percent > 0)
				{
					var id = city.CoinAchievementId(lvl / 10);
					if (id != null)
						Achievements.ReportAchievement(id, count100Percent * 10);
				}
			}
		}

		void SetupFlyAndZoomCycler(Goal goal, IEnumerable<Widget> targets)
		{
			// The enumerator lives in the click closure, so each click moves to the next target.
			var enumerator = targets.GetEnumerator();
			goal.Clicked = () =>
			{
				if (!lockDragging)
				{
					if (!enumerator.MoveNext())
					{
						// At the end, the targets are enumerated again. Because the sequences are
						// lazy, finished targets drop out. An empty sequence makes the click do
						// nothing.
						enumerator = targets.GetEnumerator();
						if (!enumerator.MoveNext())
							return;
					}
					ZoomAndFlyToFromGoal(enumerator.Current);
				}
			};
		}

		IEnumerable<Widget> LevelsAtTier(int tier)
		{
			for (int i = 0; i < levels.Count; i++)
			{
				// Yields each visible unlocked main level bullet at the given tier, followed by
				// that level's matching branch bullets.
				if (cityData.IsLevelUnlocked(i) && cityData.GetTier(i) == tier && i < bullets.Count && bullets[i].GloballyVisible)
				{
					yield return bullets[i];
				}
				int branchLength;
				if (branches.TryGetValue(i, out branchLength))
					for (int j = 0; j < branchLength; j++)
					{
						List<Button> tierBranches;
						if (cityData.IsLevelUnlocked(i, j) && cityData.GetTier(i, j) == tier && branchBullets.TryGetValue(i, out tierBranches) && j < tierBranches.Count && tierBranches[j].GloballyVisible)
						{
							yield return tierBranches[j];
						}
					}
				
			}
		}

		/// <summary>
		/// Yields every unfinished item in the city in this order: levels below tier 3, unbuilt key
		/// buildings, non-activated secondary levels, the resource port if unbuilt or not at
		/// maximum level, then farms below level 2 and towers.
		/// </summary>
		IEnumerable<Widget> GoalsFor100PercentCompletion()
		{
			for (int i = 0; i < levels.Count; i++)
			{
				if (cityData.IsLevelUnlocked(i) && cityData.GetTier(i) < 3 &&
				    i < bullets.Count && bullets[i].GloballyVisible)
				{
					yield return bullets[i];
				}
				int branchLength;
				if (branches.TryGetValue(i, out branchLength))
					for (int j = 0; j < branchLength; j++)
					{
						List<Button> tierBranches;
						if (cityData.IsLevelUnlocked(i, j) && cityData.GetTier(i, j) < 3 &&
						    branchBullets.TryGetValue(i, out tierBranches) && j < tierBranches.Count && tierBranches[j].GloballyVisible)
						{
							yield return tierBranches[j];
						}
					}
			}
			for (int i = 0; i < cityConfig.KeyBuildings.Count; i++)
			{
				if (!cityData.IsKeyBuildingConstructed(i))
				{
					var target = map.TryFind<Widget>($"Building_{i + 1}Ani");
					if (target != null) yield return target;
				}
			}
			for (int i = 0; i < cityData.SecondaryLevels.Count; i++)
			{
				var status = cityData.SecondaryLevels[i].Status;
				if (status != SecondaryLevelStatus.Activated)
				{
					var target = map.TryFind<Widget>("SecondGoal_" + cityConfig.ExtraLevels[i].Level);
					if (target != null)
					{
						// Closed levels point to the scientist button and unlocked ones to the
						// card button. Other statuses yield nothing.
						switch (status)
						{
						case SecondaryLevelStatus.Closed: 
							yield return target["ScientistBtn"]; 
							break;
						case SecondaryLevelStatus.Unlocked: 
							yield return target["Cardbtn"]; 
							break;
						}
					}
				}
			}
			// A null capacities array makes the maximum level 0.
			var resourceMaxLevel = The.Config.ResCargoUpgradeCapacities != null ? The.Config.ResCargoUpgradeCapacities.Length : 0;
			if (!cityData.ResourcePortConstructed || cityData.ResourcePortLevel < resourceMaxLevel)
			{
				var target = map.TryFind<Widget>("ResourcesPort");
				if (target != null) yield return target;
			}
			for (int i = 0; i < cityData.ResourceBuildings.Count; i++)
			{
				var res = cityData.ResourceBuildings[i];
				if ((res.Type.IsResourceFarm() && (res.Level < 2)) || res.Type == ResourceBuilding.BuildingType.Tower)
				{
					var target = map.TryFind<Widget>("BuildPlate" + (i + 1));
					if (target != null) yield return target;
				}
			}
		}
		
		protected void RefreshPassportGoals()
		{
			OnRefreshPassportGoals.SafeInvoke();
		}

		void CreatePassportGoals()
		{
			// Cleared first so that repeated calls do not stack refresh handlers.
			OnRefreshPassportGoals = null;
			if (city.IsEventCity() && !CityTools.IsUnlockedByPromo(city) || city.IsMutableCity() || city == Match.City.BalloonRace)
				return;

			if (!Toolbox.IsPassportAvailable())
				return;

			// times holds the count of incomplete levels per tier. A tier is complete when its
			// count is 0.
			var times = CityTools.CalcIncompleteLevelTiers(city, CityTools.GetConfigLight(city), cityData, branches);
			float count = CityTools.CalcNumberOfLevels(city);
			var tierStatus = new bool[]{ times[0] == 0, times[1] == 0, times[2] == 0 };

			bool added100Percent = false;
			// The 100% goal appears only when the top tier is complete and its reward is
			// unclaimed.
			if (!cityData.Claimed100PercentReward && tierStatus[2])
			{
				var goal = goals.CreateGoal(3f, "PassportMissions");
				goal.Slot["Tiers"].RunAnimation("100Percents");
				goal.Slot["BoxGroup"].RunAnimation("Super");

				SetupFlyAndZoomCycler(goal, GoalsFor100PercentCompletion());

				// On refresh, the goal is removed once claimed. Otherwise its progress is updated,
				// and when the reward is complete, clicking opens the passport instead of cycling
				// targets.
				OnRefreshPassportGoals += () =>
					{
						if (cityData.Claimed100PercentReward || city.IsEventCity() && !CityTools.IsUnlockedByPromo(city))
						{
							goals.RemoveGoal(goal);
							return;
						}

						var reward = CityTools.GetCompletionStatus(city).FullCompletion;
						goal.Progress = Reward100Percent.GetProgressFraction(city);

						if (reward.IsCompleted)
						{
							goal.Clicked = null;
							goal.Slot.RunAnimation("Claim");
							goal.Slot["BtnClaim"].Clicked = OpenPassportAtThisCity;
						}
					};
				// Runs once immediately so the new goal starts with current progress.
				OnRefreshPassportGoals();
				if (CityTools.Is100PercentComplete(city))
					added100Percent = true;
			}
			var prefix = new[] { "1st", "2nd", "3rd" };
			var suffix = new[] { "Small", "Medium", "Large" };
			// Goes from the highest tier down. A tier is offered if it is unclaimed and the tier
			// below it is complete; tier 0 is always eligible.
			for (int i = 2; i >= 0; i--)
			{
				var tier = i;
				if (!cityData.HasClaimedTierReward(tier) && (tier == 0 || tierStatus[tier - 1]))
				{
					// After one claimable goal is added, complete lower tiers are skipped.
					if (!(tierStatus[tier] && added100Percent))
					{
						var goal = goals.CreateGoal(3f, "PassportMissions");

						if (NormalLevelTracker.TierLocked(city, cityData.Levels.Count))
						{
							goal.Slot["Tiers"].RunAnimation("NoTiers");
						}
						else
						{
							goal.Slot["Tiers"].RunAnimation(prefix[tier]);
						}

						goal.Slot["BoxGroup"].RunAnimation(suffix[tier]);
						// For example, 30 incomplete levels out of 120 gives a progress of 0.75.
						goal.Progress = (1 - (times[tier] / count));
						if (tierStatus[tier])
						{
							added100Percent = true;
							goal.Slot.RunAnimation("Claim");
							goal.Slot["BtnClaim"].Clicked = OpenPassportAtThisCity;
							OnRefreshPassportGoals += () =>
								{
									if (cityData.HasClaimedTierReward(tier) || city.IsEventCity() && !CityTools.IsUnlockedByPromo(city)) goals.RemoveGoal(goal);
								};
						}
						else
						{
							SetupFlyAndZoomCycler(goal, LevelsAtTier(tier));
						}
					}
				}
			}
		}

		protected void ShowCasinoDialog()
		{
			// Las Vegas flags its slot machine for the HUD and clears the flag in the close
			// callback. Other cities refresh money and resources on close.
			if (city == City.LasVegas)
			{
				isLVSlotMachineShown = true;
				RefreshHud();
				var dialog = new LasVegasSlotMachineNew(() => {
					isLVSlotMachineShown = false;
					RefreshHud();
				});
				childDialog = dialog;
			}
			else
			{
				var dialog = new SlotMachine(city, RefreshMoneyAndResources);
				childDialog = dialog;
			}
		}

		void CreateResourceBuildings()
		{
			int n = cityConfig.ResourceBuildings.Count;
			// Adds blank entries until every configured building has data, then binds each
			// "BuildPlateN" widget by index.
			while (cityData.ResourceBuildings.Count < n)
				cityData.ResourceBuildings.Add(new ResourceBuilding());
			for (int i = 0; i < n; i++)
            {
				var resourceBuild = map["BuildPlate" + (i + 1)];
				SetupResourceBuilding(i, resourceBuild);
            }
        }
	}
}
