using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Leopotam.Ecs;
using Yuzu;
using Match.Ecs;
using Match.Ecs.Components.Logic;
using Match.Ecs.Components.Model;
using Match.Ecs.Components.View;
using Match.Ecs.Systems.Logic;
using Match.Ecs.Systems.Meta;
using Match.Ecs.Systems.Visual;
using Match.Tweaks.Abstraction.Constants;
using Match.Tweaks.Abstraction.Levels;
using Tweaks;
using Match.Statistics.FinishLevel;
using Match.Statistics.PlayTimes;
using Yuzu.Json;
using Match.EcsWidgets;
using Match.Analytics.Types;
using Match.Data;
using Match.Gems;
using Match.Metagame;
using Match.Accelerator;
using Match.Meta;
using Match.Hints;
using Match.Metagame.Elements;
using Match.Music;
using Match.Shop;
using Match.Storage;
using Match.Testing;
using Match.Tutorial;
using Match.Types;
using Match.Ui;
using Match.Ui.Dialogs;
using Match.ScreensAndDialogs.MenuScreen;
using Match.Metagame.WeeklySale;
using Match.Ui.Dialogs.IdleItems;
using Failer;
using Match.StateMachine;
using Match.StateMachine.States;
using Rave.Utils;
#if N
using Match.AssetBundles;
#endif
namespace Match.ScreensAndDialogs.GameScreen
{
	public partial class GameScreen : Dialog
	{
		public void OnTutorialShown(TutorialType type)
		{
			if (type == TutorialType.IntroLineAndBomb && board.Score < info.scoreGoal)
			{
				Root.Tasks.Add(RunOnStaticBoard(() =>
				{
					if (board.Score < info.scoreGoal)
					{
						ShowIntroCompleteScoreGoalMessage();
					}
				}));
			}
		}

		public void SetIntroOptionsButtonAvailability(bool enable)
		{
			if (intro)
			{
				var button = Root["Match3UIGroup/UILeftTopGroupRotation/BtnOptions"] as Button;
				button.HitTestMethod = enable ? HitTestMethod.Contents : HitTestMethod.Skip;
			}
		}

