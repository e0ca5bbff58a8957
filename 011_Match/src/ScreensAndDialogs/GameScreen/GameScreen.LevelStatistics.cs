/*
 * Reports a level's progress and records its outcome for analytics. Goal values stored on the
 * screen are combined with live counts read from Board. GetLevelGoalDetails turns each active goal
 * into a progress/target pair in a Closeness record. UpdateLevelPlaySummary fills LevelPlaySummary
 * only once per level, and ProcessLevelStatistics stamps the turn and time at which each goal type
 * is first reached. The time fields (timeLimit, extraTime, totalTimeFrozen, timeFrozenSecondsLeft)
 * are shared by these methods and must change together through the add/set helpers. Board and UI
 * fades, scene choice and waiting for a settled board are handled here as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using Match.Analytics;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Analytics.Types;
using static Match.DataTracking;
using TravelMatch;

namespace Match.ScreensAndDialogs.GameScreen
{
	public abstract partial class GameScreen : AsyncDialog
	{
		/// <summary>
		/// Returns the bingo ball reward only while the current bingo event is active and this
		/// level carries the bingo gift; in every other case it returns 0.
		/// </summary>
		public int GetBingoGift()
		{
			var bingo = The.EventManager.ActualBingo;
			return (bingo.IsActive() && isContainsBingoGift) ? bingo.Gift.BallsRewardAmount : 0;
		}
		
		/// <summary>
		/// When visual is true the count comes from this screen's own matchedMarbles array,
		/// otherwise from Board.MatchedMarbles; kind is used as a direct index into either array.
		/// </summary>
		public int GetMarbleScore(int kind, bool visual = false)
		{
			return visual ? matchedMarbles[kind] : Board.MatchedMarbles[kind];
		}
		public int GetClearWallsGoal() => clearWallsGoal;
		/// <summary>
		/// Progress is derived as the goal minus the special walls still on the board, e.g. a goal
		/// of 10 with 3 walls left gives 7.
		/// </summary>
		public int GetCleanedWalls() => clearWallsGoal - Board.NumSpecialWalls();
		public int GetMatchAroundGoal() => matchAroundGoal;
		public int GetHiddenObjectGoal() => hiddenObjectGoal;

		public int GetDeliveredStones()
		{
			// Same derivation as walls: a goal of 6 with 2 cornerstones still on the board reports
			// 4 delivered.
			return deliverStoneGoal - Board.NumCornerstones();
		}

		public int GetDeliverStoneGoal()
		{
			return deliverStoneGoal;
		}

		public int GetScore()
		{
			return Board.Score;
		}

		public int GetTurnLimit()
		{
			return turnLimit;
		}

		public float GetTimeLimit()
		{
			return timeLimit;
		}

		public int GetClearTilesGoal()
		{
			return clearTilesGoal;
		}
		
		public int GetSpreadCarpetGoal()
		{
			return spreadCarpetGoal;
		}

		public int GetCleanedTiles()
		{
			// Goal minus armored tiles still present, e.g. a goal of 12 with 5 armored tiles left
			// gives 7 cleaned.
			return clearTilesGoal - Board.NumArmoredTiles();
		}

		public int GetTurnsLeft()
		{
			// Returns -1 when the level has no turn limit (turnLimit <= 0); otherwise the result
			// never drops below 0, e.g. a limit of 20 with 23 turns made gives 0.
			return turnLimit > 0 ? Math.Max(turnLimit - Board.TurnsMade, 0) : -1;
		}

		public int GetNumShuffles()
		{
			return numShuffles;
		}

		public Scoremeter GetScoremeter()
		{
			return scoremeter;
		}

		/// <summary>
		/// Only these four states allow ads; the other won states (WonConvertTurnsOrTime,
		/// WonFinishPowerUps) and any in-play state return false.
		/// </summary>
		public bool ShouldDisplayAds()
		{
			return (
				state == State.Aborted
				|| state == State.AboutToLose
				|| state == State.Lose
				|| state == State.Won
			);
		}
		
		public PowerUpUsageStatistics GetUsedPowerUpStatistics() => powerUpUsageStatistics;

		/// <summary>
		/// Requests an abort when the progress update was manual or when the current city is no
		/// longer unlocked; subclasses may override this rule.
		/// </summary>
		protected virtual void ProgressUpdated(bool manual)
		{
			if (manual || !CityTools.IsUnlocked(city))
			{
				MustAbort = true;
			}
		}
		
		/// <summary>
		/// Extra time raises the limit and also accumulates in extraTime, so GetLevelGoalDetails
		/// can separate bought time from the level's base limit.
		/// </summary>
		private void AddExtraTime(int value)
		{
			timeLimit += value;
			extraTime += value;
		}

		/// <summary>
		/// Frozen time is kept as a total and a remaining amount; the difference is the frozen time
		/// already spent, which GetLevelGoalDetails reports.
		/// </summary>
		private void AddFrozenTime(int value)
		{
			totalTimeFrozen += value;
			timeFrozenSecondsLeft += value;
		}

		/// <summary>
		/// Unlike AddFrozenTime, this replaces both counters, so any frozen time already counted is
		/// discarded.
		/// </summary>
		private void SetFrozenTime(int value)
		{
			totalTimeFrozen = value;
			timeFrozenSecondsLeft = value;
		}

		/// <summary>
		/// Joins two values with a comma and no spaces, e.g. (3, 7) becomes "3,7".
		/// </summary>
		private string FormatRangeForDataTracking<T>(T a, T b) => $"{a},{b}";

		
		/// <summary>
		/// Builds an analytics snapshot in which each goal block is set only when the level defines
		/// that goal, with num as progress and denom as the target; goals the level lacks stay
		/// unset.
		/// </summary>
		public Closeness GetLevelGoalDetails()
		{
			var closeness = new Closeness();
			if (info.scoreGoal > 0)
			{
				closeness.score = new Closeness.Score
				{
					num = GetScore(),
					denom = info.scoreGoal
				};
			}
			// Moves used are computed as the current limit minus turns left, e.g. 25 and 10 give
			// 15, while the denominator is the level's configured limit from info.
			if (info.turnLimit > 0)
			{
				closeness.moves = new Closeness.Moves
				{
					num = GetTurnLimit() - GetTurnsLeft(),
					denom = info.turnLimit
				};
			}
			if (info.timeLimit > 0)
			{
				// Frozen time already consumed, e.g. 5 seconds granted with 2 still left gives 3.
				var totalTimeFrozenUsed = totalTimeFrozen - timeFrozenSecondsLeft;
				// Elapsed time counts the base limit minus remaining time, plus bought time and
				// spent frozen time; e.g. base 60, extraTime 10, timeLimit now 30, 3 frozen
				// seconds used gives 43 against a denominator of 60 + 5 = 65.
				closeness.time = new Closeness.Time
				{
					num = (int) (info.timeLimit - timeLimit + extraTime + totalTimeFrozenUsed),
					denom = info.timeLimit + totalTimeFrozen
				};
				// Extra time is recorded as an amount only, so num and denom both hold the same
				// value.
				if (extraTime > 0)
				{
					closeness.extra_time = new Closeness.Extra_time
					{
						num = extraTime,
						denom = extraTime
					};
				}
				// This block is written only while some frozen time remains; once it is fully
				// used, no frozen_time entry appears.
				if (timeFrozenSecondsLeft > 0)
				{
					closeness.frozen_time = new Closeness.Frozen_time
					{
						num = totalTimeFrozenUsed,
						denom = totalTimeFrozen
					};
				}
			}
			if (info.engineeringGoal > 0)
			{
				closeness.tech = new Closeness.Tech
				{
					num = GetTechScore(),
					denom = info.engineeringGoal
				};
			}
			if (info.scienceGoal > 0)
			{
				closeness.sci = new Closeness.Sci
				{
					num = GetSciScore(),
					denom = info.scienceGoal
				};
			}
			if (info.aestheticsGoal > 0)
			{
				closeness.art = new Closeness.Art
				{
					num = GetArtScore(),
					denom = info.aestheticsGoal
				};
			}
			if (GetDeliverStoneGoal() > 0)
			{
				closeness.souvenirs = new Closeness.Souvenirs
				{
					num = GetDeliveredStones(),
					denom = GetDeliverStoneGoal()
				};
			}
			if (GetClearTilesGoal() > 0)
			{
				closeness.tiles = new Closeness.Tiles
				{
					num = GetCleanedTiles(),
					denom = GetClearTilesGoal()
				};
			}
			if (info.lineBombGoal > 0)
			{
				closeness.exploded_line_bombs =
					new Closeness.Exploded_line_bombs
					{
						num = Board.ExplodedLineBombs,
						denom = info.lineBombGoal
					};
			}
			if (info.areaBombGoal > 0)
			{
				closeness.exploded_area_bombs =
					new Closeness.Exploded_area_bombs
					{
						num = Board.ExplodedAreaBombs,
						denom = info.areaBombGoal
					};
			}
			if (info.iceBreakGoal > 0)
			{
				closeness.ice_cubes_broken = new Closeness.Ice_cubes_broken
				{
					num = Board.IceCubesBroken,
					denom = info.iceBreakGoal
				};
			}
			if (info.destroyTrashGoal > 0)
			{
				closeness.trash_papers_destroyed =
					new Closeness.Trash_papers_destroyed
					{
						num = Board.TrashDestroyed,
						denom = info.destroyTrashGoal
					};
			}
			// The board reports how many match-around targets remain, so progress is the goal
			// minus that count.
			if (matchAroundGoal > 0)
			{
				closeness.match_arounds = new Closeness.Match_arounds
				{
					num = matchAroundGoal - Board.NumMatchArounds(),
					denom = matchAroundGoal
				};
			}
			if (hiddenObjectGoal > 0)
			{
				closeness.hidden_objects = new Closeness.Hidden_objects
				{
					num = hiddenObjectGoal - Board.NumHiddenObjects(),
					denom = hiddenObjectGoal
				};
			}
			if (info.lightningGoal > 0)
			{
				closeness.lightnings = new Closeness.Lightnings
				{
					num = Board.FlashItemsDestroyed,
					denom = info.lightningGoal
				};
			}
			// Unlike the other goals, the walker target comes from the board's initial path count
			// rather than from info.
			if (Board.InitialPathsCount > 0)
			{
				closeness.walkers = new Closeness.Walkers
				{
					num = Board.InitialPathsCount - Board.NumWalkers(),
					denom = Board.InitialPathsCount
				};
			}
			if (info.blockerBombGoal > 0)
			{
				closeness.color_blockers = new Closeness.Color_blockers
				{
					num = Board.BlockerBombsDestroyed,
					denom = info.blockerBombGoal
				};
			}
			// The desert goal is a flag; progress is pieces removed since the start, clamped to
			// 0..initial, so 8 initial with 10 now present reports 0.
			if (info.desertGoal)
			{
				closeness.desert = new Closeness.Desert
				{
					num = Mathf.Clamp(Board.InitialDesertCount - Board.NumDesertPieces(), 0, Board.InitialDesertCount),
					denom = Board.InitialDesertCount
				};
			}
			if (info.GeneratorGoal > 0)
			{
				closeness.generator =
					new Closeness.Generator
					{
						num = Board.HittedGenerators,
						denom = info.GeneratorGoal
					};
			}
			if (info.ObstacleGoal > 0)
			{
				closeness.obstacle = new Closeness.Obstacle
				{
					num = info.ObstacleGoal - Board.ObstaclesAmount(),
					denom = info.ObstacleGoal
				};
			}
			if (info.StickerGoal > 0)
			{
				closeness.sticker = new Closeness.Sticker
				{
					num = info.StickerGoal - Board.StickersAmount(),
					denom = info.StickerGoal
				};
			}
			if (info.BakingMoldGoal > 0)
			{
				closeness.baking_mold = new Closeness.Baking_mold
				{
					num = info.BakingMoldGoal - Board.GetAllBakingMolds().Length,
					denom = info.BakingMoldGoal
				};
			}
			// Carpet progress is the goal minus cells still without carpet.
			if (spreadCarpetGoal > 0) {
				closeness.carpet = new Closeness.Carpet {
					num = spreadCarpetGoal - Board.NumCellsWithoutCarpet(),
					denom = spreadCarpetGoal
				};
			}

			// Goal slot i is paired with matchedMarbles[i + 3], e.g. slot 2 reads
			// matchedMarbles[5]; slot 6 and any slot above 7 have no case and raise a QA alert
			// naming the index.
			var marbleGoals = info.marbleGoals.Goals;
			for (int i = 0; i < marbleGoals.Length; i++) {
				if (marbleGoals[i] > 0) {
					switch(i) {
						case 0:
							closeness.marble0 = new Closeness.Marble0 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						case 1:
							closeness.marble1 = new Closeness.Marble1 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						case 2:
							closeness.marble2 = new Closeness.Marble2 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						case 3:
							closeness.marble3 = new Closeness.Marble3 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						case 4:
							closeness.marble4 = new Closeness.Marble4 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						case 5:
							closeness.marble5 = new Closeness.Marble5 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						case 7:
							closeness.marble7 = new Closeness.Marble7 {
								num = matchedMarbles[i + 3],
								denom = marbleGoals[i]
							};
						break;
						default:
							Toolbox.QAAlert(new SchemaFieldException($"Unknown marble goal type {i}"));
						break;
					}
				}
			}
			return closeness;
		}


		/// <summary>
		/// CascadeScore is refreshed on every call, but everything after the guard runs only on the
		/// first call, so the summary reflects the state at that moment.
		/// </summary>
		protected void UpdateLevelPlaySummary()
		{
			LevelPlaySummary.CascadeScore = GetScore() ;
			if (this.levelPlaySummaryCollected) {
				return;
			}

			Logger.Write(LogLevel.Debug, "Level play summary collected. Furtner updates will be ignored");
			this.levelPlaySummaryCollected = true;
			// A forced cheat loss or any win cheat adds one to the cheat counter.
			if (forceCheatLose || AnyWinCheatUsed()) {
				LevelPlaySummary.CheatsUsed++;
			}
			LevelPlaySummary.Score = GetScore();
			LevelPlaySummary.ScienceScore = GetSciScore();
			LevelPlaySummary.AesteticScore = GetArtScore();
			LevelPlaySummary.EngineringScore = GetTechScore();
			LevelPlaySummary.TurnsLeft = GetTurnsLeft();
			LevelPlaySummary.ElapsedTime = elapsedTime.Round();
			LevelPlaySummary.TotalGameElapsedTime = totalTimeOnBoard;
			LevelPlaySummary.TimeLimit = timeLimit;
			LevelPlaySummary.CornerstoneScore = GetDeliveredStones();
			LevelPlaySummary.TileScore = GetCleanedTiles();
			LevelPlaySummary.BoardState = Board.SaveToString();
			LevelPlaySummary.CornerStoneGoal = deliverStoneGoal;
			LevelPlaySummary.DateTime = DateTime.UtcNow;
			LevelPlaySummary.ScoreGoal = info.scoreGoal;
			// Flags start at None, so states not handled in the switch leave them at None and
			// leave Result untouched.
			LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.None;
			switch (state) {
				case State.Aborted:
					LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Abort;
					LevelPlaySummary.Result = "Abort";
					break;
				case State.Lose:
				{
					// Accumulates one "Name: remaining, " entry per unmet goal, each followed by a
					// trailing comma and space.
					var aggregatedReasonsOfFail = "";
					if ((info.turnLimit > 0) && (GetTurnsLeft() == 0)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_OutOfMoves;
					}

					// Compares the rounded elapsed time against the base limit from info, not
					// against the extended timeLimit.
					if ((info.timeLimit > 0) && (elapsedTime.Round() >= info.timeLimit)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_OutOfTime;
					}

					if (losingBecauseOfTimeBombs) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_TimeBomb;
					}

					// The text uses TileScore, which was assigned above, so the assignments must
					// stay before this switch; TilesGoal is read from the summary as set
					// elsewhere.
					if ((clearTilesGoal > 0) && (Board.NumArmoredTiles() > 0)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_TilesFail;
						aggregatedReasonsOfFail +=
							$"Tiles: {LevelPlaySummary.TilesGoal - LevelPlaySummary.TileScore}, ";
					}

					if ((deliverStoneGoal > 0) && (Board.NumCornerstones() > 0)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_SouvenirGoalFail;
						aggregatedReasonsOfFail +=
							$"CornerStones: {LevelPlaySummary.CornerStoneGoal - LevelPlaySummary.CornerstoneScore}, ";
					}

					// A missed score goal sets a flag but adds no text to the remaining-goals
					// string.
					if ((info.scoreGoal > 0) && (Board.Score < info.scoreGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ScoreGoalFail;
					}

					// Science, tech, art, lightning and desert failures all share the single
					// ResourceGoalFail flag, so only the text tells them apart.
					if ((info.scienceGoal > 0) && (GetSciScore() < info.scienceGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						aggregatedReasonsOfFail +=
							$"Science: {info.scienceGoal - GetSciScore()}, ";
					}

					if ((info.engineeringGoal > 0) && (GetTechScore() < info.engineeringGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						aggregatedReasonsOfFail +=
							$"Tech: {info.engineeringGoal - GetTechScore()}, ";
					}

					if ((info.aestheticsGoal > 0) && (GetArtScore() < info.aestheticsGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						aggregatedReasonsOfFail +=
							$"Art: {info.aestheticsGoal - GetArtScore()}, ";
					}

					if ((matchAroundGoal > 0) && (Board.NumMatchArounds() > 0)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_MatchAroundGoalFail;
						aggregatedReasonsOfFail += $"MatchArounds: {Board.NumMatchArounds()}, ";
					}

					if ((hiddenObjectGoal > 0) && (Board.NumHiddenObjects() > 0)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_HiddenObjectGoalFail;
						aggregatedReasonsOfFail += $"HiddenObjects: {Board.NumHiddenObjects()}, ";
					}

					if ((info.iceBreakGoal > 0) && (Board.IceCubesBroken < info.iceBreakGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_IceGoalFail;
						aggregatedReasonsOfFail +=
							$"Ice: {info.iceBreakGoal - Board.IceCubesBroken}, ";
					}

					if ((info.destroyTrashGoal > 0) && (Board.TrashDestroyed < info.destroyTrashGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_TrashGoalFail;
						aggregatedReasonsOfFail +=
							$"Trash: {info.destroyTrashGoal - Board.TrashDestroyed}, ";
					}

					if ((info.lineBombGoal > 0) && (Board.ExplodedLineBombs < info.lineBombGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_LineBombGoalFail;
						aggregatedReasonsOfFail +=
							$"LineBombs: {info.lineBombGoal - Board.ExplodedLineBombs}, ";
					}

					if ((info.areaBombGoal > 0) && (Board.ExplodedAreaBombs < info.areaBombGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_AreaBombGoalFail;
						aggregatedReasonsOfFail +=
							$"AreaBombs: {info.areaBombGoal - Board.ExplodedAreaBombs}, ";
					}

					if ((info.lightningGoal > 0) && (Board.FlashItemsDestroyed < info.lightningGoal)) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						aggregatedReasonsOfFail +=
							$"Lightning: {info.lightningGoal - Board.FlashItemsDestroyed}, ";
					}

					if (info.desertGoal && Board.NumDesertPieces() > 0) {
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						aggregatedReasonsOfFail +=
							$"Desert: {Board.NumDesertPieces()}, ";
					}

					// Unmet marble goals add text only and set no flag; they use the same i + 3
					// offset into matchedMarbles as GetLevelGoalDetails.
					var goals = info.marbleGoals.Goals;
					for (int i = 0; i < goals.Length; i++) {
						if ((goals[i] > 0) && (matchedMarbles[i + 3] < goals[i])) {
							aggregatedReasonsOfFail +=
								$"Marble{i}: {goals[i] - matchedMarbles[i + 3]}, ";
						}
					}

					LevelPlaySummary.RemainingGoals = aggregatedReasonsOfFail;
					// The completion value is cast to int, which drops any fractional part.
					LevelPlaySummary.GoalCompletionPercent = (int) CalculateGoalCompletion();
					LevelPlaySummary.GoalCompletion = GetGoalCompletionTurns();
					// A forced cheat loss is reported as "LoseCheat" instead of the state name
					// "Lose".
					LevelPlaySummary.Result = forceCheatLose ? "LoseCheat" : nameof (State.Lose);
					break;
				}
				// All three won states share one outcome: the Win flag, 100 percent completion and
				// a result that marks any win cheat.
				case State.Won:
				case State.WonConvertTurnsOrTime:
				case State.WonFinishPowerUps: {
					LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Win;
					LevelPlaySummary.Result = AnyWinCheatUsed() ? "WinCheat" : "Win";
					LevelPlaySummary.GoalCompletionPercent = 100;
					LevelPlaySummary.GoalCompletion = GetGoalCompletionTurns();
					break;
				}
			}
		}

		/// <summary>
		/// Stops any running fade tagged with the shared tag object, then starts the board and UI
		/// fades under that same tag, so the next call cancels both together.
		/// </summary>
		protected void
			ChangeWholeOpacity(float value, float time = 0.5f) //value = visibility of whole countryside: 1 = visible
		{
			boardContainer.Tasks.StopByTag(changeBoardOpacityTagObject);
			boardContainer.Tasks.Add(ChangeBoardOpacityTask(value, time), changeBoardOpacityTagObject);
			boardContainer.Tasks.Add(ChangeUIOpacityTask(value, time), changeBoardOpacityTagObject);
		}

		/// <summary>
		/// Fades only the board, but uses the same tag, so it also cancels a UI fade started by
		/// ChangeWholeOpacity.
		/// </summary>
		private void
			ChangeBoardOpacity(float value, float time = 0.5f) //value = visibility of whole countryside: 1 = visible
		{
			boardContainer.Tasks.StopByTag(this.changeBoardOpacityTagObject);
			boardContainer.Tasks.Add(ChangeBoardOpacityTask(value, time), changeBoardOpacityTagObject);
		}

		/// <summary>
		/// The base version finishes at once and changes nothing; subclasses override it to fade
		/// their own UI.
		/// </summary>
		protected virtual IEnumerator<object> ChangeUIOpacityTask(float value, float time = 0.5f)
		{
			yield break;
		}

		/// <summary>
		/// SinMotion yields values easing from the current opacity to the target over time; each
		/// value is applied and the task yields once per step.
		/// </summary>
		private IEnumerator<object> ChangeBoardOpacityTask(float value, float time = 0.5f)
		{
			foreach (var t in Lime.Task.SinMotion(time, boardContainer.Opacity, value))
			{
				boardContainer.Opacity = t;
				yield return 0;
			}
		}

		/// <summary>
		/// Only the intro flag selects between the two scene paths; the city argument does not
		/// affect the result.
		/// </summary>
		private static string GetScenePath(City city, bool intro)
		{
			if (intro)
			{
				return "Game/Levels/SydneyNew/SydneyIntro/SydneyIntro";
			}
			return "Shell/GameScreenNEW";
		}

		/// <summary>
		/// Yields 0.1 first, then polls each step until the board reports static, yields 1.0 more,
		/// and only then runs the action.
		/// </summary>
		private IEnumerator<object> RunOnStaticBoard(Action action)
		{
			yield return 0.1f;
			while (!this.Board.IsFieldStatic2())
				yield return null;
			yield return 1.0f;
			action();
		}

		/// <summary>
		/// Each goal type is stamped once, on the first call after it is reached: the summary's
		/// TurnsUsed and elapsed seconds as base limit minus the truncated remaining time, e.g. 60
		/// and 42.7 give 18. A HandledGoals bit then blocks repeats.
		/// </summary>
		private void ProcessLevelStatistics()
		{
			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Tile) == 0 &&
				goalReached.Contains(GoalType.Tile)) {
				LevelPlaySummary.GoalCompleteTilesTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteTilesTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Tile;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Cornerstone) == 0 &&
				goalReached.Contains(GoalType.Cornerstone)) {
				LevelPlaySummary.GoalCompleteCornerstoneTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteCornerstoneTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Cornerstone;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.LineBomb) == 0 &&
				goalReached.Contains(GoalType.LineBomb)) {
				LevelPlaySummary.GoalCompleteLineBombTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteLineBombTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.LineBomb;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.AreaBomb) == 0 &&
				goalReached.Contains(GoalType.AreaBomb)) {
				LevelPlaySummary.GoalCompleteAreaBombTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteAreaBombTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.AreaBomb;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Ice) == 0 &&
				goalReached.Contains(GoalType.Ice)) {
				LevelPlaySummary.GoalCompleteIceTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteIceTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Ice;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.MatchAround) == 0 &&
				goalReached.Contains(GoalType.MatchAround)) {
				LevelPlaySummary.GoalCompleteMatchAroundTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteMatchAroundTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.MatchAround;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.HiddenObject) == 0 &&
				goalReached.Contains(GoalType.HiddenObject)) {
				LevelPlaySummary.GoalCompleteHiddenObjectTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteHiddenObjectTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.HiddenObject;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Score) == 0 &&
				goalReached.Contains(GoalType.Score)) {
				LevelPlaySummary.GoalCompleteScoreTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteScoreTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Score;
			}

			// Trash completion is read from board counters instead of goalReached, and the goal >
			// 0 check stops a zero goal from counting as met at once.
			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Trash) == 0 &&
				Board.TrashDestroyed >= info.destroyTrashGoal && info.destroyTrashGoal > 0) {
				LevelPlaySummary.GoalCompleteTrashTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteTrashTime = info.timeLimit - (int) timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Trash;
			}

			// One Resource bit covers art, science and tech, so whichever is reached first sets
			// the stamp for all three.
			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Resource) == 0) {
				if (goalReached.Contains(GoalType.Art) ||
					goalReached.Contains(GoalType.Sci) ||
					goalReached.Contains(GoalType.Tech)) {
					LevelPlaySummary.GoalCompleteResourceTurn = LevelPlaySummary.TurnsUsed;
					LevelPlaySummary.GoalCompleteResourceTime = info.timeLimit - (int) timeLimit;
					LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Resource;
				}
			}

			// Marble slots map to GoalType values offset by pupHelperBoardLayer; a single Marble
			// bit means only the first marble goal reached is stamped.
			var goals = info.marbleGoals.Goals;
			for (int i = 0; i < goals.Length; i++) {
				if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Marble) == 0 &&
					goalReached.Contains((GoalType) (pupHelperBoardLayer + i))) {
					LevelPlaySummary.GoalCompleteMarbleTurn = LevelPlaySummary.TurnsUsed;
					LevelPlaySummary.GoalCompleteMarbleTime = info.timeLimit - (int) timeLimit;
					LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Marble;
				}
			}
		}

		/// <summary>
		/// Forwards the city and level info to Toolbox.NewSO and returns its answer.
		/// </summary>
		public bool NewSO()
		{
			return Toolbox.NewSO(city, info);
		}
	}
}
