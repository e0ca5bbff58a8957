/*
 * Part of the game screen that tunes a level before and during play, and moves between boards.
 * Weight and factor tables come from config and pass through optional-level, tier and city
 * overrides, which replace the table or shift it by an offset. The current difficulty then picks
 * one entry, which sets item spawn odds and the trash period. The transition coroutine fades the
 * solved board out, rebuilds the controls and fades the new board in, guarded by
 * LevelTransitionInProcess and board.Locked. The remaining helpers test cells for initial bonus
 * placement and keep HUD widgets in place on iPhone X.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	public partial class GameScreen : Dialog
	{
		#region Board and Game Adjustments

		// I.E. Adjust the Item Spawn Odds On The Board Based On City and Level
		private string AdjustDifficulty(string allowedItems, bool unlockedByVouchers, bool haveBlockerBombs, out int mainMarblesWeight, out int otherMarblesWeight)
		{
			// Set Default Board Item Odds
			mainMarblesWeight = otherMarblesWeight = -1;
			// With fewer than four items there is no split into a three-item main group and a
			// remainder, so the string is returned unchanged and both weights stay -1.
			if (allowedItems.Length < 4) return allowedItems;
			int[] mainMarblesWeights = The.Config.DefaultBoardItemRatio.MainItemWeights;
			int[] otherMarblesWeights = The.Config.DefaultBoardItemRatio.OtherItemWeights;
			// Unlike AdjustTrashPeriod, this optional-level switch is ignored while bot batches
			// run or when the bot resets attempts only after a win.
			bool optionalLevel = info.isOptional && !Testing.Bot.BatchRunning && Testing.Bot.botRunOptions.AttemptsResetMode != Testing.Bot.AttemptsResetMode.AfterWin;
			if (optionalLevel && The.Config.DefaultHelperForOptionalLevelsEnabled != 0)
			{
				mainMarblesWeights = The.Config.DefaultOptionalLevelItemRatio.MainItemWeights;
				otherMarblesWeights = The.Config.DefaultOptionalLevelItemRatio.OtherItemWeights;
			}
			// Adjust Item Odds By Tier
			if (Tier == 0) MergeItemRatio(The.Config.DifficultyScale.Tier1MainWeights, The.Config.DifficultyScale.Tier1OtherWeights, ref mainMarblesWeights, ref otherMarblesWeights);
			else if (Tier == 1) MergeItemRatio(The.Config.DifficultyScale.Tier2MainWeights, The.Config.DifficultyScale.Tier2OtherWeights, ref mainMarblesWeights, ref otherMarblesWeights);
			else if (Tier >= 2) MergeItemRatio(The.Config.DifficultyScale.Tier3MainWeights, The.Config.DifficultyScale.Tier3OtherWeights, ref mainMarblesWeights, ref otherMarblesWeights);
			// Adjust Item Odds By City
			BoardItemRatio itemRatio;
			// The city entry is merged after the tier table, so a city offset shifts whatever
			// table the tier step left.
			if (!unlockedByVouchers && The.Config.BoardItemRatio.TryGetValue(city, out itemRatio))
			{
				MergeItemRatio(itemRatio, ref mainMarblesWeights, ref otherMarblesWeights);
			}
			// Difficulty past the end of the table reads its last entry; the other-weights array
			// is read at the same index, so it must be at least as long.
			int clampedDifficulty = Math.Min(mainMarblesWeights.Length - 1, difficulty);
			mainMarblesWeight = mainMarblesWeights[clampedDifficulty];
			otherMarblesWeight = otherMarblesWeights[clampedDifficulty];
			string haveBlockerBombsMarbles;
			string willNeverBeBlocked;
			// Without blocker bombs, the first three characters form the main group and the rest
			// form the other group.
			if (haveBlockerBombs) AdjustDifficultyForColorBlockers(allowedItems, out haveBlockerBombsMarbles, out willNeverBeBlocked);
			else
			{
				haveBlockerBombsMarbles = allowedItems.Substring(0, 3);
				willNeverBeBlocked = allowedItems.Substring(3, allowedItems.Length - 3);
			}
			// The result is a pool whose letter counts set the odds. For example "ABCDE" with
			// weights 2 and 1 gives "ABCABCDE": A, B and C each appear twice, D and E once.
			allowedItems = "";
			for (int i = 0; i < mainMarblesWeight; i++)
				allowedItems += haveBlockerBombsMarbles;
			for (int i = 0; i < otherMarblesWeight; i++)
				allowedItems += willNeverBeBlocked;
			return allowedItems;
		}

		/// <summary>
		/// Explicit MainItemWeights replace both tables outright; otherwise Offset shifts which
		/// entry a given difficulty reads.
		/// </summary>
		private void MergeItemRatio(BoardItemRatio ratio, ref int[] mainMarbleWeights, ref int[] otherMarbleWeights)
		{
			if (ratio == null) return;
			if (ratio.MainItemWeights != null)
			{
				mainMarbleWeights = ratio.MainItemWeights;
				otherMarbleWeights = ratio.OtherItemWeights;
				return;
			}
			if (ratio.Offset >= 0)
			{
				// Prepending Offset ones moves each entry later. For example [3,4,5] with offset 2
				// becomes [1,1,3,4,5], so difficulty 2 reads 3 instead of 5.
				mainMarbleWeights = Enumerable.Repeat(1, ratio.Offset).Concat(mainMarbleWeights).ToArray();
				otherMarbleWeights = Enumerable.Repeat(1, ratio.Offset).Concat(otherMarbleWeights).ToArray();
			}
			else
			{
				// Skipping is capped at Length-1 so one entry always remains. For example offset
				// -5 on [3,4,5] skips 2 and leaves [5].
				int skip = Math.Min(-ratio.Offset, mainMarbleWeights.Length - 1);
				mainMarbleWeights = mainMarbleWeights.Skip(skip).ToArray();
				otherMarbleWeights = otherMarbleWeights.Skip(skip).ToArray();
			}
		}

		private void MergeItemRatio(int[] main, int[] other, ref int[] mainMarbleWeights, ref int[] otherMarbleWeights)
		{
			// The tier tables take effect only when both arrays are configured; otherwise the
			// current tables stay.
			if (main == null || other == null) return;
			mainMarbleWeights = main;
			otherMarbleWeights = other;
		}

		// Task: Switch To the Next Level on This City
		private void TryLevelTransition(string tutorials1, string tutorials2)
		{
			if (forceCheatWin)
			{
				foreach (KeyValuePair<GoalType, Widget> goal in Goals)
				{
				}
				forceCheatWin = false;
			}
			// Re-entry guard: a transition already running, or an extra animation, makes this call
			// a no-op, and the caller must try again later.
			if (LevelTransitionInProcess || IsExtraAnimationPlaying()) return;
			LevelTransitionInProcess = true;
			// The board stays locked until LevelTransitionTask finishes the fade-in.
			board.Locked = true;
			Root.Tasks.Add(LevelTransitionTask(tutorials1, tutorials2));
		}

		// Task: Supporting Try-Level-Transition, Including Level Transition Logic
		private IEnumerator<object> LevelTransitionTask(string tutorials1, string tutorials2)
		{
			Widget task;
			if (intro)
			{
				task = ShowIntroRewardMessage(curInfoIndex);
				// A null widget means there is no reward message to wait for.
				if (null != task) yield return task;
			}
			else yield return 0.5f;
			// Set Cell.lockedFromFallingTimer on Each Cell on the Board
			for (int i = 0; i < board.Width; i++)
			{
				for (int j = 0; j < board.Height; j++)
				{
					Cell cell = board.GetCell(i, j);
					// A long falling lock on every cell keeps items from dropping while the board
					// fades out.
					if (cell != null) cell.lockedFromFallingTimer = 10f;
				}
			}
			// Fade Out the Completed Board
			yield return ChangeBoardOpacityTask(0f, 0.5f);
			// The old board is removed only after it is fully transparent.
			board.Detach();
			if (city == City.OutbackChallenge)
			{
				Widget keyContainer = Root["OutbackChallengeKeys"];
				int prevKeyIndex = curInfoIndex - 1;
				Widget previousKeyWidget = keyContainer[string.Format("Key{0}", prevKeyIndex)];
				Widget currentKeyWidget = keyContainer[string.Format("Key{0}", curInfoIndex)];
				previousKeyWidget["CurrentGroup"].RunAnimation("Hide");
				currentKeyWidget["CurrentGroup"].RunAnimation("Show");
				// The key is claimed only when the finished level matches the next unclaimed key
				// index. The index then advances and a two-second pause lets the claim message
				// play.
				if (prevKeyIndex == OutbackChallengeKeys)
				{
					previousKeyWidget.RunAnimation("Claim");
					currentKeyWidget.RunAnimation("MakeNext");
					OutbackChallengeKeys = curInfoIndex;
					Root["Messages"]["OutbackChallengeKey"].RunAnimation("Start");
					yield return 2f;
				}
			}
			// The container depends on NewSO(), and it is emptied before SetupControls builds the
			// next board into it.
			if (NewSO()) boardContainer = Root["BoardContainerNEWSO"] as Frame;
			else boardContainer = Root["BoardContainer"] as Frame;
			boardContainer.Nodes.Clear();
			SetupControls(false, null, board);
			// Waiting one frame lets the new board settle before it is locked again and faded in.
			yield return null;
			board.Locked = true;
			// Fade In the New Level Game Board
			yield return ChangeBoardOpacityTask(1f, 0.5f);
			// The flag is cleared only after the fade-in, so TryLevelTransition cannot start a
			// second transition on top of this one.
			LevelTransitionInProcess = false;
			inGameTutorial.ShowIfRequired(tutorials1, tutorials2);
			board.Locked = false;
			// Listeners hear of the switch only after the board is visible and unlocked.
			if (BoardSwitched != null) BoardSwitched();
		}

		// Adjust Trash Period By a Factor Depending On The Tier, City and Difficulty
		private int AdjustTrashPeriod(int trashPeriod, bool unlockedByVouchers, out float factor)
		{
			// Set Default Trash Factor
			float[] trashFactors = The.Config.DefaultBoardTrashPeriodRatio.Factors;
			if (info.isOptional && The.Config.DefaultHelperForOptionalLevelsEnabled != 0) trashFactors = The.Config.DefaultOptionalLevelTrashPeriodRatio.Factors;
			// Adjust Factors By Tier
			if (Tier == 0) MergeTrashPeriodRatio(The.Config.BoardTrashPeriodRatioTier1, ref trashFactors);
			else if (Tier == 1) MergeTrashPeriodRatio(The.Config.BoardTrashPeriodRatioTier2, ref trashFactors);
			else if (Tier >= 2) MergeTrashPeriodRatio(The.Config.BoardTrashPeriodRatioTier3, ref trashFactors);
			// Adjust Factors By City
			BoardTrashPeriodRatio trashPeriodRatio;
			if (!unlockedByVouchers && The.Config.BoardTrashPeriodRatio.TryGetValue(city, out trashPeriodRatio))
			{
				MergeTrashPeriodRatio(trashPeriodRatio, ref trashFactors);
			}
			// The factor uses the same clamping as item weights. The cast truncates: period 10
			// with factor 0.75 gives 7.
			factor = trashFactors[Math.Min(trashFactors.Length - 1, difficulty)];
			return (int)(factor * trashPeriod);
		}

		/// <summary>
		/// Works like the item-ratio merge: explicit Factors replace the table, a positive Offset
		/// pads the front with 1f, and a negative one skips at most Length-1 entries.
		/// </summary>
		private void MergeTrashPeriodRatio(BoardTrashPeriodRatio ratio, ref float[] factors)
		{
			if (ratio == null) return;
			if (ratio.Factors != null)
			{
				factors = ratio.Factors;
				return;
			}
			if (ratio.Offset >= 0) factors = Enumerable.Repeat(1f, ratio.Offset).Concat(factors).ToArray();
			else
			{
				int skip = Math.Min(-ratio.Offset, factors.Length - 1);
				factors = factors.Skip(skip).ToArray();
			}
		}

		#endregion
		#region Bomb Placement Logic

		/// <summary>
		/// Off-board positions count as having no bonus, which lets HasBonusNear probe edge
		/// neighbours without bounds checks.
		/// </summary>
		private bool HasBonusHere(Lime.IntVector2 pos)
		{
			if (!board.IsValidCell(pos)) return false;
			Cell cell = board.GetCell(pos);
			return cell.Item != null && (cell.Item.bonus != 0 || cell.Item.kind == -2 || cell.Item.kind == -4);
		}

		private bool CanSwapWith(int x, int y)
		{
			// Empty cells, off-board positions and items of kind -1 are not swap partners.
			return board.IsValidCell(x, y) && board.GetCell(x, y).Item != null && board.GetCell(x, y).Item.kind != -1;
		}

		// Check If Given Position Is Both Horizontally and Vertically Isolated
		private bool IsIsolatedCell(int x, int y)
		{
			return !CanSwapWith(x + 1, y) && !CanSwapWith(x - 1, y) && !CanSwapWith(x, y + 1) && !CanSwapWith(x, y - 1);
		}

		// Check If Given Position Has an Adjacent Bonus
		private bool HasBonusNear(Lime.IntVector2 pos)
		{
			return HasBonusHere(pos + new Lime.IntVector2(1, 0))
				|| HasBonusHere(pos + new Lime.IntVector2(-1, 0))
				|| HasBonusHere(pos + new Lime.IntVector2(0, 1))
				|| HasBonusHere(pos + new Lime.IntVector2(0, -1));
		}

		/// <summary>
		/// GetCell is called without a validity check, so pos must lie on the board. Strict
		/// placement also rejects isolated cells and cells next to an existing bonus.
		/// </summary>
		private bool CanPlaceInitialBonusHereStrict_NotMarbleBased(Lime.IntVector2 pos)
		{
			if (IsIsolatedCell(pos.X, pos.Y)) return false;
			Cell cell = board.GetCell(pos);
			Item item = cell.Item;
			return item != null
				&& item.kind >= 0
				&& item.bonus == 0
				&& cell.blocked == 0
				&& cell.blockedByTornado == 0
				&& !HasBonusNear(pos)
				&& !cell.isLockedByLongboard;
		}

		/// <summary>
		/// Applies the same conditions as the NotMarbleBased variant, only in a different order.
		/// </summary>
		private bool CanPlaceInitialBonusHereStrict_MarbleBased(Lime.IntVector2 pos)
		{
			if (IsIsolatedCell(pos.X, pos.Y)) return false;
			Cell cell = board.GetCell(pos);
			Item item = cell.Item;
			return item != null
				&& item.kind >= 0
				&& item.bonus == 0
				&& cell.blocked == 0
				&& !HasBonusNear(pos)
				&& cell.blockedByTornado == 0
				&& !cell.isLockedByLongboard;
		}

		/// <summary>
		/// Loose placement drops the isolation and neighbouring-bonus checks of the strict
		/// variants, keeping the item and blocking checks.
		/// </summary>
		private bool CanPlaceInitialBonusHereLoose_NotMarbleBased(Lime.IntVector2 pos)
		{
			Cell cell = board.GetCell(pos);
			Item item = cell.Item;
			return item != null
				&& item.kind >= 0
				&& item.bonus == 0
				&& cell.blockedByTornado == 0
				&& cell.blocked == 0
				&& !cell.isLockedByLongboard;
		}

		/// <summary>
		/// Applies the same conditions as the Loose NotMarbleBased variant.
		/// </summary>
		private bool CanPlaceInitialBonusHereLoose_MarbleBased(Lime.IntVector2 pos)
		{
			Cell cell = board.GetCell(pos);
			Item item = cell.Item;
			return item != null
				&& item.kind >= 0
				&& item.bonus == 0
				&& cell.blocked == 0
				&& cell.blockedByTornado == 0
				&& !cell.isLockedByLongboard;
		}

		#endregion
		#region UI Adjustments & Animations

		// Adjusts the position of UI elements on iPhoneX
		protected override void AdjustInterfaceSize()
		{
			Widget UIRightBottomGroupRotation = null;
			Widget UILeftTopGroupRotation = null;
			Widget InGameMenuGroupRotation = null;
			Widget GoalHelper = null;
			Widget PowerUpHelper = null;
			// In the intro only the top-left group is looked up. A failed lookup leaves the layout
			// untouched.
			try
			{
				UIRightBottomGroupRotation = intro ? null : Root["UIRightBottomGroupRotation"];
				UILeftTopGroupRotation = Root["UILeftTopGroupRotation"];
				InGameMenuGroupRotation = intro ? null : Root["InGameMenuGroupRotation"];
				GoalHelper = intro ? null : Root["GoalHelper"];
				PowerUpHelper = intro ? null : Root["PowerUpHelper"];
			}
			catch { return; }
			bool isPortrait = Application.Instance.IsPortraitOrientation;
			if (Toolbox.IsIPhoneX())
			{
				// Portrait positions are captured once; a capture made in landscape goes through
				// Rev first, so later calls start from the same baseline.
				if (defaultPortraitBoostersPanelPos == null && UIRightBottomGroupRotation != null)
					defaultPortraitBoostersPanelPos = isPortrait ? UIRightBottomGroupRotation.Position : Rev(UIRightBottomGroupRotation.Position);
				if (defaultPortraitGoalsPanelPos == null && UILeftTopGroupRotation != null)
					defaultPortraitGoalsPanelPos = isPortrait ? UILeftTopGroupRotation.Position : Rev(UILeftTopGroupRotation.Position);
				if (defaultPortraitMenuButtonPos == null && InGameMenuGroupRotation != null)
					defaultPortraitMenuButtonPos = isPortrait ? InGameMenuGroupRotation.Position : Rev(InGameMenuGroupRotation.Position);
				// In portrait, offsets are added to the stored positions: boosters move 40 up and
				// the menu and goals move 60 down. In landscape, the stored positions pass back
				// through Rev and shift 60 along X.
				if (Application.Instance.IsPortraitOrientation)
				{
					if (!intro)
					{
						UIRightBottomGroupRotation.Position = defaultPortraitBoostersPanelPos.Value - new Vector2(0, 40);
						InGameMenuGroupRotation.Position = defaultPortraitMenuButtonPos.Value + new Vector2(0, 60);
					}
					UILeftTopGroupRotation.Position = defaultPortraitGoalsPanelPos.Value + new Vector2(0, 60);
				}
				else
				{
					if (!intro)
					{
						UIRightBottomGroupRotation.Position = Rev(defaultPortraitBoostersPanelPos);
						InGameMenuGroupRotation.Position = Rev(defaultPortraitMenuButtonPos) + new Vector2(60, 0);
					}
					UILeftTopGroupRotation.Position = Rev(defaultPortraitGoalsPanelPos) + new Vector2(60, 0);
				}
			}
			if (!intro)
			{
				// The accent's global position is recorded before AdjustForIPhoneX moves the
				// helper. The shift is then undone on the accent's local position, so it stays put
				// on screen, and it is sized to the whole world.
				Widget Accent = GoalHelper["Accent"];
				Vector2 accentPos = Accent.GlobalPosition;
				AdjustForIPhoneX(GoalHelper, ref defaultPortraitGoalsHelperSize, ref defaultPortraitGoalsPanelPos, false);
				Vector2 accentDiff = Accent.GlobalPosition - accentPos;
				Accent.Position = Accent.Position - accentDiff;
				Accent.Size = The.World.Size;
			}
			if (!intro)
			{
				Widget Accent = PowerUpHelper["Accent"];
				Vector2 accentPos = Accent.GlobalPosition;
				// The PowerUp helper receives defaultPortraitGoalsPanelPos as its position
				// reference as well.
				AdjustForIPhoneX(PowerUpHelper, ref defaultPortraitBoosterHelperSize, ref defaultPortraitGoalsPanelPos, false);
				Vector2 accentDiff = Accent.GlobalPosition - accentPos;
				Accent.Position = Accent.Position - accentDiff;
				Accent.Size = The.World.Size;
			}
		}

		#endregion
	}
}
