/*
 * Holds the island feature's tunable values as plain fields with code defaults, most of them
 * marked for Yuzu. The lookup methods never return null for a missing id: they log an error, store
 * a default entry and return it, so later lookups get that same object. AreaConfig does the same
 * for spot, upgrade and effect configs and gives them random costs. GetThresholdConfig maps one
 * running index across the FTUE, adapt and recurring threshold lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.TicketMania;
using Match.ConfigParser;
using Yuzu;

namespace Match.BuildYourIsland
{
	public class Config
	{
		[YuzuMember]
		public bool EnableMonumentsPurchase;
		[YuzuMember]
		public bool AllowToPurchaseMonumentsWhenHasLessThanTwoStatues;
		[YuzuMember]
		public bool PearlsEnabled;
		[YuzuMember]
		public Dictionary<string, AreaConfig> AreaConfigs = new Dictionary<string, AreaConfig>();
		[YuzuMember]
		public Dictionary<string, MonumentStatueConfig> MonumentStatueConfigs = new Dictionary<string, MonumentStatueConfig>();
		[YuzuMember]
		public List<ThresholdConfig> FTUEThresholdConfigs = new List<ThresholdConfig>();
		[YuzuMember]
		public List<ThresholdConfig> AdaptThresholdConfigs = new List<ThresholdConfig>();
		[YuzuMember]
		public List<ThresholdConfig> RecurringThresholdConfigs = new List<ThresholdConfig>();
		[YuzuMember]
		public Dictionary<string, SpecialOfferConfig> SpecialOffers = new Dictionary<string, SpecialOfferConfig>();
		[YuzuMember]
		public bool EnableSkinApplyDataTracking = true;
		[YuzuMember]
		public int SkinUnlockFameReward = 40;
		[YuzuMember]
		public int DuplicateSkinTicketsReward = 40;
		[YuzuMember]
		public int MonumentUnlockFameReward = 40;
		[YuzuMember]
		public int DailyOffersIncreaseGoldCost = 850;
		[YuzuMember]
		public int IntroGiftTickets = 1000;
		public DailyOffersConfigMap DailyOffersMap = new DailyOffersConfigMap();
		[YuzuMember]
		public int LevelsCompletedToUnlock = 80;
		[YuzuMember]
		public float TapAndHoldDetectionTime = 0.30f;
		[YuzuMember]
		public bool StarterPackEnabled = true;
		/// <summary>
		/// Durations are kept in whole seconds: one day is 86400.
		/// </summary>
		[YuzuMember]
		public int StarterPackAvailiableAfter = (int)TimeSpan.FromDays(1).TotalSeconds;
		/// <summary>
		/// Three days, 259200 seconds.
		/// </summary>
		[YuzuMember]
		public int StarterPackDuration = (int)TimeSpan.FromDays(3).TotalSeconds;
		/// <summary>
		/// Eight hours, 28800 seconds.
		/// </summary>
		[YuzuMember]
		public int StarterPackPromoCooldown = (int) TimeSpan.FromHours(8).TotalSeconds;
		[YuzuMember]
		public int StarterPackPromoFrequency = 2;
		[YuzuMember]
		public List<GlobalMap.MiniGame.ThresholdHelper> MiniGameThresholds = new List<GlobalMap.MiniGame.ThresholdHelper>() {
			new GlobalMap.MiniGame.ThresholdHelper{ Timeout = 0.5f, Speed = 1f, Threshold = 0.9f },
			new GlobalMap.MiniGame.ThresholdHelper{ Timeout = 3.0f, Speed = 1f, Threshold = 0.8f }
		};
		[YuzuMember]
		[FixedSizeCollection(3)]
		public ChestBonusConfig[] StarterPackRewards = new ChestBonusConfig[3] {
			new ChestBonusConfig(ChestBonusType.BuildYourIslandTickets, 1500),
			new ChestBonusConfig(ChestBonusType.BuildYourIslandSpotSkin, 1),
			new ChestBonusConfig(ChestBonusType.ExtraLives1, (int) TimeSpan.FromDays(7).TotalSeconds)
		};
		[YuzuMember] 
		public NewSpecialOfferConfig CurrentNewSpecialOffer = new NewSpecialOfferConfig();
		[YuzuMember]
		[FixedSizeCollection(5)]
		public PearlOfferConfig[] PearlOffers = new PearlOfferConfig[] {
			new PearlOfferConfig { Amount = 50, WheelTier = 1, OddsName = "[29859] Pearls 1" },
			new PearlOfferConfig { Amount = 270, WheelTier = 2, OddsName = "[29860] Pearls 2" },
			new PearlOfferConfig { Amount = 570, WheelTier = 3, OddsName = "[29861] Pearls 3" },
			new PearlOfferConfig { Amount = 1200, WheelTier = 4, OddsName = "[29862] Pearls 4" },
			new PearlOfferConfig { Amount = 3150, WheelTier = 5, OddsName = "[29863] Pearls 5" }
		};
		[YuzuMember]
		public int PearlsUnlockLevel = 2;
		[YuzuMember] 
		public int SkinPurchasePearlCost = 40;
		public int PremiumSkinPurchasePearlCost = 80;
		[YuzuMember]
		public int PearlsTutorialGift = 20;
		public TimeSpan UpgradesRecurringTutorialCooldown = TimeSpan.FromDays(7);
		public Dictionary<string, Dictionary<string, int>> ProgressRevertTicketsMap = new Dictionary<string, Dictionary<string, int>>();
		public Dictionary<string, bool> PremiumPacksEnabledForPurchase = new Dictionary<string, bool>();
		public bool RevertProgressAfterArea3 = false;
		public SeasonalSpecialOfferConfig SeasonalSpecialOffer = new SeasonalSpecialOfferConfig();
		public bool MonumentChargeEnabled = false;

		/// <summary>
		/// Fills areaId only while it is null, including for configs loaded from data, so that
		/// spot, upgrade and effect errors can name their area.
		/// </summary>
		public AreaConfig GetAreaConfig(string id)
		{
			if (!AreaConfigs.TryGetValue(id, out AreaConfig areaConfig)) {
				Logger.Error($"Area config '{id}' not found, using default");
				AreaConfigs[id] = areaConfig = new AreaConfig();
			}
			if (areaConfig.areaId == null) {
				areaConfig.areaId = id;
			}
			return areaConfig;
		}

		public MonumentStatueConfig GetMonumentStatueConfig(string id)
		{
			if (!MonumentStatueConfigs.TryGetValue(id, out MonumentStatueConfig statueConfig)) {
				Logger.Error($"Monument statue config '{id}' not found, using default");
				MonumentStatueConfigs[id] = statueConfig = new MonumentStatueConfig();
			}
			return statueConfig;
		}

		/// <summary>
		/// Worked example with 2 FTUE, 3 adapt and 4 recurring entries. Index 1 gives FTUE[1].
		/// Index 4 gives offset 2, which is Adapt[2]. Index 10 gives offset 8, then 5 after the
		/// adapt list, and 5 % 4 = 1, so Recurring[1]. The recurring list repeats without end.
		/// </summary>
		public ThresholdConfig GetThresholdConfig(int index)
		{
			var offset = index;
			if (index < FTUEThresholdConfigs.Count) {
				return FTUEThresholdConfigs[index];
			}
			offset -= FTUEThresholdConfigs.Count;
			if (offset < AdaptThresholdConfigs.Count) {
				return AdaptThresholdConfigs[offset];
			}
			offset -= AdaptThresholdConfigs.Count;
			// If RecurringThresholdConfigs is empty, this modulo throws DivideByZeroException for
			// any index beyond the first two lists.
			int loopedOffset = offset % RecurringThresholdConfigs.Count;
			return RecurringThresholdConfigs[loopedOffset];
		}

		/// <summary>
		/// An unknown pack name returns false.
		/// </summary>
		public bool IsPremiumPackEnalbedForPurchase(string packName)
		{
			return PremiumPacksEnabledForPurchase.TryGetValue(packName, out bool value) && value;
		}
	}

	public class ThresholdConfig
	{
		[YuzuMember]
		public List<ChestBonusConfig> Rewards;

		[YuzuMember]
		public int FameGoal = 50;
	}

	public class SpecialOfferConfig
	{
		[YuzuMember]
		public int Vouchers;
		[YuzuMember]
		public int Tickets;
		[YuzuMember]
		public UnlockRange UnlockRange;
	}

	public class NewSpecialOfferConfig
	{
		public enum PurchaseCurrency {
			Vouchers,
			Coins,
			Tickets,
			IAP,
			Pearls
		}

		public enum ActivationMode {
			UnlockRange,
			Duration
		}

		public enum LayoutMode {
			Mode2x4,
			Mode2x3
		}

		[YuzuMember]
		public bool Enabled;
		[YuzuMember]
		public int Price;
		[YuzuMember]
		public UnlockRange UnlockRange;
		[YuzuMember] 
		public PurchaseCurrency PurchaseType = PurchaseCurrency.IAP;
		/// <summary>
		/// By default this is the short form of the first id in Purchases.IslandSpecialOfferIds.
		/// </summary>
		[YuzuMember] 
		public string IAPId = Purchases.GetShortId(Purchases.IslandSpecialOfferIds[0]);
		[YuzuOptional]
		public List<ChestBonusConfig> Rewards = new List<ChestBonusConfig>() {
			new ChestBonusConfig(ChestBonusType.BuildYourIslandTickets, 1500),
			new ChestBonusConfig(ChestBonusType.ExtraLives1, 1800),
			new ChestBonusConfig(ChestBonusType.Shovel, 2),
			new ChestBonusConfig(ChestBonusType.Lightning, 3),
			new ChestBonusConfig(ChestBonusType.ColorBomb, 5),
			new ChestBonusConfig(ChestBonusType.FrozenTime, 3)
		};
		[YuzuMember]
		public Dictionary<string, int> IAPWheelTiers = new Dictionary<string, int>();
		public bool IAPWheelEnabled = true;
		[YuzuMember]
		public int IslandLevelRequirement = 4;
		[YuzuMember]
		public TimeSpan ExpirationThreshold = TimeSpan.FromHours(6);
		[YuzuOptional] 
		public string OverridenId;
		[YuzuOptional] 
		public TimeSpan Duration = TimeSpan.FromMinutes(15);
		[YuzuOptional] 
		public ActivationMode ActivationType;
		public LayoutMode LayoutType;

		/// <summary>
		/// A non-empty OverridenId is returned as it is. Otherwise, with PurchaseType Pearls and
		/// ActivationType Duration the id is "Pearls_Duration_" followed by UnlockRange's text, or
		/// just that prefix if UnlockRange is null.
		/// </summary>
		public string MakeUniqueId()
		{
			if (!string.IsNullOrEmpty(OverridenId)) {
				return OverridenId;
			}
			return $"{PurchaseType}_{ActivationType}_{UnlockRange}";		
		}
	}

	public class SeasonalSpecialOfferConfig
	{
		public bool Enabled;
		public UnlockRange UnlockRange;
		public string PackId;
		public List<ChestBonusConfig> Rewards;
		public int IAPTier;
		public int IslandLevelRequirement = 4;
		public TimeSpan ExpirationThreshold = TimeSpan.FromHours(12);
		public string IAPId = "island_decor_03_applepie";
	}

	public class AreaConfig
	{
		[YuzuMember]
		public Dictionary<string, SpotConfig> SpotConfigs = new Dictionary<string, SpotConfig>();
		[YuzuMember]
		public Dictionary<string, UpgradeConfig> UpgradeConfigs = new Dictionary<string, UpgradeConfig>();
		[YuzuMember]
		public Dictionary<string, EffectConfig> EffectConfigs = new Dictionary<string, EffectConfig>();
		[YuzuMember]
		public DateTime UnlockTime;
		public string areaId;

		/// <summary>
		/// A missing spot gets a random Cost from Mathf.RandomInt(50, 200) and a random Fame from
		/// (5, 20). These values are stored, so the same id keeps the same numbers for the life of
		/// this object.
		/// </summary>
		public SpotConfig GetSpotConfig(string id)
		{
			if (!SpotConfigs.TryGetValue(id, out SpotConfig spotConfig)) {
				Logger.Error($"Spot config '{areaId}/{id}' not found, using default");
				SpotConfigs[id] = spotConfig = new SpotConfig();
				spotConfig.Cost = Mathf.RandomInt(50, 200);
				spotConfig.Fame = Mathf.RandomInt(5, 20);
			}
			return spotConfig;
		}

		/// <summary>
		/// A missing upgrade gets a random Cost from (200, 1000) and a random Fame from (50, 150),
		/// stored the same way.
		/// </summary>
		public UpgradeConfig GetUpgradeConfig(string id)
		{
			if (!UpgradeConfigs.TryGetValue(id, out UpgradeConfig upgradeConfig)) {
				Logger.Error($"Upgrade config '{areaId}/{id}' not found, using default");
				UpgradeConfigs[id] = upgradeConfig = new UpgradeConfig();
				upgradeConfig.Cost = Mathf.RandomInt(200, 1000);
				upgradeConfig.Fame = Mathf.RandomInt(50, 150);
			}
			return upgradeConfig;
		}

		/// <summary>
		/// A missing effect gets only a random Cost from (200, 1000).
		/// </summary>
		public EffectConfig GetEffectConfig(string id)
		{
			if (!EffectConfigs.TryGetValue(id, out EffectConfig effectConfig)) {
				Logger.Error($"Effect config '{areaId}/{id}' not found, using default");
				EffectConfigs[id] = effectConfig = new EffectConfig();
				effectConfig.Cost = Mathf.RandomInt(200, 1000);
			}
			return effectConfig;
		}
	}

	public class UpgradeConfig
	{
		[YuzuMember]
		public int Cost = 500;
		[YuzuMember]
		public int Fame = 100;
	}

	public class EffectConfig
	{
		[YuzuMember]
		public int Cost = 500;
	}

	public class SpotConfig
	{
		[YuzuMember]
		public int Cost = 100;
		[YuzuMember]
		public int Fame = 15;
	}

	public class MonumentStatueConfig
	{
		public MonumentStatueBonusType BonusType;
		public UnlockRange IapUnlockRange;
		public TimeSpan Cooldown = TimeSpan.FromDays(1);
		public int UseCountForReward = 1;
		public List<ChestBonusConfig> RandomGiftTable = new List<ChestBonusConfig>();
		public MonumentStatueEffectConfig InitialEffect = new MonumentStatueEffectConfig();
		public MonumentStatueEffectConfig ChargedEffect = new MonumentStatueEffectConfig();

		/// <summary>
		/// Three packs by default. In each one the number of charge days equals ChargeUses, and
		/// Cost rises by 200 per tier.
		/// </summary>
		[FixedSizeCollection(3)]
		public MonumentStatueChargePackConfig[] ChargePackConfigs = new [] {
			new MonumentStatueChargePackConfig {
				Cost = 300,
				ChargeDuration = TimeSpan.FromDays(3),
				ChargeUses = 3
			},
			new MonumentStatueChargePackConfig {
				Cost = 500,
				ChargeDuration = TimeSpan.FromDays(5),
				ChargeUses = 5
			},
			new MonumentStatueChargePackConfig {
				Cost = 700,
				ChargeDuration = TimeSpan.FromDays(7),
				ChargeUses = 7
			}
		};
	}

	public class MonumentStatueEffectConfig
	{
		public List<ChestBonusConfig> PeriodicalReward = new List<ChestBonusConfig>();
		public float PassiveMultiplier = 0.9f;
		public int PassiveAmount = 1;
		public int UseCountPerClaim = 1;
	}

	public class DailyOffersConfigMap
	{
		/// <summary>
		/// Each default has a single row. In every entry Tickets is three times Vouchers, and each
		/// EoC entry is one voucher below the entry at the same position in the non-EoC array.
		/// </summary>
		[YuzuMember]
		public DailyOfferConfig[][] DailyOffers = new DailyOfferConfig[][]
			{new[] {
				new DailyOfferConfig() { Vouchers = 4, Tickets = 12 },
				new DailyOfferConfig() { Vouchers = 5, Tickets = 15 },
				new DailyOfferConfig() { Vouchers = 6, Tickets = 18 }
			}};

		[YuzuMember]
		public DailyOfferConfig[][] DailyOffersEoC = new DailyOfferConfig[][]
			{new[] {
				new DailyOfferConfig() { Vouchers = 3, Tickets = 9 },
				new DailyOfferConfig() { Vouchers = 4, Tickets = 12 },
				new DailyOfferConfig() { Vouchers = 5, Tickets = 15 }
			}};

		[YuzuMember]
		public DailyOfferConfig[][] DailyOffersIncreased = new DailyOfferConfig[][]
			{new[] {
				new DailyOfferConfig() { Vouchers = 4, Tickets = 12 },
				new DailyOfferConfig() { Vouchers = 5, Tickets = 15 },
				new DailyOfferConfig() { Vouchers = 6, Tickets = 18 },
				new DailyOfferConfig() { Vouchers = 7, Tickets = 21 },
				new DailyOfferConfig() { Vouchers = 8, Tickets = 24 }
			}};

		[YuzuMember]
		public DailyOfferConfig[][] DailyOffersIncreasedEoC = new DailyOfferConfig[][]
			{new[] {
				new DailyOfferConfig() { Vouchers = 3, Tickets = 9 },
				new DailyOfferConfig() { Vouchers = 4, Tickets = 12 },
				new DailyOfferConfig() { Vouchers = 5, Tickets = 15 },
				new DailyOfferConfig() { Vouchers = 6, Tickets = 18 },
				new DailyOfferConfig() { Vouchers = 7, Tickets = 21 }
			}};
	}

	public class DailyOfferConfig
	{
		[YuzuMember]
		public int Vouchers;
		[YuzuMember]
		public int Tickets;
		/// <summary>
		/// Gold is left at 0 in every default entry shown.
		/// </summary>
		[YuzuMember]
		public int Gold;
	}

	public class PearlOfferConfig
	{
		[YuzuMember]
		public int Amount;
		[YuzuMember]
		public int WheelTier;
		[YuzuMember]
		public string OddsName = "Pearls";
	}

	public class MonumentStatueChargePackConfig
	{
		public int Cost;
		public int ChargeUses;
		public TimeSpan ChargeDuration;
	}
}
