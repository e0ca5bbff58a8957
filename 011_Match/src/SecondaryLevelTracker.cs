/*
 * Runs play sessions of one city's secondary level, titled with an "a" suffix such as "7a".
 * ShowStartLevelDialog offers the level, and PlayAsync builds a game screen from entry 3 of
 * levels.tier and hooks three callbacks into it. The BeforeLevelComplete callback sends tracking
 * events, updates the level's status and collected resources, and saves. The LevelComplete
 * callback either reopens the start dialog for a replay or crossfades back to the map. The tracker
 * keeps the current game screen, a loss count and one random cornerstone number that the dialogs
 * and every screen share.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Map = Match.ScreensAndDialogs.Map.Map;

namespace Match
{
	public class SecondaryLevelTracker
	{
		private City city;

		private LevelsGroup levels;

		private int level;

		private GameScreen gameScreen;

		private string lvlTitle;

		/// <summary>
		/// Counts losses over this tracker's lifetime, including replays. It is only kept in
		/// memory.
		/// </summary>
		private int loseCount;

		/// <summary>
		/// Drawn once per tracker and passed to the start dialogs and to each game screen, so
		/// replays reuse the same value.
		/// </summary>
		private readonly int cornerstoneNum;

		/// <summary>
		/// Read through The.Progress on every access rather than cached, so it always reflects the
		/// current progress object.
		/// </summary>
		private CityData cityData
		{
			get
			{
				return The.Progress.GetCityData(city);
			}
		}

		private Dialog replayDialog;

		public SecondaryLevelTracker(City city, LevelsGroup levels, int level)
		{
			this.city = city;
			this.levels = levels;
			this.level = level;
			cornerstoneNum = Mathf.RandomInt(int.MaxValue);
			if (level > cityData.SecondaryLevels.Count)
			{
				throw new Exception(string.Format("Secondary level index ({0}) exceeds levels count ({1})!", level, cityData.SecondaryLevels.Count));
			}
			// The title is the extra level's one-based Level with an "a" suffix: Level 7 gives
			// levelIndex 6 and the title "7a".
			int levelIndex = CityTools.GetConfig(city).ExtraLevels[level].Level - 1;
			lvlTitle = $"{levelIndex + 1}a";
		}

		public Dialog ShowStartLevelDialog(Action onPlay, Action onGoldChanged, Action onCancel, bool closeOnPlay = false, bool replay = false)
		{
			// Clears every booster selection so none carries over from earlier play into this
			// level.
			foreach (BoosterType t in Toolbox.GetEnumValues<BoosterType>())
			{
				Boosters.SetSelected(t, false);
			}
			SoStartLevelPreloadedAsyncAssetDialog soStartLevelPreloadedAsyncAssetDialog = new SoStartLevelPreloadedAsyncAssetDialog(new StartLevelDialogData
			{
				City = city,
				Info = levels.tier[3][level],
				SoLevelIndex = level,
				OnPlay = onPlay,
				OnGoldChanged = onGoldChanged,
				OnCancel = onCancel,
				ExtraLevelDescription = CityTools.GetConfig(city).ExtraLevels[level],
				SecondaryLevelData = cityData.SecondaryLevels[level],
				CloseOnPlay = closeOnPlay,
				CornerstoneNum = cornerstoneNum,
				Replay = replay
			});
			// Loading and the shaded show run as a world task, so the dialog is returned before it
			// becomes visible.
			The.World.Tasks.Add(soStartLevelPreloadedAsyncAssetDialog.StartLoadingAndShadeShowTask);
			return soStartLevelPreloadedAsyncAssetDialog;
		}

		public IEnumerator<object> PlayAsync()
		{
			yield return PlayHelperAsync(false);
		}

		private IEnumerator<object> PlayHelperAsync(bool replay)
		{
			The.EventManager.ActualTournament.OnLevelStarted(city);
			The.EventManager.TeamTournament.OnLevelStarted(city, isSOLevel: true);
			SecondaryLevelTracker secondaryLevelTracker = this;
            // The positional arguments include !replay and whether lives are limited. The
            // LevelIdentity always uses SubIndex 0.
            GameScreenImplementation gameScreenImplementation = new GameScreenImplementation(city, levels.tier[3][level].GetAllBoards(), level, -1, 0, true, lvlTitle, !replay, !The.Progress.InfiniteLives(), new LevelIdentity
            {
                City = city,
                Index = level,
                SubIndex = 0
            }, true);
            gameScreenImplementation.CornerstoneNum = cornerstoneNum;
            secondaryLevelTracker.gameScreen = gameScreenImplementation;
            gameScreen.StartLoading();
			// The callbacks are attached after StartLoading but before the wait, so they are in
			// place before the screen is shown.
			gameScreen.LevelComplete = LevelComplete;
			gameScreen.BeforeLevelComplete = BeforeLevelComplete;
			gameScreen.AddLivesRefillStats = AddLivesRefillStats;
			// Cities with the game-screen transition only wait for loading; for other cities, the
			// loading crossfade shades the view during the wait.
			if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
			{
				yield return gameScreen.WaitTillLoaded();
			}
			else
			{
				yield return gameScreen.ShadeAndWaitTillLoaded("Shell/LoadingCrossfade");
			}
			gameScreen.Show("Show");
			// The start event fires only when this config flag is nonzero, and the end events in
			// BeforeLevelComplete check the same flag.
			if (The.Config.SOLevelKontagentEventsEnabled != 0)
			{
				LevelInfo levelInfo = levels.tier[3][level];
				DataTracking.FireEvent("saga", "level", "", "start", 1, new DataTracking.StatGroup[7]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city, lvlTitle, 1, levelInfo.difficulty, "secondary", levelInfo.isOptional ? "grinding" : "objective", 0, mp_miss: false, levelInfo.blockerBombCapacity > 0, levelInfo.Hash, gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.EventStats(Array.Empty<Event>())
				});
			}
		}

		private void BeforeLevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			RewardCalendar.ResetAutoPopUpCounter();
			// Records user activity with the time from TimeServer before any progress changes.
			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime(false);
			_ = CityTools.GetConfig(city).ExtraLevels[level].Level;
            LevelInfo levelInfo = levels.tier[3][level];
			if (The.Config.SOLevelKontagentEventsEnabled != 0)
			{
				// won takes precedence over lose if both are set; with neither set, no end event
				// fires.
				if (won)
				{
					The.EventManager.ActualTournament.UpdateGrindBalance(grindLevel: false);
					DataTracking.FireEvent("saga", "level", "complete", "end", 1, new DataTracking.StatGroup[13]
					{
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(city, lvlTitle, 1, levelInfo.difficulty, "secondary", levelInfo.isOptional ? "grinding" : "objective", 0, mp_miss: false, levelInfo.blockerBombCapacity > 0, levelInfo.Hash, gameScreen.GetCurrentLevelHelper()),
						new DataTracking.UserStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.BalanceStats(city),
						new DataTracking.FlagStats(),
						new DataTracking.EventStats(Array.Empty<Event>()),
						new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics(), 0, 0, 0, 0, 0, 0, 0),
						new DataTracking.CollectStats(new DataTracking.CollectData
						{
							Art = levelInfo.artReward,
							Tech = levelInfo.techReward,
							Science = levelInfo.scienceReward
						}),
						new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
						new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
						new DataTracking.BonusStats(gameScreen.LevelPlaySummary),
						new DataTracking.BoardStats(gameScreen)
					});
				}
				else if (lose)
				{
					DataTracking.FireEvent("saga", "level", "fail", "end", 1, new DataTracking.StatGroup[12]
					{
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(city, lvlTitle, 1, levelInfo.difficulty, "secondary", levelInfo.isOptional ? "grinding" : "objective", 0, mp_miss: false, levelInfo.blockerBombCapacity > 0, levelInfo.Hash, gameScreen.GetCurrentLevelHelper()),
						new DataTracking.UserStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.BalanceStats(city),
						new DataTracking.FlagStats(),
						new DataTracking.EventStats(Array.Empty<Event>()),
						new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics(), 0, 0, 0, 0, 0, 0, 0),
						new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
						new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
						new DataTracking.BonusStats(gameScreen.LevelPlaySummary),
						new DataTracking.BoardStats(gameScreen)
					});
				}
			}
			// On a replay the level info is kept as it is; otherwise RestoreOriginalInfo is called
			// on it before progress is updated.
			if (!replay)
			{
				levelInfo?.RestoreOriginalInfo();
			}
			GameProgress progress = The.Progress;
			if (level > cityData.SecondaryLevels.Count)
			{
				won = false;
				lose = false;
				replay = false;
				return;
			}
			if (lose)
			{
				loseCount++;
				progress.OnLevelPlayed(isWon: false, level, 0, city);
			}
			if (won)
			{
				SecondaryLevel secondaryLevel = cityData.SecondaryLevels[level];
				The.EventManager.ActualTournament.SubmitScoreIncrement(gameScreen.TournamentScore);
				// Only the first win moves the level out of Initial and flags new goals for the
				// city. Later wins leave the status alone but still overwrite the collected
				// resources.
				if (secondaryLevel.Status == SecondaryLevelStatus.Initial)
				{
					secondaryLevel.Status =  SecondaryLevelStatus.Unlocked;
					cityData.HasNewGoals = true;
				}
                // Resources are either random or the game's score plus the level's fixed reward:
                // an art score of 40 with an artReward of 10 stores 50.
                if (gameScreen.UseRandomResources)
				{
					secondaryLevel.CollectedResources = Toolbox.RandomResources(levelInfo);
				}
				else
				{
					secondaryLevel.CollectedArtResources = gameScreen.GetArtScore() + levelInfo.artReward;
					secondaryLevel.CollectedTechResources = gameScreen.GetTechScore() + levelInfo.techReward;
					secondaryLevel.CollectedSciResources = gameScreen.GetSciScore() + levelInfo.scienceReward;
				}
				progress.OnLevelPlayed(isWon: true, level, 0, city);
			}
			// Marbles count only on a win, but OnLevelCompleted hears of every finish, with 0
			// after a loss; the fill event fires only for a positive count.
			int marbles = (won ?The.EventManager.MarbleEvent.CurrentCollectedMarbles : 0);
			The.EventManager.MarbleEvent.OnLevelCompleted(new Rewards
			{
				MarbleEventMarblesCount = marbles
			});
			if (marbles > 0)
			{
				DataTracking.FireEvent("meta", "marble_event", "", "fill", marbles, new DataTracking.StatGroup[7]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city, lvlTitle, 1, 0, "secondary", "", 0, mp_miss: false, blockerBombs: false, levelInfo.Hash, gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city),
					new DataTracking.FlagStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.EventStats(Array.Empty<Event>())
				});
			}
			// Saves once at the end so all the changes above are written together.
			The.ApplicationData.Save();
		}

		private void LevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			// A replay reopens the start dialog over the current game screen; any other finish
			// leaves through a crossfade to the map.
			if (replay)
			{
				Replay();
				return;
			}
			TransitionScreen.Transit(city.CrossfadeFromGameScenePath(), CrossfadeToMapTask(won));
		}

		private IEnumerator<object> CrossfadeToMapTask(bool won)
		{
			gameScreen.Close();
			// The map receives the level index only after a win, and -1 otherwise.
			Map map = Map.Create(city, null, -2, won ? level : (-1));
			map.StartLoading();
			yield return map.WaitTillLoaded();
			Toolbox.LogCustomPlacement("map_open");
			The.LeanplumManager.PostTrackingEvent("navigateMapEnter");
		}

		private void Replay()
		{
			// onPlay closes the old screen and plays again through ReplayTask, and onGoldChanged
			// does nothing. onCancel returns to the map the same way as a non-winning finish.
			replayDialog = ShowStartLevelDialog(delegate
			{
				gameScreen.Close();
				if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
				{
					TransitionScreen.Transit(city.CrossfadeToGameScenePath(), ReplayTask());
				}
				else
				{
					The.World.Tasks.Add(ReplayTask);
				}
			}, delegate
			{
			}, delegate
			{
				TransitionScreen.Transit(city.CrossfadeFromGameScenePath(), CrossfadeToMapOnCancelReplayTask());
			}, closeOnPlay: false, replay: true);
		}

		/// <summary>
		/// Closes the replay dialog, then plays again with replay true, keeping this tracker's
		/// loseCount and cornerstoneNum.
		/// </summary>
		private IEnumerator<object> ReplayTask()
		{
			replayDialog?.Close();
			yield return PlayHelperAsync(true);
		}

		private IEnumerator<object> CrossfadeToMapOnCancelReplayTask()
		{
			gameScreen.Close();
			Map map = Map.Create(city, null, -2, -1);
			map.StartLoading();
			yield return map.WaitTillLoaded();
			Toolbox.LogCustomPlacement("map_open");
			The.LeanplumManager.PostTrackingEvent("navigateMapEnter");
		}

		private void AddLivesRefillStats(bool won, bool lose)
		{
			// Skips the stats when level is not a valid index into SecondaryLevels.
			if (level < cityData.SecondaryLevels.Count)
			{
				The.Progress.AddLivesRefillStats(city, level, -2, won, lose);
			}
		}
	}
}
