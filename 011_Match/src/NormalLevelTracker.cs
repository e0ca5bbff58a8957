/*
 * Runs one play of a normal city level, from the start dialog through the game screen to rewards
 * and the trip back to the map. The constructor fixes the level's identity, title and tier-based
 * board, and may swap in a power-up showcase level or roll a surprise reward. ShowStartLevelDialog
 * opens the pre-level dialog, whose callbacks record rewarded-video choices, and PlayAsync builds
 * the game screen. The game screen then calls BeforeLevelComplete, which settles gold, resources,
 * level stats, events and tracking into rewardsForLevel, and LevelComplete, which either reopens
 * the dialog for a replay or crossfades to a map carrying that result. Progress is kept in the
 * shared city data of The.Progress and is saved through The.ApplicationData at several points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.Events;
using Match.LevelLeaderboards;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Tutorial;
using Toolbox = Match.Toolbox;

namespace Match
{
	public class NormalLevelTracker
	{
		/// <summary>What still keeps the levels from the index on locked. Levels here wait on no badges, so none is unmet.</summary>
		public static LockedLevelsInfo GetLockedLevelsInfo(City city, int levelIndex) => new LockedLevelsInfo();

		/// <summary>
		/// Carries the requirements that still hold levels locked; here it is always built empty by
		/// GetLockedLevelsInfo.
		/// </summary>
		public class LockedLevelsInfo
		{
			public List<Requirement> UnmetRequirements = new List<Requirement>();

			/// <summary>
			/// One unmet requirement and how many of it are still needed.
			/// </summary>
			public class Requirement
			{
				public RequirementInfo Info;
				public int Count;
			}

			public class RequirementInfo
			{
				public string LockedBadgeLocFormat;

				/// <summary>
				/// Copies LockedBadgeLocFormat into the out parameter in every case and returns
				/// true only when it is non-null.
				/// </summary>
				public bool TryGetLockedBadgeLocFormat(out string format) => (format = LockedBadgeLocFormat) != null;
			}
		}

		private readonly City city;
		private readonly LevelsGroup levels;
		/// <summary>
		/// Set only in the constructor, when a power-up is being presented; once it is set, GetInfo
		/// returns it in place of the normal level data.
		/// </summary>
		private readonly LevelInfo levelReplacement;

		/// <summary>
		/// Never thrown; BeforeLevelComplete builds it and records it as a non-fatal exception when
		/// a building rush bonus lands on a level tracked above tier 1.
		/// </summary>
		private class BuildingRushAppliedToNotFirstTierLevel : Exception
		{
			public BuildingRushAppliedToNotFirstTierLevel(int level, int tier)
				: base($"building rush applied to level {level} tier {tier}")
			{ }
		}

		/// <summary>
		/// subLevel is -1 for a main level and a branch index otherwise. rating is the tier the
		/// caller expected; BeforeLevelComplete cancels the outcome when the level's current tier
		/// no longer equals it.
		/// </summary>
		private readonly int level, subLevel, rating;
		private readonly bool processDailyEvents;
		private GameScreen gameScreen;
		private ISprite gameScreenBackground;
		private string lvlTitle;
		private Tuple<string, string> collectibleIconInfo;

		private bool rewardedVideoBonus;
		/// <summary>
		/// These three are filled in by the start dialog's rewarded-video callbacks, read when the
		/// game screen is built and when rewards are settled, and cleared again in Replay.
		/// </summary>
		private bool extraMovesVideoWatched;
		private BoosterType? rewardedVideoBooster;

		private BoosterType? boosterToPresent;
		private PowerUpType? powerUpToPresent;
		private bool marathon;
		/// <summary>
		/// Counts losses across replays of this tracker, and is reported to the map and the reef
		/// map when leaving.
		/// </summary>
		private int loseCount;
		private bool surpriseReward;
		private readonly bool allLevelsContainsKeyTier;
		private bool isSecretLevel;
		/// <summary>
		/// A random value drawn once per tracker, so the dialog and every game screen this tracker
		/// builds, replays included, get the same number.
		/// </summary>
		private readonly int cornerstoneNum;
		private bool backpackEnabled;

		/// <summary>
		/// True when the level being played is the city's current frontier level; it is set in
		/// PlayHelperAsync and picks the top-level or stored-stats branch when rewards and attempts
		/// are counted.
		/// </summary>
		private bool topLevel;
		/// <summary>
		/// The tier chosen by the last start dialog, or -1 when the tier is locked; it stays 0
		/// until a dialog has been shown, and HandleLoseLevel reports it.
		/// </summary>
		private int tier;
		/// <summary>
		/// When present, it replaces the default map creation on the way back and receives the
		/// payload, which may be null.
		/// </summary>
		private readonly Func<LevelTrackerPayload, WaitPredicate> returnCrossfadeTask;
		/// <summary>
		/// The city whose map is opened afterwards; when it differs from city, no level progress
		/// payload is sent to that map.
		/// </summary>
		public City CityToReturn;

		private Rewards rewardsForLevel;
		private Dialog replayDialog;

		/// <summary>
		/// Looked up again on every access, so it always reflects the current progress object
		/// rather than a cached copy.
		/// </summary>
		private CityData cityData => The.Progress.GetCityData(city);

		/// <summary>
		/// One leaderboard entry shown as a marker on the game screen's score meter.
		/// </summary>
		private struct FriendRec
		{
			public ISprite sprite;
			public int score;
			public GameProgress progress;
			public bool IsMyScore;
		}

		/// <summary>
		/// Example titles: level 4 with subLevel -1 gives "5", a secret level with subLevel 2 gives
		/// "3", and level 4 with subLevel 1 gives "5-2"; forcedLevelTitle overrides all of these.
		/// </summary>
		public NormalLevelTracker(City city, LevelsGroup levels, int level, int subLevel, int rating, bool processDailyEvents, Tuple<string, string> collectibleIconInfo, bool allLevelsContainsKeyTier = true, Func<LevelTrackerPayload, WaitPredicate> returnCrossfadeTask = null, string forcedLevelTitle = null)
		{
			this.city = city;
			this.levels = levels;
			this.level = level;
			this.rating = rating;
			this.subLevel = subLevel;
			this.processDailyEvents = processDailyEvents;
			this.collectibleIconInfo = collectibleIconInfo;
			this.allLevelsContainsKeyTier = allLevelsContainsKeyTier;
			this.cornerstoneNum = Mathf.RandomInt(int.MaxValue);
			this.returnCrossfadeTask = returnCrossfadeTask;
			
			// A secret level is branch entry 0 of level 0 in a city that has a secret branch.
			isSecretLevel = city.IsContainsSecretBranch() && level == 0 && subLevel >= 0;

			CityToReturn = city;

			GameProgress progress = The.Progress;
			lvlTitle = subLevel < 0 ? (level + 1).ToString() : isSecretLevel ? $"{subLevel + 1}" : $"{level + 1}-{subLevel + 1}";
			if (forcedLevelTitle != null)
			{
				lvlTitle = forcedLevelTitle;
			}
			// Read before levelReplacement can be set, so the board parsed here is always the
			// regular level's board, which is what GetPowerUpToPresent inspects.
			LevelInfo info = GetInfo();
			Board board = GetBoard(city, info);
			// Because && binds tighter than ||, presentation is allowed either when the config
			// flag is 1 outside streak event cities, or whenever the city is unlocked in the flow.
			// A booster takes priority, and a power-up is only looked for when no booster matched.
			if (The.Config.PresentPowerUpsOutsideFlow == 1 && !city.IsStreakEventCity() || city.IsUnlockedInFlow(progress))
			{
				GetBoosterToPresent();
				if (boosterToPresent == null)
				{
					GetPowerUpToPresent(board);
					if (powerUpToPresent != null)
					{
						PowerUps.SetPresentationLevel(powerUpToPresent.Value, city, level, subLevel);
						levelReplacement = PowerUpLevels.GetLevelFor(powerUpToPresent.Value);
					}
				}
			}

			// Only first-tier (or not yet completed) levels can roll a surprise reward. When a
			// power-up level replaces this one, the roll index is only advanced instead of
			// rolling.
			if (The.Config.SurpriseRewardEnabled != 0 && GetTier() == 0 && !city.IsStreakEventCity())  // do not trigger missions in normal level with secret branch
			{
				if (levelReplacement != null)
				{
					cityData.SurpriseRewardData.SetLastRolledIndex(level);
				}
				else
				{
					surpriseReward = cityData.SurpriseRewardData.TrySetSurpriseRewardAtLevel(level, board, info, The.Config);
				}

				The.ApplicationData.Save();
			}

			// Computed once here, so a backpack that becomes enabled later does not affect this
			// tracker.
			backpackEnabled = Backpack.GetSuitableBackpack(city).IsEnabledForLevel(city, level, subLevel, GetTier(), cityData, progress);
		}
				
		/// <summary>
		/// Only Tokyo presents boosters; the first booster in enum order that can be presented and
		/// whose presentation level equals this level wins.
		/// </summary>
		private void GetBoosterToPresent()
		{
			if (city == City.Tokyo)
			{
				foreach (var booster in Toolbox.GetEnumValues<BoosterType>())
				{
					if (Boosters.CanPresent(booster) && level == Boosters.GetPresentationLevel(booster))
					{
						boosterToPresent = booster;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Parses the level's text board with the board format version tied to the city.
		/// </summary>
		private Board GetBoard(City city, LevelInfo info)
		{
			Board board = new Board(Board.VersionFromCity(city));
			using (StringReader stringReader = new StringReader(info.board))
			{
				board.Load(stringReader);
			}

			return board;
		}

		/// <summary>
		/// First takes a power-up whose stored presentation spot is this exact city, level and
		/// sub-level. The chain below can then override it with a power-up that has no stored spot
		/// yet but whose board feature (cornerstones, desert, deep desert or ice cubes) is on this
		/// board, checked in that priority. For Tokyo, each of these needs level above its
		/// configured minimum minus one; a minimum of 5 allows level indices 5 and up.
		/// </summary>
		private void GetPowerUpToPresent(Board board)
		{
			powerUpToPresent = null;
			foreach (var p in Toolbox.GetEnumValues<PowerUpType>())
			{
				City presenteseCity;
				int presenteseLevel, presenteseSubLevel;
				PowerUps.GetPresentationLevel(p, out presenteseCity, out presenteseLevel, out presenteseSubLevel);
				if (PowerUps.CanPresent(p) && level == presenteseLevel && subLevel == presenteseSubLevel && city == presenteseCity)
				{
					powerUpToPresent = p;
					break;
				}
			}

			if (PowerUps.CanPresent(PowerUpType.SonicWave) && !city.IsEverest() && (city != City.Tokyo || level > The.Config.PowerUpSonicWavePresentationMinLevel - 1) &&
				 !The.Progress.PowerUpPresentationLevel.ContainsKey(
				(int)PowerUpType.SonicWave) && board.HaveCornerstonesOnBoard(false))
			{
				powerUpToPresent = PowerUpType.SonicWave;
			}
			else if (PowerUps.CanPresent(PowerUpType.Cloud) && !The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.Cloud) && board.HaveDesert(false))
			{
				powerUpToPresent = PowerUpType.Cloud;
			}
			else if (PowerUps.CanPresent(PowerUpType.Oasis) && (city != City.Tokyo || level > The.Config.PowerUpOasisPresentationMinLevel - 1) &&
				!The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.Oasis) && board.HaveDeepDesert(false))
			{
				powerUpToPresent = PowerUpType.Oasis;
			}
			else if (PowerUps.CanPresent(PowerUpType.Sunshine) && (city != City.Tokyo || level > The.Config.PowerUpSunshinePresentationMinLevel - 1) &&
				!The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.Sunshine) && board.HaveIceCubes(false, true))
			{
				powerUpToPresent = PowerUpType.Sunshine;
			}
			else { return; }

			// Only a match from the chain reaches here; its spot is recorded and saved so the same
			// power-up is found by the first loop next time.
			PowerUps.SetPresentationLevel(powerUpToPresent.Value, city, level, subLevel);
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Wraps onReopen so that reopening first runs the caller's callback and then opens a fresh
		/// dialog with closeOnPlay set, keeping the replay flag. The new dialog wraps its own
		/// reopen the same way, so reopening can repeat any number of times.
		/// </summary>
		public Dialog ShowStartLevelDialog(Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen, bool closeOnPlay = false, bool replay = false)
		{
			Action onCancelVar = () =>
			{
				onReopen.SafeInvoke();
				ShowStartLevelDialog(onPlay, onGoldChanged, onCancel, onReopen, true, replay);
			};
			
			return ShowStartLevelDialogHelper(onPlay, onGoldChanged, onCancel, onCancelVar, closeOnPlay, replay);
		}

		private Dialog ShowStartLevelDialogHelper(Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen, bool closeOnPlay = false, bool replay = false)
		{
			// The key tier applies only to main levels; -1 means no key tier. The condition
			// reduces to allLevelsContainsKeyTier or levels.AnyTierIsKeyTier(level).
			int keyTier = (subLevel < 0 && (allLevelsContainsKeyTier ||
					(!allLevelsContainsKeyTier && levels.AnyTierIsKeyTier(level)))) ? levels.GetKeyTier(level) : -1;

			// disable gold and golmine movement for reworked summer event levels #101699
			if (city == City.Tokyo && level > 9 && level < 20)
			{
				keyTier = -1;
			}
			// #101699
			if (city == City.Tokyo && level == 71 && subLevel == 2)
			{
				keyTier = 0;
			}

			// Clears every booster selection left over from an earlier dialog before a new one
			// opens.
			foreach (var booster in Toolbox.GetEnumValues<BoosterType>())
			{
				Boosters.SetSelected(booster, false);
			}

			Action cancelAction = () =>
			{
				onCancel.SafeInvoke();
			};
			
			// NormalLevelTier is -1 when the tier is locked, so the dialog shows no tier; the
			// rewarded-video callbacks only set tracker fields that are read later by
			// PlayHelperAsync and BeforeLevelComplete.
			var startLevelPropsCommon = new StartLevelDialogData
			{
				Levels = levels,
				DailyEventSymbol = processDailyEvents ? cityData.GetDailyEventSymbolForLevel(level, subLevel) : (char?)null,
				CollectibleIconInfo = collectibleIconInfo,
				CornerstoneNum = cornerstoneNum,
				// for createPlayer
				Info = GetInfo(),
				So = false,
				KeyTier = keyTier,
				City = city,
				LevelIndex = level,
				SubLevelIndex = subLevel,
				NormalLevelTier = TierLocked(level, subLevel) ? -1 : GetTier(),
				BoosterToPresent = boosterToPresent,
				PowerUpToPresent = powerUpToPresent,
				CloseOnPlay = closeOnPlay,
				SurpriseReward = surpriseReward,
				BackpackEnabled = backpackEnabled,
				IsSecretLevel = city.IsContainsSecretBranch() && level == 0 && subLevel >= 0,
				Replay = replay,
				DailyEvent = cityData.DailyEvent,
				OnPlay = onPlay,
				OnGoldChanged = onGoldChanged,
				OnCancel = cancelAction,
				OnReopen = onReopen,
				OnCompleteRewardedVideo = () => rewardedVideoBonus = true,
				OnCompleteRewardedVideoExtraMoves = () => extraMovesVideoWatched = true,
				OnCompleteRewardedVideoBooster = booster => rewardedVideoBooster = booster,
			};

			// Keeps the dialog's tier for HandleLoseLevel, which reports it to progress.
			tier = startLevelPropsCommon.NormalLevelTier;

			var startLevelDialog = new CityMapStartLevelPreloadedAsyncAssetDialog(startLevelPropsCommon, !replay);
			// The dialog's loading-and-show task is queued on the world's tasks and advanced once
			// right away; the dialog object is returned so Replay can close it later.
			The.World.Tasks.Add(startLevelDialog.StartLoadingAndShadeShowTask).Advance();

			return startLevelDialog;
		}

		/// <summary>
		/// The background is stored before play, because the game screen and the return crossfade
		/// both use it.
		/// </summary>
		public IEnumerator<object> PlayAsync(ISprite background = null)
		{
			gameScreenBackground = background;
			yield return PlayHelperAsync(false);
		}

		/// <summary>
		/// False whenever daily events are not processed, otherwise whether the city assigns a
		/// daily event symbol to this level.
		/// </summary>
		private bool HaveDailyEventSymbol()
		{
			if (processDailyEvents)
			{
				return cityData.GetDailyEventSymbolForLevel(level, subLevel).HasValue;
			}

			return false;
		}

		private bool TierLocked(int level, int subLevel)
		{
			return TierLocked(city, level, subLevel);
		}

		/// <summary>
		/// Secret-branch and single-tier levels are always locked at tier 0. In Tokyo, levels below
		/// (NumKBForTiersUnlock - 1) * LevelsPerBuilding stay locked until the first
		/// NumKBForTiersUnlock key buildings all exist and are set; with values 3 and 10 that
		/// covers levels 0 to 19 and KeyBuildings[0] to [2]. Every other level of every other city
		/// is unlocked.
		/// </summary>
		public static bool TierLocked(City city, int level, int subLevel)
		{
			if (city.IsSingleTierCity() || (city.IsContainsSecretBranch() && level == 0 && subLevel >= 0))
			{
				return true;
			}
			CityData cityData = The.Progress.GetCityData(city);
			int numKBForTiersUnlock = The.Config.NumKBForTiersUnlock;
			if (city == City.Tokyo && level < (numKBForTiersUnlock - 1) * Config.LevelsPerBuilding)
			{
				if (cityData.KeyBuildings.Count < numKBForTiersUnlock)
				{
					return true;
				}
				for (int i = 0; i < numKBForTiersUnlock; i++)
				{
					if (!cityData.KeyBuildings[i])
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Finds the stats of a branch entry, or of the main level when the branch is missing or
		/// subLevel is -1, since ElementAtOrDefault gives null for a negative or past-the-end
		/// index. A reef level with no stats yet takes its tier from the selected branch. Otherwise
		/// the tier is 0 unless the level is completed and not tier-locked (the lock check is
		/// skipped when ignoreTierLock is true), and then it is the stored rating.
		/// </summary>
		private int GetTier(int level, int subLevel, bool ignoreTierLock)
		{
			LevelStats levelStats = cityData.Levels.ElementAtOrDefault(level);
			List<LevelStats> branchLevels = levelStats?.BranchLevels;
			LevelStats branchStats = branchLevels?.ElementAtOrDefault(subLevel);
			LevelStats stats = branchStats ?? levelStats;
			if (city.IsReef() && stats == null)
			{
				return (int)ReefCityMap.GetSelectedBranch(city) - 1;
			}
			if (city.IsEverest() || city.IsSingleTierCity() || (city.IsContainsSecretBranch() && level == 0 && subLevel >= 0))
			{
				return 0;
			}
			if (!cityData.IsLevelCompleted(level, subLevel) || !ignoreTierLock && TierLocked(level, subLevel))
			{
				return 0;
			}
			if (stats == null)
			{
				return 0;
			}
			return stats.rating;
		}

		private int GetTier()
		{
			return GetTier(level, subLevel, false);
		}

		/// <summary>
		/// A rating of 3 is clamped to tier table 2, so tier 3 replays use the hardest board set. A
		/// non-negative subLevel returns that branch of the level entry.
		/// </summary>
		private LevelInfo GetInfo()
		{
			if (levelReplacement != null)
			{
				return levelReplacement;
			}
			var tier = levels.tier[Math.Min(GetTier(), 2)];
			LevelInfo levelInfo = tier[level];
			if (subLevel >= 0)
			{
				return levelInfo.branch[subLevel];
			}
			return levelInfo;
		}

		/// <summary>
		/// Refuses locked levels, tells every running event that a level started, counts previous
		/// attempts, builds and shows the game screen, and then wires the completion callbacks. The
		/// top level reads the city-wide or branch-wide attempt counter; a replayed level reads its
		/// own stored attempts and best score.
		/// </summary>
		private IEnumerator<object> PlayHelperAsync(bool replay)
		{
			if (!cityData.IsLevelUnlocked(level, subLevel))
			{
				throw new Exception("Can't play locked level");
			}
			GameProgress progress = The.Progress;
			The.EventManager.BuildingRush.OnLevelStarted(progress, city);
			The.EventManager.ActualCascadeEvent.OnLevelStarted();
			The.EventManager.ActualTournament.OnLevelStarted(city, GetTier(), false);
			The.EventManager.TeamTournament.OnLevelStarted(city, GetTier(), false);
			The.EventManager.TimeTrialEvent.OnLevelStarted(city, level, subLevel);
			SurpriseReward.OnLevelStarted(cityData, surpriseReward);
			if (backpackEnabled)
				Backpack.GetSuitableBackpack(city).OnLevelStarted(progress);
			topLevel = cityData.IsLevelCurrent(level, subLevel);
			int previousAttempts = 0;
			int previousTopScore = 0;
			if (topLevel)
			{
				previousAttempts = ((subLevel < 0) ? cityData.TopLevelAttempts : cityData.Levels[level].BranchTopLevelAttempts);
			}
			else
			{
				previousAttempts = ((subLevel < 0) ? cityData.Levels[level].attempts : cityData.Levels[level].BranchLevels[subLevel].attempts);
				previousTopScore = ((subLevel < 0) ? cityData.Levels[level].topScore : cityData.Levels[level].BranchLevels[subLevel].topScore);
			}
			LevelInfo info = GetInfo();
			// A power-up showcase level is identified under the PowerUps city so its results do
			// not count as this city's level.
			LevelIdentity levelIdentity = new LevelIdentity
			{
				City = ((powerUpToPresent != null) ? City.PowerUps : city),
				Index = level,
				SubIndex = subLevel
			};
			// The presented booster is granted one extra unit at the start, so the player can try
			// it in this level.
			if (boosterToPresent != null)
				Boosters.SetCount(boosterToPresent.Value, Boosters.GetCount(boosterToPresent.Value) + 1);
			if (powerUpToPresent != null && !PowerUps.Seen(powerUpToPresent.Value))
			{
				PowerUps.MarkAsSeen(powerUpToPresent.Value);
			}

			// Saved before the screen loads, so the granted booster, the seen flag and the event
			// start states are persisted even if the game stops mid-level.
			The.ApplicationData.Save();
			
			// -1 means no building rush multiplier; during an active rush on its last level this
			// becomes the rush multiplier for that level index.
			int playsUntilLevelCompleted = -1; //for multiplier board steps
			if (The.EventManager.BuildingRush.IsActive(The.Progress, city) && The.EventManager.BuildingRush.IsLastLevel(The.Progress, city, levelIdentity.Index))
			{
				playsUntilLevelCompleted = (int) The.Progress.BuildingRushState.GetMultiplier(levelIdentity.Index);
			}
			
			gameScreen = new GameScreenImplementation(city, info.GetAllBoards(), -1, GetTier(), previousAttempts, topLevel, lvlTitle, !replay, !The.Progress.InfiniteLives(), levelIdentity, true, "Shell/GameScreenNew", extraMovesVideoWatched, rewardedVideoBooster, false)
			{
				RewardVideoWatched = rewardedVideoBonus,
				freePowerUp = powerUpToPresent,
				BonusLevel = powerUpToPresent != null,
				Background = gameScreenBackground,
				BuildingRushMultiplier = playsUntilLevelCompleted,
				PreviousTopScore = previousTopScore,
				SurpriseReward = surpriseReward,
				CornerstoneNum = cornerstoneNum,
				BackpackEnabled = backpackEnabled
			};
			gameScreen.StartLoading();

			// With a transition screen, loading is simply awaited; without one, the loading
			// crossfade shades the switch.
			if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
			{
				yield return gameScreen.WaitTillLoaded();
			}
			else
			{
				yield return gameScreen.ShadeAndWaitTillLoaded("Shell/LoadingCrossfade");
			}

			gameScreen.Show("Show");
			// Friend markers load on the game screen's own task list, so they stop with that
			// screen.
			gameScreen.Root.Tasks.Add(AddFriendScoresToGameScreen(gameScreen));

			// The callbacks are attached only once the screen is shown; BeforeLevelComplete
			// settles the outcome and LevelComplete handles navigation.
			gameScreen.AddLivesRefillStats = AddLivesRefillStats;
			gameScreen.BeforeLevelComplete = BeforeLevelComplete;
			gameScreen.LevelComplete = LevelComplete;

			// Tracking uses 1-based tiers, so stored tier 0 is reported as 1.
			int tier = (GetTier() + 1);

			DataTracking.FireEvent(
				"saga",
				"level",
				"",
				"start",
				value: 1,
				new DataTracking.StandardStats(),
				new DataTracking.LocationStats(
					city: city,
					lvl_title: lvlTitle,
					tier: tier,
					difficulty: info.difficulty,
					mp_myStageType: "main",
					reason: DataTracking.LocationStats.GetReason(info, tier),
					attempt: previousAttempts,
					mp_miss: surpriseReward,
					blockerBombs: info.blockerBombCapacity > 0,
					level_hash: info.Hash,
					helper: gameScreen.GetCurrentLevelHelper()
				),
				new DataTracking.UserStats(),
				new DataTracking.ABTestStats(),
				new DataTracking.BalanceStats(city: city),
				new DataTracking.FlagStats(),
				new DataTracking.EventStats(events: new Event[] { })
			);
		}

		/// <summary>
		/// Main levels whose 1-based number is a multiple of 10 (indices 9, 19, ...) unlock new
		/// goals. Otherwise a level listed as an extra level at level + 1 unlocks them on its last
		/// branch; with 3 branches that is subLevel 2, and a level without branches needs subLevel
		/// -1.
		/// </summary>
		private bool CheckNewGoals()
		{
			// New goals unlocked at each 10th level
			if ((level + 1) % 10 == 0 && subLevel == -1)
				return true;


			if (!city.GetBranches().TryGetValue(level, out int branch))
				branch = 0;

			return CityTools.GetConfig(city).ExtraLevels.FirstOrDefault(i => i.Level == level + 1) != null && subLevel == branch - 1;
		}

		/// <summary>
		/// Settles one game result into a new Rewards object and into progress before LevelComplete
		/// runs. A win pays gold, resources, event scores and stats; a loss counts an attempt; a
		/// loss without losing a life only records the failure. Then every event hears about the
		/// result, tracking fires, and the result is kept in rewardsForLevel.
		/// </summary>
		private void BeforeLevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			RewardCalendar.ResetAutoPopUpCounter();

			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();
			var r = new Rewards();

			// The percentage and fixed bonuses are set only for a won level with the rewarded
			// video watched; the percentage is applied to the level's gold further down.
			if(rewardedVideoBonus && won)
			{
				if (The.Config.RewardedVideoPercentageBonusEnabled)
				{
					r.RewardedVideoPercentageBonus = StartOfLevelMultiplierAdvertisement.GetRewardAmount();
				}
				else
				{
					r.RewardedVideoFixedGoldBonus = StartOfLevelMultiplierAdvertisement.GetRewardAmount();
				}
			}

			r.level = level;
			r.subLevel = subLevel;
			// If the level is no longer unlocked or its tier has changed since the tracker was
			// made, the result is dropped: nothing is paid, no loss is counted and no replay is
			// offered.
			int gottenTier = cityData.GetTier(level, subLevel);
			if (!cityData.IsLevelUnlocked(level, subLevel) || gottenTier != rating)
			{
				won = false;
				lose = false;
				replay = false;
			}
			// Cascade items collected during a level that was not won are discarded.
			if (!won)
			{
				The.EventManager.ActualCascadeEvent.CurrentCollectedItems = 0;
			}
			if (lose)
			{
				loseCount++;
			}
			LevelInfo info = GetInfo();
			bool isHard = (r.IsHard = info.IsHard);
			int tier = 0;
			if (won)
			{
				r.CommunityGoalContribution = gameScreen.CommunityGoalContribution;
				CommunityGoal.ContributeByLevelCompletion(The.Progress.CommunityGoalProgress, r.CommunityGoalContribution);
				r.TournamentScore = gameScreen.TournamentScore;
				r.TeamTournamentScore = gameScreen.TeamTournamentScore;
				The.EventManager.ActualTournament.SubmitScoreIncrement(r.TournamentScore);
				The.EventManager.ActualTournament.UpdateGrindBalance(GetTier() >= 3);
				The.EventManager.TeamTournament.SubmitScoreIncrement(r.TeamTournamentScore);
				r.MarbleEventMarblesCount = The.EventManager.MarbleEvent.CurrentCollectedMarbles;
				r.DecorativeEventItemsCount = The.EventManager.DecorativeEvent.CurrentCollectedItems;
				r.DecorativeEventLiteItemsCount = The.EventManager.DecorativeEventLite.CurrentCollectedItems;
				r.BingoBalls = The.EventManager.ActualBingo.CurrentBingoBallsReward;
				r.CascadeEventScoresCount = The.EventManager.ActualCascadeEvent.GetCurrentCollectedScore();
				r.TicketManiaItemsCount = The.EventManager.TicketMania.CollectedItemsOnLevel;
				if (boosterToPresent != null)
					Boosters.SetPresented(boosterToPresent.Value, true);
				if (powerUpToPresent != null)
					PowerUps.SetPresented(powerUpToPresent.Value, true);
				int gold = 0;
				if(powerUpToPresent != null)
				{
					r.powerUp = powerUpToPresent;
					r.powerUpAmount = The.Config.PowerUpBonusLevelGaining;
				}
				// Both results are only computed here and not read later in this method.
				GetRangeStatistics(out var allCoinsCollected, out var allKeyTiersReached);

				bool levelCompletionRewardsEnabled = city.LevelCompletionRewardsEnabled();
				var coinsConfig = The.Config.CityCoinsConfig;
				int attempt;
				// A replay of a completed level. When the tier is not locked, rewards are on, and
				// the level is not secret, gold comes from the city's coin table by the current
				// rating and the rating rises by one, capped at 3. With rating 1 that pays
				// coins[1], sets goldBunch 2, tracks tier 2 and stores rating 2. Rating 3 pays no
				// gold. The stored attempts are reported plus one and then reset.
				if (!topLevel)
				{
					LevelStats levelStats = ((subLevel < 0) ? cityData.Levels[level] : cityData.Levels[level].BranchLevels[subLevel]);
					if ((!city.IsStreakEventCity() && !TierLocked(level, subLevel)) && levelCompletionRewardsEnabled && !isSecretLevel)
					{
						if (levelStats.rating == 0)
						{
							gold = coinsConfig.GetCoinsConfig(city)[0];
							r.goldBunch = 1;
						}
						else if (levelStats.rating == 1)
						{
							gold = coinsConfig.GetCoinsConfig(city)[1];
							r.goldBunch = 2;
						}
						else if (levelStats.rating == 2)
						{
							gold = coinsConfig.GetCoinsConfig(city)[2];
							r.goldBunch = 3;
						}
						
						tier = levelStats.rating + 1;
						levelStats.rating = Math.Min(levelStats.rating + 1, 3);
						attempt = levelStats.attempts + 1;
					}
					else
					{
						tier = 1;
						attempt = levelStats.attempts + 1;
					}
					levelStats.attempts = 0;
					The.Progress.UpdateLevelTopScoreIfNeeded(city, level, subLevel, gameScreen.GetScore(), levelStats);
				}
				else
				{
					LevelStats levelStats = new LevelStats();
					levelStats.rating = 1;
					The.Progress.UpdateLevelTopScoreIfNeeded(city, level, subLevel, gameScreen.GetScore(), levelStats);
					tier = (city.IsReef()) ? GetTier() + 1 : 1;
					if (subLevel < 0)
					{
						attempt = cityData.TopLevelAttempts + 1;
						cityData.Levels.Add(levelStats);
						cityData.TopLevelAttempts = 0;
					}
					else
					{
						LevelStats parentStats = cityData.Levels[level];
						attempt = parentStats.BranchTopLevelAttempts + 1;
						if (parentStats.BranchLevels == null)
						{
							parentStats.BranchLevels = new List<LevelStats>();
						}
						parentStats.BranchLevels.Add(levelStats);
						parentStats.BranchTopLevelAttempts = 0;
					}
					if (!city.IsStreakEventCity() && levelCompletionRewardsEnabled && !isSecretLevel)
					{
						gold = coinsConfig.GetCoinsConfig(city)[0];
						r.goldBunch = 1;
					}
					The.Progress.LastProgressAdvanceTimestamp = TimeServer.GetTime();
					cityData.HasNewGoals |= CheckNewGoals();
				}

				// A percentage bonus scales the level's gold, truncated: 100 gold with a 50
				// percent bonus adds 50. A fixed bonus is added as is, even when the level itself
				// paid no gold.
				int gotGold = 0;
				if (The.Config.RewardedVideoPercentageBonusEnabled)
				{
					gotGold = (int)(gold * (r.RewardedVideoPercentageBonus / 100f));
				}
				else
				{
					gotGold = r.RewardedVideoFixedGoldBonus;
				}

				gold += gotGold;
				// goldBunch 1 is set both for a first completion and for a replay at rating 0.
				if (r.goldBunch == 1)
				{
					HandleFirstTimeCompletion();
				}
				if (!city.IsStreakEventCity() && levelCompletionRewardsEnabled)
				{
					// Random resources are drawn from statistics for tier index min(tier - 1, 2);
					// otherwise the screen's collected scores are used, plus the level's fixed
					// rewards when any gold was paid.
					if (gameScreen.UseRandomResources)
					{
						Resources resources = Toolbox.ResourcesFromStatistics(city, level, subLevel, Math.Min(tier - 1, 2), info);
						r.gotArt = resources.Art;
						r.gotTech = resources.Tech;
						r.gotSci = resources.Science;
					}
					else
					{
						r.gotArt = gameScreen.GetArtScore(false) + ((gold > 0) ? info.artReward : 0);
						r.gotTech = gameScreen.GetTechScore(false) + ((gold > 0) ? info.techReward : 0);
						r.gotSci = gameScreen.GetSciScore(false) + ((gold > 0) ? info.scienceReward : 0);
					}
				}

				The.EventManager.BuildingRush.IsLastLevel(The.Progress, city, level);
				
				var oldReward = Resources.Zero;
				// newReward keeps the base resource amounts before any building rush
				// multiplication.
				var newReward = new Resources(0, r.gotTech, r.gotSci, r.gotArt);

				// Building rush multiplies only main-level rewards; oldReward then holds just the
				// extra the rush added. A base art of 10 multiplied to 30 gives 20.
				if (The.EventManager.BuildingRush.IsActiveTimeSafe(The.Progress, city) && subLevel < 0)
				{
					r = The.EventManager.BuildingRush.Multiply(The.Progress, city, level, r);
					oldReward = new Resources(0, r.gotTech - newReward.Tech, r.gotSci - newReward.Science, r.gotArt - newReward.Art);
					The.Progress.BuildingRushState.GetMultiplier(level);
					The.EventManager.BuildingRush.SetLastLevel(The.Progress, city, cityData.Levels.Count);
				}

				// Resources and gold are credited here; a resource booster below credits only its
				// bonus on top of these.
				cityData.ScienceResources += r.gotSci;
				cityData.TechResources += r.gotTech;
				cityData.ArtResources += r.gotArt;
				The.Progress.Gold += gold;

				// 0 means no resource booster event is running.
				float multiplier = GetResourceBoostMultiplier();
				if (multiplier != 0)
				{
					r.ResourceBoosterMultiplier = multiplier;
					var (bonusArt, bonusSci, bonusTech) = ApplyResourceBooster(r, multiplier);
					r.ResourceBoosterRewards = new Rewards { gotTech = bonusTech, gotArt = bonusArt, gotSci = bonusSci };
					FireVipAccountResourceBoostEvent(r, bonusArt, bonusSci, bonusTech);
				}
				
				if (processDailyEvents && subLevel < 0)
				{
					cityData.DailyEvent?.BeforeLevelComplete(city, level, r);
				}
				
				string reason = DataTracking.LocationStats.GetReason(info, tier);
				DataTracking.FireEvent("gogame", $"{city.ToString().ToLower()}_level{lvlTitle}_tier{tier}");
				DataTracking.FireEvent("saga", "level", "complete", "end", 1, new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: info.difficulty, mp_myStageType: "main", reason: reason,
						attempt: attempt, mp_miss: surpriseReward, blockerBombs: (info.blockerBombCapacity > 0), level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(), new DataTracking.ABTestStats(), new DataTracking.BalanceStats(city: city), new DataTracking.FlagStats(),
					new DataTracking.EventStats(new Event[] { }),
					new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics()),
					new DataTracking.CollectStats(new DataTracking.CollectData { Coins = gold, Art = r.gotArt, Tech = r.gotTech, Science = r.gotSci }),
					new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), gold),
					new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
					new DataTracking.BonusStats(gameScreen.LevelPlaySummary),
					new DataTracking.BoardStats(gameScreen)
				);

				// Level gold and the video bonus part are logged as separate gold collections, so
				// the first excludes gotGold.
				DataTracking.FireEventCollectGold(gold - gotGold, "level_complete",
					city: city, level: lvlTitle, tier: tier, surprise: surpriseReward, boardHash: info.Hash);

				if (gotGold > 0)
				{
					DataTracking.FireEventCollectGold(gotGold, "rewarded_video_startoflevel",
						city: city, level: lvlTitle, tier: tier, surprise: surpriseReward, boardHash: info.Hash);
				}
				
				DataTracking.FireEventCollectSoft(
					art: newReward.Art,
					tech: newReward.Tech,
					science: newReward.Science,
					tickets: 0,
					logReason: "level_complete",
					city: city,
					level: lvlTitle,
					tier: tier,
					surprise: surpriseReward,
					boardHash: info.Hash,
					attempt: 0,
					reason: null);

				// Rush extras are logged under their own reason. A rush bonus on a level tracked
				// above tier 1 is also sent as a non-fatal exception.
				if (oldReward.TotalResources > 0)
				{
					DataTracking.FireEventCollectSoft(
					art: oldReward.Art,
					tech: oldReward.Tech,
					science: oldReward.Science,
					tickets: 0,
					logReason: "building_rush",
					city: city,
					level: lvlTitle,
					tier: tier,
					surprise:
					surpriseReward,
					boardHash: info.Hash,
					attempt: attempt,
					reason: reason);
				
					if (tier > 1)
					{
						var error = new BuildingRushAppliedToNotFirstTierLevel(level, tier);
						Toolbox.Populate(error);
						Crashlytics.RecordException(error);
					}
				}

				EconomyTracker.NewEvent($"{lvlTitle} t{GetTier()} {GetInfo().GetPowerUp()}", EconomyTracker.EconomyEventType.CompleteLevel, new Resources
				{
					Art = r.gotArt,
					Tech = r.gotTech,
					Science = r.gotSci,
					Gold = gold
				}, city, The.Progress);
				The.Progress.OnLevelPlayed(isWon: true, level, gottenTier, city);
			}
			else if (lose)
			{
				// In a streak event city a loss wipes all level stats, so the streak starts again
				// from the beginning.
				HandleLoseLevel(The.Progress, info);
				if (city.IsStreakEventCity())
				{
					cityData.Levels.Clear();
				}
			}
			else if (loseWithoutLosingLife)
			{
				HandleLoseLevel(The.Progress, info, true);
			}

			// The level's info is restored only when no replay follows, so a replay keeps the same
			// modified info.
			if (!replay)
			{
				info?.RestoreOriginalInfo();
			}

			// A surprise reward counts as received only for a won level that had one and whose
			// game screen reports it completed.
			bool surpriseRewardReceived = won && surpriseReward && gameScreen.SurpriseRewardCompleted;
			SurpriseReward.OnLevelCompleted(cityData, surpriseRewardReceived, surpriseReward);
			r.SurpriseRewardRecieved = surpriseRewardReceived;

			The.EventManager.MarbleEvent.OnLevelCompleted(r);
			The.EventManager.DecorativeEvent.OnLevelCompleted(r.DecorativeEventItemsCount);
			The.EventManager.DecorativeEventLite.OnLevelCompleted(r.DecorativeEventLiteItemsCount);
			The.EventManager.TicketMania.OnLevelCompleted(r.TicketManiaItemsCount);
			The.EventManager.Marathon.OnLevelCompleted(city, level, subLevel, r);
			The.EventManager.ActualBingo.OnLevelCompleted(r.BingoBalls, gottenTier, won || lose);
			The.EventManager.ActualCascadeEvent.OnLevelCompleted(r.CascadeEventScoresCount);
			The.EventManager.TimeTrialEvent.OnLevelCompleted(won);
			The.EventManager.GummyOlympics.OnLevelCompleted(city, level, won);
			Backpack.GetSuitableBackpack(city).OnLevelCompleted(backpackEnabled && won, backpackEnabled);

			if (backpackEnabled && (won || lose))
			{
				string backpackAction = won ? "increase_streak" : "zero_out_streak";
				int backpackValue = won ? 1 : 0;
				DataTracking.FireEvent("meta", "backpack_event", "", backpackAction, backpackValue, new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(), new DataTracking.BalanceStats(city: city), new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { }));
			}

			if (won && r.MarbleEventMarblesCount > 0)
			{
				DataTracking.FireEvent("meta", "marble_event", "", "fill", r.MarbleEventMarblesCount, 
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { }));
			}
			
			if (won && r.CascadeEventScoresCount > 0)
			{
				var cascadeEvent = The.EventManager.ActualCascadeEvent;
				DataTracking.FireEvent("meta", cascadeEvent.DataTrackingName, "", "fill", r.CascadeEventScoresCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { cascadeEvent }));
			}

			if (won && r.DecorativeEventItemsCount > 0)
			{
				// While the decorative event multiplier is active, the reported count is doubled.
				int mul = The.EventManager.DecorativeEvent.IsMultiplierActive(TimeServer.GetTime()) ? 2 : 1;
				DataTracking.FireEvent("meta", "decorative_event", "", "fill", r.DecorativeEventItemsCount * mul, 
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { The.EventManager.DecorativeEvent }));
			}
			
			if (won && r.DecorativeEventLiteItemsCount > 0)
			{
				int mul = The.EventManager.DecorativeEventLite.IsMultiplierActive(TimeServer.GetTime()) ? 2 : 1;
				DataTracking.FireEvent("meta", "decorative_event_lite", "", "fill", r.DecorativeEventLiteItemsCount * mul,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { The.EventManager.DecorativeEventLite }));
			}
			
			if (won && r.TicketManiaItemsCount > 0)
			{
				// #108916
				DataTracking.FireEvent("economy", "premium", The.EventManager.TicketMania.DataTrackingName, "collect", r.TicketManiaItemsCount,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { The.EventManager.TicketMania }),
					new DataTracking.CollectStats(new DataTracking.CollectData{Tickets = r.TicketManiaItemsCount}));
			}
			
			if (won && r.TeamTournamentScore > 0 && The.EventManager.TeamTournament.ShouldTakeScoresIntoAccount)
			{
				DataTracking.FireEvent("meta", The.EventManager.TeamTournament.DataTrackingName, string.Empty, "collect", r.TeamTournamentScore,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: tier, difficulty: 0, mp_myStageType: "main", reason: "",
						attempt: 0, mp_miss: surpriseReward, blockerBombs: false, level_hash: info.Hash,
						helper: gameScreen.GetCurrentLevelHelper()),
					new DataTracking.UserStats(),
					new DataTracking.BalanceStats(city: city),
					new DataTracking.FlagStats(), new DataTracking.ABTestStats(),
					new DataTracking.EventStats(new Event[] { The.EventManager.TeamTournament }));
			}

			The.EventManager.BuildingRush.OnLevelFinished();
			
			FirebaseAnalytics.SetUserProperty("MaxLevels", The.Progress.TotalLevelsCompletedInFlow.ToString());
			The.ApplicationData.Save();

			if (!Match.ScreensAndDialogs.Map.Map.CheckInboxLimit.HasValue)
				Match.ScreensAndDialogs.Map.Map.CheckInboxLimit = true;

			// A won level pays into the travel jar unless it is a replay of a still-unlocked
			// level. The jar must be active, the city eligible, the intro either out of range or
			// already shown, the jar not moved, and completion rewards enabled. The coins shown
			// are measured as the balance change rather than the configured amount.
			if ((!replay || !cityData.IsLevelUnlocked(level, subLevel)) && won)
			{
				var crEnabled = city.LevelCompletionRewardsEnabled();
				var travelJar = The.EventManager.TravelJar;
				bool isIntroShown = !travelJar.Progress.GetCurrentUnlockRange().IsEffective(travelJar.Progress.TutorialShownTime);
				bool isJarMoved = travelJar.Progress.ActivatedTime < travelJar.Progress.LastCollect && The.Config.TravelJarUnlockRange.IsEffective(The.Progress.PiggyBankActivatedTime);
				if (city.IsEligibleForTravelJar() && travelJar.IsActive() && (!isIntroShown || TutorialTypeExtensions.IsShown(TutorialType.TravelJarIntro)) && !isJarMoved && crEnabled) {
					int balanceBefore = travelJar.Progress.Balance;
					travelJar.Progress.AddCoins(The.Config.GetTravelJarReward(rating + 1), true, this.city, level + 1, gottenTier, info.Hash);
					r.TravelJarCoins = travelJar.Progress.Balance - balanceBefore;
					The.ApplicationData.Save();
				}
				r.presentedBooster = boosterToPresent;
				if (powerUpToPresent != null)
				{
					r.powerUp = powerUpToPresent;
					r.powerUpAmount = The.Config.PowerUpBonusLevelGaining;
				}
			}

			if (won)
			{
				InLevelPowerUpAdvertisement.OnLevelCompleted(gameScreen.LevelIdentity);
			}

			// LevelComplete reads this object, including TravelJarCoins, so it must be set before
			// navigation starts.
			rewardsForLevel = r;
		}

		/// <summary>
		/// Adds up the boost amounts of every running resource booster event and rounds the sum to
		/// three decimals; 0.1 and 0.2 give 0.3.
		/// </summary>
		private float GetResourceBoostMultiplier()
		{
			float multiplier = The.EventManager.Events
				.OfType<IResourceBoosterEvent>()
				.Aggregate(0f, (current, evt) => current + evt.ResourceBoosterAmount);

			multiplier = (float)Math.Round(multiplier, 3);
			return multiplier;
		}
		
		/// <summary>
		/// Each bonus is the reward times the multiplier, truncated: 25 art at 0.2 gives 5 extra.
		/// Each bonus is added both to the rewards and to the city's stored resources, and is
		/// returned for tracking.
		/// </summary>
		private (int bonusArt, int bonusSci, int bonusTech) ApplyResourceBooster(Rewards rewards, float multiplier)
		{
			var bonusArt = (int)(rewards.gotArt * multiplier);
			var bonusSci = (int)(rewards.gotSci * multiplier);
			var bonusTech = (int)(rewards.gotTech * multiplier);

			rewards.gotArt += bonusArt;
			rewards.gotSci += bonusSci;
			rewards.gotTech += bonusTech;
			
			cityData.ArtResources += bonusArt;
			cityData.ScienceResources += bonusSci;
			cityData.TechResources += bonusTech;
			
			return (bonusArt, bonusSci, bonusTech);
		}

		/// <summary>
		/// Logs the booster bonus with tier 0, no board hash, and a 1-based level number built from
		/// the rewards' level.
		/// </summary>
		private void FireVipAccountResourceBoostEvent(Rewards rewards, int bonusArt, int bonusSci, int bonusTech)
		{
			DataTracking.FireEventCollectSoft(
				art: bonusArt,
				tech: bonusTech,
				science: bonusSci,
				tickets: 0,
				logReason: The.EventManager.VIPAccount.DataTrackingName + "_level_complete",
				city: city,
				level: (rewards.level + 1).ToString(),
				tier: 0,
				surprise: false,
				boardHash: 0,
				attempt: 0,
				reason: null);
		}
		
		
		/// <summary>
		/// Records a played, lost level and the failure event. A loss without losing a life is
		/// reported at the current attempt count but does not increase it. The top level uses the
		/// city or branch top-level counter; a replay uses the level's own stats and tier 0 when
		/// the tier is locked. Losing the building rush's last level re-activates the rush at the
		/// current level count.
		/// </summary>
		private void HandleLoseLevel(GameProgress progress, LevelInfo info, bool loseWithoutLosingLife = false)
		{
			progress.OnLevelPlayed(isWon: false, level, this.tier, city);
			int tier;
			int attempt;
			if (topLevel)
			{
				tier = GetTier(level, subLevel, false);
				if (subLevel < 0)
				{
					if (!loseWithoutLosingLife)
					{
						cityData.TopLevelAttempts++;
					}
					attempt = cityData.TopLevelAttempts;
				}
				else
				{
					if (!loseWithoutLosingLife)
					{
						cityData.Levels[level].BranchTopLevelAttempts++;
					}
					attempt = cityData.Levels[level].BranchTopLevelAttempts;
				}
			}
			else
			{
				LevelStats levelStats = cityData.Levels[level];
				if (subLevel >= 0)
				{
					levelStats = levelStats.BranchLevels[subLevel];
				}
				tier = ((!TierLocked(level, subLevel)) ? levelStats.rating : 0);
				if (!loseWithoutLosingLife)
				{
					levelStats.attempts++;
				}
				attempt = levelStats.attempts;
			}
			int trackedTier = tier + 1;
			DataTracking.FireEvent("saga", "level", "fail", "end", 1, new DataTracking.StandardStats(),
				new DataTracking.LocationStats(city: city, lvl_title: lvlTitle, tier: trackedTier, difficulty: info.difficulty, mp_myStageType: "main", reason: DataTracking.LocationStats.GetReason(info, trackedTier), attempt: attempt, mp_miss: surpriseReward, blockerBombs: (info.blockerBombCapacity > 0), level_hash: info.Hash,
					helper: gameScreen.GetCurrentLevelHelper()),
				new DataTracking.UserStats(), new DataTracking.ABTestStats(), new DataTracking.BalanceStats(city: city), new DataTracking.FlagStats(),
				new DataTracking.EventStats(new Event[] { }),
				new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics()),
				new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
				new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
				new DataTracking.BonusStats(gameScreen.LevelPlaySummary),
				new DataTracking.BoardStats(gameScreen));
			
			if (The.EventManager.BuildingRush.IsActive(The.Progress, city) && The.EventManager.BuildingRush.IsLastLevel(The.Progress, city, level))
			{
				The.EventManager.BuildingRush.Activate(The.Progress, city, cityData.Levels.Count, true, false);
			}
		}

		/// <summary>
		/// A replay request on a still-unlocked level reopens the start dialog and drops the
		/// surprise reward. Anything else leaves the game: to the global map when the reskinnable
		/// city's config is unknown, otherwise by crossfading to the city map with rewardsForLevel.
		/// </summary>
		private void LevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			if (replay && cityData.IsLevelUnlocked(level, subLevel))
			{
				surpriseReward = false;
				Replay();
			}
			else
			{
				Action runCrossfade = () => TransitionScreen.Transit(CityToReturn.CrossfadeFromGameScenePath(), CrossfadeToMapTask(won, topLevel, rewardsForLevel), gameScreenBackground);

				if (city.IsReskinnableCity() && ReskinnableCityConfig.GetConfig(city).IsUnknown)
				{
					ReturnToGlobalMap();
				}
				else
				{
					The.World.Tasks.Add(RunCrossfade(rewardsForLevel.TravelJarCoins, runCrossfade));
				}
			}

			// The navigation event is sent only when exactly one of won and lose is true.
			if(lose != won)
			{
				The.LeanplumManager.PostTrackingEvent(lose ? "navigateFailLevel" : "navigateFinishLevel", 
					("city", city.ToString()),
					("won", won),
					("lose", lose),
					("replay", replay),
					("loseWithoutLosingLife", loseWithoutLosingLife));
			}

			The.World.Tasks.Add(The.LeanplumManager.Tick());
			The.BrainCloud.CustomerSupport.PostFetchMessagesTask();
		}

		private void ReturnToGlobalMap()
		{
			TransitionScreen.Transit(MapInGlobal());
		}

		/// <summary>
		/// Closes the game screen, tells the reef map the result, and opens the return map.
		/// progressAdvance is -2 for no advance, -1 when a main top level was won, and the level
		/// index when a branch top level was won.
		/// </summary>
		private IEnumerator<object> CrossfadeToMapTask(bool won, bool topLevel, Rewards rewards)
		{
			CloseGameScreenSafe();

			if (city.IsReef())
			{
				ReefCityMap.ReportLevelCompleted(level, loseCount, won, levels, city);
			}

			int progressAdvance = -2;
			if (won && topLevel)
			{
				progressAdvance = ((subLevel < 0) ? (-1) : level);
			}

			LevelTrackerPayload payload = null;
			// Do not report level-related progress to map when crossfading to different city
			if (CityToReturn == city)
			{
				payload = new LevelTrackerPayload
				{
					Level = level,
					SubLevel = subLevel,
					Won = won,
					LoseCount = loseCount,
					Rewards = rewards,
					IsTopLevel = topLevel,
				};
			}

			// A level whose marble goal was replaced invalidates the shared level cache, so the
			// map reloads the level data.
			if (GetInfo().MarbleGoalIsReplaced)
			{
				LevelsGroup.InvalidateCache();
			}

			if (returnCrossfadeTask != null)
			{
				yield return returnCrossfadeTask(payload);
			}
			else
			{
				var map = Match.ScreensAndDialogs.Map.Map.Create(CityToReturn, payload, progressAdvance);
				map.StartLoading();
				yield return map.WaitTillLoaded();

				if (rewards.TravelJarCoins > 0)
				{
					map.PrepareTravelJarAnimation(rewards.TravelJarCoins);
				}
				Toolbox.LogCustomPlacement("map_open");
				// Winning the final main level, once the stats count equals the level count, logs
				// an extra placement.
				if (progressAdvance == -1 && cityData.Levels.Count == levels.Count)
				{
					Toolbox.LogCustomPlacement("Last_level_completed");
				}
			}
		}

		/// <summary>
		/// Only wraps the crossfade action as a one-step task for the world's task list.
		/// </summary>
		private IEnumerator<object> RunCrossfade(int pbReward, Action runCrossfade)
		{
			runCrossfade.Invoke();
			yield break;
		}

		/// <summary>
		/// Refill stats are kept only for levels that are still unlocked.
		/// </summary>
		private void AddLivesRefillStats(bool won, bool lose)
		{
			if (cityData.IsLevelUnlocked(level, subLevel))
			{
				The.Progress.AddLivesRefillStats(city, level, subLevel, won, lose);
			}
		}

		/// <summary>
		/// Nulls the field after closing, so a second call does nothing and the friend-score task
		/// sees the screen as gone.
		/// </summary>
		private void CloseGameScreenSafe()
		{
			if (gameScreen != null)
			{
				gameScreen.Close();
				gameScreen = null;
			}
		}

		/// <summary>
		/// Clears the last result and the video choices so the next play starts fresh, then opens
		/// the start dialog in replay mode. Play closes the current screen and loads a new one;
		/// cancel returns to a map.
		/// </summary>
		private void Replay()
		{
			rewardsForLevel = null;
			
			rewardedVideoBonus = false;
			rewardedVideoBooster = null;
			extraMovesVideoWatched = false;

			replayDialog = ShowStartLevelDialog(() =>
			{
				gameScreen.Close();
				if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
				{
					TransitionScreen.Transit(city.CrossfadeToGameScenePath(), ReplayTask(), null);
				}
				else
				{
					The.World.Tasks.Add(ReplayTask);
				}
			}, delegate { /* no-op */ }, delegate
			{
				if (city.IsReskinnableCity() && ReskinnableCityConfig.GetConfig(city).IsUnknown)
				{
					ReturnToGlobalMap();
				}
				else
				{
					TransitionScreen.Transit(
						CityToReturn.CrossfadeFromGameScenePath(),
						CrossfadeToMapOnCancelReplayTask(),
						null);
				}
			}, null, false, true);
		}

		/// <summary>
		/// With a transition screen the dialog closes before the new level loads. Without one, it
		/// stays open until the new game screen is ready.
		/// </summary>
		private IEnumerator<object> ReplayTask()
		{
			if (TransitionScreen.IsGameScreenTransitionEnabledForCity(city))
			{
				replayDialog?.Close();
				yield return PlayHelperAsync(true);
			}
			else
			{
				yield return PlayHelperAsync(true);
				replayDialog?.Close();
			}
		}

		/// <summary>
		/// Leaving from the replay dialog reports a loss to the reef map. A payload goes to the map
		/// only when this tracker saw at least one loss.
		/// </summary>
		private IEnumerator<object> CrossfadeToMapOnCancelReplayTask()
		{
			gameScreen.Close();
			if (city.IsReef())
			{
				ReefCityMap.ReportLevelCompleted(level, loseCount, false, levels, city);
			}

			LevelTrackerPayload payload = null;
			// Do not report level-related progress to map when crossfading to different city
			if (CityToReturn == city && loseCount > 0)
			{
				payload = new LevelTrackerPayload
				{
					Level = level,
					SubLevel = subLevel,
					Won = false,
					LoseCount = loseCount,
					Rewards = new Rewards(),
					IsTopLevel = topLevel,
				};
			}

			if (GetInfo().MarbleGoalIsReplaced)
			{
				LevelsGroup.InvalidateCache();
			}

			if (returnCrossfadeTask != null)
			{
				yield return returnCrossfadeTask(payload);
			}
			else
			{
				var map = Match.ScreensAndDialogs.Map.Map.Create(CityToReturn, payload);
				map.StartLoading();
				yield return map.WaitTillLoaded();

				Toolbox.LogCustomPlacement("map_open");
				The.LeanplumManager.PostTrackingEvent("navigateMapEnter");
				map.DoCheckInboxLimit();
			}
		}

		/// <summary>
		/// Only level index 10 in Tokyo marks the shuffle as introduced.
		/// </summary>
		private void HandleFirstTimeCompletion()
		{
			if (city != City.Tokyo)
				return;

			if (level == 10)
			{
				The.Progress.ShuffleIntroduced = true;
			}
		}

		/// <summary>
		/// Starting at level / 10, checks ten consecutive indices with the tier lock ignored. Coins
		/// count as all collected only if every tier is at least 3; key tiers count as reached only
		/// if every tier exceeds its level's key tier.
		/// </summary>
		private void GetRangeStatistics(out bool allCoinsCollected, out bool allKeyTiersReached)
		{
			int range = level / 10;

			allCoinsCollected = true;
			allKeyTiersReached = true;
			for (int i = 0; i < 10; i++)
			{
				int distance = GetTier(range + i, -1, true);
				if (distance < 3)
				{
					allCoinsCollected = false;
				}
				if (distance <= levels.GetKeyTier(range + i))
				{
					allKeyTiersReached = false;
				}
			}
		}

		/// <summary>
		/// The parameter shadows the field. After the leaderboard fetch the screen may already be
		/// gone, so it is checked before use. The player's own score is always taken for the
		/// best-score mark, but only entries above the goal become markers, sorted by ascending
		/// score. With a goal of 5000, a 4000 entry is left out.
		/// </summary>
		private IEnumerator<object> AddFriendScoresToGameScreen(GameScreen gameScreen)
		{
			if (city.IsStreakEventCity())
			{
				yield break;
			}

			List<FriendRec> friends = new List<FriendRec>();
			LevelInfo info = gameScreen.info;
			// A positive display goal takes the place of the real score goal.
			int scoreGoal = (info.displayScoreGoal > 0) ? info.displayScoreGoal : info.scoreGoal;
			string myRaveId = The.SocialDatabase.Me.RaveId;
			
			var leaderboard = new LevelLeaderboard(city, level, subLevel);
			yield return leaderboard.FetchData();

			if (gameScreen == null || gameScreen.IsClosed)
			{
				yield break;
			}

			int myScore = 0; 
				
			foreach (var item in leaderboard)
			{
				if (item.User.RaveId == myRaveId)
				{
					myScore = (int)item.Score;
				}

				if (item.Score > scoreGoal)
				{
					FriendRec friendRec;
					friendRec.sprite = item.User.AvatarSprite;
					friendRec.score = (int)item.Score;
					friendRec.progress = item.Progress;
					friendRec.IsMyScore = (item.User.RaveId == myRaveId);

					friends.Add(friendRec);
				}
			}

			friends.Sort((FriendRec x, FriendRec y) => x.score - y.score);
			for (int i = 0; i < friends.Count; i++)
			{
				gameScreen.GetScoremeter().AddFriend(friends[i].IsMyScore, friends[i].score, friends[i].sprite, friends[i].progress);
			}

			gameScreen.GetScoremeter().SetMyBestScore(myScore);
		}

		/// <summary>
		/// Used when the reskinnable city's config is unknown: fetches support messages, closes the
		/// game screen and waits for the global map to load.
		/// </summary>
		private IEnumerator<object> MapInGlobal()
		{
			The.BrainCloud.CustomerSupport.PostFetchMessagesTask();
			CloseGameScreenSafe();
			var map = GlobalMap.Create();
			yield return map.WaitTillLoaded();
		}
	}
}
