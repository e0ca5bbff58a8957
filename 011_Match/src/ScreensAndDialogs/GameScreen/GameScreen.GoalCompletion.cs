/*
 * Scales level time and move limits by config multipliers, measures goal progress, and runs
 * several game-screen tasks: the longboard area transition, the UI fade-out, and the in-level
 * purchase popup flow. Goal checks read the shared goals dictionary, goalReached set, level info
 * and Board counters, and each goal adds at most one equal share toward a 0–100 completion figure.
 * The purchase flow depends on call order: CloseCiapPopup with bought set records a timestamp and
 * power-up type, and OnProductPurchased acts on them only if the store callback arrives within
 * three seconds. The powerUpAdState fields link ShowCiapPopup, the advertisement callback and the
 * power-up buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.CIAP;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// Per-level overrides come first. A non-secondary level with a level number and no branch
		/// (-1 means none) uses the optional or required multiplier unless the city's ignore list
		/// holds that level. Otherwise Everest and secondary levels keep the raw limit, and the
		/// rest scale by tier. The result is rounded up: for example, 61 seconds at a 1.1
		/// multiplier gives 67.1, which becomes 68.
		/// </summary>
		public static int AdjustTimeLimit(City city, LevelInfo info, int tier, int level, int branch)
		{
			Debug.Write("Adjusting time limit for " + (info.isOptional ? "optional" : "required") + " level " + level.ToString() + " (branch " + branch.ToString() + ")");
			// An ignored level does not return here. It falls through to the Everest, secondary
			// and tier rules below.
			if (!info.isSecondary && level != -1 && branch == -1)
			{
				if (info.isOptional)
				{
					if (!The.Config.OptionalLevelsConfig.Ignore.TryGetValue(city, out var ignoredLevels) || !ignoredLevels.Contains(level))
					{
						return (int)Math.Ceiling((double)(info.timeLimit * The.Config.OptionalLevelsConfig.TimeMultiplier));
					}
					Debug.Write("Ignoring this level");
				}
				else
				{
					if (!The.Config.RequiredLevelsConfig.Ignore.TryGetValue(city, out var ignoredLevels) || !ignoredLevels.Contains(level))
					{
						return (int)Math.Ceiling((double)(info.timeLimit * The.Config.RequiredLevelsConfig.TimeMultiplier));
					}
					Debug.Write("Ignoring this level");
				}
			}
			if (city.IsEverest() || info.isSecondary)
			{
				return info.timeLimit;
			}
			// Tier 2 and above use the Tier3 multiplier and tier 1 uses Tier2, so the config names
			// are one higher than the tier number. Tier 0 and negative tiers reach the Tier1
			// multiplier at the end.
			if (tier >= 2)
			{
				return (int)Math.Ceiling((double)(info.timeLimit * The.Config.Tier3TimeMultiplier));
			}
			if (tier == 1)
			{
				return (int)Math.Ceiling((double)(info.timeLimit * The.Config.Tier2TimeMultiplier));
			}
			return (int)Math.Ceiling((double)(info.timeLimit * The.Config.Tier1TimeMultiplier));
		}

		/// <summary>
		/// Mirrors AdjustTimeLimit but scales turnLimit by the Moves multipliers. The override
		/// branch here does not exclude secondary levels, so a secondary level with a level number
		/// and no branch can still get an override multiplier.
		/// </summary>
		public static int AdjustTurnLimit(City city, LevelInfo info, int tier, int level, int branch)
		{
			Debug.Write("Adjusting turns limit for " + (info.isOptional ? "optional" : "required") + " level " + level.ToString() + " (branch " + branch.ToString() + ")");
			if (level != -1 && branch == -1)
			{
				if (info.isOptional)
				{
					if (!The.Config.OptionalLevelsConfig.Ignore.TryGetValue(city, out var ignoredLevels) || !ignoredLevels.Contains(level))
					{
						return (int)Math.Ceiling((double)(info.turnLimit * The.Config.OptionalLevelsConfig.MovesMultiplier));
					}
					Debug.Write("Ignoring this level");
				}
				else
				{
					if (!The.Config.RequiredLevelsConfig.Ignore.TryGetValue(city, out var ignoredLevels) || !ignoredLevels.Contains(level))
					{
						return (int)Math.Ceiling((double)(info.turnLimit * The.Config.RequiredLevelsConfig.MovesMultiplier));
					}
					Debug.Write("Ignoring this level");
				}
			}
			if (city.IsEverest() || info.isSecondary)
			{
				return info.turnLimit;
			}
			if (tier >= 2)
			{
				return (int)Math.Ceiling((double)(info.turnLimit * The.Config.Tier3MovesMultiplier));
			}
			if (tier == 1)
			{
				return (int)Math.Ceiling((double)(info.turnLimit * The.Config.Tier2MovesMultiplier));
			}
			return (int)Math.Ceiling((double)(info.turnLimit * The.Config.Tier1MovesMultiplier));
		}

		/// <summary>
		/// Produces a one-line debug summary of the optional flag and the two marble weight values.
		/// </summary>
		public string OutputLevelTuning()
		{
			return $"Optional: {info.isOptional}, Main Weight: {mainMarblesWeight}, Other Weight: {otherMarblesWeight}";
		}

		/// <summary>
		/// Returns false unless the board is a longboard and the current area index is still inside
		/// LongboardActiveAreas. Otherwise it requires every local objective to be cleared in the
		/// current area.
		/// </summary>
		public bool GetAreAllLongboardLocalGoalsComplete()
		{
			if (Board.IsLongboard && Board.CurrentLongboardAreaIndex < Board.LongboardActiveAreas.Count)
			{
				bool hasHiddenObjectGoal = Goals.ContainsKey(GoalType.HiddenObject);
				// The base test needs no local match-arounds and no cornerstones beyond those
				// still due from SpawnMoreStones. Armored tiles count only when there is no
				// hidden-object goal; with that goal, the hidden-object check below replaces them.
				bool complete = Board.NumMatchArounds(localOnLongboard: true) == 0 && Board.NumCornerstones(true, true, true) - Board.SpawnMoreStones == 0 && (hasHiddenObjectGoal || Board.NumArmoredTiles(true, true) == 0);
				if (hasHiddenObjectGoal)
				{
					complete = complete && Board.NumHiddenObjects(localOnLongboard: true) == 0;
				}
				if (goals.ContainsKey(GoalType.Ice))
				{
					complete = complete && !Board.HaveIceCubes(true, true);
				}
				if (goals.ContainsKey(GoalType.BlockerBomb))
				{
					complete = complete && Board.NumBlockerBombs(localOnLongboard: true) == 0;
				}
				if (goals.ContainsKey(GoalType.Desert))
				{
					complete = complete && Board.NumDesertPieces(localOnLongboard: true) == 0;
				}
				if (goals.ContainsKey(GoalType.Trash))
				{
					// The trash goal counts as met whenever any one holds: trash spawns
					// periodically (TrashPeriod > 0), no trash remains in this area, or the
					// destroyed count has reached the goal.
					complete = complete && (Board.TrashPeriod > 0 || !Board.HaveTrash(localOnLongboard: true) || Board.TrashDestroyed >= info.destroyTrashGoal);
				}
				if (goals.ContainsKey(GoalType.Walker))
				{
					complete = complete && Board.NumWalkers(true, -1) == 0;
				}
				if (goals.ContainsKey(GoalType.BakingMold))
				{
					complete = complete && Board.NumBakingMolds(localOnLongboard: true) == 0;
				}
				if (goals.ContainsKey(GoalType.WrappedCandy))
				{
					complete = complete && Board.NumWrappedCandies(localOnLongboard: true) == 0;
				}
				if (goals.ContainsKey(GoalType.Obstacle))
				{
					complete = complete && !Board.HaveObstacles(localOnLongboard: true);
				}
				if (goals.ContainsKey(GoalType.Sticker))
				{
					complete = complete && !Board.HaveEvilStickers(localOnLongboard: true);
				}
				return complete;
			}
			return false;
		}

		/// <summary>
		/// Splits 100 evenly among the active goals plus the score goal if one exists, then adds
		/// each goal's progress clamped to its share. For example, three goals and a score goal
		/// give shares of 25; a score of 500 against a 1000 goal adds 12.5.
		/// </summary>
		public float CalculateGoalCompletion()
		{
			float completion = 0f;
			float goalShare = 100f / (float)(goals.Count + ((info.scoreGoal > 0) ? 1 : 0));
			if (info.scoreGoal > 0)
			{
				completion += Mathf.Clamp((float)Board.Score / (float)info.scoreGoal * goalShare, 0f, goalShare);
			}
			// Most counters are checked for being above zero first, so a goal with no progress
			// adds nothing rather than computing 0/goal.
			if (goals.ContainsKey(GoalType.BlockerBomb) && Board.BlockerBombsDestroyed > 0)
			{
				completion += Mathf.Clamp((float)Board.BlockerBombsDestroyed / (float)info.blockerBombGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Ice) && Board.IceCubesBroken > 0)
			{
				completion += Mathf.Clamp((float)Board.IceCubesBroken / (float)info.iceBreakGoal * goalShare, 0f, goalShare);
			}
			// Found hidden objects are the total list count minus those still on the board. For
			// example, 4 of 6 found adds 4/6 of a share.
			int hiddenObjects = Board.HiddenObjects.Count - Board.NumHiddenObjects();
			if (goals.ContainsKey(GoalType.HiddenObject) && hiddenObjects > 0)
			{
				completion += Mathf.Clamp((float)hiddenObjects / (float)Board.HiddenObjects.Count * goalShare, 0f, goalShare);
			}
			int matchArounds = matchAroundGoal - Board.NumMatchArounds();
			if (goals.ContainsKey(GoalType.MatchAround) && matchArounds > 0)
			{
				completion += Mathf.Clamp((float)matchArounds / (float)matchAroundGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Desert))
			{
				// Once a goal is in goalReached it adds its full share directly, so the partial
				// formula only runs while the goal is still open.
				if (goalReached.Contains(GoalType.Desert))
				{
					completion += goalShare;
				}
				else
				{
					completion += Mathf.Clamp(goalShare / (float)Board.NumDesertPieces(), 0f, goalShare);
				}
			}
			if (goals.ContainsKey(GoalType.Tile))
			{
				if (goalReached.Contains(GoalType.Tile))
				{
					completion += goalShare;
				}
				else
				{
					completion += Mathf.Clamp((float)Board.NumArmoredTiles(false, true) / (float)clearTilesGoal * goalShare, 0f, goalShare);
				}
			}
			if (goals.ContainsKey(GoalType.Carpet))
			{
				if (goalReached.Contains(GoalType.Carpet))
				{
					completion += goalShare;
				}
				else
				{
					completion += Mathf.Clamp((float)Board.NumCellsWithoutCarpet(false, true) / (float)spreadCarpetGoal * goalShare, 0f, goalShare);
				}
			}
			// MatchedMarbles indexes 0, 1 and 2 feed the Tech, Art and Sci goals respectively.
			if (goals.ContainsKey(GoalType.Tech) && Board.MatchedMarbles[0] > 0)
			{
				completion += Mathf.Clamp((float)Board.MatchedMarbles[0] / (float)info.engineeringGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Art) && Board.MatchedMarbles[1] > 0)
			{
				completion += Mathf.Clamp((float)Board.MatchedMarbles[1] / (float)info.aestheticsGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Sci) && Board.MatchedMarbles[2] > 0)
			{
				completion += Mathf.Clamp((float)Board.MatchedMarbles[2] / (float)info.scienceGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.LineBomb) && Board.ExplodedLineBombs > 0)
			{
				completion += Mathf.Clamp((float)Board.ExplodedLineBombs / (float)info.lineBombGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.AreaBomb) && Board.ExplodedAreaBombs > 0)
			{
				completion += Mathf.Clamp((float)Board.ExplodedAreaBombs / (float)info.areaBombGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Lightning) && Board.FlashItemsDestroyed > 0)
			{
				completion += Mathf.Clamp((float)Board.FlashItemsDestroyed / (float)info.lightningGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Trash) && Board.TrashDestroyed > 0)
			{
				completion += Mathf.Clamp((float)Board.TrashDestroyed / (float)info.destroyTrashGoal * goalShare, 0f, goalShare);
			}
			if (goals.ContainsKey(GoalType.Cornerstone) && LevelPlaySummary.CornerstoneScore > 0)
			{
				completion += Mathf.Clamp((float)GetDeliveredStones() / (float)deliverStoneGoal * goalShare, 0f, goalShare);
			}
			// Reads GoalType values by position in declaration order. Loop index i pairs the enum
			// value at position i+16 with matchedMarbles[i+3] and marbleGoals.Goals[i]; for
			// example, i=0 uses position 16, matchedMarbles[3] and Goals[0]. Reordering the enum
			// or these arrays would shift which goal each count feeds.
			Array values = Enum.GetValues(typeof(GoalType));
			for (int i = 0; i < 8; i++)
			{
				GoalType key = (GoalType)values.GetValue(i + 16);
				if (goals.ContainsKey(key) && matchedMarbles[i + 3] > 0)
				{
					completion += Mathf.Clamp((float)matchedMarbles[i + 3] / (float)info.marbleGoals.Goals[i] * goalShare, 0f, goalShare);
				}
			}
			return completion;
		}

		/// <summary>
		/// Builds a log string naming each finished goal and the turn LevelPlaySummary recorded for
		/// it. Every entry ends with ", ", and the string is empty when no goal is finished.
		/// </summary>
		private string GetGoalCompletionTurns()
		{
			string completionTurns = "";
			if (goals.ContainsKey(GoalType.Ice) && Board.IceCubesBroken >= info.iceBreakGoal)
			{
				completionTurns += $"Ice at turn {LevelPlaySummary.GoalCompleteIceTurn}, ";
			}
			if (goals.ContainsKey(GoalType.HiddenObject) && Board.NumHiddenObjects() == 0)
			{
				completionTurns += $"HiddenObject at turn {LevelPlaySummary.GoalCompleteHiddenObjectTurn}, ";
			}
			if (goals.ContainsKey(GoalType.MatchAround) && Board.NumMatchArounds() == 0)
			{
				completionTurns += $"MatchAround at turn {LevelPlaySummary.GoalCompleteMatchAroundTurn}, ";
			}
			if (goals.ContainsKey(GoalType.Tile) && GetCleanedTiles() >= clearTilesGoal)
			{
				completionTurns += $"Tiles at turn {LevelPlaySummary.GoalCompleteTilesTurn}, ";
			}
			// The Tech, Art and Science checks test for a positive goal in level info rather than
			// a key in goals. All three print the same GoalCompleteResourceTurn.
			if (info.engineeringGoal > 0 && LevelPlaySummary.EngineringScore >= info.engineeringGoal)
			{
				completionTurns += $"Tech at turn {LevelPlaySummary.GoalCompleteResourceTurn}, ";
			}
			if (info.aestheticsGoal > 0 && LevelPlaySummary.AesteticScore >= info.aestheticsGoal)
			{
				completionTurns += $"Art at turn {LevelPlaySummary.GoalCompleteResourceTurn}, ";
			}
			if (info.scienceGoal > 0 && LevelPlaySummary.ScienceScore >= info.scienceGoal)
			{
				completionTurns += $"Science at turn {LevelPlaySummary.GoalCompleteResourceTurn}, ";
			}
			if (goals.ContainsKey(GoalType.LineBomb) && Board.ExplodedLineBombs >= info.lineBombGoal)
			{
				completionTurns += $"LineBomb at turn {LevelPlaySummary.GoalCompleteLineBombTurn}, ";
			}
			if (goals.ContainsKey(GoalType.AreaBomb) && Board.ExplodedAreaBombs >= info.areaBombGoal)
			{
				completionTurns += $"AreaBomb at turn {LevelPlaySummary.GoalCompleteAreaBombTurn}, ";
			}
			if (goals.ContainsKey(GoalType.Trash) && Board.TrashDestroyed >= info.destroyTrashGoal)
			{
				completionTurns += $"Trash at turn {LevelPlaySummary.GoalCompleteTrashTurn}, ";
			}
			if (goals.ContainsKey(GoalType.Cornerstone) && GetDeliveredStones() >= GetDeliverStoneGoal())
			{
				completionTurns += $"Cornerstone at turn {LevelPlaySummary.GoalCompleteCornerstoneTurn}, ";
			}
			if (goals.ContainsKey(GoalType.Score) && goalReached.Contains(GoalType.Score))
			{
				completionTurns += $"Score at turn {LevelPlaySummary.GoalCompleteScoreTurn}, ";
			}
			// Each met marble goal is labelled by its loop index, and every entry prints the
			// single GoalCompleteMarbleTurn value.
			for (int i = 0; i < 8; i++)
			{
				if (info.marbleGoals.Goals[i] > 0 && matchedMarbles[i + 3] >= info.marbleGoals.Goals[i])
				{
					completionTurns += $"Marble{i} at turn {LevelPlaySummary.GoalCompleteMarbleTurn}, ";
				}
			}
			return completionTurns;
		}

		/// <summary>
		/// Locks the board, waits 0.6 seconds, then hides overlays and swaps matched items into the
		/// next area. It then slides the frame and cell cutout from the current area to the next
		/// one, switches areas, restores the overlays and unlocks the board. Finally it stays in
		/// the Tutorial state until any mid-game tutorial completes.
		/// </summary>
		private IEnumerator<object> NextLongboardPartTask()
		{
			Board.Locked = true;
			yield return 0.6f;
			Board.IsLockedByGameScreenAnimation = true;
			Board.HideTeleports();
			Board.ReplaceMatchedItemsOnNextArea();
			Board.HideWater();
			// Cornerstone targets are refreshed before the slide and again after
			// StartNextLongboardArea, so they match the area now in view.
			if (deliverStoneGoal > 0)
			{
				Board.ShowCornerstoneTargets();
			}
			// The start cutout is captured once so that each frame interpolates between fixed
			// endpoints, not from a cutout that is already moving.
			Rectangle prevCutout = Board.CellCutout;
			Rectangle nextCutout = (Rectangle)Board.CalcLongboardAreaCutout(Board.CurrentLongboardAreaIndex + 1);
			foreach (float t in Task.SinMotion(1f, 0f, 1f))
			{
				Board.LongboardTransitionFactor = t;
				// The position is recomputed every frame from defaultBoardPosition plus
				// LongboardOffset, which presumably follows LongboardTransitionFactor set just
				// above.
				Board.Frame.Position = defaultBoardPosition + Board.LongboardOffset;
				Board.CellCutout = RectangleLerp(t, prevCutout, nextCutout);
				yield return 0;
			}
			Board.StartNextLongboardArea();
			Board.IsLockedByGameScreenAnimation = false;
			if (deliverStoneGoal > 0)
			{
				Board.ShowCornerstoneTargets();
			}
			Board.ShowTeleports();
			Board.ShowOrUpdateConveyorPortalsPositions();
			Board.ShowWater();
			Board.Locked = false;
			inGameTutorial.ShowMidGameTutorialsIfRequired();
			state = State.Tutorial;
			// Match tips are suppressed while the tutorial runs; this task sets the state back to
			// Idle only after the tutorial reports IsComplete.
			Board.SuppressMatchTips = true;
			yield return Task.WaitWhile(() => !inGameTutorial.IsComplete);
			state = State.Idle;
		}

		/// <summary>
		/// Fades five UI groups out together by lowering a shared alpha, then stops scoremeter
		/// updates. Widgets that are not found are skipped.
		/// </summary>
		private IEnumerator<object> HideGameScreenTask()
		{
			Widget[] widgets = new Widget[5]
			{
				Root.TryFind<Widget>("InGameMenuGroupRotation"),
				Root.TryFind<Widget>("UIRightBottomGroupRotation"),
				Root.TryFind<Widget>("UILeftTopGroupRotation"),
				Root.TryFind<Widget>("UICenterGroupRotation"),
				Root.TryFind<Widget>("SkipFinalCascade")
			};
			byte alpha = byte.MaxValue;
			Color4 color = Color4.White;
			while (alpha > 0)
			{
				// The alpha drops by about 510 per second, so the fade lasts about half a second.
				// At a 0.016-second frame it loses 8 per step, and Math.Min keeps the byte from
				// wrapping below zero on the last step.
				alpha -= Math.Min(alpha, (byte)(255f * Task.Current.Delta * 2f));
				color.A = alpha;
				foreach (Widget widget in widgets)
				{
					if (widget != null)
					{
						widget.Color = color;
					}
				}
				yield return null;
			}
			shouldUpdateScoremeter = false;
		}

		/// <summary>
		/// Chooses a portrait or landscape rotation animation name for window sizes flagged by
		/// IsWindowSizeLikeIphone4s, and falls back to the base choice for all other sizes.
		/// </summary>
		protected override string GetCustomRotationAnimation()
		{
			if (The.Application.IsWindowSizeLikeIphone4s)
			{
				return The.Application.IsPortraitOrientation ? "@iPhone4SPortrait" : "@iPhone4SLandscape";
			}
			return base.GetCustomRotationAnimation();
		}

		/// <summary>
		/// Loads each level's board. If the carpet tutorial has not been shown and any board has a
		/// carpet goal, it inserts the carpet tutorial level at the front of infos. The loop runs
		/// over a copy taken beforehand, and the break ensures the tutorial level is inserted only
		/// once.
		/// </summary>
		private void PrepareBoardsForMechanicTutorials()
		{
			LevelInfo[] levels = infos.ToArray();
			foreach (LevelInfo levelInfo in levels)
			{
				PlayBoard playBoard = new PlayBoard(Match.Board.VersionFromCity(city));
				playBoard.LoadFromString(levelInfo.board);
				if (!TutorialType.Carpet.IsShown() && playBoard.HasCarpetGoal())
				{
					List<LevelInfo> list = infos.ToList();
					list.Insert(0, MechanicsTutorialLevels.GetLevelFor(MechanicsTutorialLevels.Mechanics.Carpet));
					infos = list.ToArray();
					break;
				}
			}
		}

		/// <summary>
		/// Refreshes the power-up page on every callback once the screen is initialized, then
		/// handles only successful purchases of known products. It applies the first booster coin
		/// pack that has a power-up and contains the product, and ignores all later matches.
		/// </summary>
		protected void OnProductPurchased(bool isSuccess, string productId, string ___, bool ____)
		{
			if (!Initialized)
			{
				return;
			}
			UpdatePowerUpPage();
			if (!isSuccess || !Product.Products.TryGetValue(productId, out var product))
			{
				return;
			}
			foreach (Purchases.PowerUpCoinPacks powerUpBoosterCoinPack in Purchases.PowerUpBoosterCoinPacks)
			{
				if (!powerUpBoosterCoinPack.PowerUp.HasValue || !powerUpBoosterCoinPack.Contains(product))
				{
					continue;
				}
				PowerUpType powerUp = powerUpBoosterCoinPack.PowerUp.Value;
				Widget widget = FindButtonForPowerUp(powerUp);
				// If CloseCiapPopup recorded a purchase of this same power-up less than 3000 ms
				// ago, the purchase callback clicks the power-up button on the player's behalf. It
				// then blocks input briefly so the automatic click is not followed by a stray tap.
				if ((DateTime.Now - ciapPurchasedTimeout).TotalMilliseconds < 3000 && powerUp == ciapPurchasedPowerUpType)
				{
					widget.Clicked?.Invoke();
					Root.Tasks.Add(LockInputAfterPurchase);
				}
				// An analytics event is sent only when the bought power-up is the one held in
				// finalPowerUp.
				if (powerUp == finalPowerUp)
				{
					FirePowerupHelperEvent(finalPowerUp.Value, "purchase_pack", product.ShortId);
				}
				break;
			}
		}

		/// <summary>
		/// Opens at most one popup at a time and hides the goal helper first. The advertisement
		/// callback is attached only when an in-level ad is available for this exact power-up.
		/// OnBeforeAdvertisementShown marks the ad as showing, and OnCiapPowerUpAdvertisement
		/// clears that flag afterwards.
		/// </summary>
		public void ShowCiapPopup(BoosterOrPowerUpItemInfo boosterOrPowerUpItemInfo, BuyPacks.OnPurchaseHandler onItemPurchase, Action onPackPurchase, Widget clickedButton)
		{
			if (CiapPopup != null)
			{
				return;
			}
			if (goalHelperShown)
			{
				HideGoalHelper();
			}
			Action onAdvertismentShown = null;
			if (powerUpAdState.HasAdOnGameScreen && boosterOrPowerUpItemInfo.PowerUp == powerUpAdState.PowerUpType)
			{
				onAdvertismentShown = OnCiapPowerUpAdvertisement;
			}
			CiapPopup = new CIAPPopup(Root["CIAPPopupTemplate"], city, boosterOrPowerUpItemInfo, onItemPurchase, onPackPurchase, clickedButton, CloseCiapPopup, Root["CIAP/CoinsBalance"], Root["UIRightBottomGroupRotation/BonusGroup/BoosterButton/BoosterType/BoosterTypeAni/CIAPPFX"], LevelTitle, LevelIdentity.SubIndex, Match.Advertisement.AdvertisementLocation.InLevelPowerUp, onAdvertismentShown, CIAPPopupType.InLevel)
			{
				OnBeforeAdvertisementShown = delegate
				{
					powerUpAdState.IsAdShowing = true;
				}
			};
			Root.Tasks.Add(InitializeAndShowCiapPopup());
		}

		/// <summary>
		/// Runs after the power-up ad has played. It clears the showing flag, records the ad, and
		/// marks the power-up as in use with no further ad available. It counts the power-up as
		/// free in the usage statistics, locks the buttons, refreshes and animates the button, and
		/// then applies the power-up.
		/// </summary>
		private void OnCiapPowerUpAdvertisement()
		{
			powerUpAdState.IsAdShowing = false;
			Match.Advertisement.InLevelPowerUpAdvertisement.OnShown(LevelIdentity);
			powerUpAdState.IsPowerUpInUsing = true;
			powerUpAdState.HasAdOnGameScreen = false;
			powerUpUsageStatistics.FreePowerUps.Add(powerUpAdState.PowerUpType, 1);
			LockPowerUpButtons();
			Widget buttonWidget = FindButtonForPowerUp(powerUpAdState.PowerUpType);
			UpdatePowerUpButtonState(powerUpAdState.PowerUpType, buttonWidget);
			buttonWidget.RunAnimation("Counter", "State");
			UsePowerUp(powerUpAdState.PowerUpType, null);
		}

		/// <summary>
		/// Does nothing when no popup is open. After a purchase it stores the time and power-up
		/// type that OnProductPurchased compares against. The powerUpInfo argument must be non-null
		/// whenever bought is true, because it is read immediately.
		/// </summary>
		public void CloseCiapPopup(bool bought = false, BoosterOrPowerUpItemInfo powerUpInfo = null)
		{
			if (CiapPopup != null)
			{
				CiapPopup.Close();
				CiapPopup = null;
				if (bought)
				{
					ciapPurchasedTimeout = DateTime.Now;
					ciapPurchasedPowerUpType = powerUpInfo.PowerUp;
					// Buying the power-up that the ad offered removes the ad option, and the
					// button is refreshed so it no longer shows that option.
					if (powerUpAdState.HasAdOnGameScreen && powerUpInfo.PowerUp == powerUpAdState.PowerUpType)
					{
						powerUpAdState.HasAdOnGameScreen = false;
						UpdatePowerUpButtonState(powerUpAdState.PowerUpType, FindButtonForPowerUp(powerUpAdState.PowerUpType));
					}
				}
			}
		}

		/// <summary>
		/// Holds a LockingFrame over the root for half a second, then disposes of it to release
		/// input.
		/// </summary>
		private IEnumerator<object> LockInputAfterPurchase()
		{
			LockingFrame lockingFrame = new LockingFrame(Root, "LockInputAfterPurchase");
			yield return 0.5f;
			lockingFrame.Dispose();
		}

		/// <summary>
		/// Does nothing here; derived screens can override it to enable or disable the intro
		/// options button.
		/// </summary>
		public virtual void SetIntroOptionsButtonAvailability(bool enable)
		{
		}

		/// <summary>
		/// Estimates collected items without the active multiplier using integer division: for
		/// example, 31 collected at multiplier 3 counts as 10. It adds the items spawned on this
		/// board and converts the total to a spawn-chance percent.
		/// </summary>
		public float GetDecorativeEventSpawnChances()
		{
			DecorativeEvents.DecorativeEvent decorativeEvent = The.EventManager.DecorativeEvent;
			int collectedItems = decorativeEvent.CurrentCollectedItems;
			if (decorativeEvent.IsMultiplierActive(TimeServer.GetTime()))
			{
				collectedItems /= decorativeEvent.MultiplierValue;
			}
			return DecorativeEvents.DecorativeEvent.GetDecorativeItemsSpawnChancePercent(Board.SpawnedDecorativeItems + collectedItems);
		}

		/// <summary>
		/// Follows the same calculation as GetDecorativeEventSpawnChances, but for the lite
		/// decorative event and its own percent table.
		/// </summary>
		public float GetDecorativeEventLiteSpawnChances()
		{
			DecorativeEventsLite.DecorativeEventLite decorativeEventLite = The.EventManager.DecorativeEventLite;
			int collectedItems = decorativeEventLite.CurrentCollectedItems;
			if (decorativeEventLite.IsMultiplierActive(TimeServer.GetTime()))
			{
				collectedItems /= decorativeEventLite.MultiplierValue;
			}
			return DecorativeEventsLite.DecorativeEventLite.GetDecorativeItemsSpawnChancePercent(Board.SpawnedDecorativeItems + collectedItems);
		}
	}
}
