/*
 * Handles board events for the game screen: detecting when no moves remain and reshuffling,
 * spending or buying the extra-moves and extra-time power-ups, flying collected items to their
 * goals, and counting play statistics in LevelPlaySummary. Several statistics handlers return
 * early once the summary has been collected or when the testing bot made the turn. Reshuffling
 * runs through the shared state field: CheckNoMoves sets State.Reshuffling and may freeze time,
 * and ReshuffleCoroutine restores State.Idle once the board is static again. OnPowerUpApplied
 * records the last power-up used, and OnFinalPowerUpChanged checks that record against the
 * previous suggestion and then clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using Lime;
using Match.BoardItems;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Widget = Lime.Widget;
using Match.Advertisement;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// The first three guards skip everything, statistics included: a squeezed board, a
		/// longboard whose local goals are all done, or a bot test turn outside spawn mode.
		/// </summary>
		private void CheckNoMoves(bool noMoves)
		{
			if (Board.IsSqueezed)
			{
				return;
			}

			if (Board.IsLongboard && GetAreAllLongboardLocalGoalsComplete())
			{
				return;
			}

			if (Match.Testing.Bot.MadeTestTurn && !Match.Testing.Bot.SpawnModeOn)
			{
				return;
			}

			if (state == State.Idle)
			{
				// Counts a lack-of-moves situation only when idle and fewer than three moves were
				// found: 2 found moves adds 1, 3 adds 0.
				LevelPlaySummary.LackOfMovesSituationsCount += Board.foundMoves.Count < 3 ? 1 : 0;
			}

			if (!noMoves)
			{
				// When moves exist, mid-game tutorials are checked only while idle and after the
				// idle counter reaches zero; an unfinished tutorial moves the screen into
				// State.Tutorial and hides match tips.
				if (state == State.Idle && idleUpdatesBeforeTutorialCheck == 0)
				{
					inGameTutorial.ShowMidGameTutorialsIfRequired();

					if (!inGameTutorial.IsComplete)
					{
						state = State.Tutorial;
						Board.SuppressMatchTips = true;
					}
				}

				return;
			}

			// Keeps a second reshuffle from starting while one is running or while the level is
			// changing.
			if (state == State.Reshuffling || LevelTransitionInProcess)
			{
				return;
			}

			// Temporarily froze time while field is static
			if (timeFrozen == TimeFrozenType.None)
			{
				// Freezes only when no freeze is active, so the coroutine's later reset to None
				// cannot cancel a freeze of another kind.
				timeFrozen = TimeFrozenType.Temporarily;
			}

			LevelPlaySummary.ShufflesCount++;

			// The state is set before the coroutine is queued, so repeated calls in the meantime
			// stop at the reshuffle guard above.
			state = State.Reshuffling;
			Board.PowerUpMode = null;
			numShuffles += 1;

			Root.Tasks.Add(
				ReshuffleCoroutine(),
				null
			);
		}

		/// <summary>
		/// Waits for a static field before shuffling so moving items are not rearranged; a shuffle
		/// that fails without allowing matches marks the level as stuck, and the second wait lets
		/// the shuffle settle before play returns to Idle.
		/// </summary>
		private IEnumerator<object> ReshuffleCoroutine()
		{
			yield return Task.WaitWhile(() => !Board.IsFieldStatic2());

			if (!Board.Shuffle(allowMatches: false))
			{
				isStuck = true;
			}

			// Lifts only the temporary freeze set by CheckNoMoves, leaving other freeze kinds in
			// place.
			if (timeFrozen == TimeFrozenType.Temporarily)
			{
				timeFrozen = TimeFrozenType.None;
			}

			yield return Task.WaitWhile(() => !Board.IsFieldStatic2());

			state = State.Idle;
		}

		/// <summary>
		/// The slow-down effect applies only while a turn is being processed.
		/// </summary>
		private void UpdateTimeLimit()
		{
			if (state == State.TurnProcessing)
			{
				SlowDownEffect();
			}
		}

		/// <summary>
		/// Sets the same target amplitude of 5 as ShakeCurrentGoalNodes.
		/// </summary>
		private void ShakeLimitGroup()
		{
			targetShakeAmplitude = 5;
		}

		private void ShakeCurrentGoalNodes()
		{
			targetShakeAmplitude = 5;
		}

		/// <summary>
		/// Returns only the ad share event from the out parameter; the call's own return value is
		/// not used here.
		/// </summary>
		private string ShouldShowExtraMovesPowerUpAd()
		{
			Match.Advertisement.InLevelPowerUpAdvertisement.ShouldShowAdOnCurrentLevel(LevelIdentity, hasAdWatchedOnStartLevel, out var adShareEvent);
			return adShareEvent;
		}

		private bool ShouldShowExtraTimePowerUp(PowerUpType p)
		{
			// Offers the helper only when the player owns none of this power-up and at least one
			// cell exists where it could apply.
			return PowerUps.GetCount(p, null) == 0 && GetCellsForPowerUp(p).Any();
		}

		private void OnExtraMovesPowerUpHelperClick()
		{
			// Turns left is clamped at zero: a limit of 20 with 22 turns made gives 0, and with a
			// static field the click is ignored.
			int turnsLeft = Math.Max(turnLimit - Board.TurnsMade, 0);

			if (turnsLeft == 0 && Board.IsFieldStatic())
			{
				return;
			}

			// An owned power-up is spent at once: one is taken from the stock,
			// ExtraMovesPowerUpGain is added to the turn limit, the panel is hidden and progress
			// is saved.
			if (The.Progress.PowerUpExtraMovesCount > 0)
			{
				The.Progress.PowerUpExtraMovesCount--;

				DataTrackingPowerUpUseEvent(PowerUpType.ExtraMoves, SpendBoosterType.Standart);

				turnLimit += The.Config.ExtraMovesPowerUpGain;
				ResetFinalPowerUp();

				LimitsGroup["IconMoves/AddFX"].RunAnimation("Start");

				The.SoundManager.PlaySound("+5Moves");

				extraMovesPanelVisible = false;
				Root["ExtraMovesGroup"].RunAnimation("Hide");

				The.ApplicationData.Save();
			}
			else
			{
				{
					// Without stock, the helper is hidden and a purchase dialog opens; its
					// callback only adds and saves the bought quantity and rebuilds the panel, so
					// the player must click again to use one.
					HidePowerUpHelper(true, true);
					PowerUps.ShowPurchaseDialog(city, PowerUpType.ExtraMoves, delegate (int quantity, int price)
					{
						The.Progress.PowerUpExtraMovesCount += quantity;
						The.ApplicationData.Save();

						SetupExtraMovesPanel();

						// Tier is reported one-based, and a negative tier is reported as 0: tier 2
						// gives 3, tier -1 gives 0.
						DataTracking.FireEventBuyPowerup(price, PowerUps.GetDataTrackingName(PowerUpType.ExtraMoves), quantity, "level", city, LevelTitle, Tier >= 0 ? Tier + 1 : 0, SurpriseReward, info.Hash, GetCurrentLevelHelper());

						if (finalPowerUp == PowerUpType.ExtraMoves)
						{
							FirePowerupHelperEvent(finalPowerUp.Value, "purchase", "");
						}
					}, shopHandler: null, allowMinimalCoinPack: The.Config.AllowMinimalCoinPackInContextSensitiveIAPsOnGameScreen != 0, useCompactShopInfo: true);
				}
			}
		}

		private void OnExtraTimePowerUpHelperClick()
		{
			// Refused when the level has no time limit or is in any of the three won states.
			if (timeLimit <= 0 || state == State.Won || state == State.WonConvertTurnsOrTime || state == State.WonFinishPowerUps)
			{
				return;
			}

			// Mirrors the extra-moves branch, but adds ExtraTimePowerUpGain seconds through
			// AddExtraTime instead of raising the turn limit.
			if (The.Progress.PowerUpExtraTimeCount > 0)
			{
				The.Progress.PowerUpExtraTimeCount--;

				DataTrackingPowerUpUseEvent(PowerUpType.ExtraTime, SpendBoosterType.Standart);

				AddExtraTime(The.Config.ExtraTimePowerUpGain);
				ResetFinalPowerUp();

				LimitsGroup["IconTime/AddFX"].RunAnimation("Start");

				The.SoundManager.PlaySound("+5Moves");

				extraTimePanelVisible = false;
				Root["ExtraTimeGroup"].RunAnimation("Hide");

				The.ApplicationData.Save();
			}
			else
			{
				{
					HidePowerUpHelper(true, true);
					PowerUps.ShowPurchaseDialog(city, PowerUpType.ExtraTime, delegate (int quantity, int price)
					{
						The.Progress.PowerUpExtraTimeCount += quantity;
						The.ApplicationData.Save();

						SetupExtraTimePanel();

						DataTracking.FireEventBuyPowerup(price, PowerUps.GetDataTrackingName(PowerUpType.ExtraTime), quantity, "level", city, LevelTitle, Tier >= 0 ? Tier + 1 : 0, SurpriseReward, info.Hash, GetCurrentLevelHelper());

						if (finalPowerUp == PowerUpType.ExtraTime)
						{
							FirePowerupHelperEvent(finalPowerUp.Value, "purchase", "");
						}
					}, shopHandler: null, allowMinimalCoinPack: The.Config.AllowMinimalCoinPackInContextSensitiveIAPsOnGameScreen != 0, useCompactShopInfo: true);
				}
			}
		}

		private void ShowDecorativeItemCollectedAnimation(Vector2 pos, ItemKind type)
		{
			LevelPlaySummary.MarblesMatched++;

			// The match is counted before the flight starts; Advance(0) starts the task in the
			// current frame.
			Root.Tasks.Add(FlyResTask(pos, type), itemFlyingToGoalTag).Advance(0);
		}

		private void ShowStoneCollectedAnimation(Vector2 pos)
		{
			Root.Tasks.Add(FlyStoneTask(pos), itemFlyingToGoalTag).Advance(0);
		}

		private void OnCornerstoneCollected(Item item)
		{
			// The spawned count is lowered before the shared collection handler runs.
			Board.SpawnedDecorativeItems--;
			OnDecorativeItemCollected(item);
		}

		private void OnSpawnedDecorativeLiteItemCollected(Item item)
		{
			Board.SpawnedDecorativeLiteItems--;
			OnDecorativeLiteItemCollected(item);
		}

		private void OnSpawnedTicketManiaItemCollected(Item item)
		{
			Board.SpawnedTicketManiaItems--;
			OnTicketManiaItemCollected(item);
		}

		private bool OnStoneCollected(Vector2 pos, ItemKind type)
		{
			// Passes the same values to OnMarbleCollected with the argument order swapped.
			return OnMarbleCollected(type, pos);
		}

		private void OnHiddenObjectCollected(HiddenObject ho)
		{
			// A regular hidden object with a visual flies a clone to the goal, and the original's
			// visual is cleared; other hidden objects are counted here at once.
			if (ho.Type == HiddenObjectType.Regular && ho.Visual != null)
			{
				var anim = ho.Visual.Clone() as Widget;
				ho.Visual = null;
				Root.Tasks.Add(FlyHiddenObjectTask(ho, anim), itemFlyingToGoalTag).Advance(0);
			}
			else
			{
				collectedHiddenObjects++;
			}
		}

		private void OnGeneratorItemCollected(Vector2 position, string animation, bool isTesting)
		{
			// In testing the item counts at once; otherwise it counts only after its score has
			// flown to the goal. Since the check is >=, each collection at or past GeneratorGoal
			// calls DestroyGenerators again.
			if (isTesting)
			{
				collectedGeneratorItems++;
				if (collectedGeneratorItems >= info.GeneratorGoal)
				{
					Board.DestroyGenerators();
				}
			}
			else
			{
				Root.Tasks.Add(FlyGeneratorScoreTask(position, animation).ContinueWith(() =>
				{
					collectedGeneratorItems++;
					if (collectedGeneratorItems >= info.GeneratorGoal)
					{
						Board.DestroyGenerators();
					}
				}), itemFlyingToGoalTag);
			}
		}

		private Dictionary<GoalType, int> GetGoalStorage()
		{
			// Keeps only positive scores; resource goals are divided by the cost for their
			// resource level, others by 1, with at least 1: score 250 at cost 100 gives 2, score
			// 50 gives 1.
			var goalStorage = goalScores
				.Where(goalScore => goalScore.Value > 0)
				.ToDictionary(goalScore => goalScore.Key, goalScore => Math.Max(goalScore.Value / (goalScore.Key.IsResourceGoal() ? costFromLevel[GetResourceLevelByGoalType(goalScore.Key)] : 1), 1));

			return goalStorage;
		}

		private void OnKiteGeneratorLaunched(int count)
		{
			LevelPlaySummary.KiteGeneratorLaunches += count;
		}

		private void AddFlyingTimeAnimation(Vector2 pos)
		{
			// Time bonuses fly only while idle or processing a turn.
			if (state != State.Idle && state != State.TurnProcessing)
			{
				return;
			}

			var resIcon = Root["TimeFlyingTarget"];

			var anim = flyingTimeProto.Clone() as Widget;
			flyingAnimsContainer.AddNode(anim);
			var spline = anim["Spline"];
			// Start and end points are converted into the container's space and expressed as
			// fractions of the spline size; the end is the centre of the time icon.
			spline.Find<SplinePoint>("Start").Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			spline.Find<SplinePoint>("End").Position = resIcon.CalcTransitionToSpaceOf(flyingAnimsContainer) * (resIcon.Size * 0.5f) / spline.Size;

			anim.Update(0);
			anim.RunAnimation("Start");
			// The counter tracks flights in progress and drops when each one lands, where 5
			// seconds are added.
			numTimeFlyingAnims++;
			anim.AnimationStopped += () => {
				AddExtraTime(5);

				// To highlight with lighting
				var finalPowerUp = this.finalPowerUp;
				// While frozen time is the suggested power-up, the highlight is retried; if that
				// fails the suggestion is reset.
				if (finalPowerUp == PowerUpType.FrozenTime)
				{
					if (!TryHighlightFreezeTime(out finalPowerUp))
					{
						ResetFinalPowerUp();
					}
				}

				// The extra-time panel hides once the remaining time exceeds what one extra-time
				// power-up would give.
				if (timeLimit > The.Config.ExtraTimePowerUpGain && extraTimePanelVisible)
				{
					extraTimePanelVisible = false;
					Root["ExtraTimeGroup"].RunAnimation("Hide");
				}

				anim.Unlink();
				numTimeFlyingAnims--;

				LimitsGroup["IconTime/AddFX"].RunAnimation("Start");
			};
		}

		private void AddFlyingSurpriseRewardAnimation(IntVector2 coord)
		{
			// The reward is marked collected before the flight starts, and the flight shares the
			// time-flight counter.
			SurpriseRewardCompleted = true;
			Match.SurpriseReward.RewardCollected = true;
			var pos = Board.CellCenter(coord);
			var icon = Root["SurpriseReward"];

			var anim = flyingSurpriseRewardProtoOut.Clone() as Widget;
			flyingAnimsContainer.AddNode(anim);
			var spline = anim["Spline"];
			spline.Find<SplinePoint>("Start").Position = boardContainer.CalcTransitionToSpaceOf(flyingAnimsContainer) * pos / spline.Size;
			spline.Find<SplinePoint>("Target").Position = icon.CalcTransitionToSpaceOf(flyingAnimsContainer) * (icon.Size * 0.5f) / spline.Size;

			anim.Update(0);
			anim.RunAnimation("Born");
			numTimeFlyingAnims++;
			anim.AnimationStopped += () => {
				anim.Unlink();
				numTimeFlyingAnims--;

				var rewardIcon = Root["SurpriseReward"];
				rewardIcon.Visible = true;
				rewardIcon.HitTestTarget = true;

				var infoIfOpenNotCompleted = Match.SurpriseReward.GetMustWinTutorialInfo();
				rewardIcon.Clicked += () => ShowTutorialScene(infoIfOpenNotCompleted, city);

				// The must-win tutorial opens automatically only the first time; afterwards it
				// opens from clicks on the reward icon.
				if (!TutorialTypeExtensions.IsShown(TutorialType.SurpriseRewardMustWin))
				{
					TutorialTypeExtensions.SetAsShown(TutorialType.SurpriseRewardMustWin);
					ShowTutorialScene(infoIfOpenNotCompleted, city);
				}
			};
		}

		private void OnItemDropped(Item item)
		{
			if (levelPlaySummaryCollected || Match.Testing.Bot.MadeTestTurn)
			{
				return;
			}

			// Every dropped item also counts as seen.
			LevelPlaySummary.MarblesSeen++;
			LevelPlaySummary.MarblesDropped++;
		}

		private void OnBonusSpawned(Item item)
		{
			if (levelPlaySummaryCollected || Match.Testing.Bot.MadeTestTurn)
			{
				return;
			}

			// Lightning is recognised by kind before any bonus is checked; bonus types other than
			// the four listed are not counted.
			if (item.kind == ItemKind.FlashBomb)
			{
				LevelPlaySummary.EarnedLightningBonuses++;
				Logger.Write(LogLevel.Info, "Lightning spawned");
			}
			else if (item.bonus == BonusType.HorizontalBomb || item.bonus == BonusType.VerticalBomb)
			{
				LevelPlaySummary.EarnedLinearBonuses++;
				Logger.Write(LogLevel.Info, "Linear bomb spawned");
			}
			else if (item.bonus == BonusType.AreaBomb)
			{
				LevelPlaySummary.EarnedBomb3x3Bonuses++;
				Logger.Write(LogLevel.Info, "Bomb 3x3 spawned");
			}
			else if (item.bonus == BonusType.Kite)
			{
				LevelPlaySummary.EarnedKiteBonuses++;
				Logger.Write(LogLevel.Info, "Kite spawned");
			}
		}

		private void OnBonusesCombined(Item item1, Item item2)
		{
			// The final power-up suggestion is reset before the guard, so this happens on bot
			// turns too.
			ResetFinalPowerUp();

			if (levelPlaySummaryCollected || Match.Testing.Bot.MadeTestTurn)
			{
				return;
			}

			bool isLightning1 = item1.kind == ItemKind.FlashBomb;
			bool isLightning2 = item2.kind == ItemKind.FlashBomb;
			bool hasBonus1 = item1.bonus != BonusType.None;
			bool hasBonus2 = item2.bonus != BonusType.None;

			// Cases are checked in order: two lightnings, lightning with a plain item, two
			// bonuses, then lightning with a bonus. A lightning whose bonus is None combined with
			// a horizontal bomb fails the first three and counts as lightning on bonus.
			if (isLightning1 && isLightning2)
			{
				LevelPlaySummary.UsedLightningOnLightningBonus++;
				Logger.Write(LogLevel.Info, "Bomb on Bomb");
			}
			else if ((isLightning1 && !hasBonus2) || (isLightning2 && !hasBonus1))
			{
				LevelPlaySummary.UsedLightningOnMarble++;
				Logger.Write(LogLevel.Info, "Bomb on marble");
			}
			else if (hasBonus1 && hasBonus2)
			{
				LevelPlaySummary.UsedBonusOnBonus++;
				Logger.Write(LogLevel.Info, "Bonus on bonus");
			}
			else if ((hasBonus1 || isLightning1) && (hasBonus2 || isLightning2))
			{
				LevelPlaySummary.UsedLightningOnBonus++;
				Logger.Write(LogLevel.Info, "Bonus on lightning");
			}
		}

		private void OnBonusFired(Item item)
		{
			if (levelPlaySummaryCollected || Match.Testing.Bot.MadeTestTurn)
			{
				return;
			}

			LevelPlaySummary.UsedBonusOnMarble++;
			Logger.Write(LogLevel.Info, "Bonus fired: " + item.bonus.ToString());
		}

		private void OnNextTurnBegin()
		{
			if (levelPlaySummaryCollected || Match.Testing.Bot.MadeTestTurn)
			{
				return;
			}

			LevelPlaySummary.TurnsUsed++;
			Logger.Write(LogLevel.Info, "Begin next turn");
		}

		private void OnLastAppliedPowerUpPositionChanged()
		{
			// Any new power-up position restarts highlighting from the first stage.
			highlightStage = 0;
			if (Board.PowerUpMode != null)
			{
				HighlightItemsForPowerUp(Board.PowerUpMode.Value);
			}
		}

		private void HighlightNextPowerUpSet(IntVector2 pos)
		{
			if (finalPowerUpCells == null || highlightStage >= finalPowerUpCells.Count)
			{
				return;
			}

			// The next stage is the first group other than the tapped one: with groups A and B, a
			// tap in A selects B, a tap in B selects A; a tap outside every group sets -1.
			IntVector2[] selectedGroup = finalPowerUpCells.FirstOrDefault(arr => arr.Contains(pos));
			if (selectedGroup == null)
			{
				highlightStage = -1;
			}
			else
			{
				IntVector2[] next = finalPowerUpCells.FirstOrDefault(arr => arr != selectedGroup);
				highlightStage = finalPowerUpCells.IndexOf(next);
			}

			if (Board.PowerUpMode != null)
			{
				HighlightItemsForPowerUp(Board.PowerUpMode.Value);
			}
		}

		private void OnFinalPowerUpChanged()
		{
			// Reports a wrong highlight only when enabled, the last applied power-up matches the
			// previous suggestion and landed on a suggested cell, goals remain, the move was not
			// simplifying and a board snapshot exists.
			if (The.Config.NewHighlightsWrongMoveCrashlyticsReportEnabled && lastAppliedPowerUp != null && lastFinalPowerUpCells != null
			&& lastFinalPowerUp == lastAppliedPowerUp && lastAppliedPowerUpPosition != null)
			{
				if (lastFinalPowerUpCells.Any(stage => stage.Contains(lastAppliedPowerUpPosition.Value)) && IncompleteGoals.Any() && lastAppliedPowerUpWasSimplifying == false
					&& !string.IsNullOrEmpty(lastBoardString))
				{
					// Skipped when the only open goal is Cornerstone and no cornerstones remain on
					// the board.
					if (IncompleteGoals.Count > 1 || !IncompleteGoals.Contains(GoalType.Cornerstone) || Board.NumCornerstones() > 0)
					{
						Logger.Error(lastBoardString);
						
						string goalTypes = string.Join(',', IncompleteGoals);
						// Goal names are sorted ordinally so the same goal set always yields the
						// same report text.
						List<string> typesList = goalTypes.Split(",").ToList();
						typesList.Sort((s1, s2) => String.Compare(s1, s2, StringComparison.Ordinal));
						Crashlytics.RecordException(new WrongMoveHighlightException(lastAppliedPowerUp.Value, string.Join(',', typesList)));
					}
				}
			}

			// The record is cleared whether or not a report was sent, so the next change compares
			// only newer moves.
			lastAppliedPowerUp = null;
			lastAppliedPowerUpPosition = null;
			lastBoardString = null;
			lastAppliedPowerUpWasSimplifying = false;

			ResetFinalPowerUp();
		}

		private void OnPowerUpApplied(PowerUpType powerUp, IntVector2 position)
		{
			lastAppliedPowerUp = powerUp;
			lastAppliedPowerUpPosition = position;
		}

		private void OnMulticombo(int comboCounter)
		{
			multicomboHandled = false;
			multicomboCounter = comboCounter;

			// Combo totals are added only for real turns; the best combo is saved only when this
			// one beats it.
			if (Match.Testing.Bot.MadeRealTurn)
			{
				LevelPlaySummary.Combo += multicomboCounter;
			}

			int biggestCombo = Math.Max(comboCounter, The.Progress.BiggestCombo);
			if (The.Progress.BiggestCombo != biggestCombo)
			{
				The.Progress.BiggestCombo = biggestCombo;
				The.ApplicationData.Save();
			}
		}
	}
}
