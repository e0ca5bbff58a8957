/*
 * Runs one map level from the start dialog to the return to the map. The constructor fixes the
 * level, its title and any booster or power-up to introduce. ShowStartLevelDialog opens the
 * pre-level dialog, and Play builds a GameScreen wired to this object's callbacks. When the game
 * screen reports the outcome through LevelComplete, the tracker updates the city's level stats,
 * rating, gold and resources, fires analytics events and saves. It then either reopens the start
 * dialog for a replay or crossfades to the map with the collected Rewards. The rewarded-video
 * flags, loseCount and the gameScreen reference carry state between these steps, so the dialog and
 * Play must run before LevelComplete.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using Lime;
using Match.Activities;
using Match.Application;
using Match.Application.FingerprintProgress;
using Match.Card;
using Match.Helpers;
using Match.ScreensAndDialogs.AskUserForRateDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Everest;
using Match.ScreensAndDialogs.Hints;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.Map.Piggy_Bank;
using Match.ScreensAndDialogs.MedalCeremony;
using Match.ScreensAndDialogs.MessageBox;
using Match.ScreensAndDialogs.Offers;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Social;
using Match.Social.DataMining;
using Match.Tournament;
using Match.UI.NewsFeed;
using Match.Utility;
using DalroRio.Analytics;
using Quadevex_Match3.ConnectivityManagers;

namespace Match
{
	public class NormalLevelTracker
	{
		private City city;
		private LevelsGroup levels;
		/// <summary>
		/// When set, GetInfo returns this level instead of the city's own tier data, so the board
		/// played is the power-up tutorial level.
		/// </summary>
		private LevelInfo levelReplacement;
		/// <summary>
		/// Zero-based level index; titles and analytics add one.
		/// </summary>
		private int level;
		/// <summary>
		/// Zero-based branch index, or a negative value for a main (non-branch) level.
		/// </summary>
		private int subLevel;
		/// <summary>
		/// Tier the caller expected for this level; LevelComplete discards the outcome flags when
		/// the stored tier no longer matches it.
		/// </summary>
		private int rating;
		/// <summary>
		/// Enables the daily-event symbol in the dialog, the daily_event analytics flag and symbol
		/// collection on a won main level.
		/// </summary>
		private bool processDailyEvents;
		private GameScreen gameScreen;
		private ITexture gameScreenBackground;
		private string lvlTitle;
		private Func<int, Tuple<string, string>> storyIconSelectFunc;

		/// <summary>
		/// Set by the dialog when the rewarded video is watched; it adds a percentage gold bonus on
		/// a win and is cleared on replay.
		/// </summary>
		bool rewardedVideoBonus;
		/// <summary>
		/// Set by the dialog when no ad was available; reported as vNoAd on a win.
		/// </summary>
		bool noAdFromProvider;
		/// <summary>
		/// Set by the dialog when a rewarded video was ready; combined with rewardedVideoBonus for
		/// the vReady and vReward analytics fields.
		/// </summary>
		bool rewardedVideoReady;

		/// <summary>
		/// At most one of these two is set in the constructor; a booster is looked for first and a
		/// power-up only when no booster is found.
		/// </summary>
		BoosterType? boosterToPresent;
		PowerUpType? powerUpToPresent;

		/// <summary>
		/// When true, a forced Sam skin is pushed in the constructor and popped on cancel, on
		/// leaving for the map, or on cancelling a replay.
		/// </summary>
		bool marathon;
		/// <summary>
		/// Counts losses across replays handled by this tracker; it goes to the map and to
		/// BigBarrierReef reporting when returning to the map.
		/// </summary>
		int loseCount;
		/// <summary>
		/// Snapshot of the Outback Challenge keys at construction, passed to the map when the
		/// return city differs and the level was in the Outback Challenge.
		/// </summary>
		int outbackChallengeKeys;
		/// <summary>
		/// City whose map is shown after the level; defaults to the played city, and the map gets
		/// the level result only when the two are equal.
		/// </summary>
		public City CityToReturn;

		/// <summary>
		/// Builds the title, for example level 4 with subLevel 1 gives "5-2" and with subLevel -1
		/// gives "5". Power-ups are only looked for when no booster applies. GetPowerUpToPresent
		/// must run before levelReplacement is set, because it reads the real level's board through
		/// GetInfo.
		/// </summary>
		public NormalLevelTracker(City city, LevelsGroup levels, int level, int subLevel, int rating, bool processDailyEvents, Func<int, Tuple<string, string>> storyIconSelectFunc)
		{
			this.city = city;
			this.levels = levels;
			this.level = level;
			this.rating = rating;
			this.subLevel = subLevel;
			this.processDailyEvents = processDailyEvents;
			this.storyIconSelectFunc = storyIconSelectFunc;
			CityToReturn = city;
			// Taken now so the map can be given the key count from before this run changes it in
			// LevelComplete.
			outbackChallengeKeys = The.Progress.OutbackChallenge != null ? The.Progress.OutbackChallenge.KeysCollected : 0;

			lvlTitle = subLevel >= 0 ? string.Format("{0}-{1}", level + 1, subLevel + 1) : string.Format("{0}", level + 1);

			// Presentation is considered when the config allows it outside the flow or when the
			// city is unlocked in the normal flow.
			if ((The.Config.PresentPowerUpsOutsideFlow == 1) || city.IsUnlockedInFlow(The.Progress))
			{
				GetBoosterToPresent();
				if (boosterToPresent == null)
				{
					GetPowerUpToPresent();
					if (powerUpToPresent != null)
					{
						// Records this level as the power-up's presentation spot and swaps in the
						// power-up's own level, so later GetInfo calls return that board.
						PowerUps.SetPresentationLevel(powerUpToPresent.Value, city, level, subLevel);
						levelReplacement = PowerUpLevels.GetLevelFor(powerUpToPresent.Value);
					}
				}
			}

			if (marathon)
			{
				Sam.PushForcedSkin();
				Sam.ForcedSkin = Sam.Skin.Marathon;
			}
		}

		/// <summary>
		/// Only London presents boosters. The first booster, in enum order, that may still be
		/// presented and whose presentation level equals this level is taken.
		/// </summary>
		private void GetBoosterToPresent()
		{
			if (city == City.London)
			{
				foreach (var b in Toolbox.GetEnumValues<BoosterType>())
				{
					if (Boosters.CanPresent(b) && (level == Boosters.GetPresentationLevel(b)))
					{
						boosterToPresent = b;
						return;
					}
				}
			}
		}

		/// <summary>
		/// First looks for a power-up already assigned to exactly this city, level and branch.
		/// Failing that, it loads the level's board and picks the first of SonicWave, Cloud, Oasis
		/// and Sunshine whose board feature is present and which has no stored presentation level.
		/// The choice is then recorded and saved, so the next visit finds it through the first
		/// loop.
		/// </summary>
		private void GetPowerUpToPresent()
		{
			// Cleared so that a failed search leaves no earlier choice behind.
			powerUpToPresent = null;
			foreach (var p in Toolbox.GetEnumValues<PowerUpType>())
			{
				int gotLevel;
				int gotSubLevel;
				City gotCity;
				PowerUps.GetPresentationLevel(p, out gotCity, out gotLevel, out gotSubLevel);
				if (PowerUps.CanPresent(p) && (level == gotLevel) && (subLevel == gotSubLevel) && (city == gotCity))
				{
					powerUpToPresent = p;
					return;
				}
			}
			// GetInfo still returns the city's own level here, since levelReplacement is only set
			// by the constructor after this method returns.
			var levelInfo = GetInfo();
			var board = new PlayBoard(Board.VersionFromCity(city));
			using (var reader = new StringReader(levelInfo.board))
			{
				board.Load(reader);
			}
			// In London the check level > Min-1 means the one-based level number must reach the
			// configured minimum; with a minimum of 15, index 14 (level 15) qualifies and index 13
			// does not.
			if (PowerUps.CanPresent(PowerUpType.SonicWave) && !city.IsEverest() && ((city != City.London) || (level > The.Config.PowerUpSonicWavePresentationMinLevel-1)) && !The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.SonicWave) && board.HaveCornerstonesOnBoard())
			{
				powerUpToPresent = PowerUpType.SonicWave;
			}
			else if (PowerUps.CanPresent(PowerUpType.Cloud) && !The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.Cloud) && board.HaveDesert())
			{
				powerUpToPresent = PowerUpType.Cloud;
			}
			else if (PowerUps.CanPresent(PowerUpType.Oasis) && ((city != City.London) || (level > The.Config.PowerUpOasisPresentationMinLevel-1)) && !The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.Oasis) && board.HaveDeepDesert())
			{
				powerUpToPresent = PowerUpType.Oasis;
			}
			else if (PowerUps.CanPresent(PowerUpType.Sunshine) && ((city != City.London) || (level > The.Config.PowerUpSunshinePresentationMinLevel-1)) && !The.Progress.PowerUpPresentationLevel.ContainsKey((int)PowerUpType.Sunshine) && board.HaveIceCubes())
			{
				powerUpToPresent = PowerUpType.Sunshine;
			}
			else
			{
				// No candidate matched, so nothing is recorded or saved.
				return;
			}
			PowerUps.SetPresentationLevel(powerUpToPresent.Value, city, level, subLevel);
			// Saved at once so the assignment survives even if the level is never played.
			The.ApplicationData.Save();
		}

		/// <summary>
		/// Wraps onReopen so that reopening calls the caller's hook and then rebuilds the whole
		/// dialog with the same callbacks. The rebuilt dialog uses the default closeOnPlay of true.
		/// </summary>
		public Dialog ShowStartLevelDialog(Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen, bool closeOnPlay = true)
		{
			Action reopen = () =>
			{
				onReopen.SafeInvoke();
				ShowStartLevelDialog(onPlay, onGoldChanged, onCancel, onReopen);
			};
			return ShowStartLevelDialogHelper(onPlay, onGoldChanged, onCancel, reopen, closeOnPlay);
		}

		/// <summary>
		/// Resets every booster selection, computes the key tier shown by the dialog and hands the
		/// dialog callbacks that set this tracker's rewarded-video flags.
		/// </summary>
		Dialog ShowStartLevelDialogHelper(Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen, bool closeOnPlay = true)
		{
			// Key tiers apply only to main levels outside the Outback Challenge; -1 means no key
			// tier is shown.
			int keyTier = subLevel < 0 && city != City.OutbackChallenge ? levels.GetKeyTier(level) : -1;
			// Tokyo level indexes 10 through 19 show no key tier.
			if (city == City.Tokyo && (level > 9 && level < 20))
			{
				keyTier = -1;
			}
			// This one Tokyo branch level shows key tier 0 unless Tokyo is replaced with Shanghai,
			// overriding the -1 given to branch levels above.
			if (!Toolbox.TokyoReplacedWithShanghai() && city == City.Tokyo && (level == 71 && subLevel == 2))
			{
				keyTier = 0;
			}

			// Selections are cleared so boosters picked for a previous attempt do not carry into
			// this one.
			foreach (var b in Toolbox.GetEnumValues<BoosterType>())
			{
				Boosters.SetSelected(b, false);
			}

			// The cancel path must pop the marathon skin pushed in the constructor before handing
			// control back.
			Action cancel = () =>
			{
				if (marathon)
				{
					Sam.PopForcedSkin();
				}
				onCancel.SafeInvoke();
			};

			// A tier-locked level passes -1 as its tier, and the daily-event symbol is looked up
			// only when daily events are processed. The final argument is true only for a
			// BalloonRace level that is already completed.
			return new StartLevelDialog(city, levels, GetInfo(), level, subLevel, TierLocked(level) ? -1 : GetTier(), keyTier, processDailyEvents ? cityData.GetDailyEventSymbolForLevel(level, subLevel) : null, cityData.DailyEvent, onPlay, onGoldChanged, cancel, onReopen, () =>
			{
				rewardedVideoBonus = true;
			},
			() =>
			{
				noAdFromProvider = true;
			},
			() =>
			{
				rewardedVideoReady = true;
			},
			storyIconSelectFunc, boosterToPresent, powerUpToPresent, null,
			closeOnPlay,
			(city == City.BalloonRace) && city.Data(The.Progress).IsLevelCompleted(level));
		}

		/// <summary>
		/// Entry point after the dialog's play action; the background is kept for the later
		/// crossfade back to the map.
		/// </summary>
		public void Play(ITexture background = null)
		{
			gameScreenBackground = background;
			PlayHelper(false);
		}

		/// <summary>
		/// Read fresh from The.Progress on each access, so changes made through it go straight into
		/// the player's progress.
		/// </summary>
		CityData cityData
		{
			get
			{
				return The.Progress.GetCityData(city);
			}
		}

		bool HaveDailyEventSymbol()
		{
			return processDailyEvents && cityData.GetDailyEventSymbolForLevel(level, subLevel) != null;
		}

		bool TierLocked(int level)
		{
			return TierLocked(city, level);
		}

		/// <summary>
		/// LasVegas, the Outback Challenge and single-tier cities are always locked. London levels
		/// below index 20 stay locked until the first three key buildings are all set; a list
		/// shorter than three counts as locked.
		/// </summary>
		public static bool TierLocked(City city, int level)
		{
			if (city == City.LasVegas || city == City.OutbackChallenge || city.IsSingleTierCity())
			{
				return true;
			}
			var cityData = The.Progress.GetCityData(city);
			if (city == City.London && level < 20)
			{
				if (cityData.KeyBuildings.Count < 3)
				{
					return true;
				}
				for (var i = 0; i < 3; ++i)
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
		/// Returns the stored rating of a completed level or branch, and 0 when the level is not
		/// completed or is tier-locked. ignoreTierLock lets the range statistics read ratings of
		/// locked levels.
		/// </summary>
		int GetTier(int level, int subLevel, bool ignoreTierLock)
		{
			if (!cityData.IsLevelCompleted(level, subLevel) || (!ignoreTierLock && TierLocked(level)))
			{
				return 0;
			}
			// Per-level stats entry; branch ratings live in its BranchLevels list at subLevel.
			var rating = cityData.Levels[level];
			return (subLevel >= 0) ? rating.BranchLevels[subLevel].rating : rating.rating;
		}

		/// <summary>
		/// 0 = first, 1 = second & third.
		/// </summary>
		int GetTier()
		{
			// For reef cities the tier is the selected branch minus one.
			if (city.IsReef())
			{
				return (int)BigBarrierReef.GetSelectedBranch(city) - 1;
			}

			if (city == City.LasVegas || city.IsEverest() || city == City.OutbackChallenge || city.IsSingleTierCity())
			{
				return 0;
			}
			return GetTier(level, subLevel, false);
		}
		
		/// <summary>
		/// Tiers above 2 are clamped, so a rating of 3 plays the tier-2 board; a branch level is
		/// taken from the main level's branch list.
		/// </summary>
		private LevelInfo GetInfo()
		{
			if (levelReplacement != null)
			{
				return levelReplacement;
			}
			var tier = Math.Min(GetTier(), 2);
			var l = levels.tier[tier][level];
			return (subLevel >= 0) ? l.branch[subLevel] : l;
		}

		/// <summary>
		/// Starts the game screen for a first play or a replay and fires the level_begin analytics.
		/// A locked level throws, so callers must only reach here with an unlocked level.
		/// </summary>
		void PlayHelper(bool replay)
		{
			if (replay)
			{
				// A replay must earn the rewarded-video bonus again through the dialog.
				rewardedVideoBonus = false;
			}

			if (!cityData.IsLevelUnlocked(level, subLevel))
			{
				throw new Lime.Exception("Can't play locked level");
			}
			BuildingRush.OnLevelStarted(The.Progress, city);
			// The current (not yet completed) level uses the city's or parent level's running
			// attempt counter; an already completed level uses its own stats, including its top
			// score.
			var isTopLevel = cityData.IsLevelCurrent(level, subLevel);
			int attempts;
			int topScore = 0;
			if (isTopLevel)
			{
				attempts = (subLevel < 0) ? cityData.TopLevelAttempts : cityData.Levels[level].BranchTopLevelAttempts;
			}
			else
			{
				attempts = (subLevel < 0) ? cityData.Levels[level].attempts : cityData.Levels[level].BranchLevels[subLevel].attempts;
				topScore = (subLevel < 0) ? cityData.Levels[level].topScore : cityData.Levels[level].BranchLevels[subLevel].topScore;
			}
			var info = GetInfo();

			// When a power-up is being introduced the identity names the PowerUps city instead of
			// the real one.
			var identity = new LevelIdentity
			{
				City = powerUpToPresent != null ? City.PowerUps : city,
				Index = level,
				SubIndex = subLevel,
			};

			if (boosterToPresent != null)
			{
				// The booster being introduced is granted one extra unit so the player can use it
				// on this level.
				Boosters.SetCount(boosterToPresent.Value, Boosters.GetCount(boosterToPresent.Value) + 1);
			}
			if (powerUpToPresent != null && !PowerUps.Seen(powerUpToPresent.Value))
			{
				PowerUps.MarkAsSeen(powerUpToPresent.Value);
				The.ApplicationData.Save();
			}
			// Stays -1 unless a Building Rush is active and this is its last level, in which case
			// the level's multiplier is used.
			int brMultiplier = -1;
			if (BuildingRush.IsActive(The.Progress, city) && BuildingRush.IsLastLevel(The.Progress, city, identity.Index))
			{
				brMultiplier = (int)The.Progress.BuildingRushState.GetMultiplier(identity.Index);
			}
			gameScreen = new GameScreen(
				city,
				info,
				-1,
				GetTier(),
				attempts,
				isTopLevel,
				lvlTitle,
				!replay,
				!The.Progress.InfiniteLives() && (city != City.LasVegas),
				identity,
				GameKontagentEvent,
				city != City.RioDeJaneiro,
				null,
				rewardedVideoBonus,
				powerUpToPresent,
				true,
				gameScreenBackground,
				false,
				null,
				brMultiplier,
				topScore
			);
			// The screen must exist before friend scores and callbacks are attached; LevelComplete
			// is what the screen calls when play ends.
			AddFriendScoresToGameScreen();
			gameScreen.AddLivesRefillStats = AddLivesRefillStats;
			gameScreen.LevelComplete = LevelComplete;
			gameScreen.WoFKontagentEvent = WoFKontagentEvent;

			// The "diff" entry calls GetInfo again, which gives the same level as info because
			// levelReplacement does not change after construction.
			var additionalStats = new Dictionary<string, string>() {
				{"daily_event", HaveDailyEventSymbol() ? "1" : "0" },
				{"city_max_level", cityData.Levels.Count.ToString()},
				{"is_passport", (cityData.IsPassportCity() ? "1" : "0")},
				{"diff", GetInfo().difficulty.ToString()},
				{"server", CfgManager.GetCurrentVersion().ToString()}
			};

			if (city.IsEverest())
			{
				if (city == City.HardEverest)
				{
					additionalStats.Add("hard_everest", "true");
					additionalStats.Add("hard_e_start", The.Config.HardEverestPromoUnlock.Begin.ToString("yyyy-MM-dd"));
					additionalStats.Add("hard_e_end", The.Config.HardEverestPromoUnlock.End.ToString("yyyy-MM-dd"));
					additionalStats.Add("hard_e_pack", Toolbox.GetActiveEverestLevelPack(city).ToString());
				}
				else if (city == City.Everest)
				{
					additionalStats.Add("everest_start", The.Config.EverestPromoUnlock.Begin.ToString("yyyy-MM-dd"));
					additionalStats.Add("everest_end", The.Config.EverestPromoUnlock.End.ToString("yyyy-MM-dd"));
					additionalStats.Add("everest_pack", Toolbox.GetActiveEverestLevelPack(city).ToString());
				}
			}
			else if (city.IsReef())
			{
				additionalStats.Add("gbr_branch", BigBarrierReef.GetSelectedBranch(city).ToString());
				additionalStats.Add("gbr_pack", Toolbox.GetActiveLevelPack(city).ToString());
			}
			if (marathon)
			{
				additionalStats.Add("mthon_start", The.Config.MarathonTimeRange.Begin.ToString("yyyy-MM-dd"));
				additionalStats.Add("mthon_end", The.Config.MarathonTimeRange.End.ToString("yyyy-MM-dd"));
				additionalStats.Add("mthon_level", (The.Progress.GetMarathonLevel(city, level) + 1).ToString());
			}
			if (BuildingRush.IsActive(The.Progress, city) && BuildingRush.IsLastLevel(The.Progress, city, identity.Index))
			{
				additionalStats.Add("br_multi", brMultiplier.ToString());
				additionalStats.Add("br_start", The.Config.BuildingRushUnlockRange.Begin.ToString("yyyy-MM-dd"));
				additionalStats.Add("br_end", The.Config.BuildingRushUnlockRange.End.ToString("yyyy-MM-dd"));
				// Seconds left until the Building Rush window ends, measured against server time;
				// it is negative once the window has passed.
				var remaining = (int)(The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime()).TotalSeconds;
				additionalStats.Add("br_timer", remaining.ToString());
			}

			Kontagent.FireEvent(lvlTitle, 1, GetTier() + 1, "story", city.KontagentName(), "level_begin", null, additionalStats);

			DataTracking.FireEvent("saga", "level", "", "start",
            (long)1,
            new DataTracking.StandardStats(),
            new DataTracking.LocationStats(
                    city,
                    lvlTitle,
                    GetTier() + 1,
                    info.difficulty,
                    "main",
                    info.isOptional ? "grinding" : "objective",
                    attempts),
            new DataTracking.UserStats(),
            new DataTracking.ABTestStats(),
            new DataTracking.BalanceStats(city),
            new DataTracking.FlagStats(),
            new DataTracking.EventStats());
		}

		/// <summary>
		/// Forwards game-screen events with the current tier and the one-based level, plus the
		/// branch when this is a branch level.
		/// </summary>
		void GameKontagentEvent(string name, int value, string details1, string details2, string details3)
		{
			object optionalReward = null;
			if (subLevel >= 0)
			{
				optionalReward = new { main = level + 1, sub = subLevel + 1 };
			}
			else
			{
				optionalReward = new { main = level + 1 };
			}
			Kontagent.FireEvent(name, value, GetTier() + 1, details1, details2, details3, optionalReward);
		}

		/// <summary>
		/// Sends wheel events under the level title; a null details2 falls back to the city's
		/// analytics name and an empty reward sends no data object.
		/// </summary>
		void WoFKontagentEvent(int value, string details1, string details2, string details3, string optionalReward)
		{
			object data = null;
			if (!string.IsNullOrEmpty(optionalReward))
			{
				data = new { result = optionalReward};
			}
			Kontagent.FireEvent(lvlTitle, value, GetTier() + 1, details1, details2 ?? city.KontagentName(), details3, data);
		}

		/// <summary>
		/// Main levels whose one-based number is a multiple of ten always bring new goals, for
		/// example index 9 (level 10). Otherwise the city config must list level+1 as an extra
		/// level and this must be its last branch. With no branches counted, branchesCount is 0, so
		/// only subLevel -1 matches.
		/// </summary>
		bool CheckNewGoals()
		{
			if (((level + 1) % 10 == 0) && subLevel == -1)
			{
				return true;
			}
			int branchesCount;
			if (!city.GetBranches().TryGetValue(level, out branchesCount))
			{
				branchesCount = 0;
			}
			return CityTools.GetConfig(city).ExtraLevels.FirstOrDefault(i => i.Level == (level + 1)) != null && (subLevel == (branchesCount - 1));
		}

		/// <summary>
		/// Applies the outcome of one play. Stats are updated first, analytics fired and progress
		/// saved; then the method either replays or schedules the crossfade to the map. topLevel
		/// and gotRating are read before any stats change, because adding the new level entry
		/// changes which level is current.
		/// </summary>
		void LevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
		{
			RewardCalendar.ResetAutoPopUpCounter();
			The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();

			var rewardedVideoPercentageBonus = The.Progress.NumTransactions > 0 ? The.Config.PayersRewardedVideoStartLevelRewardPercent : The.Config.NonPayersRewardedVideoStartLevelRewardPercent;
			var topLevel = cityData.IsLevelCurrent(level, subLevel);
			Rewards rewards = new Rewards();
			rewards.RewardedVideoPercentageBonus = (rewardedVideoBonus && won) ? rewardedVideoPercentageBonus : 0;
			rewards.level = level;
			rewards.subLevel = subLevel;
			int gotRating = cityData.GetTier(level, subLevel);
			// If the level became locked, or its stored tier differs from the one passed to the
			// constructor, the outcome is dropped (except in the Outback Challenge), so nothing is
			// credited and no replay starts.
			if (!cityData.IsLevelUnlocked(level, subLevel) || (gotRating != rating))
			{
				if (city != City.OutbackChallenge)
				{
					won = lose = replay = false;
				}
			}

			if (lose)
			{
				loseCount++;
			}
			if (city == City.OutbackChallenge)
			{
				var outbackChallengeStatus = The.Progress.OutbackChallenge;
				if (outbackChallengeStatus != null)
				{
					var val = gameScreen.OutbackChallengeKeys;
					// Keeps the larger of the stored key count and this run's count, then applies
					// Min(9) to it.
					outbackChallengeStatus.KeysCollected = Math.Max(outbackChallengeStatus.KeysCollected, val).Min(9);
				}
			}
			var info = GetInfo();
			bool isHardLevel = info.IsHard;
            rewards.IsHard = isHardLevel;
			var stats = The.Progress.LevelAttemptsStatistics;
			
			if (won)
			{
				rewards.TournamentScore = gameScreen.TournamentScore;
				Tournament.Tournament.SubmitScoreIncrement(rewards.TournamentScore);
				if (boosterToPresent != null)
				{
					Boosters.SetPresented(boosterToPresent.Value, true);
				}
				if (powerUpToPresent != null)
				{
					PowerUps.SetPresented(powerUpToPresent.Value, true);
				}
				var gold = 0;

				if (powerUpToPresent != null)
				{
					rewards.powerUp = powerUpToPresent;
					rewards.powerUpAmount = The.Config.PowerUpBonusLevelGaining;
				}

				bool coinsCollected;
				bool keyTiersReached;
				// Taken before any rating changes so the second call after the rewards can detect
				// a range that has just been completed.
				GetRangeStatistics(out coinsCollected, out keyTiersReached);

				int gotRatingAdd;
				int attempts;

				bool givePrize = city.LevelCompletionRewardsEnabled(level, subLevel, gotRating);
				if (!topLevel)
				{
					// Replay of a completed level: gold depends on its rating before the
					// increment, 0 gives 10, 1 gives 30 and 2 gives 60, and the rating rises by
					// one up to 3. At rating 3 no gold is given and gotRatingAdd becomes 4.
					var l = (subLevel < 0) ? cityData.Levels[level] : cityData.Levels[level].BranchLevels[subLevel];
					bool statsBoostAllowed = !city.IsEverest() && !city.IsReef() && !TierLocked(level);
					if (statsBoostAllowed && givePrize)
					{
						if (l.rating == 0)
						{
							gold = 10;
							rewards.goldBunch = 1;
						}
						else if (l.rating == 1)
						{
							gold = 30;
							rewards.goldBunch = 2;
						}
						else if (l.rating == 2)
						{
							gold = 60;
							rewards.goldBunch = 3;
						}
						gotRatingAdd = l.rating + 1;
						l.rating = Math.Min(l.rating + 1, 3);
						attempts = l.attempts + 1;
					}
					else
					{
						// Without the boost the rating stays as stored and the analytics tier is
						// 1.
						gotRatingAdd = 1;
						attempts = l.attempts + 1;
					}
					// The per-level attempt counter restarts after a win; the attempts value
					// reported above includes this winning play.
					l.attempts = 0;
					l.topScore = Math.Max(l.topScore, gameScreen.GetScore());
				}
				else
				{
					// First win: a new entry with rating 1 is appended, so the list index must
					// equal level (or subLevel in the branch list) for the later lookups to match.
					var newLevel = new LevelStats();
					newLevel.rating = 1;
					newLevel.topScore = gameScreen.GetScore();
					gotRatingAdd = 1;
					if (subLevel < 0)
					{
						attempts = cityData.TopLevelAttempts + 1;
						cityData.Levels.Add(newLevel);
						cityData.TopLevelAttempts = 0;
					}
					else
					{
						var parentLevel = cityData.Levels[level];
						attempts = parentLevel.BranchTopLevelAttempts + 1;
						if (parentLevel.BranchLevels == null)
						{
							parentLevel.BranchLevels = new List<LevelStats>();
						}
						parentLevel.BranchLevels.Add(newLevel);
						parentLevel.BranchTopLevelAttempts = 0;
					}
					bool statsBoostAllowed = !city.IsEverest() && !city.IsReef();
					if (statsBoostAllowed && givePrize)
					{
						gold = 10;
						rewards.goldBunch = 1;
					}
					// The advance timestamp is written to Sydney's city data whichever city was
					// played.
					The.Progress.GetCityData(City.Sydney).LastProgressAdvanceTimestamp = TimeServer.GetTime();
					cityData.HasNewGoals |= CheckNewGoals();
				}

				// The video bonus is a percentage of the base gold, truncated; for example 30 gold
				// with a 50 percent bonus adds 15, giving 45.
				int ratingBonusCoins = (int)(gold * (rewards.RewardedVideoPercentageBonus / 100.0f));
				gold += ratingBonusCoins;

				// goldBunch 1 comes from a first win with a prize or a replay from rating 0.
				if (rewards.goldBunch == 1)
				{
					HandleFirstTimeCompletion();
				}

				bool statsAllowed = !city.IsEverest() && !city.IsReef();
				if (statsAllowed && givePrize)
				{
					if (gameScreen.UseRandomResources)
					{
						// The tier argument is gotRatingAdd-1 capped at 2; a replay of a rating-3
						// level gives 4-1=3, capped to 2.
						var newResources = Toolbox.ResourcesFromStatistics(city, level, subLevel, Math.Min(gotRatingAdd - 1, 2), info);
						rewards.gotArt = newResources.Art;
						rewards.gotTech = newResources.Tech;
						rewards.gotSci = newResources.Science;
					}
					else
					{
						// Level reward resources are only added when gold was earned, so a
						// rating-3 replay gets only the screen's scores.
						rewards.gotArt = gameScreen.GetArtScore(false) + (gold > 0 ? info.artReward : 0);
						rewards.gotTech = gameScreen.GetTechScore(false) + (gold > 0 ? info.techReward : 0);
						rewards.gotSci = gameScreen.GetSciScore(false) + (gold > 0 ? info.scienceReward : 0);
					}
				}
				int brMultiplier = 0;
				bool isLastLevel = BuildingRush.IsLastLevel(The.Progress, city, level);
				// Building Rush multiplies rewards for main levels only and then moves its last
				// level to the city's current level count.
				if (BuildingRush.IsActiveTimeSafe(The.Progress, city) && subLevel < 0)
				{
					rewards = BuildingRush.Multiply(The.Progress, city, level, rewards);
					brMultiplier = (int)The.Progress.BuildingRushState.GetMultiplier(level);
					BuildingRush.SetLastLevel(The.Progress, city, cityData.Levels.Count);
				}
				// Resources and gold are applied only after the Building Rush multiplier, so the
				// stored amounts include it.
				The.Progress.GetCityData(city).ScienceResources += rewards.gotSci;
				The.Progress.GetCityData(city).TechResources += rewards.gotTech;
				The.Progress.GetCityData(city).ArtResources += rewards.gotArt;
				The.Progress.Gold += gold;

				if (processDailyEvents && subLevel < 0)
				{
					HandleDailyEvent(rewards);
				}
				if (rewards.gotArt > 0)
				{
					Kontagent.FireEvent(lvlTitle, rewards.gotArt, gotRatingAdd, "economy", city.KontagentName(), "resource_collection_art");
				}
				if (rewards.gotTech > 0)
				{
					Kontagent.FireEvent(lvlTitle, rewards.gotTech, gotRatingAdd, "economy", city.KontagentName(), "resource_collection_tech");
				}
				if (rewards.gotSci > 0)
				{
					Kontagent.FireEvent(lvlTitle, rewards.gotSci, gotRatingAdd, "economy", city.KontagentName(), "resource_collection_science");
				}
				if (gold > 0)
				{
					Kontagent.FireEvent(lvlTitle, gold, gotRatingAdd, "economy", "premium_currency_collect", "level_complete");
				}

				var additionalDetails = new Dictionary<string, string>()
				{
					{"attempts", attempts.ToString()},
					{"gold_collected", gold.ToString() },
					{"reshuffles", gameScreen.GetNumShuffles().ToString()},
					{"city_max_level", cityData.Levels.Count.ToString()},
					{"diff", info.difficulty.ToString()}
				};
				// dailyEvent is filled by HandleDailyEvent above only when a symbol on this level
				// was collected.
				if (rewards.dailyEvent != null)
				{
					additionalDetails.Add("daily_event", "1");
				}
				if (cityData.IsPassportCity())
				{
					additionalDetails.Add("is_passport", "1");
				}
				if (info.isKeyTier)
				{
					additionalDetails.Add("is_key", "1");
				}
				if (info.blockerBombCapacity > 0)
				{
					additionalDetails.Add("is_bomb", "1");
				}
				if (rewardedVideoReady && rewardedVideoBonus)
				{
					additionalDetails.Add("vReady", "1");
					additionalDetails.Add("vReward", "1");
					additionalDetails.Add("vPercent", rewards.RewardedVideoPercentageBonus.ToString());
					additionalDetails.Add("vCoins", ratingBonusCoins.ToString());
				}
				if (rewardedVideoReady && !rewardedVideoBonus)
				{
					additionalDetails.Add("vReady", "1");
					additionalDetails.Add("vReward", "0");
				}
				if (noAdFromProvider)
				{
					additionalDetails.Add("vNoAd", "1");
				}
				if (city.IsEverest())
				{
					additionalDetails.Add("everest_start", The.Config.EverestPromoUnlock.Begin.ToString("yyyy-MM-dd"));
					additionalDetails.Add("everest_end", The.Config.EverestPromoUnlock.End.ToString("yyyy-MM-dd"));
					additionalDetails.Add("everest_pack", Toolbox.GetActiveEverestLevelPack(city).ToString());
				}
				if (marathon)
				{
					additionalDetails.Add("mthon_start", The.Config.MarathonTimeRange.Begin.ToString("yyyy-MM-dd"));
					additionalDetails.Add("mthon_end", The.Config.MarathonTimeRange.End.ToString("yyyy-MM-dd"));
					additionalDetails.Add("mthon_level", (The.Progress.GetMarathonLevel(city, level) + 1).ToString());
				}
				if (city.IsReef())
				{
					additionalDetails.Add("gbr_branch", BigBarrierReef.GetSelectedBranch(city).ToString());
					additionalDetails.Add("gbr_pack", Toolbox.GetActiveLevelPack(city).ToString());
				}
				if (BuildingRush.IsActive(The.Progress) && isLastLevel)
				{
					additionalDetails.Add("br_multi", brMultiplier.ToString());
					additionalDetails.Add("br_start", The.Config.BuildingRushUnlockRange.Begin.ToString("yyyy-MM-dd"));
					additionalDetails.Add("br_end", The.Config.BuildingRushUnlockRange.End.ToString("yyyy-MM-dd"));
					var remaining = (int)(The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime()).TotalSeconds;
					additionalDetails.Add("br_timer", remaining.ToString());
				}

				// Details from the game screen overwrite any entry with the same key built above.
				gameScreen.GetLevelCompletionDetails().ToList().ForEach(x => additionalDetails[x.Key] = x.Value);

				Kontagent.FireEvent(lvlTitle, 1, gotRatingAdd, "story", city.KontagentName(), "level_complete", null, additionalDetails);
				DataTracking.FireEvent("saga", "level", "complete", "end",
                (long)1,
                new DataTracking.StandardStats(),
                new DataTracking.LocationStats(
                        city,
                        lvlTitle,
                        gotRatingAdd,
                        info.difficulty,
                        "main",
                        info.isOptional ? "grinding" : "objective",
                        attempts),
                new DataTracking.UserStats(),
                new DataTracking.ABTestStats(),
                new DataTracking.BalanceStats(city),
                new DataTracking.FlagStats(),
                new DataTracking.EventStats(),
                new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics()),
                new DataTracking.CollectStats(null, gold, 0, rewards.gotArt, rewards.gotTech, rewards.gotSci, 0, 0, 0, null, null),
                new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), gold),
                new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
				new DataTracking.BonusStats(gameScreen.LevelPlaySummary));
				DataTracking.FireEventCollectGold(gold, "level_complete", city);
				DataTracking.FireEventCollectSoft(rewards.gotArt, rewards.gotTech, rewards.gotSci, 0, "level_complete", city);

				bool newCoinsCollected;
				bool newKeyTiersReached;
				GetRangeStatistics(out newCoinsCollected, out newKeyTiersReached);
				// Each message fires only when a ten-level range goes from incomplete to complete
				// with this win.
				if (!coinsCollected && newCoinsCollected)
				{
					SendKontagentRangeMessage("all_coins_collected");
				}
				if (!keyTiersReached && newKeyTiersReached)
				{
					// The first range (level indexes 0 to 9) reports lenses; every later range
					// reports workers.
					SendKontagentRangeMessage((level / 10) == 0 ? "all_lenses_collected" : "all_workers_collected");
				}
				stats.OnLevelPlayed(true);
			}
			else if (lose)
			{
				stats.OnLevelPlayed(false);
				// These locals hide the rating field inside this branch only; the travel jar code
				// further down reads the field.
				int rating, attempts;
				// On the current level the fail is counted on the city or parent level counter and
				// reported as tier 0; on a completed level it is counted on that level's own
				// stats.
				if (topLevel)
				{
					rating = 0;
					if (subLevel < 0)
					{
						cityData.TopLevelAttempts++;
						attempts = cityData.TopLevelAttempts;
					}
					else
					{
						cityData.Levels[level].BranchTopLevelAttempts++;
						attempts = cityData.Levels[level].BranchTopLevelAttempts;
					}
				}
				else
				{
					var l = cityData.Levels[level];
					if (subLevel >= 0)
					{
						l = l.BranchLevels[subLevel];
					}
					rating = l.rating;
					l.attempts++;
					attempts = l.attempts;
				}
				// Losing in an Everest or reef city clears all its level progress, so
				// city_max_level below reports 0.
				if (city.IsEverest() || city.IsReef())
				{
					cityData.Levels.Clear();
				}
				var additionalDetails = new Dictionary<string, string>()
				{
					{"attempts", attempts.ToString()},
					{"reshuffles", gameScreen.GetNumShuffles().ToString()},
					{"city_max_level", cityData.Levels.Count.ToString()},
					{"diff", info.difficulty.ToString()}
				};
				if (rewards.dailyEvent != null)
				{
					additionalDetails.Add("daily_event", "1");
				}
				if (cityData.IsPassportCity())
				{
					additionalDetails.Add("is_passport", "1");
				}
				if (info.isKeyTier)
				{
					additionalDetails.Add("is_key", "1");
				}
				if (info.blockerBombCapacity > 0)
				{
					additionalDetails.Add("is_bomb", "1");
				}
				if (rewardedVideoReady && rewardedVideoBonus)
				{
					additionalDetails.Add("vReady", "1");
					additionalDetails.Add("vReward", "1");
				}
				if (rewardedVideoReady && !rewardedVideoBonus)
				{
					additionalDetails.Add("vReady", "1");
					additionalDetails.Add("vReward", "0");
				}
				if (city.IsEverest())
				{
					additionalDetails.Add("everest_start", The.Config.EverestPromoUnlock.Begin.ToString("yyyy-MM-dd"));
					additionalDetails.Add("everest_end", The.Config.EverestPromoUnlock.End.ToString("yyyy-MM-dd"));
					additionalDetails.Add("everest_pack", Toolbox.GetActiveEverestLevelPack(city).ToString());
				}
				if (marathon)
				{
					additionalDetails.Add("mthon_start", The.Config.MarathonTimeRange.Begin.ToString("yyyy-MM-dd"));
					additionalDetails.Add("mthon_end", The.Config.MarathonTimeRange.End.ToString("yyyy-MM-dd"));
					additionalDetails.Add("mthon_level", (The.Progress.GetMarathonLevel(city, level) + 1).ToString());
				}
				if (city.IsReef())
				{
					additionalDetails.Add("gbr_branch", BigBarrierReef.GetSelectedBranch(city).ToString());
					additionalDetails.Add("gbr_pack", Toolbox.GetActiveLevelPack(city).ToString());
				}
				if (BuildingRush.IsActive(The.Progress, city) && BuildingRush.IsLastLevel(The.Progress, city, level))
				{
					// A loss on the Building Rush's last level reactivates the rush at the city's
					// current level count.
					BuildingRush.Activate(The.Progress, city, cityData.Levels.Count, true, false);
					int brMultiplier = (int)The.Progress.BuildingRushState.GetMultiplier(level);
					additionalDetails.Add("br_multi", brMultiplier.ToString());
					additionalDetails.Add("br_start", The.Config.BuildingRushUnlockRange.Begin.ToString("yyyy-MM-dd"));
					additionalDetails.Add("br_end", The.Config.BuildingRushUnlockRange.End.ToString("yyyy-MM-dd"));
					var remaining = (int)(The.Config.BuildingRushUnlockRange.End - TimeServer.GetTime()).TotalSeconds;
					additionalDetails.Add("br_timer", remaining.ToString());
				}

                gameScreen.GetLevelCompletionDetails().ToList().ForEach(x => additionalDetails[x.Key] = x.Value);

				Kontagent.FireEvent(lvlTitle, 1, rating + 1, "story", city.KontagentName(), "level_fail", null, additionalDetails);
				DataTracking.FireEvent("saga", "level", "fail", "end",
                (long)1,
                new DataTracking.StandardStats(),
                new DataTracking.LocationStats(
                        city,
                        lvlTitle,
                        rating + 1,
                        info.difficulty,
                        "main",
                        (!info.isOptional) ? "objective" : "grinding",
                        attempts),
                new DataTracking.UserStats(),
                new DataTracking.ABTestStats(),
                new DataTracking.BalanceStats(city),
                new DataTracking.FlagStats(),
                new DataTracking.EventStats(),
                new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics()),
                new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
                new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
				new DataTracking.BonusStats(gameScreen.LevelPlaySummary));
			}
			else if (loseWithoutLosingLife)
			{
				// A quit that costs no life still reactivates the Building Rush the same way as a
				// loss, but records no stats.
				if (BuildingRush.IsActive(The.Progress, city) && BuildingRush.IsLastLevel(The.Progress, city, level))
				{
					BuildingRush.Activate(The.Progress, city, cityData.Levels.Count, true, false);
				}
			}
			BuildingRush.OnLevelFinished();
			The.ApplicationData.Save();

			// Set only when still unset, so a value already chosen elsewhere is kept.
			if (!Map.CheckInboxLimit.HasValue)
			{
				Map.CheckInboxLimit = true;
			}

			// A replay is honoured only while the level is still unlocked; otherwise control falls
			// through to returning to the map.
			if (replay && cityData.IsLevelUnlocked(level, subLevel))
			{
				Replay();
			}
			else
			{
				if (won)
				{
					// Travel jar coins are added only when the jar tutorial was shown inside the
					// current unlock range and the jar has not already been collected in this
					// activation. The reward is read as the change in balance, so any cap applied
					// by AddTravelJarCoins is reflected.
					bool tutorialOutOfRange = !The.Progress.GetTravelJarCurrentUnlockRange().IsEffective(The.Progress.PiggyBankTutorialShownTime);
					bool jarAlreadyCollected = The.Progress.PiggyBankActivatedTime < The.Progress.PiggyBankLastCollect && The.Config.TravelJarUnlockRange.IsEffective(The.Progress.PiggyBankActivatedTime);
					if (city.IsEligibleForTravelJar() && The.Config.IsTravelJarAvailable(null, true) && !tutorialOutOfRange && !jarAlreadyCollected)
					{
						var balanceBefore = The.Progress.PiggyBankBalance;
						// Here rating is the tier passed to the constructor, not the local from
						// the lose branch.
						The.Progress.AddTravelJarCoins(The.Config.GetTravelJarReward(rating + 1), true, level + 1, gotRating);
						rewards.TravelJarCoins = The.Progress.PiggyBankBalance - balanceBefore;
						The.ApplicationData.Save();
					}
					rewards.presentedBooster = boosterToPresent;
					if (powerUpToPresent != null)
					{
						rewards.powerUp = powerUpToPresent;
						rewards.powerUpAmount = The.Config.PowerUpBonusLevelGaining;
					}
				}
				if (marathon)
				{
					Sam.PopForcedSkin();
				}
				// The crossfade is wrapped in an action and started from a world task, so the map
				// is built after this callback returns.
				Action crossfade = () =>
				{
					new ScreenCrossfadeScene(CityToReturn.CrossfadeFromGameScenePath(),
						CrossfadeToMapTask(won, topLevel, rewards),
						gameScreenBackground);
				};
				if (won && city == City.London && level == 5)
				{
					Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level7");
				}
				else if (won && city == City.London && level == 12)
				{
					Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level14");
				}
				The.World.Tasks.Add(RunCrossfade(rewards.TravelJarCoins, crossfade));
			}
		}

		/// <summary>
		/// Closes the game screen, builds the map and passes it the level result. progressAdvance
		/// is -2 for no advance, -1 when a main current level was won, and the level index when a
		/// current branch level was won.
		/// </summary>
		IEnumerator<object> CrossfadeToMapTask(bool won, bool topLevel, Rewards rewards)
		{
			CloseGameScreenSafe();
			if (city.IsReef())
			{
				BigBarrierReef.ReportLevelCompleted(level, loseCount, won, levels, city);
			}

			int progressAdvance = -2;
			if (won && topLevel)
			{
				progressAdvance = subLevel < 0 ? -1 : level;
			}
			var mapTask = new TaskResult<Map>();
			if (won)
			{
				// The win is handled before the map is created so the new map is built from the
				// updated state.
				Map.ImmediateHandleWin(city, level, subLevel);
			}
			yield return Map.CreateAsync(mapTask, CityToReturn, progressAdvance, -1, -1);
			var map = mapTask.Value;
			if (CityToReturn == city)
			{
				map.LevelCompleted(level, subLevel, won, loseCount, rewards);
			}
			else if (city == City.OutbackChallenge)
			{
				map.OutbackChallengeLevelCompleted(outbackChallengeKeys);
			}	
			if (rewards.TravelJarCoins > 0)
			{
				map.PrepareTravelJarAnimation(rewards.TravelJarCoins);
			}
			// The free lottery ticket is offered once, after winning the configured London level,
			// and only while no social access token exists; the callback marks it as given and
			// saves.
			if ((won) && (city == City.London) && (level == The.Config.FreeLotteryTicketLevel-1) && (!The.Progress.GotFreeLotteryTicket) && (The.SocialDatabase.AccessToken == null))
			{
				map.ShowLotterySafe(false, prizes => new PrizeData(1, "Coins", PrizeCategory.Coins, SocialRequestType.Send30Coins, () => The.Progress.Gold += The.Config.LotteryInitialCoinPackReward, The.Config.LotteryInitialCoinPackReward), false, () =>
				{
					The.Progress.GotFreeLotteryTicket = true;
					The.ApplicationData.Save();
				});
			}

			Toolbox.LogCustomPlacement("map_open");
			// Logged when a main level win leaves the city's completed level count equal to the
			// total number of levels.
			if (progressAdvance == -1 && cityData.Levels.Count == levels.Count)
			{
				Toolbox.LogCustomPlacement("Last_level_completed");
			}
		}

		/// <summary>
		/// Invokes the crossfade action on the task's first step and then ends; the reward argument
		/// is not read.
		/// </summary>
		IEnumerator<object> RunCrossfade(int pbReward, Action runCrossfade)
		{
			runCrossfade.Invoke();
			yield break;
		}

		/// <summary>
		/// Lives refill stats are recorded only while the level is unlocked.
		/// </summary>
		void AddLivesRefillStats(bool won, bool lose)
		{
			if (cityData.IsLevelUnlocked(level, subLevel))
			{
				The.Progress.AddLivesRefillStats(city, level, subLevel, won, lose);
			}
		}

		/// <summary>
		/// Clearing the reference after closing makes a second call do nothing.
		/// </summary>
		void CloseGameScreenSafe()
		{
			if (gameScreen != null)
			{
				gameScreen.Close();
				gameScreen = null;
			}
		}

		/// <summary>
		/// Reopens the start dialog for the same level. Playing closes the old game screen and
		/// starts a new one through PlayHelper(true). Cancelling crossfades to the map.
		/// </summary>
		void Replay()
		{
			var onPlay = new Action(() =>
			{
				gameScreen.Close();
				PlayHelper(true);
			});
			var onChanged = new Action(() => { });
			var onCancel = new Action(() =>
			{
				new ScreenCrossfadeScene(CityToReturn.CrossfadeFromGameScenePath(),
					CrossfadeToMapOnCancelReplayTask(), null);
			});
			ShowStartLevelDialog(onPlay, onChanged, onCancel, null, true);
		}

		/// <summary>
		/// Returns to the map without any progress advance. The map gets a failed-level result only
		/// when this tracker recorded at least one loss, with empty rewards.
		/// </summary>
		IEnumerator<object> CrossfadeToMapOnCancelReplayTask()
		{
			gameScreen.Close();
			if (city.IsReef())
			{
				BigBarrierReef.ReportLevelCompleted(level, loseCount, false, levels, city);
			}
			if (marathon)
			{
				Sam.PopForcedSkin();
			}
			var mapTask = new TaskResult<Map>();
			yield return Map.CreateAsync(mapTask, CityToReturn, -2, -1, -1);
			var map = mapTask.Value;
			if (CityToReturn == city && loseCount > 0)
			{
				map.LevelCompleted(level, subLevel, false, loseCount, new Rewards());
			}
			Toolbox.LogCustomPlacement("map_open");
			map.DoCheckInboxLimit();
		}

		/// <summary>
		/// Marks the first uncollected symbol placed on this level, if any; at most one symbol is
		/// collected per win. When that completes the event, the reward list is rebuilt and applied
		/// once here.
		/// </summary>
		void HandleDailyEvent(Rewards rewards)
		{
			if (cityData.DailyEvent != null && !cityData.DailyEvent.IsCompleted())
			{
				var symbols = cityData.DailyEvent.Symbols;
				for (var i = 0; i < symbols.Count; ++i)
				{
					if (symbols[i].LevelIndex == level && !symbols[i].Collected)
					{
						symbols[i].Collected = true;
						rewards.dailyEvent = cityData.DailyEvent;
						rewards.dailyEvent.LastCollectedSymbolIndex = i;
						break;
					}
				}
				if (rewards.dailyEvent != null && rewards.dailyEvent.IsCompleted())
				{
					rewards.dailyEvent.Rewards = new List<ChestBonus>();
					if (rewards.dailyEvent.IsGoldFever)
					{
						rewards.dailyEvent.Rewards.Add(new ChestBonus
							{
								Type = ChestBonusType.Coins,
								Amount = rewards.dailyEvent.GoldFeverReward
							});
						Kontagent.FireEvent(rewards.dailyEvent.Symbols.Count.ToString(), rewards.dailyEvent.GoldFeverReward, 0, "economy", "premium_currency_collect", "daily_event");
					}
					else
					{
						// Gold fever events pay coins; other events pay a random unlocked power-up
						// other than the four removed here, with the configured amount.
						var unlocked = PowerUps.GetUnlocked(city);
						unlocked.Remove(PowerUpType.Stripes);
						unlocked.Remove(PowerUpType.FrozenTime);
						unlocked.Remove(PowerUpType.SonicWave);
						unlocked.Remove(PowerUpType.ColorBomb);
						if (unlocked.Count > 0)
						{
							var reward = unlocked[Mathf.RandomInt(unlocked.Count)];
							rewards.dailyEvent.Rewards.Add(new ChestBonus
								{
									Type = PowerUps.ConvertToChestBonus(reward),
									Amount = The.Config.DailyEventPowerUpReward
								});
						}
						else
						{
							// With no eligible power-up the completed event gets an empty reward
							// list.
							Logger.Write("Couldn't find any reward for daily event completion");
						}
					}
					Toolbox.Apply(rewards.dailyEvent.Rewards);
				}
			}
		}

		/// <summary>
		/// Runs whenever goldBunch is 1, so it can also run when a level at rating 0 is replayed.
		/// </summary>
		void HandleFirstTimeCompletion()
		{
			// Handle all first time completion here.
			if (city == City.London)
			{
				switch (level)
				{
					case 10:
					{
						The.Progress.ShuffleIntroduced = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Checks the ten main levels in this level's range, for example level 23 checks indexes 20
		/// through 29 with tier locks ignored. Any level below tier 3 clears allCoinsCollected, and
		/// any level whose tier does not exceed its key tier clears allKeyTiersReached. Uncompleted
		/// levels count as tier 0.
		/// </summary>
		void GetRangeStatistics(out bool allCoinsCollected, out bool allKeyTiersReached)
		{
			var levelRangeId = level / 10;
			allCoinsCollected = true;
			allKeyTiersReached = true;
			for (var l = 0; l < 10; ++l)
			{
				var tier = GetTier(levelRangeId * 10 + l, -1, true);
				if (tier < 3)
				{
					allCoinsCollected = false;
				}
				if (tier <= levels.GetKeyTier(levelRangeId * 10 + l))
				{
					allKeyTiersReached = false;
				}
			}
		}

		/// <summary>
		/// The range text is one-based; level 23 gives "21 - 30", and the event name gets "1"
		/// appended to the message.
		/// </summary>
		void SendKontagentRangeMessage(string message)
		{
			var levelRangeId = level / 10;
			var dataText = string.Format("{0} - {1}", levelRangeId * 10 + 1, levelRangeId * 10 + 10);
			Kontagent.FireEvent(levelRangeId.ToString(), 1, 1, "story", city.KontagentName(), message + "1", new { data = dataText });
		}

		struct FriendRec
		{
			public ITexture image;
			public int score;
			public GameProgress progress;
		}

		/// <summary>
		/// Adds the player and each social user whose top score on this level beats the level's
		/// score goal to the scoremeter. The list is sorted by ascending score first. Everest and
		/// reef cities show no friends.
		/// </summary>
		void AddFriendScoresToGameScreen()
		{
			if (city.IsEverest() || city.IsReef())
			{
				return;
			}
			var friends = new List<FriendRec>();
			if (cityData.IsLevelCompleted(level, subLevel))
			{
				var storedScore = cityData.GetLevel(level, subLevel).topScore;
				if (storedScore > GetInfo().scoreGoal)
				{
					friends.Add(new FriendRec
					{
						image = The.SocialDatabase.Me.AvatarTexture,
						score = storedScore,
						progress = The.Progress
					});
				}
			}
			foreach (var user in The.SocialDatabase.Users)
			{
				if (user.GameProgress != null && user.GameProgress.GetCityData(city).IsLevelCompleted(level, subLevel))
				{
					var storedScore = user.GameProgress.GetCityData(city).GetLevel(level, subLevel).topScore;
					if (storedScore > GetInfo().scoreGoal)
					{
						friends.Add(new FriendRec
						{
							image = user.AvatarTexture,
							score = storedScore,
							progress = user.GameProgress
						});
					}
				}
			}
			// Subtracting scores sorts ascending.
			friends.Sort((x, y) => x.score - y.score);
			for (var i = 0; i < friends.Count; i++)
			{
				gameScreen.GetScoremeter().AddFriend(friends[i].score, friends[i].image, friends[i].progress);
			}
		}
	}
}
