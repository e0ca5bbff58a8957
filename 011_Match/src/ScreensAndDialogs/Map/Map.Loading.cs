/*
 * Loads and sets up the city map dialog as a coroutine in two phases: LoadMapTask waits for city
 * assets and builds the HUD components, then InitMapTask builds the resource bar, camera, inner
 * map scene, bullets, buildings and goals. Both phases share the dialog's fields: loaders are
 * awaited, their assets are taken, and the loader fields are set to null. Later steps read what
 * earlier steps stored, such as resBar, map, Camera and BulletsController. If the inner map fails
 * to load, setup stops early and the dialog is marked invalid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.AnimationAcceleration;
using Match.Components;
using Match.Passport;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, Match.BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		/// <summary>
		/// Runs the two loading phases one after the other, because InitMapTask needs the
		/// components, levels and goals that LoadMapTask creates.
		/// </summary>
		private IEnumerator<object> LoadingAsync()
		{
			yield return LoadMapTask();
			yield return InitMapTask();
		}

		/// <summary>
		/// Waits for the city asset bundle and builds the HUD pieces that do not depend on the
		/// inner map scene: the reward dialog, goals list, lives, shop, passport and message
		/// button. The plain yields in between spread this work over several frames.
		/// </summary>
		private IEnumerator<object> LoadMapTask()
		{
			borderSprite = new SerializableSprite(CityExtensions.GetMapBorderSpritePath(city));
			yield return cityStuffLoader.WaitLoadedTask();
			cityStuff = cityStuffLoader.Asset;
			cityStuffLoader = null;
			animationAccelerator = new AnimationAccelerator(5f, 1f);
			skipAnimationGroup = Root["SkipAniButtonGroup"];
			skipAnimationGroup.Visible = true;
			skipAnimationGroup.RunAnimation("Hidden");
			// A claim-rewards dialog is made only when a level tracker payload came with the
			// dialog. It is fully loaded before the map continues, and its badge task then runs on
			// that dialog's own task list.
			if (levelTrackerPayload != null)
			{
				levelTrackerPayload.ClaimRewardsDialog = new Match.RewardDialogs.ClaimRewards(city, levelTrackerPayload.Rewards);
				levelTrackerPayload.ClaimRewardsDialog.StartLoading();
				yield return levelTrackerPayload.ClaimRewardsDialog.WaitTillLoaded();
				levelTrackerPayload.ClaimRewardsDialog.Root.Tasks.Add(ShowClaimRewardsBadgesTask);
			}
			if (city.IsShowingGoalsList())
			{
				goals = new MapGoals(city, Root["GlobalGoalsGroup"]);
				bool shown = true;
				// The goals list opens only while the old tutorial has not disabled global goals.
				goals.OnOpening =
					delegate
					{
						if (!The.EventManager.TutorialOld.IsGlobalGoalsDisabled())
						{
							goals.Show();
							shown = true;
						}
					};
				goals.OnHidden =
					delegate
					{
						if (!shown)
						{
							goals.Show();
							shown = true;
						}
					};
			}
			// Advancing by zero starts event initialisation at once instead of waiting for the
			// next update. TrySetupBackpackGoal runs only after InitEvents finishes.
			Task eventsTask = Task.Sequence(Toolbox.ContinueWith(The.EventManager.InitEvents(), TrySetupBackpackGoal));
			eventsTask.Advance(0f);
			Root.Tasks.Add(eventsTask);
			passportComponent = Root["UI/PassportGroup"].Components.GetOrAdd<PassportBehaviourComponent>();
			livesComponent = new Lives(Root["Lives"], city, SaveAndRefreshGold, SetChildDialog, "city_map", null);
			shopComponent = new ShopComponent(Root["StoreGroup"], city);
			The.EventManager.LiveOpsLite.AddTrackingTasks(Root, livesComponent, MarkLiveOpsLiteBegan);
			yield return null;
			LoadLevels();
			yield return null;
			Root.Tasks.Add(TryCompleteCity);
			msgGroup = Root["MessagesGroup"];
			msgGroup["BtnMessages"].Clicked = BtnMessagesClicked;
			Toolbox.SetupSocialButton(msgGroup["SocialIco"]);
			Root.Tasks.Add(RefreshMsgGroupTask());
			Match.BFGServices.Request.RequestsChanged += RefreshMsgGroup;
		}

		/// <summary>
		/// Builds everything that depends on the loaded inner map scene. It ends early, leaving
		/// invalid set, if that scene failed to load.
		/// </summary>
		private IEnumerator<object> InitMapTask()
		{
			if (city == The.Progress.GetCurrentCity())
			{
				The.EventManager.Marathon.UpdateMarathon(city, levels, The.Progress);
			}
			Lime.Widget resBarSmall = Root.TryFind<Lime.Widget>("ResBarSmall");
			Lime.Widget resBar = Root["ResBar"];
			// Cities that use the small resource bar swap it in only if the layout contains one.
			// All later resource lookups then go through the swapped resBar.
			if (resBarSmall != null && city.UsingSmallResourceBar())
			{
				resBar.Visible = false;
				resBarSmall.Visible = true;
				resBar = resBarSmall;
			}
			resBar.Layer = 20;
			InitResAddButtons(resBar, delegate(ShopPages page, Action<ShopBuilder> opened)
			{
				OpenStore(page, opened);
			}, false);
			Lime.Widget tip = resBar["ResToFurtherCityTip"];
			// The text nodes are copied to an array first because moving the tip changes
			// resBar.Nodes while the loop runs.
			Node[] textNodes = Enumerable.ToArray(Enumerable.Where(resBar.Nodes, (Node node) => node is IText));
			foreach (Node textNode in textNodes)
			{
				textNode.InsertAfter(tip);
			}
			if (city.IsEventCity())
			{
				unlockCountdownGroup = resBar["EventCityTimerGroup"];
				unlockCountdownFlash = unlockCountdownGroup["EventCityTimer"];
			}
			else
			{
				unlockCountdownGroup = Root["TemporaryUnlockedTimerGroup"];
				unlockCountdownFlash = unlockCountdownGroup["TemporaryUnlockedTimer"];
				unlockCountdownAddTimeBtn = unlockCountdownGroup["BtnAddMoreTime"];
			}
			unlockCountdownString = unlockCountdownGroup["Timer"];
			(unlockCountdownString as IText).OverflowMode = TextOverflowMode.Minify;
			if (unlockCountdownGroup != null)
			{
				unlockCountdownGroup.Layer = 12;
			}
			// Any one of these conditions removes the countdown. Otherwise the timeout flag is
			// reset while time remains, and the shared-completion flag is reset once the time has
			// run out.
			if (city.IsUnlockedInFlow(The.Progress) || Toolbox.Permanently(cityData.UnlockedUntil) || Map.EnteredWithACheat || GlobalMap.AllCitiesAreUnlocked)
			{
				unlockedPermanently = true;
			}
			else
			{
				if (CityTools.GetUnlockRemainingTime(city).TotalSeconds > 0.0)
				{
					cityData.UnlockTimeoutHandled = false;
				}
				else
				{
					cityData.FacebookEventCityCompletedShared = false;
				}
				unlockedPermanently = false;
				UpdateUnlockCountdown(true);
				if (unlockCountdownAddTimeBtn != null)
				{
					unlockCountdownAddTimeBtn.Clicked = AddMoreTimeBtnClick;
				}
			}
			livesComponent.LivesChanged();
			flyingResourcesContainer = Root["FlyingResources"];
			flyingTechProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingTech", completeOnTrigger: true);
			flyingSciProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingSci", completeOnTrigger: true);
			flyingArtProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingArt", completeOnTrigger: true);
			flyingGemProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingGem", completeOnTrigger: true);
			flyingGoldProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingGold", completeOnTrigger: true);
			flyingTournamentScoreProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingTournamentScore", completeOnTrigger: true);
			flyingTeamTournamentScoreProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingTeamTournamentScore", completeOnTrigger: true);
			flyingCommunityGoalScoreProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingCommunityGoalScore", completeOnTrigger: true);
			flyingMarbleScoreProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingMarbleItem", completeOnTrigger: true);
			flyingSecretAreaScoreProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingSecretAreaScore", completeOnTrigger: true);
			flyingGoldScaledProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingGoldScaled", completeOnTrigger: false);
			flyingDecorativeItemProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingDecorativeItem", completeOnTrigger: true);
			flyingDecorativeLiteItemProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingDecorativeLiteItem", completeOnTrigger: true);
			flyingTicketManiaItemProto = Toolbox.PrepareFlyingAnimationTemplate(flyingResourcesContainer, "FlyingTicketManiaItem", completeOnTrigger: true);
			// Art, tech, science and gem counters exist only on the full bar outside Everest. The
			// gold counter is always created.
			if (!city.IsEverest() && !city.UsingSmallResourceBar())
			{
				scoreArt = new ScoreUpdater(resBar["ArtAmount"]);
				scoreTech = new ScoreUpdater(resBar["TechAmount"]);
				scoreScience = new ScoreUpdater(resBar["ScienceAmount"]);
				scoreGems = new ScoreUpdater(resBar["GemsAmount"]);
			}
			scoreGold = new ScoreUpdater(resBar["CoinsAmount"]);
			RefreshMoneyAndResources();
			map = Root["BG"];
			Camera = new Camera(Root, map, The.Config.MapScaleMin)
			{
				ScrollingMode = DefaultScrollingMode,
				CameraSettings = this,
				BounceCameraOnEdges = true,
				ForceKeepCameraInsideBounds = false,
				ViewPosValuesBroken = delegate
				{
					Vector2 position = Vector2.Zero;
					Lime.Button currentBulletButton = CurrentBulletButton;
					if (currentBulletButton != null)
					{
						position = currentBulletButton.Position;
					}
					return position;
				}
			};
			highlight = new HighlightWidget();
			highlight.Color = new Color4(30, 100, 153, 130);
			map.AddNode(highlight);
			highlight.Position = Vector2.Zero;
			highlight.Size = map.Size;
			yield return innerMapLoader.WaitLoadedTask();
			// Logs the failure, marks the dialog invalid and stops here, so nothing below runs for
			// a map that failed to load.
			if (innerMapLoader.Exception != null)
			{
				Crashlytics.RecordException(innerMapLoader.Exception);
				invalid = true;
				yield break;
			}
			Lime.Widget innerMap = innerMapLoader.Asset;
			innerMapLoader = null;
			PreProcessMapScene(innerMap);
			innerMap.Layer = 1;
			map.Size = innerMap["Map"].Size;
			map.AddNode(innerMap);
			// Shifts the scene so the Map node's position minus half its size lands at map's
			// origin. For example, Map at (1200, 900) with size (2000, 1600) gives an offset of
			// (200, 100), so innerMap is placed at (-200, -100).
			Vector2 mapOffset = innerMap["Map"].Position - innerMap["Map"].Size / 2f;
			innerMap.Position = mapOffset * -1f;
			ApplyMapSkin();
			OnAfterInnerMapLoaded();
			CulledWidgets = new HashSet<Widget>();
			Node commonGroup = innerMap.TryFindNode("Common");
			if (commonGroup != null)
			{
				// The sort below reads AsWidget.Position on every child, so any non-widget child
				// is rejected first.
				if (Enumerable.Any(commonGroup.Nodes, (Node node) => node.AsWidget == null))
				{
					throw new Exception("Common group must contain only widgets (it's automatically sorted by Y position)");
				}
				// Sorts children by descending Y. The difference is cast to int, so nodes less
				// than one unit apart compare as equal.
				commonGroup.Nodes.Sort((Node x, Node y) => (int)(y.AsWidget.Position.Y - x.AsWidget.Position.Y));
				List<Widget> cullNodes = Enumerable.ToList(Enumerable.Select(Enumerable.Where(commonGroup.Nodes, (Node node) => node.Id.Contains("(Cull ")), (Node node) => node.AsWidget));
				foreach (Widget item in cullNodes)
				{
					// Reads the radius out of the id and strips the marker. For "Tree (Cull 150)",
					// radiusStart skips the six characters of "(Cull ", the text "150" is parsed
					// as the radius, and the id becomes "Tree ". A missing ")" or a radius that
					// does not parse throws.
					int cullStart = item.Id.IndexOf("(Cull ");
					int radiusStart = cullStart + 6;
					int radiusEnd = item.Id.IndexOf(')', radiusStart);
					if (radiusEnd < 0)
					{
						throw new Exception("Can't find closing bracket for widget \"" + item.Id + "\"");
					}
					if (!float.TryParse(item.Id.Substring(radiusStart, radiusEnd - radiusStart), out var radius))
					{
						throw new Exception("Invalid radius in widget \"" + item.Id + "\"");
					}
					item.Id = item.Id.Substring(0, cullStart);
					MapViewCullerHelper.AttachViewCuller(item, radius);
					CulledWidgets.Add(item);
				}
			}
			// The Start animation plays only when SetMapProgress returns false.
			if (!SetMapProgress(innerMap))
			{
				innerMap.TryRunAnimation("Start");
			}
			Node airplaneGroup = innerMap.TryFindNode("AirplaneGroup");
			if (airplaneGroup != null)
			{
				plane = airplaneGroup as Widget;
			}
			if (EnableMasks() && !city.IsEverest() || ShouldCreateUnlockedGrid())
			{
				gridUnlocked = SetupGrid(map["Map"]["MapGroup"]);
			}
			if (EnableMasks() && !city.IsStreakEventCity() && city != Match.City.Casablanca)
			{
				gridLocked = SetupGrid(map["Map"]["MapGroupLocked"]);
				UpdateGridMask();
			}
			Frame borderLayer = innerMap["BorderLayer"] as Frame;
			borderLayer.AddEventOnRendered(DrawBorder);
			// Widens the culling bounds to one layer size beyond every edge. A size of (100, 50)
			// gives a rectangle from (-100, -50) to (200, 100), so border drawing is not culled
			// near the edges.
			borderLayer.BoundingRect = new Rectangle(-borderLayer.Size, borderLayer.Size * 2f);
			Root.AddEventOnRendered(Render);
			Root["BtnStore"].Clicked = OnBtnStoreClick;
			InitBuildingRush();
			map.TryFindNode("TreasureSpots")?.UnlinkAndDispose();
			CreateCollectiblesHelper();
			BulletsController.BulletClicked += BulletClicked;
			// Bullets are created with a flag that is true only when progressAdvancedBranch is -1.
			// The goal below reads CurrentBullet, so it must come after this step.
			yield return BulletsController.CreateBulletsTask(city, this, progressAdvancedBranch == -1);
			if (goals != null)
			{
				// The bullet is captured so the goal's click handler flies to it later. Level
				// indexes are zero-based, so index 0 is shown as level 1.
				Match.Bullets.Bullet bullet = BulletsController.CurrentBullet;
				int index = bullet.LevelIdentity.Index;
				if (!cityData.IsLevelCompleted(index))
				{
					currentLevelGoal = goals.CreateGoal(Goal.Priorities.FinishLevel, null);
					currentLevelGoal.Text = ("[359]Complete level {0}").Localize(index + 1);
					currentLevelGoal.Clicked = delegate
					{
						ZoomAndFlyToFromGoal(bullet.Button, false, false, false, true);
					};
				}
			}
			// A saved scale above zero restores the last view, clamped into the allowed range.
			// With a range of 0.5 to 2, a saved 3 becomes 2. Without a saved view, the camera
			// starts zoomed out on the current bullet, except in the weekend getaway city.
			if (cityData.MapViewScale > 0f)
			{
				Camera.ViewScale = cityData.MapViewScale.Clamp(MapScaleMin, MapScaleMax);
				Camera.ViewPos = (Vector2)cityData.MapViewPos;
			}
			else if (city != Match.City.WeekendGetawayCity)
			{
				Camera.ViewScale = MapScaleMin;
				Camera.ViewPos = CurrentBulletButton?.Position ?? Vector2.Zero;
			}
			// Keeps the target scale equal to the scale just set, so no zoom change is pending
			// when the map first appears.
			Camera.TargetViewScale = Camera.ViewScale;
			if (charactersLoader != null)
			{
				yield return charactersLoader.WaitLoadedTask();
				allChars = charactersLoader.Asset;
				charactersLoader = null;
			}
			SetupArrival();
			cityEvents = CreateCityEvents(city);
			cityEvents.m = this;
			yield return null;
			yield return CreateResourceBuildingsTask();
			yield return CreateSecondaryLevelsTask(CulledWidgets);
			yield return CreateKeyBuildingsTask();
			// Challenge cities that are not mutable get no badge manager and hide their control
			// panel. Every other city runs the daily event setup and creates tier and passport
			// goals.
			if (!city.IsMutableCity() && city.IsChallengeCity())
			{
				HasBadgeManager = false;
				if (city.IsEverest())
				{
					Root["ControlPanelGroup"].Visible = false;
				}
				else
				{
					Root["ControlPanelGroupGroup"].Visible = false;
				}
			}
			else
			{
				TaskResult<bool> dailyEventResult = new TaskResult<bool>();
				yield return InitDailyEventAsync(dailyEventResult);
				CreateTierGoals();
				CreatePassportGoals();
			}
			InitPlane();
			HideUncompleteBulletsIfNecessary();
			SetupSecretArea();
			InitResourcesPort();
			// Centers on the current bullet when progressAdvancedBranch is -1, or on that branch's
			// bullet for other values. A value of -2 skips this step, as does a camera that
			// already has a target widget.
			if (city != Match.City.WeekendGetawayCity && Camera.CameraTargetWidget == null && progressAdvancedBranch != -2)
			{
				Lime.Button targetButton = CurrentBulletButton;
				if (progressAdvancedBranch != -1)
				{
					targetButton = BulletsController.GetCurrentBranchBullet(progressAdvancedBranch).Button;
				}
				if (targetButton != null)
				{
					Camera.ViewPos = GetViewPosForPosition(targetButton.Position);
				}
			}
			Root["EditorTip"].Visible = LevelsGroup.AreEditableLevelsAvailable(city);
			if (!City.IsEverest() && city != Match.City.WeekendGetawayCity)
			{
				// The highlight target is the first bullet, converted into map coordinates because
				// the highlight is a child of map.
				highlight.Target = BulletsController[0].Button.CalcPositionInSpaceOf(map);
			}
			((IText)Root["StoreGroup/DealTag/Text"]).OverflowMode = TextOverflowMode.Minify;
			foreach (BasicCollectible basicCollectible in basicCollectibles)
			{
				basicCollectible.OnMapLoaded();
			}
			InitTravelJar();
			InitDeeplink();
			Root["BtnGlobe"].Clicked = OnBtnExitToMenuClick;
			Root["ControlPanelGroup"].RunAnimation("Shown");
			if (city.IsShowingGoalsList() && !The.Progress.ShouldSuppressPassports())
			{
				Root.Tasks.Add(VideoGoalsTask);
				Root["GlobalGoalsGroup"].RunAnimation("Shown");
			}
			// Checks run in order: the passport opens if available. Otherwise an alert explains
			// why: progress suppression, a download still running, or a general not-available
			// message.
			Root["BtnPassport"].Clicked = delegate
			{
				if (Toolbox.IsPassportAvailable())
				{
					OpenPassport(new AutoPageSelectionStrategy(city, GetPageSelectionStrategy()));
				}
				else if (The.Progress.ShouldSuppressPassports())
				{
					new AlertDialog("[11233]Reach level 26 to unlock your passport!", Layer.Alert);
				}
				else if (DLCBundles.Passport != null && DLCBundles.Passport.Downloading)
				{
					new AlertDialog("[24846]Your passport is being downloaded. Try to open it a few seconds later.", Layer.Alert);
				}
				else
				{
					new AlertDialog("[19913]Passport is not available yet", Layer.Alert);
				}
			};
			passportComponent.RefreshPassportIcon();
			passportComponent.RefreshRewardsCount();
			TryCreateMarathonGoal();
			SetupKBUpgrades();
			// The blenders are attached only when both the store group and its infinite-lives
			// widget exist in this layout.
			Lime.Widget storeGroup = Root.TryFind<Lime.Widget>("StoreGroup");
			if (storeGroup != null)
			{
				Lime.Widget infiniteLives = storeGroup.TryFind<Lime.Widget>("InfiniteLives");
				if (infiniteLives != null)
				{
					Toolbox.AttachSimpleAnimationBlender(infiniteLives, 3);
					Toolbox.AttachSimpleAnimationBlender(infiniteLives["Fx"], 2);
				}
			}
			Root["HUDBarBott"].HitTestTarget = true;
			yield return null;
		}
	}
}
