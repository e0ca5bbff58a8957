/*
 * Reward box for completing a city tier, with tier 0, 1 or 2. The constructor gives the base the
 * progress fraction and claimed flag for that tier, and the tip shows done versus total levels.
 * GenerateRewards builds rewards from config values, each preferring a per-city, per-tier custom
 * entry and falling back to event-city or regular-city settings. Any other tier throws
 * NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;

namespace Match.Passport
{
	internal class TierReward : RewardBox
	{
		readonly int tier;
		readonly City city;
		
		/// <summary>
		/// The base constructor runs before the fields are set, so the fraction and claim status
		/// come from static helpers that take city and tier directly.
		/// </summary>
		public TierReward(Widget root, City city, int tier, PassportController passport) : base(root, city, passport, GetProgressFraction(city, tier), GetClaimStatus(city, tier))
		{
			this.tier = tier;
			this.city = city;
			Root["Progress"].Text = $"{Goal.Done} / {Goal.Total}";
		}

		/// <summary>
		/// Calls GetCompletionStatus on each access and indexes the per-tier level goals by tier.
		/// </summary>
		CityCompletionStatus.CityGoal Goal => CityTools.GetCompletionStatus(City).CompleteLevelsInTier[tier];

		protected override void SetupClaimConditionsTip(Widget tip)
		{
			string title;
			// Tier 0 maps to the 1st-tier title, so titles and config names count from one while
			// tier counts from zero.
			switch (tier) {
				case 0:
					title = "[3999]1st Tier Completion";
					break;
				case 1:
					title = "[4000]2nd Tier Completion";
					break;
				case 2:
					title = "[4001]3rd Tier Completion";
					break;
				default:
					throw new NotImplementedException();
			}

			tip.RunAnimation("Show");
			tip["Goals"].RunAnimation("Goals01");
			tip["Title"].Text = title;
			var goal01 = tip["Goal01"];
			goal01.RunAnimation(Goal.IsCompleted ? "Completed" : "Incompleted");
			const string Description = "[4002]Completed {0} of {1} levels";
			goal01["Description"].Text = Description.Localize(Goal.Done, Goal.Total);
		}

		/// <summary>
		/// Reads the saved claimed flag, with tier 0 mapping to ClaimedTier1Reward.
		/// </summary>
		static bool GetClaimStatus(City city, int tier)
		{
			switch (tier) {
				case 0: return The.Progress.GetCityData(city).ClaimedTier1Reward;
				case 1: return The.Progress.GetCityData(city).ClaimedTier2Reward;
				case 2: return The.Progress.GetCityData(city).ClaimedTier3Reward;
				default: throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Maps tiers 0, 1 and 2 to GiftBoxType Tier0, Tier1 and Tier2 with no offset.
		/// </summary>
		protected override GiftBoxType BoxType {
			get {
				switch (tier) {
					case 0: return GiftBoxType.Tier0;
					case 1: return GiftBoxType.Tier1;
					case 2: return GiftBoxType.Tier2;
					default: throw new NotImplementedException();
				}
			}
		}
		
		static float GetProgressFraction(City city, int tier)
		{
			var goal = CityTools.GetCompletionStatus(city).CompleteLevelsInTier[tier];
			// Only when between 1 and 10 levels are done is LeftBound set to 10 before the
			// fraction is read.
			if (goal.Done > 0 && goal.Done <= 10) {
				goal.LeftBound = 10;
			}
			return goal.CompletionFraction;
		}

		/// <summary>
		/// Saves the claimed flag for this tier in the city's data.
		/// </summary>
		public override void SetClaimedInProgress()
		{
			The.Progress.GetCityData(City).SetClaimedTierReward(tier, true);
		}

		public override List<ChestBonus> GetRewards()
		{
			return GenerateRewards(tier, city);
		}

		/// <summary>
		/// Gathers vouchers, infinite lives, gold equivalent, coin percentage and bonus types for
		/// the tier, plus the tier's defaults, and passes them to the six-argument GenerateRewards
		/// overload.
		/// </summary>
		public static List<ChestBonus> GenerateRewards(int tier, City city)
		{
			return GenerateRewards(
				GetVoucherReward(tier, city), 
				GetInfiniteLivesReward(tier, city),
				GetRewardGoldEquivalent(tier, city),
				GetCoinPercentage(tier, city),
				GetRewardTypes(tier, city),
				GetDefaultRewards(tier));
		}

		/// <summary>
		/// A custom entry for this city and tier wins; otherwise the event-city or regular-city
		/// tier setting is used. Example: tier 1 for an event city with no custom entry returns
		/// EventCityTier2CompleteVoucherReward.
		/// </summary>
		static int GetVoucherReward(int tier, City city)
		{
			if (The.Config.CustomCityTierCompleteVoucherReward.TryGetValue(city, out var customRewards) && customRewards.TryGetValue(tier, out var voucherReward)) {
				return voucherReward;
			}
			
			bool isEventCity = city.IsEventCity();
			switch (tier) {
				case 0:
					return isEventCity ? The.Config.EventCityTier1CompleteVoucherReward : The.Config.CityTier1CompleteVoucherReward;
				case 1:
					return isEventCity ? The.Config.EventCityTier2CompleteVoucherReward : The.Config.CityTier2CompleteVoucherReward;
				case 2:
					return isEventCity ? The.Config.EventCityTier3CompleteVoucherReward : The.Config.CityTier3CompleteVoucherReward;
				default: 
					throw new NotImplementedException(); 
			}
		}

		/// <summary>
		/// Same lookup order as the voucher reward, for infinite-lives values.
		/// </summary>
		static int GetInfiniteLivesReward(int tier, City city) 
		{
			if (The.Config.CustomCityTierCompleteInfiniteLivesReward.TryGetValue(city, out var customRewards) && customRewards.TryGetValue(tier, out var livesValue)) {
				return livesValue;
			}
			
			bool isEventCity = city.IsEventCity();
			switch (tier) {
				case 0:
					return isEventCity ? The.Config.EventCityTier1CompleteInfiniteLivesReward : The.Config.CityTier1CompleteInfiniteLivesReward;
				case 1:
					return isEventCity ? The.Config.EventCityTier2CompleteInfiniteLivesReward : The.Config.CityTier2CompleteInfiniteLivesReward;
				case 2:
					return isEventCity ? The.Config.EventCityTier3CompleteInfiniteLivesReward : The.Config.CityTier3CompleteInfiniteLivesReward;
				default: 
					throw new NotImplementedException(); 
			}
		}
		
		/// <summary>
		/// Same lookup order, returning the coin percentage as a float.
		/// </summary>
		static float GetCoinPercentage(int tier, City city)
		{
			if (The.Config.CustomCityTierCompleteCoinPercentage.TryGetValue(city, out Dictionary<int, float> customRewards) && customRewards.TryGetValue(tier, out var percent)) {
				return percent;
			}

			bool isEventCity = city.IsEventCity();
			switch (tier) {
				case 0:
					return isEventCity ? The.Config.EventCityTier1CoinPercentage : The.Config.CityTier1CoinPercentage;
				case 1:
					return isEventCity ? The.Config.EventCityTier2CoinPercentage : The.Config.CityTier2CoinPercentage;
				case 2:
					return isEventCity ? The.Config.EventCityTier3CoinPercentage : The.Config.CityTier3CoinPercentage;
				default: 
					throw new NotImplementedException(); 
			}
		}
		
		/// <summary>
		/// Same lookup order for the gold-equivalent value.
		/// </summary>
		static int GetRewardGoldEquivalent(int tier, City city)
		{
			if (The.Config.CustomCityTierCompleteRewardGoldEquivalent.TryGetValue(city, out var customRewards) && customRewards.TryGetValue(tier, out int percent)) {
				return percent;
			}

			bool isEventCity = city.IsEventCity();
			switch (tier) {
				case 0:
					return isEventCity ? The.Config.EventCityTier1CompleteRewardGoldEquivalent : The.Config.CityTier1CompleteRewardGoldEquivalent;
				case 1:
					return isEventCity ? The.Config.EventCityTier2CompleteRewardGoldEquivalent : The.Config.CityTier2CompleteRewardGoldEquivalent;
				case 2:
					return isEventCity ? The.Config.EventCityTier3CompleteRewardGoldEquivalent : The.Config.CityTier3CompleteRewardGoldEquivalent;
				default: 
					throw new NotImplementedException(); 
			}
		}
		
		/// <summary>
		/// When either custom lookup misses, the switch picks the default bonus list. Only each
		/// bonus's Type is returned, so the other ChestBonusConfig fields are dropped here.
		/// </summary>
		static List<ChestBonusType> GetRewardTypes(int tier, City city)
		{
			List<ChestBonusConfig> rewardBonuses;
			if (!The.Config.CustomCityTierCompleteRewardBonuses.TryGetValue(city, out var customRewards) || !customRewards.TryGetValue(tier, out rewardBonuses)) {
				bool isEventCity = city.IsEventCity();
				switch (tier) {
					case 0:
						rewardBonuses = isEventCity ? The.Config.EventCityTier1CompleteRewardBonuses : The.Config.CityTier1CompleteRewardBonuses;
						break;
					case 1:
						rewardBonuses = isEventCity ? The.Config.EventCityTier2CompleteRewardBonuses : The.Config.CityTier2CompleteRewardBonuses;
						break;
					case 2:
						rewardBonuses = isEventCity ? The.Config.EventCityTier3CompleteRewardBonuses : The.Config.CityTier3CompleteRewardBonuses;
						break;
					default: 
						throw new NotImplementedException(); 
				}
			}
			
			return rewardBonuses.Select(bonus => bonus.Type).ToList();
		}
	}
}
