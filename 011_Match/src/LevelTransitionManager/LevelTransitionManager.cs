/*
 * Runs one tournament level from its start dialog to the return to a map. PlayTask builds and
 * shows the game screen and hooks BeforeLevelComplete and LevelComplete onto it.
 * BeforeLevelComplete records the outcome in tournament and event progress and fills rewards.
 * LevelComplete either opens the replay dialog or crossfades back to a map. The fields gameScreen,
 * rewards, the rewarded-video flags and replayDialog carry state between these steps and are
 * replaced on each replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.Events;
using Match.RewardDialogs;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Tournament;
using Match.Tutorial;
using TravelMatch.Types.Components;

namespace Match.LevelTransitionManager;

public class LevelTransitionManager
{
	private readonly LevelInfo info;
	private GameScreen gameScreen;
	private Dialog replayDialog;

	private readonly int levelIndex;
	private Rewards rewards;

	/// <summary>
	/// Picked once per manager and handed to the start dialog and to every game screen it creates,
	/// so replays reuse the same value.
	/// </summary>
	private readonly int cornerstoneNum;
	private const City city = City.EoCTournament;
	/// <summary>
	/// Stars earned for a win are this number minus the current attempt count: attempt 0 gives 3,
	/// attempt 1 gives 2, and any later attempt gives 1.
	/// </summary>
	private const int MaximumScoresPerLevel = 3;

	private LevelIdentity levelIdentity;

	/// <summary>
	/// Set by the start dialog's rewarded-video callbacks and passed into the next game screen;
	/// Replay clears both so that a new dialog decides them again.
	/// </summary>
	private bool extraMovesVideoWatched = false;
	private BoosterType? rewardedVideoBooster = null;

	/// <summary>
	/// When set, the level returns to that city's map; when null, it returns to the global map.
	/// </summary>
	private readonly City? fromCity;

	public LevelTransitionManager(
		LevelInfo info,
		int levelIndex,
		City? fromCity,
		LevelIdentity levelIdentity)
	{
		this.info = info;
		this.levelIndex = levelIndex;
		this.levelIdentity = levelIdentity;
		this.fromCity = fromCity;
		cornerstoneNum = Mathf.RandomInt(int.MaxValue);
	}

	public CityIndependentStartLevelDialog ShowStartLevelDialog(
		Action onPlay,
		Action onGoldChanged,
		Action onCancel,
		bool closeOnPlay = true,
		bool replay = false)
	{
		// Replay passes closeOnPlay as false, so the dialog stays open after play and ReplayTask
		// closes it instead.
		var startLevelDialogData = new StartLevelDialogData
		{
			Info = info,
			LevelIndex = levelIndex,
			OnPlay = onPlay,
			OnGoldChanged = onGoldChanged,
			OnCancel = onCancel,
			CloseOnPlay = closeOnPlay,
			Replay = replay,
			CornerstoneNum = cornerstoneNum,
			OnCompleteRewardedVideoExtraMoves = () => extraMovesVideoWatched = true,
			OnCompleteRewardedVideoBooster = (booster) => rewardedVideoBooster = booster,
		};

		return CityIndependentStartLevelDialog.Build<EocTournamentStartLevelDialog>(startLevelDialogData);
	}

	public IEnumerator<object> PlayTask(bool replay, IMapInternals mapInternals)
	{
		var levelTitle = (levelIndex + 1).ToString();
		// Read before the level starts, so the start event and the game screen get the attempt
		// count from before this play.
		var previousAttempts = The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt;
		The.EventManager.ActualCascadeEvent.OnLevelStarted();
		The.EventManager.ActualTournament.OnLevelStarted(City.EoCTournament, -1, false);
		The.EventManager.TeamTournament.OnLevelStarted(City.EoCTournament, -1, false);
		gameScreen = new GameScreenImplementation(
			City.EoCTournament,
			info.GetAllBoards(),
			-1,
			-1,
			previousAttempts,
			true,
			levelTitle,
			!replay,
			!The.Progress.InfiniteLives(),
			levelIdentity,
			true,
			"Shell/GameScreenNew",
			extraMovesVideoWatched,
			rewardedVideoBooster,
			false) {
			CornerstoneNum = this.cornerstoneNum,
			EoCTournamentLevel = true,
		};
		gameScreen.StartLoading();
		gameScreen.LevelComplete = LevelComplete;
		gameScreen.BeforeLevelComplete = BeforeLevelComplete;
		// With the game-screen transition enabled, the task waits for loading directly; otherwise
		// a crossfade shade covers the wait.
		if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city)) {
			yield return gameScreen.WaitTillLoaded();
		}
		else {
			yield return gameScreen.ShadeAndWaitTillLoaded("Shell/LoadingCrossfade");
		}
		// The map is closed only after the game screen finishes loading; replays pass null because
		// no map is open.
		mapInternals?.Close();
		gameScreen.Show("Show");
		// On replay, the stars still on offer are shown, and Math.Max keeps at least one: attempt
		// 2 gives 1, and attempt 5 also gives 1.
		if (replay) {
			var starsCount = Math.Max(MaximumScoresPerLevel - The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt, 1);
			gameScreen.UpdateEoCTournamentStarsCount(starsCount);
			gameScreen.RunEoCTournamentStarsAnimation("Done", starsCount);
		}
		DataTracking.FireEvent("saga", "level", "", "start", 1,
			new DataTracking.StandardStats(),
			new DataTracking.LocationStats(
				city: city,
				lvl_title: levelTitle,
				tier: -1,
				difficulty: info.difficulty,
				mp_myStageType: string.Empty,
				reason: string.Empty,
				attempt: previousAttempts,
				mp_miss: false,
				blockerBombs: (info.blockerBombCapacity > 0),
				info.Hash,
				gameScreen.GetCurrentLevelHelper()),
			new DataTracking.UserStats(),
			new DataTracking.ABTestStats(),
			new DataTracking.BalanceStats(city),
			new DataTracking.FlagStats(),
			new DataTracking.EventStats());
	}

	private void LevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
	{
		// A replay request opens the start dialog again over the game screen; any other outcome
		// crossfades to a map and passes along whether the level was won.
		if (replay) {
			Replay();
		} else {
			TransitionScreen.Transit(
				path: $"Shell/Events/{City.EoCTournament}/CrossFade",
				task: CrossfadeFromGameScreenTask(won)
			);
		}
	}

	private void Replay()
	{
		// Rewarded-video choices from the previous dialog are dropped so they do not carry into
		// the next attempt.
		rewardedVideoBooster = null;
		extraMovesVideoWatched = false;
		// Opens a start dialog in replay mode that stays open on play; cancelling leaves through
		// the same crossfade as a loss.
		replayDialog = ShowStartLevelDialog(
			onPlay: () =>
			{
				// Closes the game screen, then starts ReplayTask either inside a crossfade
				// transition or directly as a world task, matching the same city check that
				// PlayTask uses for loading.
				gameScreen.Close();
				if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city)) {
					TransitionScreen.Transit(
						path: $"Shell/Events/{City.EoCTournament}/CrossFade",
						task: ReplayTask()
					);
				} else {
					The.World.Tasks.Add(ReplayTask());
				}
			},
			onGoldChanged: () => { },
			onCancel: () => TransitionScreen.Transit(
				path: $"Shell/Events/{City.EoCTournament}/CrossFade",
				task: CrossfadeFromGameScreenTask(false)
			),
			closeOnPlay: false,
			replay: true
		);
	}

	private IEnumerator<object> ReplayTask()
	{
		// The replay dialog stays open after play, so it is closed here before the nested PlayTask
		// builds a new game screen.
		replayDialog?.Close();
		yield return PlayTask(replay: true, mapInternals: null);
	}

	private IEnumerator<object> CrossfadeFromGameScreenTask(bool won)
	{
		// After closing the game screen, the task waits one frame and then waits for any
		// tournament registration tasks to finish before loading a map.
		gameScreen.Close();
		yield return null;
		yield return Task.WaitWhile(() => The.World.Tasks.AnyTagged(The.EventManager.EoCTournament.TournamentRegistrationTaskTag));

		var progress = The.EventManager.EoCTournament.Progress;
		// With no rewards recorded, -1 is passed to the dialog as the star count.
		var starsCount = rewards?.EoCTournamentScoresCount ?? -1;

		var isDoneLoadingFuncTaskResult = new TaskResult<Func<bool>>();
		var failedToUpdateScores = false;

		TaskList tasks;
		IMapInternals newMapInternal;
		if (fromCity.HasValue)
		{
			// The city map is loaded and its city flow suspended; in both branches, the map's task
			// list later runs the tournament update.
			var map = ScreensAndDialogs.Map.Map.Create(fromCity.Value, null, -2, -1, -1, false, false);
			map.StartLoading();
			yield return map.WaitTillLoaded();
			tasks = map.Root.Tasks;
			newMapInternal = map;
			map.SuspendCityFlow();
		}
		else
		{
			var gm = GlobalMap.Create(false, false, false, false, true, false, null, false, false);
			yield return gm.WaitTillLoaded();
			tasks = gm.Root.Tasks;
			newMapInternal = gm;
		}

		// The tournament is refreshed only for states other than NonExisting and
		// ActiveNotRegistered, and the loop polls each frame until the update stores a function.
		// In the other states the dialog gets null for that function. The error callback only sets
		// a flag, which the dialog reads through the lambda passed to it.
		if (progress.State != State.NonExisting && progress.State != State.ActiveNotRegistered)
		{
			tasks.Add(The.EventManager.EoCTournament.UpdateActiveTournamentTask(_ => failedToUpdateScores = true, isDoneLoadingFuncTaskResult));
			while (isDoneLoadingFuncTaskResult.Value == null) {
				yield return null;
			}
		}

		var eocDialog = new EoCTournamentDialog(progress, newMapInternal, starsCount, won, isDoneLoadingFuncTaskResult.Value, () => failedToUpdateScores, true, "Shell/Events/EoCTournament/EoCTournamentDialog", "Shown");
		eocDialog.Root["Win"].RunAnimation("Start", "Curtains");
		eocDialog.Root["Win"].RunAnimation("Ani", "Sam");
		newMapInternal.OnDialogShown(eocDialog);

		// On a loss, the tournament dialog is left on the map and nothing else runs.
		if (!won)
		{
			yield break;
		}

		var dialog = ShowRewards();
		var starsGroup = eocDialog.GetFlyingStarsAnimation();
		starsGroup.Visible = true;
		// The animation name carries the star count, so 2 stars run StarsAnimation2; this needs
		// rewards, which BeforeLevelComplete sets.
		starsGroup.RunAnimation("Claimed", $"StarsAnimation{rewards.EoCTournamentScoresCount}");

		// When the claim dialog closes over a tournament dialog that is still open, scrolling is
		// locked. The stars group is moved to where the claim dialog's stars were, with the
		// position converted into the stars group's parent space.
		dialog.Closed += () =>
		{
			if (!eocDialog.IsClosed) {
				eocDialog.LockScrolling();
				starsGroup.Position = dialog.GetFlyingStarsAnimation().CalcPositionInSpaceOf(starsGroup.ParentWidget);
			}
		};

		// The score change animation starts only once the claim dialog is hidden.
		dialog.Hidden += () => eocDialog.AnimateScoreChanging();

		yield return dialog.WaitTillLoaded();
		dialog.Show("Show");
		// Badges appear only after the map's crossfade closure task completes.
		dialog.Root.Tasks.Add(Toolbox.ContinueWith(ScreensAndDialogs.Map.Map.AwaitForCrossfadeClosureTask(), dialog.ShowBadges()));

		var cascadeEvent = The.EventManager.ActualCascadeEvent;
		// Cascade progress is shown only when items were collected and a node with Id
		// TransitionScreen exists in the world.
		if (cascadeEvent.CurrentCollectedItems > 0)
		{
			var transitionScreen = The.World.Nodes.FirstOrDefault(n => n.Id == "TransitionScreen");
			if (transitionScreen != null) {
				var root = transitionScreen.AsWidget;
				var starGroup = root["StarGroup"];
				starGroup.RunAnimation("Out");
				// The star group is yielded to the task system after its Out animation starts, and
				// only then disposed.
				yield return starGroup;
				starGroup.UnlinkAndDispose();

				// Launch Cascade Event's score update
				var eventOverlayWidget = root["CascadeEventUIOverlay"];
				// Below the threshold, the overlay is moved under the ThresholdNotPassed widget
				// and centred there.
				if (!cascadeEvent.IsThresholdPassed()) {
					eventOverlayWidget.Unlink();
					eventOverlayWidget.AddToNode(root["ThresholdNotPassed"]);
					eventOverlayWidget.CenterOnParent();
				}

				root["CascadeEventUIOverlayGroup"].Visible = true;
				var lockingLayer = Layer.LockingLayer;
				var flow = new CascadeEventFlow(cascadeEvent, eventOverlayWidget, false, null, lockingLayer);
				yield return flow.Perform(newMapInternal.City);
				// The event is read again after the flow, and the badge is matched against that
				// instance before its score bar is reset.
				var updatedCascadeEvent = The.EventManager.ActualCascadeEvent;
				var cascadeEventBadge = newMapInternal.BadgeManager.Badges.OfType<CascadeEventBadge>().FirstOrDefault(b => b.@event == updatedCascadeEvent);
				cascadeEventBadge?.ProgressBar.ResetScore();
			}
		}
	}

	private void BeforeLevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
	{
		// Runs for every outcome. It records the activity time and builds a fresh Rewards. On a
		// win it updates tournament progress before the event managers are notified and the data
		// is saved.
		The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();
		var levelTitle = (levelIndex + 1).ToString();
		rewards = new Rewards();
		// A loss clears the cascade items collected in the level.
		if (lose)
		{
			The.EventManager.ActualCascadeEvent.CurrentCollectedItems = 0;
		}
		if (won) {
			// Taking the star refunds one attempt before scoring, so attempt 1 with the star taken
			// becomes 0 and scores 3.
			if (gameScreen.StarTaken) {
				The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt--;
			}
			var attempt = The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt;
			TutorialTypeExtensions.SetAsShown(TutorialType.EoCTournamentTutorialLevel);
			rewards.CommunityGoalContribution = gameScreen.CommunityGoalContribution;
			rewards.TournamentScore = gameScreen.TournamentScore;
			rewards.TeamTournamentScore = gameScreen.TeamTournamentScore;
			rewards.MarbleEventMarblesCount = The.EventManager.MarbleEvent.CurrentCollectedMarbles;
			rewards.DecorativeEventItemsCount = The.EventManager.DecorativeEvent.CurrentCollectedItems;
			rewards.DecorativeEventLiteItemsCount = The.EventManager.DecorativeEventLite.CurrentCollectedItems;
			rewards.BingoBalls = The.EventManager.ActualBingo.CurrentBingoBallsReward;
			rewards.CascadeEventScoresCount = The.EventManager.ActualCascadeEvent.GetCurrentCollectedScore();
			rewards.TicketManiaItemsCount = The.EventManager.TicketMania.CollectedItemsOnLevel;
			// The score is clamped to 1..3, so attempt 4 gives 1. After the score is submitted,
			// the attempt counter resets to 0 and the level counter advances.
			rewards.EoCTournamentScoresCount = Mathf.Clamp(MaximumScoresPerLevel - The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt, 1, MaximumScoresPerLevel);

			The.EventManager.EoCTournament.SubmitScoreIncrement(rewards.EoCTournamentScoresCount);
			The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt = 0;
			The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentLevel++;
			The.EventManager.EoCTournament.Progress.LifetimeCompletedLevels++;
			The.EventManager.ActualTournament.UpdateGrindBalance(grindLevel: false);

			DataTracking.FireEvent(
				state: "saga",
				region: "level",
				subject: "complete",
				action: "end",
				value: 1,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(
					city: city,
					lvl_title: levelTitle,
					tier: -1,
					difficulty: info.difficulty,
					mp_myStageType: string.Empty,
					reason: string.Empty,
					attempt: attempt,
					mp_miss: false,
					blockerBombs: (info.blockerBombCapacity > 0),
					info.Hash,
					gameScreen.GetCurrentLevelHelper()),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.EventStats(),
				new DataTracking.SpendStats(
					COINS: gameScreen.GetUsedPowerUpStatistics()),
				new DataTracking.NetCoinsStats(
					COINS: gameScreen.GetUsedPowerUpStatistics()),
				new DataTracking.ClosenessStat(
					level_goal_details: gameScreen.GetLevelGoalDetails()),
				new DataTracking.BonusStats(level_play_summary: gameScreen.LevelPlaySummary),
				new DataTracking.BoardStats(gameScreen: gameScreen));
			// Each of the following events fires only when its own count is positive.
			if (rewards.MarbleEventMarblesCount > 0)
			{
				DataTracking.FireEvent(
					state: "meta",
					region: "marble_event",
					subject: "",
					action: "fill",
					value: rewards.MarbleEventMarblesCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						city: city,
						lvl_title: levelTitle,
						tier: -1,
						difficulty: 0,
						mp_myStageType: "",
						reason: "",
						attempt: 0,
						mp_miss: false,
						blockerBombs: false,
						level_hash: info.Hash,
						gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats());
			}

			if (rewards.CascadeEventScoresCount > 0)
			{
				var cascadeEvent = The.EventManager.ActualCascadeEvent;
				DataTracking.FireEvent(
					state: "meta",
					region: cascadeEvent.DataTrackingName,
					subject: "",
					action: "fill",
					value: rewards.CascadeEventScoresCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						city: city,
						lvl_title: levelTitle,
						tier: -1,
						difficulty: 0,
						mp_myStageType: "",
						reason: "",
						attempt: 0,
						mp_miss: false,
						blockerBombs: false,
						level_hash: info.Hash,
						gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(cascadeEvent));
			}

			if (won && rewards.DecorativeEventItemsCount > 0)
			{
				// The tracked value is doubled while the multiplier is active, so 5 items report
				// 10; OnLevelCompleted below still receives the undoubled count.
				var multiplier = The.EventManager.DecorativeEvent.IsMultiplierActive(TimeServer.GetTime()) ? 2 : 1;
				DataTracking.FireEvent(
					state: "meta",
					region: "decorative_event",
					subject: "",
					action: "fill",
					value: rewards.DecorativeEventItemsCount * multiplier,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						city: city,
						lvl_title: levelTitle,
						tier: -1,
						difficulty: 0,
						mp_myStageType: "",
						reason: "",
						attempt: 0,
						mp_miss: false,
						blockerBombs: false,
						level_hash: info.Hash,
						gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(The.EventManager.DecorativeEvent));
			}

			if (won && rewards.DecorativeEventLiteItemsCount > 0)
			{
				DataTracking.FireEvent(
					state: "meta",
					region: "decorative_event_lite",
					subject: "",
					action: "fill",
					value: rewards.DecorativeEventLiteItemsCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						city: city,
						lvl_title: levelTitle,
						tier: -1,
						difficulty: 0,
						mp_myStageType: "",
						reason: "",
						attempt: 0,
						mp_miss: false,
						blockerBombs: false,
						level_hash: info.Hash,
						gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(The.EventManager.DecorativeEventLite));
			}

			if (won && rewards.TicketManiaItemsCount > 0)
			{
				DataTracking.FireEvent(
					state: "economy",
					region: "premium",
					subject: The.EventManager.TicketMania.DataTrackingName,
					action: "collect",
					value: rewards.TicketManiaItemsCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						city: city,
						lvl_title: levelTitle,
						tier: -1,
						difficulty: 0,
						mp_myStageType: "",
						reason: "",
						attempt: 0,
						mp_miss: false,
						blockerBombs: false,
						level_hash: info.Hash,
						gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(The.EventManager.TicketMania),
					new DataTracking.CollectStats(new DataTracking.CollectData() { Tickets = rewards.TicketManiaItemsCount }));
			}

			// Team tournament score is tracked only when that event takes scores into account.
			if (won && rewards.TeamTournamentScore > 0 && The.EventManager.TeamTournament.ShouldTakeScoresIntoAccount)
			{
				DataTracking.FireEvent(
					state: "meta",
					region: The.EventManager.TeamTournament.DataTrackingName,
					subject: string.Empty,
					action: "collect",
					value: rewards.TeamTournamentScore,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(
						city: city,
						lvl_title: levelTitle,
						tier: -1,
						difficulty: 0,
						mp_myStageType: "",
						reason: "",
						attempt: 0,
						mp_miss: false,
						blockerBombs: false,
						level_hash: info.Hash,
						gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(The.EventManager.TeamTournament));
			}
		}
		// Original level info is restored except on a replay.
		if (!replay)
		{
			info?.RestoreOriginalInfo();
		}
		if (lose)
		{
			DataTracking.FireEvent(
				state: "saga",
				region: "level",
				subject: "fail",
				action: "end",
				value: 1,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(
					city: city,
					lvl_title: levelTitle,
					tier: -1,
					difficulty: info.difficulty,
					mp_myStageType: string.Empty,
					reason: string.Empty,
					attempt: The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt,
					mp_miss: false,
					blockerBombs: (info.blockerBombCapacity > 0),
					info.Hash,
					gameScreen.GetCurrentLevelHelper()),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.EventStats(),
				new DataTracking.SpendStats(
					COINS: gameScreen.GetUsedPowerUpStatistics()),
				new DataTracking.NetCoinsStats(
					COINS: gameScreen.GetUsedPowerUpStatistics()),
				new DataTracking.ClosenessStat(
					level_goal_details: gameScreen.GetLevelGoalDetails()),
				new DataTracking.BonusStats(level_play_summary: gameScreen.LevelPlaySummary),
				new DataTracking.BoardStats(gameScreen: gameScreen)
				);
		}
		// A loss that costs no life, with no turn used and the star taken, refunds one attempt.
		if (loseWithoutLosingLife && gameScreen.GetTurnLimit() == gameScreen.GetTurnsLeft() && gameScreen.StarTaken)
		{
			The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt--;
		}
		// These notifications run for every outcome; except on a win, they receive the values of
		// the fresh Rewards built above.
		CommunityGoal.ContributeByLevelCompletion(The.Progress.CommunityGoalProgress, rewards.CommunityGoalContribution);
		The.EventManager.MarbleEvent.OnLevelCompleted(rewards);
		The.EventManager.DecorativeEvent.OnLevelCompleted(rewards.DecorativeEventItemsCount);
		The.EventManager.DecorativeEventLite.OnLevelCompleted(rewards.DecorativeEventLiteItemsCount);
		The.EventManager.TicketMania.OnLevelCompleted(rewards.TicketManiaItemsCount);
		The.EventManager.ActualTournament.SubmitScoreIncrement(rewards.TournamentScore);
		The.EventManager.TeamTournament.SubmitScoreIncrement(rewards.TeamTournamentScore);
		The.EventManager.ActualCascadeEvent.OnLevelCompleted(rewards.CascadeEventScoresCount);
		The.EventManager.DecorativeEvent.CollectedItemsToAdd = 0;
		The.EventManager.DecorativeEventLite.CollectedItemsToAdd = 0;
		// The last argument is true for a win or a loss and false otherwise.
		The.EventManager.ActualBingo.OnLevelCompleted(rewards.BingoBalls, 0, won || lose);
		if (won)
		{
			InLevelPowerUpAdvertisement.OnLevelCompleted(levelIdentity);
		}
		// Saved last, after all the progress and event updates above.
		The.ApplicationData.Save();
	}

	private ClaimRewards ShowRewards()
	{
		// The stars animation starts only once the dialog has loaded, and only with a positive
		// score count; the caller waits for loading and then shows the dialog.
		var dialog = new ClaimRewards(city, rewards);

		dialog.Loaded += () =>
		{
			if (rewards.CommunityGoalContribution > 0 && CommunityGoal.ShouldShowCommunityGoalAtClaimRewardDialog()) {
				dialog.Root["CommunityGoalGroup"].Visible = true;
			}

			if (rewards.EoCTournamentScoresCount > 0) {
				var starsGroup = dialog.GetFlyingStarsAnimation();
				starsGroup.Visible = true;
				starsGroup.RunAnimation("Start", $"StarsAnimation{rewards.EoCTournamentScoresCount}");
			}
		};

		dialog.StartLoading();

		return dialog;
	}
}
