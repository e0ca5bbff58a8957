/*
 * Drives the end of a level on the game screen. Each frame it measures goal progress, refreshes
 * the goal counters and their animations, and after a win fires leftover power-ups one by one,
 * with an optional skip that runs the board faster. When moves or time run out, it waits for
 * pending visuals and then opens an end-of-limits dialog. That dialog's callbacks either grant
 * extra moves, time or a bomb freeze and return the screen to Idle, or report a loss through the
 * caller's handler. The fields state, Board.Locked, timer and the skip-cascade flags carry the
 * shared state between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Lime;
using Match.Testing;
using Yuzu;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		private void UpdateFrozenTimeVisuals()
		{
			// percent is the remaining freeze time as a fraction of the eternal-freeze amount, and
			// tier counts how many thresholds in frozenTimeTiers it meets or exceeds.
			float percent = timeFrozenSecondsLeft / The.Config.EternalFreezeExtraTime;
			int tier = frozenTimeTiers.Count(t => percent >= t);

			// At tier 0 no threshold is met and the current visuals are left as they are.
			if (tier <= 0)
				return;
			// Tier 3 has its own animation name; any lower tier plays a transition named after the
			// tier above it, so tier 2 plays "3to2" and tier 1 plays "2to1".
			if (tier == 3)
			{
				Root["EternalFreezeFX"].SwitchAnimation("Tier3", "Tier");
				return;
			}
			Root["EternalFreezeFX"].SwitchAnimation($"{(tier + 1)}to{tier}", "Tier");
		}

		protected virtual void OnFinishTurns()
		{
			// Only a positive count from SpecialLosingEffect blocks spawning, sets the shake
			// target and plays the quake sound; a zero count leaves everything untouched.
			if (Board.SpecialLosingEffect(noTimeBombsAndBonuses: true) > 0)
			{
				Board.BlockSpawn(false);
				targetShakeAmplitude = 7;
				The.SoundManager.PlaySound("GemsFallQuake");
			}
		}

		protected virtual void RunLevelTransition(bool softTransition, string t1, string t2, bool showScore, bool showGoals)
		{
			// The base version ignores the soft-transition, score and goals flags and forwards
			// only the two strings.
			TryLevelTransition(t1, t2);
		}

		protected virtual void HandleWonFinishPowerUps(float delta)
		{
			// While a skip is requested, elapsed time is multiplied, so the pause between fired
			// power-ups runs out sooner.
			float skipSpeed = 1f;
			if (skipFinalCascadeRequested)
				skipSpeed = skipFinalCascadeSpeedMultiplier;

			timer -= delta * skipSpeed;
			// Each step needs three things: the timer has run out, the field is static, and no
			// flying animation is still running.
			if (timer <= 0 && Board.IsFieldStatic2())
			{
				if (!flyingAnimsContainer.Nodes.Any(n => n.DefaultAnimation.IsRunning))
				{
					// When the fast-win cheat is set, or FireRandomPowerUp returns false, the
					// board is unlocked just long enough to check LockControl; Win runs only if
					// that returns false, and the board is locked again afterwards.
					if (forceCheatWinFast || !Board.FireRandomPowerUp())
					{
						Board.Locked = false;
						if (!Board.LockControl())
						{
							Win();
						}

						Board.Locked = true;
					}

					// The next step comes after a random 0.3 to 0.6 second delay drawn from the
					// logic RNG. The delay is reset whenever the field was static and no flying
					// animation was running.
					timer = Mathf.RandomFloat(Toolbox.LogicRng, 0.3f, 0.6f);
				}
			}
		}

		protected virtual void PerfectMatch()
		{
			Root["PerfectMatch"].RunAnimation("Start");
			// The voice line plays only when the VO bundle attaches; the animation and the score
			// bonus happen either way.
			if (DLCBundles.VO.Attach())
				PlayVoice("PerfectMatch");
			Board.AddScoreGeneric(The.Config.PerfectMatchScore);
		}

		protected virtual void ExpandFinalCascadeIfNecessary()
		{
			// Do nothing by default
		}

		/// <summary>
		/// For each goal this computes three numbers: value, which decides winning; goalValue, the
		/// target; and toShow, which drives the display and defaults to value. It can only clear
		/// wonConditions, never set it. playingExtraAnimation comes in by value and is returned,
		/// possibly set to true by the Cornerstone or Walls branch.
		/// </summary>
		private bool UpdateGoals(bool playingExtraAnimation, ref bool wonConditions)
		{
			foreach (var goal in goals)
			{
				int value = 0;
				int toShow = -1;
				int goalValue = 0;

				switch (goal.Key)
				{
					case GoalType.Score:
						value = Board.Score;
						goalValue = info.scoreGoal;
						break;

					case GoalType.LineBomb:
						value = Board.ExplodedLineBombs;
						goalValue = info.lineBombGoal;
						break;

					case GoalType.AreaBomb:
						value = Board.ExplodedAreaBombs;
						goalValue = info.areaBombGoal;
						break;

					case GoalType.Ice:
						value = Board.IceCubesBroken;
						goalValue = info.iceBreakGoal;
						break;

					case GoalType.Trash:
						value = Board.TrashDestroyed;
						goalValue = info.destroyTrashGoal;
						break;

					case GoalType.MatchAround:
						// Count-down goals measure progress as the target minus what is still on
						// the board; a goal of 10 with 3 left gives value 7.
						value = matchAroundGoal - Board.NumMatchArounds(localOnLongboard: false);
						goalValue = matchAroundGoal;
						break;

					case GoalType.HiddenObject:
						value = hiddenObjectGoal - Board.NumHiddenObjects(false);
						toShow = collectedHiddenObjects;
						goalValue = hiddenObjectGoal;
						break;

					case GoalType.Cornerstone:
						value = deliverStoneGoal - Board.NumCornerstones(localOnLongboard: false, localOnBoardExclusive: false, countBlockedByLock: true);
						toShow = droppedStones;
						goalValue = deliverStoneGoal;
						// The extra animation moves forward one stage per call, and only while it
						// is idle. It stops at the smaller of the dropped-stone count and
						// extraAnimationStages.
						if (extraAnimation != null)
						{
							if (IsExtraAnimationPlaying())
							{
								playingExtraAnimation = true;
							}
							else if (currentExtraAnimationStage < toShow && currentExtraAnimationStage < extraAnimationStages)
							{
								currentExtraAnimationStage++;
								AdvanceExtraAnimation();
								playingExtraAnimation = true;
							}

							// Highlighting needs both a playing animation and a met goal; when the
							// animation is not playing it is unhighlighted.
							if (playingExtraAnimation)
							{
								if (value >= goalValue)
								{
									HighlightExtraAnimation();
								}
							}
							else
							{
								UnhighlightExtraAnimation();
							}
						}
						break;

					case GoalType.Walls:
						value = clearWallsGoal - Board.NumSpecialWalls();
						goalValue = clearWallsGoal;
						if (extraAnimation != null)
						{
							// When NewSO returns true, the new-walls variant decides both
							// advancing and playing. Otherwise the stage limit is the number of
							// wall stages cleared so far, totalWallStages minus those remaining.
							if (NewSO())
							{
								TryAdvanceExtraAnimationWithNewWalls();
								playingExtraAnimation = IsExtraAnimationWithNewWallsPlaying();
							}
							else if (IsExtraAnimationPlaying())
							{
								playingExtraAnimation = true;
							}
							else
							{
								var gameGoalStages = totalWallStages - Board.NumWallStages();
								if (currentExtraAnimationStage < gameGoalStages && currentExtraAnimationStage < extraAnimationStages)
								{
									currentExtraAnimationStage++;
									AdvanceExtraAnimation();
									playingExtraAnimation = true;
								}
							}

							if (playingExtraAnimation)
							{
								if (value >= goalValue)
								{
									HighlightExtraAnimation();
								}
							}
							else
							{
								UnhighlightExtraAnimation();
							}
						}
						break;

					case GoalType.Tile:
						value = clearTilesGoal - Board.NumArmoredTiles(localOnLongboard: false, countBlockedByLock: true);
						goalValue = clearTilesGoal;
						break;

					case GoalType.Carpet:
						value = spreadCarpetGoal - Board.NumCellsWithoutCarpet(false, true);
						goalValue = spreadCarpetGoal;
						break;

					case GoalType.Tech:
						value = GetTechScore(false);
						toShow = displayTechScore;
						goalValue = info.engineeringGoal;
						// The truck fill is the share of the goal reached; the cast to float
						// avoids integer division.
						UpdateResourceTrucks((float)GetTechScore(false) / info.engineeringGoal);
						break;

					case GoalType.Sci:
						value = GetSciScore(false);
						toShow = displaySciScore;
						goalValue = info.scienceGoal;
						UpdateResourceTrucks((float)GetSciScore(false) / info.scienceGoal);
						break;

					case GoalType.Art:
						value = GetArtScore(false);
						toShow = displayArtScore;
						goalValue = info.aestheticsGoal;
						UpdateResourceTrucks((float)GetArtScore(false) / info.aestheticsGoal);
						break;

					case GoalType.BlockerBomb:
						value = Board.BlockerBombsDestroyed;
						goalValue = info.blockerBombGoal;
						break;

					case GoalType.Desert:
						value = Board.NumDesertPieces(false);
						// The target is twice the current count, so any positive count stays below
						// it; 5 pieces gives a target of 10. With zero pieces both are 0 and the
						// goal counts as met.
						goalValue = value * 2;
						break;

					case GoalType.Lightning:
						value = Board.FlashItemsDestroyed;
						goalValue = info.lightningGoal;
						break;

					case GoalType.Walker:
						value = Board.InitialPathsCount - Board.Paths.Count;
						toShow = walkersCollected;
						goalValue = Board.InitialPathsCount;
						break;

					case GoalType.BakingMold:
						value = info.BakingMoldGoal - Board.GetAllBakingMolds().Length;
						toShow = info.BakingMoldGoal - Board.GetAllBakingMolds().Length;
						goalValue = info.BakingMoldGoal;
						break;

					case GoalType.Generator:
						value = collectedGeneratorItems;
						goalValue = info.GeneratorGoal;
						break;

					case GoalType.Obstacle:
						value = info.ObstacleGoal - Board.ObstaclesAmount();
						goalValue = info.ObstacleGoal;
						break;

					case GoalType.WrappedCandy:
						value = Board.InitialWrappedCandiesCount - Board.NumAlivedWrappedCandies();
						toShow = Board.CollectedWrappedCandies;
						goalValue = Board.InitialWrappedCandiesCount;
						break;

					case GoalType.Sticker:
						value = info.StickerGoal - Board.StickersAmount();
						goalValue = info.StickerGoal;
						break;
				}

				// Marble goals override whatever the switch set: value and toShow both come from
				// matchedMarbles for the goal's kind, and the target comes from marbleGoals at the
				// goal's index.
				if (goal.Key.IsMarbleGoal())
				{
					ItemKind kind = goal.Key.GetMarbleGoalKind();
					int matched = matchedMarbles[(int)kind];
					toShow = matched;
					value = matched;
					goalValue = info.marbleGoals.Goals[goal.Key.GetMarbleGoalIndex()];
				}

				if (toShow == -1)
				{
					toShow = value;
				}

				if (value < goalValue)
				{
					wonConditions = false;
					// During bot runs an unmet goal resets its icon group to "Def" on every call.
					if (Bot.Running)
					{
						goal.Value["IcoGoalGroup"].RunAnimation("Def");
					}
				}

				// Display completion uses toShow rather than value, and any win cheat counts the
				// goal as reached. goalReached makes "Complete" play only once per goal.
				if (toShow < goalValue && !AnyWinCheatUsed())
				{
					goalIncomplete.Add(goal.Key);
				}
				else if (!goalReached.Contains(goal.Key))
				{
					goal.Value["IcoGoalGroup"].RunAnimation("Complete");
					goalReached.Add(goal.Key);
				}

				// goalScores caches the last displayed remaining count, with -1 meaning never
				// shown. calcValue is floored at 0, so a target of 20 with 23 shown displays 0.
				int prevValue = goalScores.TryGetValue(goal.Key, out int v) ? v : -1;
				int calcValue = Math.Max(0, (goalValue - toShow));
				if (prevValue != calcValue)
				{
					goal.Value["GoalsText"].Text = calcValue.Localize();
					// The "Update" pulse is skipped on the first display, for the resource and
					// Cornerstone goals, and while the icon is already animating.
					if (prevValue != -1 && goal.Key != GoalType.Tech 
							&& goal.Key != GoalType.Sci && goal.Key != GoalType.Art
							&& goal.Key != GoalType.Cornerstone &&
							!goal.Value["IcoGroup"].DefaultAnimation.IsRunning)
					{
						goal.Value["IcoGroup"].RunAnimation("Update");
					}

					goalScores[goal.Key] = calcValue;
				}
			}

			return playingExtraAnimation;
		}

		private IEnumerator<object> EndOfLimitsDialogShow()
		{
			// This coroutine runs a series of waits in order. It yields each visible generator
			// camera photo to the task runner, then waits until this screen is the top dialog. It
			// stops music and ambient sound, waits for flying items and dying match-arounds,
			// pauses half a second, and only then raises ShowEndOfLimits.
			foreach (var camera in Board.HitedGeneratorCameraPhotos)
			{
				if (camera != null && camera.GloballyVisible)
				{
					yield return camera;
				}
			}

			yield return Task.WaitWhile(() => !IsTopDialog());

			The.SoundManager.StopMusic();
			The.SoundManager.StopAmbient();
			
			// Yielding null waits one frame, so the loop rechecks every frame.
			while (Root.Tasks.AnyTagged(itemFlyingToGoalTag) || Board.DyingMatchArounds > 0)
			{
				yield return null;
			}

			yield return 0.5f;

			ShowEndOfLimits.SafeInvoke();
		}

		/// <summary>
		/// Показывет диалог окончания ходов/времени
		/// </summary>
		private void InvokeEndOfLimitsDialog(EndOfLimits.Type losingType, Action<bool> loseHandler)
		{
			// The state becomes AboutToLose before anything else. In a bot run the handler is
			// called with true straight away and no dialog opens.
			state = State.AboutToLose;
			if (Bot.Running)
			{
				loseHandler.Invoke(true);
				return;
			}

			CloseCiapPopup();
			// The positional callbacks in order are: use an owned power-up, decline, wheel extra
			// moves, wheel extra time, wheel bomb freeze, and a final one that calls the handler
			// with true.
			new EndOfLimits(city, losingType, this, 
				spentOnWheel =>
				{
					powerUpUsageStatistics.SpentOnWheels += spentOnWheel;
					if (losingType == EndOfLimits.Type.Moves)
					{
						// Math.Max keeps the stored count from going below zero, even when none
						// was owned.
						The.Progress.PowerUpExtraMovesCount = Math.Max(The.Progress.PowerUpExtraMovesCount - 1, 0);
						DataTrackingPowerUpUseEvent(PowerUpType.ExtraMoves, SpendBoosterType.Standart, 0);

						The.ApplicationData.Save();
						SetupExtraMovesPanel();
						// The moves and time branches unlock the board and return to Idle; the
						// bomb branch only runs the freeze effect.
						turnLimit += The.Config.ExtraMovesPowerUpGain;
						LimitsGroup["IconMoves/AddFX"].RunAnimation("Start");
						The.SoundManager.PlaySound("+5Moves");
						Board.Locked = false;
						state = State.Idle;
						idleUpdatesBeforeTutorialCheck = 4;
					}
					else if (losingType == EndOfLimits.Type.Time)
					{
						The.Progress.PowerUpExtraTimeCount = Math.Max(The.Progress.PowerUpExtraTimeCount - 1, 0);
						DataTrackingPowerUpUseEvent(PowerUpType.ExtraTime, SpendBoosterType.Standart, 0);

						AddExtraTime(The.Config.TimePurchasingWhenLosing);
						LimitsGroup["IconTime/AddFX"].RunAnimation("Start");
						The.SoundManager.PlaySound("+5Moves");
						The.ApplicationData.Save();
						SetupExtraTimePanel();
						var powerUpWidget = FindButtonForPowerUp(PowerUpType.ExtraTime);
						if (powerUpWidget != null)
						{
							UpdatePowerUpCount(powerUpWidget, PowerUpType.ExtraTime);
						}
						Board.Locked = false;
						state = State.Idle;
						idleUpdatesBeforeTutorialCheck = 4;
					}
					else if (losingType == EndOfLimits.Type.Bomb)
					{
						The.Progress.PowerUpFreezerCount = Math.Max(The.Progress.PowerUpFreezerCount - 1, 0);
						DataTrackingPowerUpUseEvent(PowerUpType.BombFreeze, SpendBoosterType.Standart, 0);

						The.ApplicationData.Save();
						var powerUpWidget = FindButtonForPowerUp(PowerUpType.BombFreeze);
						if (powerUpWidget != null)
						{
							UpdatePowerUpCount(powerUpWidget, PowerUpType.BombFreeze);
						}

						var bomb = FindButtonForPowerUp(PowerUpType.BombFreeze);
						// If no power-up button is found, buttonsContainer serves as the effect
						// origin. This path passes 5, while the wheel path passes the wheel
						// amount.
						RunBombFreezeEffect(bomb ?? buttonsContainer, 5);
					}

					forceCheatLose = false;
					if (!info.noMusic)
					{
						StartMusic();
					}
				},
				spentOnWheel =>
				{
					// With infinite lives active and lives below the maximum, one life is added
					// before the handler is called with false.
					if (The.Progress.InfiniteLives() && The.Progress.Lives < The.Progress.GetMaxLives())
					{
						The.Progress.AddLives(1);
					}
					loseHandler.Invoke(false);
					powerUpUsageStatistics.SpentOnWheels += spentOnWheel;
				},
				(spentOnWheel, amount) =>
				{
					DataTrackingPowerUpUseEvent(PowerUpType.ExtraMoves, SpendBoosterType.Wheel, spentOnWheel);

					turnLimit += amount;
					LimitsGroup["IconMoves/AddFX"].RunAnimation("Start");
					The.SoundManager.PlaySound("+5Moves");
					Board.Locked = false;
					state = State.Idle;
					idleUpdatesBeforeTutorialCheck = 4;
					if (!info.noMusic)
					{
						StartMusic();
					}
				},
				(spentOnWheel, amount) =>
				{
					DataTrackingPowerUpUseEvent(PowerUpType.ExtraTime, SpendBoosterType.Wheel, spentOnWheel);

					// A wheel time reward equal to the eternal-freeze amount switches to eternal
					// freeze instead of plain extra time. The frozen time is added to any that
					// remains, or set outright when none is left.
					if (amount == The.Config.EternalFreezeExtraTime)
					{
						timeLimit += 0.01f;
						timeFrozen = TimeFrozenType.EternalFreeze;
						if (timeFrozenSecondsLeft > 0)
						{
							AddFrozenTime(amount);
						}
						else
						{
							SetFrozenTime(amount);
						}

						if (extraTimePanelVisible)
						{
							extraTimePanelVisible = false;
							Root["ExtraTimeGroup"].RunAnimation("Hide");
						}

						var finalPowerUp1 = finalPowerUp;
						// A pending frozen-time final power-up is reset, since eternal freeze is
						// now active.
						bool checkFinalPowerUp = finalPowerUp1 != null && finalPowerUp1.Value == PowerUpType.FrozenTime;
						if (checkFinalPowerUp)
						{
							ResetFinalPowerUp();
						}

						Root["EternalFreezeFX"].RunAnimation("Start");
						// The effect starts at Tier3, which UpdateFrozenTimeVisuals later steps
						// down as the freeze time falls.
						Root["EternalFreezeFX"].SwitchAnimation("Tier3", "Tier");
						LimitsGroup.RunAnimation("Show", "EternalFreezeAni");
						The.SoundManager.PlaySound("TimeFreeze");
					}
					else
					{
						AddExtraTime(amount);
						LimitsGroup["IconTime/AddFX"].RunAnimation("Start");
					}

					Board.Locked = false;
					state = State.Idle;
					idleUpdatesBeforeTutorialCheck = 4;
					if (!info.noMusic)
					{
						StartMusic();
					}
				},
				(spentOnWheel, amount) =>
				{
					DataTrackingPowerUpUseEvent(PowerUpType.BombFreeze, SpendBoosterType.Wheel, spentOnWheel);

					var bomb = FindButtonForPowerUp(PowerUpType.BombFreeze);
					RunBombFreezeEffect(bomb ?? buttonsContainer, amount);
					state = State.Idle;
					idleUpdatesBeforeTutorialCheck = 4;
					if (!info.noMusic)
					{
						StartMusic();
					}
				},
				spentOnWheel =>
				{
					loseHandler.Invoke(true);
					powerUpUsageStatistics.SpentOnWheels += spentOnWheel;
				},
				level: LevelIdentity == null ? -1 : LevelIdentity.Index,
				subLevel: LevelIdentity == null ? -1 : LevelIdentity.SubIndex,
				rewardVideoWatched: RewardVideoWatched);

			// An open exit confirmation is closed, the in-game menu hidden and its flag cleared,
			// leaving the new dialog as the only one.
			var confirmation = Dialog.VisibleDialogs
				.OfType<ExitConfirmation>()
				.FirstOrDefault();
			if (confirmation != null)
			{
				confirmation.Close("");
				inGameMenuControl.Hide();
				inExitConfirmation = false;
			}
		}

		protected virtual void HandleFinishPowerUpsButton()
		{
			// The stopwatch is created on the first call and reused. The skip group is shown once,
			// on the first tap or once the autoshow time has passed.
			if (skipFinalCascadeAutoshowTimer == null)
			{
				skipFinalCascadeAutoshowTimer = Stopwatch.StartNew();
			}

			if (The.Window.Input.WasKeyPressed(Key.Mouse0)
				|| skipFinalCascadeAutoshowTimer.Elapsed.TotalSeconds >= skipFinalCascadeAutoshowSeconds)
			{
				skipFinalCascadeAutoshowTimer.Stop();
				if (skipFinalCascadeGroup == null)
				{
					// screenTappedOnCascade blocks the button until a later call clears it. After
					// an autoshow the stopped stopwatch stays past the limit, so the very next
					// call clears it; after an early tap only another tap does.
					screenTappedOnCascade = true;
					skipFinalCascadeGroup = Root["SkipFinalCascade"];
					skipFinalCascadeGroup.RunAnimation("Show");
					skipFinalCascadeButton = skipFinalCascadeGroup["SkipCascadeButton"];
					skipFinalCascadeButton.Clicked += () =>
					{
						if (!screenTappedOnCascade && !skipFinalCascadeRequested)
						{
							skipFinalCascadeGroup.RunAnimation("Hide");

							// A skip hooks an extra Root update, sets the flag so it happens only
							// once, and stores the effects volume in preCascadeVolume before
							// cutting it to a tenth.
							Root.Updating += UpdateRootOnSkipCascade;
							skipFinalCascadeRequested = true;
							preCascadeVolume = AudioSystem.GetGroupVolume(AudioChannelGroup.Effects);
							AudioSystem.SetGroupVolume(AudioChannelGroup.Effects, preCascadeVolume / 10f);
						}
					};
				}
				else
				{
					screenTappedOnCascade = false;
				}
			}
		}

		void UpdateRootOnSkipCascade(float delta)
		{
			// The multiplied delta is split into steps of at most about 0.03 seconds. A delta of
			// 0.1 gives 3 steps of 0.03 and a remainder of about 0.01; a delta of 0.02 gives one
			// step of 0.02 and no remainder.
			delta *= skipFinalCascadeSpeedMultiplier;
			float maxDelta = Mathf.Clamp(delta, 0, 0.0300003f);
			int numIters = (int)(delta/maxDelta);
			float rem = delta - maxDelta * numIters;

			for (int i = 0; i < numIters; ++i)
			{
				// The board behaviour node is updated here only when LegacyBoardUpdates is off.
				if (!LegacyBoardUpdates)
				{
					Board.UpdateBehaviourNode.Update(maxDelta);
				}

				if (Root.GloballyVisible)
				{
					Root.DefaultAnimation.Advance(maxDelta);
					for (Node node = Root.FirstChild, next; node != null; node = next)
					{
						// next is read before updating the node, so a node that removes itself
						// does not break the walk.
						next = node.NextSibling;
						NodeCompatibilityExtensions.Update(node, maxDelta);
					}
				}
			}

			if (rem > 0)
			{
				if (!LegacyBoardUpdates)
				{
					Board.UpdateBehaviourNode.Update(rem);
				}

				if (Root.GloballyVisible)
				{
					Root.DefaultAnimation.Advance(rem);
					for (Node node = Root.FirstChild, next; node != null; node = next)
					{
						next = node.NextSibling;
						NodeCompatibilityExtensions.Update(node, rem);
					}
				}
			}
		}

		protected virtual void FireBoardStartDataTrackingEventForCruiseShipIfNecessary()
		{
			// should be overriden by child classes
		}

		protected virtual void FireBoardCompleteDataTrackingEventForCruiseShip()
		{
			// should be overriden by child classes
		}

		protected void CallLevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			// The play summary is refreshed before either BeforeLevelComplete or LevelComplete
			// runs.
			UpdateLevelPlaySummary();

			BeforeLevelComplete?.Invoke(won, lose, replay, loseWithoutLosingLife);
			LevelComplete(won, lose, replay, loseWithoutLosingLife);
		}

		bool PlayGummyDropEffect()
		{
			// Does the same as OnFinishTurns and also plays a voice line, shows the message and
			// adds the bonus score. Returns whether the effect was triggered.
			if (Board.SpecialLosingEffect(noTimeBombsAndBonuses: true) > 0)
			{
				Board.BlockSpawn(false);
				targetShakeAmplitude = 7;
				The.SoundManager.PlaySound("GemsFallQuake");
				PlayVoice("GirlCheering/GummyDrop");
				Root["Messages"]["GummyDrop"].RunAnimation("Start");
				Board.AddScoreGeneric(The.Config.GummyDropScore);
				return true;
			}

			return false;
		}
	}
}
