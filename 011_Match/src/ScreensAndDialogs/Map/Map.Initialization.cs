/*
 * Sets up the city map screen: entering a city, reacting to progress and config changes, building
 * the event badges, and reopening the map. InitializeTask fixes the city's arrival and challenge
 * state and subscribes ProgressUpdated and ConfigUpdated. It then waits, in order, for
 * LoadingAsync, an asset preload started beforehand, Run and SetupControlsAsync, and finally adds
 * the event and tournament tasks to Root. ProgressUpdated either waits for loading to finish,
 * shows the Everest message, leaves a locked city, or reopens the map when the progress object has
 * been replaced. Reopen closes this instance and creates a new MapLoader; the reopening flag stops
 * ReopenClosedMap from creating a second one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match;
using static Match.Components.ResourceBar;
using Match.ScreensAndDialogs;
using TrialLifeLifter;
using Match.Passport;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Match.LiveOpsLite;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.BuildYourIsland;
using Match.BuildYourIsland.StarterPack;
using Match.BuildYourIsland.TicketMania;
using Match.Events;
using Match.Tournament;
using Match.Tutorial;
using Match.OfferWall;
using Match.ExtraLives;
using static Match.Bingo;
using System.Collections;
using Match.CityResourceOfferPack;
using static Match.Marathon;
using Match.ScreensAndDialogs.Map;
using TravelMatch;
using TravelMatch.Types.Sam;
using Match.BuildYourIsland.MonumentSkinReward;
using Yuzu;
using BuildingRush = Match.BuildingRush;
using static Match.Avatar;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
		/// <summary>
		/// Runs as a coroutine, so each yield return waits for that step to finish before the next
		/// one starts.
		/// </summary>
		protected override IEnumerator<object> InitializeTask()
		{
			RootWrapper = new Frame();
			LastCity = city;
			// A city with any recorded level or top-level attempt counts as already arrived, so a
			// returning player does not get the first-arrival flow.
			if ((cityData.Levels.Count > 0 || cityData.TopLevelAttempts > 0))
				cityData.ArrivalShown = true;
			if (The.Config.NewAvatarsEnabled && The.Progress.UserAvatar.IsInvalid(The.Progress))
				The.Progress.InvalidateUserAvatar();
			// Read after the adjustment above, so FireEventCityStart further down fires only when
			// the city has no levels and no attempts.
			bool arrivalWasShown = cityData.ArrivalShown;

			// Resets challenge progress only for a streak or challenge city that is still locked
			// and whose promo unlock began after the stored challenge start.
			if ((CityExtensions.IsStreakEventCity(city) || CityExtensions.IsChallengeCity(city)) &&
				CityTools.GetUnlockRemainingTime(city).TotalSeconds > 0 && CityExtensions.PromoUnlock(city).Begin > cityData.ChallengeStartTime) {
				// ResetCurrentProgress clears these values, so they are captured first and written
				// back afterwards. For example, a win count of 3 is still 3 after the reset.
				bool firstTime = !cityData.ArrivalShown;
				int winCount = cityData.ChallengeWinCount;
				var omissionDate = cityData.PopupProgress.OmissionDate;
				CityExtensions.ResetCurrentProgress(city, The.Progress);
				cityData.PopupProgress.OmissionDate = omissionDate;
				cityData.UnlockTimeoutHandled = false;
				cityData.ChallengeFirstTime = firstTime;
				// Stamps the new start with server time; the next entry compares the promo begin
				// time against this value.
				cityData.ChallengeStartTime = TimeServer.GetTime();
				cityData.ChallengeWinCount = winCount;
				The.ApplicationData.Save();
			}
			branches = CityExtensions.GetBranches(city);
			cityConfig = CityTools.GetConfig(city);
			RemoteStorage.CanShowPopups = false;
			UpdateForcer.RunPeriodicCheck();
			if (The.SocialManager.TryStopSync())
				Logger.Write("Stopped previous sync operation when entering Map screen");
			// Kept so ProgressUpdated can tell when The.Progress has been replaced by a different
			// object.
			currentProgress = The.Progress;
			The.SocialManager.ProgressLoaded += ProgressUpdated;
			CfgManager.OnConfigReload += ConfigUpdated;

			// Start this task in parallel to LoadingAsync, because it takes long time but the LoadingAsync doesn't.
			var startLevelAssetPreload = StartLevelPreloadedAsyncAssetDialog.PreloadAsset();

			yield return LoadingAsync();

			yield return startLevelAssetPreload;

			yield return Run(showManually);

			// The controls' setup updates the map once, which reads the camera that InitMapTask makes and the badges that
			// Run makes.
			yield return SetupControlsAsync();

			AfterLoad.SafeInvoke();

			var btnOptions = Root["BtnOptions"];
			btnOptions.Clicked = () => new Options(false);

			// The goals list needs both the city setting and unsuppressed passports; otherwise the
			// whole goals group is hidden.
			if (CityExtensions.IsShowingGoalsList(city) && !The.Progress.ShouldSuppressPassports())
				Root.Tasks.Add(GoalsListVisibilityWatcher());
			else
				Root["GlobalGoalsGroup"].Visible = false;

			if (!arrivalWasShown)
				FireEventCityStart();
			// These update tasks live on Root's task list, alongside the map's other widget tasks.
			Root.Tasks.Add(The.EventManager.Tournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.FTUEJourneyEvent.Tournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.EoCTournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.TeamTournament.MainTournamentTask(this));
			Root.Tasks.Add(The.EventManager.ActualBingo.UpdateTask);
			Root.Tasks.Add(The.EventManager.BuildYourIsland.TicketMania.UpdateDeactivationStatusTask);

			// Tries to show the community goal screen only after CommunityGoal.Init completes.
			Root.Tasks.Add(CommunityGoal.Init().ContinueWith(TryShowCommunityGoalScreen()));
			// The watcher gets a predicate rather than a value, so closing and popup state are
			// checked each time it runs.
			Root.Tasks.Add(CommunityGoal.CommunityGoalEndedWatchTask(() => !IsClosed && !closing && CanShowPopups()));

			// The lives display and its effect animation are refreshed only when lives are
			// limited; TryFindNode skips the animation if the node is missing.
			if (The.Progress.LimitLives()) {
				livesComponent.LivesChanged();
				Root.TryFindNode("LifeAddFX")?.TryRunAnimation("Start");
			}
			if (WidgetFocusingManager.IsEnabled()) {
				WidgetFocusingManager widgetFocusingManager = new WidgetFocusingManager(Root);
				widgetFocusingManager.Target(Root["BtnOptions"], Root["BtnGlobe"], Root["BtnMessages"], Root["BtnLives"], Root["BtnPassport"], Root["BtnStore"]);
			}
		}

		/// <summary>
		/// Prepares a lightweight map around a widget supplied by the caller, without running
		/// InitializeTask. It loads the layout, goals, levels, branches and collectibles, and sets
		/// the same sentinel values used by normal opening (-2 is also what Reopen passes as the
		/// branch).
		/// </summary>
		private void InitDummy(City city, Widget map)
		{
			isDummy = true;
			this.city = city;
			progressAdvancedBranch = -2;
			unlockedNewCard = -1;
			cheatShowCutscene = -1;
			fromMapOrMainMenu = false;

			LoadFromFile("Shell/CityMapScreen", Layer.Screen);

			goals = new MapGoals(city, Root["GlobalGoalsGroup"]);
			// Opening the goals list counts as an interaction that suppresses the automatic
			// pre-level opening.
			goals.OnOpening += () => autoOpenPrelevelInteractionHappend = true;

			this.map = map;
			cityConfig = CityTools.GetConfig(city);
			levels = new LevelsGroup(city, false);
			levels.Load(false);
			branches = CityExtensions.GetBranches(city);
			// Branches are merged into the level group only when the city has any.
			if (branches.Count > 0) {
				levels.ExpandBranches(branches);
			}
			CreateCollectiblesHelper();
		}

		/// <summary>
		/// Handles SocialManager.ProgressLoaded. The checks are ordered: a finished Everest shows
		/// its message once; a locked city closes any child dialog and leaves; a replaced progress
		/// object reopens the map. The same progress object on an unlocked city changes nothing.
		/// </summary>
		private void ProgressUpdated(bool manual)
		{
			if (!IsLoaded) {
				// Before loading finishes, the update is handed to a world task that waits and
				// then calls this method again.
				The.World.Tasks.Add(() => WaitForLevelToStart(manual));
				return;
			}
			if (CityExtensions.IsEverest(city) && CityTools.IsChallengeFinished(city)) {
				if (!everestCompletedMsgShown) {
					everestCompletedMsgShown = true;
					Root.Tasks.Add(ShowEverestCompletedMsgTask());
				}
			} else if (!CityTools.IsUnlocked(city)) {
				TryCloseChildDialog();
				Root.Tasks.Add(ExitToMapTask());
			} else if (currentProgress != The.Progress) {
				currentProgress = The.Progress;
				Logger.Write("Refreshing map");
				Reopen();
			}
		}

		/// <summary>
		/// Polls once per frame until the map is loaded. If it closes first, the pending update is
		/// dropped.
		/// </summary>
		private IEnumerator<object> WaitForLevelToStart(bool manual)
		{
			while (!IsLoaded && !IsClosed) {
				yield return null;
			}
			if (!IsClosed) {
				ProgressUpdated(manual);
			}
		}

		/// <summary>
		/// Returns false when there is no open child dialog. An async dialog that has not loaded
		/// yet is closed from its Loaded event instead. ChildDialog is cleared in both cases.
		/// </summary>
		private bool TryCloseChildDialog()
		{
			if (ChildDialog == null || ChildDialog.IsClosed) {
				return false;
			}
			if (ChildDialog is AsyncDialog asyncDialog && !asyncDialog.IsLoaded) {
				asyncDialog.Loaded += asyncDialog.Close;
			} else {
				ChildDialog.Close();
			}
			ChildDialog = null;
			return true;
		}

		/// <summary>
		/// A config reload can change level data, so the level group is rebuilt.
		/// </summary>
		private void ConfigUpdated()
		{
			LoadLevels();
		}

		/// <summary>
		/// Counts loop passes during which the map is the top dialog and resets the count whenever
		/// another dialog covers it. On the 11th consecutive pass it shows the message, whose
		/// closing exits to the menu. Ends without showing anything if the map starts closing.
		/// </summary>
		private IEnumerator<object> ShowEverestCompletedMsgTask()
		{
			var seconds = 0;
			while (!closing) {
				if (IsTopDialog()) {
					if (++seconds > 10) {
						ChildDialog = new MapHelperMessage(
							"[10012]GlobalMap: Everest completed message placeholder",
							null,
							null,
							null,
							null,
							SamSkin.Everest,
							SamAnimation.Idle
						) { Closed = OnBtnExitToMenuClick };
						yield break;
					}
				} else {
					seconds = 0;
				}
				yield return 0;
			}
		}

		/// <summary>
		/// Uses the same rule as ShowEverestCompletedMsgTask: after more than 10 consecutive passes
		/// as the top dialog it exits to the menu. For example, being covered at pass 7 restarts
		/// the count from 0.
		/// </summary>
		private IEnumerator<object> ExitToMapTask()
		{
			var seconds = 0;
			while (!closing) {
				if (IsTopDialog()) {
					if (++seconds > 10) {
						OnBtnExitToMenuClick();
						yield break;
					}
				} else {
					seconds = 0;
				}
				yield return 0;
			}
		}

		/// <summary>
		/// The cache entry is invalidated first, so GetOrAddFromCache builds a fresh group instead
		/// of returning the old one.
		/// </summary>
		protected virtual void LoadLevels()
		{
			LevelsGroup.InvalidateCache(city);
			levels = LevelsGroup.GetOrAddFromCache(city);
		}

		public void HideUI()
		{
			OnUiHide();
			Root["UI"].RunAnimation("Hide");
			Root["ControlPanelGroup"].RunAnimation("Hide");
		}

		/// <summary>
		/// Differs from HideUI only in the animation run on the UI node; the control panel hide is
		/// the same.
		/// </summary>
		public void HideAllUI()
		{
			OnUiHide();
			Root["UI"].RunAnimation("HideAllUI");
			Root["ControlPanelGroup"].RunAnimation("Hide");
		}

		public void ShowUI()
		{
			OnUiShow();
			Root["UI"].RunAnimation("Show");
			Root["ControlPanelGroup"].RunAnimation("Show");
		}

		public void ShowAllUI()
		{
			OnUiShow();
			Root["UI"].RunAnimation("ShowAllUI");
			Root["ControlPanelGroup"].RunAnimation("Show");
		}

		/// <summary>
		/// The first call records each sign text's original size. Later calls restore that size
		/// before rescaling, so every call starts from the same size. A missing SignText node
		/// leaves nothing to iterate.
		/// </summary>
		private void SetupSigns()
		{
			if (city == City.NorthPole2)
				return;
			foreach (var richText in map.TryFindNode("SignText")?.Nodes.OfType<RichText>() ?? Enumerable.Empty<RichText>()) {
				Vector2 size;
				if (!signSizes.TryGetValue(richText, out size))
					signSizes.Add(richText, richText.Size);
				else
					richText.Size = size;
				richText.RescaleToFitWidth(0.5f);
			}
		}

		/// <summary>
		/// Creates every map badge and nests them in groups. GetBadges then flattens the groups
		/// into badgeManager. Several entries may be null here: the starter pack on Everest, the
		/// exclusive backpack, and the monument skin badge.
		/// </summary>
		private void InitBadges()
		{
			var controlPanel = Root.Find<Frame>("ControlPanel");
			badgeManager = new BadgeManager(controlPanel);

			var tournamentBadge = new TournamentBadge(this, The.EventManager.Tournament);
			var ftueJourneyEventBadge = new TournamentBadge(this, The.EventManager.FTUEJourneyEvent.Tournament);
			var teamTournamentBadge = new TeamTournamentBadge(this, The.EventManager.TeamTournament);
			Badge preSinglePlayerStarterPack = null;

			var eocBadge = new EoCTournamentBadge(this, 1, The.EventManager.EoCTournament);
			var cascadeEventBadge = new CascadeEventBadge(The.EventManager.CascadeEvent, this);
			var ftueJourneyCascadeEventBadge = new CascadeEventBadge(The.EventManager.FTUEJourneyEvent.CascadeEvent, this);

			if (!CityExtensions.IsEverest(city)) {
				preSinglePlayerStarterPack = new StarterPackBadge();
			}

			// When the city-finished badge applies, clicking shows a notification. Otherwise it
			// opens the state dialog, which flies the camera to the current bullet if the map is
			// still open.
			var showCityFinishedBadge = The.EventManager.BuildingRush.ShouldShowCityFinishedBadge(The.Progress, city);
			Action onBuildingRushBadgeClick = () => {
				var citiesCount = cityData.Levels.Count;
				The.EventManager.BuildingRush.ShowStateDialog(The.Progress, citiesCount, () => {
					if (!closing && !IsClosed && CurrentBulletButton is Button button) {
						ZoomAndFlyTo(button, MapScaleMin, false);
					}
				});
			};
			buildingRushBadge = new BuildingRush.Badge(
				city, The.Progress, The.EventManager.BuildingRush,
				!showCityFinishedBadge ? onBuildingRushBadgeClick : () => Root.Tasks.Add(ShowBuildingRushCityFinishedNotification(1f)), null
			);

			var dailyEventBadge = new DailyEventBadge(city, dailyEventGoal?.Clicked);
			travelJarBadge = new TravelJar.Badge(The.EventManager.TravelJar, () => The.EventManager.TravelJar.BadgeClicked(Root, CanShowPopups), city);
			var marathonBadge = new Marathon.MarathonBadge(The.Progress.MarathonType, city, The.EventManager.Marathon, MarathonIcoClicked, null);
			var tradeCenterBadge = new TradeCenterBadge(city, () => OnBtnExchangeClick("city_map_button"));

			var communityBadge = new CommunityGoal.Badge();

			// Positional sounds are muted while the marble event is open and turned back on when
			// it closes, unless the map is closing.
			var marbleEventBadge = new MarbleEvent.Badge(
				this, The.EventManager.MarbleEvent,
				() => TogglePositionalSounds(false),
				() => {
					if (IsClosed || closing)
						return;
					TogglePositionalSounds(true);
				}) {
				ShowAllowed = true,
			};

			// On close, refreshes the item count if the map is open. A completed event opens the
			// passport, using the event id only after its passport tutorial has been shown, or
			// shows an alert if the passport is unavailable. An unfinished event turns positional
			// sounds back on.
			var decorativeEventBadge = new DecorativeEvent.Badge(
				this,
				The.EventManager.DecorativeEvent,
				() => TogglePositionalSounds(false),
				(badge, eventCompleted) => {
					if (!IsClosed && !closing)
						badge.RefreshItemsCount(true);
					if (eventCompleted) {
						var progress = The.Progress.DecorativeEventData?.CurrentProgress;
						if (progress != null) {
							string eventId = null;
							if (TutorialTypeExtensions.IsShown(TutorialType.DecorativeEventPassport)) {
								eventId = progress.EventName;
							}
							if (Toolbox.TryGetPassportUnavailableMessage(out var passportUnavailableMsg)) {
								new AlertDialog(passportUnavailableMsg);
							} else {
								OpenPassport(new OpenDecorativeEventStrategy(eventId));
							}
						}
					} else {
						if (IsClosed || closing)
							return;
						TogglePositionalSounds(true);
					}
				}
			) {
				ShowAllowed = true,
			};

			var decorativeEventMultiplierBadge = new DecorativeEvent.MultiplierBadge(The.EventManager.DecorativeEvent) {
				ShowAllowed = true,
			};

			// Same close handling as the decorative event badge, using the lite event data and
			// tutorial.
			var decorativeEventLiteBadge = new DecorativeEventLite.Badge(this, The.EventManager.DecorativeEventLite,
				() => TogglePositionalSounds(false),
				(badge, eventCompleted) => {
					if (!IsClosed && !closing)
						badge.RefreshItemsCount(true);
					if (eventCompleted) {
						var progress = The.Progress.DecorativeEventLiteData?.CurrentProgress;
						if (progress != null) {
							string eventId = null;
							if (TutorialTypeExtensions.IsShown(TutorialType.DecorativeEventLitePassport)) {
								eventId = progress.EventName;
							}
							if (Toolbox.TryGetPassportUnavailableMessage(out var passportUnavailableMsg)) {
								new AlertDialog(passportUnavailableMsg);
							} else {
								OpenPassport(new OpenDecorativeEventLiteStrategy(eventId));
							}
						}
					} else {
						if (IsClosed || closing)
							return;
						TogglePositionalSounds(true);
					}
				}
				) {
					ShowAllowed = true,
				};

			var decorativeEventLiteMultiplierBadge = new DecorativeEventLite.MultiplierBadge(The.EventManager.DecorativeEventLite) {
				ShowAllowed = true,
			};

			var liveOpsLite = new LiveOpsLite.LiveOpsLite.Badge(The.EventManager.LiveOpsLite);

			var backpackBadge = new Backpack.Badge(city, TryFlyToBackpackBullet, The.EventManager.Backpack);
			ExclusiveBackpack.Badge cityExclusiveBackpackBadge = null;
			ExclusiveBackpack cityExclusiveBackpack;
			// An exclusive backpack badge exists only for a city with an entry in
			// CityExclusiveBackpacks.
			if (The.EventManager.CityExclusiveBackpacks.TryGetValue(city, out cityExclusiveBackpack)) {
				cityExclusiveBackpackBadge = new ExclusiveBackpack.Badge(city, TryFlyToBackpackBullet, cityExclusiveBackpack);
			}
			
			var bingoBadge = new BingoBadge(The.EventManager.Bingo, this, city, levelTrackerPayload);
			var ftueJourneyBingoEventBadge = new BingoBadge(The.EventManager.FTUEJourneyEvent.BingoEvent, this, city, levelTrackerPayload);
			var ticketManiaEventBadge = new BuildYourIsland.TicketMania.MapBadge(The.EventManager.TicketMania);
			var starterPackBadge = new BuildYourIsland.StarterPack.MapBadge(The.EventManager.BuildYourIsland.StarterPack, this);

			var vipBadges = The.EventManager.VIPAccount.GetBadges(this);

			var timeTrialEventBadge = new TimeTrialEventBadge(The.EventManager.TimeTrialEvent, this, null);
			var cityResourceOfferPackBadge = new CityResourceOfferPackBadge(The.EventManager.CityResourceOfferPack, city.Id());
			var conversionOffersBadge = new ConversionOffersBadge(The.EventManager.ConversionOffers, city);
			// The offer is looked up when clicked; if there is none, the click does nothing.
			cityResourceOfferPackBadge.Clicked += () => {
				if (The.EventManager.CityResourceOfferPack.TryGetOffer(City.Id(), out var offer)) {
					Root.Tasks.Add(ShowResourceOfferPackDialog(offer, new TaskResult<CityResourceOfferPack.CityResourceOfferPackDialog>()));
				}
			};

			// Backpack, marathon and live-ops badges, then one badge per ExtraLives entry, then
			// the trial life lifter and ticket mania.
			var extraLivesBadges = new List<Badge>{
				backpackBadge, marathonBadge, liveOpsLite,
			};
			extraLivesBadges.AddRange(The.EventManager.ExtraLives.Select(extraLife => new ExtraLives.Badge(extraLife)));
			extraLivesBadges.Add(new TrialLifeLifter.TrialLifeLifter.Badge(The.EventManager.TrialLifeLifter));
			extraLivesBadges.Add(ticketManiaEventBadge);
			
			var monumentSkinRewardEventBadge = GetMonumentSkinRewardEventBadge();

			var allBadgesManager = new BadgeManagerGroup(
				monumentSkinRewardEventBadge,
				new BadgeManagerGroup(cityResourceOfferPackBadge, conversionOffersBadge),
				new OfferWall.OfferWallBadge(),
				new BadgeManagerGroup(vipBadges),
				timeTrialEventBadge,
				cityExclusiveBackpackBadge,
				eocBadge,
				new BadgeManagerTimeSortedGroup(travelJarBadge, preSinglePlayerStarterPack, starterPackBadge),
				new BadgeManagerTimeSortedGroup(
					new BadgeManagerGroup(decorativeEventBadge, decorativeEventMultiplierBadge),
					new BadgeManagerGroup(decorativeEventLiteBadge, decorativeEventLiteMultiplierBadge),
					bingoBadge,
					ftueJourneyBingoEventBadge, 
					teamTournamentBadge, 
					tournamentBadge, 
					ftueJourneyEventBadge, 
					marbleEventBadge
				),
				new BadgeManagerTimeSortedGroup(
					buildingRushBadge,
					ftueJourneyCascadeEventBadge,
					cascadeEventBadge
				),
				new BadgeManagerTimeSortedGroup(extraLivesBadges),
				tradeCenterBadge,
				new BadgeManagerTimeSortedGroup(
					dailyEventBadge,
					communityBadge
				)
			);

			// Every badge from the nested groups is added to the single BadgeManager built on the
			// control panel.
			foreach (var badge in allBadgesManager.GetBadges()) {
				badgeManager.AddBadge(badge);
			}

			badgeManager.TryShowBadges(true);
		}

		/// <summary>
		/// Returns a badge only when the city's rewards include a statue-skin chest bonus, the
		/// island event is active with a model, and the model has that statue id. Otherwise returns
		/// null. Only the first matching reward is considered.
		/// </summary>
		private Match.BuildYourIsland.MonumentSkinReward.MonumentSkinRewardBadge GetMonumentSkinRewardEventBadge()
		{
			MonumentSkinRewardBadge badge = null;
			if ((BuildYourIsland.MonumentUtility.TryGetCityRewards(city, out IEnumerable<ChestBonusConfig> cityRewards))) {
				ChestBonusConfig buildYourIslandStatueRewardPresent = cityRewards.FirstOrDefault(r => r.Type == ChestBonusType.BuildYourIslandMonumentStatueSkin);
				var byi = The.EventManager.BuildYourIsland;
				if (buildYourIslandStatueRewardPresent != null && byi.IsActive() && byi.TryGetModel(out var map) 
					&& map.MonumentStatues.TryGetValue(buildYourIslandStatueRewardPresent.StatueId, out var monumentStatue)) {
					badge = new MonumentSkinRewardBadge(city, byi, monumentStatue);
				}
			}
			return badge;
		}

		/// <summary>
		/// True when every collectible either has no root, is frozen, or is fully idle: default
		/// animation stopped, not flying, no bubble animation, and either not completed or its
		/// reward already dropped. An empty list returns true.
		/// </summary>
		public bool AllCollectiblesAreStatic()
		{
			return basicCollectibles.All(c => c.Root == null || c.Root.Frozen || (!c.Root.DefaultAnimation.IsRunning && !c.IsCollectibleFlying
				&& !c.IsCollectibleBubbleAnimating && (!c.Completed || c.RewardDropped)));
		}

		public bool AnyCollectibleAnimationRunning()
		{
			// Counts only flying collectibles. AnyCollectibleAnimationSequenceRunning below also
			// counts bubble and reward animations. Both return false for an empty list.
			return basicCollectibles.Any(c => c.Root != null && c.IsCollectibleFlying);
		}

		public bool AnyCollectibleAnimationSequenceRunning()
		{
			return basicCollectibles.Any(c => c.Root != null && (c.IsCollectibleFlying || c.IsCollectibleBubbleAnimating || c.IsShowingRewardAnimation));
		}

		/// <summary>
		/// False only for a loss with no recorded losses; for example, won=false with loseCount=0
		/// gives false.
		/// </summary>
		public virtual bool CanShowRewardCalendar(bool won, int loseCount)
		{
			return won || loseCount > 0;
		}

		public virtual void PlayCityMusic()
		{
			if (city == City.SanFrancisco && The.Config.UseNewSanFrancisco) {
				PlayMusicSafe("SanFranciscoNew/Map");
				return;
			}
			PlayMusicSafe(city.Id() + "/Map");
		}

		/// <summary>
		/// Checks for Audio/Music/&lt;name&gt;.sound in the current bundle. If it is missing, it
		/// logs a warning (not for Colombia or Maldives) and falls back to Map when the VO bundle
		/// attaches, otherwise to Map_CUT. PlayMusic receives the short name, not the full path.
		/// </summary>
		protected void PlayMusicSafe(string musicName)
		{
			const string soundExtension = ".sound";
			var musicFullName = "Audio/Music/" + musicName + soundExtension;
			if (!AssetBundle.Current.FileExists(musicFullName)) {
				if (city != City.Colombia && city != City.Maldives) {
					Logger.Warn("Music file not found in bundle: " + musicFullName);
				}
				if (DLCBundles.VO.Attach()) {
					musicName = "Map";
				} else {
					musicName = "Map_CUT";
				}
			}
			cityMusic = The.SoundManager.PlayMusic(musicName, true, 1f, GetMainThemeFadeInDuration());
		}

		protected virtual Sound PlayGreetings()
		{
			switch (city) {
			case City.Sydney:
				return Toolbox.PlayRandomVOFromFolder("Welcome");
			// The when guard sends San Francisco without the new-city flag to the default case,
			// which uses its city id folder.
			case City.SanFrancisco when The.Config.UseNewSanFrancisco:
				return Toolbox.PlayRandomVOFromFolder("SanFranciscoNew/Welcome");
			default:
				return Toolbox.PlayRandomVOFromFolder(string.Concat(city.Id(), "/Welcome"));
			}
		}
		/// <summary>
		/// Any existing login goal is removed first, so each call rebuilds it: a disconnected
		/// player gets a fresh goal and a connected one gets none.
		/// </summary>
		private void UpdateLogInGoal()
		{
			if (goals == null)
				return;
			if (logInGoal != null) {
				goals.RemoveGoal(logInGoal);
				logInGoal = null;
			}

			bool connected = The.SocialManager.IsConnected;
			if (logInGoal == null && !connected) {
				logInGoal = goals.CreateGoal(Goal.Priorities.FacebookConnection, "FBConnect");
				logInGoal.Text = "[894]Log in to Gummy Drop!".Localize();
				// Clicking closes the goals list before opening the login dialog.
				logInGoal.Clicked = () => {
					goals.Opened = false;
					The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.CityMapGoal);
				};
				return;
			}
			if (logInGoal != null && connected) {
				goals.RemoveGoal(logInGoal);
				logInGoal = null;
			}
		}

		private void OrientationChanged()
		{
			if (goals != null) {
				goals.OrientationChanged();
			}
			RefreshHud();
			ReorientView();
			// ccsRefresh is raised only when the portrait flag actually changes, not on every
			// orientation event.
			if (ccsPrevIsPortrait != The.Application.IsPortraitOrientation) {
				ccsRefresh = true;
				ccsPrevIsPortrait = The.Application.IsPortraitOrientation;
			}
			this.badgeManager?.OrientationChanged();
			// Re-clamps from the initial view target, not the current one, so the view returns to
			// its starting point.
			if (clampViewTarget) {
				Camera.ViewTarget = Camera.ClampViewTarget(Camera.InitialViewTarget, clampWithRealRootSize);
			}
		}

		/// <summary>
		/// Applies only when scrolling is enabled. Both scales are clamped to [MapScaleMin,
		/// MapScaleMax] from the current scale, so a pending zoom target is replaced. For example,
		/// with bounds 0.5 to 2 and a scale of 2.4, both become 2.
		/// </summary>
		protected virtual void ReorientView()
		{
			if (Camera.ScrollingMode != Camera.ScrollMode.Disabled) {
				Camera.ViewScale = Mathf.Clamp(Camera.ViewScale, MapScaleMin, MapScaleMax);
				Camera.TargetViewScale = Mathf.Clamp(Camera.ViewScale, MapScaleMin, MapScaleMax);
			}
		}

		public void Reopen()
		{
			Reopen(-2, true);
		}

		/// <summary>
		/// Ignored while already closing. The flags are set before Close so the close handling sees
		/// them. A new MapLoader is created only when the root is visible and attached; otherwise
		/// the map just closes.
		/// </summary>
		private void Reopen(int progressAdvanceBranch, bool leaveMusic = true)
		{
			if (closing)
				return;

			if (TutorialScene.Instance != null) {
				TutorialScene.Instance.Close();
			}
			TryCloseChildDialog();
			dontSaveOnClose = true;
			leaveMusicOnClose = leaveMusic;
			if (Root.Visible && Root.Parent != null) {
				Close();
				reopening = true;
				new MapLoader(city, null, null, progressAdvanceBranch);
			} else {
				Close();
			}
		}

		/// <summary>
		/// The reopening flag stops a second MapLoader when Reopen has already started one.
		/// </summary>
		private void ReopenClosedMap()
		{
			if (IsClosed || closing) {
				if (!reopening) {
					reopening = true;
					new MapLoader(city, null, null, -2);
				}
			}
		}
		
		/// <summary>
		/// A subLevel of -1 is the default index passed to BulletsController.
		/// </summary>
		protected Button GetBullet(int level, int subLevel = -1)
		{
			return BulletsController[level, subLevel].Button;
		}

		/// <summary>
		/// Stops any running highlight task and resets the messages button before opening the
		/// inbox. On Everest the inbox gets null instead of this map.
		/// </summary>
		private void BtnMessagesClicked()
		{
			IEnumerator<object> resourceTask = null;
			var tip = GetResBar()["ResToFurtherCityTip"];
			var tipLayer = tip.Layer;
			if (higlightTask != null && !higlightTask.Completed) {
				Root.Tasks.Stop(t => t == higlightTask);
				msgGroup["BtnMessagesGroup"].RunAnimation("Def");
			}
			msgGroup["BtnMessagesGroup/Highlight"].RunAnimation("Stop");

			ChildDialog = new Inbox(CityExtensions.IsEverest(city) ? null : this, resourceType => {
				var currentCity = The.Progress.GetCurrentCity();
				// Resources fly only for this map's city or for type None. The task is stored so
				// the final callback can skip its plain refresh.
				if (currentCity == city || resourceType == ResourceBuildingType.None) {
					resourceTask = FlyResourcesTask(ResBuildingTypeToFlyResType(resourceType));
					Root.Tasks.Add(resourceTask);
				} else {
					PopupTip.Show(currentCity.GetGiftAlertMessage());
				}
			}, () => {
				// When the inbox closes on an open map, restores the tip layer captured before it
				// opened and refreshes lives.
				if (IsClosingOrClosed)
					return;
				Root.Tasks.Add(RestoreTipLayerTask(tip, tipLayer));
				livesComponent.LivesChanged();
			}, null, (city, resources) => {
				if (city == this.city) {
					if (resources.Art > 0)
						Root.Tasks.Add(FlyResourcesTask(FlyResourceType.Art));
					if (resources.Science > 0)
						Root.Tasks.Add(FlyResourcesTask(FlyResourceType.Science));
					if (resources.Tech > 0)
						Root.Tasks.Add(FlyResourcesTask(FlyResourceType.Tech));
				} else {
					PopupTip.Show(city.GetGiftAlertMessage());
				}
			}, () => {
				if (resourceTask == null) {
					RefreshMoneyAndResources();
				}
			});
		}

		/// <summary>
		/// Waits 0.25 seconds before restoring the widget's layer.
		/// </summary>
		private IEnumerator<object> RestoreTipLayerTask(Widget tipWidget, int originalLayer)
		{
			yield return 0.25f;
			tipWidget.Layer = originalLayer;
		}
	}
}
