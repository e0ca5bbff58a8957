/*
 * Config members that resolve chest, wheel, coin-pack and special-offer settings by kind, tier or
 * index, and that price and randomly assemble chest contents. Per-unit costs from
 * CalculateChestBonusTypeCost drive both GenerateRandomPack and CalculateChestWorth. Wheel lookups
 * pair a reward list with a parallel weight array through MergeRewardsAndWeights. Most index-based
 * getters cover a fixed set of indexes and throw for any other, but a few return zero or null
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.GameConfig.BlockStatements;
using Match.ScreensAndDialogs.Map;
using Match.Tutorial;
using Yuzu;
using Yuzu.Json;

namespace Match
{
	public partial class Config
	{
		public static readonly int[] NoChestPrices = new int[1];

		public static readonly string[] DiffsIgnoreList = new string[] {
			"ActiveABTests", "QAData", "<QAData>", "FTUEJourney", "FTUEBingo", "FTUECascade", "FTUETournament"
		};

		/// <summary>
		/// Default coin-pack rewards, one list per tier; GenerateCoinPackConfigs reads them with a
		/// 1-based tier, so valid tiers are 1 to 4.
		/// </summary>
		static readonly List<ChestBonusConfig>[] CIAPDefaultRewards = new List<ChestBonusConfig>[] {
			new List<ChestBonusConfig> {
				new ChestBonusConfig { MaxAmount = 200, MinAmount = 200, Type = ChestBonusType.Coins },
				new ChestBonusConfig { MaxAmount = 1, MinAmount = 1, Type = ChestBonusType.Lightning },
				new ChestBonusConfig { MaxAmount = 2, MinAmount = 2, Type = ChestBonusType.Shovel },
			},
			new List<ChestBonusConfig> {
				new ChestBonusConfig { MaxAmount = 530, MinAmount = 530, Type = ChestBonusType.Coins },
				new ChestBonusConfig { MaxAmount = 2, MinAmount = 2, Type = ChestBonusType.Lightning },
				new ChestBonusConfig { MaxAmount = 6, MinAmount = 6, Type = ChestBonusType.Shovel },
				new ChestBonusConfig { MaxAmount = 2, MinAmount = 2, Type = ChestBonusType.Wind },
				new ChestBonusConfig { MaxAmount = 1800, MinAmount = 1800, Type = ChestBonusType.InfiniteLives },
			},
			new List<ChestBonusConfig> {
				new ChestBonusConfig { MaxAmount = 2600, MinAmount = 2600, Type = ChestBonusType.Coins },
				new ChestBonusConfig { MaxAmount = 4, MinAmount = 4, Type = ChestBonusType.Lightning },
				new ChestBonusConfig { MaxAmount = 8, MinAmount = 8, Type = ChestBonusType.Shovel },
				new ChestBonusConfig { MaxAmount = 4, MinAmount = 4, Type = ChestBonusType.Wind },
				new ChestBonusConfig { MaxAmount = 3600, MinAmount = 3600, Type = ChestBonusType.InfiniteLives },
			},
			new List<ChestBonusConfig> {
				new ChestBonusConfig { MaxAmount = 5000, MinAmount = 5000, Type = ChestBonusType.Coins },
				new ChestBonusConfig { MaxAmount = 5, MinAmount = 5, Type = ChestBonusType.Lightning },
				new ChestBonusConfig { MaxAmount = 12, MinAmount = 12, Type = ChestBonusType.Shovel },
				new ChestBonusConfig { MaxAmount = 5, MinAmount = 5, Type = ChestBonusType.Wind },
				new ChestBonusConfig { MaxAmount = 7200, MinAmount = 7200, Type = ChestBonusType.InfiniteLives },
			},
		};

		public void PrepareReload()
		{
			// Records the version CfgManager reports as current before the config is reloaded.
			Version = CfgManager.GetCurrentVersion();
		}

		public GameConfig.PlayerParameters GetPlayerParameters(string raveId, GameProgress progress)
		{
			var time = TimeServer.GetTime(false);
			// Player parameters use the current server time and always the fixed City.Sydney.
			return new GameConfig.PlayerParameters(progress, raveId, time, City.Sydney, progress.IsLapsedPayer(this), false, progress.TimedPreLevelBoosters);
		}

		public static string[] GetActivePlatformSuffixes()
		{
			// Only the iOS suffix is returned.
			return new string[] { ".iOS" };
		}

		public QAConfigData? QAData { get; set; }

		static Dictionary<T, CoinPackConfig> GenerateCoinPackConfigs<T>(int tier)
		{
			var defaultReward = CIAPDefaultRewards[tier - 1];
			var configs = new Dictionary<T, CoinPackConfig>();
			// Each enum value gets its own copy of the tier's reward list, so changing one entry's
			// list leaves the others alone.
			foreach (var value in Toolbox.GetEnumValues<T>())
			{
				configs[value] = new CoinPackConfig
				{
					Reward = defaultReward.ToList(),
					ShopDeal = default(ShopDeal)
				};
			}
			return configs;
		}

		public List<ChestBonusConfig> GetChestBonusList(ChestKind kind, bool safeOnly = false)
		{
			switch (kind)
			{
				case ChestKind.Free:
					// With safeOnly the config's own safe list is returned as it is, not a copy;
					// otherwise a new list holds the regular bonuses followed by the safe ones.
					return safeOnly ? FreeChestBonusesSafe : FreeChestBonuses.Concat(FreeChestBonusesSafe).ToList();
				case ChestKind.Bronze:
					return safeOnly ? BronzeChestBonusesSafe : BronzeChestBonuses.Concat(BronzeChestBonusesSafe).ToList();
				case ChestKind.Silver:
					return safeOnly ? SilverChestBonusesSafe : SilverChestBonuses.Concat(SilverChestBonusesSafe).ToList();
				case ChestKind.Gold:
					return safeOnly ? GoldChestBonusesSafe : GoldChestBonuses.Concat(GoldChestBonusesSafe).ToList();
				case ChestKind.Diamond:
					// A non-empty diamond safe list is returned whether or not safeOnly is set;
					// only an empty one falls back to the gold lists.
					if (DiamondChestBonusesSafe.Count != 0)
					{
						return DiamondChestBonusesSafe;
					}
					return safeOnly ? GoldChestBonusesSafe : GoldChestBonuses.Concat(GoldChestBonusesSafe).ToList();
				default:
					throw new NotImplementedException();
			}
		}

		public float[] GetChestBonusesWeights(ChestKind kind)
		{
			switch (kind)
			{
				case ChestKind.Free:
					return FreeChestBonusesWeights;
				case ChestKind.Bronze:
					return BronzeChestBonusesWeights;
				case ChestKind.Silver:
					return SilverChestBonusesWeights;
				case ChestKind.Gold:
					return GoldChestBonusesWeights;
				case ChestKind.Diamond:
					// Mirrors the diamond fallback in GetChestBonusList: gold weights are used
					// when the diamond weights are empty.
					return DiamondChestBonusesWeights.Length != 0 ? DiamondChestBonusesWeights : GoldChestBonusesWeights;
				default:
					throw new NotImplementedException();
			}
		}

		public int GetChestProbability(ChestKind kind)
		{
			switch (kind)
			{
				case ChestKind.Free:
					return FreeChestProbability;
				case ChestKind.Bronze:
					return BronzeChestProbability;
				case ChestKind.Silver:
					return SilverChestProbability;
				case ChestKind.Gold:
					return GoldChestProbability;
				case ChestKind.Diamond:
					// Diamond has no configured probability and always yields 0.
					return 0;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Returns the coin cost of one unit of a bonus type. For power-ups and boosters it divides
		/// the first pack's price by that pack's quantity, using integer division, so a price of 90
		/// for 3 gives 30.
		/// </summary>
		int CalculateChestBonusTypeCost(ChestBonusType type)
		{
			if (ChestBonus.TryGetPowerUpType(type, out var powerUpType))
			{
				return PowerUps.GetPackPrices(powerUpType)[0] / PowerUps.GetPackQuantities(powerUpType)[0];
			}
			if (ChestBonus.TryGetBoosterType(type, out var boosterType))
			{
				return Boosters.GetPackPrices(boosterType)[0] / Boosters.GetPackQuantities(boosterType)[0];
			}
			switch (type)
			{
				case ChestBonusType.Coins:
					return 1;
				case ChestBonusType.GreenGems:
					return GreenGemOfferMaxCoins;
				case ChestBonusType.Tech:
					// Resource types cost their buy rate divided by the coins per exchange
					// transaction, also by integer division.
					return ExchangeTechBuyRate / ExchangeTransactionCoins;
				case ChestBonusType.Science:
					return ExchangeScienceBuyRate / ExchangeTransactionCoins;
				case ChestBonusType.Art:
					return ExchangeArtBuyRate / ExchangeTransactionCoins;
				case ChestBonusType.InfiniteLives:
				case ChestBonusType.BronzeChest:
				case ChestBonusType.SilverChest:
				case ChestBonusType.GoldChest:
				case ChestBonusType.DiamondChest:
					// Types that cannot be bought unit by unit cost int.MaxValue, which keeps them
					// out of every affordability filter in GenerateRandomPack.
					return int.MaxValue;
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Spends goldEquivalent on random bonuses from possibleTypes and reports the unspent part
		/// through remainingGold. Phase one adds amounts of random affordable types. Once
		/// maximumCount entries exist, phase two adds single units to existing entries. The loop
		/// ends when the gold is used up or nothing is affordable.
		/// </summary>
		public IEnumerable<ChestBonus> GenerateRandomPack(int goldEquivalent, List<ChestBonusType> possibleTypes, out int remainingGold, int maximumCount = 4)
		{
			var availableGold = goldEquivalent;
			var result = new List<ChestBonus>();
			while (availableGold > 0)
			{
				// Merging into an existing entry does not raise result.Count, so this first phase
				// can run several times before the limit is reached.
				if (result.Count < maximumCount)
				{
					var affordableTypes = possibleTypes
						.Where(ChestBonus.IsAvailable)
						.Where(bonus => CalculateChestBonusTypeCost(bonus) <= availableGold)
						.ToList();
					if (!affordableTypes.Any())
					{
						break;
					}
					Toolbox.ForRandomIn(affordableTypes, type => {
						var cost = CalculateChestBonusTypeCost(type);
						// Caps a draw at about half of what the gold can buy. With 1000 gold and a
						// cost of 30, maxAmount is 1000 / 30 / 2 = 16, so the amount falls between
						// 1 and 16; drawing 10 costs 300 and leaves 700.
						var maxAmount = availableGold / cost / 2;
						var amount = Mathf.RandomInt(1, maxAmount);
						var price = amount * cost;
						if (price > availableGold)
						{
							amount = availableGold / cost + 1;
						}
						// A type already in the pack gets its amount increased rather than a
						// second entry.
						var existing = result.FirstOrDefault(bonus => bonus.Type == type);
						if (existing != null)
						{
							existing.Amount += amount;
						}
						else
						{
							result.Add(new ChestBonus { Amount = amount, Type = type });
						}
						availableGold -= price;
					}, null);
				}
				else
				{
					// At the entry limit, only existing bonuses whose single-unit cost still fits
					// are topped up, one unit per pass.
					var affordableBonuses = result
						.Where(bonus => CalculateChestBonusTypeCost(bonus.Type) <= availableGold)
						.ToList();
					if (!affordableBonuses.Any())
					{
						break;
					}
					Toolbox.ForRandomIn(affordableBonuses, bonus => {
						bonus.Amount++;
						availableGold -= CalculateChestBonusTypeCost(bonus.Type);
					}, null);
				}
			}
			remainingGold = availableGold;
			return result;
		}

		/// <summary>
		/// Adds up each bonus's unit cost times its amount. The sum is checked, and any exception,
		/// from the cost lookup or from overflow, skips that bonus. For example, 100 coins followed
		/// by one infinite-lives bonus gives 100, because 100 + int.MaxValue overflows.
		/// </summary>
		public int CalculateChestWorth(List<ChestBonus> chest)
		{
			var worth = 0;
			foreach (var bonus in chest)
			{
				try
				{
					worth = checked(worth + CalculateChestBonusTypeCost(bonus.Type) * bonus.Amount);
				}
				catch
				{
				}
			}
			return worth;
		}

		public bool KingPackAvailable()
		{
			// The King pack needs the promo flag set to 1, no earlier King pack purchase and the
			// promo window in effect at the current server time.
			return KingPackPromoEnabled == 1 && !The.Progress.KingPackBought && KingPackPromo.IsEffective(TimeServer.GetTime(false));
		}

		public bool IsFreeSpinPromoValid => WheelOfFortuneForIAPEnabled != 0 && PurchaseWheelRewardsByTier != null;

		public List<WheelOfFurtuneSectorConfig> RewardedVideoShopRewardsAndWeights =>
			MergeRewardsAndWeights(RewardedVideoShopRewards, RewardedVideoShopWeights);

		public List<WheelOfFurtuneSectorConfig> RewardedVideoShopRewardsAndWeightsMonetized =>
			MergeRewardsAndWeights(RewardedVideoShopRewardsMonetized, RewardedVideoShopWeightsMonetized);

		public List<WheelOfFurtuneSectorConfig> LegacyPurchaseWheelRewards =>
			MergeRewardsAndWeights(PurchaseWheelRewards, PurchaseWheelWeights);

		public List<WheelOfFurtuneSectorConfig> RewardedVideoQuestWheelRewardsAndWeights =>
			MergeRewardsAndWeights(RewardedVideoQuestWheelRewards, RewardedVideoQuestWheelWeights);

		public List<WheelOfFurtuneSectorConfig> RewardedVideoQuestWheelRewardsAndWeightsForSydney =>
			MergeRewardsAndWeights(RewardedVideoQuestWheelRewardsForSydney, RewardedVideoQuestWheelWeightsForSydney);

		/// <summary>
		/// Built anew on each access. Indexes 0 to 6 hold tiers 1 to 7 and index 7 holds the tier-1
		/// promo; an entry is null when its rewards or weights are missing.
		/// </summary>
		public List<List<WheelOfFurtuneSectorConfig>> PurchaseWheelRewardsByTier =>
			new List<List<WheelOfFurtuneSectorConfig>> {
				MergeRewardsAndWeights(PurchaseWheelRewardsTier1, PurchaseWheelWeightsTier1),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier2, PurchaseWheelWeightsTier2),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier3, PurchaseWheelWeightsTier3),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier4, PurchaseWheelWeightsTier4),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier5, PurchaseWheelWeightsTier5),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier6, PurchaseWheelWeightsTier6),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier7, PurchaseWheelWeightsTier7),
				MergeRewardsAndWeights(PurchaseWheelRewardsTier1Promo, PurchaseWheelWeightsTier1Promo),
			};

		/// <summary>
		/// Pairs each reward with the weight at the same index, so weights must have at least as
		/// many entries as configs. Null is returned when either input is null.
		/// </summary>
		static List<WheelOfFurtuneSectorConfig> MergeRewardsAndWeights(List<ChestBonusConfig> configs, float[] weights)
		{
			if (configs == null || weights == null)
			{
				return null;
			}
			return configs
				.Select((config, i) => new WheelOfFurtuneSectorConfig { Reward = config, Weight = weights[i] })
				.ToList();
		}

		public List<WheelOfFurtuneSectorConfig> GetRewardsByPurchase(string id)
		{
			var tier = Purchases.GetPurchaseTier(id);
			// A negative tier means the purchase has no wheel; any other tier is used directly as
			// a zero-based index into PurchaseWheelRewardsByTier.
			if (tier < 0)
			{
				return null;
			}
			return PurchaseWheelRewardsByTier[tier];
		}

		public int GetInfiniteLivesDurationForCoinPack(int pack)
		{
			// Returns 0 when the infinite-lives promo is off, and also for any pack outside 0 to
			// 5.
			if (!Toolbox.InfiniteLivesPromoEnabled())
			{
				return 0;
			}
			switch (pack)
			{
				case 0:
					return InfiniteLivesDurationForCoinPack1;
				case 1:
					return InfiniteLivesDurationForCoinPack2;
				case 2:
					return InfiniteLivesDurationForCoinPack3;
				case 3:
					return InfiniteLivesDurationForCoinPack4;
				case 4:
					return InfiniteLivesDurationForCoinPack5;
				case 5:
					return InfiniteLivesDurationForCoinPack6;
				default:
					return 0;
			}
		}

		public int GetInfiniteLivesDurationForVoucherPack(int pack)
		{
			switch (pack)
			{
				case 0:
					return InfiniteLivesDurationForVoucherPack1;
				case 1:
					return InfiniteLivesDurationForVoucherPack2;
				case 2:
					return InfiniteLivesDurationForVoucherPack3;
				case 3:
					return InfiniteLivesDurationForVoucherPack4;
				default:
					// Unlike the coin-pack version, an unknown voucher pack throws instead of
					// returning 0.
					throw new ArgumentException();
			}
		}

		public void SetEverestLevelPack(City city, int pack)
		{
			switch (city)
			{
				case City.Everest:
					EverestLevelPack = pack;
					break;
				case City.HardEverest:
					HardEverestLevelPack = pack;
					break;
				default:
					throw new ArgumentException();
			}
		}

		public List<ChestBonusConfig> GetSpecialBoosterPack(int pack)
		{
			switch (pack)
			{
				case 0:
					return SpecialBoosterPack1;
				case 1:
					return SpecialBoosterPack2;
				case 2:
					return SpecialBoosterPack3;
				default:
					throw new ArgumentException();
			}
		}

		public CityUnlockRange GetSpecialBoosterPackUnlock(int pack)
		{
			switch (pack)
			{
				case 0:
					return SpecialBoosterPack1Unlock;
				case 1:
					return SpecialBoosterPack2Unlock;
				case 2:
					return SpecialBoosterPack3Unlock;
				default:
					throw new ArgumentException();
			}
		}

		public ShopDeal GetSpecialBoosterPackDeal(int pack)
		{
			switch (pack)
			{
				case 0:
					return SpecialBoosterPack1Deal;
				case 1:
					return SpecialBoosterPack2Deal;
				case 2:
					return SpecialBoosterPack3Deal;
				default:
					throw new ArgumentException();
			}
		}

		public int GetSpecialBoosterPackPrice(int pack)
		{
			switch (pack)
			{
				case 0:
					return SpecialBoosterPack1Price;
				case 1:
					return SpecialBoosterPack2Price;
				case 2:
					return SpecialBoosterPack3Price;
				default:
					throw new ArgumentException();
			}
		}

		public List<ChestBonusConfig> GetSpecialOfferReward(int index)
		{
			switch (index)
			{
				case 0:
					return SpecialOffer1Reward;
				case 1:
					return SpecialOffer2Reward;
				case 2:
					return SpecialOffer3Reward;
				case 3:
					return SpecialOffer4Reward;
				case 4:
					return SpecialOffer5Reward;
				default:
					throw new ArgumentException();
			}
		}

		public CoinPackConfig GetCoinPackConfig(BoosterType type, int tier)
		{
			// Tier is 1-based here: tier 1 reads the first dictionary.
			return BoosterCoinPackConfigs[tier - 1][type];
		}

		public CoinPackConfig GetCoinPackConfig(PowerUpType type, int tier)
		{
			return PowerUpCoinPackConfigs[tier - 1][type];
		}

		public List<ChestBonusConfig> GetSpecialOfferCIAPReward(int tier)
		{
			// Only tiers 3 and 4 have special-offer rewards; any other tier throws.
			switch (tier)
			{
				case 3:
					return SpecialOfferPackRewardTier3;
				case 4:
					return SpecialOfferPackRewardTier4;
				default:
					throw new NotImplementedException($"SpecialOfferPackShopDealTier{tier}");
			}
		}

		public ShopDeal GetSpecialOfferCIAPShopDeal(int tier)
		{
			switch (tier)
			{
				case 3:
					return SpecialOfferPackShopDealTier3;
				case 4:
					return SpecialOfferPackShopDealTier4;
				default:
					throw new NotImplementedException($"SpecialOfferPackShopDealTier{tier}");
			}
		}

		public ShopDeal GetCoinPackDeal(int pack)
		{
			// Packs 0 to 5 map to configured deals. Pack 6 is the King pack, discounted 50 percent
			// only while KingPackAvailable holds. Pack 7 is the tier-1 promo.
			switch (pack)
			{
				case 0:
					return CoinPackDeal1;
				case 1:
					return CoinPackDeal2;
				case 2:
					return CoinPackDeal3;
				case 3:
					return CoinPackDeal4;
				case 4:
					return CoinPackDeal5;
				case 5:
					return CoinPackDeal6;
				case 6:
					return new ShopDeal { PercentOff = KingPackAvailable() ? 50 : 0 };
				case 7:
					return CoinPackDeal1Promo;
				default:
					throw new Exception("Invalid coin pack id: " + pack);
			}
		}

		public string GetCoinPackDescriptionText(int pack)
		{
			// Combines the localized pack name, wrapped in name tags, with the pack's coin amount
			// formatted as N0, using the default amounts.
			return "<name>" + CoinPacksNames[pack].Localize() + "</name>\n" + GetCoinPackAmount(pack, null).Localize("N0");
		}

		public int GetCoinPackAmount(int pack, CoinPackAmounts cfgAmounts = null)
		{
			// Without explicit amounts, the Purchases defaults are used.
			var amounts = cfgAmounts ?? Purchases.DefaultCoinPackAmounts;
			// Regular amounts win first, so if RegularAmounts held 7 or more entries, pack 6 would
			// read from it instead of KingPackAmount. Unknown packs give 0.
			if (pack < amounts.RegularAmounts.Length)
			{
				return amounts.RegularAmounts[pack];
			}
			if (pack == 6)
			{
				return amounts.KingPackAmount;
			}
			if (pack == 7)
			{
				return amounts.Tier1PromoAmount;
			}
			return 0;
		}

		public PuzzleEventConfig GetPuzzleEventConfig(City city)
		{
			if (!city.IsPuzzleEventCity())
			{
				throw new ArgumentException($"{city} is not puzzle");
			}
			// Cities that are not puzzle cities throw; a puzzle city gets an empty config on first
			// request, which is stored and returned from then on.
			return PuzzleEventConfigs.GetOrAdd(city, key => new PuzzleEventConfig());
		}

		public bool IsPuzzlePurchaseEnabled(City city)
		{
			// Purchases need the new puzzle collections and the bookmark tutorial to have been
			// shown. Then the city's puzzle config must be enabled and its unlock range must have
			// begun before the current server time.
			if (!UseNewPuzzleCollections || !TutorialType.PuzzleEventBookmarkTutorial.IsShown())
			{
				return false;
			}
			var puzzleConfig = GetPuzzleEventConfig(city);
			return puzzleConfig.Enable && puzzleConfig.UnlockRange.Begin < TimeServer.GetTime(false);
		}

		#region QA Config Data

		/// <summary>
		/// QA-only data: the parsed root statements and whether each segment filter block is
		/// active. It is held through the nullable QAData property.
		/// </summary>
		public struct QAConfigData
		{
			public IEnumerable<ConfigParser.Statement> ParsedRootStatements;
			public Dictionary<SegmentFilterBlockStatement, bool> BlockStatementToActive;
		}

		#endregion

		public class CoinPackConfig
		{
			public List<ChestBonusConfig> Reward;
			public ShopDeal ShopDeal;
		}

		public class ExclusiveBackpackConfig
		{
			public int[] Thresholds;
			public List<SpawnableBonus> Stage1Reward;
			public List<SpawnableBonus> Stage2Reward;
			public List<SpawnableBonus> Stage3Reward;
			public bool EnabledOnNonProgressionLevels;
			public string ProgressBarAnimation;
		}

		public struct ABTestEntry
		{
			public string GroupName;
			public string TestName;
		}
	}
}
