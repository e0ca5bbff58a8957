/*
 * Prepares a start-level dialog and handles its buttons, ads and tutorials, with all state kept in
 * the shared StartLevelDialogData. Initialize must run first: it loads each board to build the
 * goal widgets and the move or time limit, creates the PreLevelBoostersTracker, picks one
 * rewarded-video offer and wires the back and play buttons. OnShowing may show a booster highlight
 * and preloads game-screen assets unless the city uses the transition screen. AfterShow releases
 * the input lock set in Initialize and starts the tutorial sequence. Play is ignored until that
 * sequence reaches its end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Advertisement;
using Lime;
using Match.ScreensAndDialogs.GameScreen;
using System.IO;
using static Match.DataTracking;
using System.Collections;
using Match.Tutorial;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class StartLevelDialogInitializer
	{
		/// <summary>
		/// One row of the goal panel; rows from several boards are merged by marker name, and
		/// "Drop" rows also by cornerstone sprite path.
		/// </summary>
		private class Goal
		{
			public string MarkerName;

			public int Amount;

			/// <summary>
			/// Cornerstone sprite of the board the row first came from; it is compared by path only
			/// when merging "Drop" rows.
			/// </summary>
			public ISprite DropSprite;
		}

		/// <summary>
		/// Assigned in Initialize; every other member reads it, so Initialize must be called before
		/// any of them.
		/// </summary>
		protected StartLevelDialogData data;

		/// <summary>
		/// Used for ad tracking, where the level number is sent one-based (Index + 1), and for the
		/// bingo gift check.
		/// </summary>
		private LevelIdentity levelIdentity;

		/// <summary>
		/// Stays false until ShowTutorials runs to its last line; the play button does nothing
		/// while it is false.
		/// </summary>
		private bool isAllTutorialsShown;

		private string levelTitle;

		/// <summary>
		/// Offers are tried in priority order: booster, then extra moves, then score multiplier. A
		/// proposal tracking event is sent only for the extra-moves or multiplier offer, never when
		/// a booster offer exists.
		/// </summary>
		private void SetupRewardedVideo()
		{
			if (!TrySetupBoosterAdvertisement()) {
				if (TrySetupExtraMovesAdvertisement()) {
					The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.StartLevelExtraMoves, null, levelIdentity.City, (levelIdentity.Index + 1).ToString(), levelIdentity.SubIndex);
				} else if (TrySetupMultiplierAdvertisement()) {
					The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.StartOfLevel, null, levelIdentity.City, (levelIdentity.Index + 1).ToString(), levelIdentity.SubIndex);
				}
			}
		}

		private bool TrySetupBoosterAdvertisement()
		{
			// Only reports whether a booster offer exists for this level; no widget is set up
			// here.
			return StartLevelBoosterAdvertisement.GetCurrentBooster(data.LevelIdentity) != null;
		}

		private bool TrySetupExtraMovesAdvertisement()
		{
			// Extra moves are offered only on move-limited levels, meaning no positive time limit.
			if (data.Info.timeLimit <= 0 && StartLevelExtraMovesAdvertisement.IsAvailableOnLevel(data.LevelIdentity)) {
				var btnMovieGroup = data.Root["BtnMovieGroup"];
				btnMovieGroup.Visible = true;
				btnMovieGroup.RunAnimation("On", "ExtraMoves");
				btnMovieGroup["BtnExtraMovesBonus"].Clicked = delegate {
					// Ignores the tap while a previous ad task is still running, so two ads cannot
					// be queued.
					if (data.RewardedVideoTask == null || data.RewardedVideoTask.Completed) {
						data.RewardedVideoTask = data.Root.Tasks.Add(ButtonRewardedVideoExtraMovesClicked());
					}
				};
				data.Root["BtnMovieGroup/BtnMovie/IcoGroup"].RunAnimation("Idle");
				return true;
			}
			return false;
		}

		private bool TrySetupMultiplierAdvertisement()
		{
			// No multiplier offer outside flow or event cities, in streak-event cities, on
			// secondary-objective levels, on tier 3, or when completion rewards are off.
			if (!data.City.IsInFlowOrEvent() || data.City.IsStreakEventCity() || data.So || data.NormalLevelTier == 3 || !data.City.LevelCompletionRewardsEnabled()) {
				return false;
			}
			bool videoReady = The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.StartOfLevel, false, false);
			// Stored so ShowTutorials can decide whether to run the rewarded-video tutorial.
			data.CanPlayVideo = videoReady;
			// The config flag selects which of the two button layouts is used.
			var widget = The.Config.RewardedVideoNewUIEnabled ? data.Root["BtnMovieGroup"] : data.Root["BtnMovieGroupLegacy"];
			widget.Visible = videoReady;
			widget["Add"].Text = StartOfLevelMultiplierAdvertisement.GetRewardText(true);
			widget["BtnMovie"].Clicked = delegate {
				if (data.RewardedVideoTask == null || data.RewardedVideoTask.Completed) {
					data.RewardedVideoTask = data.Root.Tasks.Add(ButtonRewardedVideoClicked());
				}
			};
			data.Root["BtnMovieGroup/BtnMovie/IcoGroup"].RunAnimation("Idle");
			// The button is wired even when no ad is ready, but it stays hidden and false is
			// returned, so no proposal event is sent.
			return videoReady;
		}

		public virtual void AfterShow()
		{
			// Tutorials are queued first and then the lock from Initialize is released, so input
			// opens once the dialog is on screen.
			data.Root.Tasks.Add(ShowTutorialsAndSurpriseReward);
			data.Locker?.Dispose();
			data.Locker = null;
		}

		public virtual void Initialize(StartLevelDialogData data)
		{
			this.data = data;
			levelIdentity = new LevelIdentity(data.City, data.LevelIndex, data.SubLevelIndex);
			// Blocks input on the dialog while it is being set up, until AfterShow disposes it.
			data.Locker = new LockingFrame(data.Root, data.Root.Layer, "Initialize", 126);
			(data.Root["Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			// The tournament subclass gets no overflow setting on its "Info" text.
			if (!(this is EocTournamentStartLevelDialogInitializer)) {
				(data.Root["Info"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			}
			(data.Root["FBPromoRotation/TitleGroup/Text1"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			foreach (IText text in (from t in data.Root["FB_Reward"].Descendants.OfType<IText>()
									select t)) {
				text.OverflowMode = TextOverflowMode.Ellipsis;
			}
			foreach (IText text in (from t in data.Root["FBPlayWithFriends"].Descendants
									where t.Id == "Features"
									select t).OfType<IText>()) {
				text.OverflowMode = TextOverflowMode.Ellipsis;
			}
			int turnLimit = 0, timeLimit = 0;
			List<Goal> goals = new List<Goal>();
			// Goals and limits are summed over every board of the level, including its extra
			// boards.
			foreach (LevelInfo allBoard in data.Info.GetAllBoards()) {
				CollectGoals(allBoard, goals, ref turnLimit, ref timeLimit);
			}
			for (int i = 0; i < goals.Count; i++) {
				Goal goal = goals[i];
				// Goal widgets are named by one-based index with two digits, so the third goal
				// goes to "Goal03".
				Widget widget = data.Root["Goal{0:00}", i + 1];
				// The baking-mold animation name gets the color of the first baking mold on the
				// main board as a suffix, for example "BakingMold" plus that color's name.
				if (goal.MarkerName == "BakingMold") {
					Board board = new Board(Board.VersionFromCity(data.City), false);
					using (StringReader reader = new StringReader(data.Info.board)) {
						board.Load(reader, true);
					}
					widget.RunAnimation(goal.MarkerName + board.GetAllBakingMolds()[0].Color.ToString());
				} else {
					widget.RunAnimation(goal.MarkerName);
				}
				widget["Goal"].Text = goal.Amount.Localize("N0");
				widget["DropImg"].Sprite = goal.DropSprite;
			}
			// For NewSO levels the single-goal layout is used whatever the goal count, and score
			// goals are dropped from the list.
			if (Toolbox.NewSO(data.City, data.Info)) {
				data.Root["Goals"].RunAnimation("Goals1");
				goals.RemoveAll((Goal g) => g.MarkerName.StartsWith("Score"));
			} else if (goals.Count > 0 && goals.Count <= 4) {
				data.Root["Goals"].RunAnimation($"Goals{goals.Count}");
			} else {
				throw new NotImplementedException();
			}
			(data.Root["LimitsTextTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(data.Root["LimitsTextMoves"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			(data.Root["BoosterDescription"]["Text"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			// A time limit takes precedence over a move limit and is shown as minutes and seconds,
			// so 125 seconds gives "02 : 05"; with neither limit the panel is hidden.
			if (timeLimit > 0) {
				data.Root["Limits"].RunAnimation("Time");
				data.Root["LimitsTextTime"].Text = string.Format("{0:00} : {1:00}", timeLimit / 60, timeLimit % 60);
			} else if (turnLimit > 0) {
				data.Root["Limits"].RunAnimation("Moves");
				data.Root["LimitsTextMoves"].Text = turnLimit.ToString();
			} else {
				data.Root["Limits"].Visible = false;
			}
			data.LevelTitle = levelTitle;
			// The tracker must exist before the back button, TapToClose and OnShowing use it.
			data.PreLevelBoostersTracker = new PreLevelBoostersTracker(data);
			data.Root.Find<Lime.Button>("TapToCloseBtn").Clicked += delegate
			{
				data.PreLevelBoostersTracker.HideDescription(false);
			};
			SetupRewardedVideo();
			data.Root["BtnBack"].Clicked = BackButton_Clicked;
			data.Root["BtnPlay"].Clicked = delegate
			{
				// Closed is set first so a second tap cannot start the level twice. The subclass
				// hook OnPlay runs before the OnPlay callback.
				if (isAllTutorialsShown && !data.Closed) {
					data.Closed = true;
					CheckUsageAfterBoosterHighlight();
					OnPlay();
					data.OnPlay.SafeInvoke();
					if (data.CloseOnPlay) {
						data.Dialog.Close();
					}
				}
			};
		}

		/// <summary>
		/// Depends on the tracker created in Initialize, so it must be called after Initialize.
		/// </summary>
		public void OnShowing()
		{
			CreateBoosterSuggestion();
			if (!TransitionScreen.IsGameScreenTransitionEnabledForCity(data.City)) {
				GameScreen.GameScreen.PreloadAssets();
			}
		}

		public void BackButton_Clicked()
		{
			// Back is ignored while a booster tutorial holds the lock, and an open CIAP popup is
			// closed first, using up this tap.
			if (data.PreLevelBoostersTracker.IsTutorialLockingFrameActive) {
				return;
			}
			if (data.PreLevelBoostersTracker.CiapPopup != null) {
				data.PreLevelBoostersTracker.CloseCiapPopup(false);
				return;
			}
			// Releases the preloaded assets, marks the dialog closed, reports cancel, closes the
			// dialog and restores the level info.
			Action closeDialog = delegate {
				DisposeGameScreenAssets();
				data.Closed = true;
				data.OnCancel.SafeInvoke();
				data.Dialog.Close();
				data.Info?.RestoreOriginalInfo();
			};
			if (!data.Closed) {
				// If a rewarded video was watched or a booster ad was granted, the player must
				// confirm leaving; the dialog runs closeDialog on confirm.
				if (data.RewardedVideoShown || data.RewardedVideoExtraMovesShown || data.RewardedVideoBooster != null) {
					new StartLevelExitConfirmationDialog(closeDialog, data.Info.isHard, data.RewardedVideoExtraMovesShown, data.RewardedVideoBooster);
				} else {
					closeDialog();
				}
			}
		}

		private void DisposeGameScreenAssets()
		{
			GameScreen.GameScreen.DisposePreloadedAssets();
		}

		/// <summary>
		/// Waits for the ad to finish, then reads the result. On a reward, the button is updated
		/// only if the dialog is still open, but the tracking event, the callback and the flag are
		/// handled either way.
		/// </summary>
		private IEnumerator<object> ButtonRewardedVideoExtraMovesClicked()
		{
			TaskResult<AdvertisementPendingResult> result = new TaskResult<AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(result, AdvertisementLocation.StartLevelExtraMoves, true, new LocationStats(data.City));
			if (result.Value.Rewarded) {
				if (!data.Closed) {
					data.Root["BtnMovieGroup"].RunAnimation("Activate", "BtnAni");
					// Disabling the button limits the extra-moves reward to one per dialog.
					data.Root["BtnMovieGroup/BtnExtraMovesBonus"].Enabled = false;
				}
				DataTracking.FireEvent("app", "ads", "rewarded_video_startoflevel_extramoves", "watch", 1, new StandardStats(), new LocationStats(data.City, (data.LevelIndex + 1).ToString()), new UserStats(), new BalanceStats(data.City), new FlagStats(), new ABTestStats(), new EventStats());
				data.OnCompleteRewardedVideoExtraMoves.SafeInvoke();
				data.RewardedVideoExtraMovesShown = true;
			}
		}

		private IEnumerator<object> ButtonRewardedVideoClicked(bool skipVideoWatching = false)
		{
			TaskResult<AdvertisementPendingResult> result = new TaskResult<AdvertisementPendingResult>();
			// The result is read only after this yield, once the ad task has filled it in.
			yield return The.AdvertisementManager.ShowAdvertisementTask(result, AdvertisementLocation.StartOfLevel, true, new LocationStats(data.City));
			if (result.Value.Rewarded) {
				if (!data.Closed) {
					data.Root["BtnMovieGroup"].RunAnimation("Activate", "BtnAni");
					data.Root["BtnMovieGroupLegacy"].RunAnimation("Activate");
				}
				DataTracking.FireEvent("app", "ads", "rewarded_video_startoflevel", "watch", 1, new StandardStats(), new LocationStats(data.City, (data.LevelIndex + 1).ToString()), new UserStats(), new BalanceStats(data.City), new FlagStats(), new ABTestStats(), new EventStats());
				data.OnCompleteRewardedVideo.SafeInvoke();
				data.RewardedVideoShown = true;
			}
		}

		private void CreateBoosterSuggestion()
		{
			// Shown only when the highlight config is on, level index 28 of Sydney is completed
			// and the level is not a secondary objective.
			if (!The.Config.PreLevelBoosterHighlightEnabled || !City.Sydney.Data(The.Progress).IsLevelCompleted(28) || data.So) {
				return;
			}
			int attempts;
			if (data.EocTournamentLevel) {
				attempts = The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt;
			} else {
				CityData cityData = data.City.Data(The.Progress);
				if (cityData.IsLevelCurrent(data.LevelIndex, data.SubLevelIndex)) {
					// For the current level the running top-level counter is used (the branch
					// counter for sub-levels); otherwise the stored attempts of that level or
					// branch are used.
					attempts = ((data.SubLevelIndex >= 0) ? cityData.Levels[data.LevelIndex].BranchTopLevelAttempts : cityData.TopLevelAttempts);
				} else {
					attempts = ((data.SubLevelIndex >= 0) ? cityData.Levels[data.LevelIndex].BranchLevels[data.SubLevelIndex].attempts : cityData.Levels[data.LevelIndex].attempts);
				}
			}
			// Triggered by two or more attempts, or by having one life left when the tracker
			// allows a suggestion.
			if (attempts >= 2 || (The.Progress.Lives == 1 && data.PreLevelBoostersTracker.CanShowBoosterSuggestion())) {
				if (The.Progress.PreLevelBoosterHighlightStats == null) {
					The.Progress.PreLevelBoosterHighlightStats = new PreLevelBoosterHighlight();
				}
				// The cooldown is in seconds; the timestamp is written before the tutorial is
				// shown, so the cooldown starts even if the player closes it at once.
				if ((TimeServer.GetTime() - The.Progress.PreLevelBoosterHighlightStats.LastTimeShowed).TotalSeconds >= The.Config.PreLevelBoosterHighlightCooldown) {
					The.Progress.PreLevelBoosterHighlightStats.LastTimeShowed = TimeServer.GetTime();
					TutorialInfo info = new TutorialInfo {
						SamAnimation = SamAnimation.Left,
						CloseMode = TutorialCloseMode.TapAnywhere,
						UpdateHighlightEveryFrame = true,
						ForcePlacement = TutorialPlacement.Auto,
						PositionMode = PositionMode.Top,
						ForceCompact = true,
						Accent = TutorialAccent.Fade,
						Text = ((The.Progress.Lives == 1) ? "[19108]Last life left! Boosts could help you to win this level." : "[19109]Hard level? These boosts could help you!"),
						DimMode = TutorialBackgroundDim.Dark,
						CalcTargetPoint = () => data.PreLevelBoostersTracker.CalcHighlightedAreaCenter()
					};
					// The booster buttons are highlighted here; the release callback later removes
					// the highlight through the tracker.
					data.PreLevelBoostersTracker.HighlightBoosterButtons();
					info.ReleaseCallback = delegate
					{
						data.Root.Tasks.Add(data.PreLevelBoostersTracker.DisableHighlightAndSelectIfNeccessary);
					};
					data.Dialog.ShowTutorialScene(info, data.City, data.EocTournamentLevel ? SamSkin.EoCTournament : ((SamSkin?)SamSkin.Default)).Dialog.RootLayer = 23;
					// Input is locked for 0.3 seconds after the tutorial appears.
					LockingFrame frame = new LockingFrame(data.Root, "CreateBoosterSuggestion", 391);
					data.Root.Tasks.Add(Task.Delay(0.3f, delegate
					{
						frame.Dispose();
					}));
					// Later play and purchase events check this flag to decide whether to send
					// spend and purchase tracking.
					data.BoosterHighlightWasJustShown = true;
					SendBoosterHighlightFireEvent("", "", "show");
				}
			}
		}

		/// <summary>
		/// Loads one board from its text, applies the cornerstone textures (secondary-objective
		/// walls for So levels), counts each goal type and merges the counts into the list.
		/// </summary>
		private void CollectGoals(LevelInfo info, List<Goal> goals, ref int turnLimit, ref int timeLimit)
		{
			Board board = new Board(Board.VersionFromCity(data.City), false);
			using (StringReader reader = new StringReader(info.board)) {
				board.Load(reader, true);
			}
			if (data.So) {
				board.ReplaceCornerstoneTexture(data.City.SecondaryObjectiveCornerstonePrefix() + data.City.ConvertLegacyExtraAnimations(info.extraAnimation));
				SetupWalls(board, data.City, info);
			} else {
				data.City.SetupCornerstoneTextures(board, data.CornerstoneNum);
			}
			int hiddenObjects = board.NumHiddenObjects(false);
			// Armored tiles count as a goal only on boards without hidden objects.
			int armoredTiles = (hiddenObjects <= 0) ? board.NumArmoredTiles(false) : 0;
			// Both flags are overwritten for each board, so after the loop in Initialize they hold
			// the values of the last board.
			data.ClearTilesGoal = armoredTiles > 0;
			data.DeliverStoneGoal = board.NumCornerstones(false) + info.stones;
			// The markers and amounts arrays are paired by index and must change together. Indices
			// 2 and 3, delivered stones and special walls, both use the drop marker, "DropSO" on
			// secondary objectives whose score goal is zero or disabled.
			string[] markers = new string[] {
				"ScoreLarge",
				"Tile",
				(data.So && (data.Info.scoreGoal == 0 || data.Info.scoreGoalDisabled)) ? "DropSO" : "Drop",
				(data.So && (data.Info.scoreGoal == 0 || data.Info.scoreGoalDisabled)) ? "DropSO" : "Drop",
				"Tech",
				"Science",
				"Art",
				"LineBomb",
				"AreaBomb",
				"Ice",
				"MatchAround",
				"Trash",
				"HiddenObject",
				"BlockerBomb",
				"Desert",
				"Lightning",
				"Marble10",
				"Marble11",
				"Marble12",
				"Marble13",
				"Marble14",
				"Marble15",
				"Marble16",
				"Marble17",
				"Walker",
				"BakingMold",
				"Carpet",
				"Generator",
				"Obstacle",
				"WrappedCandy",
				"Sticker"
			};
			int[] amounts = new int[] {
				info.scoreGoalDisabled ? 0 : info.scoreGoal,
				armoredTiles,
				data.DeliverStoneGoal,
				board.NumSpecialWalls(),
				info.engineeringGoal,
				info.scienceGoal,
				info.aestheticsGoal,
				info.lineBombGoal,
				info.areaBombGoal,
				info.iceBreakGoal,
				board.NumMatchArounds(false),
				info.destroyTrashGoal,
				hiddenObjects,
				info.blockerBombGoal,
				info.desertGoal ? board.NumDesertPieces(false) : 0,
				info.lightningGoal,
				info.marbleGoals.Goals[0],
				info.marbleGoals.Goals[1],
				info.marbleGoals.Goals[2],
				info.marbleGoals.Goals[3],
				info.marbleGoals.Goals[4],
				info.marbleGoals.Goals[5],
				info.marbleGoals.Goals[6],
				info.marbleGoals.Goals[7],
				board.NumWalkers(false),
				info.BakingMoldGoal,
				board.HasCarpetGoal() ? board.NumCellsWithoutCarpet(false, true) : 0,
				info.GeneratorGoal,
				info.ObstacleGoal,
				board.InitialWrappedCandiesCount,
				info.StickerGoal
			};
			ISprite cornerstoneSprite = board.GetCornerstoneSprite();
			for (int i = 0; i < markers.Length; i++) {
				string marker = markers[i];
				int amount = amounts[i];
				if (amount > 0) {
					// A count is added to an existing row with the same marker; "Drop" rows must
					// also share the sprite path. Two boards with 3 drops of the same sprite give
					// one row of 6, while different sprites give two rows.
					Goal goal = goals.Find((Goal g) => g.MarkerName == marker && (g.MarkerName != "Drop" || Toolbox.GetPath(g.DropSprite) == Toolbox.GetPath(cornerstoneSprite)));
					if (goal != null) {
						goal.Amount += amount;
						continue;
					}
					goals.Add(new Goal {
						MarkerName = marker,
						Amount = amount,
						DropSprite = cornerstoneSprite
					});
				}
			}
			// Secondary-objective levels pass tier -1 to the limit adjustments.
			int tier = data.So ? (-1) : data.NormalLevelTier;
			turnLimit += GameScreen.GameScreen.AdjustTurnLimit(data.City, info, tier, data.LevelIndex, data.SubLevelIndex);
			timeLimit += GameScreen.GameScreen.AdjustTimeLimit(data.City, info, tier, data.LevelIndex, data.SubLevelIndex);
		}

		/// <summary>
		/// Replaces the board walls with the "WallReplacement" widget from the level's extra
		/// animation. It returns without change if the animation name, the node or the widget is
		/// missing.
		/// </summary>
		private static void SetupWalls(Board board, City city, LevelInfo levelInfo)
		{
			if (string.IsNullOrEmpty(levelInfo.extraAnimation)) {
				return;
			}
			string animationName = city.ConvertLegacyExtraAnimations(levelInfo.extraAnimation);
			Node animations = Node.Load(city.ExtraAnimationsPath()).TryFindNode(animationName);
			if (animations == null) {
				return;
			}
			Widget widget = animations.TryFind<Widget>("WallReplacement");
			if (widget == null) {
				return;
			}
			// The widget is unlinked from the loaded scene before ConvertWalls receives it.
			widget.Unlink();
			board.ConvertWalls(widget);
		}

		/// <summary>
		/// Sets every booster type's count to 100, then refreshes the tracker's booster display.
		/// </summary>
		public void GetManyBoostsCheat()
		{
			foreach (BoosterType value in Toolbox.GetEnumValues<BoosterType>()) {
				Boosters.SetCount(value, 100);
			}
			data.PreLevelBoostersTracker.UpdateBoosters();
		}

		private IEnumerator<object> ShowAndWaitForTutorialDialog(TutorialInfo info, City? city, SamSkin? samSkin = null)
		{
			TutorialScene tutorial = data.Dialog.ShowTutorialScene(info, city, samSkin);
			yield return WaitForTutorialDialog(tutorial);
		}

		/// <summary>
		/// Polls once per frame until the tutorial scene reports closed.
		/// </summary>
		private IEnumerator<object> WaitForTutorialDialog(TutorialScene tutorial)
		{
			while (!tutorial.Closed) {
				yield return null;
			}
		}

		/// <summary>
		/// Runs the tutorials, then waits until no tutorial scene is open. If a surprise reward is
		/// present, it then plays its reveal; after the first reveal the tutorial is shown with a
		/// cutout, and later taps show it again with a fade.
		/// </summary>
		public IEnumerator<object> ShowTutorialsAndSurpriseReward()
		{
			yield return ShowTutorials();
			while (TutorialScene.Instance != null) {
				yield return null;
			}
			if (data.SurpriseReward) {
				Widget surprise = data.Root["SurpriseRewardGroup"];
				surprise["SurpriseReward"].Visible = true;
				surprise.Visible = true;
				surprise.RunAnimation("Show");
				data.SurpriseRewardAnimationRunning = true;
				surprise.AnimationStopped += delegate {
					if (!data.Closed && !TutorialType.SurpriseRewardPreLevel.IsShown()) {
						ShowSurpriseRewardTutorial(highlight: true);
					}
					data.SurpriseRewardAnimationRunning = false;
					surprise["SurpriseReward"].HitTestTarget = true;
					surprise["SurpriseReward"].Clicked = delegate {
						if (!data.Closed) {
							ShowSurpriseRewardTutorial(highlight: false);
						}
					};
				};
			}
		}

		private IEnumerator<object> ShowTutorials()
		{
			// The collectible tutorial appears only in Shanghai for level indices below 20, and
			// only once this dialog is on top.
			if (data.IsCollectiblePresent && !TutorialType.StartLevelCollectible.IsShown() && data.City == City.Shanghai && data.LevelIndex < 20) {
				while (!data.Dialog.IsTopDialog()) {
					yield return 0;
				}
				if (data.Dialog.IsClosed) {
					yield break;
				}
				TutorialInfo info = new TutorialInfo {
					Text = "[18722]Complete this level and get this item! Collect them all to receive a reward from local!".Localize(),
					CalcTargetPoints = () => new Vector2[1] {
						data.Root["StoryIcon"]["Icon"].CalcCenterInSpaceOf(The.World)
					},
					CircleAccentRadius = 75f,
					CloseMode = TutorialCloseMode.TapAnywhere,
					Accent = TutorialAccent.Circle,
					SamAnimation = SamAnimation.Left,
					ForcePlacement = TutorialPlacement.Auto,
					PositionMode = PositionMode.Bottom,
					Intro = true
				};
				// Marked shown before it is displayed, so closing it early does not bring it back.
				TutorialType.StartLevelCollectible.SetAsShown();
				yield return ShowAndWaitForTutorialDialog(info, data.City);
			}
			if (!data.Closed && !TutorialType.LevelReward.IsShown() && TutorialScene.Instance == null && !data.EocTournamentLevel && data.City != City.GummyOlympics) {
				string currentAnimation = data.Root["StoryIcon"].CurrentAnimation;
				// Runs only when the story icon shows the Tier2 or Tier3 state and its icon is
				// visible on screen.
				if ((currentAnimation == "Tier2" || currentAnimation == "Tier3") && data.Root["StoryIcon"]["Icon"] is Widget widget && widget.GloballyVisible) {
					TutorialType.LevelReward.SetAsShown();
					yield return 0.4f;
					TutorialInfo levelRewardInfo = new TutorialInfo {
						Text = "[94]There are special rewards for finishing levels at greater difficulties.",
						Highlight = TutorialHighlight.Arrow,
						CircleAccentRadius = 75f,
						CalcTargetPoints = () => new Vector2[1] {
							widget.CalcCenterInSpaceOf(The.World)
						},
						Accent = TutorialAccent.Circle,
						CloseMode = TutorialCloseMode.TapAnywhere,
						ForcePlacement = TutorialPlacement.Auto,
						PositionMode = PositionMode.Bottom,
						SamAnimation = SamAnimation.Left
					};
					yield return ShowAndWaitForTutorialDialog(levelRewardInfo, data.City, SamSkin.Default);
				}
			}
			// CanPlayVideo is set only by TrySetupMultiplierAdvertisement, so this tutorial never
			// follows an extra-moves or booster offer.
			if (!data.Closed && !TutorialType.RewardedVideo.IsShown() && data.CanPlayVideo && !data.EocTournamentLevel && data.City != City.GummyOlympics) {
				while (!data.Dialog.IsTopDialog()) {
					yield return 0;
				}
				if (data.Dialog.IsClosed) {
					yield break;
				}
				TutorialType.RewardedVideo.SetAsShown();
				Widget rewardedVideoWidget = data.Root["BtnMovie"];
				bool newUiEnabled = The.Config.RewardedVideoNewUIEnabled;
				TutorialInfo rewardedVideoInfo = new TutorialInfo {
					Text = "[7893]Rewarded Video Sam tutorial placeholder, shows up on level start screen for users who have not seen rewarded video",
					CalcTargetPoint = () => rewardedVideoWidget.CalcPositionInSpaceOf(The.World),
					Highlight = TutorialHighlight.Arrow,
					Accent = TutorialAccent.Circle,
					SamAnimation = SamAnimation.Left,
					CloseMode = TutorialCloseMode.TapAnywhere,
					CalcHighlightOffset = () => newUiEnabled ? new Vector2(0f, -25f) : new Vector2(0f, -55f)
				};
				yield return 0.4f;
				// Checked again because the dialog may close during the 0.4-second wait.
				if (!data.Closed) {
					yield return ShowAndWaitForTutorialDialog(rewardedVideoInfo, data.City);
				}
			}
			Bingo actualBingo = The.EventManager.ActualBingo;
			if (actualBingo.IsActive() && actualBingo.IsAssetsAvailable() && !data.Closed && !TutorialType.BingoGift.IsShown() && actualBingo.Gift.ShouldContainBingoBallsOnLevel(levelIdentity, data.NormalLevelTier) && !data.So) {
				yield return Task.WaitWhile(() => !data.Dialog.IsTopDialog());
				if (data.Closed || data.Dialog.IsClosed) {
					yield break;
				}
				// Checked again because the wait for the top dialog may let the tutorial be shown
				// elsewhere.
				if (!TutorialType.BingoGift.IsShown()) {
					yield return The.EventManager.ActualBingo.ShowStartLevelTutorial(data.Root["BingoEventGroup"], data);
					TutorialType.BingoGift.SetAsShown();
				}
			}
			// Each booster tutorial task waits until this dialog is on top, and the sequence stops
			// if the dialog closes.
			data.PreLevelBoostersTracker.SetupPreLevelBoostersForTutorial();
			if (!data.Closed && !data.Dialog.IsClosed) {
				foreach (IEnumerator<object> task in data.PreLevelBoostersTracker.TutorialTasks) {
					while (!data.Dialog.IsTopDialog()) {
						yield return 0;
					}
					if (data.Closed || data.Dialog.IsClosed) {
						yield break;
					}
					yield return task;
				}
			}
			isAllTutorialsShown = true;
		}

		/// <summary>
		/// A one-shot Updating handler: it switches the characters to the "Carnival" version of
		/// their current animation if one exists, then unsubscribes itself.
		/// </summary>
		protected void TryToApplyCarnivalCharacter(float delta)
		{
			Widget widget = data.Root["SOLVL/AllChars"];
			widget.TryRunAnimation("Carnival" + widget.CurrentAnimation);
			widget.Updating -= TryToApplyCarnivalCharacter;
		}

		/// <summary>
		/// Runs only after a booster highlight and sends a spend event for each booster the player
		/// selected.
		/// </summary>
		private void CheckUsageAfterBoosterHighlight()
		{
			if (!data.BoosterHighlightWasJustShown) {
				return;
			}
			foreach (BoosterType value in Toolbox.GetEnumValues<BoosterType>()) {
				if (Boosters.IsSelected(value)) {
					SendBoosterHighlightFireEvent(Boosters.GetDataTrackingName(value), "", "spend");
				}
			}
		}

		protected void SendPurchasedForGoldEvent(string dataTrackingName)
		{
			if (data.BoosterHighlightWasJustShown) {
				SendBoosterHighlightFireEvent(dataTrackingName, "", "purchase");
			}
		}

		public void OnWheelOfFortuneUsed(BoosterType a, int __)
		{
			data.PreLevelBoostersTracker.UpdateBoosters();
		}

		public void SendBoosterHighlightFireEvent(string dataTrackingName, string productId, string action)
		{
			// The level label is "5a" for a secondary objective at index 4, "5-2" for branch 1 of
			// index 4, and "5" otherwise. The tier is sent as 1 for secondary objectives,
			// otherwise as NormalLevelTier + 1.
			string level = (data.So ? (data.LevelIndex + 1 + "a") : ((data.SubLevelIndex >= 0) ? ($"{data.LevelIndex + 1}-{data.SubLevelIndex + 1}") : (data.LevelIndex + 1).ToString()));
			int tier = (data.So ? 1 : (data.NormalLevelTier + 1));
			DataTracking.FireEvent("booster_highlight", dataTrackingName, productId, action, 1, new StandardStats(), new LocationStats(data.City, level, tier, data.Info.difficulty, data.So ? "secondary" : "main", LocationStats.GetReason(data.Info, tier), 0, data.SurpriseReward, data.Info.blockerBombCapacity > 0, data.Info.Hash), new EventStats(), new UserStats(), new ABTestStats(), new BalanceStats(data.City), new FlagStats());
		}

		/// <summary>
		/// Fades the window's alpha from 255 to 0 and then calls onUiHidden. Because t grows by
		/// four per second, the fade lasts about a quarter second; at t = 0.5 the alpha is 127.
		/// </summary>
		private IEnumerator<object> HideUITask(Action onUiHidden)
		{
			float t = 0f;
			float speed = 4f;
			Widget window = data.Root["Window"];
			while (t < 1f) {
				t += Task.Current.Delta * speed;
				float alpha = (255f - Mathf.Clamp(Mathf.Lerp(t, 0f, 255f), 0f, 255f));
				window.Color = new Color4(byte.MaxValue, byte.MaxValue, byte.MaxValue, (byte)Mathf.Clamp(alpha, 0f, 255f));
				yield return null;
			}
			onUiHidden.SafeInvoke();
		}

		/// <summary>
		/// Shows the no-connection dialog when the network is down, otherwise a no-video alert.
		/// </summary>
		private void ShowNoRenraTecVideoAlert()
		{
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog();
			} else {
				new AlertDialog("[6486]No video available at the time.".Localize());
			}
		}

		protected void SetupWeekendGetawayUI()
		{
			data.Root["Tier"].RunAnimation("WeekendGetaway");
			Widget widget = data.Root["Tier"]["Display"];
			widget["Reward"].RunAnimation("StartLevel");
			int count = data.City.Data(The.Progress).Levels.Count;
			// This equals count modulo 10, so 23 levels give progress 3: "Unlocked3" runs and
			// "Progress4" glows.
			int progress = count - count / 10 * 10;
			widget["Progress"].RunAnimation($"Unlocked{progress}");
			widget["Progress"][$"Progress{progress + 1}"].RunAnimation("Glow");
		}

		/// <summary>
		/// The tier is picked first, then the level; a negative sub-level means the main level,
		/// otherwise that branch entry is returned.
		/// </summary>
		protected LevelInfo GetLevelInfo(LevelsGroup levels, int level, int subLevel, int tier)
		{
			LevelInfo levelInfo = levels.tier[tier][level];
			if (subLevel < 0) {
				return levelInfo;
			}
			return levelInfo.branch[subLevel];
		}

		/// <summary>
		/// Each building covers ten levels starting at its Levels value times ten. If Levels is 3,
		/// levels 30 to 39 return that building's position in the list; -1 means no match.
		/// </summary>
		protected int GetResourceBuildingIdForLevel(int level)
		{
			int index = 0;
			foreach (ResourceBuildingDesc resourceBuilding in CityTools.GetConfig(data.City).ResourceBuildings) {
				int firstLevel = resourceBuilding.Levels * 10;
				if (level >= firstLevel && level < firstLevel + 10) {
					return index;
				}
				index++;
			}
			return -1;
		}

		private void ShowSurpriseRewardTutorial(bool highlight)
		{
			TutorialType.SurpriseRewardPreLevel.SetAsShown();
			Widget widget = data.Root["SurpriseReward"];
			TutorialInfo info = new TutorialInfo {
				Text = "[18104]Surprise reward tutorial",
				SamAnimation = SamAnimation.Left,
				Accent = (highlight ? TutorialAccent.Cutout : TutorialAccent.Fade),
				CloseMode = TutorialCloseMode.TapAnywhere,
				CalcTargetPoint = () => widget.CalcPositionInSpaceOf(The.World)
			};
			data.Dialog.ShowTutorialScene(info, data.City);
		}

		protected bool IsResourceExchangeLevel(int level)
		{
			// True only for Shanghai levels 40 to 49.
			if (data.City == City.Shanghai && level >= 40) {
				return level < 50;
			}
			return false;
		}

		/// <summary>
		/// Subclass hook called by the play handler after the booster usage check and before
		/// data.OnPlay.
		/// </summary>
		protected virtual void OnPlay()
		{
		}
	}
}
