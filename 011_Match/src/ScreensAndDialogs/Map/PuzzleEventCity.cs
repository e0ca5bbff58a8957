/*
 * Runs a puzzle-event city map. Completed levels are turned into puzzle pieces shown on a
 * PuzzleGrid, and a gift box is claimed every LevelsForReward levels. Progress comes from
 * cityData.Levels.Count, walked across the per-puzzle level quotas. That walk sets the current
 * grid index, decides which bullets and gifts are visible, and decides whether an advance is due.
 * Nested MapFlowEvent classes plug into the map flow to advance the puzzle, finish it, catch up on
 * unclaimed boxes and show the purchase offer. Input is blocked by one shared LockingFrame, taken
 * in DisableInput and released in EnableInput; the reward path releases it from the callback that
 * runs after the reward dialog is shown.
 */
namespace Match.ScreensAndDialogs.Map {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Bullets;
	using DecorativeEvents;
	using Lime;
	using Newtonsoft.Json;
	using Passport;
	using PuzzleEvent;
	using Task = Lime.Task;

	public class PuzzleEventCity : ReskinnableCity {
		/// <summary>
		/// Built in SetupPuzzleGrid, so it is null until SetupControlsAsync has passed base setup.
		/// </summary>
		private PuzzleGrid puzzleGrid;

		private readonly PuzzleEventStaticCityConfig puzzleStaticConfig;
		private readonly PuzzleEventConfig puzzleEventConfig;

		/// <summary>
		/// One-based index of the puzzle being filled. It stays 0 unless the arrival was already
		/// shown when the grid was set up, so during the first arrival the grid starts from index
		/// 0.
		/// </summary>
		private int currentPuzzleGridIndex;

		/// <summary>
		/// Remembers whether the countdown ending animation is running, so Update starts or stops
		/// it only when the threshold is crossed rather than every frame.
		/// </summary>
		private bool showTimerEndingAnimation;

		/// <summary>
		/// Single frame shared by DisableInput and EnableInput; it is non-null exactly while input
		/// is blocked.
		/// </summary>
		private LockingFrame lockingFrame;
		/// <summary>
		/// Set by CityCompletionTask; it switches MaxScrollOffset, CalcScrollMinMax and
		/// GetAutoMapScaleMax to their whole-map behaviour.
		/// </summary>
		private bool isCityCompleted;

		/// <summary>
		/// Set to the city id when the final completion reward is claimed in
		/// ClaimLevelCompletionReward.
		/// </summary>
		public static string LastCompletedPuzzleEvent;

		/// <summary>
		/// Filled by ClaimLevelCompletionReward and run from OnAfterShowRewardDialog; it restores
		/// input, lives and resource display after a claim.
		/// </summary>
		private Action onAfterShowDialog;
		/// <summary>
		/// True only when a reward is unclaimed or the last tracked level was won, and the level
		/// count also lands exactly on a puzzle boundary, so zero levels sit on the current puzzle.
		/// Example with 3 levels per puzzle: 6 completed levels gives 0 on the current puzzle and
		/// an advance; 7 gives 1 and no advance.
		/// </summary>
		public bool ShouldAdvance() {
			if (!HasNotClaimedRewards && (levelTrackerPayload == null || !levelTrackerPayload.Won)) {
				return false;
			}

			return GetLevelsCompletedOnCurrentPuzzle() == 0;
		}

		public override BulletsController BulletsController { get; } = new PuzzleCityBulletsController();

		public PuzzleEventCity(City city) {
			puzzleStaticConfig = PuzzleEventStaticCityConfig.GetConfig(city.Id());
			puzzleEventConfig = The.Config.GetPuzzleEventConfig(city);
			
			// Opening the city clears its indication badge; the change is saved on the next frame.
			The.Progress.PuzzleEventData.GetPuzzleEventProgress(city).ShouldShowIndicationBadge = false;
			The.ApplicationData.SaveOnNextFrame();

			unlockCountdownHasValue = true;
		}

		/// <summary>
		/// Does nothing beyond the base update unless the new puzzle collections are enabled.
		/// </summary>
		protected override void Update(float delta) {
			base.Update(delta);
			if (!The.Config.UseNewPuzzleCollections) {
				return;
			}
			
			var timeToEndPuzzle = CityTools.GetUnlockRemainingTime(city);
			// The highlight threshold is compared with the remaining unlock time. The two branches
			// below run an animation only when this comparison flips.
			var showAnimation = timeToEndPuzzle < The.Config.PuzzleTimerHighlightThreshold;
			if (!showTimerEndingAnimation && showAnimation) {
				showTimerEndingAnimation = true;
				unlockCountdownGroup.RunAnimation("Start", "EndingAnimation");
			} else if (showTimerEndingAnimation && !showAnimation) {
				showTimerEndingAnimation = false;
				unlockCountdownGroup.RunAnimation("Def", "EndingAnimation");
			}
		}

