/*
 * Runs a bonus level tied to a power-up and records its result in saved progress. The level comes
 * either from a city's level list or from the shop, where it is fixed to one power-up. A
 * constructor picks the level index and title; CanRunBonusLevel gates entry, ShowStartLevelDialog
 * opens the pre-level dialog, and Play builds the game screen, whose completion callback lands in
 * LevelComplete or LevelCompleteShop. Unlock, completion, rating and attempt checks read the
 * Sydney progress record through cityData, while new level rows, goals and resources are written
 * to the current city's record. After a result the tracker either replays through the dialog or
 * runs CrossfadeBackTask to rebuild the map or open a store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.StartLevelDialog;

namespace Match.Source.Game
{
    /// <summary>
    /// One instance covers one launch and any replays of it, so loseCount and the reward state
    /// carry across replays that go through PlayHelper(true).
    /// </summary>
    internal class BonusLevelTracker
    {
        private City currentCity;
        /// <summary>
        /// Looked up in The.Progress on every access rather than cached.
        /// </summary>
        private CityData currentCityData { get { return The.Progress.GetCityData(currentCity); } }
        /// <summary>
        /// Level definitions of the constructor's city, loaded eagerly; GetInfo indexes tier[n]
        /// with bonusLevelIdx, and FindLevelIndexFor searches tier[0].
        /// </summary>
        private LevelsGroup levels;
        /// <summary>
        /// Index of the level actually played; outside Sydney the map constructor may redirect it,
        /// so it can differ from levelInCurrentCity.
        /// </summary>
        private int bonusLevelIdx;
        /// <summary>
        /// Level index the caller asked for; used for goals, top-level checks, map payloads and
        /// reward records.
        /// </summary>
        private int levelInCurrentCity;
        /// <summary>
        /// -1 selects the main level; 0 and up selects an entry in that level's BranchLevels.
        /// </summary>
        private int subLevel;
        private GameScreen gameScreen;
        /// <summary>
        /// 1-based display title, e.g. index 4 with sub-level 1 gives "5-2".
        /// </summary>
        private string lvlTitle;
        /// <summary>
        /// Feeds the game screen's RewardVideoWatched flag and the percent gold bonus in
        /// LevelComplete; PlayHelper(true) resets it for replays.
        /// </summary>
        private bool rewardedVideoBonus;
        /// <summary>
        /// Losses counted over this tracker's lifetime, replays included; passed to the reef report
        /// and the map payload.
        /// </summary>
        private int loseCount;
        private bool isShopLevel;
        /// <summary>
        /// Set only by the shop constructor; when present, GetTier(level, subLevel, ignoreTierLock)
        /// returns 0 and this power-up is handed to the game screen.
        /// </summary>
        private readonly PowerUpType? forcedPowerUpFromShop;
        /// <summary>
        /// Where a shop level was launched from; CrossfadeBackTask tests its GlobalMap bit to
        /// choose which store to reopen.
        /// </summary>
        private readonly InvokedFrom? invokedFrom;

        /// <summary>
        /// Bit values so a source can combine several; only the GlobalMap bit is tested in this
        /// class.
        /// </summary>
        [Flags]
        public enum InvokedFrom
        {
            GlobalMap = 1 << 0,
            Shop = 1 << 1,
            DedicatedDialog = 1 << 2
        }
        
        /// <summary>
        /// Shop constructor: chains the private constructor with its defaults, so the city is
        /// Sydney, subLevel is -1, bonusLevelIdx stays 0 and the title comes out as "1".
        /// </summary>
        public BonusLevelTracker(PowerUpType powerUp, InvokedFrom source) : this()
        {
            forcedPowerUpFromShop = powerUp;
            invokedFrom = source;
            
            isShopLevel = true;
            lvlTitle = subLevel < 0 ?
                $"{bonusLevelIdx + 1}" :
                $"{bonusLevelIdx + 1}-{subLevel + 1}";
        }

        /// <summary>
        /// Map constructor for a level and optional branch. Outside Sydney it moves bonusLevelIdx
        /// to the first tier-0 level of this city whose power-up is unlocked here, has not had its
        /// bonus tutorial run, and has an unlocked Sydney bonus level. levelInCurrentCity keeps the
        /// requested index.
        /// </summary>
        public BonusLevelTracker(City city, int level, int subLevel = -1) : this(city, subLevel)
        {
            bonusLevelIdx = level;
            levelInCurrentCity = level;
            // Title is built from the requested level, before any redirect below changes
            // bonusLevelIdx.
            lvlTitle = subLevel < 0 ? (bonusLevelIdx + 1).ToString() : (bonusLevelIdx + 1) + "-" + (subLevel + 1);
            
            if (city != City.Sydney)
            {
                var bonusLevelsExistsFor = GetPowerUpsProvidedWithUnlockedBonusLevels();
                // The order returned by PowerUps.GetUnlocked decides which power-up wins when
                // several qualify.
                var powerUps = PowerUps.GetUnlocked(currentCity)
                    .Where(p => !BonusLevelTutorialRun(p) && bonusLevelsExistsFor.Contains(p))
                    .ToArray();
                if (powerUps.Length > 0)
                {
                    // FindIndex returns -1 when no tier-0 level of this city uses the power-up.
                    bonusLevelIdx = FindLevelIndexFor(powerUps[0]);
                }
            }
        }

        /// <summary>
        /// Shared setup that both public constructors run first, so levels is loaded before their
        /// bodies execute.
        /// </summary>
        private BonusLevelTracker(City city = City.Sydney, int subLevel = -1)
        {
            this.subLevel = subLevel;
            levels = new LevelsGroup(city, loadImmediately: true);
            currentCity = city;
        }

        /// <summary>
        /// Checks run in order. A shop power-up with a defined level passes at once, and Everest is
        /// refused next. The remaining rules all need GetTier() to be 0, meaning the level is
        /// unrated, uncompleted or tier-locked. Outside Sydney, any unlocked power-up with no
        /// tutorial run and an unlocked Sydney level is enough; in Sydney, the level's own power-up
        /// must be in that set.
        /// </summary>
        public bool CanRunBonusLevel()
        {
            if (isShopLevel
                && forcedPowerUpFromShop != null
                && PowerUpLevels.GetLevelFor(forcedPowerUpFromShop.Value) != null)
            {
                return true;
            }
            
            if (currentCity.IsEverest())
            {
                return false;
            }
            var bonusLevelsExistsFor = GetPowerUpsProvidedWithUnlockedBonusLevels();
            // Reached with a forced power-up only when the shop level lookup above found nothing;
            // the answer then rests on a matching unlocked Sydney level.
            if (forcedPowerUpFromShop != null)
            {
                return bonusLevelsExistsFor.Contains(forcedPowerUpFromShop.Value);
            }
            
            bool hasBonusAvaliable = PowerUps.GetUnlocked(currentCity).Any(p => 
                !BonusLevelTutorialRun(p) 
                && bonusLevelsExistsFor.Contains(p));
            
            // Evaluated for every city, though only the Sydney half of the return expression uses
            // it.
            var powerUpOpt = GetInfo().GetPowerUp();
            
            // && binds tighter than ||, so this reads as (non-Sydney case) || (Sydney case).
            return currentCity != City.Sydney && hasBonusAvaliable && GetTier() == 0 ||
                   (currentCity == City.Sydney && 
                    powerUpOpt != null && 
                    bonusLevelsExistsFor.Contains(powerUpOpt.Value) && 
                    GetTier() == 0);
        }
        
        /// <summary>
        /// The reopen wrapper calls the caller's onReopen and then rebuilds the dialog with the
        /// same four callbacks, so each reopen yields a fresh dialog.
        /// </summary>
        public Dialog ShowStartLevelDialog(Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen)
        {
            Action onReopenHandler = () =>
            {
                onReopen.SafeInvoke();
                ShowStartLevelDialog(onPlay, onGoldChanged, onCancel, onReopen);
            };
            return ShowStartLevelDialogHelper(onPlay, onGoldChanged, onCancel, onReopenHandler);
        }
        
        /// <summary>
        /// Searches tier 0 of this tracker's own levels, not Sydney's; the result is -1 when none
        /// matches.
        /// </summary>
        private int FindLevelIndexFor(PowerUpType powerUp)
        {
            return levels.tier[0].FindIndex((li) => li.GetPowerUp() == powerUp);
        }

        /// <summary>
        /// Picks the free power-up for the game screen with the same rules as the constructor and
        /// CanRunBonusLevel. First throws when nothing qualifies, and .Value throws for a level
        /// without a power-up, so callers are expected to have passed CanRunBonusLevel.
        /// </summary>
        private PowerUpType GetBonusForLevelRunning()
        {
            if (forcedPowerUpFromShop != null)
            {
                return forcedPowerUpFromShop.Value;
            }
            
            var bonusLevelsExistsFor = GetPowerUpsProvidedWithUnlockedBonusLevels();

            return currentCity != City.Sydney
                ? PowerUps.GetUnlocked(currentCity)
                    .First(p =>
                        !BonusLevelTutorialRun(p) && bonusLevelsExistsFor.Contains(p))
                : GetInfo().GetPowerUp().Value;
        }
        
        /// <summary>
        /// Loads a fresh Sydney level group on every call. In level order, it collects the power-up
        /// of each tier-0 level that names one and is unlocked in Sydney progress. Levels whose
        /// GetPowerUp yields null are skipped.
        /// </summary>
        private PowerUpType[] GetPowerUpsProvidedWithUnlockedBonusLevels()
        {
            var levels = new LevelsGroup(City.Sydney);
            levels.Load();
            var result = new List<PowerUpType>();
            
            for (int i = 0; i < levels.tier[0].Count; i++)
            {
                var li = levels.tier[0][i];
                
                if (!string.IsNullOrEmpty(li.powerUp) &&
                    cityData.IsLevelUnlocked(i, subLevel: -1))
                {
                    var powerUpOpt = li.GetPowerUp();
                    if (powerUpOpt != null)
                    {
                        result.Add(powerUpOpt.Value);
                    }
                }
            }
            
            return result.ToArray();
        }

        /// <summary>
        /// Maps a power-up to its saved bonus-tutorial flag; types outside the switch report false,
        /// so they count as never run.
        /// </summary>
        public static bool BonusLevelTutorialRun(PowerUpType type)
        {
            var theProgress = The.Progress;
            return type switch
            {
                PowerUpType.Stripes => theProgress.PowerUpStripesBonusLevelRun,
                PowerUpType.FrozenTime => theProgress.PowerUpFrozenTimeBonusLevelRun,
                PowerUpType.SonicWave => theProgress.PowerUpSonicWaveBonusLevelRun,
                PowerUpType.ColorBomb => theProgress.PowerUpColorBombBonusLevelRun,
                PowerUpType.Shovel => theProgress.PowerUpShovelBonusLevelRun,
                PowerUpType.Shuffle => theProgress.PowerUpShuffleBonusLevelRun,
                PowerUpType.Earthquake => theProgress.PowerUpEarthquakeBonusLevelRun,
                PowerUpType.Wind => theProgress.PowerUpWindBonusLevelRun,
                PowerUpType.Waterfall => theProgress.PowerUpWaterfallBonusLevelRun,
                PowerUpType.ExtraTime => theProgress.PowerUpExtraTimeBonusLevelRun,
                PowerUpType.BombFreeze => theProgress.PowerUpBombFreezeBonusLevelRun,
                PowerUpType.Cloud => theProgress.PowerUpCloudBonusLevelRun,
                PowerUpType.Oasis => theProgress.PowerUpOasisBonusLevelRun,
                PowerUpType.Sunshine => theProgress.PowerUpSunShineBonusLevelRun,
                _ => false
            };
        }

        /// <summary>
        /// Writes the flag that BonusLevelTutorialRun reads. Types without a case are ignored
        /// without error, so both switches must list the same types.
        /// </summary>
        public static void SetBonusLevelTutorialRun(PowerUpType type, bool value)
        {
            var theProgress = The.Progress;
            switch (type)
            {
                case PowerUpType.Stripes:
                    theProgress.PowerUpStripesBonusLevelRun = value;
                    break;
                case PowerUpType.FrozenTime:
                    theProgress.PowerUpFrozenTimeBonusLevelRun = value;
                    break;
                case PowerUpType.SonicWave:
                    theProgress.PowerUpSonicWaveBonusLevelRun = value;
                    break;
                case PowerUpType.ColorBomb:
                    theProgress.PowerUpColorBombBonusLevelRun = value;
                    break;
                case PowerUpType.Shovel:
                    theProgress.PowerUpShovelBonusLevelRun = value;
                    break;
                case PowerUpType.Shuffle:
                    theProgress.PowerUpShuffleBonusLevelRun = value;
                    break;
                case PowerUpType.Earthquake:
                    theProgress.PowerUpEarthquakeBonusLevelRun = value;
                    break;
                case PowerUpType.Wind:
                    theProgress.PowerUpWindBonusLevelRun = value;
                    break;
                case PowerUpType.Waterfall:
                    theProgress.PowerUpWaterfallBonusLevelRun = value;
                    break;
                case PowerUpType.ExtraTime:
                    theProgress.PowerUpExtraTimeBonusLevelRun = value;
                    break;
                case PowerUpType.BombFreeze:
                    theProgress.PowerUpBombFreezeBonusLevelRun = value;
                    break;
                case PowerUpType.Cloud:
                    theProgress.PowerUpCloudBonusLevelRun = value;
                    break;
                case PowerUpType.Oasis:
                    theProgress.PowerUpOasisBonusLevelRun = value;
                    break;
                case PowerUpType.Sunshine:
                    theProgress.PowerUpSunShineBonusLevelRun = value;
                    break;
            }
        }

        /// <summary>
        /// Clears every booster selection before the dialog opens, so picks from an earlier level
        /// do not carry over.
        /// </summary>
        private Dialog ShowStartLevelDialogHelper(Action onPlay, Action onGoldChanged, Action onCancel, Action onReopen)
        {
            foreach (BoosterType boosterType in Toolbox.GetEnumValues<BoosterType>())
            {
                Boosters.SetSelected(boosterType, false);
            }
            return new StartLevelDialog(currentCity, GetInfo(), onPlay, onGoldChanged, onCancel);
        }

        /// <summary>
        /// First run of the level; replays enter PlayHelper(true) through Replay.
        /// </summary>
        public void Play()
        {
            PlayHelper(false);
        }
                
        /// <summary>
        /// Always the Sydney progress record, whatever currentCity is.
        /// </summary>
        private CityData cityData
        {
            get { return The.Progress.GetCityData(City.Sydney); }
        }
        
        /// <summary>
        /// Locks the tier for Sydney levels 0-9 until the first key building is open, and for every
        /// Las Vegas level. Example: Sydney level 3 with no key buildings open is locked; level 12
        /// is not.
        /// </summary>
        private bool TierLocked(int level)
        {
            bool keyBuildingOpen = cityData.KeyBuildings.Count > 0 && cityData.KeyBuildings[0];
            return currentCity == City.Sydney && !keyBuildingOpen && level < 10 || currentCity == City.LasVegas;
        }
        
        /// <summary>
        /// Returns the stored rating of the level or branch. It returns 0 when a shop power-up is
        /// forced, when the level is not completed in Sydney progress, or when the tier is locked
        /// and ignoreTierLock is false.
        /// </summary>
        private int GetTier(int level, int subLevel, bool ignoreTierLock)
        {
            if (forcedPowerUpFromShop != null ||
                !cityData.IsLevelCompleted(level, subLevel) || 
                (!ignoreTierLock && TierLocked(level)))
                return 0;

            var levelStats = cityData.Levels[level];
            return subLevel >= 0 ? levelStats.BranchLevels[subLevel].rating : levelStats.rating;
        }

        /// <summary>
        /// Tier of the current level: 0 in Las Vegas and Everest, otherwise always read for the
        /// main level (sub-level -1) of bonusLevelIdx.
        /// </summary>
        private int GetTier()
        {
            return currentCity == City.LasVegas || currentCity.IsEverest() ? 0 : GetTier(bonusLevelIdx, -1, false);
        }

        /// <summary>
        /// Ratings reach 3 but only tier[0] to tier[2] are indexed, so rating 3 reuses tier[2].
        /// </summary>
        private LevelInfo GetInfo()
        {
            if (!isShopLevel)
            {
                return levels.tier[Math.Min(GetTier(), 2)][bonusLevelIdx];
            }

            // The null-forgiving operators rely on the shop constructor having set the power-up
            // and on a level existing for it, which CanRunBonusLevel checks.
            return PowerUpLevels.GetLevelFor(forcedPowerUpFromShop!.Value)!;
        }
        
        /// <summary>
        /// Builds and starts the game screen. It throws when bonusLevelIdx is locked in Sydney
        /// progress, so a constructor redirect must land on an unlocked level.
        /// </summary>
        private void PlayHelper(bool replay)
        {
            if (replay)
                rewardedVideoBonus = false;
            if (!cityData.IsLevelUnlocked(bonusLevelIdx, -1))
                throw new System.Exception("Can't play locked level");
            // The current top level keeps its attempts in the city-wide TopLevelAttempts;
            // completed levels keep them on their own stats.
            var attempsCount = cityData.IsLevelCurrent(bonusLevelIdx, -1) ? cityData.TopLevelAttempts : cityData.Levels[bonusLevelIdx].attempts;
            // The identity is filed under City.PowerUps rather than currentCity, with
            // bonusLevelIdx as its index.
            var levelIdentity = new LevelIdentity() { City = City.PowerUps, Index = bonusLevelIdx, SubIndex = subLevel };

            // Lives are used only when they are not infinite, the city is not Las Vegas and the
            // level is not a shop level; the first-run argument is !replay.
            gameScreen = new GameScreenImplementation(currentCity, GetInfo().GetAllBoards(), -1, GetTier(), attempsCount, cityData.IsLevelCurrent(levelInCurrentCity, subLevel), lvlTitle, !replay, !The.Progress.InfiniteLives() && currentCity != City.LasVegas && !isShopLevel, levelIdentity) { RewardVideoWatched = rewardedVideoBonus, freePowerUp = GetBonusForLevelRunning(), BonusLevel = !isShopLevel };
            // Shop levels get a completion handler that skips progress, rewards and analytics.
            if (isShopLevel)
            {
                gameScreen.LevelComplete = LevelCompleteShop;
            }
            else
            {
                gameScreen.LevelComplete = LevelComplete;
            }

            // Shop levels send no lives refill stats and no start events.
            if (!isShopLevel)
            {
                gameScreen.AddLivesRefillStats = AddLivesRefillStats;

                if (currentCity.IsEverest())
                {
                    // Everest start events add the promo window and the active level pack to the
                    // standard fields.
                    var custom3 = new
                    {
                        random_mode = "0",
                        card_level = cityData.Levels.Count,
                        is_premium = cityData.IsPassportCity() ? "1" : "0",
                        difficulty = GetInfo().difficulty,
                        config_version = CfgManager.GetCurrentVersion(),
                        start_date = The.Config.EverestPromoUnlock.Begin.ToString("yyyy-MM-dd"),
                        end_date = The.Config.EverestPromoUnlock.End.ToString("yyyy-MM-dd"),
                        active_pack = Toolbox.GetActiveEverestLevelPack(currentCity)
                    };
                    // Tiers are reported 1-based, hence GetTier() + 1.
                    Kontagent.FireEvent(lvlTitle, 1, GetTier() + 1, "story", currentCity.KontagentName(), "level_begin", custom3);
                }
                else
                {
                    var custom = new
                    {
                        random_mode = "0",
                        card_level = cityData.Levels.Count,
                        is_premium = cityData.IsPassportCity() ? "1" : "0",
                        difficulty = GetInfo().difficulty,
                        config_version = CfgManager.GetCurrentVersion()
                    };
                    Kontagent.FireEvent(lvlTitle, 1, GetTier() + 1, "story", currentCity.KontagentName(), "level_begin", custom);
                }
                // Start event for the tracking pipeline; the reason is "objective" for required
                // levels and "grinding" for optional ones.
                DataTracking.FireEvent("saga", "level", "", "start", 1,
                    new DataTracking.StatGroup[]
                    {
                        new DataTracking.StandardStats(),
                        new DataTracking.LocationStats(currentCity, lvlTitle, GetTier() + 1,GetInfo().difficulty, "main", !GetInfo().isOptional ? "objective" : "grinding", attempsCount),
                        new DataTracking.UserStats(),
                        new DataTracking.ABTestStats(),
                        new DataTracking.BalanceStats(currentCity),
                        new DataTracking.FlagStats(),
                        new DataTracking.EventStats()
                    });
            }
        }

        /// <summary>
        /// Sends a game analytics event with 1-based level numbers; the sub-level number is added
        /// only for branches.
        /// </summary>
        private void GameKontagentEvent(string name, int value, string details1, string details2, string details3)
        {
            object custom = null;
            if (subLevel >= 0)
            {
                custom = new
                {
                    level_number = (bonusLevelIdx + 1),
                    sub_level_number = (subLevel + 1)
                };
            }
            else	
            {
                custom = new
                {
                    level_number = (bonusLevelIdx + 1)
                };
            }
            Kontagent.FireEvent(name, value, GetTier() + 1, details1, details2, details3, custom);
        }

        /// <summary>
        /// Analytics event titled with lvlTitle. A non-empty optionalReward is attached as the
        /// purchase, and a null details2 falls back to the city's analytics name.
        /// </summary>
        private void WoFKontagentEvent(int value, string details1, string details2, string details3, string optionalReward)
        {
            object custom = null;
            if (!string.IsNullOrEmpty(optionalReward))
            {
                custom = new
                {
                    purchase = optionalReward
                };
            }
            Kontagent.FireEvent(lvlTitle, value, GetTier() + 1, details1, details2 == null ? currentCity.KontagentName() : details2, details3, custom);
        }

        /// <summary>
        /// New goals appear after every tenth main level: levelInCurrentCity 9, 19 or 29 gives
        /// true. Otherwise, a level listed in ExtraLevels (matched on the 1-based bonusLevelIdx)
        /// counts once its last branch is done; 3 branches means subLevel 2. With no branch entry
        /// the count is 0, so only subLevel -1 matches.
        /// </summary>
        private bool CheckNewGoals()
        {
            if ((levelInCurrentCity + 1) % 10 == 0 && subLevel == -1)
            {
                return true;
            }
            
            if (!CityExtensions.GetBranches(currentCity).TryGetValue(levelInCurrentCity, out var branchesExpected))
            {
                branchesExpected = 0;
            }
            
            return (CityTools.GetConfig(currentCity).ExtraLevels.FirstOrDefault(i => i.Level == (bonusLevelIdx + 1)) != null && subLevel == (branchesExpected - 1));
        }
        
        /// <summary>
        /// Shop result: closes the screen and crossfades back with topLevel false and no rewards,
        /// leaving progress untouched.
        /// </summary>
        private void LevelCompleteShop(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
        {
            void LevelCompleteHandlerHelper()
            {
                new ScreenCrossfadeScene(CityExtensions.CrossfadeFromGameScenePath(currentCity), CrossfadeBackTask(won, false, null), null);
            }
            CloseGameScreenSafe();
            LevelCompleteHandlerHelper();
        }
        
        /// <summary>
        /// Records a finished run. A win raises a rating or appends a progress row, pays gold and
        /// resources, and sends analytics; a loss counts attempts. The method then saves and either
        /// replays or returns to the map, possibly after a lottery ticket reward.
        /// </summary>
        private void LevelComplete(bool won, bool lose, bool replay, bool loseWithoutLosingLife)
        {
            RewardCalendar.ResetAutoPopUpCounter();
            The.ApplicationData.ActivityTimestamp = TimeServer.GetTime();
            // The percentage depends on whether the player has ever made a purchase.
            var rewardedVideoPercentBonus = The.Progress.NumTransactions > 0 ? The.Config.PayersRewardedVideoStartLevelRewardPercent : The.Config.NonPayersRewardedVideoStartLevelRewardPercent;
            // True when this is currentCity's furthest level, so a win appends a new row instead
            // of upgrading an existing one.
            bool topLevel = currentCityData.IsLevelCurrent(levelInCurrentCity, subLevel);
            var argsWrapper = new Rewards();
            argsWrapper.RewardedVideoPercentageBonus = rewardedVideoBonus && won ? rewardedVideoPercentBonus : 0;
            argsWrapper.level = levelInCurrentCity;
            argsWrapper.subLevel = subLevel;

            // A run on a level locked in Sydney progress counts as neither win, loss nor replay,
            // so only the save and the map return below take effect.
            if (!cityData.IsLevelUnlocked(levelInCurrentCity, subLevel))
            {
                won = false;
                lose = false;
                replay = false;
            }

            var lvlAttemptsStat = The.Progress.LevelAttemptsStatistics;
            if (lose)
            {
                loseCount++;
            }
            var info = GetInfo();
            if (won)
            {
                int gotGold = 0;
                int prevMaxRating = 0;
                // Snapshot taken before any rating changes, so the second call can detect a block
                // becoming complete.
                GetRangeStatistics(out bool hadAllCoins, out bool hadAllKeyTiers);
                
                if (!topLevel)
                {
                    // Replay of a completed level: its stored stats in Sydney progress are
                    // upgraded.
                    var levelStats = subLevel < 0 ? cityData.Levels[bonusLevelIdx] : cityData.Levels[bonusLevelIdx].BranchLevels[subLevel];
                    if (!currentCity.IsEverest() && !TierLocked(bonusLevelIdx))
                    {
                        // Gold per rating step: 0→1 pays 10, 1→2 pays 30 and 2→3 pays 60. A level
                        // already at 3 pays nothing, sets no bunch and stays at 3.
                        if (levelStats.rating == 0)
                        {
                            gotGold = 10;
                            argsWrapper.goldBunch = 1;
                        }
                        else if (levelStats.rating == 1)
                        {
                            gotGold = 30;
                            argsWrapper.goldBunch = 2;
                        }
                        else if (levelStats.rating == 2)
                        {
                            gotGold = 60;
                            argsWrapper.goldBunch = 3;
                        }

                        // prevMaxRating is the 1-based tier of this win; a level already at rating
                        // 3 reports 4.
                        prevMaxRating = levelStats.rating + 1;
                        levelStats.rating = Math.Min(levelStats.rating + 1, 3);
                        argsWrapper.attempts = levelStats.attempts + 1;
                    }
                    else
                    {
                        // Everest and tier-locked levels keep their rating, report tier 1 and pay
                        // no gold.
                        prevMaxRating = 1;
                        argsWrapper.attempts = levelStats.attempts + 1;
                    }

                    // Attempts reset after a win; the reported count already includes this run.
                    levelStats.attempts = 0;
                    levelStats.topScore = Math.Max(levelStats.topScore, gameScreen.GetScore());
                }
                else
                {
                    // First win of the top level: a new row with rating 1 goes into the city's
                    // Levels for a main level, or into the parent's BranchLevels for a branch.
                    var levelStats = new LevelStats();
                    levelStats.rating = 1;
                    levelStats.topScore = gameScreen.GetScore();
                    prevMaxRating = 1;

                    if (subLevel < 0)
                    {
                        argsWrapper.attempts = currentCityData.TopLevelAttempts + 1;
                        currentCityData.Levels.Add(levelStats);
                        currentCityData.TopLevelAttempts = 0;
                    }
                    else
                    {
                        // Branch rows hang off the main level at bonusLevelIdx, which must already
                        // exist in currentCity's Levels.
                        var existingLevel = currentCityData.Levels[bonusLevelIdx];
                        argsWrapper.attempts = existingLevel.BranchTopLevelAttempts + 1;
                        if (existingLevel.BranchLevels == null)
                        {
                            existingLevel.BranchLevels = new List<LevelStats>();
                        }
                        existingLevel.BranchLevels.Add(levelStats);
                        existingLevel.BranchTopLevelAttempts = 0;
                    }
                    if (!currentCity.IsEverest())
                    {
                        gotGold = 10;
                        argsWrapper.goldBunch = 1;
                    }
                    // The progress timestamp is written to Sydney data regardless of currentCity.
                    The.Progress.GetCityData(City.Sydney).LastProgressAdvanceTimestamp = TimeServer.GetTime();

                    // Once set, HasNewGoals is never cleared here.
                    currentCityData.HasNewGoals = currentCityData.HasNewGoals || CheckNewGoals();
                }

                // The bonus truncates to an int: 30 gold at 15% is 4.5, so 4 extra and 34 in
                // total.
                int rewardedVideoBonus = (int)(gotGold * (argsWrapper.RewardedVideoPercentageBonus / 100f));
                gotGold = gotGold + rewardedVideoBonus;
                // goldBunch 1 marks a first rating step, either a new top level or a level going
                // from 0 to 1.
                if (argsWrapper.goldBunch == 1)
                {
                    HandleFirstTimeCompletion();
                }
                // Everest wins skip resource rewards.
                if (!currentCity.IsEverest())
                {
                    // Random mode draws resources for the tier just reached, clamped to 0-2.
                    // Otherwise the in-game scores count, plus the level's fixed rewards only when
                    // gold was paid.
                    if (gameScreen.UseRandomResources)
                    {
                        Resources resources = Toolbox.ResourcesFromStatistics(currentCity, bonusLevelIdx, -1, Math.Min(prevMaxRating - 1, 2), info);
                        argsWrapper.gotArt = resources.Art;
                        argsWrapper.gotTech = resources.Tech;
                        argsWrapper.gotSci = resources.Science;
                    }
                    else
                    {
                        argsWrapper.gotArt = gameScreen.GetArtScore(false) + (gotGold > 0 ? info.artReward : 0);
                        argsWrapper.gotTech = gameScreen.GetTechScore(false) + (gotGold > 0 ? info.techReward : 0);
                        argsWrapper.gotSci = gameScreen.GetSciScore(false) + (gotGold > 0 ? info.scienceReward : 0);
                    }
                }
                // Resources go to currentCity's record, while gold is a single global balance.
                The.Progress.GetCityData(currentCity).ScienceResources += argsWrapper.gotSci;
                The.Progress.GetCityData(currentCity).TechResources += argsWrapper.gotTech;
                The.Progress.GetCityData(currentCity).ArtResources += argsWrapper.gotArt;
                The.Progress.Gold += gotGold;
                // Each resource and the gold emit their own economy event, and only when the
                // amount is positive.
                if (argsWrapper.gotArt > 0)
                {
                    Kontagent.FireEvent(lvlTitle, argsWrapper.gotArt, prevMaxRating, "economy", currentCity.KontagentName(), "resource_collection_art");
                }
                if (argsWrapper.gotTech > 0)
                {
                    Kontagent.FireEvent(lvlTitle, argsWrapper.gotTech, prevMaxRating, "economy", currentCity.KontagentName(), "resource_collection_tech");
                }
                if (argsWrapper.gotSci > 0)
                {
                    Kontagent.FireEvent(lvlTitle, argsWrapper.gotSci, prevMaxRating, "economy", currentCity.KontagentName(), "resource_collection_science");
                }

                if (gotGold > 0)
                {
                    Kontagent.FireEvent(lvlTitle, gotGold, prevMaxRating, "economy", "premium_currency_collect", "level_complete");
                }
                
                // Range events fire only on the change from incomplete to complete, so replays
                // within a finished block send nothing.
                GetRangeStatistics(out bool gotAllCoins, out bool gotAllKeyTiers);
                if (!hadAllCoins && gotAllCoins)
                {
                    SendKontagentRangeMessage("all_coins_collected");
                }
                if (!hadAllKeyTiers && gotAllKeyTiers)
                {
                    // The first block (indices 0-9) uses one message; every later block uses the
                    // other.
                    SendKontagentRangeMessage(bonusLevelIdx / 10 == 0 ? "all_lenses_collected" : "all_workers_collected");
                }
                
                lvlAttemptsStat.OnLevelPlayed(true, bonusLevelIdx, GetTier(), currentCity);
                // The completion event reports prevMaxRating as the tier, along with the attempts
                // counted above.
                DataTracking.FireEvent("saga", "level", "complete", "end", 1,
                    new DataTracking.StatGroup[]
                    {
                        new DataTracking.StandardStats(),
                        new DataTracking.LocationStats(currentCity, lvlTitle, prevMaxRating, info.difficulty, "bonus", !info.isOptional ? "objective" : "grinding", argsWrapper.attempts),
                        new DataTracking.UserStats(),
                        new DataTracking.ABTestStats(),
                        new DataTracking.BalanceStats(currentCity),
                        new DataTracking.FlagStats(),
                        new DataTracking.EventStats(),
                        new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics()),
                        new DataTracking.CollectStats(new DataTracking.CollectData { Coins = gotGold, Art = argsWrapper.gotArt, Tech = argsWrapper.gotTech, Science = argsWrapper.gotSci }),
                        new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), gotGold),
                        new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
                        new DataTracking.BonusStats(gameScreen.LevelPlaySummary),
                        
                    });
                DataTracking.FireEventCollectGold(gotGold, "level_complete", currentCity);
                DataTracking.FireEventCollectSoft(argsWrapper.gotArt, argsWrapper.gotTech, argsWrapper.gotSci, 0, "level_complete", currentCity);
            }
            else if (lose)
            {
                // A loss on the top level adds to TopLevelAttempts, or to the parent's
                // BranchTopLevelAttempts for a branch. Both counters live in Sydney progress, and
                // PlayHelper reports them on the next start.
                lvlAttemptsStat.OnLevelPlayed(false, bonusLevelIdx, GetTier(), currentCity);
                if (topLevel)
                {
                    if (subLevel < 0)
                        cityData.TopLevelAttempts++;
                    else
                    {
                        cityData.Levels[bonusLevelIdx].BranchTopLevelAttempts++;
                    }
                }
                // Everest progress rows are all removed on any loss.
                if (currentCity.IsEverest())
                {
                    currentCityData.Levels.Clear();
                }
                // The fail event sends a fixed attempt of 0 and tier 1.
                DataTracking.FireEvent("saga", "level", "fail", "end", 1,
                                       new DataTracking.StatGroup[] {
                                           new DataTracking.StandardStats(),
                                           new DataTracking.LocationStats(city: currentCity, lvl_title: lvlTitle, attempt: 0, difficulty: info.difficulty, mp_myStageType: "bonus", reason: !info.isOptional ? "objective" : "grinding", tier: 1),
                                           new DataTracking.UserStats(),
                                           new DataTracking.ABTestStats(),
                                           new DataTracking.BalanceStats(currentCity),
                                           new DataTracking.FlagStats(),
                                           new DataTracking.EventStats(),
                                           new DataTracking.SpendStats(gameScreen.GetUsedPowerUpStatistics()),
                                           new DataTracking.NetCoinsStats(gameScreen.GetUsedPowerUpStatistics(), 0),
                                           new DataTracking.ClosenessStat(gameScreen.GetLevelGoalDetails()),
                                           new DataTracking.BonusStats(gameScreen.LevelPlaySummary),
                                           
                                       });
            }

            // Saved before any follow-up dialog or scene change.
            The.ApplicationData.Save();
            // Set only when it has no value yet, so an existing false is kept.
            if (!Map.CheckInboxLimit.HasValue)
                Map.CheckInboxLimit = true;
            // A replay needs the level to still be unlocked; otherwise control falls through to
            // the map return.
            if (replay && cityData.IsLevelUnlocked(bonusLevelIdx, -1))
            {
                Replay();
            }
            else
            {
                
                // Shared exit back to the map or store, called directly or after a lottery ticket
                // closes.
                void CrossfadeToInvokeSource()
                {
                    new ScreenCrossfadeScene(
                        CityExtensions.CrossfadeFromGameScenePath(currentCity),
                        CrossfadeBackTask(won, topLevel, argsWrapper),
                        null);
                }
                
                // External tracking milestones for Sydney wins at indices 5 and 12.
                if (won && currentCity == City.Sydney && bonusLevelIdx == 5)
                {
                    Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level7");
                }
                else if (won && currentCity == City.Sydney && bonusLevelIdx == 12)
                {
                    Com.Dalrivel.Belvadex.Bfgreporting.BfgHasOffers.SharedInstance().LogMobileAppTrackingCustomEvent("reached-level14");
                }

                // Free ticket after a Sydney win at index 19 outside the shop, once only through
                // GotFreeLotteryTicket, and only when there is no social access token.
                if (forcedPowerUpFromShop == null 
                    && won && currentCity == City.Sydney && bonusLevelIdx == 19 
                    && !The.Progress.GotFreeLotteryTicket && The.SocialDatabase.AccessToken == null)
                {
                    // The game screen closes only once the ticket prompt continues, and the
                    // crossfade waits until the ticket dialog closes.
                    new LotteryTicketGet(LotteryTicketGet.Message.WonLocal, () =>
                    {
                        CloseGameScreenSafe();
                        new LotteryTicket(false, null, prizes => Map.FindPrize(prizes, "Shovel", 0), false, currentCity).Closed = () =>
                        {
                            The.Progress.GotFreeLotteryTicket = true;
                            The.ApplicationData.Save();
                            CrossfadeToInvokeSource();
                        };
                    });
                }
                else if (forcedPowerUpFromShop == null 
                         && won && currentCity == City.Sydney  && bonusLevelIdx == 29 
                         && argsWrapper.goldBunch == 1 && The.Application.NonSocialMode == false && The.SocialDatabase.AccessToken == null)
                {
                    // Second ticket after a Sydney win at index 29 that paid a first-step bunch,
                    // with social mode on and no access token. No flag is stored, so goldBunch 1
                    // is what limits it to that first step.
                    new LotteryTicketGet(LotteryTicketGet.Message.WonLocal, () =>
                    {
                        CloseGameScreenSafe();
                        new LotteryTicket(false, null, prizes => Map.FindPrize(prizes, "Coins", 100), true, currentCity).Closed = () =>
                        {
                            The.ApplicationData.Save();
                            CrossfadeToInvokeSource();
                        };
                    });
                }
                else
                {
                    CrossfadeToInvokeSource();
                }
            }
        }
        
        /// <summary>
        /// Coroutine driven by the crossfade scene. Shop runs return to a store: the global map's
        /// store when invokedFrom is unset or has the GlobalMap bit, otherwise the city map's store
        /// after the map is built. Other runs rebuild the city map and hand it the result.
        /// </summary>
        private IEnumerator<object> CrossfadeBackTask(bool won, bool topLevel, Rewards rewards)
        {
            if (forcedPowerUpFromShop != null)
            {
                CloseGameScreenSafe();
                if (invokedFrom is null ||
                    (invokedFrom.Value & InvokedFrom.GlobalMap) > 0)
                {
                    var gmModel = new GlobalMap();
                    gmModel.OpenStore();
                }
                else
                {
                    var mapTask = new TaskResult<Map>();
                    yield return Map.CreateAsync(mapTask, currentCity);
                    var map = mapTask.Value;
                    map.OpenStore(ShopPages.None);
                }
            }
            else
            {
                CloseGameScreenSafe();
                if (CityExtensions.IsReef(currentCity))
                {
                    BigBarrierReef.ReportLevelCompleted(levelInCurrentCity, loseCount, won, levels, currentCity);
                }
                // levelNum stays -2 unless a top-level win sets it: -1 for a main level,
                // levelInCurrentCity for a branch. A value of -1 also gates the last-level log
                // below.
                int levelNum = -2;
                if (won && topLevel)
                {
                    levelNum = (subLevel < 0 ? (-1) : levelInCurrentCity);
                }
                var mapTask = new TaskResult<Map>();
                yield return Map.CreateAsync(mapTask, currentCity, levelNum);
                var map = mapTask.Value;
                map.OnLevelCompleted(new LevelTrackerPayload { Level = levelInCurrentCity, SubLevel = subLevel, Won = won, LoseCount = loseCount, Rewards = rewards });
                Toolbox.LogCustomPlacement("map_open");
                // Logged when the win appended the final row, so Sydney progress now holds as many
                // rows as this tracker's levels.
                if (levelNum == -1 && cityData.Levels.Count == levels.Count)
                {
                    Toolbox.LogCustomPlacement("Last_level_completed");
                }
            }
        }

        /// <summary>
        /// Refill stats are recorded only for levels unlocked in Sydney progress.
        /// </summary>
        private void AddLivesRefillStats(bool won, bool lose)
        {
            if (cityData.IsLevelUnlocked(bonusLevelIdx, -1))
            {
                The.Progress.AddLivesRefillStats(currentCity, bonusLevelIdx, -1, won, lose);
            }
        }

        /// <summary>
        /// Clearing the field makes repeat calls harmless, since several exit paths call this.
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
        /// Play closes the old game screen and restarts through PlayHelper(true); cancel crossfades
        /// to the map. Both call Close on gameScreen directly, which works because the replay path
        /// in LevelComplete leaves the field set.
        /// </summary>
        private void Replay()
        {
            ShowStartLevelDialog(() => {
                gameScreen.Close();
                PlayHelper(true);
            }, () => 
            {
            }, () => {
                new ScreenCrossfadeScene(CityExtensions.CrossfadeFromGameScenePath(currentCity), CrossfadeToMapOnCancelReplayTask(), null);
            }, null);
        }
              
        /// <summary>
        /// Cancel path of Replay: closes the finished game screen, opens the city map with its
        /// default focus and runs the map's inbox check.
        /// </summary>
        private IEnumerator<object> CrossfadeToMapOnCancelReplayTask()
        {
            gameScreen.Close();
            var mapTask = new TaskResult<Map>();
            yield return Map.CreateAsync(mapTask, currentCity);
            var map = mapTask.Value;
            Toolbox.LogCustomPlacement("map_open");
            map.DoCheckInboxLimit();
        }

        /// <summary>
        /// First-rating rewards in Sydney: index 17 adds the configured stripes count, and index 10
        /// marks shuffle as introduced.
        /// </summary>
        private void HandleFirstTimeCompletion()
        {
            if (currentCity == City.Sydney)
            {
                if (bonusLevelIdx == 17)
                {
                    The.Progress.PowerUpStripesCount += The.Config.StripesUnlockRewardCount;
                }
                else if (bonusLevelIdx == 10)
                {
                    The.Progress.ShuffleIntroduced = true;
                }
            }
        }
        
        /// <summary>
        /// Checks coins and key tier availability for each level in the 10-level block that holds the current level.
        /// <c>allCoinsCollected</c> is <c>true</c> only if all levels were completed on 3 coin levels.
        /// <c>allKeyTiersReached</c> is <c>true</c> if all levels were completed at least on higher tier than the lock tier.
        /// </summary>
        /// <param name="allCoinsCollected">Block levels were completed on max tier</param>
        /// <param name="allKeyTiersReached">Block levels were completed at least on higher tier than the lock tier</param>
        private void GetRangeStatistics(out bool allCoinsCollected, out bool allKeyTiersReached)
        {
            // The block starts at a multiple of 10: bonusLevelIdx 23 gives 20, so levels 20-29 are
            // checked. Tiers come from Sydney progress with the lock ignored; uncompleted levels
            // read as 0, and a forced shop power-up makes every tier 0, which clears
            // allCoinsCollected.
            var firstLevel = (bonusLevelIdx / 10) * 10;
            allCoinsCollected = true;
            allKeyTiersReached = true;
            for (int i = 0; i < 10; ++i)
            {
                var lvl = firstLevel + i;

                var tier = GetTier(lvl, -1, true);
                if (tier < 3)
                {
                    allCoinsCollected = false;
                }
                if (tier <= levels.GetKeyTier(lvl))
                {
                    allKeyTiersReached = false;
                }
            }
        }
        
        /// <summary>
        /// Event named by the block's 0-based start with a 1-based range label; index 23 gives "20"
        /// and "21 - 30". The message gets a "1" suffix.
        /// </summary>
        private void SendKontagentRangeMessage(string message)
        {
            var start = (bonusLevelIdx / 10) * 10;
            var rangeString = $"{start + 1} - {start + 10}";
            Kontagent.FireEvent(start.ToString(), 1, 1, "story", currentCity.KontagentName(), message + "1", new{level_range = rangeString});
        }
    }
}
