/*
 * Fills one Config object with a default value for every remotely tweakable setting, all inside a
 * single parameterless constructor. The constructor takes no input and only assigns members. It
 * reads two outside values, Globals.MaxClientAvailableCities and NoChestPrices. It calls
 * GenerateCoinPackConfigs and several Parse methods to build structured values from literal text.
 * Almost every collection is created fresh for this instance, so editing one Config's lists leaves
 * other instances alone; the chest price members and the cached Array.Empty arrays are the
 * exceptions. Paired arrays, such as rewards with weights or prices with quantities, depend on
 * matching lengths and on index order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Events.GummyOlympics;

namespace Match
{
	/// <summary>
	/// This is delegation for Globals containing remote tweakables.
	/// </summary>
	public partial class Config : IConfig
	{
		/// <summary>
		/// Seeds every tweakable with a local default; remote configuration later overrides these
		/// values. Every list, array and dictionary starts non-null here, so an override that sends
		/// nothing still leaves an empty collection rather than null.
		/// </summary>
		public Config()
		{
            // Keyed by City and starting with no entries. A city has no difficulty entry until
            // remote values add one, and every other per-City dictionary created below starts the
            // same way.
            CityDifficulties = new Dictionary<City, CityDifficulty>();
			// Board-event scores are plain ints. The trash scores fall as the level number rises:
			// level 1 gives 500, level 2 gives 300 and level 3 gives 200.
			RemoveWholeBakingMoldScore = 5000;
			// GummyDropScore, at 20000, is the largest score default here: four times
			// RemoveWholeBakingMoldScore (5000) and twice DestroyMatchAroundScore (10000).
			GummyDropScore = 20000;
			RemoveIceCubeBlockerScore = 300;
			RemoveStickerBlockerScore = 500;
			RemoveTrashLv3ItemScore = 200;
			RemoveTrashLv2ItemScore = 300;
			RemoveTrashLv1ItemScore = 500;
			// Matching around scores 10000, which is twenty times a level 1 trash removal (500).
			DestroyMatchAroundScore = 10000;
			CollectHiddenObjectScore = 5000;
			RemoveWalkerScore = 1000;
			HitWrappedCandyScore = 100;
			TokyoResourceMultiplier = 10;
			// The threshold (60) is an exact multiple of the step (20), since 3 × 20 = 60.
			TimeLeftReminderStep = 20;
			TimeLeftReminderThreshold = 60;
			// The four king-pack variants (plain, PH, PHa and PHa2) all default to 12500, so they
			// only differ once remote values set them apart. The four tier-1 promo variants below
			// follow the same pattern at 1000.
			ShopKingPackCoinAmount = 12500;
			ShopKingPackCoinAmountPH = 12500;
			ShopKingPackCoinAmountPHa = 12500;
			ShopKingPackCoinAmountPHa2 = 12500;
			ShopTier1PromoPackCoinAmount = 1000;
			ShopTier1PromoPackCoinAmountPH = 1000;
			ShopTier1PromoPackCoinAmountPHa = 1000;
			ShopTier1PromoPackCoinAmountPHa2 = 1000;
			// Reward lists for six regular coin boost packs, and for the eight experimental and
			// ten Pacman-named packs below. All start empty until remote values fill them.
			CoinsBoostPack1Reward = new List<ChestBonusConfig>();
			CoinsBoostPack2Reward = new List<ChestBonusConfig>();
			CoinsBoostPack3Reward = new List<ChestBonusConfig>();
			CoinsBoostPack4Reward = new List<ChestBonusConfig>();
			CoinsBoostPack5Reward = new List<ChestBonusConfig>();
			CoinsBoostPack6Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental1Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental2Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental3Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental4Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental5Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental6Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental7Reward = new List<ChestBonusConfig>();
			CoinsBoostPackExperimental8Reward = new List<ChestBonusConfig>();
			// The ten Pacman-named lists count 0, 1, 2, 3, 3_5, 4, 4_5, 5, 6 and 7, so the numbers
			// in the names are not a dense index.
			PacmanCoinsBoostPack0Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack1Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack2Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack3Reward = new List<ChestBonusConfig>();
			// 3_5 and 4_5 are ordinary separate lists. Nothing in this constructor ties them to
			// the neighbouring packs whose names they share.
			PacmanCoinsBoostPack3_5Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack4Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack4_5Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack5Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack6Reward = new List<ChestBonusConfig>();
			PacmanCoinsBoostPack7Reward = new List<ChestBonusConfig>();
			// Both tiers default to 1, so the two settings start out identical.
			CIAP1Tier = 1;
			CIAP2Tier = 1;
			// Four coin-pack configs per item family, one per tier argument 1 to 4, stored in that
			// order, so index 0 holds tier 1. PowerUpCoinPackConfigs below uses the same layout.
			BoosterCoinPackConfigs = new[] {
				GenerateCoinPackConfigs<BoosterType>(1),
				GenerateCoinPackConfigs<BoosterType>(2),
				GenerateCoinPackConfigs<BoosterType>(3),
				GenerateCoinPackConfigs<BoosterType>(4),
			};
			// The generic argument PowerUpType replaces BoosterType to pick the power-up family.
			// Because new[] infers one element type, all four GenerateCoinPackConfigs calls must
			// return the same type, or the line stops compiling.
			PowerUpCoinPackConfigs = new[] {
				GenerateCoinPackConfigs<PowerUpType>(1),
				GenerateCoinPackConfigs<PowerUpType>(2),
				GenerateCoinPackConfigs<PowerUpType>(3),
				GenerateCoinPackConfigs<PowerUpType>(4),
			};
			// 30 minutes as whole seconds: TotalSeconds gives 1800.0, and Round turns it into
			// 1800.
			WheelOfFortuneRechargeTime = TimeSpan.FromMinutes(30).TotalSeconds.Round();
			// A fixed voucher amount that stays constant while the recharge time above changes.
			WheelOfFortuneVouchersReward = 100;
			RandomWheelOfFortuneRechargeSkipCostCoins = 55;
			// This switch is a bool, while many other switches in this constructor are ints set to
			// 1, such as WheelOfFortuneForIAPEnabled. Each literal has to keep its member's type.
			WheelOfFortuneMovesEnabled = true;
			// Rewards and weights are paired by index, so both arrays must keep the same length.
			WheelOfFortuneMovesRewards = new[] { 1, 2, 3, 5 };
			// 0.33 + 0.33 + 0.17 + 0.17 = 1.0, so the first two move rewards (1 and 2) together
			// get about two thirds of the draws.
			WheelOfFortuneMovesWeights = new[] { 0.33f, 0.33f, 0.17f, 0.17f };
			// Six wheel sectors, each holding a 1-based tier that points into the four-entry
			// rewards array. Here the values only run from 1 to 4.
			WheelOfFortuneMovesTierOnSector = new[] { 2, 1, 3, 2, 1, 4 };
			// Time-bomb rewards sit one above each moves reward except the last: 2, 3, 4, 5
			// against 1, 2, 3, 5. Like the moves rewards, they pair by index with the weights on
			// the next line.
			WheelOfFortuneTimeBombRewards = new[] { 2, 3, 4, 5 };
			// Same weights as the moves wheel: the values sum to 1.0.
			WheelOfFortuneTimeBombWeights = new[] { 0.33f, 0.33f, 0.17f, 0.17f };
			// This is the same sector map as the moves wheel. Tier values are 1-based, so sector 0
			// holds tier 2, which reads index 1 of WheelOfFortuneTimeBombRewards and gives 3.
			WheelOfFortuneTimeBombTierOnSector = new[] { 2, 1, 3, 2, 1, 4 };
			// Four time rewards in rising order, paired by index with the four entries of
			// WheelOfFortuneTimeWeights.
			WheelOfFortuneTimeRewards = new[] { 7, 10, 15, 20 };
			// 0.38 + 0.19 × 3 = 0.95. The 0.05 of WheelOfFortuneEternalFreezeWeight brings the
			// total to 1.0.
			WheelOfFortuneTimeWeights = new[] { 0.38f, 0.19f, 0.19f, 0.19f };
			WheelOfFortuneEternalFreezeWeight = 0.05f;
			// Unlike the moves and time-bomb sector maps, this one uses tiers up to 5, one more
			// than the four entries in WheelOfFortuneTimeRewards.
			WheelOfFortuneTimeTierOnSector = new[] { 3, 1, 4, 2, 1, 5 };
			// The delay after the city list hides (0.5) is a third of the general delay (1.5).
			// Both are floats.
			DelayBetweenShowingNavigationButton = 1.5f;
			DelayBetweenShowingNavigationButtonAfterCityListHiding = 0.5f;
			// Built with its own parameterless constructor, so its defaults come from SkinsConfig
			// and not from here. The same holds for every config object below that is created with
			// new and no initializer, such as AvatarsConfig and CityCoinsConfig.
			SkinsConfig = new SkinsConfig();
			// These switches are ints set to 1 rather than bools. A replacement value must stay an
			// int to match the member's type.
			TradeCenterCoinsBoughtKontagentEventEnabled = 1;
			BoughtResourcesKontagentEventEnabled = 1;
			SOLevelKontagentEventsEnabled = 1;
			NewEventsEnabled = 1;
			BonusTime = 10;
			// Min and max bound a range from 1.0 to 2.5. Keeping MapScaleMin at or below
			// MapScaleMax keeps that range non-empty.
			MapScaleMin = 1.0f;
			MapScaleMax = 2.5f;
			// Most completed-level gates in this constructor use 25; this one uses 34.
			DailyRewardMininumCompletedLevelsCount = 34;
			// Starts equal to the client-side limit, so the server cap has no effect until remote
			// configuration lowers it.
			MaxServerAvailableCities = Globals.MaxClientAvailableCities;
			// Seven days in seconds: 7 × 24 × 3600 = 604800. The two expiration times below use
			// the same value.
			SocialRequestExpirationTime = 7 * 24 * 3600;
			GiftExpirationTime = 7 * 24 * 3600;
			RequestExpirationTime = 7 * 24 * 3600;
			CatchTimeShifters = 1;
			ReversedPriorityForMatrch3Tips = true;
			CityListWithImagesEnabled = 1;
			// Another int switch set to 1, unlike the bool switches such as
			// LevelHelperEnabledWhenInfiniteLives.
			WheelOfFortuneForIAPEnabled = 1;
			// Float settings. The speed multiplier of 10 is a factor, and the autoshow value, 15,
			// is in seconds by its name.
			SkipFinalCascadeButtonEnabled = 1;
			SkipFinalCascadeSpeedMultiplier = 10f;
			SkipFinalCascadeAutoshowSeconds = 15f;
			// The step time (60) is twelve times the interval (5). Both are floats.
			GravityWaveStepTime = 60f;
			GravityWaveInterval = 5f;
			// Parsed from text in the same format a remote override would use.
			DefaultOptionalLevelItemRatio = Match.BoardItemRatio.Parse("1");
			// Parsed from a single "1.0". The item ratio above is fed "1", without a decimal
			// point, so the two parsers see slightly different literal forms.
			DefaultOptionalLevelTrashPeriodRatio = Match.BoardTrashPeriodRatio.Parse("1.0");
			// Per-city helper settings start empty, just like CityDifficulties.
			LevelHelperConfigPerCity = new Dictionary<City, CityLevelHelperConfig>();
			// Six comma-separated ratios, where "3/2" is a fraction. DefaultBoardTrashPeriodRatio
			// below also has six entries.
			DefaultBoardItemRatio = Match.BoardItemRatio.Parse("1, 3/2, 2, 3, 4, 5");
			// A bool, set to true.
			LevelHelperEnabledWhenInfiniteLives = true;
			// "()" parses as an empty configuration rather than null.
			DifficultyScale = DifficultyConfig.Parse("()");
			// Six decimal values rising from 1.0 to 2.5. The strings 1.333333 and 1.666666 are
			// shortened decimal forms of 4/3 and 5/3, whereas DefaultBoardItemRatio writes its
			// fraction as "3/2".
			DefaultBoardTrashPeriodRatio = Match.BoardTrashPeriodRatio.Parse("1.0, 1.333333, 1.5, 1.666666, 2.0, 2.5");
			// The per-city ratio maps start empty, separate from the Default ratios parsed above.
			BoardItemRatio = new Dictionary<City, BoardItemRatio>();
			BoardTrashPeriodRatio = new Dictionary<City, BoardTrashPeriodRatio>();
			// Plain voucher amount. The two anniversary lists below start empty.
			AnniversaryVouchersGiftValue = 4000;
			AnniversaryPromoBadgeGiftCities = new List<City>();
			AnniversaryPromoGifts = new List<ChestBonusConfig>();
			// Sharing and requesting lives both allow 5 per day by name. They are separate
			// members, so one can change without the other.
			LivesSharedWithFriendsPerDay = 5;
			LivesRequestedFromFriendsPerDay = 5;
			// Breakable wall hits score 40 at level 1 and 20 at levels 2 and 3. Like the trash
			// scores, level 1 scores highest.
			HitBreakableWallLv1Score = 40;
			HitBreakableWallLv2Score = 20;
			HitBreakableWallLv3Score = 20;
			Gift50thCityCelebrationRewardVouchers = 500;
			// AutoPlayDelay is a float of 1.5. AutoPlayNumLevels is 5, and the Sydney-specific
			// count below is four times that, at 20.
			AutoPlayDelay = 1.5f;
			AutoPlayNumLevels = 5;
			NewSydneyAutoPlayNumLevels = 20;
			// Twelve completed levels gate the calendar, fewer than the 34 used for the daily
			// reward.
			RewardCalendarCompletedLevelsRequired = 12;
			RewardCalendarEnabled = 1;
			RewardCalendarMaxAutoPopUpPerSession = 1;
			// The chest unlock days rise from silver to diamond: 7, 14 and 30.
			RewardCalendarSilverChestUnlockDay = 7;
			RewardCalendarGoldChestUnlockDay = 14;
			RewardCalendarDiamondChestUnlockDay = 30;
			// Two days in seconds: 2 × 24 × 3600 = 172800.
			StreakSaverMaxAbsenceTime = 2 * 24 * 3600;
			// The price is 10. The minimum calendar progression below, 2, is a plain count and not
			// a time.
			StreakSaverPrice = 10;
			// Calendar progression must reach 2 for the streak saver, and only one circular daily
			// reward is set by default.
			StreakSaverMinRewardCalendarProgression = 2;
			NumCircularDailyRewards = 1;
			// Each DontPlayNotificationTimeN pairs with DontPlayNotificationDaysSinceInstallN. The
			// delays grow from 48 h (172800 s) to 22 days (1900800 s).
			DontPlayNotificationTime1 = 48 * 3600;
			// The first notification fires after 172800 s; its days-since-install value is 10.
			DontPlayNotificationDaysSinceInstall1 = 10;
			DontPlayNotificationTime2 = 96 * 3600;
			// Notifications 1 and 2 share the days-since-install value 10. They differ only in
			// delay, 48 h (172800 s) against 96 h (345600 s).
			DontPlayNotificationDaysSinceInstall2 = 10;
			// 8 × 24 × 3600 = 691200 seconds.
			DontPlayNotificationTime3 = 8 * 24 * 3600;
			// Here both the delay (8 days) and the days-since-install value (14) step up.
			DontPlayNotificationDaysSinceInstall3 = 14;
			DontPlayNotificationTime4 = 14 * 24 * 3600;
			// The days-since-install values rise 10, 10, 14, 20, 26 alongside delays of 2, 4, 8,
			// 14 and 22 days.
			DontPlayNotificationDaysSinceInstall4 = 20;
			DontPlayNotificationTime5 = 22 * 24 * 3600;
			DontPlayNotificationDaysSinceInstall5 = 26;
			// An int switch set to 1, covering all five notifications above.
			DontPlayNotificationEnabled = 1;
			// 30 × 60 = 1800 seconds.
			NotificationExpireTime = 30 * 60;
			// The marathon shows from level 25. Its four reward lists below start empty and are
			// separate objects.
			MarathonShowLevel = 25;
			MarathonReward1 = new List<ChestBonusConfig>();
			MarathonReward2 = new List<ChestBonusConfig>();
			MarathonReward3 = new List<ChestBonusConfig>();
			MarathonReward4 = new List<ChestBonusConfig>();
			MarathonEnabled = true;
			// The free lottery ticket level is 21, four levels before the common 25 gate.
			FreeLotteryTicketLevel = 21;
			SkinsWhenPassportAvailable = 1;
			// All six tier multipliers default to 1f, the identity for multiplication: 30 moves ×
			// 1f stays 30 until a remote value changes a tier.
			Tier1MovesMultiplier = 1f;
			Tier2MovesMultiplier = 1f;
			Tier3MovesMultiplier = 1f;
			Tier1TimeMultiplier = 1f;
			Tier2TimeMultiplier = 1f;
			Tier3TimeMultiplier = 1f;
			// As with DifficultyScale, "()" yields an empty levels configuration.
			OptionalLevelsConfig = LevelsConfig.Parse("()");
			RequiredLevelsConfig = LevelsConfig.Parse("()");
			TimedLevelEndSoundEnabled = 1;
			// The list of unlock dates starts empty.
			CityUnlockDates = new List<DateTime>();
			// A float delay of 0.7.
			TutorialTapDelay = 0.7f;
			// The port price is 100 coins by name, and the initial cargo capacity is 1000.
			ResCargoPortPriceCoins = 100;
			ResCargoInitialCapacity = 1000;
			// 7200 × 2 = 14400 seconds, which is four hours.
			BoatTravelTime = 7200 * 2;
			// The per-city map and the default price are separate members. A city-specific price
			// only exists once an entry is added to BoatSkipPrice.
			BoatSkipPrice = new Dictionary<City, int>();
			DefaultBoatSkipPrice = 10;
			// OfferMinCoins (10) and OfferMaxCoins (50) bound the regular offer. The green-gem
			// bounds below, 250 and 300, are set separately and far higher.
			OfferMinCoins = 10;
			OfferMaxCoins = 50;
			// These coin-limit bounds sit above OfferMaxCoins (50), so one offer alone cannot
			// reach the total limit.
			OfferTotalCoinLimitMin = 60;
			OfferTotalCoinLimitMax = 80;
			// The green-gem offer spans 250 to 300, a narrower relative spread than the regular 10
			// to 50.
			GreenGemOfferMinCoins = 250;
			GreenGemOfferMaxCoins = 300;
			// The upgrade limit (120) is 40 above OfferTotalCoinLimitMax (80).
			OfferTotalCoinLimitMaxUpgrade = 120;
			// The sell-offer count runs from 4 to 6. The upgrade price below is 100.
			ExchangeSellOffersCountMin = 4;
			ExchangeSellOffersCountMax = 6;
			UpgradeOffersCountPrice = 100;
			// From here to the end of the city reward block, each member holds one fixed amount
			// named after a city and an item. The name's suffix gives the currency (Gold, Gems,
			// Bricks, Coins, Arts, Sci, Tech, Art).
			SydneyBuilderOfferGold = 30;
			SydneyScientistOfferGold = 50;
			TokyoGemGuyWantsBricks = 15000;
			TokyoManekiNekoRewardGold = 300;
			TokyoSkyLanternsRewardGold = 400;
			TokyoRobotRewardGems = 15;
			TokyoTrainStationRewardGold = 400;
			SFPaintBuildingRewardGold = 100;
			SFDiverRewardGems = 4;
			SFGemGuy8WantsTech = 10000;
			SFGemsHippie91WantsArt = 20000;
			SFTouristRewardGold = 600;
			SFPipesRewardGold = 150;
			NYPlantsRewardGold = 100;
			NYBooksRewardGems = 4;
			NYPaintingsRewardBricks = 50000;
			NYLightBulbsRewardCoins = 100;
			NYNecklaceRewardGems = 3;
			NYScriptRewardCoins = 150;
			NYRareCoinsRewardGems = 1;
			NYTaxiCashRewardGems = 3;
			NYFrogsRewardCoins = 100;
			NYPlanePresentCoins = 100;
			ParisMimeBallRewardGold = 100;
			ParisPaintTubeRewardGold = 100;
			// The largest amounts in this block, up to 1000000, are all in Bricks, Arts, Art or
			// Sci. Gold stays at or below 600 and Gems at or below 15.
			ParisPetardRewardBricks = 1000000;
			ParisMagazineRewardArts = 1000000;
			ParisScissorsRewardBricks = 500000;
			ParisBubbleRewardSci = 600000;
			ParisGlassesRewardArts = 500000;
			ParisCollarRewardArts = 200000;
			LondonPunkPinRewardGold = 100;
			LondonOldManRewardGems = 5;
			LondonUniformButtonRewardGold = 500;
			LondonCoatsRewardGold = 300;
			LondonBolwerHatsRewardSci = 300000;
			LondonPiercingRingsRewardBricks = 400000;
			LondonBallsOfWoolRewardCoins = 300;
			LondonRivetsRewardGems = 10;
			LondonTeaCrackersRewardGems = 10;
			LondonMetalSpikesRewardGems = 5;
			RomeCatullusStringsRewardGems = 5;
			RomeSoldierBoardsRewardGems = 15;
			RomeWomanRingsRewardGold = 500;
			RomeWomanCallsRewardGems = 15;
			RomeWarriorCopiesRewardSci = 500000;
			RomeVirgilOarsRewardGems = 15;
			RomeVirgilLeavesRewardGold = 500;
			RomeCatulusKissesRewardGold = 600;
			RomeCatullusBirdsRewardArt = 800000;
			RomeWomanBottlesRewardGold = 500;
			// An int switch set to 1. The bonus list on the next line starts empty.
			KeyBuildingInfoShareEnabled = 1;
			KeyBuildingInfoShareBonus = new List<ChestBonusConfig>();
			// A plain int, 3.
			UpgradeCloudPopularPack = 3;
			// Price and quantity arrays are paired by index; each power-up currently has a single
			// pack.
			PowerUpShovelPackPrices = new int[] { 200 };
			PowerUpShovelPackQuantities = new int[] { 4 };
			// Price per unit for each single pack: shovel 200 / 4 = 50, shuffle 100 / 3 ≈ 33.3,
			// extra moves 150 / 3 = 50, extra time 140 / 3 ≈ 46.7.
			PowerUpShufflePackPrices = new int[] { 100 };
			PowerUpShufflePackQuantities = new int[] { 3 };
			PowerUpExtraMovesPackPrices = new int[] { 150 };
			PowerUpExtraMovesPackQuantities = new int[] { 3 };
			PowerUpExtraTimePackPrices = new int[] { 140 };
			PowerUpExtraTimePackQuantities = new int[] { 3 };
			// Booster presentation levels rise 5, 17, 23, with the plasma ball unlock at 36. The
			// power-up lines below are not written in level order, so their order says nothing
			// about which level comes first.
			BoosterEnergyPresentationLevel = 5;
			BoosterLightningPresentationLevel = 17;
			BoosterKitesPresentationLevel = 23;
			BoosterPlasmaBallUnlockLevel = 36;
			BoosterPresentationRewardAmount = 3;
			PowerUpColorBombPresentationLevel = 9;
			PowerUpEarthquakePresentationLevel = 13;
			PowerUpWaterfallPresentationLevel = 15;
			PowerUpWindPresentationLevel = 19;
			PowerUpShovelPresentationLevel = 8;
			PowerUpStripesPresentationLevel = 34;
			// Sunshine and Oasis use a MinLevel of 1, the lowest value here, while the other
			// power-ups have fixed presentation levels.
			PowerUpSunshinePresentationMinLevel = 1;
			PowerUpOasisPresentationMinLevel = 1;
			PowerUpSonicWavePresentationMinLevel = 37;
			// The shovel unlocks at 24, sixteen levels after its presentation level of 8. Shuffle
			// unlocks at 28.
			PowerUpShovelUnlockLevel = 24;
			PowerUpShuffleUnlockLevel = 28;
			// Restoring lives costs 115. The power-up bonus level gaining below is 3.
			RestoreLivesPrice = 115;
			PowerUpBonusLevelGaining = 3;
			PowerUpShovelTutorialStringId = 18729;
			// Only PercentOff is set; every other ShopDeal member keeps whatever ShopDeal itself
			// starts with. At 80 percent off, a price of 100 becomes 20.
			StarterPackDeal = new ShopDeal { PercentOff = 80 };
			// Each colour has three chances, one per bet in CasinoSpinButtonBets (1, 4, 10). The
			// mixed int and float literals are all stored as floats.
			CasinoChanceBlue = new[] { 8, 8, 7.2f };
			// Summed over all five colours, the chances per bet column are 13.89, 16.3 and 14.38.
			// They are not normalised to any fixed total.
			CasinoChanceRed = new[] { 3.8f, 5.1f, 5.2f };
			CasinoChanceYellow = new[] { 1.4f, 2.2f, 1.6f };
			CasinoChanceGreen = new[] { 0.65f, 0.95f, 0.35f };
			CasinoChancePurple = new[] { 0.04f, 0.05f, 0.03f };
			// Bet index i selects entry i of every CasinoChance array, so all four arrays must
			// keep three entries.
			CasinoSpinButtonBets = new[] { 1, 4, 10 };
			// Rewards rise as chances fall. Blue pays 3 at the highest chance (8), and purple pays
			// 500 at the lowest (0.04).
			CasinoRewardBlue = 3;
			CasinoRewardRed = 7;
			CasinoRewardYellow = 10;
			CasinoRewardGreen = 25;
			CasinoRewardPurple = 500;
			// An int amount of 500 and a float factor of 0.33 together set how chances drop after
			// daily winnings.
			CasinoDropChancesAfterWinningAmountPerDay = 500;
			CasinoDropChancesFactor = 0.33f;
			// A plain int, 10.
			ChestTime = 10;
			// All four chest tiers share the single NoChestPrices instance rather than each
			// holding its own copy.
			BronzeChestPrices = NoChestPrices;
			SilverChestPrices = NoChestPrices;
			GoldChestPrices = NoChestPrices;
			DiamondChestPrices = NoChestPrices;

			// Obsolete Chest Bonuses
			FreeChestBonuses = new List<ChestBonusConfig>();
			BronzeChestBonuses = new List<ChestBonusConfig>();
			SilverChestBonuses = new List<ChestBonusConfig>();
			GoldChestBonuses = new List<ChestBonusConfig>();

			// One safe list per chest tier, including Diamond, which has no entry in the block
			// above.
			FreeChestBonusesSafe = new List<ChestBonusConfig>();
			// Each safe list is a separate empty object, independent of the obsolete list of the
			// same tier.
			BronzeChestBonusesSafe = new List<ChestBonusConfig>();
			SilverChestBonusesSafe = new List<ChestBonusConfig>();
			GoldChestBonusesSafe = new List<ChestBonusConfig>();
			DiamondChestBonusesSafe = new List<ChestBonusConfig>();

			// Chest Bonuses Weights
			FreeChestBonusesWeights = Array.Empty<float>();
			// Array.Empty<float>() returns one cached empty array, so all five weight members
			// start as the same zero-length instance. Assigning a new array to one of them leaves
			// the others unchanged.
			BronzeChestBonusesWeights = Array.Empty<float>();
			SilverChestBonusesWeights = Array.Empty<float>();
			GoldChestBonusesWeights = Array.Empty<float>();
			DiamondChestBonusesWeights = Array.Empty<float>();

			// The four chest probabilities sum to 5 + 45 + 30 + 10 = 90.
			FreeChestProbability = 5;
			// Read as shares of the 90 total, bronze has half (45 / 90), silver a third, gold
			// about 11 % and free about 5.6 %.
			BronzeChestProbability = 45;
			SilverChestProbability = 30;
			GoldChestProbability = 10;
			// Min and max are both 5 × 5 = 25 seconds, so the interval is fixed until an override
			// splits them.
			MinChestIntervalTime = 5 * 5;
			MaxChestIntervalTime = 5 * 5;
			// One day in seconds: 86400.
			MaxFreeChestIntervalTime = 24 * 3600;
			// 86400 seconds, the same span as MaxFreeChestIntervalTime.
			ConnectCTASessionDuration = 24 * 3600;
			// The call to action shows after every 2 events by name.
			ConnectCTADisplayEachAfterNumEvents = 2;
			// Context-sensitive limits are 30 for coins and 10 for vouchers. The int switch below
			// is set to 1.
			CoinContextSensitiveIAPs = 30;
			VoucherContextSensitiveIAPs = 10;
			AllowMinimalCoinPackInContextSensitiveIAPsOnGameScreen = 1;
			// Four days in seconds: 345600.
			StarterPackTimeSpan = 4 * 24 * 3600;
			// A cooldown of 86400 seconds, a quarter of StarterPackTimeSpan (345600).
			StarterPackAutoShowCooldown = 24 * 3600;
			StarterPackContents = new List<ChestBonusConfig>();
			// The payout amounts for payers and non-payers both default to 1, and the minimum
			// level is 25.
			ShopAdCoinPayoutAmountForNonPayers = 1;
			ShopAdCoinPayoutAmountForPayers = 1;
			ShopAdCoinPayoutMinLevels = 25;
			// Payer and non-payer limits are split into separate members even where they share a
			// default (4 views a day, cooldown 30), so changing one segment leaves the other as it
			// is.
			PayersRewardedVideoShopAdCoinViewsPerDay = 4;
			NonPayersRewardedVideoShopAdCoinViewsPerDay = 4;
			PayersRewardedVideoShopAdCoinCooldown = 30;
			NonPayersRewardedVideoShopAdCoinCooldown = 30;
			// A cache expiration of 60 seconds, as the name states.
			AdvertisementCappedCacheExpirationSeconds = 60;
			PayersRewardedVideoQuestWheelViewsPerDay = 4;
			NonPayersRewardedVideoQuestWheelViewsPerDay = 4;
			PayersRewardedVideoQuestWheelCooldown = 30;
			NonPayersRewardedVideoQuestWheelCooldown = 30;
			// 5 coins, as a plain int. The percentage bonus switch below is a bool.
			RewardedVideoStartLevelRewardCoins = 5;
			RewardedVideoPercentageBonusEnabled = true;
			PayersRewardedVideoStartLevelViewsPerDay = 4;
			NonPayersRewardedVideoStartLevelViewsPerDay = 4;
			PayersRewardedVideoStartLevelCooldown = 30;
			NonPayersRewardedVideoStartLevelCooldown = 30;
			// The probability restriction is written as a fraction (0.15), while the reward
			// percent members further down use whole numbers (10).
			RewardedVideoStartLevelBoosterViewsPerDay = 3;
			RewardedVideoStartLevelBoosterIapProbabilityRestriction = 0.15f;
			// The number of unsuccessful attempts is drawn from the range 4 to 5.
			RewardedVideoStartLevelBoosterNumberOfUnsuccessfulAttempts = new IntRange(4, 5);
			// Four booster types in a list created per Config, so removing one here changes only
			// this instance.
			RewardedVideoStartLevelBoosterAvailableBoosters = new List<BoosterType>() {
				BoosterType.Kites,
				BoosterType.PlasmaBall,
				BoosterType.Energy,
				BoosterType.Lightning,
			};
			// Extra moves from a video need 20 completed levels and allow 2 views a day, with the
			// same 0.15 restriction as boosters.
			RewardedVideoStartLevelExtraMovesMinLevelCompleted = 20;
			RewardedVideoStartLevelExtraMovesViewsPerDay = 2;
			RewardedVideoStartLevelExtraMovesIapProbabilityRestriction = 0.15f;
			// int.MaxValue leaves the upper bound effectively open: 6 or more attempts.
			RewardedVideoStartLevelExtraMovesNumberOfUnsuccessfulAttempts = new IntRange(6, int.MaxValue);
			// At 1.1, this is the only probability restriction above 1.0. The others in this
			// constructor are 0.15 and 0.3.
			RewardedVideoBingoIapProbabilityRestriction = 1.1f;
			RewardedVideoBingoBallsCount = 1;
			// 10000 views a day is far above the other daily view limits set here, which run from
			// 2 to 10.
			RewardedVideoBingoViewsPerDay = 10000;
			RewardedVideoInLevelPowerUpViewsPerDay = 5;
			// 5 × 60 = 300 seconds.
			RewardedVideoInLevelPowerUpCooldown = 5 * 60;
			// 3 ad-enabled attempts, alongside 5 views a day and a 300-second cooldown.
			RewardedVideoInLevelPowerUpMaxAdEnabledAttempts = 3;
			// Fifteen power-up types, each listed once. A List allows duplicates, so a repeated
			// entry would not be rejected here.
			RewardedVideoInLevelPowerValidPowerUps = new List<PowerUpType>() {
				PowerUpType.Shovel,
				PowerUpType.ExtraMoves,
				PowerUpType.ExtraTime,
				PowerUpType.Earthquake,
				PowerUpType.Wind,
				PowerUpType.BombFreeze,
				PowerUpType.Waterfall,
				PowerUpType.Cloud,
				PowerUpType.Oasis,
				PowerUpType.Stripes,
				PowerUpType.FrozenTime,
				PowerUpType.SonicWave,
				PowerUpType.ColorBomb,
				PowerUpType.Shuffle,
				PowerUpType.Sunshine,
			};
			// Resource shipping allows 2 views a day and the island daily offers allow 10. Both
			// use the 0.15 restriction.
			RewardedVideoResourceShippingIapProbabilityRestriction = 0.15f;
			RewardedVideoResourceShippingViewsPerDay = 2;
			RewardedVideoIslandDailyOffersIapProbabilityRestriction = 0.15f;
			RewardedVideoIslandDailyOffersViewsPerDay = 10;
			// Payer video limits: 4 views a day, 30 between views and a 10 percent start-level
			// reward.
			PayersRewardedVideoViewsPerDay = 4;
			PayersRewardedVideoMinTimeBetweenViews = 30;
			PayersRewardedVideoStartLevelRewardPercent = 10;
			PayersRewardedVideoWOFViewsPerDay = 4;
			NonPayersRewardedVideoWOFViewsPerDay = 4;
			PayersRewardedVideoWOFCooldown = 30;
			NonPayersRewardedVideoWOFCooldown = 30;
			RewardedVideoWOFViewsPerLevelAttempt = 4;
			// Need-lives videos restore 1 life for both payers and non-payers.
			PayersRewardedVideoNeedLivesLivesRestored = 1;
			PayersRewardedVideoNeedLivesViewsPerDay = 4;
			NonPayersRewardedVideoNeedLivesViewsPerDay = 4;
			PayersRewardedVideoNeedLivesCooldown = 30;
			NonPayersRewardedVideoNeedLivesCooldown = 30;
			NonPayersRewardedVideoViewsPerDay = 4;
			// Non-payers wait 60 between views, twice the payers' 30.
			NonPayersRewardedVideoMinTimeBetweenViews = 60;
			NonPayersRewardedVideoStartLevelRewardPercent = 10;
			NonPayersRewardedVideoNeedLivesLivesRestored = 1;
			// 0.3 is twice the 0.15 used by the other video restrictions.
			RewardedVideoDailyRewardIapProbabilityRestriction = 0.3f;
			// Each entry allows amounts from 1 up to a cap. InfiniteLives is capped at 1800 while
			// the others allow up to 1000000.
			RewardedVideoDailyRewardDoubledRewards = new List<ChestBonusConfig>() {
				new ChestBonusConfig { Type = ChestBonusType.ResourcesForKB, MinAmount = 1, MaxAmount = 1000000 },
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 1, MaxAmount = 1000000 },
				new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 1, MaxAmount = 1800 },
				new ChestBonusConfig { Type = ChestBonusType.Art, MinAmount = 1, MaxAmount = 1000000 },
				new ChestBonusConfig { Type = ChestBonusType.Tech, MinAmount = 1, MaxAmount = 1000000 },
				new ChestBonusConfig { Type = ChestBonusType.Science, MinAmount = 1, MaxAmount = 1000000 },
			};
			// Multiplier 2 with a limit of 40000. If the limit caps the doubled amount, 15000 × 2
			// = 30000 stays under it, while 25000 × 2 = 50000 goes over.
			ResourceVideoMultiplier = 2;
			ResourceVideoResourceLimit = 40000;
			// Resource videos need 25 completed levels, the same gate many features here use.
			ResourceVideoMinLevels = 25;
			PayersResourceVideoViewsPerDay = 5;
			NonPayersResourceVideoViewsPerDay = 5;
			// 1800 seconds, which is 30 minutes.
			PayersResourceVideoCooldown = 1800;
			NonPayersResourceVideoCooldown = 1800;
			// Three tier lists plus one 100-percent list, each empty and separate.
			CityTier1CompleteRewardBonuses = new List<ChestBonusConfig>();
			CityTier2CompleteRewardBonuses = new List<ChestBonusConfig>();
			CityTier3CompleteRewardBonuses = new List<ChestBonusConfig>();
			City100PercentCompleteRewardBonuses = new List<ChestBonusConfig>();
			// The event-city variants mirror the four regular lists on the lines above.
			EventCityTier1CompleteRewardBonuses = new List<ChestBonusConfig>();
			EventCityTier2CompleteRewardBonuses = new List<ChestBonusConfig>();
			EventCityTier3CompleteRewardBonuses = new List<ChestBonusConfig>();
			EventCity100PercentCompleteRewardBonuses = new List<ChestBonusConfig>();
			// 20 vouchers per stamp, as a plain int.
			KeyBuildingStampVouchersReward = 20;
			// Each array holds one element, which defaults to 0.
			ExistingUserPayoutTier1 = new int[1];
			ExistingUserPayoutTier2 = new int[1];
			ExistingUserPayoutTier3 = new int[1];
			ExistingUserCitiesUnlocked = new int[1];
			ExistingUserPayout100Perecent = new int[1];
			// One empty reward list per named city or event from here on, each a separate
			// instance. A list member that no constructor line assigns keeps its type's default,
			// which is null and not an empty list.
			CityCompleteRewardBonuses = new List<ChestBonusConfig>();
			TransilvaniaCompleteRewardBonuses = new List<ChestBonusConfig>();
			NorthPoleCompleteRewardBonuses = new List<ChestBonusConfig>();
			CancunCompleteRewardBonuses = new List<ChestBonusConfig>();
			EverestCompleteRewardBonuses = new List<ChestBonusConfig>();
			HardEverestCompleteRewardBonuses = new List<ChestBonusConfig>();
			EmeraldGroveCompleteRewardBonuses = new List<ChestBonusConfig>();
			EasterBunnyIslandCompleteRewardBonuses = new List<ChestBonusConfig>();
			EnchantedBlossomValleyCompleteRewardBonuses = new List<ChestBonusConfig>();
			MidsummerMeadowCompleteRewardBonuses = new List<ChestBonusConfig>();
			RoadTripCompleteRewardBonuses = new List<ChestBonusConfig>();
			SummerCampCompleteRewardBonuses = new List<ChestBonusConfig>();
			Transilvania2CompleteRewardBonuses = new List<ChestBonusConfig>();
			NorthPole2CompleteRewardBonuses = new List<ChestBonusConfig>();
			SweetheartIslandCompleteRewardBonuses = new List<ChestBonusConfig>();
			SkiValleyCompleteRewardBonuses = new List<ChestBonusConfig>();
			SerengetiSafariCompleteRewardBonuses = new List<ChestBonusConfig>();
			BigBarrierReefCompleteRewardBonuses = new List<ChestBonusConfig>();
			YucatanCompleteRewardBonuses = new List<ChestBonusConfig>();
			GardenPartyCompleteRewardBonuses = new List<ChestBonusConfig>();
			BBQPartyCompleteRewardBonuses = new List<ChestBonusConfig>();
			SpaceCampCompleteRewardBonuses = new List<ChestBonusConfig>();
			ComicConCompleteRewardBonuses = new List<ChestBonusConfig>();
			Halloween2018CompleteRewardBonuses = new List<ChestBonusConfig>();
			TheSweetShopCompleteRewardBonuses = new List<ChestBonusConfig>();
			SweetheartIsland2CompleteRewardBonuses = new List<ChestBonusConfig>();
			GardenParty2CompleteRewardBonuses = new List<ChestBonusConfig>();
			Route666CompleteRewardBonuses = new List<ChestBonusConfig>();
			MoonLandingCompleteRewardBonuses = new List<ChestBonusConfig>();
			ComicCon2019_CompleteRewardBonuses = new List<ChestBonusConfig>();
			// Some names put an underscore before CompleteRewardBonuses, such as Monsterville2_
			// and BBQParty3_. Code that reads them has to use that exact spelling.
			Monsterville2_CompleteRewardBonuses = new List<ChestBonusConfig>();
			SantaWorkshop2019_CompleteRewardBonuses = new List<ChestBonusConfig>();
			SpaceCamp2CompleteRewardBonuses = new List<ChestBonusConfig>();
			HalloweenCandyFactoryCompleteRewardBonuses = new List<ChestBonusConfig>();
			ChristmasTreeContestCompleteRewardBonuses = new List<ChestBonusConfig>();
			SkiValley2020CompleteRewardBonuses = new List<ChestBonusConfig>();
			EmeraldGrove2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			SerengetiSafari2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			EnchantedBlossomValley2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			Route66EventCity2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			Zoo2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			BackToSchool2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			Birthday7CompleteRewardBonuses = new List<ChestBonusConfig>();
			Halloween2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			HolidayBazar2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			TheSweetShop2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			Nutcracker2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			SkiValley2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			SweetheartIsland2021CompleteRewardBonuses = new List<ChestBonusConfig>();
			InternationalWomensDay2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			FoodFest2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			BunnyIsland2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			BBQParty3_CompleteRewardBonuses = new List<ChestBonusConfig>();
			Route66EventCity2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			SpaceCamp2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			SerengetiSafari2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			PetMonth2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			JackAndTheBeanStalk2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			ComicCon2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			Zoo2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			StateFair2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			SummerCamp2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			BackToSchool2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			Birthday8CompleteRewardBonuses = new List<ChestBonusConfig>();
			CreepyVillage2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			HolidayBazar2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			ChristmasTreeContest2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			SantaWorkshop2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			NewYearsEve2022CompleteRewardBonuses = new List<ChestBonusConfig>();
			SkiValley2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			ValentinesDay2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			EmeraldGrove2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			InternationalWomensDay2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			EggHunt2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			EnchantedBlossomValley2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			NaturalWondersOfTheWorld2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			AlicesAdventuresInWonderland2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			GardenParty2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			FoodFest2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			StateFair2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			ChildrensDay2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			BBQParty2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			GalapagosIslandExplorationCompleteRewardBonuses = new List<ChestBonusConfig>();
			MoonLanding2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			EuroBikeTourCompleteRewardBonuses = new List<ChestBonusConfig>();
			SummerCamp2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			WomensWorldCupCompleteRewardBonuses = new List<ChestBonusConfig>();
			PetMonth2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			BackToSchool2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			Zoo2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			Birthday9CompleteRewardBonuses = new List<ChestBonusConfig>();
			Monsterville2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			Oktoberfest2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			HalloweenCandyFactory2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			HarvestFestivalTimegate2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			JackAndTheBeanStalk2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			OrientExpressTimeGate2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			TheSweetShop2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			SantaWorkshop2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			// Each line here creates its own empty List<ChestBonusConfig>. No two members share a
			// list.
			SouthHemiHolidaysCompleteRewardBonuses = new List<ChestBonusConfig>();
			TwelveDaysOfChristmas2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			SerengetiSafari2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			SkiValley2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			SchoolFieldTrip2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			AncientWonders2023CompleteRewardBonuses = new List<ChestBonusConfig>();
			SweetheartIsland2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			Yellowstone2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			GalapagosIslandExploration2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			SpaceCamp2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			InternationalWomensDay2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			NaturalWondersOfTheWorld2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			EggHunt2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			GardenParty2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			NapaWineValleyCompleteRewardBonuses = new List<ChestBonusConfig>();
			IcelandicVoyageCompleteRewardBonuses = new List<ChestBonusConfig>();
			MekongRiverVoyageCompleteRewardBonuses = new List<ChestBonusConfig>();
			AlicesAdventuresInWonderland2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			PetMonth2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			Aquarium2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			ChildrensDay2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			Route66EventCity2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			BBQParty2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			MoonLanding2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			MidsummerMeadow2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			AroundtheWorldin80Days2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			ComicCon2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			SilkRoad2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			StateFair2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			BackToSchool2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			OrientExpressTimeGate2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			HonoringAncestors2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			Cryptids2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			Birthday10CompleteRewardBonuses = new List<ChestBonusConfig>();
			Halloween2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			Oktoberfest2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			CreepyVillage2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			HalloweenTimeGated2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			OdysseyTimeGated2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			JackAndTheBeanStalk2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			HarvestFestivalTimegate2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			// This is the last per-event list. The travel unlock costs follow.
			Thanksgiving2024CompleteRewardBonuses = new List<ChestBonusConfig>();
			// Tier costs grow 400, 2000, 4000: a factor of 5, then a factor of 2.
			TravelUnlockTier1Cost = 400;
			TravelUnlockTier2Cost = 2000;
			TravelUnlockTier3Cost = 4000;
			// Branch lists for two cities, two branches each, all empty.
			BigBarrierReefBranch1CompleteRewardBonuses = new List<ChestBonusConfig>();
			BigBarrierReefBranch2CompleteRewardBonuses = new List<ChestBonusConfig>();
			YucatanBranch1CompleteRewardBonuses = new List<ChestBonusConfig>();
			YucatanBranch2CompleteRewardBonuses = new List<ChestBonusConfig>();
			// A fixed cut-off timestamp; changing it moves the boundary for which players it
			// applies to.
			LongestStreakIntroduceDate = new System.DateTime(2023, 10, 12);
			// Everest uses level pack 4. The other three cities here use 1.
			EverestLevelPack = 4;
			HardEverestLevelPack = 1;
			BigBarrierReefLevelPack = 1;
			YucatanLevelPack = 1;
			// -1 stands for "per level", as the trailing comment notes.
			EventPopupFrequency = -1; // Per level
			// 15 × 60 = 900 seconds.
			EventPopupShowAgainTimer = 15 * 60;
			// Voucher rewards and weights are paired by index: 5 vouchers with weight 24, 10 with
			// 14, 20 with 4, for a total weight of 42.
			LotteryVoucherRewards = new[] { 5, 10, 20 };
			LotteryVoucherPackWeights = new[] { 24, 14, 4 };
			// Booster entries default to twice the weight of power-up entries: 2 against 1.
			LotteryDefaultBoosterWeight = 2;
			LotteryDefaultPowerUpWeight = 1;
			// Small, medium and large weights of 19, 9 and 2 pair with rewards of 50, 100 and 300
			// coins.
			LotteryCoinPackWeightSmall = 19;
			LotteryCoinPackWeightMedium = 9;
			LotteryCoinPackWeightLarge = 2;
			LotterySmallCoinPackReward = 50;
			LotteryMediumCoinPackReward = 100;
			LotteryLargeCoinPackReward = 300;
			// The initial coin pack reward (100) equals LotteryMediumCoinPackReward.
			LotteryInitialCoinPackReward = 100;
			// The resource pack weights 24, 14, 4 repeat LotteryVoucherPackWeights and also sum to
			// 42.
			LotteryDefaultResourcePackWeightSmall = 24;
			LotteryDefaultResourcePackWeightMedium = 14;
			LotteryDefaultResourcePackWeightLarge = 4;
			// This 7 counts days. GiftExpirationTime holds the same span as 604800 seconds, so
			// mind the unit when comparing the two.
			GiftRequestDaysToLive = 7;
			FriendsInRequestList = 5;
			ShowRequestsFromSameFriend = 1;
			// The gift, request and overall inbox limits all default to 50.
			InboxGiftLimit = 50;
			InboxRequestLimit = 50;
			InboxLimit = 50;
			// Three special booster packs, each starting as an empty list.
			SpecialBoosterPack1 = new List<ChestBonusConfig>();
			SpecialBoosterPack2 = new List<ChestBonusConfig>();
			SpecialBoosterPack3 = new List<ChestBonusConfig>();
			// Both completion reward lists start empty. The weekend getaway level pack is 1.
			MutableEventCompletionRewards = new List<ChestBonusConfig>();
			WeekendGetawayCompletionRewards = new List<ChestBonusConfig>();
			// Level pack 1, as used for most cities above.
			WeekendGetawayLevelPack = 1;
			// A concurrent dictionary, unlike the other per-city maps in this constructor.
			PuzzleEventConfigs = new ConcurrentDictionary<City, ScreensAndDialogs.Map.PuzzleEventConfig>();
			// Three purchasable durations, in the order 7, 5 and 3 days.
			PuzzlePurchasingProvidedDuration = new List<TimeSpan> { TimeSpan.FromDays(7), TimeSpan.FromDays(5), TimeSpan.FromDays(3) };
			// A price of 200 for any of the three durations.
			PuzzlePurchasingPrice = 200;
			// These thresholds are TimeSpan values, unlike the int seconds used elsewhere. Both
			// are 12 hours.
			PuzzleTimerHighlightThreshold = TimeSpan.FromHours(12);
			PuzzleEndingNotificationThreshold = TimeSpan.FromHours(12);
			// The bounds are in seconds: from 900 (15 minutes) to 86400 (24 hours).
			PuzzlePurchaseNotificationThreshold = new IntRange((int)TimeSpan.FromMinutes(15).TotalSeconds, (int)TimeSpan.FromHours(24).TotalSeconds);
			// The event name is a literal string.
			CascadeEventName = "CascadeEvent";
			// Twelve thresholds paired with entries of CascadeEventRewards, which starts empty.
			CascadeEventThresholds = new[] { 100, 200, 250, 350, 200, 300, 400, 550, 500, 600, 700, 1020 };
			CascadeEventRewards = new List<RewardList>();
			// 25 completed levels gate the cascade event.
			CascadeEventMinLevelsCompleted = 25;
			FTUECascadeEventEnabled = true;
			// Sixteen thresholds, four more than CascadeEventThresholds. Like that array, the
			// values are not sorted overall (350 is followed by 100), so nothing can assume
			// ascending order.
			FTUECascadeEventThresholds = new[] { 50, 100, 200, 350, 100, 300, 200, 450, 200, 300, 400, 500, 400, 450, 500, 600 };
			// A list of lists that starts empty, with one inner list per reward slot once it is
			// filled.
			FTUECascadeEventRewards = new List<List<ChestBonusConfig>>();
			FTUECascadeEventCollectedMarble = ItemKind.Marble4;
			FTUECascadeEventActivationLevel = 1;
			// Three days in seconds: 259200.
			FTUECascadeEventDuration = TimeSpan.FromDays(3).TotalSeconds.Round();
			FTUEBingoEnabled = true;
			// Bingo activates at level 22, the same value as BingoMinLevelsCompleted.
			FTUEBingoActivationLevel = 22;
			FTUEBingoGiftBallsRewardAmount = 2;
			// 3 rounds, matching the three reward lists below.
			FTUEBingoRounds = 3;
			FTUEBingoDuration = TimeSpan.FromDays(3).TotalSeconds.Round();
			// Three reward lists, matching FTUEBingoRounds = 3.
			FTUEBingoReward = new List<List<ChestBonusConfig>> {
				new List<ChestBonusConfig>{
					// Timed rewards use seconds, as in TimeTrialRewards, which passes
					// TotalSeconds. 1800 is 30 minutes.
					new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 1800, MaxAmount = 1800 },
				},
				new List<ChestBonusConfig>{
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
				},
				new List<ChestBonusConfig>{
					new ChestBonusConfig { Type = ChestBonusType.Earthquake, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1 },
				},
			};
			// The tournament activates at level 16 with a local leaderboard of 30.
			FTUETournamentActivationLevel = 16;
			FTUETournamentLocalLeaderboardSize = 30;
			FTUETournamentName = "FTUETournament0";
			FTUETournamentDuration = TimeSpan.FromDays(3).TotalSeconds.Round();
			// An empty reward config built by its own constructor, unlike
			// TournamentDefaultRewardConfig, which lists rewards per place.
			FTUETournamentRewardConfig = new TournamentRewardConfig();
			// Travel Jar
			TravelJarDuration = 4 *24 * 3600;
			TravelJarDefaultReward = 20;
			// The minimum balance (300) sits below the maximum (500). The default reward is 20.
			TravelJarMinimumBalance = 300;
			TravelJarMaximumBalance = 500;
			TravelJarShowToPayer = 1;
			TravelJarShowToNonPayer = 1;
			// 1 withdraw. The four dialog triggers below are int switches set to 1.
			TravelJarMaxWithdraws = 1;
			TravelJarEnableFullJarDialogTrigger = 1;
			TravelJarEnablePurchasableDialogTrigger = 1;
			TravelJarEnableStartDialogTrigger = 1;
			TravelJarEnableTimedDialogTrigger = 1;
			TravelJarSilentTimerAfterWithdraw = 1000;
			TravelJarSilentTimerAfterExpiration = 1000;
			// One day in seconds: 86400.
			TravelJarShowRemainingTimeAt = 24 * 3600;
			// The last 20 levels are excluded, and the multiplier limit is 999.
			BuildingRushExcludeLastLevelsCount = 20;
			// The multiplier limit of 999 and the 3 minimum completed levels are plain ints.
			BuildingRushMultiplierLimit = 999;
			BuildingRushMinLevelsCompleted = 3;
			BuildingRushEnableMove = 1;
			BuildingRushKeepStreak = 1;
			// A bool badge switch. The minimum of 80 completed levels matches
			// TrialLifeLifterMinLevelsCompleted.
			VIPAccountIAPBadgeEnabled = true;
			VIPAccountMinLevelsCompleted = 80;
			// Duplicate bonus types with different amounts act as separate reward options.
			VIPAccountBasicRewards = new List<ChestBonusConfig>() {
				new ChestBonusConfig(ChestBonusType.Tech, 5000),
				new ChestBonusConfig(ChestBonusType.Science, 5000),
				new ChestBonusConfig(ChestBonusType.Art, 5000),
				new ChestBonusConfig(ChestBonusType.Tech, 10000),
				new ChestBonusConfig(ChestBonusType.Science, 10000),
				new ChestBonusConfig(ChestBonusType.Art, 10000),
			};
			// Medium rewards mix boosters, power-ups and 50 coins through the two-argument
			// constructor, not the MinAmount and MaxAmount initializers.
			VIPAccountMediumRewards = new List<ChestBonusConfig>() {
				new ChestBonusConfig(ChestBonusType.Stripes, 1),
				new ChestBonusConfig(ChestBonusType.Energy, 2),
				new ChestBonusConfig(ChestBonusType.ExtraMoves, 1),
				new ChestBonusConfig(ChestBonusType.Shovel, 1),
				new ChestBonusConfig(ChestBonusType.Coins, 50),
			};
			VIPAccountAdvancedRewards = new List<ChestBonusConfig>() {
				new ChestBonusConfig(ChestBonusType.Lightning, 1),
				new ChestBonusConfig(ChestBonusType.Energy, 3),
				new ChestBonusConfig(ChestBonusType.Earthquake, 1),
				new ChestBonusConfig(ChestBonusType.ColorBomb, 1),
				new ChestBonusConfig(ChestBonusType.Coins, 100),
			};
			// InfiniteKites uses 1800, which is 30 minutes if read as seconds like the other timed
			// rewards.
			VIPAccountHighRewards = new List<ChestBonusConfig>() {
				new ChestBonusConfig(ChestBonusType.Lightning, 2),
				new ChestBonusConfig(ChestBonusType.Earthquake, 2),
				new ChestBonusConfig(ChestBonusType.Shovel, 3),
				new ChestBonusConfig(ChestBonusType.ExtraMoves, 3),
				new ChestBonusConfig(ChestBonusType.InfiniteKites, 1800),
			};
			// InfiniteLives appears twice, at 1800 and at 3600, as two separate reward options.
			VIPAccountPremiumRewards = new List<ChestBonusConfig>() {
				new ChestBonusConfig(ChestBonusType.InfiniteLives, 1800),
				new ChestBonusConfig(ChestBonusType.InfiniteEnergy, 1800),
				new ChestBonusConfig(ChestBonusType.InfiniteLives, 3600),
				new ChestBonusConfig(ChestBonusType.InfiniteLightning, 1800),
			};
			// The five base chances sum to 35 + 25 + 20 + 15 + 5 = 100.
			VIPAccountBaseBasicRewardChance = 35f;
			VIPAccountBaseMediumRewardChance = 25f;
			VIPAccountBaseAdvancedRewardChance = 20f;
			VIPAccountBaseHighRewardChance = 15f;
			VIPAccountBasePremiumRewardChance = 5f;
			// A drop value of 5, equal to the premium base chance. The maximum lose count is 6.
			VIPAccountChanceDropValue = 5f;
			VIPAccountMaxLoseCount = 6;
			VIPAccountExtraLivesCount = 1;
			// Both repurchase and flash badge times are three days: 259200 seconds.
			VIPAccountRepurchaseBeforeEventEndTimeSpan = TimeSpan.FromDays(3).TotalSeconds.Round();
			VIPAccountFlashBadgeWhenTimeLeft = TimeSpan.FromDays(3).TotalSeconds.Round();
			// At 20 percent, a 10000 resource amount would grow to 12000.
			VIPAccountResourceBoostPercent = 20;
			// 11 levels per trial.
			TimeTrialLevels = 11;
			// 90 minutes is 5400 seconds. The cooldown below is 72 h, which is 259200 seconds.
			TimeTrialDuration = TimeSpan.FromMinutes(90).TotalSeconds.Round();
			TimeTrialCooldown = TimeSpan.FromHours(72).TotalSeconds.Round();
			// Time trials need 40 completed levels.
			TimeTrialMinLevelsCompleted = 40;
			// ExtraLives1 gets three days as seconds (259200). Earthquake gets a count of 1.
			TimeTrialRewards = new List<ChestBonusConfig> {
				new ChestBonusConfig(ChestBonusType.ExtraLives1, TimeSpan.FromDays(3).TotalSeconds.Round()),
				new ChestBonusConfig(ChestBonusType.Earthquake, 1),
			};
			// 1 life as the lives-count activation value.
			TimeTrialLivesCountActivation = 1;
			// 50 minutes is 3000 seconds.
			TimeTrialUptimeActivation = TimeSpan.FromMinutes(50).TotalSeconds.Round();
			// The restricted level range runs from 1 to 30.
			TimeTrialRestrictMinLevel = 1;
			TimeTrialRestrictMaxLevel = 30;
			// 9500 resources per level and a 75 percent threshold.
			TimeTrialAssumeResourcePerLevelReward = 9500;
			TimeTrialKbResourcesPercentThreshold = 75;
			// 10 minutes is 600 seconds. The restore lives count is 1.
			TimeTrialFireLocalNotificationAfterTimeout = TimeSpan.FromMinutes(10).TotalSeconds.Round();
			TimeTrialRestoreLivesCount = 1;
			// Up to 100 awards.
			WelcomeBackGiftMaxAwards = 100;
			// Each of the four reward groups starts on a lapsed day (4, 8, 14, 22), and each has
			// separate level, KB and unknown lists.
			WelcomeBackGiftRewards1LapsedStartDay = 4;
			// An empty collection initializer { } produces the same empty list as new
			// List<ChestBonusConfig>().
			WelcomeBackGiftRewards1LapsedStuckOnLevel = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards1LapsedStuckOnKB = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards1LapsedStuckOnUnknown = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards2LapsedStartDay = 8;
			WelcomeBackGiftRewards2LapsedStuckOnLevel = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards2LapsedStuckOnKB = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards2LapsedStuckOnUnknown = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards3LapsedStartDay = 14;
			WelcomeBackGiftRewards3LapsedStuckOnLevel = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards3LapsedStuckOnKB = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards3LapsedStuckOnUnknown = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards4LapsedStartDay = 22;
			WelcomeBackGiftRewards4LapsedStuckOnLevel = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards4LapsedStuckOnKB = new List<ChestBonusConfig> { };
			WelcomeBackGiftRewards4LapsedStuckOnUnknown = new List<ChestBonusConfig> { };
			// Begin and End are the same instant, so the range is empty until remote configuration
			// supplies real dates.
			TournamentUnlockRange = new UnlockRange { Begin = new System.DateTime(666, 06, 06), End = new System.DateTime(666, 06, 06) };
			// Tournaments need 25 completed levels. The name defaults to "DEFAULT".
			TournamentMinLevelsCompleted = 25;
			TournamentName = "DEFAULT";
			// An int kill switch set to 1.
			TournamentKillSwitch = 1;
			// 15 × 60 = 900 seconds.
			TournamentScoresRefreshMinInterval = 15 * 60;
			// The refresh before showing the leaderboard waits a minimum of 5, far shorter than
			// the general 900.
			TournamentScoresRefreshBeforeShowLeaderboardMinInterval = 5;
			TournamentLocalLeaderboardSize = 20;
			// Promotion and demotion rank counts are 2, 4, 4 and 6, each a separate member.
			TournamentLeagueAndSubLeaguePromotionRankCount = 2;
			TournamentLeaguePromotionRankCount = 4;
			TournamentSubLeaguePromotionAndDemotionRankCount = 4;
			TournamentLeagueAndSubLeagueDemotionRankCount = 6;
			// The starting league equals the lowest league (1). The highest is 5.
			TournamentStartingLeague = 1;
			TournamentHighestLeague = 5;
			TournamentLowestLeague = 1;
			// A grace period of 300 and a request timeout of 10.
			TournamentGracePeriodLength = 300;
			TournamentHttpRequestTimeout = 10;
			// Percentage stated in whole numbers, 0 to 100.
			TournamentSubLeague101Percentage = 50;
			TournamentSubLeague101MinLevels = 10;
			// 100000 is the same unfair score amount used for the EoC and team tournaments.
			TournamentUnfairScoreAmount = 100000;
			// Coins halve from 200 to 100 to 50 across the top three places. The consolation prize
			// drops to 20 coins and 1 Energy.
			TournamentDefaultRewardConfig = new TournamentRewardConfig {
				FirstPlaceReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 200, MinAmount = 200 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MaxAmount = 2, MinAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.PlasmaBall, MaxAmount = 2, MinAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MaxAmount = 2, MinAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Energy, MaxAmount = 2, MinAmount = 2 },
				},
				SecondPlaceReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 100, MinAmount = 100 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.PlasmaBall, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Energy, MaxAmount = 1, MinAmount = 1 },
				},
				ThirdPlaceReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 50, MinAmount = 50 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Energy, MaxAmount = 1, MinAmount = 1 },
				},
				ConsolationReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 20, MinAmount = 20 },
					new ChestBonusConfig { Type = ChestBonusType.Energy, MaxAmount = 1, MinAmount = 1 },
				},
			};
			// Keyed by an int league number and starting empty.
			TournamentRewardConfigsPerLeague = new Dictionary<int, TournamentRewardConfig>();
			// Seven days in seconds: 604800.
			EoCTournamentDuration = TimeSpan.FromDays(7).TotalSeconds.Round();
			// An int kill switch set to 1. The unfair score amount is 100000, as in the regular
			// tournament.
			EoCTournamentKillSwitch = 1;
			EoCTournamentUnfairScoreAmount = 100000;
			// A grace period of 180, shorter than the regular tournament's 300.
			EoCTournamentGracePeriodLength = 180;
			// A local leaderboard of 15, against 20 for the regular tournament.
			EoCTournamentLocalLeaderboardSize = 15;
			EoCTournamentScoresRefreshBeforeShowLeaderboardMinInterval = 5;
			EoCTournamentHttpRequestTimeout = 10;
			// 900 seconds, which is 15 minutes, matching TournamentScoresRefreshMinInterval.
			EoCTournamentScoresRefreshMinInterval = 900; // 15.Min()
			// Fifteen entries, each giving the difficulty of one tournament level in order.
			EoCTournamentDifficultyCurve = new[] { 3, 2, 2, 3, 4, 3, 5, 3, 3, 4, 3, 4, 3, 2, 4 };
			// Two days in seconds: 172800.
			EoCTournamentDisablingTimeBeforeCityRelease = TimeSpan.FromDays(2).TotalSeconds.Round();
			// Coins fall 150, 100, 50 from first to third place. The consolation prize has no
			// coins, only one Energy.
			EoCTournamentDefaultRewardConfig = new TournamentRewardConfig {
				FirstPlaceReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MaxAmount = 3, MinAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Earthquake, MaxAmount = 3, MinAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 150, MinAmount = 150 },
				},
				SecondPlaceReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Wind, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Energy, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 100, MinAmount = 100 },
				},
				ThirdPlaceReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Earthquake, MaxAmount = 1, MinAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Coins, MaxAmount = 50, MinAmount = 50 },
				},
				ConsolationReward = new List<ChestBonusConfig> {
					new ChestBonusConfig { Type = ChestBonusType.Energy, MaxAmount = 1, MinAmount = 1 },
				},
			};
			// The per-league map is keyed by int and starts empty, like
			// TournamentRewardConfigsPerLeague.
			EoCTournamentRewardConfigsPerLeague = new Dictionary<int, TournamentRewardConfig>();
			TeamTournamentKillSwitch = 1;
			// Team size × team count gives 30 × 20 = 600 players.
			TeamTournamentTeamSize = 30;
			// 20 teams. The minimum leaderboard size below is 10.
			TeamTournamentTeamCount = 20;
			TeamTournamentMinLeaderboardSize = 10;
			// Three days in seconds: 259200.
			TeamTournamentDuration = TimeSpan.FromDays(3).TotalSeconds.Round();
			TeamTournamentName = "DEFAULT";
			TeamTournamentMinLevelsCompleted = 25;
			// The goal type defaults to Level.
			TeamTournamentGoalType = Tournament.TournamentGoalType.Level;
			TeamTournamentScoresRefreshMinInterval = 15 * 60;
			TeamTournamentScoresRefreshBeforeShowLeaderboardMinInterval = 5;
			TeamTournamentGracePeriodLength = 300;
			TeamTournamentHttpRequestTimeout = 10;
			TeamTournamentUnfairScoreAmount = 100000;
			// Empty range, like TournamentUnlockRange.
			TeamTournamentRegistrationRange = new UnlockRange { Begin = new System.DateTime(666, 06, 06), End = new System.DateTime(666, 06, 06) };
			// Maps league number to the minimum level threshold: league 1 from 0, league 2 from
			// 71, league 3 from 120.
			TeamTournamentLeagueLevelThresholds = new Dictionary<int, int> {
				[1] = 0,
				[2] = 71,
				[3] = 120
			};
			// Team and player rewards each have a default plus an int-keyed per-league map. Every
			// default here is an empty TournamentRewardConfig.
			TeamTournamentDefaultTeamRewardConfig = new TournamentRewardConfig();
			TeamTournamentTeamRewardConfigsPerLeague = new Dictionary<int, TournamentRewardConfig>();
			TeamTournamentDefaultPlayerRewardConfig = new TournamentRewardConfig();
			TeamTournamentPlayerRewardConfigsPerLeague = new Dictionary<int, TournamentRewardConfig>();
			// A bool switch set to true.
			UseNewTournamentNames = true;
			GameBoxTimeBetweenDownloadMessagesRequests = 300;
			// 40 percent, as a whole number.
			PayerPropensityCutoverPercent = 40;
			// An earthquake destroys 5 by name.
			EarthquakePowerUpDestroyCount = 5;
			NewBehaviourForPowerUpHelperEnabled = 1;
			// Both Sydney behaviour values are 2.
			SydneyArrivalBehavior = 2;
			SydneyHHBehavior = 2;
			// Bomb tips show at level 4 and lightning tips at level 5.
			ShowSpawnBombTipLevel = 4;
			ShowSpawnLightningTipLevel = 5;
			// DateTime.MaxValue puts the test date out of reach of any real timestamp.
			CityConfigABTestDate = DateTime.MaxValue;
			// The first base-name map is keyed by City and the second by string. Both start empty.
			CityConfigBaseNames = new Dictionary<City, string>();
			ReskinnableCityConfigBaseNames = new Dictionary<string, string>();
			CommunityGoalMinLevelsCompleted = 25;
			// The surprise reward cooldown runs from 4 to 7.
			SurpriseRewardCooldownFrom = 4;
			SurpriseRewardCooldownTo = 7;
			DecorativeEventMinLevelsCompleted = 25;
			// An int IAP type of 1 for the multiplier.
			DecorativeEventMultiplierIAPType = 1;
			// 24 h is 86400 seconds. The trial multiplier below runs for 2 h, which is 7200
			// seconds.
			DecorativeEventMultiplierPaidIncreaseTimerFor = 24 * 3600;
			// The trial lasts 7200 seconds, a twelfth of the 86400-second paid increase.
			DecorativeEventTrialMultiplierActiveTime = 2 * 3600;
			// One entry, 0, so the length is 1. DecorativeEventLiteThresholds below is empty, with
			// length 0.
			DecorativeEventThresholds1Stage = new[] { 0 };
			DecorativeEventSpotHelperDelay = 2f;
			DecorativeEventLiteMinLevelsCompleted = 25;
			DecorativeEventLiteMultiplierIAPType = 1;
			DecorativeEventLiteMultiplierPaidIncreaseTimerFor = 24 * 3600;
			DecorativeEventLiteTrialMultiplierActiveTime = 2 * 3600;
			// Both Lite arrays are the shared cached empty int array from Array.Empty<int>().
			DecorativeEventLiteThresholds = Array.Empty<int>();
			DecorativeEventLiteAttentionSpots = Array.Empty<int>();
			// A bool set to true. Marble events need 25 completed levels.
			MarbleEventCanStart = true;
			MarbleEventMinLevelsCompleted = 25;
			MarbleEventStage4Reward = new List<ChestBonusConfig>();
			// 3 personal goal stages.
			PacmanPersonalGoalStageCount = 3;
			RUEPersonalGoalEventName = "RUEPersonalGoal";
			RUEPersonalGoalEnabled = 1;
			RUEPersonalGoalDuration = TimeSpan.FromDays(3).TotalSeconds.Round();
			// Three thresholds rising 200, 600, 1300.
			RUEPersonalGoalThresholds = new int[] { 200, 600, 1300 };
			RUEPersonalGoalMinLevelsCompleted = 25;
			// A bool, set to true.
			RUEPersonalGoalBlocksEvents = true;
			RUEPersonalGoalStage1Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Earthquake, MinAmount = 1, MaxAmount = 1 },
			};
			RUEPersonalGoalStage2Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Wind, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Sunshine, MinAmount = 1, MaxAmount = 1 },
			};
			// Stage 3 and stage 4 hold the same four rewards but are separate lists, so editing
			// one leaves the other unchanged.
			RUEPersonalGoalStage3Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 3600, MaxAmount = 3600 },
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 50, MaxAmount = 50 },
				new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1 },
			};
			// InfiniteLives 3600 is one hour if read as seconds.
			RUEPersonalGoalStage4Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 3600, MaxAmount = 3600 },
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 50, MaxAmount = 50 },
				new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1 },
			};
			// 45 days in seconds: 3888000.
			RUEPersonalGoalNeccessaryAbsence = TimeSpan.FromDays(45).TotalSeconds.Round();
			// An int switch set to 1. The duration is four days: 345600 seconds.
			FTUEPersonalGoalEnabled = 1;
			FTUEPersonalGoalDuration = TimeSpan.FromDays(4).TotalSeconds.Round();
			// Each FTUE threshold sits above the matching RUE threshold: 300 against 200, 800
			// against 600, 1500 against 1300.
			FTUEPersonalGoalThresholds = new[] { 300, 800, 1500 };
			FTUEPersonalGoalActivationLevel = 6;
			FTUEPersonalGoalStage1Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
			};
			FTUEPersonalGoalStage2Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Earthquake, MinAmount = 1, MaxAmount = 1 },
			};
			FTUEPersonalGoalStage3Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 50, MaxAmount = 50 }
			};
			// A separate copy of the stage 3 contents.
			FTUEPersonalGoalStage4Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 50, MaxAmount = 50 }
			};
			// Rule 2, value 25 and 25 completed levels.
			LiveOpsLiteRule = 2;
			LiveOpsLiteValue = 25;
			LiveOpsLiteMinLevelsCompleted = 25;
			// 3 × 3600 = 10800 seconds.
			PreLevelBoosterHighlightCooldown = 3 * 3600;
			// One shovel, in a list of its own.
			SecretBranchRewardKeyWest = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
			};
			// 48 h = 172800 seconds and 3 h = 10800 seconds. The cooldown below is 14 days, which
			// is 1209600 seconds.
			TrialLifeLifterTrialOfferDuration = 48 * 3600;
			TrialLifeLifterExpirationSaleDuration = 3 * 3600;
			TrialLifeLifterCooldown = 14 * 24 * 3600;
			// Discount tier 1 and WoF tier 2. Free WoF is a bool.
			TrialLifeLifterDiscountTier = 1;
			TrialLifeLifterHasFreeWoF = true;
			TrialLifeLifterWoFTier = 2;
			// 80 completed levels, the same as VIPAccountMinLevelsCompleted.
			TrialLifeLifterMinLevelsCompleted = 80;
			TrialLifeLifterNewPlayerTimeStamp = new DateTime(2022, 01, 01);
			// -1 is used for both lives triggers.
			TrialLifeLifterActivateWhenLivesLeft = -1;
			TrialLifeLifterActivateWhenLivesSpent = -1;
			// The last-chance and flash badge values are both 86400. The promo shows after 3600.
			TrialLifeLifterLastChanceExpirationDuration = 24 * 3600;
			TrialLifeLifterFlashBadgeWhenTimeLeft = 24 * 3600;
			TrialLifeLifterShowPromoAfterTimePassed = 3600;
			LegacyBoardUpdates = true;
			// 8 pairs make 16 cards when each pair is two cards.
			MemoryGamePairCount = 8;
			// The bonus card cooldown runs from 50 to 100.
			MemoryGameBonusCardCooldownFrom = 50;
			MemoryGameBonusCardCooldownTo = 100;
			MemoryGameBonusPool = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 1, MaxAmount = 1 }
			};
			// Weights pair by index with MemoryGameBonusPool: Shovel 1, Energy 2, Shuffle 3, out
			// of a total of 6.
			MemoryGameBonusWeights = new[] { 1f, 2f, 3f };
			// A plain int, 2.
			MemoryGameTryWithFirstBonusCard = 2;
			BackpackMinLevelsCompleted = 25;
			// The exclusive backpack map is keyed by City and starts empty.
			ExclusiveBackpack = new Dictionary<City, ExclusiveBackpackConfig>();
			// These three values are hours, unlike the second-based durations elsewhere: 48, 48
			// and 24.
			TicketManiaHardCodedOffsetFromScheduledHours = 48;
			TicketManiaHardCodedDurationHours = 48;
			TicketManiaHardCodedGracePeriodDurationHours = 24;
			TicketManiaNewDynamicChancesEnabled = true;
			// Set through an object initializer with LeftBound 3500 and RightBound 7000, not
			// through the two-argument constructor used by the level ranges.
			TicketManiaBalancePenaltyRange = new IntRange { LeftBound = 3500, RightBound = 7000 };
			// Five level ranges, each inclusive of both bounds as written, running from 0 to 9999
			// without gaps.
			TicketManiaLevelRanges = new List<IntRange> {
				new IntRange(0, 25),
				new IntRange(26, 38),
				new IntRange(39, 50),
				new IntRange(51, 61),
				new IntRange(62, 9999)
			};
			// The two event ranges leave a gap between 1604 and 3211.
			TicketManiaEventRanges = new List<IntRange> {
				new IntRange(0, 1604),
				new IntRange(3211, 999999)
			};
			// Five values in each props list, one per entry of TicketManiaLevelRanges.
			TicketManiaUpperProps = new List<float> { 15, 11, 10, 5, 0.1f };
			// Each lower value sits at or below the upper value at the same index. The last
			// entries are equal, at 0.1.
			TicketManiaLowerProps = new List<float> { 4, 3, 2, 1, 0.1f };
			// Built by its own parameterless constructor.
			AvatarsConfig = new Avatars.AvatarsConfig();
			// The golden offer lasts 3 hours, and the tutorial golden offer lasts 1 hour.
			TicketManiaGoldenOfferDuration = TimeSpan.FromHours(3);
			TicketManiaTutorialGoldenOfferDuration = TimeSpan.FromHours(1);
			ExtraLivesBoostNotificationsEnabled = true;
			MegaExtraLivesBoostNotificationsEnabled = true;
			MegaExtraLivesBoost6NotificationsEnabled = true;
			// Costs pair by index with the day durations below: 130 for 1 day, 370 for 3 days, 820
			// for 7 days.
			ExtraLivesBoostPackCosts = new[] { 130, 370, 820 };
			// The cost per day falls for longer packs: 130 / 1 = 130, 370 / 3 ≈ 123.3, 820 / 7 ≈
			// 117.1.
			ExtraLivesBoostPackDayDurations = new[] { 1, 3, 7 };
			// Inside this class, plain Config would mean the enclosing type, so the
			// BuildYourIsland qualifier picks the other type of the same name.
			BuildYourIslandConfig = new BuildYourIsland.Config();
			// Order sets priority; the first entry is preferred.
			NewHighlightsPriority = new List<PowerUpType> {
				PowerUpType.ColorBomb, PowerUpType.FrozenTime, PowerUpType.SonicWave, PowerUpType.Waterfall,
				PowerUpType.BombFreeze, PowerUpType.Wind, PowerUpType.Sunshine, PowerUpType.Oasis,
				PowerUpType.Earthquake, PowerUpType.Cloud, PowerUpType.Shovel, PowerUpType.Shuffle, PowerUpType.Stripes
			};
			// Same power-ups as NewHighlightsPriority, but with Stripes moved up to fifth place.
			NewHighlightsSimplifyPriority = new List<PowerUpType> {
				PowerUpType.ColorBomb, PowerUpType.FrozenTime, PowerUpType.SonicWave, PowerUpType.Waterfall,
				PowerUpType.Stripes, PowerUpType.BombFreeze, PowerUpType.Wind, PowerUpType.Sunshine,
				PowerUpType.Oasis, PowerUpType.Earthquake, PowerUpType.Cloud, PowerUpType.Shovel, PowerUpType.Shuffle
			};
			NewHighlightsWrongMoveCrashlyticsReportEnabled = true;
			// Every moves-left highlight here defaults to 5.
			NewHighlightsShovelMovesLeft = 5;
			NewHighlightsEarthquakeMovesLeft = 5;
			NewHighlightsWindMovesLeft = 5;
			NewHighlightsWaterfallMovesLeft = 5;
			NewHighlightsColorBombMovesLeft = 5;
			NewHighlightsCloudDesertMovesLeft = 5;
			NewHighlightsSunshineMovesLeft = 5;
			NewHighlightsSonicWaveMovesLeft = 5;
			NewHighlightsStripesMovesLeft = 5;
			// Shuffle, Oasis and simplifying Stripes each use a range of 6 to 10.
			NewHighlightsShuffleMovesLeftMin = 6;
			NewHighlightsShuffleMovesLeftMax = 10;
			NewHighlightsShufflePossibleBoardMovesLeft = 2;
			NewHighlightsOasisMovesLeftMin = 6;
			NewHighlightsOasisMovesLeftMax = 10;
			NewHighlightsSimplifyingStripesMovesLeftMin = 6;
			NewHighlightsSimplifyingStripesMovesLeftMax = 10;
			// 1 move until a desert is generated and 2 deep deserts left.
			NewHighlightsOasisMovesLeftUntilDesertGenerated = 1;
			NewHighlightsOasisDeepDesertsLeft = 2;
			// Every bomb-ticks highlight defaults to 5.
			NewHighlightsShovelBombTicksLeft = 5;
			NewHighlightsEarthquakeBombTicksLeft = 5;
			NewHighlightsBombFreezeBombTicksLeft = 5;
			NewHighlightsWaterfallBombTicksLeft = 5;
			NewHighlightsSonicWaveBombTicksLeft = 5;
			NewHighlightsColorBombBombTicksLeft = 5;
			NewHighlightsWindBombTicksLeft = 5;
			// Seven per-round reward lists. Each round adds one item to the previous round's
			// rewards.
			BingoReward = new List<List<ChestBonusConfig>> {
				new List<ChestBonusConfig> { // first round
					// Energy 3 opens every round's list, yet each list is its own object, so
					// changing round one leaves the later copies unchanged.
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
				},
				new List<ChestBonusConfig> { // second round
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
				},
				new List<ChestBonusConfig> { // third round
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 },
				},
				new List<ChestBonusConfig> { // fourth round
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 },
				},
				new List<ChestBonusConfig> { // fifth round
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 100, MaxAmount = 100 },
				},
				new List<ChestBonusConfig> { // sixth round
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 100, MaxAmount = 100 },
					new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 3, MaxAmount = 3 },
				},
				new List<ChestBonusConfig> { // seventh round
					new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
					new ChestBonusConfig { Type = ChestBonusType.Stripes, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 2, MaxAmount = 2 },
					new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 100, MaxAmount = 100 },
					new ChestBonusConfig { Type = ChestBonusType.Shuffle, MinAmount = 3, MaxAmount = 3 },
					new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 60, MaxAmount = 60 },
				},
			};
			// 22 completed levels, matching FTUEBingoActivationLevel.
			BingoMinLevelsCompleted = 22;
			BingoGiftBallsRewardAmount = 2;
			BingoLoseBallsCountInRowThreshold = 2;
			BingoWinBallsCountInRowThreshold = 5;
			BingoRounds = 3;
			BingoBackgroundsCount = 3;
			FTUEJourneyEnabled = true;
			CityCoinsConfig = new CityCoinsConfigDictionary();
			// This collection initializer calls Add. Add throws ArgumentException on a duplicate
			// key, so adding a second Sydney entry would fail when the constructor runs.
			ReduceFinalCascadeAt = new Dictionary<City, bool> { { City.Sydney, true } };
			ShowGoldWithLockedTiers = true;
			NumKBForTiersUnlock = 4;
			CompactTutorialsEnabled = true;
			// The F suffix is the same as f: both delays are float 1.0.
			TimeGateCityAutoPlayAfterArrivalDelay = 1.0F;
			TimeGateCityAutoPlayDelay = 1.0F;
			PowerUpTutorsFileName = "PowerUpLevels";
			// Offers 1, 3 and 5 list the same four rewards as separate lists.
			SpecialOffer1Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 200, MaxAmount = 200 },
				new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
			};
			SpecialOffer2Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 200, MaxAmount = 200 },
				new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 3600, MaxAmount = 3600 },
			};
			SpecialOffer3Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 200, MaxAmount = 200 },
				new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
			};
			// Offer 4 doubles the coins of offer 2 (400 against 200) and keeps the same 3600
			// InfiniteLives.
			SpecialOffer4Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 400, MaxAmount = 400 },
				new ChestBonusConfig { Type = ChestBonusType.InfiniteLives, MinAmount = 3600, MaxAmount = 3600 },
			};
			SpecialOffer5Reward = new List<ChestBonusConfig> {
				new ChestBonusConfig { Type = ChestBonusType.Coins, MinAmount = 200, MaxAmount = 200 },
				new ChestBonusConfig { Type = ChestBonusType.Lightning, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Energy, MinAmount = 1, MaxAmount = 1 },
				new ChestBonusConfig { Type = ChestBonusType.Shovel, MinAmount = 1, MaxAmount = 1 },
			};
			ConversionOffersConfig = new Events.ConversionOffersEventConfig();
			BrainCloudEnabled = true;
			BrainCloudSaveProfileEnabled = true;
			// RemoteProfileSource and TimeSource are set to the same RemoteSource value. They are
			// separate members, so either can change alone.
			RemoteProfileSource = RemoteSource.BrainCloud;
			// Several save-profile switches are true at once.
			LegacyServerSaveProfileEnabled = true;
			YuzuSaveProfileEnabled = true;
			LegacyLocalSaveProfileEnabled = true;
			// 5 × 60 = 300 seconds for both fetch intervals.
			BrainCloudFetchUserRequestsEvery = 5 * 60;
			BrainCloudFetchCustomerSupportDataEvery = 5 * 60;
			TimeSource = RemoteSource.BrainCloud;
			GameroomDeprecationPopupResetIndex = 1;
			// 30 × 24 × 3600 = 2592000 seconds.
			TimeToConsiderBundleObsolete = 30 * 24 * 3600; // 30 Day
			LeanplumInboxEnabled = true;
			TackleboxInboxEnabled = true;
			TackleboxInterstitialsEnabled = true;
			LeanplumEnabled = true;
			LeanplumUserAttributesEnabled = true;
			LeanplumEventTrackingEnabled = true;
			AccountDeletionEnabled = true;
			// A batch size of 1 and a delay of 3600 seconds.
			LevelLeaderboardsSynchronizationBatchSize = 1;
			LevelLeaderboardsSynchronizationDelay = 60 * 60;
			// 120 extra time, with the highlight at 15 left.
			EternalFreezeExtraTime = 120;
			EternalFreezeHighlightWhenTimeLeft = 15;
			// A TimeSpan of five days, unlike the int seconds used elsewhere.
			UserBecomesStuckIn = TimeSpan.FromDays(5);
			MaxPlus5GiftsPerStuck = 5;
			// A threshold of 4990, as a plain int.
			FlashBombAccumulativeScoreThreshold = 4990;
			CityResourceOfferPack = new CityResourceOfferPack.CityResourceOfferPackConfig();
			StartLevelToGameScreenTransitionEnabled = true;
			IntroToGameScreenTransitionEnabled = true;
			StartLevelToGameScreenTransitionDisabledInCities = new List<City>();
			// Keyed by string with double values, and starting empty.
			ProductValues = new Dictionary<string, double>();
			GummyOlympicsIdentifier = string.Empty;
			// The competitions list and the rewards map keyed by competition name both start
			// empty.
			GummyOlympicsCompetitions = new List<string>();
			GummyOlympicsCompetitionsRewards = new Dictionary<string, GummyOlympicsCompetitionRewardsConfig>();
			GummyOlympicsEventMainReward = new List<ChestBonusConfig>();
			GummyOlympicRequiredCompletedLevels = 25;
			// Ten difficulty steps, applied in order.
			GummyOlympicsDifficultyCurve = new List<DifficultyCurveValue>()
			{
				DifficultyCurveValue.Easy,
				DifficultyCurveValue.Medium,
				DifficultyCurveValue.Medium,
				DifficultyCurveValue.Easy,
				DifficultyCurveValue.Hard,
				DifficultyCurveValue.Easy,
				DifficultyCurveValue.VeryHard,
				DifficultyCurveValue.Easy,
				DifficultyCurveValue.Easy,
				DifficultyCurveValue.Hard
			};
			// 60 levels. The curve above has ten steps.
			GummyOlympicsLevelsCount = 60;
			// 12 h is 43200 seconds, converted with a cast rather than Round.
			GummyOlympicsEventEndingNotificationTimeout = (int)TimeSpan.FromHours(12).TotalSeconds;
			// Cup thresholds rise from 1 to 3 to 5.
			GummyOlympicsCupsThresholds = new Dictionary<GummyOlympicsCup, int>()
			{
				{ GummyOlympicsCup.Bronze, 1 },
				{ GummyOlympicsCup.Silver, 3 },
				{ GummyOlympicsCup.Gold, 5 }
			};
			// An acceleration of 3. The side panel delay below is a float of 0.5.
			EoCLevelGoalsAcceleration = 3;
			DelayBeforeShowingSidePanelInRewardDialog = 0.5f;
			AsyncStorageEnabled = true;
			// Every advertisement switch defaults to disabled. Each cooldown is 600 seconds.
			AfterLevelAdvertisementConfig = new Match.Advertisement.AfterLevelAdvertisementConfig {
				Enabled = false,
				ExitConfirmationConfig = new Match.Advertisement.ExitOrLoseAdvertisementConfig {
					Enabled = false,
					Cooldown = 600,
					EnabledOnlyIfAdAfterWinWatched = true,
				},
				LoseLevelConfig = new Match.Advertisement.ExitOrLoseAdvertisementConfig {
					Enabled = false,
					Cooldown = 600,
					EnabledOnlyIfAdAfterWinWatched = true,
				},
				WinLevelConfig = new Match.Advertisement.IndividualAfterLevelAdvertisementConfig {
					Enabled = false,
					Cooldown = 600,
				},
				AllowedFor = new[] {
					PlayerSegmentator.PlayerType.OldNonPayer,
					PlayerSegmentator.PlayerType.AbsoluteNonPayer,
				},
				VoluntaryViewsFilter = new Match.Advertisement.ViewsFilterConfig {
					Views = 3,
					Days = 3
				},
				ViewsPerDay = 10,
				MinLevelPlayed = 0,
			};

			// Nested maps: the outer key is City and the inner int key is a tier. Both levels
			// start empty, so each city entry needs its own inner dictionary.
			CustomCityTierCompleteVoucherReward = new Dictionary<City, Dictionary<int, int>>();
			CustomCityTierCompleteInfiniteLivesReward = new Dictionary<City, Dictionary<int, int>>();
			CustomCityTierCompleteCoinPercentage = new Dictionary<City, Dictionary<int, float>>();
			CustomCityTierCompleteRewardGoldEquivalent = new Dictionary<City, Dictionary<int, int>>();
			// The same nested layout, holding reward lists as values.
			CustomCityTierCompleteRewardBonuses = new Dictionary<City, Dictionary<int, List<ChestBonusConfig>>>();
			// Four default reward lists, indexed in tier order.
			CityTierCompleteDefaultRewards = new[] {
				new List<ChestBonusConfig> {
					// Voucher amounts rise 100, 250, 450, 500 across the four default lists.
					new ChestBonusConfig(ChestBonusType.Vouchers, 100),
					new ChestBonusConfig(ChestBonusType.Shovel, 4),
					new ChestBonusConfig(ChestBonusType.Cloud, 2),
					new ChestBonusConfig(ChestBonusType.Wind, 1),
				},
				new List<ChestBonusConfig> {
					new ChestBonusConfig(ChestBonusType.Vouchers, 250),
					new ChestBonusConfig(ChestBonusType.Shovel, 5),
					new ChestBonusConfig(ChestBonusType.Shuffle, 2),
					new ChestBonusConfig(ChestBonusType.Earthquake, 2),
					new ChestBonusConfig(ChestBonusType.Waterfall, 2),
				},
				new List<ChestBonusConfig> {
					new ChestBonusConfig(ChestBonusType.Vouchers, 450),
					new ChestBonusConfig(ChestBonusType.Shovel, 5),
					new ChestBonusConfig(ChestBonusType.Earthquake, 3),
					new ChestBonusConfig(ChestBonusType.Cloud, 4),
					new ChestBonusConfig(ChestBonusType.BombFreeze, 3),
				},
				new List<ChestBonusConfig> {
					new ChestBonusConfig(ChestBonusType.Vouchers, 500),
					new ChestBonusConfig(ChestBonusType.Earthquake, 10),
					new ChestBonusConfig(ChestBonusType.Wind, 10),
				},
			};
			// The list of active tests starts empty.
			ActiveABTests = new List<ABTestEntry>();
			CoinPacksNames = new[] { "[384]", "[385]", "[386]", "[387]", "[423]", "[424]", "[424]" };
			// Four voucher pack names, against seven coin pack names on the line above. The two
			// arrays are independent and need not match in length.
			VoucherPacksNames = new[] { "[3733]Day Trip", "[3734]7 Day Getaway", "[3735]Frequent Flyer", "[3736]World Traveler" };
		}
	}
}
