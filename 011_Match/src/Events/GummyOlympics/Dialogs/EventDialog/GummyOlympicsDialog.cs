/*
 * Drives the Gummy Olympics event screen: a dialog that loads its user interface, sets
 * per-competition play cards from saved progress, then queues a long chain of map flow events
 * (rewards, tutorials, tournaments, bingo, extra lives, auto-opening the next level) while a
 * controller task runs the interface. Static task helpers move between this dialog, the game
 * screen, the passport and the global map, and each one closes the current dialog and waits for it
 * to close before loading the next screen. A level starts in PlayButtonClicked, and its tracker
 * comes back through TransitFromGameScreenTask. That task decides from event state whether to
 * reopen this dialog with the level payload or fall back to the global map. The payload, when
 * present, turns on the level-completion branches of the flow, and the IMapInternals members let
 * shared flow events treat this dialog like a map, mostly with fixed answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Components;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.IMapInternalsFlow;
using Match.Events.VIPAccount;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Source;
using Match.Tournament;
using Match.Tutorial;
using Match.ScreensAndDialogs.Map;
using Match.Passport;
using Match.Events;
using Match.Source.Utility;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using Match.Components;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.EventDialog.FlowEvents;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using Match.Events.GummyOlympics.Dialogs.EventStuff;
using Match.Events.GummyOlympics.IMapInternalsFlow;
using Match.RewardDialogs;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Source;
using Match.Source.Utility;
using Match.Tutorial;
using Yuzu;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using System.Collections;
using static Match.Boosters;
using Match.Events;
using Match.Components;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class GummyOlympicsDialog : AsyncDialog, IMapInternals
	{
		/// <summary>
		/// Raised only when UnderOtherDialog goes from false to true, so repeated sets to true fire
		/// it once.
		/// </summary>
		public event Action OnNonTransparentOverlap;

		public GummyOlympicsEvent Event { get; }
		
		public GummyOlympicsDialogUserInterface UserInterface { get; private set; }
		/// <summary>
		/// Separate from UserInterface.EventQueue: OpenStore posts shop reopen requests here, while
		/// back button, passport and play clicks go to the interface queue.
		/// </summary>
		public EventQueue GameplayEventQueue { get; private set; }

		/// <summary>
		/// Set only when the dialog is opened after a level; null turns off the level-completed,
		/// booster gift, bingo-on-win and level-completed daily reward flow events.
		/// </summary>
		public LevelTrackerPayload Payload { get; private set; }

		public FinalCrossfadeAnimation FinalCrossfadeAnimation { get; private set; }

		/// <summary>
		/// Set to Won or Failed by GummyOlympicsLevelCompletedCityFlowEvent and copied onto the
		/// global map in TransitToGlobalMapTask; it keeps its default when no payload was handled.
		/// </summary>
		private GlobalMap.PlacementAfterEnter placementForNextGlobeEnter;

		private Sound mainMusicalTheme;

		private Task mainTask;

		/// <summary>
		/// CanShowMapFlowEvents returns true only while both this and HandlingFlowEvent are false.
		/// </summary>
		public bool HandlingEvent { get; set; }
		public bool HandlingFlowEvent { get; set; }
		/// <summary>
		/// Once true, GummyOlympicsLevelAutoOpenEvent no longer queues a play click.
		/// </summary>
		public bool AnyInputEventWasHandled { get; set; }

		private MapFlowManager<GummyOlympicsDialog> flowManager;

		/// <summary>
		/// Handle of the running TapToSkipTask, kept so ResetSpeedUp can remove it from the task
		/// list.
		/// </summary>
		private Task tapToSkipTask;

		public bool IsSkipButtonShown { get; private set; } = false;

		private bool underOtherDialog = false;

		public bool UnderOtherDialog
		{
			get => underOtherDialog;
			set
			{
				if (value && !underOtherDialog)
				{
					OnNonTransparentOverlap?.Invoke();
				}

				underOtherDialog = value;
			}
		}

		/// <summary>
		/// True only after a second tap applied the acceleration engine, so ResetSpeedUp undoes it
		/// only when it was applied.
		/// </summary>
		private bool isAccelerated = false;

		/// <summary>
		/// Loads the scene at the event folder plus /EventDialog with the Show animation, and
		/// StartLoading begins InitializeTask; the gameplay queue already exists by then.
		/// </summary>
		public GummyOlympicsDialog(GummyOlympicsEvent @event, bool showManually = false, LevelTrackerPayload payload = null)
			 : base(@event.GetFolderPath() + "/EventDialog", "Show", Layer.Screen, showManually)
		{
			Event = @event;
			Payload = payload;
			GameplayEventQueue = new EventQueue();
			StartLoading();
		}

		/// <summary>
		/// Order matters: events are initialized before the UI reads progress, the UI must finish
		/// its own InitializeTask before InitializePlayCards enumerates play groups, and the
		/// controller task is started before the city flow is queued.
		/// </summary>
		protected override IEnumerator<object> InitializeTask()
		{
			yield return InitializeEvents();

			The.SocialManager.ProgressLoaded += OnProgressChanged;

			FinalCrossfadeAnimation = new FinalCrossfadeAnimation(Root);

			UserInterface = new GummyOlympicsDialogUserInterface(Root["UserInterface"], Event);
			// The goal counts competitions, the same unit InitializePlayCards feeds the bar
			// (levels done divided by levels per competition).
			UserInterface.EventProgressBar.SetGoalAmount(Event.Progress.Data.Competitions.Count);

			yield return UserInterface.InitializeTask();

			InitializePlayCards();

			yield return StartLevelPreloadedAsyncAssetDialog.PreloadAsset();

			mainTask = Root.Tasks.Add(MainTask);

			InitializeCityFlow();

			var cityData = Event.Progress.Data.CityData;
			// The start analytics event fires once per event progress: ArrivalShown is set before
			// firing and saved on the next frame.
			if (!cityData.ArrivalShown)
			{
				cityData.ArrivalShown = true;
				DataTracking.FireEvent("saga", "world", string.Empty, "start", 0,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(City, "", 0, 0, "", "", 0, false, false, 0, 0),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(City),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[0]));
				The.ApplicationData.SaveOnNextFrame();
			}
		}

		protected override void AfterShow()
		{
			// Music starts after show rather than during loading; the handle is kept so
			// OnDialogShown and OnPromoOkButtonPressed can change its volume.
			mainMusicalTheme = The.SoundManager.PlayMusic($"{City}/Map", true, 1.0f, 0);

			base.AfterShow();
		}

		private IEnumerator<object> InitializeEvents()
		{
			// Each tournament's main task is bound to this dialog's root task list before the
			// event manager initializes events.
			foreach (var tournament in The.EventManager.Events.OfType<Tournament.Tournament>())
			{
				Root.Tasks.Add(tournament.MainTournamentTask(this));
			}

			yield return The.EventManager.InitEvents();
		}

		/// <summary>
		/// The order of AddMapFlowEvent calls is the order the manager receives the events, and
		/// ShowMapEvents starts them. Lock and unlock pairs bracket sections: the cascade lock
		/// comes first and its unlock right after the cascade threshold-passed flow, while the
		/// bingo unlock follows the bingo events.
		/// </summary>
		private void InitializeCityFlow()
		{
			flowManager = new MapFlowManager<GummyOlympicsDialog>(this);

			var cascadeEvent = The.EventManager.ActualCascadeEvent;
			// Each factory call returns a LockEvent and UnlockEvent pair built from two
			// conditions; for the cascade pair, the first checks that the cascade is active with
			// its threshold passed.
			var buttonsLockerEvents = GummyOlympicsButtonsLockerFactory.CreateEvents<CascadeEvent>(() => cascadeEvent.IsActive() && cascadeEvent.IsThresholdPassed(),
																				     () => true);
			var buttonsLockerEvents1 = GummyOlympicsButtonsLockerFactory.CreateEvents<Bingo>(() => The.EventManager.ActualBingo.IsActive() && Bingo.IsBoardCompleted(),
																					  () => true);
			var updatingForcerButtonsLocker = GummyOlympicsButtonsLockerFactory.CreateEvents<UpdateForcer>(() => UpdateForcer.IsGameLocked,
																							 () => true);

			flowManager.AddMapFlowEvent(buttonsLockerEvents.LockEvent);
			flowManager.AddMapFlowEvent(buttonsLockerEvents1.LockEvent);
			flowManager.AddMapFlowEvent(updatingForcerButtonsLocker.LockEvent);
			flowManager.AddMapFlowEvent(new GummyOlympicsIntroTutorialEvent());

			flowManager.AddMapFlowEvent(new VipAccountEnding<GummyOlympicsDialog>());

			// Only after a level: the reward claim, then booster or power-up gifts from the same
			// rewards.
			if (Payload != null)
			{
				flowManager.AddMapFlowEvent(new GummyOlympicsLevelCompletedCityFlowEvent());
				flowManager.AddMapFlowEvent(new MapFlowManager.BoosterOrPowerUpGiftEvent<GummyOlympicsDialog>(Payload.Rewards));
			}

			// Payload?.Rewards passes null when the dialog was opened without a level result.
			flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.CascadeEventThresholdPassedFlow<GummyOlympicsDialog>(Payload?.Rewards));
			flowManager.AddMapFlowEvent(buttonsLockerEvents.UnlockEvent);

			// After a level with a completed bingo board, the bingo win events are queued here,
			// before progression; the same bingo events are also queued further down for every
			// entry.
			if (Payload != null && Bingo.IsBoardCompleted())
			{
				flowManager.AddMapFlowEvent(new Bingo.DelayBeforeBingoDialogOpenOnEventCities<GummyOlympicsDialog>());
				flowManager.AddMapFlowEvent(new Bingo.OpenBingoEventDialogOnWinEvent<GummyOlympicsDialog>());
				flowManager.AddMapFlowEvent(new Bingo.BingoEventEnded<GummyOlympicsDialog>());
				flowManager.AddMapFlowEvent(buttonsLockerEvents1.UnlockEvent);
			}

			flowManager.AddMapFlowEvent(new GummyOlympicsProgressionEvent());
			flowManager.AddMapFlowEvent(new GummyOlympicsCompleteEvent());
			flowManager.AddMapFlowEvent(new GummyOlympicsTrophyRoomTutorialEvent());
			flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.CascadeEventThresholdNotPassedFlow<GummyOlympicsDialog>(Payload?.Rewards));
			flowManager.AddMapFlowEvent(new MapFlowManager.ForceUpdateCheckEvent<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new MapFlowManager.DailyRewardOnMapEnteredEvent<GummyOlympicsDialog>(Match.City.GummyOlympics));

			if (Payload != null)
			{
				flowManager.AddMapFlowEvent(new MapFlowManager.DailyRewardOnLevelCompletedEvent<GummyOlympicsDialog>(Match.City.GummyOlympics, Payload.Won, Payload.LoseCount));
			}

			flowManager.AddMapFlowEvent(new Tournament.Tournament.ShowTournamentLeaderBoardFirstTime<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Tournament.Tournament.ShowFinalTournamentLeaderBoard<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Tournament.Tournament.ShowTournamentRewards<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Tournament.Tournament.TournamentEnded<GummyOlympicsDialog>());

			flowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentShowLeaderBoardFirstTimeEvent<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Tournament.TeamTournament.ShowFinalTeamTournamentLeaderBoardEvent<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentShowRewardsEvent<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Tournament.TeamTournament.TeamTournamentEndedEvent<GummyOlympicsDialog>());

			flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.CascadeEventEnded<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.DecorativeEventEnded<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.DecorativeEventLiteEnded<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Bingo.OpenBingoEventDialogOnWinEvent<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(new Bingo.BingoEventEnded<GummyOlympicsDialog>());
			flowManager.AddMapFlowEvent(buttonsLockerEvents1.UnlockEvent);

			// Four events per extra-lives entry; an empty collection adds nothing.
			foreach (var extraLives in The.EventManager.ExtraLives)
			{
				flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.ExtraLivesProlongationEvent<GummyOlympicsDialog>(extraLives));
				flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.ExtraLivesFirstApplyEvent<GummyOlympicsDialog>(extraLives));
				flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.ExtraLivesShopReopenEvent<GummyOlympicsDialog>(extraLives));
				flowManager.AddMapFlowEvent(new ScreensAndDialogs.Map.Map.ExtraLivesEndingEvent<GummyOlympicsDialog>(extraLives));
			}

			// Auto-open is queued after the rewards, tutorials and event-ended checks above.
			flowManager.AddMapFlowEvent(new GummyOlympicsLevelAutoOpenEvent());
			flowManager.AddMapFlowEvent(new GummyOlympicsEndedEvent<GummyOlympicsDialog>());

			// Closes the forced-update bracket opened with the first lock events, around the whole
			// flow.
			flowManager.AddMapFlowEvent(updatingForcerButtonsLocker.UnlockEvent);

			flowManager.ShowMapEvents();
		}

		/// <summary>
		/// Sets each competition's play groups from the completed level count, with levels split
		/// evenly: 12 levels and 3 competitions give 4 each, covering local levels 0-3, 4-7 and
		/// 8-11. With localLevel 5, competition 0 is FinalCompleted (5 &gt;= 4), competition 1 is
		/// Playable and competition 2 is Block (5 &lt; 8). If progression is shown and localLevel
		/// lands on the last level of a competition, such as 7 for competition 1, that competition
		/// is ReadyToComplete.
		/// </summary>
		private void InitializePlayCards()
		{
			List<string> competitions = Event.Progress.Data.Competitions;

			var competitionsCount = competitions.Count;
			// Integer division: a remainder of levels is dropped, and an empty competition list
			// throws DivideByZeroException.
			var levelsPerCompetition = Event.Progress.Data.LevelsCount / competitionsCount;

			var localLevel = Event.Progress.Data.CityData.Levels.Count;
			// Steps back one level while ShouldShowEventProgression is true, so the cards show the
			// state before the latest win.
			if (ShouldShowEventProgression()) localLevel--;

			var competitionFirstLevelIndex = 0;
			for (int competitionIndex = 0; competitionIndex < competitionsCount; competitionIndex++)
			{
				var competitionCode = competitions[competitionIndex];
				// Each competition gets its own level index from the event, which drives both the
				// progress bar and the target animation state.
				var levelIndex = Event.GetCompetitionLevelIndex(localLevel, competitionCode);

				var targetState = Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.CompetitionProgressAnimation.GetTargetState(levelIndex);
				Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation.State state = Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation.State.Block;

				if (localLevel < competitionFirstLevelIndex) state = Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation.State.Block;
				else if (localLevel >= competitionFirstLevelIndex + levelsPerCompetition) state = Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation.State.FinalCompleted;
				else if (ShouldShowEventProgression() && localLevel == competitionFirstLevelIndex + levelsPerCompetition - 1) state = Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation.State.ReadyToComplete;
				else state = Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup.StateAnimation.State.Playable;

				foreach (var playGroup in UserInterface.EnumeratePlayGroupsForCompetitionIndex(competitionIndex))
				{
					playGroup.ProgressBar.SetGoalAmount(levelsPerCompetition);
					playGroup.AdvanceProgressTo(levelIndex, 
												true);

					playGroup.SetState(state, true);
					playGroup.CompetitionProgressAnimation.SwitchState(targetState, true);
				}

				competitionFirstLevelIndex += levelsPerCompetition;
			}

			// Completed competitions by integer division: localLevel 5 with 4 per competition
			// gives 1.
			var eventProgress = localLevel / levelsPerCompetition;

			UserInterface.EventProgressBar.ProgressAnimation.AdvanceProgressTo(eventProgress, 
																				true);
		}

		/// <summary>
		/// True right after winning the newest level (payload level equals completed count minus
		/// one, e.g. level 6 with 7 completed) or while rewards are pending.
		/// </summary>
		public bool ShouldShowEventProgression()
		{
			return (Payload != null && Payload.Won && Payload.Level == Event.Progress.Data.CityData.Levels.Count - 1) || 
				    Event.Progress.Data.PendingRewards.Any();
		}

		private IEnumerator<object> MainTask()
		{
			yield return new GummyOlympicsDialogUserInterfaceController(this).Run();
		}
		/// <summary>
		/// Bound to ProgressLoaded, and the bool is ignored; Advance(0) steps the new task at once
		/// instead of waiting for the next update.
		/// </summary>
		private void OnProgressChanged(bool value)
		{
			Root.Tasks.Add(ReturnToGlobalMapWhenOnTopTask).Advance(0);
		}

		/// <summary>
		/// Waits until this dialog is top again, then leaves for the global map.
		/// </summary>
		private IEnumerator<object> ReturnToGlobalMapWhenOnTopTask()
		{
			yield return Task.WaitWhile(() => (object)Dialog.Top != this);
			TransitToGlobalMap(this);
		}

		/// <summary>
		/// Undoes InitializeTask's setup: unsubscribes from ProgressLoaded and disposes the
		/// preloaded start-level asset, the controller task and the flow manager, then lets the
		/// base close run its animation.
		/// </summary>
		public override void Close(string animation)
		{
			The.SocialManager.ProgressLoaded -= OnProgressChanged;

			StartLevelPreloadedAsyncAssetDialog.DisposeAsset();

			// mainTask is set only once InitializeTask reaches that point. Closing the dialog
			// before then, or a second time, finds it null.
			mainTask?.Dispose();
			mainTask = null;

			flowManager?.Dispose();

			base.Close(animation);
		}

		public void CloseAndTurnOffMusic()
		{
			The.SoundManager.PlayMusic(null, true, 1.0f, 0.5f);
			this.Close();
		}

		/// <summary>
		/// Returns true in every case, even when the press is ignored because the interface is
		/// locked or handling is disabled.
		/// </summary>
		protected override bool HandleAndroidBackButton()
		{
			if (!UserInterface.IsLocked && !DisableBackButtonHandling)
			{
				UserInterface.EventQueue.Enqueue(BackButtonPressed.Instance);
			}
			return true;
		}

		public static WaitPredicate TransitToPassport(GummyOlympicsDialog dialog)
		{
			return TransitionScreen.Transit(TransitToPassportTask(dialog, dialog.Event));
		}

		/// <summary>
		/// Opens the passport on the current city's page until its tutorial has been shown or the
		/// main reward is received, and on the first page otherwise. The callback given to
		/// PassportDialog.Open reopens a fresh event dialog when the event's pin is available, else
		/// goes to the global map.
		/// </summary>
		public static IEnumerator<object> TransitToPassportTask(GummyOlympicsDialog dialog, GummyOlympicsEvent @event)
		{
			dialog.Close();

			yield return dialog.WaitTillClosed();

			IPageSelectionStrategy pageSelectionStrategy;
			if (!TutorialType.GummyOlympicsPassportTutorial.IsShown() && !dialog.Event.Progress.Data.MainRewardReceived)
			{
				pageSelectionStrategy = new AutoPageSelectionStrategy(null, new OpenCityStrategy(The.Progress.GetCurrentCity(), false));
			}
			else
			{
				pageSelectionStrategy = new OpenFirstPageStrategy();
			}

			yield return PassportDialog.Open(
				pageSelectionStrategy,
				() =>
				{
					if (@event.IsPinAvailable())
					{
						TransitionScreen.Transit(reopenEventDialog());
						return;
					}

					TransitionScreen.Transit(openGlobalMap());
				},
				dialog.City);

			IEnumerator<object> reopenEventDialog()
			{
				// Shown manually, only after loading completes.
				var newDialog = new GummyOlympicsDialog(@event, true);
				yield return newDialog.WaitTillLoaded();
				newDialog.Show("Show");
			}

			IEnumerator<object> openGlobalMap()
			{
				var globalMap = GlobalMap.Create(false, true, false, false);
				yield return globalMap.WaitTillLoaded();
				var cityInfoToSelect = dialog.Event.IsPinAvailable() ? globalMap.GetCityInfo(dialog.City.Value) : globalMap.GetCurrentCityInfo();
				globalMap.SelectCity(cityInfoToSelect, true, false, true, true);
			}
		}

		public static IEnumerator<object> TransitToGameScreenTask(GummyOlympicsDialog eventDialog, NormalLevelTracker levelController, Dialog startLevelDialog)
		{
			// Social updates stay paused for the trip to the level; TransitFromGameScreenTask
			// resumes them on return.
			Social.SocialActionsManager.PauseUpdate = true;

			IEnumerator<object> transition()
			{
				eventDialog.CloseAndTurnOffMusic();
				yield return eventDialog.WaitTillClosed();
				eventDialog = null;
				yield return levelController.PlayAsync();
			}

			// With the crossfade enabled for the city, the start-level dialog closes from the
			// transit callback; otherwise it closes after the level play task returns.
			if (TransitionScreen.IsGameScreenTransitionEnabledForCity(Match.City.GummyOlympics))
			{
				yield return TransitionScreen.Transit(eventDialog.City.Value.CrossfadeToGameScenePath(),
													  transition(),
													  null,
													  () => startLevelDialog?.Close());
			}
			else
			{
				yield return transition();
				startLevelDialog?.Close();
			}
		}

		/// <summary>
		/// Waits one frame and three rendered frames, discards pooled textures under pressure,
		/// waits one more rendered frame, then forces a garbage collection before the next screen
		/// loads.
		/// </summary>
		private static IEnumerator<object> CleanupTransition()
		{
			yield return null;

			yield return TaskExtensions.WaitRendering(3);

			// This is a cheap operation if textures are not discarded and may save some memory if it's
			// needed.
			TexturePool.Instance.DiscardTexturesUnderPressure();

			yield return TaskExtensions.WaitRendering(1);

			GC.Collect();
		}

		public static WaitPredicate TransitToGlobalMap(GummyOlympicsDialog dialog)
		{
			return TransitionScreen.Transit("Shell/LoadingCrossfadeClouds",
											TransitToGlobalMapTask(dialog));
		}

		public static IEnumerator<object> TransitToGlobalMapTask(GummyOlympicsDialog dialog)
		{
			dialog.Close();
			yield return dialog.WaitTillClosed();
			
			yield return CleanupTransition();

			var globalMap = GlobalMap.Create(false, true, false, false);
			// The placement recorded by the level-completed flow event controls how the globe is
			// entered.
			globalMap.placementKind = dialog.placementForNextGlobeEnter;
			yield return globalMap.WaitTillLoaded();
			// Selects the Gummy Olympics city while the event runs at the current time and its
			// main reward is unclaimed, else the player's current city.
			var cityInfoToSelect = dialog.Event.IsActiveInCurrentTime() && !dialog.Event.Progress.Data.MainRewardReceived ? globalMap.GetCityInfo(dialog.City.Value) : globalMap.GetCurrentCityInfo();
			globalMap.SelectCity(cityInfoToSelect, true, false, true, true);
			globalMap.FadeIn();
		}

		public static WaitPredicate TransitToGummyOlympicsDialog(GummyOlympicsDialog dialog)
		{
			return TransitionScreen.Transit("Shell/LoadingCrossfadeClouds",
											TransitToGummyOlympicsDialogTask(dialog));
		}

		/// <summary>
		/// Reopens a fresh dialog with no payload, so none of the level-completion flow events are
		/// queued.
		/// </summary>
		private static IEnumerator<object> TransitToGummyOlympicsDialogTask(GummyOlympicsDialog dialog)
		{

			var @event = dialog.Event;

			dialog.CloseAndTurnOffMusic();
			
			yield return dialog.WaitTillClosed();

			var newDialog = new GummyOlympicsDialog(@event, true);
			yield return newDialog.WaitTillLoaded();
			newDialog.Show("Show");
		}

		/// <summary>
		/// Preview of the configured main reward's bonuses with the shown text over the shade
		/// scene.
		/// </summary>
		public static GummyOlympicsRewardInfo CreateEventRewardInfoDialog(GummyOlympicsDialog dialog)
		{
			return new GummyOlympicsRewardInfo(dialog.Event.Config.EventMainReward.GenerateBonuses(), "[30923]Complete all 3 areas to get a great reward!", "Shell/UiScenes/Shade");
		}

		public static Common.InfographicsDialog CreateInfographicsDialog(GummyOlympicsDialog dialog)
		{
			return new Common.InfographicsDialog(dialog.Event.GetFolderPath() + "/Infographics");
		}
		
		/// <summary>
		/// Runs on The.World tasks, and the returned predicate keeps waiting until that task has
		/// completed.
		/// </summary>
		public static WaitPredicate TransitFromGameScreen(GummyOlympicsEvent @event, LevelTrackerPayload payload)
		{
			var task = The.World.Tasks.Add(TransitFromGameScreenTask(@event, payload));
			return Task.WaitWhile(() => !task.Completed);
		}

		public static IEnumerator<object> TransitFromGameScreenTask(GummyOlympicsEvent @event, LevelTrackerPayload payload)
		{
			yield return CleanupTransition();

			// Falls back to the global map when the event is inactive, the main reward is claimed,
			// or the unlock range has lapsed, unless the player won with rewards pending. Example:
			// range over, payload won, pending rewards present gives a false inner term, so the
			// dialog reopens to show them.
			if (!@event.IsActive()
				|| @event.Progress.Data.MainRewardReceived
				|| (!@event.UnlockRange.IsEffective(TimeServer.GetTime()) && (!payload.Won || !@event.Progress.Data.PendingRewards.Any())))
			{
				var globalMap = GlobalMap.Create(false, true, false, false);
				yield return globalMap.WaitTillLoaded();
				globalMap.SelectCity(globalMap.GetCurrentCityInfo(), true, false, true, true);
				globalMap.FadeIn();
			}
			else
			{
				var dialog = new GummyOlympicsDialog(@event, true, payload);
				yield return dialog.WaitTillLoaded();

				GC.Collect();

				dialog.Show("Show");
			}

			// Resumes the social updates paused in TransitToGameScreenTask, on both branches.
			Social.SocialActionsManager.PauseUpdate = false;
		}

		/// <summary>
		/// Without lives and without infinite lives, shows NeedLives and stops. Otherwise builds
		/// the level from the event seed and difficulty curve, places it at levelIndex, and opens
		/// the start-level dialog, whose play action runs TransitToGameScreenTask.
		/// </summary>
		public static IEnumerator<object> PlayButtonClicked(GummyOlympicsDialog dialog, int levelIndex)
		{
			if (The.Progress.Lives == 0 && !The.Progress.InfiniteLives())
			{
				// The level number shown to the player is one-based.
				yield return NeedLives.Show(dialog.City.Value, null, null, false, (levelIndex + 1).ToString()).WaitForDisappear();
				yield break;
			}
			var @event = dialog.Event;
			var curve = @event.Config.DifficultyCurve;
			// The curve wraps: with 5 entries, level 7 uses entry 2.
			var difficulty = @event.Config.DifficultyCurve[levelIndex % curve.Count];
			
			var levelInfo = DifficultyPackagesLevelLoader.GetLevelInfo(
					levelIndex,
					@event.Progress.Data.Seed,
					curve.Select(value => (int)value).ToArray());
			levelInfo.ConvertResourcesToMarbles();

			levelInfo.isHard = difficulty.IsHard;

			var levels = new LevelsGroup(dialog.City.Value, false);
			// Positions 0 to levelIndex-1 are filled with empty LevelInfo objects so the real
			// level sits at levelIndex; levelIndex 3 gives three empty entries and then the built
			// one.
			levels.tier[0] = new List<LevelInfo>(levelIndex + 1);

			for (int i = 0; i < levelIndex; i++)
				levels.tier[0].Add(new LevelInfo());

			levels.tier[0].Add(levelInfo);

			// returnCrossfadeTask brings the player back through TransitFromGameScreen with the
			// level's payload.
			var tracker = new NormalLevelTracker(dialog.City.Value, levels, levelIndex, -1, 0, false, null, forcedLevelTitle: @event.GetLevelTitle(levelIndex), returnCrossfadeTask: payload => TransitFromGameScreen(@event, payload));

			// Declared before assignment so the play lambda can capture the variable that receives
			// the dialog.
			Dialog startLevelDialog = null;

			startLevelDialog = tracker.ShowStartLevelDialog(() => The.World.Tasks.Add(TransitToGameScreenTask(dialog, tracker, startLevelDialog)), null, null, null);

			// Hides this dialog while the start-level dialog is shown; setting UnderOtherDialog
			// raises OnNonTransparentOverlap.
			startLevelDialog.OnAfterShow += () =>
			{
				dialog.Root.Visible = false;
				dialog.UnderOtherDialog = true;
			};

			startLevelDialog.Closed += () =>
			{
				dialog.Root.Visible = true;
				dialog.UnderOtherDialog = false;
			};

			yield return startLevelDialog.WaitForDisappear();
		}

		/// <summary>
		/// Adds Ctrl+S to save and Ctrl+R to apply a local application data dump, on top of the
		/// base cheats.
		/// </summary>
		protected sealed override void FillKeyBoundCheatsList()
		{
			base.FillKeyBoundCheatsList();

			var saveApplicationDataDumpCheat = new KeyBoundCheatBuilder("Save Application Data Dump")
				.AddKeyCondition(key => Input.IsKeyPressed(key), Key.Control, true)
				.AddKeyCondition(key => Input.WasKeyPressed(key), Key.S, true)
				.Build(delta => DumpManager.SaveApplicationDataDumpLocally());
			KeyBoundCheats.Add(saveApplicationDataDumpCheat);

			var applyApplicationDataDumpCheat = new KeyBoundCheatBuilder("Apply Application Data Dump")
				.AddKeyCondition(key => Input.IsKeyPressed(key), Key.Control, true)
				.AddKeyCondition(key => Input.WasKeyPressed(key), Key.R, true)
				.Build(delta => DumpManager.ApplyLocalApplicationDataDump());
			KeyBoundCheats.Add(applyApplicationDataDumpCheat);
		}

		/// <summary>
		/// Polls once per frame: the first tap shows the tap-to-speed-up hint, and the next tap
		/// hides it, triples the root animation speed, applies the acceleration engine and ends the
		/// loop.
		/// </summary>
		private IEnumerator<object> TapToSkipTask()
		{
			var shouldHandle = true;

			while (shouldHandle)
			{
				if (The.Window.Input.WasMousePressed())
				{
					if (IsSkipButtonShown)
					{
						shouldHandle = false;
						UserInterface.TapToSpeedUpAnimation.Hide();
						Root.AnimationSpeed = 3;

						isAccelerated = true;

						IsSkipButtonShown = false;

						Match.Events.GummyOlympics.Dialogs.Common.AccelerationAnimationEngine.ApplyToNode(Root);
					}
					else
					{
						UserInterface.TapToSpeedUpAnimation.Show();
						IsSkipButtonShown = true;
					}
				}

				yield return null;
			}
		}

		/// <summary>
		/// Restarts the loop, resetting speed and hint from any earlier run first.
		/// </summary>
		public void SetSpeedUp()
		{
			if (tapToSkipTask != null)
			{
				ResetSpeedUp();
			}

			tapToSkipTask = Tasks.Add(TapToSkipTask());
		}

		/// <summary>
		/// Hides the hint if shown, undoes acceleration if applied, restores speed 1 and removes
		/// the loop task.
		/// </summary>
		public void ResetSpeedUp()
		{
			if (IsSkipButtonShown)
			{
				UserInterface.TapToSpeedUpAnimation.Hide();
			}

			if (isAccelerated)
			{
				Match.Events.GummyOlympics.Dialogs.Common.AccelerationAnimationEngine.ResetOnNode(Root);
				isAccelerated = false;
			}

			Root.AnimationSpeed = 1;
			IsSkipButtonShown = false;

			Tasks.Remove(tapToSkipTask);
		}
		#region Middleware

		/// <summary>
		/// Map-internals answers: no promo, badges or badge manager, and dialogs may be shown only
		/// while this one is on top.
		/// </summary>
		public bool DisableBackButtonHandling { get; set; }
		public bool CanShowPromo => false;
		public bool CanShowDialogs => IsTopDialog();
		public bool SuppressPromoDialog => false;

		public bool CanShowBadge => false;

		public BadgeManager BadgeManager => null;

		public Match.Components.Lives LivesComponent => UserInterface.BottomHud.Lives.LivesComponent;
		
		public Match.Components.PassportBehaviourComponent PassportComponent => UserInterface.BottomHud.Passport.PassportComponent;
		public City? City => Match.City.GummyOlympics;

		// Because the GummyOlympics has a special architecture and does not correctly achieve only minimal map functionality
		public bool IsCityMap => false;

		public bool HasBadgeManager => false;
		public bool IsClosingOrClosed => this.IsClosed;

		public TaskList Tasks => Root.Tasks;

		public void AddTask(IEnumerator<object> taskEnumerator, object tag = null)
		{
			Tasks.Add(taskEnumerator, tag);
		}

		#endregion
		
		/// <summary>
		/// Map flow events may run only when neither an input event nor a flow event is being
		/// handled.
		/// </summary>
		public bool CanShowMapFlowEvents() => !HandlingEvent && !HandlingFlowEvent;

		public T GetBadge<T>() where T : Badge => null;

		public bool IsHidden { get; private set; }

		/// <summary>
		/// Repeated calls leave IsHidden and visibility unchanged; ShowHiddenMap works the same way
		/// in reverse.
		/// </summary>
		public void HideMap()
		{
			if (!IsHidden)
			{
				IsHidden = true;
				Root.Visible = false;
			}
		}

		public void ShowHiddenMap()
		{
			if (IsHidden)
			{
				IsHidden = false;
				Root.Visible = true;
			}
		}

		public void OnDialogClosed()
		{}

		/// <summary>
		/// Lowers the music to half volume when another dialog appears; OnDialogClosed does
		/// nothing, and only OnPromoOkButtonPressed restores full volume.
		/// </summary>
		public void OnDialogShown(Dialog dialog)
		{
			mainMusicalTheme.Volume = 0.5f;
		}

		public void OnPromoOkButtonPressed()
		{
			mainMusicalTheme.Volume = 1.0f;
		}

		public void OpenPassport()
		{
			UserInterface.EventQueue.Enqueue(PassportClicked.Instance);
		}

		public void RefreshMoneyAndResources() 
        { }

		public void ShowPopups()
        { }

		/// <summary>
		/// Never after the main reward; otherwise on a win or after at least one loss.
		/// </summary>
		public bool CanShowRewardCalendar(bool won, int loseCount)
		{
			return !Event.Progress.Data.MainRewardReceived && (won || loseCount > 0);
		}

		public void OpenStore(ShopPages page)
		{
			GameplayEventQueue.Enqueue(new ReopenShop(page));
		}

		public void HideUI()
		{
			Root.Tasks.Add(UserInterface.Hide(false));
		}

		public void ShowUI()
		{
			Root.Tasks.Add(UserInterface.Show(false));
		}

		/// <summary>
		/// Claims the level's rewards, if any, using the under-crossfade animation while a
		/// transition runs, then records Won or Failed placement for the next globe entry; a loss
		/// also logs failure tracking.
		/// </summary>
		public class GummyOlympicsLevelCompletedCityFlowEvent : MapFlowEvent<GummyOlympicsDialog>
		{
			public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog gummyOlympicsDialog)
			{
				var payload = gummyOlympicsDialog.Payload;

				if (!payload.Rewards.AreEmpty())
				{
					var isUnderTransition = TransitionScreen.IsTransitionRunning();

					var dialog = new ClaimRewards(Match.City.GummyOlympics, payload.Rewards);

					dialog.StartLoading();
					yield return dialog.WaitTillLoaded();

					dialog.Show(isUnderTransition ? "ShowUnderCrossfade" : "Show");
					dialog.ShowBadgesAfterTransition();
					dialog.afterClose += () => Toolbox.LogCustomPlacement("map_after_level_finished");

					yield return dialog.WaitForDisappear();
				}

				if (!payload.Won)
				{
					Toolbox.LogCustomPlacement("map_after_level_failed");
					The.LeanplumManager.PostTrackingEvent("navigateFailLevel");
					gummyOlympicsDialog.placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Failed;
				}
				else
				{
					gummyOlympicsDialog.placementForNextGlobeEnter = GlobalMap.PlacementAfterEnter.Won;
				}

			}

			/// <summary>
			/// Needs an active event and a level payload.
			/// </summary>
			public override bool ShouldShow(GummyOlympicsDialog gummyOlympicsDialog)
			{
				return gummyOlympicsDialog.Event.IsActive() && gummyOlympicsDialog.Payload != null;
			}
		}

		public class GummyOlympicsLevelAutoOpenEvent : MapFlowEvent<GummyOlympicsDialog>
		{
			private readonly GummyOlympicsEvent @event;

			/// <summary>
			/// Binds to the event manager's current Gummy Olympics event at construction, not to
			/// the dialog's Event.
			/// </summary>
			public GummyOlympicsLevelAutoOpenEvent()
			{
				@event = The.EventManager.GummyOlympics;
			}

			public override IEnumerator<object> PlayEventTask(GummyOlympicsDialog gummyOlympicsDialog)
			{
				// Passes the completed level count, the index of the next level, to find the
				// competition to play.
				var competitionIndex = @event.GetCurrentCompetitionIndex(@event.Progress.Data.CityData.Levels.Count);

				var competitionCode = @event.Progress.Data.Competitions[competitionIndex];

				gummyOlympicsDialog.UserInterface.EventQueue.Enqueue(new PlayButtonClicked(competitionCode));

				yield break;
			}

			/// <summary>
			/// Auto-opens only after a win with no player input so far, and only if the won level
			/// was not its competition's last. With 4 levels per competition, a won competition
			/// level index of 3 returns false, so finishing a competition is not followed by
			/// auto-play.
			/// </summary>
			public override bool ShouldShow(GummyOlympicsDialog gummyOlympicsDialog)
			{
				if (!@event.IsActive() || 
					gummyOlympicsDialog.Payload == null || 
					!gummyOlympicsDialog.Payload.Won ||
					gummyOlympicsDialog.AnyInputEventWasHandled)
				{
					return false;
				}

				var cityData = @event.Progress.Data.CityData;
				var competitionsCount = @event.Progress.Data.Competitions.Count;
				var levelsPerCompetition = @event.Progress.Data.LevelsCount / competitionsCount;

				var competitionIndex = @event.GetCurrentCompetitionIndex(cityData.Levels.Count - 1);
				var competitionCode = @event.Progress.Data.Competitions[competitionIndex];

				var competitionLevelIndex = @event.GetCompetitionLevelIndex(cityData.Levels.Count - 1, competitionCode);

				return competitionLevelIndex != levelsPerCompetition - 1;
			}
		}
	}
}
