/*
 * Decides whether a returning player earns a welcome-back gift, grants it and builds the reward
 * dialog, and adds debug menu items for testing it. TryShowWelcomeBackDialog asks
 * TryGetWelcomeBackReward for a list of bonus configs. That method checks the enabled flag and the
 * award cap, picks one of four lapse tiers by DaysSinceLastPlayed, and then picks one of three
 * lists inside that tier through GetStuckedOnType and SelectWelcomeBackRewardByType. When a
 * non-empty list comes back, the bonuses are generated and applied, counters are updated and
 * saved, analytics fire, and a DeeplinkPromoReward goes back to the caller.
 */
namespace Match.ScreensAndDialogs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using RainbowDash;

    public class WelcomeBack
    {
        /// <summary>
        /// Written only by the cheat menu items below, each of which then saves ApplicationData;
        /// nothing else in this class reads it.
        /// </summary>
        public static int SetDaysSinceLastPlayed;

        /// <summary>
        /// Returns null when no reward applies. Otherwise the gift is granted before the dialog is
        /// returned, so the awards are applied and saved even if the caller never shows it.
        /// OnClaim, when given, is subscribed to the dialog's OnClaim event.
        /// </summary>
        public static Dialog TryShowWelcomeBackDialog(City city, Action OnClaim = null)
        {
            StuckedOnType? stuckType;
            List<ChestBonusConfig> reward = TryGetWelcomeBackReward(out stuckType);

            if (reward != null && reward.Any())
            {
                List<ChestBonus> awards = new List<ChestBonus>();
                // Each config generates its own bonus, and configs that produce null are dropped,
                // so awards can be shorter than reward.
                awards.AddRange(reward.Select(cfg => cfg.TryGenerateBonus(false)).Where(b => b != null));
                Toolbox.Apply(awards);

                // Raising the given count moves the player toward WelcomeBackGiftMaxAwards, which
                // TryGetWelcomeBackReward checks on later calls. Save persists this together with
                // the cleared show flag.
                The.ApplicationData.WelcomeBackGiftGivenTimes++;
                The.Progress.ShouldShowWelcomeBack = false;
                The.ApplicationData.Save();

                // The day count is captured before it is reset to 0 so that the analytics event
                // still reports how long the player was away.
                int daysPassed = The.Application.DaysSinceLastPlayed;
                The.Application.DaysSinceLastPlayed = 0;
                Kontagent.FireEvent("awarded", 1, 1, "welcomeback", "", "", daysPassed);

                DataTracking.FireEventCollectChestBonus(awards, "welcomeback", city);

                var dialog = new DeeplinkPromoReward(
                    "[15397]Welcome Back Gift Title",
                    "[15398]Welcome Back Gift Message",
                    awards,
                    Sam.Skin.StarterPack,
                    false,
                    false
                );
                if (OnClaim != null)
                {
                    dialog.OnClaim += OnClaim;
                }
                return dialog;
            }

            return null;
        }

        /// <summary>
        /// Result of GetStuckedOnType, used to choose among a tier's three reward lists.
        /// </summary>
        private enum StuckedOnType
        {
            Level,
            KeyBuilding,
            Unknown
        }

        /// <summary>
        /// stuckType stays null unless a lapse tier matches. A null return covers three cases: the
        /// gift is disabled, the cap is reached, or too few days have passed. A tier whose config
        /// list is null also comes back as null.
        /// </summary>
        private static List<ChestBonusConfig> TryGetWelcomeBackReward(out StuckedOnType? stuckType)
        {
            stuckType = null;

            bool doesHaveReward =
                The.Config.WelcomeBackGiftEnabled != 0;

            if (!doesHaveReward)
            {
                Logger.Write("Welcome back gift disabled.");
                return null;
            }

            // With a cap of 2 and 2 gifts already given, 2 > 2 fails and no reward is offered.
            doesHaveReward = doesHaveReward &&
                The.Config.WelcomeBackGiftMaxAwards > The.ApplicationData.WelcomeBackGiftGivenTimes;

            if (!doesHaveReward)
            {
                Logger.Write("Welcome back gift enabled, but but already has been given {0} times", The.Config.WelcomeBackGiftMaxAwards);
                return null;
            }

            int daysPassed = The.Application.DaysSinceLastPlayed;

            // Tiers are tested from 4 down to 1, and the first one whose start day has been
            // reached wins. With start days of 3, 7, 14 and 30 and 10 days passed, tiers 4 and 3
            // fail and tier 2 is returned.
            if (doesHaveReward && daysPassed >= The.Config.WelcomeBackGiftRewards4LapsedStartDay)
            {
                stuckType = GetStuckedOnType();
                return SelectWelcomeBackRewardByType(
                    The.Config.WelcomeBackGiftRewards4LapsedStuckOnLevel,
                    The.Config.WelcomeBackGiftRewards4LapsedStuckOnKB,
                    The.Config.WelcomeBackGiftRewards4LapsedStuckOnUnknown,
                    stuckType.Value);
            }

            if (doesHaveReward && daysPassed >= The.Config.WelcomeBackGiftRewards3LapsedStartDay)
            {
                stuckType = GetStuckedOnType();
                return SelectWelcomeBackRewardByType(
                    The.Config.WelcomeBackGiftRewards3LapsedStuckOnLevel,
                    The.Config.WelcomeBackGiftRewards3LapsedStuckOnKB,
                    The.Config.WelcomeBackGiftRewards3LapsedStuckOnUnknown,
                    stuckType.Value);
            }

            if (doesHaveReward && daysPassed >= The.Config.WelcomeBackGiftRewards2LapsedStartDay)
            {
                stuckType = GetStuckedOnType();
                return SelectWelcomeBackRewardByType(
                    The.Config.WelcomeBackGiftRewards2LapsedStuckOnLevel,
                    The.Config.WelcomeBackGiftRewards2LapsedStuckOnKB,
                    The.Config.WelcomeBackGiftRewards2LapsedStuckOnUnknown,
                    stuckType.Value);
            }

            if (doesHaveReward && daysPassed >= The.Config.WelcomeBackGiftRewards1LapsedStartDay)
            {
                stuckType = GetStuckedOnType();
                return SelectWelcomeBackRewardByType(
                    The.Config.WelcomeBackGiftRewards1LapsedStuckOnLevel,
                    The.Config.WelcomeBackGiftRewards1LapsedStuckOnKB,
                    The.Config.WelcomeBackGiftRewards1LapsedStuckOnUnknown,
                    stuckType.Value);
            }

            Logger.Write
                (
                    "Welcome back gift enabled, but not enough days has been passed ({0} passed, {1} required)",
                    daysPassed, The.Config.WelcomeBackGiftRewards1LapsedStartDay
                );

            return null;
        }

        /// <summary>
        /// A plain lookup; Unknown and any unlisted value both fall through to unknownReward.
        /// </summary>
        private static List<ChestBonusConfig> SelectWelcomeBackRewardByType(
            List<ChestBonusConfig> levelReward, List<ChestBonusConfig> kbReward,
            List<ChestBonusConfig> unknownReward,
            StuckedOnType type
        )
        {
            switch (type)
            {
                case StuckedOnType.Level:
                    return levelReward;

                case StuckedOnType.KeyBuilding:
                    return kbReward;

                case StuckedOnType.Unknown:
                default:
                    return unknownReward;
            }
        }

        /// <summary>
        /// The checks run in order: heavy retrying of the top level counts first, then a key
        /// building lagging behind the level count, and everything else is Unknown.
        /// </summary>
        private static StuckedOnType GetStuckedOnType()
        {
            var currentCity = The.Progress.GetCurrentCity();
            CityData cityData = The.Progress.GetCityData(currentCity);

            // Four or more attempts are needed; exactly 3 does not count.
            if (cityData.TopLevelAttempts > 3)
                return StuckedOnType.Level;

            int kbCount = currentCity.GetConfigLight().KeyBuildingsCount;
            int stuckedKB = -1;
            // Finds the first key building that is not built. An index past the end of
            // KeyBuildings counts as not built. If all kbCount buildings are built, stuckedKB
            // stays -1 and the result is Unknown.
            for (int i = 0; i < kbCount; i++)
            {
                if (i >= cityData.KeyBuildings.Count || !cityData.KeyBuildings[i])
                {
                    stuckedKB = i;
                    break;
                }
            }

            if (stuckedKB != -1)
            {
                int lvl = cityData.Levels.Count;
                if (currentCity.IsSydneyNew())
                    lvl += 10;

                // One key building is expected per ten Levels entries. With 25 entries the index
                // is 2, so a first unbuilt building at 1 gives KeyBuilding, while one at 2 gives
                // Unknown. For IsSydneyNew, 25 becomes 35 and the index becomes 3.
                int actualKBIndex = lvl / 10;
                if (stuckedKB < actualKBIndex)
                    return StuckedOnType.KeyBuilding;
            }

            return StuckedOnType.Unknown;
        }

        public static Section AddCheatsSection(Menu menu)
        {
            // Each item's label is formatted when the section is built, so it shows the config
            // start days as they were at that moment.
            Section section = menu.Section("Welcome Back");
            section.Item("Force show dialog", () =>
            {
                // Builds a sample dialog with 100 of each of seven bonus types and passes true
                // where the real path passes false. Nothing is applied, counted or saved here, and
                // the instance is not kept.
                var awards = new List<ChestBonusType> 
                {
                    ChestBonusType.Coins, ChestBonusType.InfiniteLives, ChestBonusType.InfiniteLightning,
                    ChestBonusType.GreenGems, ChestBonusType.Tech, ChestBonusType.Vouchers, ChestBonusType.Stripes
                }.Select(t => new ChestBonus { Amount = 100, Type = t }).ToList();


                var _ = new DeeplinkPromoReward(
                    "[15397]Welcome Back Gift Title",
                    "[15398]Welcome Back Gift Message",
                    awards,
                    Sam.Skin.StarterPack,
                    true,
                    false
                );
            });

            section.Item("Reset LastTimeSeen", () =>
            {
                // This sets only the static field and does not touch
                // The.Application.DaysSinceLastPlayed, which the reward logic reads.
                WelcomeBack.SetDaysSinceLastPlayed = 0;
                The.ApplicationData.Save();
            });

            section.Item(string.Format("Set LastTimeSeen - {0} days (WelcomeBackGiftRewards1LapsedStartDay)",
                    The.Config.WelcomeBackGiftRewards1LapsedStartDay),
                () =>
                {
                    // Each of the four items sets the field to that tier's configured start day,
                    // which is the smallest day count that tier's check accepts.
                    WelcomeBack.SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards1LapsedStartDay;
                    The.ApplicationData.Save();
                });

            section.Item(string.Format("Set LastTimeSeen - {0} days (WelcomeBackGiftRewards2LapsedStartDay)",
                    The.Config.WelcomeBackGiftRewards2LapsedStartDay),
                () =>
                {
                    WelcomeBack.SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards2LapsedStartDay;
                    The.ApplicationData.Save();
                });

            section.Item(string.Format("Set LastTimeSeen - {0} days (WelcomeBackGiftRewards3LapsedStartDay)",
                    The.Config.WelcomeBackGiftRewards3LapsedStartDay),
                () =>
                {
                    WelcomeBack.SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards3LapsedStartDay;
                    The.ApplicationData.Save();
                });

            section.Item(string.Format("Set LastTimeSeen - {0} days (WelcomeBackGiftRewards4LapsedStartDay)",
                    The.Config.WelcomeBackGiftRewards4LapsedStartDay),
                () =>
                {
                    WelcomeBack.SetDaysSinceLastPlayed = The.Config.WelcomeBackGiftRewards4LapsedStartDay;
                    The.ApplicationData.Save();
                });

            return section;
        }
    }
}
