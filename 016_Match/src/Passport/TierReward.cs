/*
 * Reward box for completing one of a city's three level tiers, numbered 0 to 2, on a passport
 * page. Static helpers compute the claim status and progress fraction so they can be passed to the
 * RewardBox base constructor before the instance fields are set. Each tier-dependent value comes
 * from a switch on the tier. Config fields differ between event and regular cities, while the
 * default reward lists are fixed. The static GenerateRewards combines these through
 * RewardBox.GenerateRewards, and GetRewards calls it with this box's tier and event flag.
 */
namespace Match.Passport
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Lime;
    using RewardDialogs;

    class TierReward : RewardBox
    {
        /// <summary>
        /// Zero-based. Any value outside 0 to 2 makes the tier switches throw, and because
        /// GetClaimStatus runs among the base constructor arguments, construction fails.
        /// </summary>
        private readonly int tier;
        private readonly bool eventCity;

        /// <summary>
        /// Recomputed through GetCompletionStatus on every access, so the progress text and the tip
        /// read current counts.
        /// </summary>
        private CityCompletionStatus.Goal Goal
        {
            get { return this.City.GetCompletionStatus().CompleteLevelsInTier[this.tier]; }
        }

        public TierReward(
            Widget root,
            City city,
            int tier,
            PassportController passport
            )
            : base(root, city, passport, TierReward.GetProgressFraction(city, tier), false, TierReward.GetClaimStatus(city, tier))
        {
            this.tier = tier;
            // Read once here; GetRewards uses it to choose event or regular config values.
            this.eventCity = city.IsEventCity();
            // Shows done over total; for example, 7 of 20 levels completed reads 7 / 20.
            this.Root["Progress"].Text = string.Format("{0} / {1}", this.Goal.Done, this.Goal.Total);
            ((IText)this.Root["Progress"]).OverflowMode = TextOverflowMode.Ellipsis;
        }

        /// <summary>
        /// Fills the shared tip with a single goal row. It sets the tier's title, the Completed or
        /// Incompleted state, and a localized line with the done and total counts in its two
        /// placeholders.
        /// </summary>
        protected override void SetupClaimConditionsTip(Widget tip)
        {
            string localizationCode;
            switch (this.tier)
            {
                case 0: localizationCode = "[3999]1st Tier Completion"; break;
                case 1: localizationCode = "[4000]2nd Tier Completion"; break;
                case 2: localizationCode = "[4001]3rd Tier Completion"; break;
                default: throw new NotImplementedException();
            }

            tip.RunAnimation("Show");
            tip["Goals"].RunAnimation("Goals01");
            tip["Title"].Text = localizationCode;
            var goal01Widget = tip["Goal01"];
            goal01Widget.RunAnimation(
                this.Goal.IsCompleted ? "Completed" : "Incompleted");
            var description = "[4002]Completed {0} of {1} levels";
            goal01Widget["Description"].Text = description.Localize(
                this.Goal.Done,
                this.Goal.Total);
        }

        /// <summary>
        /// Reads the tier's claim flag from the city's progress data; called only in the base
        /// constructor arguments.
        /// </summary>
        private static bool GetClaimStatus(City city, int tier)
        {
            switch (tier)
            {
                case 0: return The.Progress.GetCityData(city).ClaimedTier1Reward;
                case 1: return The.Progress.GetCityData(city).ClaimedTier2Reward;
                case 2: return The.Progress.GetCityData(city).ClaimedTier3Reward;
                default: throw new NotImplementedException();
            }
        }

        protected override RewardDialogs.RewardDialog.BoxType BoxType
        {
            get
            {
                switch (tier)
                {
                    case 0: return RewardDialog.BoxType.Small;
                    case 1: return RewardDialog.BoxType.Medium;
                    case 2: return RewardDialog.BoxType.Large;
                    default: throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// LeftBound is set to 10 only when 1 to 10 levels are done, before CompletionFraction is
        /// read. Example: Done 4 sets it, while Done 0 or Done 12 leaves the goal as it was.
        /// </summary>
        private static float GetProgressFraction(City city, int tier)
        {
            var goal = city.GetCompletionStatus().CompleteLevelsInTier[tier];

            if (goal.Done > 0 && goal.Done <= 10)
                goal.LeftBound = 10;

            return goal.CompletionFraction;
        }

        /// <summary>
        /// Stores the claim with the zero-based tier but reports the tier one-based, so tier 0 is
        /// sent as 1.
        /// </summary>
        public override void SetClaimedInProgress()
        {
            The.Progress.GetCityData(this.City).SetClaimedTierReward(this.tier, true);
            Kontagent.FireEvent(
                (this.tier + 1).ToString(), 1, 1,
                "passport",
                this.City.Id(), "tier");
        }

        public override List<ChestBonus> GetRewards()
        {
            return TierReward.GenerateRewards(this.tier, this.eventCity);
        }

        /// <summary>
        /// Static, so the same reward bundle can be built from a tier and an event flag without a
        /// TierReward instance.
        /// </summary>
        public static List<ChestBonus> GenerateRewards(int tier, bool eventCity)
        {
            return RewardBox.GenerateRewards(
                TierReward.GetVoucherReward(tier, eventCity),
                TierReward.GetInfiniteLivesReward(tier, eventCity),
                TierReward.GetRewardGoldEquivalent(tier, eventCity),
                TierReward.GetCoinPercentage(tier, eventCity),
                TierReward.GetRewardTypes(tier, eventCity),
                TierReward.GetDefaultRewards(tier)
                );
        }

        /// <summary>
        /// This and the getters below choose the EventCity config field for event cities and the
        /// City field otherwise. Config names count tiers from 1, so tier 0 reads the Tier1 values.
        /// </summary>
        static int GetVoucherReward(int tier, bool eventCity)
        {
            switch (tier)
            {
                case 0: return eventCity ? The.Config.EventCityTier1CompleteVoucherReward : The.Config.CityTier1CompleteVoucherReward;
                case 1: return eventCity ? The.Config.EventCityTier2CompleteVoucherReward : The.Config.CityTier2CompleteVoucherReward;
                case 2: return eventCity ? The.Config.EventCityTier3CompleteVoucherReward : The.Config.CityTier3CompleteVoucherReward;
                default: throw new NotImplementedException();
            }
        }

        static int GetInfiniteLivesReward(int tier, bool eventCity)
        {
            switch (tier)
            {
                case 0: return eventCity ? The.Config.EventCityTier1CompleteInfiniteLivesReward : The.Config.CityTier1CompleteInfiniteLivesReward;
                case 1: return eventCity ? The.Config.EventCityTier2CompleteInfiniteLivesReward : The.Config.CityTier2CompleteInfiniteLivesReward;
                case 2: return eventCity ? The.Config.EventCityTier3CompleteInfiniteLivesReward : The.Config.CityTier3CompleteInfiniteLivesReward;
                default: throw new NotImplementedException();
            }
        }

        static float GetCoinPercentage(int tier, bool eventCity)
        {
            switch (tier)
            {
                case 0: return eventCity ? The.Config.EventCityTier1CoinPercentage : The.Config.CityTier1CoinPercentage;
                case 1: return eventCity ? The.Config.EventCityTier2CoinPercentage : The.Config.CityTier2CoinPercentage;
                case 2: return eventCity ? The.Config.EventCityTier3CoinPercentage : The.Config.CityTier3CoinPercentage;
                default: throw new NotImplementedException();
            }
        }

        static int GetRewardGoldEquivalent(int tier, bool eventCity)
        {
            switch (tier)
            {
                case 0: return eventCity ? The.Config.EventCityTier1CompleteRewardGoldEquivalent : The.Config.CityTier1CompleteRewardGoldEquivalent;
                case 1: return eventCity ? The.Config.EventCityTier2CompleteRewardGoldEquivalent : The.Config.CityTier2CompleteRewardGoldEquivalent;
                case 2: return eventCity ? The.Config.EventCityTier3CompleteRewardGoldEquivalent : The.Config.CityTier3CompleteRewardGoldEquivalent;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only each configured bonus's Type is kept; its other fields are dropped here.
        /// </summary>
        static List<ChestBonusType> GetRewardTypes(int tier, bool eventCity)
        {
            List<ChestBonusConfig> bonuses;
            switch (tier)
            {
                case 0: bonuses = eventCity ? The.Config.EventCityTier1CompleteRewardBonuses : The.Config.CityTier1CompleteRewardBonuses; break;
                case 1: bonuses = eventCity ? The.Config.EventCityTier2CompleteRewardBonuses : The.Config.CityTier2CompleteRewardBonuses; break;
                case 2: bonuses = eventCity ? The.Config.EventCityTier3CompleteRewardBonuses : The.Config.CityTier3CompleteRewardBonuses; break;
                default: throw new NotImplementedException();
            }

            return bonuses.Select(bonus => bonus.Type).ToList();
        }

        /// <summary>
        /// Fixed bundles passed as the last argument to RewardBox.GenerateRewards, the same for
        /// event and regular cities. Each list starts with vouchers: 100, 250 and 450 for tiers 0,
        /// 1 and 2.
        /// </summary>
        static IEnumerable<ChestBonus> GetDefaultRewards(int tier)
        {
            switch (tier)
            {
                case 0: return new List<ChestBonus> {
                    new ChestBonus {
                        Amount = 100,
                        Type = ChestBonusType.Vouchers,
                    },
                    new ChestBonus {
                        Amount = 4,
                        Type = ChestBonusType.Shovel,
                    },
                    new ChestBonus {
                        Amount = 2,
                        Type = ChestBonusType.Cloud,
                    },
                    new ChestBonus {
                        Amount = 1,
                        Type = ChestBonusType.Wind,
                    }
                };
                case 1: return new List<ChestBonus> {
                    new ChestBonus {
                        Amount = 250,
                        Type = ChestBonusType.Vouchers,
                    },
                    new ChestBonus {
                        Amount = 5,
                        Type = ChestBonusType.Shovel,
                    },
                    new ChestBonus {
                        Amount = 2,
                        Type = ChestBonusType.Shuffle,
                    },
                    new ChestBonus {
                        Amount = 2,
                        Type = ChestBonusType.Earthquake,
                    },
                    new ChestBonus {
                        Amount = 2,
                        Type = ChestBonusType.Waterfall,
                    }
                };
                case 2: return new List<ChestBonus> {
                    new ChestBonus {
                        Amount = 450,
                        Type = ChestBonusType.Vouchers,
                    },
                    new ChestBonus {
                        Amount = 5,
                        Type = ChestBonusType.Shovel,
                    },
                    new ChestBonus {
                        Amount = 3,
                        Type = ChestBonusType.Earthquake,
                    },
                    new ChestBonus {
                        Amount = 4,
                        Type = ChestBonusType.Cloud,
                    },
                    new ChestBonus {
                        Amount = 3,
                        Type = ChestBonusType.BombFreeze,
                    }
                };
                default: throw new NotImplementedException();
            }
        }
    }
}
