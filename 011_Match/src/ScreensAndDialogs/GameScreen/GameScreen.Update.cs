/*
 * Runs once per frame to drive the match screen: it refreshes score and limit displays, works out
 * whether the level can be finished or is lost, and advances the screen's state machine. Goal and
 * score checks first decide canFinishLevel. Turn, bomb, time and stuck checks then decide
 * isLosing. Both results feed the Idle branch, which starts a board transition, the win conversion
 * or the loss flow. The same pass also handles saving progress, screen shake, board speed,
 * aborting, tip placement and board fading. Fields such as state, timer, finishTurns, timeLimit
 * and slowDownEffectFraction carry the work from one frame to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Analytics.Types;
using Yuzu;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.Testing;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// Called each frame with the elapsed seconds in delta; every countdown below subtracts
		/// delta scaled by the slow-down or skip multipliers.
		/// </summary>
		protected void Update(float delta)
		{
			// Nothing runs until the screen is initialized, so no field is read or changed before
			// setup.
			if (!Initialized) {
				return;
			}
			// The setAsPending flag and the Contains check mean the index is added and saved at
			// most once per screen, after the first turn in a reef city.
			if (!setAsPending && city.IsReef() && Board != null && Board.AtLeastOneTurnMade && LevelIdentity != null && !The.Progress.GetCityData(city).PendingLevelsToComplete.Contains(LevelIdentity.Index)) {
				The.Progress.GetCityData(city).PendingLevelsToComplete.Add(LevelIdentity.Index);
				The.ApplicationData.Save();
				setAsPending = true;
			}
			// Each press moves the stopwatch volume multiplier by 0.05; the multiplier itself has
			// no bound, but the volume built from it is clamped to 0..1 further down.
			if (Toolbox.CheatsEnabled() && Dialog.Input.WasKeyPressed(Key.PageUp)) {
				stopwatchSoundVolumeMultiplier += 0.05f;
			}
			if (Toolbox.CheatsEnabled() && Dialog.Input.WasKeyPressed(Key.PageDown)) {
				stopwatchSoundVolumeMultiplier -= 0.05f;
			}
			// canFinishLevel starts true unless a board transition is running, and the goal checks
			// can only clear it; isLosing is rebuilt from nothing on every frame.
			bool canFinishLevel = !LevelTransitionInProcess;
			isLosing = false;
			bool winFinishPowerUpsEnded = false;
			int numActiveGoals = 0;
			goalIncomplete.Clear();
			// The shown scores move toward their real values in steps every 0.08 s rather than on
			// every frame.
			displayScoreUpdateTimer -= delta;
			if (displayScoreUpdateTimer < 0f)
				{
				displayScoreUpdateTimer = 0.08f;
				AnimateScore(ref displayScore, Board.Score);
				AnimateScore(ref displayArtScore, GetArtScore(true));
				AnimateScore(ref displayTechScore, GetTechScore(true));
				AnimateScore(ref displaySciScore, GetSciScore(true));
				}
			// The helper overlay follows Board.PowerUpMode: it hides when the mode clears, is
			// rebuilt when the mode changes, and appears when a mode is first set. prevPowerUp
			// records the last mode shown.
			if (Board != null && EnablePowerUpOverlay) {
				if (powerUpHelperShown) {
					if (!Board.PowerUpMode.HasValue) {
						HidePowerUpHelper(false, false);
					} else if (Board.PowerUpMode != prevPowerUp) {
						SetPowerUpHelper(Root["PowerUpHelper"], Board.PowerUpMode.Value);
						prevPowerUp = Board.PowerUpMode.Value;
					}
				} else if (Board.PowerUpMode.HasValue) {
					ShowPowerUpHelper(Board.PowerUpMode.Value);
					prevPowerUp = Board.PowerUpMode.Value;
				}
			}
			// UpdateGoals can clear canFinishLevel and fill goalIncomplete, which was emptied
			// above.
			winFinishPowerUpsEnded = UpdateGoals(winFinishPowerUpsEnded, ref canFinishLevel);
			if (info.scoreGoal > 0) {
				numActiveGoals++;
				if (Board.Score < info.scoreGoal) {
					canFinishLevel = false;
					if (numActiveGoals > 1 && goalIncomplete.Count == 0) {
						scoremeter.DrawAttentionToMainGoal();
					}
				} else {
					// Once the score goal is met, each goal still incomplete plays "Start" one
					// time; goalFlashed stops it from replaying.
					foreach (GoalType topFlashedGoal in goalIncomplete) {
						if (!goalFlashed.Contains(topFlashedGoal)) {
							goals[topFlashedGoal].RunAnimation("Start");
							goalFlashed.Add(topFlashedGoal);
						}
					}
				}
			}
			ExpandFinalCascadeIfNecessary();
			bool losingBecauseOutOfMoves = false;
			bool losingBecauseOutOfTime = false;
			bool losingBecauseBomb = false;
			// Only a result of exactly zero counts as a bomb loss; negative results leave isLosing
			// untouched.
			int marbleTurnLimit = Board.GetTurnsLeft(false, false);
			if (marbleTurnLimit >= 0 && marbleTurnLimit == 0) {
				isLosing = true;
				losingBecauseBomb = true;
			}
			// While no power-up is being used, each button's Enabled follows a board condition,
			// and its count is refreshed only when Enabled changes.
			if (!powerUpAdState.IsPowerUpInUsing) {
				if (FindButtonForPowerUp(PowerUpType.BombFreeze) is Button bombFreezeButton) {
					bool prevEnabled = bombFreezeButton.Enabled;
					bombFreezeButton.Enabled = Board.GetTurnsLeft(true, true) >= 0;
					if (prevEnabled != bombFreezeButton.Enabled) {
						UpdatePowerUpCount(bombFreezeButton, PowerUpType.BombFreeze);
					}
				}
				if (FindButtonForPowerUp(PowerUpType.ExtraTime) is Button extraTimeButton) {
					bool prevEnabled = extraTimeButton.Enabled;
					extraTimeButton.Enabled = timeFrozen != TimeFrozenType.Permanent;
					if (prevEnabled != extraTimeButton.Enabled) {
						UpdatePowerUpCount(extraTimeButton, PowerUpType.ExtraTime);
					}
				}
				if (FindButtonForPowerUp(PowerUpType.Sunshine) is Button sunshineButton) {
					bool prevEnabled = sunshineButton.Enabled;
					sunshineButton.Enabled = Board.HaveIceCubes(true, false);
					if (prevEnabled != sunshineButton.Enabled) {
						UpdatePowerUpCount(sunshineButton, PowerUpType.Sunshine);
					}
				}
				if (FindButtonForPowerUp(PowerUpType.SonicWave) is Button sonicWaveButton) {
					bool prevEnabled = sonicWaveButton.Enabled;
					// Enabled only when cornerstones outnumber SpawnMoreStones: 3 cornerstones
					// with 3 still to spawn gives 0, which disables the button.
					sonicWaveButton.Enabled = (Board.NumCornerstones(true, false, false) - Board.SpawnMoreStones) > 0;
					if (prevEnabled != sonicWaveButton.Enabled) {
						UpdatePowerUpCount(sonicWaveButton, PowerUpType.SonicWave);
					}
				}
				if (FindButtonForPowerUp(PowerUpType.Oasis) is Button oasisButton) {
					bool prevEnabled = oasisButton.Enabled;
					oasisButton.Enabled = Board.HaveDeepDesert(true);
					if (prevEnabled != oasisButton.Enabled) {
						UpdatePowerUpCount(oasisButton, PowerUpType.Oasis);
					}
				}
				if (FindButtonForPowerUp(PowerUpType.Cloud) is Button cloudButton) {
					bool prevEnabled = cloudButton.Enabled;
					cloudButton.Enabled = Board.HaveDesert(true);
					if (prevEnabled != cloudButton.Enabled) {
						UpdatePowerUpCount(cloudButton, PowerUpType.Cloud);
					}
				}
			}
			UpdatePowerUpsCount();
			// The alarm bar fills as turns are used: with turnLimit 20 and 5 turns left it shows 1
			// - 5/20 = 0.75.
			if (displayFinishTurns) {
				Root["Alarm"].RunAnimation("Stop");
			} else if (turnLimit > 0) {
				Toolbox.SetProgressBar(alarmGroup, "Progress", "End", (1f - GetTurnsLeft() / (float)turnLimit));
			} else if (hasTimeLimit) {
				Toolbox.SetProgressBar(alarmGroup, "Progress", "End", (1f - visibleTimeLimit / info.timeLimit));
			}
			if (turnLimit > 0) {
				if (displayFinishTurns) {
					limitsMovesText.Text = finishTurns.ToString();
					Root["Alarm"].RunAnimation("Stop");
				} else {
					// Clamped at zero. The loss waits for a static field, so cascades from the
					// last move play out and can still complete goals.
					int visibleMoves = Math.Max(turnLimit - Board.TurnsMade, 0);
					if (visibleMoves == 0 && Board.IsFieldStatic()) {
						isLosing = true;
						losingBecauseOutOfMoves = true;
					}
					limitsMovesText.Text = visibleMoves.ToString();
					// The extra-moves offer opens at most once, when the moves left are at or
					// below the configured gain, the level can't finish, and no win or turn
					// processing is under way.
					if (visibleMoves <= The.Config.ExtraMovesPowerUpGain && !extraMovesPanelVisible && state != State.WonConvertTurnsOrTime && state != State.WonFinishPowerUps && state != State.Won && state != State.TurnProcessing && !canFinishLevel) {
						extraMovesPanelVisible = true;
						SetupExtraMovesPanel();
						Root["ExtraMovesGroup"].RunAnimation("Show");
					}
				}
			}
			// Play time only counts while this screen is on top, unfrozen, focused and not in the
			// menu; slow-down scales it, so a fraction of 0.25 adds 0.75 × delta.
			if (!showingInitialization && IsTopDialog() && timeFrozen == TimeFrozenType.None && !inGameMenuControl.IsOpened && !displayFinishTurns && Application.IsWindowFocused) {
				totalTimeOnBoard += delta * (1f - slowDownEffectFraction);
			}
			if (hasTimeLimit) {
				// Rounded up, so 9.2 s left is shown and compared as 10.
				visibleTimeLimit = Mathf.Max(0f, timeLimit.Ceiling());
				if (!displayFinishTurns && timeLimit <= The.Config.ExtraTimePowerUpGain && !extraTimePanelVisible && timeFrozen != TimeFrozenType.Permanent && timeFrozen != TimeFrozenType.EternalFreeze && state != State.WonConvertTurnsOrTime && state != State.WonFinishPowerUps && state != State.Won && !canFinishLevel) {
					extraTimePanelVisible = true;
					SetupExtraTimePanel();
					Root["ExtraTimeGroup"].RunAnimation("Show");
				}
				// During an eternal freeze, the booster animation time is used up first, then the
				// freeze seconds. When these run out, the visuals hide and timeFrozen returns to
				// None, so the clock below starts running again.
				if (timeFrozen == TimeFrozenType.EternalFreeze) {
					if (timeFrozenSecondsLeft > 0f) {
						if (freezeTimeForFrozenTimeBoosterAnimation > 0.0) {
							freezeTimeForFrozenTimeBoosterAnimation -= delta;
						} else {
							timeFrozenSecondsLeft -= delta;
						}
						UpdateFrozenTimeVisuals();
					} else {
						LimitsGroup.RunAnimation("Hide", "EternalFreezeAni");
						Root["EternalFreezeFX"].SwitchAnimation("1to0", "Tier", false);
						timeFrozen = TimeFrozenType.None;
						timeFrozenSecondsLeft = 0f;
					}
				}
				// The level clock runs under the same conditions as the play-time counter, and
				// also stops while CiapPopup is open.
				if (!showingInitialization && IsTopDialog() && timeFrozen == TimeFrozenType.None && !inGameMenuControl.IsOpened && !displayFinishTurns && Application.IsWindowFocused && CiapPopup == null) {
					timeLimit -= delta * (1f - slowDownEffectFraction);
					// Under 10 s a looping stopwatch plays with volume (2 - t/5) × multiplier,
					// clamped: 0 at t=10, 1 × multiplier at t=5, and 2 × multiplier at t=0.
					if (timeLimit <= 10f && The.Config.TimedLevelEndSoundEnabled != 0) {
						if (stopwatchSound == null) {
							stopwatchSound = The.SoundManager.PlaySound("Stopwatch", null, 0f, 50, 1f, 0.5f, 0f, true);
						}
						stopwatchSound.Volume = Mathf.Clamp((2f - (timeLimit / 5f)) * stopwatchSoundVolumeMultiplier, 0f, 1f);
					} else {
						RemoveStopwatchSound();
					}
					// Seconds used out of the full allowance, e.g. 60 + 10 extra - 25 shown = 45.
					int timePlayed = info.timeLimit + extraTime - (int)visibleTimeLimit;
					int timeLeftReminderStep = The.Config.TimeLeftReminderStep;
					int activationThreshold = The.Config.TimeLeftReminderThreshold;
					// The reminder fires when the shown seconds are at or below the threshold, a
					// full step has been played, more than 1 s remains, and the seconds are a
					// multiple of the step or exactly 10. With step 15 and threshold 30, it fires
					// at 30, 15 and 10.
					if ((int)visibleTimeLimit <= activationThreshold && timePlayed >= timeLeftReminderStep && timeLimit > 1f && ((int)visibleTimeLimit % timeLeftReminderStep == 0 || (int)visibleTimeLimit == 10)) {
						Widget timeLeftNotification = Root["TimeLeftReminder"];
						timeLeftNotification.Layer = 21;
						const string timeLeftTrigger = "Show";
						// The duration from the "Show" marker to the "Hidden" marker is worked out
						// once and cached; zero means it has not been computed yet.
						if (timeReminderNotificationDuration == 0f) {
							timeReminderNotificationDuration = (float)AnimationUtils.FramesToSeconds(timeLeftNotification.DefaultAnimation.Markers["Hidden"].Frame - timeLeftNotification.DefaultAnimation.Markers[timeLeftTrigger].Frame);
						}
						// While the same second lasts over several frames the difference is 0,
						// which is below the duration, so the reminder does not fire again. A
						// later second gives a negative value, which is replaced by the duration
						// so the reminder shows.
						float deltaReminderTime = lastTimeTimeReminderShown - timePlayed;
						if (deltaReminderTime < 0) {
							deltaReminderTime = timeReminderNotificationDuration;
						}
						if (deltaReminderTime >= timeReminderNotificationDuration) {
							lastTimeTimeReminderShown = timePlayed;
							timeLeftNotification["TimeLeft"].Text = "[11859]You have {0} seconds!".Localize((int)visibleTimeLimit);
							if (EnableTimeLeftPopUp) {
								timeLeftNotification.RunAnimation("Show");
							}
						}
					}
				} else {
					RemoveStopwatchSound();
				}

				// The clock is clamped to zero. The loss waits until numTimeFlyingAnims is zero,
				// and the stopwatch stops either way.
				if (timeLimit <= 0f && !TimeLimitCheatEnabled) {
					timeLimit = 0f;
					if (numTimeFlyingAnims == 0) {
						isLosing = true;
						losingBecauseOutOfTime = true;
					}
					RemoveStopwatchSound();
					limitsTimeText.Text = "00:00";
				} else {
					// Remaining freeze seconds are added to the shown time, and
					// EternalFreezeExtraTime is taken off while the booster animation runs; 125 s
					// is shown as "02:05".
					float visibleTime = visibleTimeLimit;
					if (timeFrozenSecondsLeft > 0f) {
						visibleTime += timeFrozenSecondsLeft;
					}
					if (freezeTimeForFrozenTimeBoosterAnimation > 0.0) {
						visibleTime -= The.Config.EternalFreezeExtraTime;
					}
					limitsTimeText.Text = $"{(int)(visibleTime / 60f):00}:{(int)(visibleTime % 60f):00}";
				}
				Widget iconTime = LimitsGroup["IconTime"];
				if (losingBecauseOutOfTime) {
					if (iconTime.CurrentAnimation != "TimeEnd") {
						iconTime.RunAnimation("TimeEnd");
					}
				} else {
					// Progress is measured against the full allowance including extraTime.
					Toolbox.SetProgressBar(iconTime, "TimeStart", "TimeEnd", (1f - visibleTimeLimit / (info.timeLimit + extraTime)));
				}
			}
			// Being stuck forces a loss; SuppressLosing then overrides every loss cause.
			if (isStuck) {
				isLosing = true;
			}
			if (SuppressLosing) {
				isLosing = false;
			}
			if (!NewSO() && shouldUpdateScoremeter) {
				scoremeter.Update(Board.Score, displayScore, delta);
			}
			// The skip button is handled only on the last board, outside a transition, with no
			// goals left.
			if (skipFinalCascadeButtonEnabled && !HaveNextBoard() && !LevelTransitionInProcess && IncompleteGoals.Count == 0) {
				HandleFinishPowerUpsButton();
			}
			if (state == State.Tutorial) {
				if (inGameTutorial.IsComplete || forceCheatLose || AnyWinCheatUsed()) {
					SwitchToIdleStateToWinGame();
				}
			} else if (state == State.Idle) {
				// endOfLimits is set by the loss branch on an earlier frame. The tag check queues
				// the dialog task only once, and the flag is cleared.
				if (endOfLimits) {
					if (!Root.Tasks.AnyTagged(EndOfLimitsDialogShowTag)) {
						Root.Tasks.Add(EndOfLimitsDialogShow(), EndOfLimitsDialogShowTag);
					}
					endOfLimits = false;
				}
				// LockControl returning true means the board is still busy, so the screen enters
				// TurnProcessing. Otherwise a win needs canFinishLevel or a forced win, and is
				// held back while longboard local goals are done and the bot has made its test
				// turn.
				if (!AnyWinCheatUsed() && Board.LockControl()) {
					state = State.TurnProcessing;
				} else if (!(Board.IsLongboard && GetAreAllLongboardLocalGoalsComplete() && Bot.MadeTestTurn) && !LevelTransitionInProcess && (forceCheatWin || canFinishLevel)) {
					// The transition flags are read before curInfoIndex is incremented, and the
					// tutorial strings after it.
					if (HaveNextBoard()) {
						forceCheatWin = false;
						forceCheatWinFast = false;
						forceCheatWinFastWithResources = false;
						bool useGameTransitionBg = info.hiddenUI == 0;
						bool softStart = info.softTransitionToNextBoard > 0;
						bool showReferenceLevelName = info.hiddenUI == 0;
						FireBoardCompleteDataTrackingEventForCruiseShip();
						curInfoIndex++;
						string tutorial1 = info.tutorials1;
						string tutorial2 = info.tutorials2;
						RunLevelTransition(softStart, tutorial1, tutorial2, useGameTransitionBg, showReferenceLevelName);
					} else {
						// Time left is turned into bonus turns only when at least one BonusTime
						// fits, e.g. 23 s with BonusTime 5 gives 4; otherwise the remaining moves
						// are used.
						if (hasTimeLimit && timeLimit >= BonusTime) {
							finishTurnsInitial = (int)(timeLimit / BonusTime);
						} else {
							finishTurnsInitial = Math.Max(turnLimit - Board.TurnsMade, 0);
						}
						finishTurns = finishTurnsInitial;
						displayFinishTurns = true;
						state = State.WonConvertTurnsOrTime;
						// The first conversion waits longer when more turns are left: 1.4 s with a
						// jingle for 15 or more, 1 s above 5, and 0.5 s otherwise. With zero
						// turns, OnFinishTurns runs at once.
						timer = 0.5f;
						elapsedTime = info.timeLimit + extraTime - timeLimit;
						ResetFinalPowerUp();
						if (finishTurns >= 15) {
							The.SoundManager.PlaySound("Jingle15", null, 0f, 50, 1f, 0.5f, 1f, false);
							timer = 1.4f;
						} else if (finishTurns > 5) {
							timer = 1f;
						} else if (finishTurns == 0) {
							OnFinishTurns();
						}
						okGroup.RunAnimation("Start");
						// A random cheer plays when turns are left over; with none left,
						// PerfectMatch plays instead.
						if (finishTurns > 0) {
							switch (Mathf.RandomInt(0, 3)) {
							case 0:
								Cheer("Fantastic", null, false);
								break;
							case 1:
								Cheer("Monumental", null, false);
								break;
							case 2:
								Cheer("GoodJob", null, false);
								break;
							case 3:
								Cheer("WellDone", null, false);
								break;
							}
						} else {
							PerfectMatch();
						}
						// The starting period and pitch are stepped each conversion in the
						// WonConvertTurnsOrTime branch.
						convertTurnsPeriod = 0.3f;
						convertTurnsPitch = 1f;
						// The board is locked and any power-up mode cleared before conversion, and
						// time bonuses are turned into area bombs.
						Board.PowerUpMode = null;
						Board.Locked = true;
						Board.SuppressMatchTips = true;
						Board.TurnAllTimeBonusesToAreaBombs();
						if (extraMovesPanelVisible) {
							extraMovesPanelVisible = false;
							Root["ExtraMovesGroup"].RunAnimation("Hide");
						}
						if (extraTimePanelVisible) {
							extraTimePanelVisible = false;
							Root["ExtraTimeGroup"].RunAnimation("Hide");
						}
						FireBoardCompleteDataTrackingEventForCruiseShip();
					}
				} else if (forceCheatLose || isLosing) {
					Board.PowerUpMode = null;
					Board.Locked = true;
					// A specific loss type is chosen only when exactly one cause is set and the
					// board is not stuck; mixed causes stay Unknown. A bomb loss also needs
					// BombFreeze to be available.
					EndOfLimits.Type losingType = EndOfLimits.Type.Unknown;
					if (!isStuck) {
						if (losingBecauseOutOfMoves && !losingBecauseOutOfTime && !losingBecauseBomb) {
							losingType = EndOfLimits.Type.Moves;
						}
						if (!losingBecauseOutOfMoves && losingBecauseOutOfTime && !losingBecauseBomb) {
							losingType = EndOfLimits.Type.Time;
							elapsedTime = info.timeLimit + extraTime;
						}
						if (!losingBecauseOutOfMoves && !losingBecauseOutOfTime && losingBecauseBomb) {
							losingType = EndOfLimits.Type.Bomb;
							losingBecauseOfTimeBombs = true;
						}
					}
					if (losingType == EndOfLimits.Type.Bomb && !availablePowerUps.Contains(PowerUpType.BombFreeze)) {
						losingType = EndOfLimits.Type.Unknown;
					}
					// The handler takes no life under infinite lives. marbleTurnLimit, captured
					// from this frame, chooses whether the bomb losing effect plays.
					Action<bool> loseHandler = delegate(bool loseLife) {
						state = State.Lose;
						loseLife &= !The.Progress.InfiniteLives();
						if (marbleTurnLimit == 0) {
							Board.SpecialLosingEffect(false);
							uiTasks.Add(ShowLoseBar(true, loseLife));
						} else {
							uiTasks.Add(ShowLoseBar(false, loseLife));
						}
					};
					// With a known type, the loss is held behind the end-of-limits dialog, which
					// opens on a later Idle frame through endOfLimits; an Unknown loss applies at
					// once.
					if (losingType != EndOfLimits.Type.Unknown) {
						endOfLimits = true;
						ShowEndOfLimits = delegate {
							InvokeEndOfLimitsDialog(losingType, loseHandler);
						};
					} else {
						loseHandler(true);
					}
				} else if (idleUpdatesBeforeTutorialCheck > 0) {
					idleUpdatesBeforeTutorialCheck--;
				} else if (inGameTutorial.IsComplete && (!Toolbox.IsNullOrEmpty(spawnablePreLevelBonuses) || !Toolbox.IsNullOrEmpty(spawnableBackpackBonuses)) && savedBoardTurnsMade != Board.TurnsMade) {
					savedBoardTurnsMade = Board.TurnsMade;
					Board.Locked = true;
					Root.Tasks.Add(Toolbox.ContinueWith(TrySetupBonuses(), delegate {
						Board.Locked = false;
						state = State.Idle;
					}));
					state = State.BoostersApplying;
				}
			} else if (state == State.TurnProcessing) {
				// On the last move, the board stays LockedByLastTurn while tasks tagged
				// itemFlyingToGoalTag exist.
				int visibleMoves2 = Math.Max(turnLimit - Board.TurnsMade, 0);
				if (turnLimit > 0 && visibleMoves2 == 0) {
					Board.LockedByLastTurn = Root.Tasks.AnyTagged(itemFlyingToGoalTag);
				}
				if (AnyWinCheatUsed()) {
					SwitchToIdleStateToWinGame();
				} else if (!Board.LockControl()) {
					state = State.Idle;
					if (Board.IsLongboard && GetAreAllLongboardLocalGoalsComplete() && !Bot.MadeTestTurn && !Board.IsLockedByGameScreenAnimation && Board.CurrentLongboardAreaIndex < Board.LongboardActiveAreas.Count - 1) {
						state = State.LongboardTransition;
						Root.Tasks.Add(NextLongboardPartTask());
					}
					idleUpdatesBeforeTutorialCheck = 4;
					bool checkWhetherNeedAdjustDifficulty = !The.Progress.InfiniteLives() || The.Config.LevelHelperEnabledWhenInfiniteLives;
					bool haveBlockerBombsNow = Board.HaveBlockerBombs(false);
					// Difficulty is adjusted only when lives matter or config allows it, the
					// helper is on, the city is not Everest, and no adjustment has been made yet.
					// It runs when the blocker-bomb counters have changed since the last finished
					// turn.
					if (checkWhetherNeedAdjustDifficulty && colorBlockerBombHelperEnabled && !city.IsEverest() && !hasAdjustedDifficulty) {
						if (prevBlockerBombs != Board.SpawnMoreBlockerBomb || prevBlockerBombsDestroyed != Board.BlockerBombsDestroyed) {
							bool levelAlwaysEasy = TimeServer.GetTime(false) < The.Progress.GetCityData(city).UnlockedUntil && !city.IsUnlockedInFlow(The.Progress);
							int z = -1;
							mainMarblesWeight = z;
							otherMarblesWeight = z;
							if (!haveBlockerBombs) {
								hasAdjustedDifficulty = true;
							}
							// AdjustDifficulty returns the item set applied to the board and
							// writes both weights through out parameters.
							string board = AdjustDifficulty(info.ActualItems, levelAlwaysEasy, haveBlockerBombsNow, out mainMarblesWeight, out otherMarblesWeight);
							Board.SetAllowedItems(board);
						}
					}
					// The counters are stored after every turn so the next comparison only sees
					// new changes.
					prevBlockerBombs = Board.SpawnMoreBlockerBomb;
					prevBlockerBombsDestroyed = Board.BlockerBombsDestroyed;
				}
			} else if (state == State.WonConvertTurnsOrTime) {
				UpdateLevelPlaySummary();
				float timeMultiplier = 1f;
				if (skipFinalCascadeRequested) {
					timeMultiplier = skipFinalCascadeSpeedMultiplier;
				}
				// Each tick converts one random marble into a line bonus. The period shrinks by
				// 0.05 down to 0.1 (0.3, 0.25, … 0.1) and the pitch rises by 0.08 up to 4.3. On
				// timed levels each tick removes BonusTime, and the last one zeroes the clock.
				timer -= delta * timeMultiplier;
				if (timer <= 0f && !winFinishPowerUpsEnded) {
					bool canConvert = false;
					if (!forceCheatWinFast && finishTurns > 0) {
						canConvert = Board.ConvertRandomMarbleToLineBonus();
					}
					if (canConvert) {
						timer = convertTurnsPeriod;
						convertTurnsPeriod = Mathf.Max(0.1f, convertTurnsPeriod - 0.05f);
						finishTurns--;
						if (hasTimeLimit) {
							if (finishTurns > 0) {
								timeLimit -= BonusTime;
							} else {
								timeLimit = 0f;
							}
						}
						The.SoundManager.PlaySound("LineAppear", null, 0f, 50, convertTurnsPitch, 0.5f, 1f, false);
						convertTurnsPitch = Mathf.Min(4.3f, convertTurnsPitch + 0.08f);
					} else {
						finishTurns = WonConvertTurnsOrTimeFinishTurns;
						state = State.WonFinishPowerUps;
						Board.EnableProjectileFireworks();
						if (finishTurnsInitial >= 10) {
							The.SoundManager.PlaySound("MovesToScoreJingle", null, 0f, 50, 1f, 0.5f, 1f, false);
							timer = 1.5f;
						} else {
							timer = 0.5f;
						}
					}
				}
				The.SoundManager.PlayMusic(null, true, 1f, 0.5f);
			} else if (state == State.WonFinishPowerUps) {
				HandleWonFinishPowerUps(delta);
			}
			// After the first turn, the streak-city levels are moved aside, one life is taken and
			// the tournament star is handled, each at most once; a single save covers any of these
			// changes.
			if (state == State.Idle || state == State.TurnProcessing) {
				if (Board.AtLeastOneTurnMade) {
					bool needSaveData = false;
					if (everestOrReefLevelsCopy == null && city.IsStreakEventCity()) {
						CityData cityData = The.Progress.GetCityData(city);
						everestOrReefLevelsCopy = cityData.Levels;
						cityData.Levels = new List<LevelStats>();
						reefBranchCopy = cityData.CurrentReefBranch;
						cityData.CurrentReefBranch = 0;
						needSaveData = true;
					}
					if (takeLifeOnExit && !lifeTaken) {
						The.Progress.AddLives(-1);
						lifeTaken = true;
						needSaveData = true;
					}
					if (TakeEoCTournamentStar()) {
						needSaveData = true;
					}
					if (needSaveData) {
						The.ApplicationData.Save();
					}
				}
			}
			// Time bonuses spawn only during play on timed levels.
			bool spawnTimeBonuses = (state == State.Idle || state == State.TurnProcessing) && hasTimeLimit;
			Board.SpawnTimeBonuses = spawnTimeBonuses;
			bool shovelIndicatorRequested = Board.PowerUpMode.HasValue;
			// The activation effect starts and stops only when the power-up mode changes.
			if (shovelIndicatorRequested && !shovelIndicatorActive) {
				powerUpActivationGfx.RunAnimation("Play");
				shovelIndicatorActive = true;
			} else if (!shovelIndicatorRequested && shovelIndicatorActive) {
				powerUpActivationGfx.RunAnimation("Stop");
				shovelIndicatorActive = false;
			}
			if (skipFinalCascadeRequested) {
				targetShakeAmplitude = 0f;
			}
			// Amplitude rises at 35 per second to the target, then the target drops to 0 so it
			// decays at 7 per second; a target of 7 is reached in 0.2 s and fades over 1 s.
			if (shakeAmplitude <= targetShakeAmplitude) {
				shakeAmplitude += delta * 35f;
				if (shakeAmplitude >= targetShakeAmplitude) {
					shakeAmplitude = targetShakeAmplitude;
					targetShakeAmplitude = 0f;
				}
			} else if (shakeAmplitude > targetShakeAmplitude) {
				shakeAmplitude -= delta * 7f;
				if (shakeAmplitude < targetShakeAmplitude) {
					shakeAmplitude = targetShakeAmplitude;
				}
			}
			// shakeTimer cycles through 0..1 eight times a second. The fold makes x a triangle
			// wave: -1 at 0, 1 at 0.5, 0 at 0.75 and -1 at 1.
			shakeTimer += delta * 8f;
			if (shakeTimer > 1f) {
				shakeTimer -= 1f;
			}
			float x = shakeTimer * 4f - 1f;
			if (x > 1f) {
				x = 2f - x;
			}
			Vector2 previousRootPosition = Root.Position;
			// The vertical offset blends the two random offsets as x moves across its range. Each
			// offset is re-rolled in -0.5..0.5 when the horizontal direction reverses.
			Root.Position = new Vector2(x, Mathf.Lerp((x * 0.5f + 0.5f), shakeOfstLeft, shakeOfsRight)) * shakeAmplitude;
			if (shakeOfsResetLeft && previousRootPosition.X > Root.Position.X) {
				shakeOfsResetLeft = false;
				shakeOfstLeft = Mathf.RandomFloat(-0.5f, 0.5f);
			} else if (!shakeOfsResetLeft && previousRootPosition.X < Root.Position.X) {
				shakeOfsResetLeft = true;
				shakeOfsRight = Mathf.RandomFloat(-0.5f, 0.5f);
			}
			if (IsPaused()) {
				Board.Speed = 0f;
			} else if (slowDownEffectFraction <= 0f) {
				Board.Speed = 1f;
			} else {
				// The slow-down fades over 3 s. If it ends during TurnProcessing, the drop effect
				// plays when items fall to the configured percent: 80 items at start and 25% gives
				// 20.
				slowDownEffectFraction -= delta * 1f / 3f;
				if (slowDownEffectFraction <= 0f) {
					slowDownEffectFraction = 0f;
					if (state == State.TurnProcessing) {
						int numItems = Board.CalcNumberOfItems();
						int threshold = numItemsAtSloMoStart * The.Config.SloMoMarbleDropPercent / 100;
						if (numItems <= threshold) {
							PlayGummyDropEffect();
						}
					}
				}
				float dt = 1f - slowDownEffectFraction;
				// The spline maps progress 0 → 1, 0.15 → 0.1, 0.3 → 0.2 and 1 → 1, so the board
				// slows sharply at first and then recovers.
				Board.Speed = Toolbox.Spline(dt, new float[] { 0f, 0.15f, 0.3f, 1f }, new float[] { 1f, 0.1f, 0.2f, 1f }).Clamp(0f, 1f);
			}
			// The abort runs only when this screen is on top and in a play or win state. Clearing
			// MustAbort makes it run once.
			if (MustAbort && IsTopDialog() && (state == State.Idle || state == State.TurnProcessing || state == State.WonFinishPowerUps || state == State.WonConvertTurnsOrTime)) {
				MustAbort = false;
				state = State.Aborted;
				RestoreEverestOrReefLevels();
				AddLivesRefillStats?.Invoke(false, false);
				CallLevelComplete(false, false, false, false);
				LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Abort;
			}
			if (bonusTipAttachment != null) {
				// The tip follows its attachment and is pushed back inside the world with a
				// 20-unit margin. If the parent is rotated by 90, the offset's axes are swapped
				// and negated.
				Matrix32 transform = bonusTipAttachment.Parent.AsWidget.CalcTransitionToSpaceOf(bonusTip.Parent.AsWidget);
				bonusTip.Position = bonusTipAttachment.Position * transform;
				Rectangle aABBInSpaceOf = bonusTip.CalcAABBInSpaceOf(The.World);
				Vector2 offset = new Vector2(0f, 0f);
				if (aABBInSpaceOf.Left < 0f) {
					offset.X = 20f - aABBInSpaceOf.Left;
				}
				if (aABBInSpaceOf.Right > The.World.Width) {
					offset.X = The.World.Width - aABBInSpaceOf.Right - 20f;
				}
				if (aABBInSpaceOf.Top < 0f) {
					offset.Y = 20f - aABBInSpaceOf.Top;
				}
				if (aABBInSpaceOf.Bottom > The.World.Height) {
					offset.Y = The.World.Height - aABBInSpaceOf.Bottom - 20f;
				}
				if (bonusTip.ParentWidget.Rotation == 90f) {
					offset = new Vector2(0f - offset.Y, 0f - offset.X);
				}
				bonusTip.Position += offset;
			}
			// The board fades out for exit confirmation, or on timed levels during play while it
			// is covered or unfocused. The fade starts only when that result changes.
			bool isBoardInAnimationBlock = inExitConfirmation || (hasTimeLimit && (state == State.Idle || state == State.TurnProcessing) && (inGameMenuControl.IsOpened || bingoTutorial != null && !bingoTutorial.Closed || !Application.IsWindowFocused || Dialog.VisibleDialogs.Any((Dialog d) => d is Help || d is Options || d is Credits) || CiapPopup != null));
			if (isBoardInAnimationBlock != isBoardHidden) {
				ChangeBoardOpacity(isBoardInAnimationBlock ? 0f : 1f, 0.5f);
				isBoardHidden = isBoardInAnimationBlock;
			}
			blockVoiceTimer -= delta;
			if (blockVoiceTimer < 0f) {
				blockVoiceTimer = 0f;
			}
			// The multicombo is reported once per reset of multicomboHandled, and is not reported
			// when the level can finish.
			if (!multicomboHandled) {
				if (!canFinishLevel) {
					OnBoardMulticombo(multicomboCounter, false);
				}
				multicomboHandled = true;
			}
			if (The.Window.Input.WasMousePressed() && boardContainer.ParentWidget.CalcAABBInSpaceOf(The.World).Contains(The.World.Input.MousePosition)) {
				HideGoalHelper(false, null);
			}
			if (FinalPowerUpHelperEnabled) {
				UpdateFinalPowerUpHelper(delta);
			}
			ProcessLevelStatistics();
		}
	}
}
