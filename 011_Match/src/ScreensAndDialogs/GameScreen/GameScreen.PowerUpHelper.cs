/*
 * Drives the game screen's power-up helper overlay and the spending and buying of power-ups.
 * ShowPowerUpHelper hides any goal helper, raises the booster group's layer and fills the overlay
 * through SetPowerUpHelper and HighlightItemsForPowerUp. HighlightItemsForPowerUp asks
 * GetCellsForPowerUp which cells to mark, and clones a mask, an optional glow and an optional
 * direction arrow onto each one. It fills powerUpHelperCells and the widget lists index by index,
 * and the per-frame task PowerUpHelperReHighlightMasks relies on that pairing to keep each widget
 * over its board cell. HidePowerUpHelper undoes this. On the spending side, ActivatePowerUp either
 * opens a purchase flow or uses the power-up, and TogglePowerUp installs TakeOnePowerUp as the
 * board's callback that charges one use.
 */
namespace Match.ScreensAndDialogs.GameScreen;

using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Yuzu.Json;

public abstract partial class GameScreen : AsyncDialog
{
	/// <summary>
	/// Lazily yields every valid board cell that counts toward the given goal type, scanning column
	/// by column (x outer, y inner). Most branches skip cells under a lock. Goal types that match
	/// no branch yield nothing.
	/// </summary>
	private IEnumerable<IntVector2> GetCellsForGoal(GoalType goalType)
	{
		for (var x = 0; x < Board.Width; x++) {
			for (var y = 0; y < Board.Height; y++) {
				var pos = new IntVector2(x, y);

				if (goalType == GoalType.Ice) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.IsIce && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Cornerstone) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.kind == ItemKind.Cornerstone && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Walls) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						// A wall still counts while it has hits left beyond its minimum: an
						// unremovable blocker needs blockedHitCount of at least 2, so with a count
						// of 1 it is skipped, while a removable one counts from 1.
						if (cell != null && cell.blockedVisual != null && !cell.BlockedByLock
							&& cell.blockedHitCount > (cell.unremovableBlocker ? 1 : 0)) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Tech || goalType == GoalType.Sci || goalType == GoalType.Art) {
					// This branch is tested before IsMarbleGoal below, so these three goal types
					// are always resolved here and never reach that branch.
					if (Board.IsValidCell(pos)) {
						ItemKind kind;
						if (goalType == GoalType.Tech) {
							kind = ItemKind.Marble1;
						}
						else if (goalType == GoalType.Art) {
							kind = ItemKind.Marble2;
						}
						else {
							kind = ItemKind.Marble3;
						}

						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.kind == kind && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.MatchAround) {
					if (Board.IsValidCell(pos) && Board.GetCell(pos).IsMatchAround) {
						yield return pos;
					}
				}
				else if (goalType == GoalType.Desert) {
					if (Board.IsValidCell(pos) && Board.GetCell(pos).blocked == -2) {
						yield return pos;
					}
				}
				else if (goalType == GoalType.BlockerBomb) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.kind == ItemKind.BlockerBomb && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Lightning) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.kind == ItemKind.FlashBomb && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType.IsMarbleGoal()) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.kind == goalType.GetMarbleGoalKind() && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.HiddenObject) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						// HiddenObject and Tile use the same armour test, so both goals mark the
						// same cells.
						if (cell.armour != 0 && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.LineBomb) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && (cell.Item.bonus == BonusType.HorizontalBomb || cell.Item.bonus == BonusType.VerticalBomb) && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.AreaBomb) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.bonus == BonusType.AreaBomb && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Trash) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item != null && cell.Item.IsTrash && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Tile) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.armour != 0 && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Walker) {
					if (Board.IsValidCell(pos) && (Board.GetCell(pos).blocked == 10 || Board.IsPathTarget(pos))){
						yield return pos;
					}
				}
				else if (goalType == GoalType.BakingMold) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.IsBakingMold && !cell.IsBakingMoldFull) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Carpet) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.HasCarpet && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Generator) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.IsGenerator && !cell.BlockedByLock) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Obstacle) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.blocked == 1 || cell.blocked == 2 || cell.blocked == 3) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.WrappedCandy) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.Item?.kind == ItemKind.WrappedCandy) {
							yield return pos;
						}
					}
				}
				else if (goalType == GoalType.Sticker) {
					if (Board.IsValidCell(pos)) {
						var cell = Board.GetCell(pos);
						if (cell.blocked == 4 || cell.blocked == 5 || cell.blocked == 6) {
							yield return pos;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless the helper is shown, so calling it twice is harmless. It marks the
	/// helper hidden at once, even when the hide animation is still running.
	/// </summary>
	private void HidePowerUpHelper(bool switchLayerImmediately = false, bool disablePowerUp = false)
	{
		if (!powerUpHelperShown) {
			return;
		}
		if (disablePowerUp && Board.PowerUpMode != null) {
			Board.DisablePowerUpMode(Board.PowerUpMode.Value);
		}
		// The immediate path resets both layers now. It also captures the current re-highlight
		// task, so a task started later by a new show is not the one disposed when this Hide
		// animation stops.
		if (switchLayerImmediately) {
            var boosters = Root["UIRightBottomGroupRotation"];
            var helper = Root["PowerUpHelper"];
            boardContainer.Layer = 0;
            boosters.Layer = 0;
            Root["PowerUpHelper"].RunAnimation("Hide");
            var hiddenTask = powerUpHelperReHighlightMasksTask;
            Action onHidden = null;
            // The handler removes itself first, so it runs only for the first animation stop after
            // this hide.
            onHidden = () =>
            {
                helper.AnimationStopped -= onHidden;
                hiddenTask?.Dispose();
            };
            helper.AnimationStopped += onHidden;
        } else {
            Root.Tasks.Add(HidePowerUpHelperTask());
        }

		foreach (var cell in directionCellHighlights) {
			cell.UnlinkAndDispose();
		}
		powerUpHelperShown = false;
	}

	/// <summary>
	/// The deferred path resets the booster layer and disposes the re-highlight task only after
	/// yielding the helper widget, whose Hide animation it has just started. It reads the task
	/// field at that later point rather than when the hide began.
	/// </summary>
	private IEnumerator<object> HidePowerUpHelperTask()
	{
		var boosters = UIRightBottomGroupRotation;
		var helper = Root["PowerUpHelper"];
		helper.RunAnimation("Hide");
		yield return helper;
		boosters.Layer = 0;
		powerUpHelperReHighlightMasksTask?.Dispose();
	}

	/// <summary>
	/// Builds the helper's text and hint animations from the power-up name. For example, FrozenTime
	/// runs "FrozenTimeTutorial" on both description widgets but plain "FrozenTime" on the title
	/// and hints. Every other power-up uses its bare name everywhere.
	/// </summary>
	private void SetPowerUpHelper(Widget helper, PowerUpType powerUp)
	{
		var tutorSuffix = powerUp == PowerUpType.FrozenTime ? "Tutorial" : string.Empty;
		helper["Info"]["RewardDescriptionPortrait"].RunAnimation(powerUp.ToString() + tutorSuffix);
		helper["Info"]["RewardDescriptionLandscape"].RunAnimation(powerUp.ToString() + tutorSuffix);
		helper["Title"]["Name"].RunAnimation(powerUp.ToString());
		helper["Ani"]["BoostersHints"].RunAnimation(powerUp.ToString());
		HighlightItemsForPowerUp(powerUp);
	}

	private void ShowPowerUpHelper(PowerUpType powerUp)
	{
		// Only one helper is shown at a time, so an open goal helper is closed first.
		if (goalHelperShown) {
			HideGoalHelper(true);
		}
        var boosters = UIRightBottomGroupRotation;
		var helper = Root["PowerUpHelper"];
        boosters.Layer = pupHelperBoardLayer;
        helper.Layer = 0;
		SetPowerUpHelper(helper, powerUp);
        helper.RunAnimation("Show");
		powerUpHelperShown = true;
	}

	/// <summary>
	/// Disposes all previous overlay widgets and clears all four lists before rebuilding. This
	/// keeps powerUpHelperCells, the masks, the glows and the arrows aligned by index, which the
	/// re-highlight loop depends on.
	/// </summary>
	private void HighlightItemsForPowerUp(PowerUpType powerUp)
	{
		foreach(var cell in powerUpHelperCellMasks) {
			cell.UnlinkAndDispose();
		}
		foreach(var cell in powerUpHelperCellHighlights) {
			cell.UnlinkAndDispose();
		}
		foreach(var cell in directionCellHighlights) {
			cell.UnlinkAndDispose();
		}
		powerUpHelperCells.Clear();
		powerUpHelperCellMasks.Clear();
		powerUpHelperCellHighlights.Clear();
		directionCellHighlights.Clear();

		var size = BoardCellSize();
		string directionHighlight = "";
		var originTemplate = Root["PowerUpHelper/CellOrigin"];
		var maskTemplate = Root["PowerUpHelper/HighlightTemplate"];

		// Direction arrows appear only for the final power-up when a direction is set and the
		// config flag is on. The asset frame is loaded once and cached in directionTemplate.
		if (powerUp == finalPowerUp && finalPowerUpDirection != null && The.Config.NewHighlightsEnabled) {
			directionHighlight = "FingerUp";
			directionTemplate ??= (Frame)Node.Load("Shell/Tutorial.Assets");
		}

		foreach (var cellPos in GetCellsForPowerUp(powerUp)) {
			var helper = originTemplate.Clone<Widget>();
			helper.Size = size;
			helper.Position = BoardCellPos(cellPos);
			helper.Visible = true;
			helper.PushToNode(originTemplate.Parent);
			powerUpHelperCellMasks.Add(helper);

			if (The.Config.NewHighlightsEnabled && !String.IsNullOrEmpty(directionHighlight)) {
				var direction = directionTemplate[directionHighlight].Clone<Widget>();
				// The arrow template points up, so a horizontal direction turns it by 90 degrees.
				if (finalPowerUpDirection == PowerUpDirection.Horizontal) {
					direction.Rotation += 90;
				}
				direction.Position = BoardCellPos(cellPos);
				direction.Visible = true;
				direction.PushToNode(maskTemplate.Parent);
				direction.RunAnimation("Show");
				directionCellHighlights.Add(direction);
			}

			if (powerUpHelperHighlightEnabled) {
				var fx = maskTemplate.Clone<Widget>();
				fx.Size = size;
				fx.Position = BoardCellPos(cellPos);
				fx.Visible = true;
				fx.PushToNode(maskTemplate.Parent);
				// Falls back to the "Def" marker of the "PowerUpType" animation when no marker is
				// named after this power-up.
				if (!fx.TryRunAnimation(powerUp.ToString(), "PowerUpType")) {
					fx.TryRunAnimation("Def", "PowerUpType");
				}
				fx.RunAnimation("Show");
				powerUpHelperCellHighlights.Add(fx);
			}

			powerUpHelperCells.Add(cellPos);
		}

		// Only one tracking task runs at a time. The old one is disposed before its replacement is
		// added.
		powerUpHelperReHighlightMasksTask?.Dispose();
		powerUpHelperReHighlightMasksTask = Root.Tasks.Add(PowerUpHelperReHighlightMasks());
	}

	/// <summary>
	/// Runs every frame while the helper is up. If a turn was being processed when the task
	/// started, it waits for the turn to end and then rebuilds the highlights for prevPowerUp,
	/// since the board may have changed. Otherwise it keeps moving and resizing the widgets to
	/// follow the board.
	/// </summary>
	private IEnumerator<object> PowerUpHelperReHighlightMasks()
	{
		var needToRecalculate = false;
		if (Board.processingTurn) {
			needToRecalculate = true;
		}
		for (;;) {
			if (needToRecalculate && !Board.processingTurn) {
				needToRecalculate = false;
				// Rebuilding disposes this task and starts a fresh one, so this loop ends after
				// the rebuild.
				HighlightItemsForPowerUp(prevPowerUp);
				yield break;
			}
			// Use board's actual rectangle size to account for aspect ratio of the screen
			var size = BoardCellSize();
			for (var i = 0; i < powerUpHelperCells.Count; i++) {
				powerUpHelperCellMasks[i].Position = BoardCellPos(powerUpHelperCells[i]);
				powerUpHelperCellMasks[i].Size = size;
				if (powerUpHelperHighlightEnabled) {
					powerUpHelperCellHighlights[i].Position = BoardCellPos(powerUpHelperCells[i]);
					powerUpHelperCellHighlights[i].Size = size;
				}
				// When arrows exist there is one per cell, in the same order, so index i matches
				// powerUpHelperCells.
				if (directionCellHighlights.Any()) {
					directionCellHighlights[i].Position = BoardCellPos(powerUpHelperCells[i]);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Picks cells from three sources in priority order. First, under UglyWindTutorKludge, it
	/// yields plain unlocked cornerstone cells plus four fixed positions. Second, for the final
	/// power-up, it yields the stored cell list for the current highlightStage if that index is in
	/// range and the entry is not null. Otherwise it scans the board with one rule per power-up
	/// type.
	/// </summary>
	private IEnumerable<IntVector2> GetCellsForPowerUp(PowerUpType powerUp)
	{
		if (Board.UglyWindTutorKludge) {
			foreach (var pos in EnumerateCells()
					.Where(c => c.Item != null && c.Item.kind == ItemKind.Cornerstone && !c.IsIce && c.blocked == 0 && !c.BlockedByLock)
					.Select(c => c.Position)
					.Concat(new[] {new IntVector2(4, 7), new IntVector2(5, 7), new IntVector2(6, 7), new IntVector2(7, 7)})
			) {
				yield return pos;
			}
			yield break;
		}
		if (powerUp == finalPowerUp && finalPowerUpCells != null && highlightStage < finalPowerUpCells.Count && highlightStage >= 0 && finalPowerUpCells[highlightStage] != null) {
			foreach (var pos in finalPowerUpCells[highlightStage]) {
				yield return pos;
			}
			yield break;
		}
		for (var x = 0; x < Board.Width; x++) {
			for (var y = 0; y < Board.Height; y++) {
				var pos = new IntVector2(x, y);
				// GetCellSafe is used because the scan can reach invalid positions. Each case that
				// reads cell checks IsValidCell before doing so.
				var cell = Board.GetCellSafe(pos);
				switch (powerUp) {
				case PowerUpType.Shovel:
					if (Board.CanApplyShovelTo(pos)) {
						yield return pos;
					}
					break;
				case PowerUpType.Stripes:
					if (Board.CanApplyStripesTo(pos)) {
						yield return pos;
					}
					break;
				case PowerUpType.Wind:
					if (Board.CanSwapWithCrane(pos)) {
						yield return pos;
					}
					break;
				case PowerUpType.ColorBomb:
					if (Board.CanApplyColorBombTo(pos)) {
						yield return pos;
					}
					break;
				case PowerUpType.Oasis:
					if (Board.CanApplyOasisTo(pos)) {
						yield return pos;
					}
					break;
				case PowerUpType.SonicWave:
					if (Board.IsValidCell(pos) && cell.Item != null && cell.Item.kind == ItemKind.Cornerstone && !cell.BlockedByLock) {
						yield return pos;
					}
					break;
				case PowerUpType.BombFreeze:
					if (Board.IsValidCell(pos) && cell.Item != null && cell.Item.turnLimit > 0) {
						yield return pos;
					}
					break;
				case PowerUpType.Cloud:
					if (Board.IsValidCell(pos) && cell.blocked == -2) {
						yield return pos;
					}
					break;
				case PowerUpType.Sunshine:
					if (Board.IsValidCell(pos) && cell.IsIce) {
						yield return pos;
					}
					break;
				case PowerUpType.Earthquake:
					if (Board.CanApplyEarthquakeTo(pos)) {
						yield return pos;
					}
					break;
				// Power-up types without a case of their own accept any valid cell that is not
				// locked.
				default:
					if (Board.IsValidCell(pos) && !cell.BlockedByLock) {
						yield return pos;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Maps the board-local centre of a cell into Root coordinates, so overlay widgets under Root
	/// line up with the board after it has been scaled or moved.
	/// </summary>
	private Vector2 BoardCellPos(IntVector2 pos)
	{
		return Board.Frame.CalcTransitionToSpaceOf(Root) * Board.CellCenter(pos);
	}

	/// <summary>
	/// One cell's size in Root space is the offset between two diagonal neighbour centres. For
	/// example, if (0,0) maps to (100,200) and (1,1) maps to (160,260), the size is (60,60).
	/// </summary>
	private Vector2 BoardCellSize()
	{
		return BoardCellPos(new IntVector2(1, 1)) - BoardCellPos(new IntVector2(0, 0));
	}
	
	/// <summary>
	/// A single shared activation effect is moved under the active button's placeholder. It is
	/// unlinked first so it leaves whichever button held it before.
	/// </summary>
	private void SetPowerUpButtonActivated(Widget button)
	{
		StopPowerUpButtonHighlight();
		powerUpActivationGfx.Unlink();
		button["ActivationGfxPlaceholder"].AddNode(powerUpActivationGfx);
		powerUpActivationGfx.CenterOnParent();
	}

	/// <summary>
	/// When an ad-granted use of this same type is pending, that use is consumed instead of stock.
	/// The stored count is left untouched, and the use is tracked as an in-level ad spend.
	/// </summary>
	private bool TryTakeAdPowerUp(Widget button, PowerUpType type)
	{
		if (powerUpAdState.IsPowerUpInUsing && powerUpAdState.PowerUpType == type) {
			powerUpAdState.IsPowerUpInUsing = false;
			UnlockPowerUpButtons();
			UpdatePowerUpButtonState(type, button);
			DataTrackingPowerUpUseEvent(type, SpendBoosterType.InLevelAds);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Charges one use after the board applies the power-up. Ad uses take priority. A free power-up
	/// is not taken from stock, but it is removed from AllowedBonusesInSqueeze. A paid one is
	/// decremented but clamped at zero, so a count of 0 stays 0, and the save is skipped during
	/// Match3 testing.
	/// </summary>
	private void TakeOnePowerUp(Widget button, PowerUpType type)
	{
		if (TryTakeAdPowerUp(button, type)) {
			return;
		}
		ResetFinalPowerUp();
		savedBoardTurnsMade = -1;
		if (freePowerUp == type && Board.AllowedBonusesInSqueeze.Contains(type)) {
			Board.AllowedBonusesInSqueeze.Remove(type);
		}
		if (freePowerUp != type) {
			PowerUps.SetCount(type, Math.Max(0, PowerUps.GetCount(type) - 1));
			if (!IsMatch3TestingRunning) {
				The.ApplicationData.Save();
			}
		}
		UpdatePowerUpCount(button, type);
		DataTrackingPowerUpUseEvent(type, SpendBoosterType.Standart);
		if (lastFinalPowerUp == type) {
			FirePowerupHelperEvent(lastFinalPowerUp.Value, "spend");
		}
	}

	/// <summary>
	/// Nulling the field after stopping makes repeated calls no-ops.
	/// </summary>
	void RemoveStopwatchSound()
	{
		if (stopwatchSound != null) {
			stopwatchSound.Stop();
			stopwatchSound = null;
		}
	}
	/// <summary>
	/// Goes through the normal activation path, so an empty stock leads to the purchase flow rather
	/// than to toggling the mode.
	/// </summary>
	public void TogglePowerUpModeForMechanicsTest(PowerUpType type)
	{
		ActivatePowerUp(FindButtonForPowerUp(type), type);
	}
	private void TogglePowerUp(Widget button, PowerUpType type)
	{
		// The button effect and the charging callback are installed only when the board reports
		// that the mode was switched on. The callback ignores the cell position it receives.
		if (Board.TogglePowerUpMode(type)) {
			SetPowerUpButtonActivated(button);
			Board.PowerUpActivated = cellPos => TakeOnePowerUp(button, type);
		}
	}

	void ActivatePowerUp(Widget button, PowerUpType type)
	{
		// A power-up with no stock that is not the current free one leads to purchase instead of
		// use. Purchase is offered only in the Idle or TurnProcessing state.
		if (PowerUps.GetCount(type) == 0 && (freePowerUp == null || freePowerUp.Value != type)) {
			if (state != State.Idle && state != State.TurnProcessing)
				return;

			button["PlusGroup"].RunAnimation("Start");
			// Hides the helper at once and turns off any active power-up mode before a purchase
			// window opens.
			HidePowerUpHelper(true, true);
			BuyPacks.OnPurchaseHandler purchaseHandler = (quantity, price) => {
				PowerUps.SetCount(type, PowerUps.GetCount(type) + quantity);
				The.ApplicationData.Save();
				if (type == powerUpAdState.PowerUpType) {
					powerUpAdState.HasAdOnGameScreen = false;
				}
				UpdatePowerUpButtonState(type, button);
				// Tier is reported one-based, with a negative tier sent as 0. For example, Tier 2
				// is sent as 3 and Tier -1 as 0.
				DataTracking.FireEventBuyPowerup(price, PowerUps.GetDataTrackingName(type),
					quantity, "level", city, LevelTitle, Tier >= 0 ? Tier + 1 : 0, SurpriseReward,
					info.Hash, GetCurrentLevelHelper());
				if (finalPowerUp == type) {
					FirePowerupHelperEvent(finalPowerUp.Value, "purchase");
				}
				// With the new CIAP flag, buying or closing re-clicks the button, so the power-up
				// is used straight away, and input is locked afterwards by LockInputAfterPurchase.
				if (The.Config.NewCiapEnabled) {
					button.Clicked?.Invoke();
					Root.Tasks.Add(LockInputAfterPurchase);
				}
			};
			Action closeHandler = () => {
				if (The.Config.NewCiapEnabled) {
					button.Clicked?.Invoke();
					Root.Tasks.Add(LockInputAfterPurchase);
				}
			};
			if (The.Config.NewCiapEnabled) {
				var item = new BoosterOrPowerUpItemInfo(type, true);
				// The CIAP popup is used only when the item has exactly three prices. Otherwise
				// the standard purchase dialog opens.
				if (item.Prices.Length == 3) {
					ShowCiapPopup(item, purchaseHandler, closeHandler, button);
					return;
				}
			}
			PowerUps.ShowPurchaseDialog(city, type, purchaseHandler, null,
				allowMinimalCoinPack: The.Config.AllowMinimalCoinPackInContextSensitiveIAPsOnGameScreen != 0, useCompactShopInfo: true);
		} else {
			UsePowerUp(type, button);
		}
	}
}