		private void ProcessLevelStatistics()
		{
			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Tile) == 0 && goalReached.Contains(GoalType.Tile))
			{
				LevelPlaySummary.GoalCompleteTilesTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteTilesTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Tile;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Cornerstone) == 0 && goalReached.Contains(GoalType.Cornerstone))
			{
				LevelPlaySummary.GoalCompleteCornerstoneTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteCornerstoneTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Cornerstone;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.LineBomb) == 0 && goalReached.Contains(GoalType.LineBomb))
			{
				LevelPlaySummary.GoalCompleteLineBombTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteLineBombTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.LineBomb;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.AreaBomb) == 0 && goalReached.Contains(GoalType.AreaBomb))
			{
				LevelPlaySummary.GoalCompleteAreaBombTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteAreaBombTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.AreaBomb;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Ice) == 0 && goalReached.Contains(GoalType.Ice))
			{
				LevelPlaySummary.GoalCompleteIceTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteIceTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Ice;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.MatchAround) == 0 && goalReached.Contains(GoalType.MatchAround))
			{
				LevelPlaySummary.GoalCompleteMatchAroundTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteMatchAroundTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.MatchAround;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.HiddenObject) == 0 && goalReached.Contains(GoalType.HiddenObject))
			{
				LevelPlaySummary.GoalCompleteHiddenObjectTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteHiddenObjectTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.HiddenObject;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Score) == 0 && GetScore() >= info.scoreGoal)
			{
				LevelPlaySummary.GoalCompleteScoreTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteScoreTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Score;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Trash) == 0 && board.TrashDestroyed >= info.destroyTrashGoal && info.destroyTrashGoal > 0)
			{
				LevelPlaySummary.GoalCompleteTrashTurn = LevelPlaySummary.TurnsUsed;
				LevelPlaySummary.GoalCompleteTrashTime = info.timeLimit - (int)timeLimit;
				LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Trash;
			}

			if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Resource) == 0)
			{
				if (goalReached.Contains(GoalType.Art) || goalReached.Contains(GoalType.Sci) || goalReached.Contains(GoalType.Tech))
				{
					LevelPlaySummary.GoalCompleteResourceTurn = LevelPlaySummary.TurnsUsed;
					LevelPlaySummary.GoalCompleteResourceTime = info.timeLimit - (int)timeLimit;
					LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Resource;
				}
			}
			
			for (int c = 0; c < info.marbleGoals.Goals.Length; c++)
			{
				if ((LevelPlaySummary.HandledGoals & LevelPlaySummary.GoalTypes.Marble) == 0 && goalReached.Contains((GoalType)((int)GoalType.Marble0 + c)))
				{
					LevelPlaySummary.GoalCompleteMarbleTurn = LevelPlaySummary.TurnsUsed;
					LevelPlaySummary.GoalCompleteMarbleTime = info.timeLimit - (int)timeLimit;
					LevelPlaySummary.HandledGoals |= LevelPlaySummary.GoalTypes.Marble;
				}
			}
		}

		public bool NewSO()
		{
			return Toolbox.NewSO(city, info);
		}

		public static int AdjustTimeLimit(City city, LevelInfo info, int tier, int level, int branch)
		{
			Debug.Write("Adjusting time limit for " + (info.isOptional ? "optional" : "required") + " level " + level + " (branch " + branch + ")");

			if (!info.isSecondary && level != -1 && branch == -1)
			{
				if (info.isOptional)
				{
					if (!The.Config.OptionalLevelsConfig.Ignore.ContainsKey(city) || !The.Config.OptionalLevelsConfig.Ignore[city].Contains(level))
					{
						return (int)Math.Ceiling(info.timeLimit * The.Config.OptionalLevelsConfig.TimeMultiplier);
					}

					Debug.Write("Ignoring this level");
				}
				else
				{
					if (!The.Config.RequiredLevelsConfig.Ignore.ContainsKey(city) || !The.Config.RequiredLevelsConfig.Ignore[city].Contains(level))
					{
						return (int)Math.Ceiling(info.timeLimit * The.Config.RequiredLevelsConfig.TimeMultiplier);
					}

					Debug.Write("Ignoring this level");
				}
			}

			if (city.IsEverest() || info.isSecondary)
			{
				return info.timeLimit;
			}

			if (tier >= 2)
			{
				return (int)Math.Ceiling(info.timeLimit * The.Config.Tier3TimeMultiplier);
			}

			if (tier == 1)
			{
				return (int)Math.Ceiling(info.timeLimit * The.Config.Tier2TimeMultiplier);
			}

			return (int)Math.Ceiling(info.timeLimit * The.Config.Tier1TimeMultiplier);
		}

		public override void Close()
		{
			RemoveStopwatchSound();
			Match.Testing.Bot.UpdateGameScreenInstance(null);

			UpdateLevelPlaySummary();
			LevelPlaySummary.ScienceScoreTotal = GetSciScore();
			LevelPlaySummary.AesteticScoreTotal = GetArtScore();
			LevelPlaySummary.EngineringScoreTotal = GetTechScore();
			LevelPlaySummary.Tier = Tier + 1;
			LevelPlaySummary.Attempt = previousAttempts + 1;
			LevelPlaySummary.LevelTitle = LevelTitle;
			if (info.FileName.IsNullOrWhiteSpace())
				LevelPlaySummary.FileName = LevelTitle;
			else
				LevelPlaySummary.FileName = info.FileName;
			LevelPlaySummary.SendToServer();
			LevelPlaySummary.SummaryCounter++;

			UpdateLevelPlaySummaryIcon();

			// temporarily disable level summary button to avoid clicks until scene will be completely finished
			// in the other case GameScreen instance could be deleted by the time the callback is ended
			inGameMenuControl.DisableClicks = true;

			The.Application.OrientationChanged -= OrientationChanged;
			The.Application.ShouldDisplayAdsHandler = null;
			The.SocialManager.ProgressLoaded -= ProgressUpdated;
			Shop.OnPowerUpsPurchased -= ShopPowerUpsPurchasedHandler;
			WheelOfFortuneFree.OnPowerUpGifted -= ShopPowerUpsPurchasedHandler;
			The.SoundManager.PlayAmbient(null);
			The.SoundManager.PlayMusic(null, true);
			FinishVideoRecording(false);

			if (intro)
			{
				if (TutorialDialog.Instance != null)
				{
					TutorialDialog.Instance.Close();
				}
				Hide();
			}
			else
			{
				base.Close();
			}
		}

		public int GetTechScore(bool visual = false)
		{
			return (visual ? matchedMarbles[0] : board.MatchedMarbles[0]) * costFromLevel[info.engineeringLevel];
		}

		public int GetArtScore(bool visual = false)
		{
			return (visual ? matchedMarbles[1] : board.MatchedMarbles[1]) * costFromLevel[info.aestheticsLevel];
		}

		public int GetSciScore(bool visual = false)
		{
			return (visual ? matchedMarbles[2] : board.MatchedMarbles[2]) * costFromLevel[info.scienceLevel];
		}

		public int GetMarbleScore(int kind, bool visual = false)
		{
			return visual ? matchedMarbles[kind] : board.MatchedMarbles[kind];
		}

		public int GetClearWallsGoal()
		{
			return clearWallsGoal;
		}

		public int GetCleanedWalls()
		{
			return clearWallsGoal - board.NumSpecialWalls();
		}

		public int GetMatchAroundGoal()
		{
			return matchAroundGoal;
		}

		public int GetHiddenObjectGoal()
		{
			return hiddenObjectGoal;
		}

		public int GetDeliveredStones()
		{
			return deliverStoneGoal - board.NumCornerstones(false, false, true);
		}

		public int GetDeliverStoneGoal()
		{
			return deliverStoneGoal;
		}

		public int GetScore()
		{
			return board.Score;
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

		public int GetCleanedTiles()
		{
			return clearTilesGoal - board.NumArmoredTiles(false, true);
		}

		public int GetTurnsLeft()
		{
			if (turnLimit > 0)
			{
				return Math.Max(turnLimit - board.TurnsMade, 0);
			}
			return -1;
		}

		public int GetNumShuffles()
		{
			return numShuffles;
		}

		public Scoremeter GetScoremeter()
		{
			return scoremeter;
		}

		public bool ShouldDisplayAds()
		{
			return state == State.Aborted || state == State.AboutToLose || state == State.Lose || state == State.Won;
		}

		public Dictionary<string, string> GetExtraKontagentStatistics()
		{
			Dictionary<string, string> kontagentStats = new Dictionary<string, string>();
			GetExtraKontagentStatistics(kontagentStats);
			return kontagentStats;
		}

		public void GetExtraKontagentStatistics(Dictionary<string, string> dict)
		{
			foreach (KeyValuePair<string, int> item in powerUpUsageStatistics)
				dict[item.Key] = item.Value.ToString();
		}

		public Dictionary<string, int> GetUsedPowerUpStatistics()
		{
			Dictionary<string, int> statistics = new Dictionary<string, int> ();
			foreach (KeyValuePair<string, int> item in powerUpUsageStatistics)
				statistics[item.Key.Remove(item.Key.Length - 5)] = item.Value;
			return statistics;
		}

		private void ProgressUpdated(bool manual)
		{
			if (intro)
			{
				if (CityTools.IsKeybuildingFullyConstructed(City.Sydney))
				{
					mustAbort = true;
				}
				else
				{
					Root.Tasks.Add(IntroUpdateAvatarTask());
				}
			}
			else if (manual || !city.IsUnlocked())
			{
				mustAbort = true;
			}
		}

		private IEnumerator<object> IntroUpdateAvatarTask()
		{
			while (true)
			{
				if (The.SocialManager.IsConnected)
				{
					scoremeter.UpdateAvatar();
					yield break;
				}
				if (!The.SocialManager.IsSyncing)
				{
					break;
				}
				yield return null;
			}
		}

		private void AddExtraTime(int value)
		{
			timeLimit += value;
			extraTime += value;
		}

		public Dictionary<string, string> GetLevelCompletionDetails()
		{
			Dictionary<string, string> kontagentDetails = new Dictionary<string, string>();
			GetLevelCompletionDetails(kontagentDetails);
			return kontagentDetails;
		}

		public void GetLevelCompletionDetails(Dictionary<string, string> d)
		{
			GetLevelGoalDetails(d);
			d.Add("city_max_level", The.Progress.GetCityData(city).Levels.Count.ToString());
			d.Add("is_passport", The.Progress.GetCityData(city).IsPassportCity() ? "1" : "0");
			d.Add("diff", info.difficulty.ToString());
			GetExtraKontagentStatistics(d);
		}

		private string FormatRangeForKontagent<T>(T a, T b)
		{
			return string.Format ("{0},{1}", a, b);
		}

		public Dictionary<string, string> GetLevelGoalDetails()
		{
			Dictionary<string, string> kontagentGoalDetails = new Dictionary<string, string>();
			GetLevelGoalDetails(kontagentGoalDetails);
			return kontagentGoalDetails;
		}

		public void GetLevelGoalDetails(Dictionary<string, string> d)
		{
			if (info.scoreGoal > 0)
			{
				d.Add("score", FormatRangeForKontagent(GetScore(), info.scoreGoal));
			}
			if (info.turnLimit > 0)
			{
				d.Add("moves", FormatRangeForKontagent(GetTurnLimit() - GetTurnsLeft(), info.turnLimit));
			}
			if (info.timeLimit > 0)
			{
				Logger.Write(FormatRangeForKontagent(elapsedTime.Round(), info.timeLimit));
				d.Add("time", FormatRangeForKontagent(elapsedTime.Round(), info.timeLimit));
				d.Add("extra_time", extraTime.ToString());
			}
			if (info.engineeringGoal > 0)
			{
				d.Add("tech", FormatRangeForKontagent(GetTechScore(false), info.engineeringGoal));
			}
			if (info.scienceGoal > 0)
			{
				d.Add("sci", FormatRangeForKontagent(GetSciScore(false), info.scienceGoal));
			}
			if (info.aestheticsGoal > 0)
			{
				d.Add("art", FormatRangeForKontagent(GetArtScore(false), info.aestheticsGoal));
			}
			if (GetDeliverStoneGoal() > 0)
			{
				d.Add("souvenirs", FormatRangeForKontagent(GetDeliveredStones(), GetDeliverStoneGoal()));
			}
			if (GetClearTilesGoal() > 0)
			{
				d.Add("tiles", FormatRangeForKontagent(GetCleanedTiles(), GetClearTilesGoal()));
			}
			if (info.lineBombGoal > 0)
			{
				d.Add("exploded_line_bombs", FormatRangeForKontagent(board.ExplodedLineBombs, info.lineBombGoal));
			}
			if (info.areaBombGoal > 0)
			{
				d.Add("exploded_area_bombs", FormatRangeForKontagent(board.ExplodedAreaBombs, info.areaBombGoal));
			}
			if (info.iceBreakGoal > 0)
			{
				d.Add("ice_cubes_broken", FormatRangeForKontagent(board.IceCubesBroken, info.iceBreakGoal));
			}
			if (info.destroyTrashGoal > 0)
			{
				d.Add("trash_papers_destroyed", FormatRangeForKontagent(board.TrashDestroyed, info.destroyTrashGoal));
			}
			if (matchAroundGoal > 0)
			{
				d.Add("match_arounds", FormatRangeForKontagent(matchAroundGoal - board.NumMatchArounds(), matchAroundGoal));
			}
			if (hiddenObjectGoal > 0)
			{
				d.Add("hidden_objects", FormatRangeForKontagent(hiddenObjectGoal - board.NumHiddenObjects(), hiddenObjectGoal));
			}
		}

		#region Close Handling

		private void UpdateLevelPlaySummary()
		{
			if (levelPlaySummaryCollected)
			{
				return;
			}
			Logger.Write(LogLevel.Status, "Level play summary collected. Furtner updates will be ignored");
			levelPlaySummaryCollected = true;
			if (forceCheatLose || forceCheatWin || forceCheatWinFast || forceCheatWinFastWithResources)
			{
				LevelPlaySummary.CheatsUsed++;
			}
			LevelPlaySummary.Score = GetScore();
			LevelPlaySummary.ScienceScore = GetSciScore(false);
			LevelPlaySummary.AesteticScore = GetArtScore(false);
			LevelPlaySummary.EngineringScore = GetTechScore(false);
			LevelPlaySummary.TurnsLeft = GetTurnsLeft();
			LevelPlaySummary.ElapsedTime = elapsedTime.Round();
			LevelPlaySummary.CornerstoneScore = GetDeliveredStones();
			LevelPlaySummary.TileScore = GetCleanedTiles();
			LevelPlaySummary.BoardState = board.SaveToString();
			LevelPlaySummary.CornerStoneGoal = deliverStoneGoal;
			LevelPlaySummary.DateTime = DateTime.UtcNow;
			LevelPlaySummary.ScoreGoal = info.scoreGoal;
			LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.None;
			switch (state)
			{
				case State.Aborted:
					LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Abort;
					LevelPlaySummary.Result = "Abort";
					break;
				case State.Lose:
				{
					string losingMessage = "";
					if (info.turnLimit > 0 && GetTurnsLeft() == 0)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_OutOfMoves;
					}
					if (info.timeLimit > 0 && elapsedTime.Round() >= info.timeLimit)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_OutOfTime;
					}
					if (losingBecauseOfTimeBombs)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_TimeBomb;
					}
					if (clearTilesGoal > 0 && board.NumArmoredTiles(false, true) > 0)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_TilesFail;
						losingMessage = losingMessage + "Tiles: " + (LevelPlaySummary.TilesGoal - LevelPlaySummary.TileScore) + ", ";
					}
					if (deliverStoneGoal > 0 && board.NumCornerstones(false, false, true) > 0)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_SouvenirGoalFail;
						losingMessage = losingMessage + "CornerStones: " + (LevelPlaySummary.CornerStoneGoal - LevelPlaySummary.CornerstoneScore) + ", ";
					}
					if (info.scoreGoal > 0 && board.Score < info.scoreGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ScoreGoalFail;
					}
					if (info.scienceGoal > 0 && GetSciScore() < info.scienceGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						losingMessage = losingMessage + "Science: " + (info.scienceGoal - GetSciScore()) + ", ";
					}
					if (info.engineeringGoal > 0 && GetTechScore() < info.engineeringGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						losingMessage = losingMessage + "Tech: " + (info.engineeringGoal - GetTechScore()) + ", ";
					}
					if (info.aestheticsGoal > 0 && GetArtScore() < info.aestheticsGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						losingMessage = losingMessage + "Art: " + (info.aestheticsGoal - GetArtScore()) + ", ";
					}
					if (matchAroundGoal > 0 && board.NumMatchArounds() > 0)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_MatchAroundGoalFail;
						losingMessage = losingMessage + "MatchArounds: " + board.NumMatchArounds() + ", ";
					}
					if (hiddenObjectGoal > 0 && board.NumHiddenObjects() > 0)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_HiddenObjectGoalFail;
						losingMessage = losingMessage + "HiddenObjects: " + board.NumHiddenObjects() + ", ";
					}
					if (info.iceBreakGoal > 0 && board.IceCubesBroken < info.iceBreakGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_IceGoalFail;
						losingMessage = losingMessage + "Ice: " + (info.iceBreakGoal - board.IceCubesBroken) + ", ";
					}
					if (info.destroyTrashGoal > 0 && board.TrashDestroyed < info.destroyTrashGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_TrashGoalFail;
						losingMessage = losingMessage + "Trash: " + (info.destroyTrashGoal - board.TrashDestroyed) + ", ";
					}
					if (info.lineBombGoal > 0 && board.ExplodedLineBombs < info.lineBombGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_LineBombGoalFail;
						losingMessage = losingMessage + "LineBombs: " + (info.lineBombGoal - board.ExplodedLineBombs) + ", ";
					}
					if (info.areaBombGoal > 0 && board.ExplodedAreaBombs < info.areaBombGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_AreaBombGoalFail;
						losingMessage = losingMessage + "AreaBombs: " + (info.areaBombGoal - board.ExplodedAreaBombs) + ", ";
					}
					if (info.lightningGoal > 0 && board.FlashItemsDestroyed < info.lightningGoal)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						losingMessage = losingMessage + "Lightning: " + (info.lightningGoal - board.FlashItemsDestroyed) + ", ";
					}
					if (info.desertGoal && board.NumDesertPieces() > 0)
					{
						LevelPlaySummary.FinishReasonsDescription |= FinishReasonFlags.Lose_ResourceGoalFail;
						losingMessage = losingMessage + "Desert: " + board.NumDesertPieces() + ", ";
					}
					int i = 0;
					foreach (int marbleGoal in info.marbleGoals.Goals)
					{
						if (marbleGoal > 0 && matchedMarbles[i + 3] < marbleGoal)
						{
							losingMessage = losingMessage + $"Marble{i}: {marbleGoal - matchedMarbles[i + 3]}, ";
						}
						i++;
					}
					LevelPlaySummary.RemainingGoals = losingMessage;
					LevelPlaySummary.GoalCompletionPercent = (int)CalculateGoalCompletion();
					LevelPlaySummary.GoalCompletion = GetGoalCompletionTurns();
					LevelPlaySummary.Result = "Lose";
					break;
				}
				case State.Won:
				case State.WonConvertTurnsOrTime:
				case State.WonFinishPowerUps:
					LevelPlaySummary.FinishReasonsDescription = FinishReasonFlags.Win;
					LevelPlaySummary.Result = "Win";
					LevelPlaySummary.GoalCompletionPercent = 100;
					LevelPlaySummary.GoalCompletion = GetGoalCompletionTurns();
					break;
			}
		}

		private void ChangeWholeOpacity(float value, float time = 0.5f)
		{
			boardContainer.Tasks.StopByTag(changeBoardOpacityTagObject);
			boardContainer.Tasks.Add(ChangeBoardOpacityTask(value, time), changeBoardOpacityTagObject);
			boardContainer.Tasks.Add(ChangeUIOpacityTask(value, time), changeBoardOpacityTagObject);
		}

		private void ChangeBoardOpacity(float value, float time = 0.5f)
		{
			boardContainer.Tasks.StopByTag(changeBoardOpacityTagObject);
			boardContainer.Tasks.Add(ChangeBoardOpacityTask(value, time), changeBoardOpacityTagObject);
		}

		private IEnumerator<object> ChangeUIOpacityTask(float value, float time = 0.5f)
		{
			if (!intro)
			{
				yield break;
			}

			Widget ui = Root["Match3UIGroup"];
			foreach (float item in Task.SinMotion(time, boardContainer.Opacity, value))
			{
				ui.Opacity = item;
				yield return 0;
			}
		}

		private IEnumerator<object> ChangeBoardOpacityTask(float value, float time = 0.5f)
		{
			foreach (float item in Task.SinMotion(time, boardContainer.Opacity, value))
			{
				boardContainer.Opacity = item;
				yield return 0;
			}
		}

		private bool IsSwapTriggersVideoRecording(Item item1, Item item2)
		{
			Func<Item, Item, bool> triggersRecording = (Item a, Item b) => a.kind == -2 && (b.kind == -2 || b.bonus == BonusType.AreaBomb || b.bonus == BonusType.HorizontalBomb || b.bonus == BonusType.VerticalBomb);
			return The.Config.VideoRecordingOnGameScreenEnabled != 0 && (triggersRecording(item1, item2) || triggersRecording(item2, item1) || everySwapTriggersVideoRecording);
		}

		private void FinishVideoRecording(bool compare)
		{
			tasks.Add(FinishVideoRecordingTask(compare));
		}

		private IEnumerator<object> FinishVideoRecordingTask(bool compare)
		{
			if (compare)
			{
				yield return (The.VideoRecorder.Finish(delegate (RecordedVideo result)
				{
					if (result != null && (longestRecordedVideo == null || longestRecordedVideo.Duration < result.Duration))
					{
						longestRecordedVideo = result;
						Rectangle previewArea = boardContainer.ParentWidget.CalcAABBInSpaceOf(Lime.WidgetContext.Current.Root);
						longestRecordedVideo.PreviewArea = previewArea;
					}
				}));
			}
			else
			{
				yield return The.VideoRecorder.Finish(null);
			}
		}
		#endregion

		private static string GetScenePath(City city, bool intro)
		{
			if (intro)
			{
				return "Game/Levels/SydneyNew/SydneyIntro/SydneyIntro";
			}
			if (city == City.LasVegas)
			{
				return "Game/Levels/LasVegas/GameScreenNEW";
			}
			return "Shell/GameScreenNEW";
		}

		private IEnumerator<object> RunOnStaticBoard(Action action)
		{
			yield return 0.1f;
			while (!board.IsFieldStatic2())
			{
				yield return null;
			}
			yield return 1f;
			action();
		}

	}
}
