/*
 * Per-level rewarded power-up ad during a level, with its counters persisted in progress through
 * InLevelPowerUpAdvertisementData. A level gets an entry when play starts, and OnShown counts each
 * view on it. The first recorded view on a level without an entry arms a cooldown of completed
 * levels. OnLevelCompleted clears that level's entry and counts the cooldown down. Until the
 * cooldown reaches zero, IsRestricted blocks the ad. ShouldShowAdOnCurrentLevel adds per-level
 * gates on attempts and show count.
 */
using System;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.Advertisement
{
    /// <summary>
    /// Serialized with both Yuzu and protobuf, so member numbers must stay stable.
    /// </summary>
    [ProtoContract]
    public class InLevelPowerUpAdvertisementData : ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public int LevelsToCompleteToActivateAd;

        [YuzuMember]
        [ProtoMember(2)]
        public SortedDictionary<LevelIdentity, int> ShowsCountPerLevel = new SortedDictionary<LevelIdentity, int>();

        /// <summary>
        /// MemberwiseClone copies the counter. The dictionary is rebuilt with cloned keys so the
        /// clone shares no mutable state with the source.
        /// </summary>
        public InLevelPowerUpAdvertisementData DeepClone()
        {
            var clone = (InLevelPowerUpAdvertisementData)MemberwiseClone();
            if (ShowsCountPerLevel != null)
            {
                clone.ShowsCountPerLevel = new SortedDictionary<LevelIdentity, int>();
                foreach (var pair in ShowsCountPerLevel)
                {
                    clone.ShowsCountPerLevel.Add(pair.Key?.DeepClone(), pair.Value);
                }
            }
            return clone;
        }

        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }

    public class InLevelPowerUpAdvertisement : Advertisement
    {
        public override AdvertisementLocation Location => AdvertisementLocation.InLevelPowerUp;

        /// <summary>Extra per-power-up checks of the ad offer, given whether a start-level ad was watched; none are set.</summary>
        public static readonly Dictionary<PowerUpType, Func<bool, bool>> FilterPowerUpConditions = new Dictionary<PowerUpType, Func<bool, bool>>();

        public override bool IsEnabled()
        {
            return The.Config.RewardedVideoInLevelPowerUpEnabled;
        }

        protected override AdvertisementConfig GetConfig()
        {
            var config = The.Config;
            return new AdvertisementConfig()
            {
                MinLevelPlayed = config.RewardedVideoInLevelPowerUpMinLevelCompleted,
                Cooldown = config.RewardedVideoInLevelPowerUpCooldown,
                ViewsPerDay = config.RewardedVideoInLevelPowerUpViewsPerDay,
                ShouldLimitNonPayers = config.RewardedVideoInLevelShouldLimitNonPayers,
            };
        }

        public override bool IsRestricted(out string restrictionReason)
        {
            var progress = The.Progress.InLevelPowerUpAdvertisementData;
            // Checked before the base restrictions, so an armed cooldown is reported first.
            if (progress.LevelsToCompleteToActivateAd > 0)
            {
                restrictionReason = $"You should complete {progress.LevelsToCompleteToActivateAd} to activate ad";
                return true;
            }

            return base.IsRestricted(out restrictionReason);
        }

        /// <summary>
        /// Static and not part of progress, so it is lost on restart. OnLevelCompleted uses it to
        /// skip the countdown for the level where the ad was just watched.
        /// </summary>
        private static LevelIdentity lastLevelWithWatchedAd;

        /// <summary>
        /// Gates run in order: manager readiness, then a null level, then the start-level bonus
        /// conflict, then too few attempts, then the per-level show limit. A null level returns
        /// false with the readiness message left in result.
        /// </summary>
        public static bool ShouldShowAdOnCurrentLevel(LevelIdentity levelIdentity,
            bool startLevelAdBonusHasBeenActivated, out string result)
        {
            if (!The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.InLevelPowerUp, out result))
            {
                return false;
            }
            
            if (levelIdentity == null)
            {
                return false;
            }

            var config = The.Config;
		    if (startLevelAdBonusHasBeenActivated && config.RewardedVideoInLevelPowerUpShouldLimitAdWithStartLevelAdBonuses)
		    {
		        result = "Unable to activate in level ad with start level ad bonus";
		        return false;
		    }

            // With AttemptsForAd at 3, a level on its second attempt is rejected with "2/3".
            var attempts = GetAttemptsForLevel(levelIdentity);
            if (attempts < config.RewardedVideoInLevelPowerUpAttemptsForAd)
            {
                result = $"Number of attempts is not enough for current level {attempts}/{config.RewardedVideoInLevelPowerUpAttemptsForAd}";
                return false;
            }

            // The limit is inclusive. With MaxAdEnabledAttempts at 2, two recorded shows already
            // block a third.
            var showsCountForCurrentLevel = GetShowsCountForLevel(levelIdentity);
            if (showsCountForCurrentLevel >= config.RewardedVideoInLevelPowerUpMaxAdEnabledAttempts)
            {
                result = "Shows count reached limit for current level";
                return false;
            }

            result = $"Ready. Shows count: {showsCountForCurrentLevel}";
            return true;
        }

        /// <summary>
        /// Adds a zero count only for a level without one, so an existing count is never reset.
        /// </summary>
        public static void TryInitializeLevelData(LevelIdentity levelIdentity)
        {
            if (!GetAdvertisementStatic().IsEnabled() || levelIdentity == null)
            {
                return;
            }

            var progress = The.Progress.InLevelPowerUpAdvertisementData;
            
            if (!progress.ShowsCountPerLevel.ContainsKey(levelIdentity))
            {
                progress.ShowsCountPerLevel[levelIdentity] = 0;
            }
        }

        public static void OnShown(LevelIdentity levelIdentity)
        {
            if (!GetAdvertisementStatic().IsEnabled() || levelIdentity == null)
            {
                return;
            }

            var progress = The.Progress.InLevelPowerUpAdvertisementData;
            var config = The.Config;

            // The cooldown is armed only when the level had no entry. A level already seeded by
            // TryInitializeLevelData keeps its count and does not re-arm it.
            if (!progress.ShowsCountPerLevel.TryGetValue(levelIdentity, out var levelShowCount))
            {
                levelShowCount = 0;
                progress.LevelsToCompleteToActivateAd = config.RewardedVideoInLevelPowerUpMinLevelsToResetAdActivation;
            }

            levelShowCount++;
            progress.ShowsCountPerLevel[levelIdentity] = levelShowCount;
            lastLevelWithWatchedAd = levelIdentity;
            // The change is written on the next frame rather than immediately.
            The.ApplicationData.SaveOnNextFrame();
        }

        public static void OnLevelCompleted(LevelIdentity levelIdentity)
        {
            if (!GetAdvertisementStatic().IsEnabled() || levelIdentity == null)
            {
                return;
            }
            
            var progress = The.Progress.InLevelPowerUpAdvertisementData;
            // Completing the level where the ad was last watched does not count down. Otherwise
            // the counter drops by one and never goes below zero. For example, 3 becomes 1 after
            // two other levels are completed.
            if (!Equals(lastLevelWithWatchedAd, levelIdentity))
            {
                progress.LevelsToCompleteToActivateAd = Math.Max(progress.LevelsToCompleteToActivateAd - 1, 0);
            }

            // The level's entry is removed, so replaying it starts again from zero shows.
            lastLevelWithWatchedAd = null;
            progress.ShowsCountPerLevel.Remove(levelIdentity);
            The.ApplicationData.SaveOnNextFrame();
        }

        private static int GetAttemptsForLevel(LevelIdentity levelIdentity)
        {
            var cityData = The.Progress.GetCityData(levelIdentity.City);
            return cityData.GetAttemptsForLevel(levelIdentity.Index, levelIdentity.SubIndex);
        }

        private static int GetShowsCountForLevel(LevelIdentity levelIdentity)
        {
            if (The.Progress.InLevelPowerUpAdvertisementData.ShowsCountPerLevel.TryGetValue(levelIdentity, out var result))
            {
                return result;
            }

            return 0;
        }
        
        private static InLevelPowerUpAdvertisement GetAdvertisementStatic()
        {
            return The.AdvertisementManager.GetAdvertisement(AdvertisementLocation.InLevelPowerUp) as InLevelPowerUpAdvertisement;
        }
    }
}
