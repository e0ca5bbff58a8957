/*
 * Builds what the city map does when it is entered and animates resources landing on the map.
 * ShowMarathonMessage shows a one-time marathon tutorial with an animated helper panel.
 * AwaitForCrossfadeClosureTask waits for a transition frame to leave the scene.
 * InitOnMapEnteredCityEvents creates cityFlowManager and fills it with flow events, where a
 * position in the list is meaningful. Paired lock and unlock events bracket groups of events, and
 * levelTrackerPayload decides whether the level-completion events are included. The drop methods
 * credit resources to progress or cityData, then spawn bouncing pieces that are handed to
 * FlyResource, tracked by the shared unfinishedDroppingResources and resDropping fields.
 */
using System;
using System.Collections.Generic;
using Lime;
using static Match.BuildingRush;
using Match.Events;
using Match.ExtraLives;
using Match.MapFlowManager;
using Match.Events.VIPAccount;
using Match.PuzzleEvent;
using Match.Tournament;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, BuildYourIsland.TicketMania.IIslandBadgeHandler
	{
		/// <summary>
		/// Returns without doing anything when the marathon is inactive or its badge tutorial type
		/// is already shown. When highlightIco is true, the marathon badge is scrolled to, and
		/// hiding that badge also hides the tutorial.
		/// </summary>
		private void ShowMarathonMessage(bool highlightIco)
		{
			if (!IsMarathonActive()) {
				return;
			}

			var type = The.EventManager.Marathon.GetMarathonBadgeTutorialType();
			if (type.IsShown()) {
				return;
			}

			// The tutorial is marked as shown before the scene is created, so any later call stops
			// at the IsShown check even if this scene is closed early.
			type.SetAsShown();

			var marathonBadge = BadgeManager.GetFirstBadgeOfType<Marathon.MarathonBadge>();

			var tutorialInfo = The.EventManager.Marathon.GetTutorialInfo(The.Progress.MarathonType, highlightIco, marathonBadge);

			if (highlightIco) {
				BadgeManager.ScrollTo(marathonBadge);
			}

			var tutorial = ShowTutorialScene(tutorialInfo, city, The.EventManager.Marathon.GetSamSkin(The.Progress.MarathonType));
			if (highlightIco) {
				// hide tutorial on tutorial icon close
				marathonBadge.OnHide += Hide;
			}
			// The animation task runs on the tutorial dialog's root, not on the map, so it belongs
			// to that dialog.
			tutorial.Dialog.Root.Tasks.Add(ShowMarathonMessageTask);
			return;

			// Local function that captures tutorial, so the badge's OnHide handler can close this
			// particular scene.
			void Hide()
			{
				tutorial.Hide();
			}

			// Makes the panel visible, plays Show, waits one frame and switches to Idle, holds for
			// the message delay, then plays StartHide and waits until the animations stop.
			IEnumerator<object> ShowMarathonMessageTask()
			{
				var samPanel = tutorial.Frame["SamPanel"];
				samPanel.Visible = true;
				// Inserting at index 0 puts the flash presenter first in the panel's
				// post-presenter list.
				samPanel.CompoundPostPresenter.Insert(0, new WidgetFlashPostPresenter());
				samPanel.RunAnimation("Show");
				yield return null;
				samPanel.RunAnimation("Idle");
				yield return MapSamsHelpMessageAppearance.CalculateMessageDelay();
				samPanel.StopAnimation();
				samPanel.RunAnimation("StartHide");
				yield return samPanel.ExpectationsToStop();
			}
		}

		/// <summary>
		/// Waits only when a frame with the transition id exists and sits on layer 31, and finishes
		/// once that frame is detached from its parent. If there is no such frame, or it is on
		/// another layer, the enumerator ends at once.
		/// </summary>
		public static IEnumerator<object> AwaitForCrossfadeClosureTask()
		{
			if (The.World.TryFind<Frame>(TransitionScreen.Id, out var crossfade) && crossfade.Layer == 31) {
				yield return Task.WaitWhile(() => crossfade.Parent != null);
			}
		}

		/// <summary>
		/// Replaces cityFlowManager with a new instance and registers every event for this map
		/// visit. Events tied to a completed level are added only when levelTrackerPayload is not
		/// null. Most events behind ForceUpdaterLockingFrame are added only when it is null.
		/// </summary>
		private void InitOnMapEnteredCityEvents()
		{
			var eventFactory = new MapButtonsLockerFactory();
			// Each factory call returns a LockEvent and an UnlockEvent of one type. The first
			// delegate gives the condition and the second always returns true. The lock is queued
			// early and the matching unlock later, so the pair brackets the events between them.
			var bingoLocker =
				eventFactory.CreateEvents<Bingo>(
					() => The.EventManager.ActualBingo.IsActive() && Bingo.IsBoardCompleted() && city != City.WeekendGetawayCity,
					() => true);

			// ActualCascadeEvent is read once here, so the condition lambda queries this same
			// instance each time it runs.
			var cascadeEvent = The.EventManager.ActualCascadeEvent;
			var cascadeLocker = eventFactory.CreateEvents<CascadeEvent>(
				() => cascadeEvent.IsActive() && cascadeEvent.IsThresholdPassed(),
				() => true);

			var marathonLocker = eventFactory.CreateEvents<Marathon>(
				() => ClaimMarathonReward.ShouldShowClaimMarathonReward(levelTrackerPayload, this),
				() => true);

			var marathonBeginningLocker = eventFactory.CreateEvents<MarathonBeginningLocker>(
				() => {
					// True only while the marathon is active in this city and its beginning has
					// not been handled yet.
					return The.EventManager.Marathon.IsActiveAt(city) && !The.Progress.MarathonBeginningHandled;
				},
				() => true);

			var timeTrialEventLocker = eventFactory.CreateEvents<TimeTrialEvent>(
				() => The.EventManager.TimeTrialEvent.ShouldShowCompleteReward(),
				() => true);

			// This same instance feeds the locker condition and is queued itself later, after the
			// resource-drop events, so the condition and the queued event share state.
			var timeTrialStartFlowEvent = new TimeTrialEventActivationFlowEvent();
			var timeTrialEventStarterLocker = eventFactory.CreateEvents<TimeTrialEventActivationFlowEvent>(
				() => timeTrialStartFlowEvent.ShouldShow(this),
				() => true);

			// Must be assigned before any AddMapFlowEvent call below.
			cityFlowManager = new MapFlowManager<Map>(this);

			// Shared the same way: its ShouldShow drives the locker, and the instance itself is
			// queued near the end together with its unlock.
			var timeTrialEventEndedEvent = new TimeTrialEndedEventOnMap();
			var timeTrialEventEndedLocker = eventFactory.CreateEvents<TimeTrialEndedEventOnMap>(
				() => timeTrialEventEndedEvent.ShouldShow(this),
				() => true);

			cityFlowManager.AddMapFlowEvent(new VipAccountEnding<Map>());
			cityFlowManager.AddMapFlowEvent(new LevelCompletedCityFlowEvent());

			// When ForceUpdaterLockingFrame is set, the passport tutorial and the whole block of
			// city tutorials below are skipped.
			if (ForceUpdaterLockingFrame == null) {
				cityFlowManager.AddMapFlowEvent(new PassportTutorialTask(city));
			}

			// locks for things that:
			// 1) done on map enter for all cities
			// 2) done on map enter after arrival of some city
			cityFlowManager.AddMapFlowEvent(bingoLocker.LockEvent);
			cityFlowManager.AddMapFlowEvent(cascadeLocker.LockEvent);
			cityFlowManager.AddMapFlowEvent(marathonLocker.LockEvent);
			cityFlowManager.AddMapFlowEvent(marathonBeginningLocker.LockEvent);
			cityFlowManager.AddMapFlowEvent(timeTrialEventLocker.LockEvent);

			if (ForceUpdaterLockingFrame == null) {
				// tasks that:
				// 1) done on map enter after arrival of some city
				// and
				// 2) done before completed level tasks
				// and
				// 3) lock completed level tasks
				cityFlowManager.AddMapFlowEvent(new CityEventsCityFlowEvent());

				// The time-trial starter lock is queued only with a payload, the same condition
				// under which its unlock is queued later, so both halves appear together.
				if (levelTrackerPayload != null) {
					cityFlowManager.AddMapFlowEvent(timeTrialEventStarterLocker.LockEvent);
				}
				cityFlowManager.AddMapFlowEvent(timeTrialEventEndedLocker.LockEvent);

				// The pattern match both checks for the PuzzleEventCity subclass and reads its
				// unclaimed-rewards flag.
				if (this is PuzzleEventCity puzzleEventCity && puzzleEventCity.HasNotClaimedRewards) {
					cityFlowManager.AddMapFlowEvent(new PuzzleEventCity.ClaimUnclaimedPuzzleLevelCompletionReward());
					cityFlowManager.AddMapFlowEvent(new PuzzleEventCity.PuzzleEventFinishFlow());
				}
				cityFlowManager.AddMapFlowEvent(new WelcomeBackGiftEvent());
				cityFlowManager.AddMapFlowEvent(new AfterArrivalEvent(this)); // must be after any case where we can complete level below: it can trigger tutorial which locks frame while current level completed
				cityFlowManager.AddMapFlowEvent(new HelpStuckFriendsEvent());

				cityFlowManager.AddMapFlowEvent(new SydneyResBuildMergingTutorial());
				cityFlowManager.AddMapFlowEvent(new LivesTutorial());
				cityFlowManager.AddMapFlowEvent(new MapShopTutorial(cityData));
				cityFlowManager.AddMapFlowEvent(new SeparateResourceBankTutorial(city));

				cityFlowManager.AddMapFlowEvent(new HonoraryReward(city));
				cityFlowManager.AddMapFlowEvent(new MarathonBeginning(city));
				// The marathon-beginning unlock is placed directly after the MarathonBeginning
				// event it brackets.
				cityFlowManager.AddMapFlowEvent(marathonBeginningLocker.UnlockEvent);

				cityFlowManager.AddMapFlowEvent(new TravelJarTutorial(city));
				cityFlowManager.AddMapFlowEvent(new TravelJarNotification());
				cityFlowManager.AddMapFlowEvent(new BuildingRushTutorial(city));
				cityFlowManager.AddMapFlowEvent(new BackpackTutorial(city));
				cityFlowManager.AddMapFlowEvent(new DailyEventTutorial());

				cityFlowManager.AddMapFlowEvent(new CascadeEventTutorial());

				if (The.Config.UseNewPuzzleCollections) {
					cityFlowManager.AddMapFlowEvent(new PuzzleCollectionsPassportTutorial<Map>());
				}
			}

			// tasks with completed level
			if (levelTrackerPayload is { } levelTrackerData) {
				// Both events take the won flag and reward data of the level just played.
				cityFlowManager.AddMapFlowEvent(new SecretBranchCompletedTutorial(levelTrackerData.Won, levelTrackerData.Rewards));
				cityFlowManager.AddMapFlowEvent(new BoosterOrPowerUpGiftEvent<Map>(levelTrackerData.Rewards));
			}

			// Records whether the bingo win events were queued in the level-completion branch
			// below, so the fallback near the end does not queue them a second time.
			var isBingoCompleted = false;
			if (levelTrackerPayload is { } levelTracker) {
				cityFlowManager.AddMapFlowEvent(new ReefCityMap.ReefCityMapClaimRewardFromBranch(levelTracker, this));
				cityFlowManager.AddMapFlowEvent(new PuzzleEventCity.AdvancePuzzleFlowEvent(levelTracker.Level, levelTracker.Won));
				cityFlowManager.AddMapFlowEvent(new WeekendGetaway.AdvanceWeekendGetaway(levelTracker.Won, levelTracker.Level));
				// Time-gate cities get a key-building highlight here. Any payload also queues
				// another HighlightUnlockedKeyBuilding further down.
				if (city.IsTimeGateCity()) {
					cityFlowManager.AddMapFlowEvent(new HighlightUnlockedKeyBuilding(cityData, City));
				}

				// With the FTUE journey active, the tournament, bingo and starter-pack
				// introductions are queued this early. Instances of the same types are also queued
				// again later for every visit.
				if (The.EventManager.FTUEJourneyEvent.IsActive()) {
					cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.TournamentIntroTutorialEvent());
					cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.TournamentBadgeIntroEvent());
					cityFlowManager.AddMapFlowEvent(new BingoIntroductionFlow());
					cityFlowManager.AddMapFlowEvent(new BingoBadgeIntroductionFlow());
					cityFlowManager.AddMapFlowEvent(new StarterPackBadgeIntroductionFlow<Map>());
				}
			}
			// Receives null rewards when no level was played, since the null-conditional yields
			// null for a missing payload.
			cityFlowManager.AddMapFlowEvent(new CascadeEventThresholdPassedFlow<Map>(levelTrackerPayload?.Rewards));
			cityFlowManager.AddMapFlowEvent(cascadeLocker.UnlockEvent);

			if (levelTrackerPayload is { } levelTrackerPayload2) {
				// Open Bingo first if we win a bullet.
				{
					// A completed bingo board puts the bingo delay, dialog, ending and unlock
					// here, ahead of the bullet and resource animations.
					if (Bingo.IsBoardCompleted()) {
						isBingoCompleted = true;
						cityFlowManager.AddMapFlowEvent(new Bingo.DelayBeforeBingoDialogOpenOnEventCities<Map>());
						cityFlowManager.AddMapFlowEvent(new Bingo.OpenBingoEventDialogOnWinEvent<Map>(this));
						cityFlowManager.AddMapFlowEvent(new Bingo.BingoEventEnded<Map>());
						cityFlowManager.AddMapFlowEvent(bingoLocker.UnlockEvent);
					}
				}

				// The bullet animation, the resource drop and the bingo ball counter are queued in
				// this order from one call.
				cityFlowManager.AddMapFlowEvents(
					new AnimateBulletOnWin(levelTrackerPayload2.Level, levelTrackerPayload2.SubLevel, levelTrackerPayload2.Rewards),
					new DropResourcesOnLevelCompletion(levelTrackerPayload2.Rewards),
					new Bingo.BingoBadgeBallsCounterEventFromLevel<Map>(The.EventManager.ActualBingo, Root, this));
				// The level-completion variant passes true. The visit-wide variant passes false
				// and is queued later, each followed by the time-trial unlock.
				cityFlowManager.AddMapFlowEvent(new TimeTrialEventCompleteFlowEvent(true));
				cityFlowManager.AddMapFlowEvent(timeTrialEventLocker.UnlockEvent);

				cityFlowManager.AddMapFlowEvent(new ClaimMarathonReward(
					levelTrackerPayload2.Level,
					levelTrackerPayload2.SubLevel,
					levelTrackerPayload2.Rewards,
					this));
				cityFlowManager.AddMapFlowEvent(marathonLocker.UnlockEvent);
				cityFlowManager.AddMapFlowEvent(new AnimateRunningWorker(levelTrackerPayload2.Level, levelTrackerPayload2.SubLevel, levelTrackerPayload2.Rewards, this));
				cityFlowManager.AddMapFlowEvent(new HighlightUnlockedKeyBuilding(cityData, City));
				cityFlowManager.AddMapFlowEvents(new OnAfterGoldRewardEvent(), new WaitResourceDropping());

				// Queued after the gold reward and resource-dropping wait, then its lock is
				// released.
				cityFlowManager.AddMapFlowEvent(timeTrialStartFlowEvent);
				cityFlowManager.AddMapFlowEvent(timeTrialEventStarterLocker.UnlockEvent);
			}
			// Queued for every visit, mirroring the threshold-passed flow above with the same
			// nullable rewards.
			cityFlowManager.AddMapFlowEvent(new CascadeEventThresholdNotPassedFlow<Map>(levelTrackerPayload?.Rewards));

			// Building rush, travel jar, backpack and lottery events read the multiplier, coins,
			// level and won flag from the payload.
			if (levelTrackerPayload is { } levelTrackerPayload3) {
				cityFlowManager.AddMapFlowEvent(new BuildingRushIncrementAnimation());
				cityFlowManager.AddMapFlowEvent(new BuildingRushCityFinished(levelTrackerPayload3.Rewards.BuildingRushMultiplier));
				cityFlowManager.AddMapFlowEvent(new TravelJarUpdateBalance(levelTrackerPayload3.Rewards.TravelJarCoins));

				cityFlowManager.AddMapFlowEvent(new BackpackInNextCity(levelTrackerPayload3.Level, levelTrackerPayload3.Won));

				cityFlowManager.AddMapFlowEvent(new LotteryForNonLoggedInUserEvent(city, levelTrackerPayload3.Won, levelTrackerPayload3.Level));
			}

			// The events from here on are queued on every map visit, whether or not a level was
			// just played.
			cityFlowManager.AddMapFlowEvent(new ForceUpdateCheckEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new HighlightMissedUnlockedKeyBuilding(cityData));
			cityFlowManager.AddMapFlowEvent(new BingoIntroductionFlow());
			cityFlowManager.AddMapFlowEvents(new BingoBadgeIntroductionFlow());
			cityFlowManager.AddMapFlowEvent(new DailyRewardOnMapEnteredEvent<Map>(city));
			cityFlowManager.AddMapFlowEvent(new CascadeEventEnded<Map>());

			cityFlowManager.AddMapFlowEvent(new MarbleEventTutorial(city));
			cityFlowManager.AddMapFlowEvent(new MarbleEventsThresholdReached());
			cityFlowManager.AddMapFlowEvent(new MarbleEventEnded());

			cityFlowManager.AddMapFlowEvent(new ClaimUnclaimedMarathonRewards());
			cityFlowManager.AddMapFlowEvent(new MarathonEnded<Map>());

			cityFlowManager.AddMapFlowEvent(new TimeTrialEventCompleteFlowEvent(false));
			cityFlowManager.AddMapFlowEvent(timeTrialEventLocker.UnlockEvent);
			cityFlowManager.AddMapFlowEvent(timeTrialEventEndedEvent);
			cityFlowManager.AddMapFlowEvent(timeTrialEventEndedLocker.UnlockEvent);

			cityFlowManager.AddMapFlowEvent(new BuildingRushEnded<Map>());

			if (levelTrackerPayload is { } levelTrackerPayload4) {
				// Receives the loss count as well as the won flag of the finished level.
				cityFlowManager.AddMapFlowEvent(new DailyRewardOnLevelCompletedEvent<Map>(city, levelTrackerPayload4.Won, levelTrackerPayload4.LoseCount));
			}

			cityFlowManager.AddMapFlowEvent(new ShowDecorativeEventDialog());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventSecondSpotTutorial());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventEnoughResToCompleteWholeEventTutorial());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventEnoughResToCompleteStageTutorial());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventEnded<Map>());

			cityFlowManager.AddMapFlowEvent(new ShowDecorativeEventLiteDialog());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventLiteFirstSpotTutorial());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventLiteAttentionTutorial());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventLiteEnoughResToCompleteTutorial());
			cityFlowManager.AddMapFlowEvent(new DecorativeEventLiteEnded<Map>());

			cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.TournamentIntroTutorialEvent());
			cityFlowManager.AddMapFlowEvents(new Tournament.Tournament.TournamentBadgeIntroEvent());
			cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.ShowTournamentLeaderBoardFirstTime<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.ShowFinalTournamentLeaderBoard<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.ShowTournamentRewards<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.Tournament.TournamentEnded<Map>());

			cityFlowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentIntroTutorialEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentShowLeaderBoardFirstTimeEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.TeamTournament.ShowFinalTeamTournamentLeaderBoardEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentShowRewardsEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentEndedEvent<Map>());

			cityFlowManager.AddMapFlowEvent(new Tournament.EoCTournament.EocTournamentIntroTutorialEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.EoCTournament.ShowFinalEoCTournamentLeaderBoard<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.EoCTournament.ShowEoCTournamentRewards<Map>());
			cityFlowManager.AddMapFlowEvent(new Tournament.EoCTournament.EoCTournamentEnded<Map>());

			cityFlowManager.AddMapFlowEvent(new LotteryForLoggedInUserEvent());

			cityFlowManager.AddMapFlowEvent(new Bingo.BingoBadgeBallsCounterEvent<Map>(The.EventManager.ActualBingo, Root, this));

			// Fallback when the bingo win events were not queued earlier. Trace: with no payload,
			// isBingoCompleted stays false, so they are added here. With a payload and a completed
			// board, they were added above and are skipped here.
			if (!isBingoCompleted) {
				cityFlowManager.AddMapFlowEvent(new Bingo.OpenBingoEventDialogOnWinEvent<Map>(this));
				cityFlowManager.AddMapFlowEvent(new Bingo.BingoEventEnded<Map>());
				cityFlowManager.AddMapFlowEvent(bingoLocker.UnlockEvent);
			}

			cityFlowManager.AddMapFlowEvent(new StarterPackBadgeIntroductionFlow<Map>());
			cityFlowManager.AddMapFlowEvent(new ConversionOffersBadgeAppearing<Map>());
			cityFlowManager.AddMapFlowEvent(new ConversionOffersIntroductionTutorial());
			cityFlowManager.AddMapFlowEvent(new LiveOpsLiteBeganEvent());

			cityFlowManager.AddMapFlowEvent(new VipAccountActivation<Map>());

			// Queues four events for each extra-lives entry, grouped per entry. An empty
			// collection adds nothing.
			foreach (var extraLive in The.EventManager.ExtraLives)
			{
				cityFlowManager.AddMapFlowEvent(new ExtraLivesProlongationEvent<Map>(extraLive));
				cityFlowManager.AddMapFlowEvent(new ExtraLivesFirstApplyEvent<Map>(extraLive));
				cityFlowManager.AddMapFlowEvent(new ExtraLivesShopReopenEvent<Map>(extraLive));
				cityFlowManager.AddMapFlowEvent(new ExtraLivesEndingEvent<Map>(extraLive));
			}

			cityFlowManager.AddMapFlowEvent(new TicketManiaEndedEvent<Map>());
			cityFlowManager.AddMapFlowEvent(new GoldenOfferPromoFlow<Map>());
			cityFlowManager.AddMapFlowEvent(new GoldenOfferAfterPurchaseFlow<Map>());

			cityFlowManager.AddMapFlowEvent(new TrialLifeLifterEndingEvent());
			cityFlowManager.AddMapFlowEvent(new TrialLifeLifterDiscountEndingEvent());
			cityFlowManager.AddMapFlowEvent(new TrialLifeLifterPromoEvent());
			cityFlowManager.AddMapFlowEvent(new TrialLifeLifterAttractAnimationEvent());
			cityFlowManager.AddMapFlowEvent(new LifeLifterPurchaseAnimationEvent());

			cityFlowManager.AddMapFlowEvent(new PuzzleEventCity.ClaimUnclaimedPuzzleLevelCompletionReward());
			cityFlowManager.AddMapFlowEvent(new WeekendGetaway.ClaimUnclaimedWeekendGetawayReward());

			cityFlowManager.AddMapFlowEvent(new NewEventDetectedGoToGlobalMapTutorial());

			// Streak-event cities and configs with new avatars disabled get no avatar tutorial.
			// Otherwise the passport state picks the regular or the FTUE variant.
			if (!city.IsStreakEventCity() && The.Config.NewAvatarsEnabled) {
				if (The.Progress.IsPassportUnlocked()) {
					cityFlowManager.AddMapFlowEvent(new AvatarTutorialCityFlowEvent());
				} else {
					cityFlowManager.AddMapFlowEvent(new FTUEAvatarTutorialCityFlowEvent());
				}
			}

			cityFlowManager.AddMapFlowEvent(new AutoOpenPrelevelDialogCityFlowEvent(this, levelTrackerPayload));

			cityFlowManager.AddMapFlowEvent(new TicketManiaTutorial()); // Should be lastest event before ftue

			cityFlowManager.AddMapFlowEvent(new Events.FTUEJourneyEvent.FTUEJourneyEndedEvent<Map>());

			// Read now, before OfferWallIntroduction runs, so the popup event receives whether the
			// introduction was still unshown when the list was built.
			var showOfferWallIntroduction = !TutorialType.OfferWall.IsShown();
			cityFlowManager.AddMapFlowEvent(new OfferWallIntroduction());
			cityFlowManager.AddMapFlowEvent(new OfferWallPopupShowEvent(showOfferWallIntroduction));

			// One offer-pack instance is passed to both its activation flow and its introduction
			// flow.
			var cityResourceOfferPack = The.EventManager.CityResourceOfferPack;
			cityFlowManager.AddMapFlowEvent(new CityResourceOfferPackActivationFlow(cityResourceOfferPack));
			cityFlowManager.AddMapFlowEvent(new CityResourceOfferPackIntroductionFlow(cityResourceOfferPack));

			if (this is PuzzleEventCity) {
				// keep PuzzleEventPurchaseNotification last
				cityFlowManager.AddMapFlowEvent(new PuzzleEventCity.PuzzleEventPurchaseNotification());
			}

			cityFlowManager.AddMapFlowEvent(new ResourcePortArrivalFlow());
		}

		#region Drop resources logic

		/// <summary>
		/// Credits the full amounts but caps how many pieces fly: at most 30 of each resource, and
		/// one gold piece per 10 gold, clamped to 1..30 when gold is positive. For example, Tech 45
		/// drops 30 pieces, Gold 250 drops 25, Gold 5 drops 1 and Gold 1000 drops 30.
		/// </summary>
		protected void DropResources(Widget dropLayer, Resources resources, bool save = true)
		{
			var drop = new Resources(
				Math.Min(resources.GreenGem, 30),
				Math.Min(resources.Tech, 30),
				Math.Min(resources.Science, 30),
				Math.Min(resources.Art, 30),
				resources.Gold > 0 ? Mathf.Clamp(resources.Gold / 10, 1, 30) : 0);

			DropResources(dropLayer, resources, drop, save);
		}

		/// <summary>
		/// Adds gold and gems to progress and tech, science and art to cityData, unless onlyVisual
		/// is set. A piece animation is started for each type whose credited amount is nonzero, and
		/// the count of pieces comes from drop.
		/// </summary>
		private void DropResources(Widget dropLayer, Resources resources, Resources drop, bool save = true, bool onlyVisual = false)
		{
			if (!onlyVisual) {
				The.Progress.Gold += resources.Gold;
				The.Progress.GemsResources += resources.GreenGem;
				cityData.TechResources += resources.Tech;
				cityData.ScienceResources += resources.Science;
				cityData.ArtResources += resources.Art;
			}

			// The activity timestamp is set before the optional save, so a save includes it.
			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();
			if (save) {
				SaveViewPosAndApplicationData();
			}
			if (resources.GreenGem != 0) {
				DropResourcesHelper(dropLayer, drop.GreenGem, FlyResourceType.GreenGem);
			}
			if (resources.Tech != 0) {
				DropResourcesHelper(dropLayer, drop.Tech, FlyResourceType.Tech);
			}
			if (resources.Science != 0) {
				DropResourcesHelper(dropLayer, drop.Science, FlyResourceType.Science);
			}
			if (resources.Art != 0) {
				DropResourcesHelper(dropLayer, drop.Art, FlyResourceType.Art);
			}
			if (resources.Gold != 0) {
				DropResourcesHelper(dropLayer, drop.Gold, FlyResourceType.Gold);
			}
		}

		/// <summary>
		/// Single-type variant. Only Gold, Science, Tech, Art and GreenGem credit anything; other
		/// types, such as tournament items, are only animated.
		/// </summary>
		protected void DropResources(Widget dropLayer, int resources, int drop, FlyResourceType resourceType, bool save = true)
		{
			if (resourceType == FlyResourceType.Gold) {
				The.Progress.Gold += resources;
			} else if (resourceType == FlyResourceType.Science) {
				cityData.ScienceResources += resources;
			} else if (resourceType == FlyResourceType.Tech) {
				cityData.TechResources += resources;
			} else if (resourceType == FlyResourceType.Art) {
				cityData.ArtResources += resources;
			} else if (resourceType == FlyResourceType.GreenGem) {
				The.Progress.GemsResources += resources;
			}

			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();
			if (save) {
				SaveViewPosAndApplicationData();
			}

			DropResourcesHelper(dropLayer, drop, resourceType);
		}

		/// <summary>
		/// Does nothing once the map is closed or closing. Otherwise it picks a sprite, or a coin
		/// template for gold, plays a sound and spawns drop pieces. Each piece falls and bounces
		/// under simple physics and is then handed to FlyResource.
		/// </summary>
		protected void DropResourcesHelper(Widget dropLayer, int drop, FlyResourceType resourceType)
		{
			if (IsClosed || closing) {
				return;
			}
			ISprite sprite = null;
			Widget spinningCoin = null;
			// Only the tournament cases overwrite this, and it is only read later to size
			// tournament pieces.
			var goalType = TournamentGoalType.LineBomb;
			switch (resourceType) {
				case FlyResourceType.Gold:
					// Gold uses a cloned animated widget and leaves sprite null, which sends it to
					// the clone branch in the loop.
					spinningCoin = cityStuff["SpinningCoin"];
					break;
				case FlyResourceType.Science:
					sprite = new SerializableSprite("Shell/Ui/Marbles/Marble07");
					break;
				case FlyResourceType.Tech:
					sprite = new SerializableSprite("Shell/Ui/Marbles/Marble01");
					break;
				case FlyResourceType.Art:
					sprite = new SerializableSprite("Shell/Ui/Marbles/Marble04");
					break;
				case FlyResourceType.GreenGem:
					sprite = new SerializableSprite("Shell/Ui/Marbles/GreenGem");
					break;
				case FlyResourceType.Tournament: {
					var tournament = The.EventManager.ActualTournament;
					goalType = The.EventManager.ActualTournament.Progress.TournamentData.GoalType;
					sprite = new SerializableSprite(tournament.GetImagePathForGoalType(goalType));
					break;
				}
				case FlyResourceType.TeamTournament: {
					goalType = The.Progress.TeamTournamentProgress.TournamentData.GoalType;
					sprite = new SerializableSprite(The.EventManager.TeamTournament.GetImagePathForGoalType(goalType));
					break;
				}
				case FlyResourceType.CommunityGoal:
					sprite = new SerializableSprite(CommunityGoal.Assets.FlyItem);
					break;
				case FlyResourceType.MarbleEventItem:
					sprite = The.EventManager.MarbleEvent.GetMarbleSprite();
					break;
				case FlyResourceType.SecretAreaItem:
					// The sprite path is built from the current city's id.
					sprite = new SerializableSprite($"Game/Levels/{City.Id()}/Data/SecretArea/Item");
					break;
				case FlyResourceType.DecorativeEventItem:
					sprite = The.EventManager.DecorativeEvent.GetMarbleDecorativeIconSprite();
					break;
				case FlyResourceType.DecorativeEventLiteItem:
					sprite = The.EventManager.DecorativeEventLite.GetMarbleDecorativeIconSprite();
					break;
				case FlyResourceType.TicketManiaItem:
					sprite = The.EventManager.TicketMania.GetMarbleIconSprite();
					break;
			}

			if (resourceType == FlyResourceType.Gold) {
				The.SoundManager.PlaySound("CoinsLighthouse", null, 0f, 50, 1f, 1f);
			} else {
				The.SoundManager.PlaySound("ResourcesOut");
			}

			// resDropping becomes false when drop is zero. Otherwise it stays true until the fly
			// callbacks bring the shared counter back to zero.
			resDropping = drop > 0;
			for (int i = 0; i < drop; i++) {
				// The for variable is shared by all iterations, so each closure needs its own
				// copy. It picks the suck sound, clamped to 1..15: piece 0 plays Suck1 and piece
				// 20 plays Suck15.
				var localI = i;
				Widget img;
				if (sprite != null) {
					var size = Mathf.RandomFloat(0.7f, 0.8f);
					img = new Image(sprite) {
						Pivot = Vector2.Half,
						Scale = new Vector2(size, size)
					};
					// Tournament bomb goals are halved and combination goals scaled to 0.35.
					// Secret-area items are also halved.
					if (resourceType == FlyResourceType.Tournament) {
						if (goalType == TournamentGoalType.LineBomb  || goalType == TournamentGoalType.AreaBomb) {
							img.Size *= 0.5f;
						} else if (goalType == TournamentGoalType.Combination) {
							img.Size *= 0.35f;
						}
					} else if (resourceType == FlyResourceType.SecretAreaItem) {
						img.Size *= 0.5f;
					}
				} else {
					// Each gold piece is a fresh clone of the SpinningCoin widget, started on its
					// Start animation.
					img = (Widget)spinningCoin.DeepCloneFast();
					img.RunAnimation("Start");
				}
				// Starts at 40% of the layer size plus jitter of ±30 horizontally and ±20
				// vertically. For a 1000x800 layer the base point is (400, 320).
				var pos = dropLayer.Size * new Vector2(0.4f, 0.4f) + new Vector2(Mathf.RandomFloat(-30, 30), Mathf.RandomFloat(-20, 20));
				img.Position = pos;
				dropLayer.Nodes.Insert(0, img);
				int bounces = 0;
				var timeBeforeCollect = Mathf.RandomFloat(0.3f, 0.5f);
				// A negative Y launches the piece upward. The update handler then adds 700 units
				// per second of downward velocity each second.
				var velocity = new Vector2(Mathf.RandomFloat(-120, 120), Mathf.RandomFloat(-550, -250));
				// The ground line is 50 to 200 units below the start, so pieces land at scattered
				// heights.
				float ground = pos.Y + Mathf.RandomFloat(50, 200);
				img.Updating += (delta) => {
					velocity.Y += 700 * delta;
					pos += velocity * delta;
					// A bounce happens only while falling below the ground line. It keeps 70% of
					// the horizontal speed and reverses the vertical speed at 40%, so a fall at
					// 500 rises again at 200.
					if (pos.Y > ground && velocity.Y > 0) {
						pos.Y = ground;
						velocity *= new Vector2(0.7f, -0.4f);
						bounces++;
					}
					img.Position = pos;
					// The countdown starts only after more than four bounces. Once it reaches
					// zero, the outer condition is false on every later update, so FlyResource is
					// called at most once per piece.
					if (bounces > 4 && timeBeforeCollect > 0) {
						timeBeforeCollect -= delta;
						if (timeBeforeCollect <= 0) {
							// The position is converted into the flying container's space.
							// Clearing the translation before transforming Vector2.One leaves only
							// scale and rotation in the second argument.
							var transform = dropLayer.CalcTransitionToSpaceOf(flyingResourcesContainer);
							pos = transform * pos;
							transform.T = Vector2.Zero;
							FlyResource(pos, transform * Vector2.One, resourceType,
								() => {
									The.SoundManager.PlaySound($"ResourcesSuckIn/Suck{Mathf.Clamp(localI + 1, 1, 15)}");
									// Each arriving piece decrements the shared counter, so
									// resDropping reports whether any piece from any call is still
									// pending.
									unfinishedDroppingResources--;
									resDropping = unfinishedDroppingResources > 0;
								});
							// The piece is removed from the drop layer, and FlyResource handles
							// the rest of the animation.
							img.Unlink();
						}
					}
				};
				// Counts every spawned piece. The counter is a field, so pieces from overlapping
				// calls add to one shared total.
				unfinishedDroppingResources++;
			}
		}
		#endregion
	}
}
