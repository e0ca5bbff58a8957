/*
 * Runs one secondary level of a city from start dialog to result, including any replays. Play
 * builds a GameScreen and hooks its completion, lives-refill and wheel-of-fortune callbacks back
 * into this tracker; LevelComplete then stores progress, sends analytics, and either reopens the
 * start dialog for a replay or crossfades back to the map. The gameScreen field and loseCount are
 * shared across these steps, and loseCount keeps counting over every replay of the same tracker.
 * The level index selects the same slot in tier 3 of the levels group, the city config's extra
 * levels and the city data's secondary levels.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Analytics;
using Match.Plugins;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Socializing;
using Match.Tournament;
using WheelOfFortune;

namespace Match
{
	public class SecondaryLevelTracker
	{
		public SecondaryLevelTracker(City city, LevelsGroup levels, int level, bool suppressCarnival)
		{
			this.city = city;
			this.levels = levels;
			this.level = level;
			this.suppressCarnival = suppressCarnival;
			// Rejects an index greater than the number of secondary levels stored for the city,
			// before any lookup by that index.
			if (level > cityData.SecondaryLevels.Count)
			{
				throw new Lime.Exception("Secondary level index ({0}) exceeds levels count ({1})!", new object[]
				{
					level,
					cityData.SecondaryLevels.Count
				});
			}
			// Config levels are 1-based, so mainLevelIndex is 0-based and the title adds the 1 back: config
			// Level 5 gives mainLevelIndex 4 and the title "5a".
			int mainLevelIndex = CityTools.GetConfig(city).ExtraLevels[level].Level - 1;
			lvlTitle = string.Format("{0}a", mainLevelIndex + 1);
		}

		public Dialog ShowStartLevelDialog(Action onPlay, Action onGoldChanged, Action onCancel, bool closeOnPlay = true)
		{
			// Every booster type is deselected before the dialog opens, so no selection carries
			// over from an earlier level.
			foreach (BoosterType boosterType in Toolbox.GetEnumValues<BoosterType>())
			{
				Match.Boosters.SetSelected(boosterType, false);
			}
			return new StartLevelDialog(city, levels.tier[3][level], level, onPlay, onGoldChanged, onCancel, CityTools.GetConfig(city).ExtraLevels[level], cityData.SecondaryLevels[level], suppressCarnival, closeOnPlay);
		}

		public void Play()
		{
			PlayHelper(false);
		}

		/// <summary>
		/// Fetched from The.Progress on every access rather than cached, so later reads see the
		/// current city data.
		/// </summary>
		private CityData cityData
		{
			get
			{
				return The.Progress.GetCityData(city);
			}
		}

		private void PlayHelper(bool replay)
		{
			// !replay and !InfiniteLives are passed to the screen, and the callbacks wired below
			// make the screen report back here; gameScreen must be assigned before LevelComplete
			// can read its scores.
			gameScreen = new GameScreen(city, levels.tier[3][level], level, -1, 0, true, lvlTitle, !replay, !The.Progress.InfiniteLives(), null, GameKontagentEvent, city != City.RioDeJaneiro, null, false, null, true, null, false, null, -1, -1);
			gameScreen.LevelComplete = LevelComplete;
			gameScreen.AddLivesRefillStats = AddLivesRefillStats;
			gameScreen.WoFKontagentEvent = WoFKontagentEvent;
			if (The.Config.SOLevelKontagentEventsEnabled != 0)
			{
				// Start events are only sent while the config flag is non-zero; the same flag
				// gates every analytics call in this class.
				Kontagent.FireEvent(lvlTitle, 1, 1, "story", city.KontagentName(), "level_begin", new ba<int, string, int, int>(cityData.Levels.Count, cityData.IsPassportCity() ? "1" : "0", levels.tier[3][level].difficulty, CfgManager.GetCurrentVersion()), null, false);
				DataTracking.FireEvent("saga", "level", "", "start", 1, new DataTracking.StatGroup[]
				{
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city, lvlTitle, 1, levels.tier[3][level].difficulty, "secondary", levels.tier[3][level].isOptional ? "grinding" : "objective", 0),
					new DataTracking.UserStats(),
					new DataTracking.ABTestStats(),
					new DataTracking.BalanceStats(new City?(city)),
					new DataTracking.FlagStats(),
					new DataTracking.EventStats(false)
				});
			}
		}

		private void GameKontagentEvent(string name, int value, string details1, string details2, string details3)
		{
			if (The.Config.SOLevelKontagentEventsEnabled != 0)
			{
				// level is 0-based, so level + 1 sends the 1-based number, for example 1 for index
				// 0.
				Kontagent.FireEvent(name, value, 1, details1, details2, details3, new bb<int>(level + 1), null, false);
			}
		}

		private void WoFKontagentEvent(int value, string details1, string details2, string details3, string optionalReward)
		{
			if (The.Config.SOLevelKontagentEventsEnabled != 0)
			{
				object bbData = null;
				// The extra payload is only attached when a reward string is given; otherwise null
				// is sent.
				if (!string.IsNullOrEmpty(optionalReward))
				{
					bbData = new ac<string>(optionalReward);
				}
				// A null details2 falls back to the city's analytics name.
				Kontagent.FireEvent(lvlTitle, value, 0, details1, (details2 != null) ? details2 : city.KontagentName(), details3, bbData, null, false);
			}
		}

		private void LevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			RewardCalendar.ResetAutoPopUpCounter();
			The.ApplicationData.ActivityTimestamp = new DateTime?(TimeServer.GetTime(false));
			int mainLevelIndex = CityTools.GetConfig(city).ExtraLevels[level].Level - 1;
			LevelInfo levelInfo = levels.tier[3][level];
			if (The.Config.SOLevelKontagentEventsEnabled != 0)
			{
				if (won)
				{
					Kontagent.FireEvent(lvlTitle, 1, 1, "story", city.KontagentName(), "level_complete", null, gameScreen.GetLevelCompletionDetails(), false);
					DataTracking.FireEvent("saga", "level", "complete", "end", 1, new DataTracking.StatGroup[]
					{
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(city, lvlTitle, 1, levelInfo.difficulty, "secondary", levelInfo.isOptional ? "grinding" : "objective", 0),
						new DataTracking.UserStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.BalanceStats(new City?(city)),
						new DataTracking.FlagStats(),
						new DataTracking.EventStats(false),
						new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics(), 0, 0, 0, 0, 0, 0, 0),
						new DataTracking.CollectStats(null, 0, 0, levelInfo.artReward, levelInfo.techReward, levelInfo.scienceReward, 0, 0, 0, null, null),
						new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
						new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
						new DataTracking.BonusStats(gameScreen.LevelPlaySummary)
					});
				}
				else if (lose)
				{
					Kontagent.FireEvent(lvlTitle, 1, 1, "story", city.KontagentName(), "level_fail", null, gameScreen.GetLevelCompletionDetails(), false);
					DataTracking.FireEvent("saga", "level", "fail", "end", 1, new DataTracking.StatGroup[]
					{
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(city, lvlTitle, 1, levelInfo.difficulty, "main", levelInfo.isOptional ? "grinding" : "objective", 0),
						new DataTracking.UserStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.BalanceStats(new City?(city)),
						new DataTracking.FlagStats(),
						new DataTracking.EventStats(false),
						new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics(), 0, 0, 0, 0, 0, 0, 0),
						new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
						new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
						new DataTracking.BonusStats(gameScreen.LevelPlaySummary)
					});
				}
			}
			// Outcome handling works on the flags passed in; for an index past the stored
			// secondary levels all three are cleared, so nothing is saved, no replay starts and
			// the map opens as a loss.
			LevelAttemptsStatistics levelAttemptsStatistics = The.Progress.LevelAttemptsStatistics;
			if (level > cityData.SecondaryLevels.Count)
			{
				won = (lose = (replay = false));
			}
			else
			{
				if (lose)
				{
					// Counts losses for this tracker only; the map receives the total when the
					// player leaves.
					loseCount++;
					levelAttemptsStatistics.OnLevelPlayed(false);
				}
				if (won)
				{
					SecondaryLevel secondaryLevel = cityData.SecondaryLevels[level];
					Match.Tournament.Tournament.SubmitScoreIncrement(gameScreen.TournamentScore);
					// A win only ever moves Initial to Unlocked; any other status is left as it is.
					if (secondaryLevel.Status == SecondaryLevelStatus.Initial)
					{
						secondaryLevel.Status = SecondaryLevelStatus.Unlocked;
						cityData.HasNewGoals = true;
					}
					// Resources either come from a random draw over the level info or are the
					// in-game score plus the level's fixed reward, for example art score 120 with
					// artReward 30 stores 150.
					if (gameScreen.UseRandomResources)
					{
						secondaryLevel.CollectedResources = Toolbox.RandomResources(levelInfo);
					}
					else
					{
						secondaryLevel.CollectedArtResources = gameScreen.GetArtScore(false) + levelInfo.artReward;
						secondaryLevel.CollectedTechResources = gameScreen.GetTechScore(false) + levelInfo.techReward;
						secondaryLevel.CollectedSciResources = gameScreen.GetSciScore(false) + levelInfo.scienceReward;
					}
					levelAttemptsStatistics.OnLevelPlayed(true);
				}
				// Saved on both wins and losses, after any change to the secondary level.
				The.ApplicationData.Save();
			}
			// A replay skips the map and reopens the start dialog on top of the current game
			// screen.
			if (replay)
			{
				Replay();
				return;
			}
			new ScreenCrossfadeScene(city.CrossfadeFromGameScenePath(), CrossfadeToMapTask(won), null);
		}

		private IEnumerator<object> CrossfadeToMapTask(bool won)
		{
			// The finished game screen is closed before the map is built.
			gameScreen.Close();
			TaskResult<Match.ScreensAndDialogs.Map.Map> mapResult = new TaskResult<Match.ScreensAndDialogs.Map.Map>();
			// On a win the level index is passed to the map, on a loss -1 is passed instead.
			yield return Match.ScreensAndDialogs.Map.Map.CreateAsync(mapResult, city, -2, won ? level : -1, -1, false, true);
			Match.ScreensAndDialogs.Map.Map map = mapResult.Value;
			// The map is told the result and the number of losses counted across all replays.
			map.SOLevelCompleted(level, won, loseCount);
			Toolbox.LogCustomPlacement("map_open");
			yield break;
		}

		private void Replay()
		{
			ShowStartLevelDialog(delegate ()
			{
				// The old screen is closed before PlayHelper(true) replaces gameScreen with a new
				// one.
				gameScreen.Close();
				PlayHelper(true);
			}, delegate ()
			{
			}, delegate ()
			{
				// Cancelling the replay leaves through the cancel task, which reports to the map
				// only if there were losses.
				new ScreenCrossfadeScene(city.CrossfadeFromGameScenePath(), CrossfadeToMapOnCancelReplayTask(), null);
			}, true);
		}

		private IEnumerator<object> CrossfadeToMapOnCancelReplayTask()
		{
			gameScreen.Close();
			TaskResult<Match.ScreensAndDialogs.Map.Map> mapResult = new TaskResult<Match.ScreensAndDialogs.Map.Map>();
			yield return Match.ScreensAndDialogs.Map.Map.CreateAsync(mapResult, city, -2, -1, -1, false, true);
			Match.ScreensAndDialogs.Map.Map map = mapResult.Value;
			// With no losses recorded, the map is opened without a level result.
			if (loseCount > 0)
			{
				map.SOLevelCompleted(level, false, loseCount);
			}
			Toolbox.LogCustomPlacement("map_open");
			yield break;
		}

		private void AddLivesRefillStats(bool won, bool lose)
		{
			// Refill stats are only recorded for an index inside the stored secondary levels.
			if (level < cityData.SecondaryLevels.Count)
			{
				The.Progress.AddLivesRefillStats(city, level, -2, won, lose);
			}
		}

		private City city;

		private LevelsGroup levels;

		private int level;

		private GameScreen gameScreen;

		private string lvlTitle;

		private bool suppressCarnival;

		/// <summary>
		/// Never reset within a tracker, so it grows across every replay started from it.
		/// </summary>
		private int loseCount;
	}
}
