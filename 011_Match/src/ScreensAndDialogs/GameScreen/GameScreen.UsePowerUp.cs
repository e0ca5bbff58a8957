/*
 * Handles power-up use on the game screen, plus a few helpers for score display, progress
 * animation, voice checks and update order. UsePowerUp handles each power-up type in turn.
 * ExtraMoves is spent at once. Every other type either toggles a board targeting mode or is
 * switched off. For ExtraTime, Earthquake, BombFreeze and FrozenTime, turning the mode on also
 * sets Board.PowerUpActivated to a callback that charges the power-up and applies its effect once
 * a cell is chosen. Asking for one type switches off the board modes of every other type handled
 * here.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// A null button is resolved from the type. ExtraMoves and ExtraTime are also allowed in
		/// TurnProcessing; every other type needs Idle or Tutorial.
		/// </summary>
		void UsePowerUp(PowerUpType type, Widget button = null)
		{
			if (button == null) {
				button = FindButtonForPowerUp(type);
			}
			// extra moves
			if (type == PowerUpType.ExtraMoves && (state == State.Idle || state == State.Tutorial || state == State.TurnProcessing)) {
				// Charged immediately with no cell to pick. This branch has no else, so it never
				// disables a board mode.
				TakeOnePowerUp(button, PowerUpType.ExtraMoves);
				turnLimit += The.Config.ExtraMovesPowerUpGain;
				LimitsGroup["IconMoves/AddFX"].RunAnimation("Start");
				The.SoundManager.PlaySound("+5Moves");
			}
			// extra time
			if (type == PowerUpType.ExtraTime && (state == State.Idle || state == State.Tutorial || state == State.TurnProcessing)) {
				// The button is highlighted and the callback replaced only when the toggle returns
				// true. The callback captures this call's button, so that is the button charged
				// later.
				if (Board.TogglePowerUpMode(PowerUpType.ExtraTime)) {
					SetPowerUpButtonActivated(button);
					Board.PowerUpActivated = delegate (IntVector2 cellPos) {
						TakeOnePowerUp(button, PowerUpType.ExtraTime);
						AddExtraTime(The.Config.ExtraTimePowerUpGain);
					};
				}
			} else {
				// Reached for any other requested type, and also for ExtraTime in a disallowed
				// state, so a pending ExtraTime mode is cancelled.
				Board.DisablePowerUpMode(PowerUpType.ExtraTime);
			}
			// shovel
			if (type == PowerUpType.Shovel && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Shovel);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Shovel);
			}
			// aquabooster
			if (type == PowerUpType.Waterfall && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Waterfall);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Waterfall);
			}
			// linebooster
			if (type == PowerUpType.Stripes && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Stripes);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Stripes);
			}
			// earthquakebooster
			if (type == PowerUpType.Earthquake && (state == State.Idle || state == State.Tutorial)) {
				if (Board.TogglePowerUpMode(PowerUpType.Earthquake)) {
					SetPowerUpButtonActivated(button);
					Board.PowerUpActivated = delegate (IntVector2 cellPos) {
						TakeOnePowerUp(button, PowerUpType.Earthquake);
						targetShakeAmplitude = 12f;
						The.SoundManager.PlaySound("EarthquakeBonus");
					};
				}
			} else {
				Board.DisablePowerUpMode(PowerUpType.Earthquake);
			}
			// wind
			if (type == PowerUpType.Wind && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Wind);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Wind);
			}
			// freezer
			if (type == PowerUpType.BombFreeze && (state == State.Idle || state == State.Tutorial)) {
				if (Board.TogglePowerUpMode(PowerUpType.BombFreeze)) {
					SetPowerUpButtonActivated(button);
					Board.PowerUpActivated = delegate (IntVector2 cellPos) {
						// The charge is taken only if at least one timed bomb was actually frozen.
						// Tapping with no eligible bombs therefore costs nothing.
						if (RunBombFreezeEffect(button)) {
							TakeOnePowerUp(button, PowerUpType.BombFreeze);
						}
					};
				}
			} else {
				Board.DisablePowerUpMode(PowerUpType.BombFreeze);
			}
			// clock
			if (type == PowerUpType.FrozenTime && (state == State.Idle || state == State.Tutorial)) {
				if (Board.TogglePowerUpMode(PowerUpType.FrozenTime)) {
					SetPowerUpButtonActivated(button);
					Board.PowerUpActivated = delegate (IntVector2 _) {
						// The freeze is set before the charge is taken and the timer is adjusted.
						timeFrozen = TimeFrozenType.EternalFreeze;

						// If no ad-granted charge applies, the stored count drops by one, clamped
						// so it never goes below zero.
						if (!TryTakeAdPowerUp(button, PowerUpType.FrozenTime)) {
							PowerUps.SetCount(type, Math.Max(0, PowerUps.GetCount(type) - 1));
						}
						// A freeze already running is extended; otherwise a new freeze is started
						// with the same configured amount.
						if (timeFrozenSecondsLeft > 0) {
							AddFrozenTime(The.Config.EternalFreezeExtraTime);
						} else {
							SetFrozenTime(The.Config.EternalFreezeExtraTime);
						}
						if (extraTimePanelVisible) {
							extraTimePanelVisible = false;
							Root["ExtraTimeGroup"].RunAnimation("Hide");
						}
						var eternalFX = Root["EternalFreezeFX"];
						eternalFX.RunAnimation("Start");
						eternalFX.SwitchAnimation("Tier3", "Tier", false);
						Marker tChange = eternalFX.DefaultAnimation.Markers["TimeChange"];
						Marker tStart = eternalFX.DefaultAnimation.Markers["Start"];
						// The freeze hold time for the animation comes from the frame gap between
						// the Start and TimeChange markers, converted to seconds.
						freezeTimeForFrozenTimeBoosterAnimation = (float)AnimationUtils.FramesToSeconds(tChange.Frame - tStart.Frame);
						LimitsGroup.RunAnimation("Show", "EternalFreezeAni");
						// Progress is saved right after spending the power-up.
						The.ApplicationData.Save();
						DataTrackingPowerUpUseEvent(type, SpendBoosterType.Standart, 0);
						The.SoundManager.PlaySound("TimeFreeze");
						ResetFinalPowerUp();
						// Nullable comparison, true only when the last final power-up equals
						// FrozenTime.
						if ((lastFinalPowerUp != null) && (lastFinalPowerUp == type)) {
							FirePowerupHelperEvent((PowerUpType)lastFinalPowerUp, "spend", "");
						}
					};
				}
			} else {
				Board.DisablePowerUpMode(PowerUpType.FrozenTime);
			}
			// sonic wave
			if (type == PowerUpType.SonicWave && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.SonicWave);
			} else {
				Board.DisablePowerUpMode(PowerUpType.SonicWave);
			}
			// color bomb
			if (type == PowerUpType.ColorBomb && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.ColorBomb);
			} else {
				Board.DisablePowerUpMode(PowerUpType.ColorBomb);
			}
			// abyss
			if (type == PowerUpType.Cloud && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Cloud);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Cloud);
			}
			// oasis
			if (type == PowerUpType.Oasis && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Oasis);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Oasis);
			}
			// shuffle
			if (type == PowerUpType.Shuffle && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Shuffle);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Shuffle);
			}
			// golden
			if (type == PowerUpType.Sunshine && (state == State.Idle || state == State.Tutorial)) {
				TogglePowerUp(button, PowerUpType.Sunshine);
			} else {
				Board.DisablePowerUpMode(PowerUpType.Sunshine);
			}
		}

		/// <summary>
		/// Freezes each timed bomb whose item still has turns left and whose cell is not locked by
		/// a longboard. For each one it clones the FX template, aims its spline from the button to
		/// the cell centre, and schedules a delayed task. With three bombs the delays are 0.1s,
		/// 0.6s and 1.1s. Each task adds amount to the cell's freeze duration and plays the effect.
		/// </summary>
		bool RunBombFreezeEffect(Widget flySource, int amount = 5)
		{
			var count = 0;
			var FXTemplate = Board.BoardAnimsFrame["FreezeFXGroup"];
			float tt = 0.1f;
			foreach (var pos in Board.TimedBombPositions()) {
				var localCell = Board.GetCell(pos);
				if (localCell.Item != null && localCell.Item.turnLimit > 0 && !localCell.isLockedByLongboard) {
					var FX = FXTemplate.Clone() as Widget;
					Root["FlyingAnimations"].AddNode(FX);
					Widget spline = FX["Spline"];
					Vector2 pp = (flySource.Parent as Widget).CalcTransitionToSpaceOf(FX) * flySource.Position;
					// Points are converted into the FX space and divided by the spline size, so
					// the spline points end up in normalized coordinates.
					spline.Find<SplinePoint>("Start").Position = pp / spline.Size;
					pp = boardContainer.CalcTransitionToSpaceOf(FX) * Board.CellCenter(pos);
					spline.Find<SplinePoint>("End").Position = pp / spline.Size;
					// localCell and FX are declared inside the loop, so each delayed task gets its
					// own cell and effect.
					uiTasks.Add(Lime.Task.Delay(tt, () => {
						FreezeCellDuration(localCell, amount);

						FX.RunAnimation("Start");
						The.SoundManager.PlaySound("BombFreezer");
					}));
					count++;
					tt += 0.5f;
				}
			}
			// When any bomb is queued, the board is locked and the screen waits in
			// WaitingFreezerPowerUp. The caller uses the return value to decide whether to charge
			// the power-up.
			if (count > 0) {
				Board.Locked = true;
				state = State.WaitingFreezerPowerUp;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Moves the shown score toward the target by one step per call. Each step is the largest
		/// power of ten, up to a million, that does not exceed the remaining gap, so the score
		/// never overshoots. From 0 to 1234 it goes 1000, 1100, 1200, 1210 and so on. A shown score
		/// at or above the target snaps to the target.
		/// </summary>
		void AnimateScore(ref int displayValue, int targetValue)
		{
			if (displayValue >= targetValue) {
				displayValue = targetValue;
				return;
			}
			var iterValue = targetValue - displayValue;
			int[] digitValues = { 1000000, 100000, 10000, 1000, 100, 10, 1 };
			for (int i = 0; i < digitValues.Length; i++) {
				if (iterValue >= digitValues[i]) {
					displayValue += digitValues[i];
					return;
				}
			}
		}

		/// <summary>
		/// Maps frac onto the stage count and rounds down. With 4 stages and frac 0.6 the target
		/// stage is 2. The method moves at most one stage per call, and only while no extra
		/// animation is playing, so reaching a later stage takes several calls.
		/// </summary>
		void UpdateResourceTrucks(float frac)
		{
			if (extraAnimation == null || IsExtraAnimationPlaying()) {
				return;
			}
			var newStage = (frac * extraAnimationStages).Floor();
			if (currentExtraAnimationStage < newStage) {
				if (currentExtraAnimationStage < extraAnimationStages) {
					currentExtraAnimationStage++;
					AdvanceExtraAnimation();
				}
			}
		}

		public System.Collections.Generic.HashSet<GoalType> IncompleteGoals
		{
			get {
				return goalIncomplete;
			}
		}

		public float TotalTimeOnBoard
		{
			get {
				return totalTimeOnBoard;
			}
		}

		public bool AnyWinCheatUsed()
		{
			// True when any of the three win cheats is set.
			return forceCheatWin || forceCheatWinFast || forceCheatWinFastWithResources;
		}

		public void SwitchToIdleStateToWinGame()
		{
			Board.SuppressMatchTips = false;
			state = State.Idle;
			idleUpdatesBeforeTutorialCheck = -1;
		}

		protected void PlayVoice(string voice)
		{
			// The voice handle is kept so NoVoiceAndMessages can test whether it has stopped.
			currentVoice = The.SoundManager.PlayVoice(voice, false, 2.0f, 0.0f, false, 1, 0, 1);
		}

		bool NoVoiceAndMessages()
		{
			// True only when no voice is playing and no message node's default animation is
			// running. The OK group, WhatADrop and PerfectMatch animations must also be stopped.
			if ((currentVoice == null || currentVoice.IsStopped) &&
				Root["Messages"].Nodes.All(n => !(n.DefaultAnimation.IsRunning)) &&
				!okGroup.AsWidget.DefaultAnimation.IsRunning &&
				!Root["WhatADrop"].AsWidget.DefaultAnimation.IsRunning &&
				!Root["PerfectMatch"].AsWidget.DefaultAnimation.IsRunning) {
				return true;
			}
			return false;
		}

		protected void UpdatePingPong(float delta)
		{
			// The order flips on every call: on one frame Update runs before the behaviour chain,
			// on the next it runs after. The chain is skipped while Match3 testing is running.
			if (updateFirst) {
				Update(delta);
				if (!IsMatch3TestingRunning) {
					this.UpdateBehaviourChain.Update(delta);
				}
			} else {
				if (!IsMatch3TestingRunning) {
					this.UpdateBehaviourChain.Update(delta);
				}
				Update(delta);
			}
			updateFirst = !updateFirst;
		}
	}
}
