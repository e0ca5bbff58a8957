/*
 * Drives the game screen's interface side: notch offsets, event icons, extra board animations tied
 * to wall hits, booster and power-up usage tracking, the long-board reveal and the opening
 * sequence. These steps run as coroutines on Root.Tasks; a yielded float waits that many seconds,
 * and null or 0 waits one frame. ShowInitialScreensTask locks the board, places a long board at
 * its last area and shows the goals dialog. It then pans back, unlocks, sets up bonuses and plays
 * the extra-move and bonus-tutorial steps. The asset loaders are static and shared between
 * screens.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BoardItems;
using Match.Testing;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// Each fixup field keeps the offset applied by the last call, so the next call first
		/// undoes it and then reapplies it. Position never drifts across repeated calls.
		/// </summary>
		protected override void AdjustInterfaceSize()
		{
			var UILeftTopGroupRotation = Root["UILeftTopGroupRotation"];
			var goalHelper = Root["GoalHelper"];

			var UIRightBottomGroupRotation = Root["UIRightBottomGroupRotation"];
			var inGameMenuGroupRotation = Root["InGameMenuGroupRotation"];
			var powerUpHelper = Root["PowerUpHelper"];

			AdjustHelperForNotch(UILeftTopGroupRotation, goalHelper, ref goalsHelperPosFixup, ref goalsHelperSizeFixup);
			AdjustHelperForNotch(inGameMenuGroupRotation, powerUpHelper, ref boosterHelperPosFixup, ref boosterHelperSizeFixup);

			UIRightBottomGroupRotation.Position += boosterPanelPosFixup;
			boosterPanelPosFixup = Vector2.Zero;

			if (Toolbox.IsIPhoneX() || Toolbox.IsIPhone14())
			{
				var pos = UIRightBottomGroupRotation.Position;

				if (Application.Instance.IsPortraitOrientation)
				{
					UIRightBottomGroupRotation.Position -= new Vector2(0, 40);
				}

				// The stored offset is (0,40) in portrait on the listed devices and zero in
				// landscape. The next call adds it back before recomputing.
				boosterPanelPosFixup = pos - UIRightBottomGroupRotation.Position;
			}
		}

		private GameScreenIcon GetGameScreenIcon<T>() where T : Event
		{
			return eventIconGroup.GetIconForEvent<T>();
		}

		private void UpdateEventIconScore<T>(int score) where T : Event
		{
			GameScreenIcon icon = GetGameScreenIcon<T>();

			if (icon == null)
				return;

			icon.Update(score);
		}

		private void OnWrappedCandyCollected(WrappedCandy candy, bool instantCollection)
		{
			// Advance(0) runs the first step at once. The tag lets these flight tasks be found by
			// itemFlyingToGoalTag.
			Root.Tasks.Add(FlyWrappedCandyTask(candy, instantCollection), itemFlyingToGoalTag).Advance(0);
		}

		private Node GetExtraAnimationController()
		{
			// Uses the "_Internal" child when it exists, otherwise extraAnimation itself. The
			// result is null when there is no extra animation.
			Node controller = extraAnimation?.TryFindNode("_Internal");
			return controller ?? extraAnimation;
		}

		private void GetExtraAnimationStages()
		{
			Node controller = GetExtraAnimationController();
			extraAnimationStages = 0;
			// Counts consecutive markers "1", "2", and so on, stopping at the first gap: markers
			// 1, 2, 3, 5 give 3 stages.
			while (controller.DefaultAnimation.Markers.TryFind((extraAnimationStages + 1).ToString()) != null)
				extraAnimationStages++;
		}

		private bool IsExtraAnimationWithNewWallsPlaying()
		{
			bool result = extraAnimation.DefaultAnimation.IsRunning;
			foreach (var wall in extraAnimationWalls)
				result |= wall.DefaultAnimation.IsRunning;
			return result;
		}

		/// <summary>
		/// Reads each wall's current blockedHitCount into a fresh array and compares it with
		/// wallsRemainingHits, which holds the counts already animated. A wall whose count changed
		/// starts its next stage marker once it and the main animation are idle. Example:
		/// wallStages 3 and 1 hit left play "2".
		/// </summary>
		private void TryAdvanceExtraAnimationWithNewWalls()
		{
			int[] goalWallsRemainingHits = new int[clearWallsGoal];

			for (int i = 0; i < Board.Width; i++)
			{
				for (int j = 0; j < Board.Height; j++)
				{
					Cell cell = Board.Cells[i, j];

					if (cell != null && cell.wallIndex >= 0)
						goalWallsRemainingHits[cell.wallIndex] = cell.blockedHitCount;
				}
			}

			bool endAnimationGoal = true;

			// The check uses the animated counts, not the fresh ones, so "final" waits until the
			// last wall's stage has been started. It then plays once, when every animation is
			// idle.
			for (int j = 0; j < wallsRemainingHits.Length; j++) 
				if (wallsRemainingHits[j] != 0) endAnimationGoal = false;

			if (endAnimationGoal)
			{
				if (!extraAnimationFinalPlayed)
				{
					bool canAdvance = !extraAnimation.DefaultAnimation.IsRunning;
					if (canAdvance)
					{
						foreach (var wall in extraAnimationWalls)
							if (wall.DefaultAnimation.IsRunning)
							{
								canAdvance = false;
								break;
							}
					}

					if (canAdvance)
					{
						extraAnimation.RunAnimation("final");
						extraAnimationFinalPlayed = true;
					}
				}
			}
			else
			{
				for (int j = 0; j < wallsRemainingHits.Length; j++)
				{
					Widget wall = extraAnimationWalls[j];
					if (wallsRemainingHits[j] != goalWallsRemainingHits[j]
						&& !extraAnimation.DefaultAnimation.IsRunning
						&& !wall.DefaultAnimation.IsRunning)
					{
						wallsRemainingHits[j] = goalWallsRemainingHits[j];
						extraAnimationWalls[j].RunAnimation((wallStages - wallsRemainingHits[j]).ToString());
					}
				}
			}
		}

		private void AdvanceExtraAnimation()
		{
			Node controller = GetExtraAnimationController();
			// The marker name is the sum of the two stage counters.
			controller.RunAnimation(((lastBoardExtraAnimationStage + currentExtraAnimationStage)).ToString());
		}

		private void HighlightExtraAnimation()
		{
			// The highlighted flag makes Show and Hide run only once each, even when called
			// repeatedly.
			if (extraAnimationHighlight != null && !extraAnimationHighlighted)
			{
				extraAnimationHighlight.RunAnimation("Show");
				extraAnimationHighlighted = true;
			}
		}

		private void UnhighlightExtraAnimation()
		{
			if (extraAnimationHighlighted)
			{
				extraAnimationHighlight.RunAnimation("Hide");
				extraAnimationHighlighted = false;
			}
		}

		private bool IsExtraAnimationPlaying()
		{
			Node controller = GetExtraAnimationController();
			return controller != null && controller.DefaultAnimation.IsRunning;
		}


		/// <summary>
		/// Counts each use in a per-booster dictionary. Wheel spends go to WheelBoosters and add
		/// their cost to SpentOnWheels. Tier is reported one-based, and a negative tier is reported
		/// as 0.
		/// </summary>
		private void DataTrackingBoosterUseEvent(BoosterType booster, SpendBoosterType spendType = SpendBoosterType.Standart, int spentOnWheel = 0)
		{
			var boosterStats = powerUpUsageStatistics.Boosters;
			if (spendType == SpendBoosterType.Wheel)
			{
				boosterStats = powerUpUsageStatistics.WheelBoosters;
				powerUpUsageStatistics.SpentOnWheels += spentOnWheel;
			}
			if (!boosterStats.TryGetValue(booster, out var boostersUsed))
			{
				boostersUsed = 0;
			}
			boosterStats[booster] = boostersUsed + 1;
			DataTracking.FireEventSpendPowerup(Boosters.GetDataTrackingName(booster), 1,
				spendType == SpendBoosterType.Ads ? "level_ads" : "level"
				, city, LevelTitle, (Tier >= 0) ? (Tier + 1) : 0, SurpriseReward, info.Hash, GetLevelGoalDetails(), GetCurrentLevelHelper());
		}

		private void DataTrackingPowerUpUseEvent(PowerUpType powerup, SpendBoosterType spendType = SpendBoosterType.Standart, int spentOnWheel = 0)
		{
			string GetLocationName()
			{
				switch (spendType)
				{
					case SpendBoosterType.Ads:
						return "level_ads";
					case SpendBoosterType.InLevelAds:
						return "in_level_ads";
				}
				return "level";
			}

			// A use is free when it matches freePowerUp. Free and wheel uses are counted, but no
			// spend event is sent for them.
			bool isFree = freePowerUp != null && freePowerUp == powerup;
			var powerups = (isFree) ? powerUpUsageStatistics.FreePowerUps : powerUpUsageStatistics.PaidPowerUps;
			if (spendType == SpendBoosterType.Wheel)
			{
				powerups = powerUpUsageStatistics.WheelPowerups;
				powerUpUsageStatistics.SpentOnWheels += spentOnWheel;
			}
			if (!powerups.TryGetValue(powerup, out int powerupsUsed))
			{
				powerupsUsed = 0;
			}
			powerups[powerup] = powerupsUsed + 1;
			if (!isFree && spendType != SpendBoosterType.Wheel)
			{
				DataTracking.FireEventSpendPowerup(PowerUps.GetDataTrackingName(powerup), 1, GetLocationName()
					, city, LevelTitle, (Tier >= 0) ? (Tier + 1) : 0, SurpriseReward, info.Hash, GetLevelGoalDetails(), GetCurrentLevelHelper());
			}
		}

		/// <summary>
		/// Locks the board and hides its overlays, then waits 1.6 seconds. It pans from the last
		/// long-board area back to the first as f runs from 1 to 0. Each frame, the position, cell
		/// cutout and position factor are set from f, so at f=0.5 the board is halfway between the
		/// two areas.
		/// </summary>
		private IEnumerator<object> ShowFullLongboardTask()
		{
			Board.IsLockedByGameScreenAnimation = true;
			if (deliverStoneGoal > 0) Board.ShowCornerstoneTargets();
			Board.HideTeleports();
			Board.StartTransition();
			Board.HideWater();
			yield return 1.6f;
			Board.LongboardPositionFactor = Board.LongboardActiveAreas.Count - 1;

			Vector2 lastAreaOffset = Board.LongboardOffset;
			Rectangle lastAreaCutout = Board.CalcLongboardAreaCutout(Board.LongboardActiveAreas.Count - 1);
			Rectangle firstAreaCutout = Board.CalcLongboardAreaCutout(0);

			Board.FirstScreenTransitionInProgress = true;
			foreach (float f in Task.SinMotion(2f, 1, 0))
			{
				if (state == State.Aborted)
				{
					yield break;
				}
				Board.Frame.Position = defaultBoardPosition + lastAreaOffset * f;
				Board.CellCutout = RectangleLerp(f, firstAreaCutout, lastAreaCutout);
				Board.LongboardPositionFactor = (Board.LongboardActiveAreas.Count - 1) * f;
				yield return 0;
			}

			// After the pan, the position factor points at the first area and the board is
			// unlocked.
			Board.LongboardPositionFactor = 0;
			Board.FirstScreenTransitionInProgress = false;
			Board.IsLockedByGameScreenAnimation = false;
			if (deliverStoneGoal > 0) Board.ShowCornerstoneTargets();
			Board.ShowTeleports();
			Board.ShowOrUpdateConveyorPortalsPositions();
			Board.ShowWater();
		}

		/// <summary>
		/// Interpolates each edge on its own between the two rectangles.
		/// </summary>
		static Rectangle RectangleLerp(float amount, Rectangle value1, Rectangle value2)
		{
			float left = Mathf.Lerp(amount, value1.Left, value2.Left);
			float top = Mathf.Lerp(amount, value1.Top, value2.Top);
			float right = Mathf.Lerp(amount, value1.Right, value2.Right);
			float bottom = Mathf.Lerp(amount, value1.Bottom, value2.Bottom);
			return new Rectangle(left, top, right, bottom);
		}

		/// <summary>
		/// Initialization flags stay set until the bonus and extra-move steps finish, before the
		/// bonus-level tutorial runs.
		/// </summary>
		protected virtual IEnumerator<object> ShowInitialScreensTask(bool showGoals)
		{
			showingInitialization = true;
			Board.ShowingInitialization = true;
			LevelGoals dialog = null;
			if (showGoals)
			{
				Board.Locked = true;
				Board.SuppressMatchTips = true;
				state = State.Greetings;
				yield return null;
				// Waits until this screen is the top dialog and Initialized.
				while (!IsTopDialog() || !Initialized)
					yield return null;
				if (Board.IsLongboard)
				{
					Board.CurrentLongboardAreaIndex = Board.LongboardActiveAreas.Count - 1;
					Board.LongboardPositionFactor = Board.LongboardActiveAreas.Count - 1;
					Board.Frame.Position = defaultBoardPosition + Board.LongboardOffset;
					Board.CellCutoutEnabled = true;
					Board.CellCutout = Board.CalcLongboardAreaCutout(Board.LongboardActiveAreas.Count - 1);
				}
				// Bot runs skip the goals dialog.
				if (!Bot.Running)
				{
					if (levelGoalsLoader == null)
					{
						levelGoalsLoader = new DialogAssetLoader("Shell/LevelGoals.Sam");
						levelGoalsLoader.LoadAsync();
					}
					LevelGoals asyncDialog = new LevelGoals(levelGoalsLoader, city, info, goalsPanelFiller, soIndex, EoCTournamentLevel, EoCTournamentLevel ? "ShowEoC" : "Show");
					// The field is cleared, so a preloaded goals loader serves only one dialog. A
					// later screen creates a new one.
					levelGoalsLoader = null;
					asyncDialog.StartLoading();
					yield return asyncDialog.WaitTillLoaded();
					dialog = asyncDialog;

					Match.AnimationAcceleration.WidgetAccelerator accelerator = null;
					if (EoCTournamentLevel)
					{
						if (TutorialType.EoCTournamentTutorialLevel.IsShown())
						{
							accelerator = new AnimationAcceleration.WidgetTapAccelerator(GetEoCTournamentStars(), The.Config.EoCLevelGoalsAcceleration);
						}
						// The star count falls with each attempt but never drops below one:
						// attempt 0 gives 3, attempt 1 gives 2, attempt 5 gives 1.
						int stars = System.Math.Max(3 - The.EventManager.EoCTournament.Progress.TournamentData.EoCCurrentAttempt, 1);
						dialog.GetEoCTournamentFlyingStarsAnimation().RunAnimation(stars.ToString(), "StarsCount");
						GetEoCTournamentStars().RunAnimation(stars.ToString(), "StarsCount");
						(Root["UILeftTopGroupRotation/BonusGroup/EoCTournament"]).Visible = false;
					}
					yield return dialog.WaitTillClosed();

					if (EoCTournamentLevel)
					{
						var markers = dialog.Root.DefaultAnimation;
						Marker marker = markers.FindAnimationEndMarker(markers.RunningMarkerId);
						// The board's stars appear when the dialog's running animation reaches its
						// end marker. The hook is removed after the dialog disappears.
						marker.CustomAction = () => GetEoCTournamentStars().Visible = true;
						yield return dialog.WaitForDisappear();
						marker.CustomAction = null;

						yield return FlyEoCTournamentStarsFromLevelGoalsTask();
						accelerator?.Dispose();
					}
				}
				if (Board.IsLongboard)
				{
					yield return ShowFullLongboardTask();
				}
				Board.Locked = false;
				yield return ShowAnimationsForLevelType();
			}
			// The extra-move animation is delayed only when goals were not shown and no pre-level
			// or backpack bonuses will spawn.
			var delayExtraMoves = !showGoals;
			if (!info.IsTutorialLevel)
			{
				CollectBonuses();
				if (tutorialLevelPresented)
					yield return 0.5f;
				delayExtraMoves = delayExtraMoves && !spawnablePreLevelBonuses.Any() && !spawnableBackpackBonuses.Any();
				if (!spawnableBackpackBonuses.IsNullOrEmpty() || !spawnablePreLevelBonuses.IsNullOrEmpty() || SurpriseReward)
				{
					if (!showGoals)
						yield return 0.5f;
					bool anyItemFalling = Board.EnumerateCells().Any(cell => cell.state == CellState.Falling);
					// If the board is still settling from matches, an initial drop or falling
					// items, bonuses wait until the first turn ends.
					if (Board.IsHaveMatchesAfterFilling || Board.IsNotInitialDropItemsHappend || anyItemFalling)
					{
						yield return Task.WaitWhile(() => !Board.IsFirstTurnEnded);
					}
					yield return TrySetupBonuses();
					yield return SetupSurpriseReward();
				}
				else
				{
					Board.StartTransition();
				}
			}
			if (dialog != null)
			{
				yield return dialog.WaitForDisappear();
			}
			yield return ShowApplyAnimationForWatchedRewardedExtraMovesVideo(delayExtraMoves);
			showingInitialization = false;
			Board.ShowingInitialization = false;
			yield return ShowBonusLevelTutorial();
		}

		public static void DisposePreloadedAssets()
		{
			DisposeLoader(ref rootLoader);
			DisposeLoader(ref boardLoader);
			DisposeLoader(ref levelGoalsLoader);
		}

		/// <summary>
		/// A loaded loader is disposed at once. An unfinished one is disposed by a world task after
		/// its load completes. The field is nulled either way, so PreloadAssets can create a new
		/// loader.
		/// </summary>
		protected static void DisposeLoader<T>(ref T loader) where T : AssetLoader, System.IDisposable
		{
			if (loader == null)
				return;
			if (loader.IsLoaded)
			{
				loader.Dispose();
			}
			else
			{
				The.World.Tasks.Add(DisposeLoader<T>(loader));
			}
			loader = null;
		}

		/// <summary>Disposes the loader once its load has finished.</summary>
		private static IEnumerator<object> DisposeLoader<T>(T loader) where T : AssetLoader, System.IDisposable
		{
			yield return loader.WaitLoadedTask();
			loader.Dispose();
		}
		/// <summary>
		/// Only missing loaders are created, but LoadAsync is called on all three every time.
		/// </summary>
		public static void PreloadAssets()
		{
			if (rootLoader == null)
				rootLoader = new DialogAssetLoader(Path);
			if (boardLoader == null)
				boardLoader = new NodeAssetLoader<Frame>("Shell/Board");
			if (levelGoalsLoader == null)
				levelGoalsLoader = new DialogAssetLoader("Shell/LevelGoals.Sam");
			rootLoader.LoadAsync();
			boardLoader.LoadAsync();
			levelGoalsLoader.LoadAsync();
		}

		private void ShowInitialScreens(bool showGoals)
		{
			// Advance(0) runs the opening sequence up to its first yield immediately.
			Root.Tasks.Add(ShowInitialScreensTask(showGoals)).Advance(0);
		}
	}
}