		/// <summary>
		/// The static config is handed to the bullets controller before base setup runs. Grid
		/// setup, bullet and gift visibility, and gift click handlers are then applied in that
		/// order.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync() {
			((PuzzleCityBulletsController)BulletsController).Config = puzzleStaticConfig;
			yield return base.SetupControlsAsync();
			SetupPuzzleGrid(puzzleStaticConfig);
			HideWidgetsUnderPuzzle();
			SetupPuzzleControls();

			if (The.Config.IsPuzzlePurchaseEnabled(city)) {
				var btnIncreasing = unlockCountdownGroup["BtnIncreasing"];
				btnIncreasing.Visible = true;
				btnIncreasing.Clicked += () => {
					// Clicks are ignored while the map is closing or once the vacation is over.
					if(IsClosingOrClosed || CheckVacationIsOver()) return;
					// Hide Plus btn on click
					btnIncreasing["PlusGroup"].RunAnimation("Hide", "PlusShowHide");
					var dialog = new PuzzleOfferDialog(city, PuzzleOfferDialog.Type.Increasing, true);
					dialog.OnPurchase += _ => {
						RefreshMoneyAndResources();
					};
					dialog.Closed += () => {
						// Restore Plus btn visability when player closes the dialog without purchase
						btnIncreasing["PlusGroup"].RunAnimation("Show", "PlusShowHide");
					};
				};
			}
		}

		/// <summary>
		/// After the base run, a due advance is prepared: bullets are re-shown using the tracked
		/// level or, without a payload, the last completed level index.
		/// </summary>
		protected override IEnumerator<object> Run(bool showManually) {
			yield return base.Run(showManually);

			if (ShouldAdvance()) {
				if (levelTrackerPayload != null) {
					PrepareWidgetsForAdvancementAnimation(levelTrackerPayload.Level);
				} else {
					PrepareWidgetsForAdvancementAnimation(cityData.Levels.Count - 1);
				}
			}
		}

		/// <summary>
		/// Scrolling margin is removed while the camera flies to a target and after completion, so
		/// the view can't drift during those animations.
		/// </summary>
		public override float MaxScrollOffset {
			get { return (IsCameraFlyingToViewTarget || isCityCompleted) ? 0 : base.MaxScrollOffset; }
		}
		
		public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true) {
			// Net extra margin on each axis is the configured bottom (or right) offset minus the
			// top (or left) offset; missing config values count as 0.
			var additionalOffsetTop = -GetOptionalConfigValue(Config.ScrollAreaTopOffset, 0f) + 
						   GetOptionalConfigValue(Config.ScrollAreaBottomOffset, 0f);
			var additionalOffsetLeft = -GetOptionalConfigValue(Config.ScrollAreaLeftOffset, 0f) + 
						   GetOptionalConfigValue(Config.ScrollAreaRightOffset, 0f);

			// Once the city is completed the margin is multiplied by the camera view scale before
			// it shrinks the view size; otherwise it is subtracted unscaled.
			if (isCityCompleted) {
				viewSize.Y -= (additionalOffsetTop * Camera.ViewScale);
				viewSize.X -= (additionalOffsetLeft * Camera.ViewScale);
				base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
				return;
			}
			
			viewSize.Y -= additionalOffsetTop;
			viewSize.X -= additionalOffsetLeft;
			base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
		}

		protected override float GetAutoMapScaleMax() {
			var additionalOffsetTop = -GetOptionalConfigValue(Config.ScrollAreaTopOffset, 0f) + 
						   GetOptionalConfigValue(Config.ScrollAreaBottomOffset, 0f);
			var additionalOffsetLeft = -GetOptionalConfigValue(Config.ScrollAreaLeftOffset, 0f) + 
						   GetOptionalConfigValue(Config.ScrollAreaRightOffset, 0f);
			// After completion, the maximum scale is whichever ratio, height or width, is larger.
			// Each ratio is the map size plus twice MaxScrollOffset plus the extra margin, over
			// the real root size. MaxScrollOffset is 0 at this point.
			if (isCityCompleted) {
				return Mathf.Max((map.Height+(MaxScrollOffset*2) + additionalOffsetTop) / RealRootSize().Y,
					(map.Width+(MaxScrollOffset*2) + additionalOffsetLeft) / RealRootSize().X);
			}

			// Before completion only the axis that matters for the orientation gets the extra
			// margin, as a fraction of the root size added to the base maximum.
			if (The.Application.IsPortraitOrientation) {
				return base.GetAutoMapScaleMax() + additionalOffsetTop/RealRootSize().Y;
			} else {
				return base.GetAutoMapScaleMax() + additionalOffsetLeft/RealRootSize().X;
			}
		}

		private void SetupPuzzleGrid(PuzzleEventStaticCityConfig puzzleConfig) {
			puzzleGrid = new PuzzleGrid(Root, puzzleConfig);

			// Masks cover puzzle pieces from the current index on, and the puzzle animation is
			// positioned one piece behind it.
			if (cityData.ArrivalShown) currentPuzzleGridIndex = GetCurrentPuzzleGridIndex();
			puzzleGrid.ApplyMasks(currentPuzzleGridIndex, true);
			puzzleGrid.SetupPuzzleAnimation(currentPuzzleGridIndex - 1);
		}

		private void SetupPuzzleControls() {
			// Gift widgets are named Gift_01, Gift_02 and so on; their count is
			// CompletionLevelsCount divided by LevelsForReward using integer division.
			var giftWidgetCount = Config.CompletionLevelsCount / puzzleStaticConfig.LevelsForReward;
			// Captured once at setup, so the box counted as current in the click handlers does not
			// change as levels are completed while the map stays open.
			var currentBoxIndex = GetCurrentGiftBoxIndex();
			for (var i = 1; i <= giftWidgetCount; i++) {
				// Copied per iteration so each handler reports its own box number.
				var boxIndex = i;
				Root[$"Gift_{boxIndex:00}"]["Btn"].Clicked = () => {
					if (AreAllRewardsShouldBeClickable() || boxIndex == currentBoxIndex) {
						new PuzzleRewardInfoDialog(city);
						FireDataTrackingEventOnGiftTap("tap_enabled_gift", boxIndex);
					} else {
						FireDataTrackingEventOnGiftTap("tap_disabled_gift", boxIndex);
					}
				};
			}
		}

		private void FireDataTrackingEventOnGiftTap(string action, int boxIndex) {
		DataTracking.FireEvent(
				"meta",
				"puzzle_event",
				"tap_reward_info",
				action,
				boxIndex,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city), 
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats());
		}

		/// <summary>
		/// Takes a one-based level count. Exactly CompletionLevelsCount gives the completion
		/// rewards. Any other count maps to box count / LevelsForReward - 1, so 12 with 6 per
		/// reward reads LevelCompletionRewards[1]. A box past the end of that list gets an empty
		/// bonus list.
		/// </summary>
		private List<ChestBonus> GetRewardForLevel(int level) {
			List<ChestBonusConfig> bonusesConfig;
			if (level == Config.CompletionLevelsCount) {
				bonusesConfig = puzzleEventConfig.CompletionRewards;
			} else {
				var boxIndex = level / puzzleStaticConfig.LevelsForReward - 1;
				if (puzzleEventConfig.LevelCompletionRewards.Count > boxIndex) {
					bonusesConfig = puzzleEventConfig.LevelCompletionRewards[boxIndex];
				} else {
					bonusesConfig = new List<ChestBonusConfig>();		
				}
			}

			var bonuses = bonusesConfig
				.GenerateBonuses()
				.ReplaceEventBonusesIfNeeded();
			return bonuses;
		}

		protected override bool ShouldOpenWithCutsceneAnimation => ShouldShowArrival();

		protected override void ArrivalAnimationBegun() {
			// The arrival camera move targets the tile of the first puzzle path entry.
			ZoomAndFlyTo(map["Map/Tiles/Tile_" + puzzleStaticConfig.PuzzlePath[0]].CalcPositionInSpaceOf(map), MapScaleMiddle);
			base.ArrivalAnimationBegun();
		}

		/// <summary>
		/// The base arrival finish and the pieces counter increment wait until the puzzle arrival
		/// sequence completes.
		/// </summary>
		protected override void ArrivalAnimationFinished() {
			Root.Tasks.Add(ShowPuzzleArrivalAnimationTask().ContinueWith(() => {
				base.ArrivalAnimationFinished();
				The.Progress.PuzzleEventData.PiecesCollected++;
			}));
		}

		// Arrival Animation ("Cutscene" animation and "CutsceneEnd")
		private IEnumerator<object> ShowPuzzleArrivalAnimationTask() {
			// The using block keeps input locked for the whole cutscene, including across the
			// yields.
			using (new LockingFrame(Root)) {
				// When all rewards are shown, no single gift is revealed with the bullets; the
				// loop further down shows every remaining gift instead.
				var giftBoxName = ShouldShowAllRewards() 
					? null 
					: $"Gift_{GetCurrentGiftBoxIndex():00}";
				Root.RunAnimation("Cutscene");

				yield return ShowPuzzleAnimation(currentPuzzleGridIndex, false);

				yield return 0.25f;
				// Reveals the first LevelsForReward bullets, with a placement sound for each one.
				yield return UnhideBulletsAndReward(
					BulletsController.Bullets.GetRange(0, puzzleStaticConfig.LevelsForReward), 
					giftBoxName,
					Config.ArrivalCameraFlySpeed,
					MapScaleMiddle,
					0.15f, 
					bulletShowing: PlayBulletPlacementSound);
				
				yield return ShowAvatarJumpTask();
				if (ShouldShowAllRewards()) {
					var nextGiftWidget = Root[$"Gift_{GetCurrentGiftBoxIndex():00}"];
					// Shows every gift from the current box up to the last, then starts JumpLoop
					// on the current one after yielding on that widget.
					for (var i = GetCurrentGiftBoxIndex(); i <= Config.CompletionLevelsCount / puzzleStaticConfig.LevelsForReward; i++) {
						var gift = Root[$"Gift_{i:00}"];
						gift.Visible = true;
						gift.RunAnimation("Show");
					}
					yield return nextGiftWidget;
					nextGiftWidget.RunAnimation("JumpLoop");
				}
				yield return Root.RunAnimation("CutsceneEnd");
			}
		}

		/// <summary>
		/// One-based box being worked towards, for example 7 levels with 6 per reward gives 7 / 6 +
		/// 1 = 2. On an exact multiple it already points past the box just earned.
		/// </summary>
		private int GetCurrentGiftBoxIndex() {
			return cityData.Levels.Count / puzzleStaticConfig.LevelsForReward + 1;
		}

		private void ToggleBulletVisibility(int index, bool visible) {
			BulletsController[index].Visible = visible;
		}

		private void PlayBulletPlacementSound() {
			The.SoundManager.PlaySound(
				"PuzzleEventCommon/BulletPlace", 
				null, 
				0, 
				50, 
				1, 
				0.5f);
		}
		
		/// <summary>
		/// Bullets are paged in groups of LevelsForReward. Only the not-yet-completed bullets on
		/// the current page are visible. Levels already on the current puzzle are not subtracted
		/// from the completed count, so their bullets stay visible until the puzzle advances.
		/// </summary>
		private void HideWidgetsUnderPuzzle() {
			int completedLevelsOfSpecificCity = cityData.Levels.Count;
			int levelsCompleted = completedLevelsOfSpecificCity - GetLevelsCompletedOnCurrentPuzzle();
			// Calculate the first bullet index on the current page for visibility
			int firstBulletOnCurrentPageIndex = puzzleStaticConfig.LevelsForReward * (levelsCompleted / puzzleStaticConfig.LevelsForReward);
			int lastBulletOnCurrentPageIndex = firstBulletOnCurrentPageIndex + puzzleStaticConfig.LevelsForReward - 1;

			for (int i = 0; i < Config.CompletionLevelsCount; i++) {
				if (i + 1 > levelsCompleted && i >= firstBulletOnCurrentPageIndex && i <= lastBulletOnCurrentPageIndex) {
					ToggleBulletVisibility(i, true);
				} else {
					ToggleBulletVisibility(i, false);
				}
			}

			var currentGiftBoxIndex = GetCurrentGiftBoxIndex();
			for (int i = 1; i <= Config.CompletionLevelsCount / puzzleStaticConfig.LevelsForReward; i++) {
				var giftWidget = Root[$"Gift_{i:00}"];
				// During arrival every gift starts hidden; the arrival cutscene reveals them.
				if (arrival) {
					giftWidget.Visible = false;
				} else if(ShouldShowAllRewards()){
					if (currentGiftBoxIndex == i) {
						giftWidget.RunAnimation("JumpLoop");
						continue;
					}

					if (i > currentGiftBoxIndex) {
						giftWidget.RunAnimation("Shown");
						continue;
					}
					giftWidget.Visible = false;
				} else {
					if (i == currentGiftBoxIndex) {
						giftWidget.RunAnimation("JumpLoop");
					}else{
						giftWidget.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Unless arrival is true, the camera first flies to the tile of this path entry, and the
		/// grid animation starts only after that flight ends.
		/// </summary>
		private IEnumerator<object> ShowPuzzleAnimation(int index, bool arrival = false) {
			if (!arrival) {
				var puzzlePath = puzzleStaticConfig.PuzzlePath[index];
				ZoomAndFlyTo(map["Map/Tiles/Tile_" + puzzlePath].CalcPositionInSpaceOf(map), MapScaleMiddle);
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
			}
			yield return puzzleGrid.ShowPuzzleAnimation(index);
		}

		/// <summary>
		/// Subtracts the level quota of each puzzle, starting at grid index 1, until the rest no
		/// longer fills a puzzle. Example with 3 per puzzle and 7 levels: 7 leaves 4, 4 leaves 1,
		/// and 3 is returned. If every quota is filled, it returns the path count.
		/// </summary>
		private int GetCurrentPuzzleGridIndex() {
			var completedLevels = cityData.Levels.Count;
			for (var i = 1; i < puzzleStaticConfig.PuzzlePath.Count; i++) {
				var puzzleLevels = GetLevelsPerPuzzle(i);
				if (puzzleLevels > completedLevels) {
					return i;
				}
				completedLevels -= puzzleLevels;
			}
			return puzzleStaticConfig.PuzzlePath.Count;
		}

		/// <summary>
		/// A per-index entry in LevelsPerPuzzle overrides LevelsPerPuzzleDefault.
		/// </summary>
		private int GetLevelsPerPuzzle(int gridIndex) {
			if (puzzleStaticConfig.LevelsPerPuzzle.TryGetValue(gridIndex, out var levelsCount)) {
				return levelsCount;
			}
			return puzzleStaticConfig.LevelsPerPuzzleDefault;
		}
		
		/// <summary>
		/// Runs the same walk as GetCurrentPuzzleGridIndex but returns the remainder, for example 7
		/// levels at 3 per puzzle leaves 1. A value of 0 means a puzzle boundary was just reached.
		/// </summary>
		private int GetLevelsCompletedOnCurrentPuzzle() {
			var completedLevels = cityData.Levels.Count;
			for (var i = 1; i < puzzleStaticConfig.PuzzlePath.Count; i++) {
				var puzzleLevels = GetLevelsPerPuzzle(i);
				if ((completedLevels - puzzleLevels) < 0) {
					return completedLevels;
				}
				completedLevels -= puzzleLevels;
			}
			return completedLevels;
		}

		/// <summary>
		/// Total quota of grid indices 0 up to gridIndex - 1.
		/// </summary>
		private int CountLevelsForPuzzleIndex(int gridIndex) {
			int levelsCount = 0;
			for (int i = 0; i < gridIndex; i++) {
				levelsCount += GetLevelsPerPuzzle(i);
			}

			return levelsCount;
		}
		
		/// <summary>
		/// Losses change nothing here. A win prepares the advancement widgets and counts the
		/// completed level in the event progress.
		/// </summary>
		public override void OnLevelCompleted(LevelTrackerPayload payload) {
			base.OnLevelCompleted(payload);

			if (!payload.Won) {
				return;
			}

			PrepareWidgetsForAdvancementAnimation(payload.Level);
			The.Progress.PuzzleEventData.LevelsCompleted++;
		}

		/// <summary>
		/// Only applies when the level-completion resource drop flow is present; the decorative
		/// badges then refresh their item counts.
		/// </summary>
		private void HideResourcesAnimations() {
			if (cityFlowManager.GetFirstMapFlowEvent<DropResourcesOnLevelCompletion>() == null) {
				return;
			}

			if (The.EventManager.DecorativeEvent.IsActiveAndNotCompleted()) {
				badgeManager.GetFirstBadgeOfType<DecorativeEvent.Badge>()?.RefreshItemsCount(true);
			}
			if (The.EventManager.DecorativeEventLite.CanSpawnBoardItems()) {
				badgeManager.GetFirstBadgeOfType<DecorativeEventsLite.DecorativeEventLite.Badge>()?.RefreshItemsCount(true);
			}
		}

		/// <summary>
		/// Takes a zero-based level index. On a reward level every bullet is hidden first. When a
		/// puzzle boundary has just been reached, the bullets for that puzzle's tiles (level, level
		/// - 1 and so on) are shown again, so AdvancePuzzleTask can hide them while the piece is
		/// revealed.
		/// </summary>
		private void PrepareWidgetsForAdvancementAnimation(int level) {
			if ((level + 1) % puzzleStaticConfig.LevelsForReward == 0) {
				for (var i = 0; i < Config.CompletionLevelsCount; i++) {
					ToggleBulletVisibility(i, false);
				}
			}
			
			HideResourcesAnimations();
			
			var puzzleTilesAmount = GetLevelsPerPuzzle(currentPuzzleGridIndex - 1);
			if (GetLevelsCompletedOnCurrentPuzzle() == 0) {
				for (var i = 0; i <= puzzleTilesAmount - 1; i++) {
					ToggleBulletVisibility(level - i, true);
				}

				// An exact multiple of LevelsForReward means a box was just earned.
				// GetCurrentGiftBoxIndex() - 1 is that box: 12 levels at 6 per reward gives 3 - 1
				// = 2. The following box is either shown or hidden, depending on show-all mode.
				if (cityData.Levels.Count % puzzleStaticConfig.LevelsForReward == 0) {
					// open+show next gift widget
					var giftWidgetIndex = GetCurrentGiftBoxIndex() - 1;
					var giftWidget = Root[$"Gift_{giftWidgetIndex:00}"];
					giftWidget.Visible = true;
					giftWidget.RunAnimation("JumpLoop");
					if (Root.TryFind($"Gift_{(giftWidgetIndex+1):00}", out Widget nextGiftWidget)) {
						if(ShouldShowAllRewards()) {
							nextGiftWidget.RunAnimation("Shown");
						} else {
							nextGiftWidget.Visible = false;
						}
					}
				}
			
				// The mask is set back one index so the newly earned piece stays covered until its
				// reveal animation plays.
				puzzleGrid.ApplyMasks(currentPuzzleGridIndex - 1, true);
			}
		}

		/// <summary>
		/// The vacation-over message is only due while fewer levels than the city total are
		/// completed.
		/// </summary>
		protected override bool ShouldShowEndVacationOverMessage()
		{
			var numberOfLevels = CityTools.CalcNumberOfLevels(city);
			return cityData.Levels.Count < numberOfLevels;
		}

		/// <summary>
		/// Input stays locked for the whole task. It is opened only while the tutorial waits for a
		/// tap, and the reward claim re-enables it through onAfterShowDialog before it is locked
		/// again.
		/// </summary>
		private IEnumerator<object> AdvancePuzzleTask(int level, bool completed) {
			The.Progress.PuzzleEventData.PiecesCollected++;
			DisableInput();
			yield return 1f;
			// See if the level requires reward
			if ((level + 1) % puzzleStaticConfig.LevelsForReward == 0) {
				var giftWidget = Root[$"Gift_{GetCurrentGiftBoxIndex() - 1:00}"];
				ZoomAndFlyTo(giftWidget.Position, MapScaleMiddle);
				yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);

				var tutorialInfo = new TutorialInfo {
					Text = "[22702]{0} levels completed, get the prize PLACEHOLDER".Localize(level + 1),
					Highlight = TutorialHighlight.None,
					Accent = TutorialAccent.Circle,
					CalcTargetPoint = () => giftWidget.CalcPositionInSpaceOf(The.World),
					CalcCircleAccentRadius = () => Mathf.Max(giftWidget.Size.X / 2.5f, giftWidget.Size.Y / 2.5f),
					CloseMode = TutorialCloseMode.TapAnywhere,
					UpdateHighlightEveryFrame = true
				};

				EnableInput();
				yield return ShowTutorialScene(tutorialInfo, city).WaitForDisappear();
				yield return ClaimLevelCompletionReward(level);

				DisableInput();
			}

			Camera.LockDragging();
			// Computed before the puzzle animation, from the quota of every puzzle below the
			// current index; it picks the bullet page revealed at the end.
			var currentRewardSection = CountLevelsForPuzzleIndex(currentPuzzleGridIndex) / puzzleStaticConfig.LevelsForReward;
			
			var puzzleTilesAmount = GetLevelsPerPuzzle(currentPuzzleGridIndex - 1);
			Task task = null;
			// All tile bullets start hiding together, and only the last started task is awaited.
			for (int i = 0; i < puzzleTilesAmount; i++) {
				var button = BulletsController[level - i].Button;
				task = Root.Tasks.Add(HideWidget(button, 2));
			}
			yield return Task.WaitWhile(() => task.Completed == false);

			yield return ShowPuzzleAnimation(currentPuzzleGridIndex-1);
			// Display bullets and gift
			if (!completed && (level + 1) % puzzleStaticConfig.LevelsForReward == 0) {
				int firstBulletOnCurrentPageIndex = currentRewardSection * puzzleStaticConfig.LevelsForReward;
				// Unhide the level and its gift to highlight player progress
				var giftBoxName = ShouldShowAllRewards() 
					? null
					: $"Gift_{GetCurrentGiftBoxIndex():00}";
				var bulletsForLevel = BulletsController.Bullets.GetRange(firstBulletOnCurrentPageIndex, puzzleStaticConfig.LevelsForReward);
				yield return UnhideBulletsAndReward(
					bulletsForLevel, 
					giftBoxName,
					Config.ArrivalCameraFlySpeed, 
					MapScaleMiddle, 
					0.15f,
					bulletShowing: PlayBulletPlacementSound);
			}

			Camera.UnlockDragging();
			EnableInput();
		}

		private IEnumerator<object> ClaimLevelCompletionReward(int level) {
			// The pre-increment turns the zero-based index into a one-based count before any use,
			// so level 5 with 6 per reward becomes 6 and box 1. The gift box type is boxIndex - 1.
			var boxIndex = ++level / puzzleStaticConfig.LevelsForReward;
			var giftWidget = Root[$"Gift_{boxIndex:00}"];
			giftWidget.Clicked = null;

			var bonuses = GetRewardForLevel(level);
			var message = (string)null;
			// The final count marks the whole reward claimed and records the event; any other
			// count is added to ClaimedRewardOnLevels, which the catch-up flow event checks.
			if (Config.CompletionLevelsCount == level) {
				cityData.ClaimedReward = true;
				LastCompletedPuzzleEvent = city.Id();
				message = Config.RewardMessage.Localize();
			} else {
				cityData.ClaimedRewardOnLevels.Add(level);
				message = "[22703]Congratulations!";
			}
			
			// Bonuses are applied and saved before tracking and before the dialog is shown.
			bonuses.Apply();
			The.ApplicationData.Save();

			DataTracking.FireEventCollectChestBonus(
				bonuses, 
				"puzzle_event", 
				city);

			// Lives change notifications are paused until the reward dialog has shown; the
			// callback re-enables them and fires one update.
			livesComponent.DisableLivesChanged();
			onAfterShowDialog = () => {
				if (ShouldShowAllRewards() && Root.TryFind($"Gift_{(boxIndex+1):00}", out Widget nextGiftWidget)) {
					nextGiftWidget.RunAnimation("JumpLoop");
					nextGiftWidget.Visible = true;
				}

				giftWidget.Visible = false;
				livesComponent.EnableLivesChanged();
				livesComponent.LivesChanged();
				EnableInput();
				RefreshMoneyAndResources();
			};
			
			yield return RewardCompletionTask(
				message,
				(Match.RewardDialogs.New.GiftBoxType)(boxIndex - 1),
				bonuses);
		}

		protected override void OnAfterShowRewardDialog() {
			onAfterShowDialog?.Invoke();
		}
		
		protected override void OnAfterCloseRewardDialog() {
			RefreshMoneyAndResources();
		}


		/// <summary>
		/// Queued on the map flow with the zero-based level that was played; it runs only while
		/// ShouldAdvance holds.
		/// </summary>
		public class AdvancePuzzleFlowEvent : MapFlowEvent<Map> {

			private readonly int level;
			private readonly bool won;

			public AdvancePuzzleFlowEvent(int level, bool won) {
				this.level = level;
				this.won = won;
			}

			public override IEnumerator<object> PlayEventTask(Map map) {
				var puzzleMap = (PuzzleEventCity)map;
				// The zero-based last level is CompletionLevelsCount - 1; reaching it marks the
				// advance as final, so no next page is revealed.
				var completed = level >= (puzzleMap.Config.CompletionLevelsCount - 1);
				yield return puzzleMap.AdvancePuzzleTask(level, completed);
				yield return 0.25f;
			}

			public override bool ShouldShow(Map map) {
				var puzzleMap = map as PuzzleEventCity;
				return puzzleMap != null && puzzleMap.ShouldAdvance();
			}
		}

		/// <summary>
		/// Sets isCityCompleted first, so the scroll and scale overrides apply while the camera
		/// zooms out to the whole map.
		/// </summary>
		protected override IEnumerator<object> CityCompletionTask() {
			isCityCompleted = true;
			The.Progress.PuzzleEventData.PuzzlesCompleted++;
			yield return 0.25f;
			HideUIPartially();
			ZoomAndFlyTo(map.CalcCenterInSpaceOf(map), MapScaleMax);
			yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
			yield return 0.25f;
			var spline = map["MapSpline"];
			var btnPassport = Root["BtnPassport"];
			// The spline end is moved onto the passport button, converted to the spline's space
			// and divided by its size.
			spline.Find<SplinePoint>("End").Position = btnPassport.CalcPositionInSpaceOf(spline) / spline.Size;
			Node mapAnimatedNode = map["Map"].Parent;
			mapAnimatedNode.RunAnimation("StartFinalAnimation");
			// Marker actions raise the map and effects layers, then play the passport hit at set
			// points of the final animation, before the next town transition.
			mapAnimatedNode.DefaultAnimation.Markers["ChangeLayer"].CustomAction += () => {
				map["Map"].Layer = map["FXs"].Layer = 29;
			};
			mapAnimatedNode.DefaultAnimation.Markers["AnimatePassport"].CustomAction += () => {
				Root["PassportGroup"].RunAnimation("Hit");
			};
			yield return mapAnimatedNode;
			Camera.ResetDragging();
			yield return StartNextTownTransition();
			FireEventCityEnd();
		}

		private void HideUIPartially() {
			Root.Tasks.Add(HideWidget(GetResBar(), 2));
			Root.Tasks.Add(HideWidget(Root["BtnOptionsGroup"], 2));
		}

		/// <summary>
		/// The city is completed through the puzzle flow events instead of the base completion
		/// path.
		/// </summary>
		protected override IEnumerator<object> TryCompleteCity() {
			yield break;
		}

		/// <summary>
		/// Idempotent: repeated calls keep the single existing frame.
		/// </summary>
		private void DisableInput()
		{
			if (lockingFrame == null)
			{
				lockingFrame = new LockingFrame(Root);
			}
		}

		private void EnableInput()
		{
			lockingFrame?.Dispose();
			lockingFrame = null;
		}

		/// <summary>
		/// Runs while a reward is unclaimed. It hides the control panel, plays the final advance
		/// for the last completed level, then runs FinishTask with input locked.
		/// </summary>
		public class PuzzleEventFinishFlow : MapFlowEvent<Map> {
			public override IEnumerator<object> PlayEventTask(Map map) {
				var puzzleCityMap = (PuzzleEventCity)map;
				puzzleCityMap.Root["ControlPanelGroup"].RunAnimation("Hide");
				var level = puzzleCityMap.cityData.Levels.Count - 1;
				yield return puzzleCityMap.AdvancePuzzleTask(level, true);
				puzzleCityMap.DisableInput();
				yield return puzzleCityMap.FinishTask();
				puzzleCityMap.EnableInput();
			}

			public override bool ShouldShow(Map map) {
				return map.City.IsPuzzleEventCity() && 
				       ((PuzzleEventCity) map).HasNotClaimedRewards;
			}
		}

		/// <summary>
		/// Claims every earned box the player hasn't collected, one second apart. Boxes 1 to
		/// maxRewardIndex - 1 are scanned; the last box index is never visited here.
		/// </summary>
		public class ClaimUnclaimedPuzzleLevelCompletionReward : MapFlowEvent<Map> {
			public override IEnumerator<object> PlayEventTask(Map map) {
				var completedLevels = map.cityData.Levels.Count;
				var puzzleCityMap = (PuzzleEventCity) map;
				var maxRewardIndex = puzzleCityMap.Config.CompletionLevelsCount / puzzleCityMap.puzzleStaticConfig.LevelsForReward;
				for (var i = 1; i < maxRewardIndex; i++) {
					var level = i * puzzleCityMap.puzzleStaticConfig.LevelsForReward;
					if (completedLevels >= level && !puzzleCityMap.cityData.ClaimedRewardOnLevels.Contains(level)) {
						yield return 1f;
						// Passes level - 1 because ClaimLevelCompletionReward increments its
						// argument back to the count.
						yield return puzzleCityMap.ClaimLevelCompletionReward(level - 1);
					}
				}
			}

			public override bool ShouldShow(Map map) {
				if (!map.City.IsPuzzleEventCity()) {
					return false;
				}

				var puzzleCityMap = (PuzzleEventCity) map;
				// Same scan as PlayEventTask, so the event is shown only when that loop would
				// claim something.
				var maxRewardIndex = puzzleCityMap.Config.CompletionLevelsCount / puzzleCityMap.puzzleStaticConfig.LevelsForReward;
				var completedLevels = map.cityData.Levels.Count;
				for (var i = 1; i < maxRewardIndex; i++) {
					var level = i * puzzleCityMap.puzzleStaticConfig.LevelsForReward;
					if (completedLevels >= level && !puzzleCityMap.cityData.ClaimedRewardOnLevels.Contains(level)) {
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Can fire on any visit; NotificationShown, saved on the next frame, limits it to one
		/// showing per city.
		/// </summary>
		public class PuzzleEventPurchaseNotification : MapFlowEvent<Map> {
			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(Map map) {
				var puzzleMap = map as PuzzleEventCity;
				var plusGroup = puzzleMap!.unlockCountdownGroup["BtnIncreasing/PlusGroup"];
				plusGroup.RunAnimation("Hide", "PlusShowHide");
				var dialog = new PuzzleOfferDialog(map.City, PuzzleOfferDialog.Type.Increasing, true);
				dialog.OnPurchase += _ => {
					map.RefreshMoneyAndResources();
				};
				dialog.Closed += () => {
					plusGroup.RunAnimation("Show", "PlusShowHide");
				};

				map.ChildDialog = dialog;
				The.Progress.PuzzleEventData.GetPuzzleEventProgress(map.City).NotificationShown = true;
				The.ApplicationData.SaveOnNextFrame();
				yield return dialog.WaitForDisappear();
			}

			public override bool ShouldShow(Map map) {
				if (!The.Config.IsPuzzlePurchaseEnabled(map.City) || !map.City.IsUnlockedByPromo()) {
					return false;
				}

				var eventData = The.Progress.PuzzleEventData.GetPuzzleEventProgress(map.City);
				var timeToEndPuzzle = CityTools.GetUnlockRemainingTime(map.City);
				
				// Shown only while the remaining seconds fall inside the configured notification
				// threshold range.
				return !eventData.NotificationShown && The.Config.PuzzlePurchaseNotificationThreshold.InRange(timeToEndPuzzle.TotalSeconds);
			}
		}
		
		private bool ShouldShowAllRewards() {
			return The.Config.PuzzleEventShowAllRewards;
		}
		
		private bool AreAllRewardsShouldBeClickable() {
			return The.Config.PuzzleEventAllowTapForAllRewards;
		}

		/// <summary>
		/// The strategy follows the UseNewPuzzleCollections flag: the collection strategy takes the
		/// city itself, the older one takes its id.
		/// </summary>
		protected override IPageSelectionStrategy GetPageSelectionStrategy() {
			return The.Config.UseNewPuzzleCollections 
				? new OpenPuzzleCollectionStrategy(city)
				: new OpenPuzzleStrategy(city.Id());
		}
		
		protected override void FireEventCityStart() {
			// A city unlocked by promotion reports a timed start; any other reports a paid start.
			var data = city.IsUnlockedByPromo() ? "timed_start" : "paid_start";
			DataTracking.FireEvent(
				"saga",
				"world",
				data,
				"start",
				0,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city),
				new DataTracking.UserStats(),
				new DataTracking.BalanceStats(city),
				new DataTracking.FlagStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.EventStats());
		}
	}
}
