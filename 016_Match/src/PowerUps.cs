/*
 * Extension helpers on PowerUpType that read and write per-type player state in a GameProgress:
 * counts, the seen set, presented flags and an optional stored presentation level, sub-level and
 * city. They also map each type to its config values for packs, prices, popular pack and purchase
 * quantity. Methods that take a progress argument use The.Progress when it is null. GetUnlocked
 * decides availability for a city by combining config switches, the Sydney level count and
 * presentation state read through GetPresentationLevel. IsPresented uses the same presentation
 * level before it falls back to stored flags. Types a method does not handle get fallback values:
 * -1 count, null arrays, 0 popular pack, or true from IsPresented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.MetaGame;
using Match.MetaGame.BuyPacks;
using Match.MetaGame.Cities;
using Match.MetaGame.GameResults;
using Match.ScreensAndDialogs.GameScreen;
using Game.PowerUps;

namespace Match
{
	public static class PowerUps
	{
		/// <summary>
		/// Types missing from this table, such as ExtraMoves, FrozenTime and SonicWave, give null
		/// from TryGetUnlockLevel. Shuffle and Earthquake share level 11.
		/// </summary>
		private static readonly Dictionary<PowerUpType, int> unlockFlow = new Dictionary<PowerUpType, int> {
			// power ups chain unlock at the beginning of level, so we need to unlock the
			// first level that follow the level that in the flow with achivement to have
			// power-up in the beginning of it
			{ PowerUpType.ColorBomb, 6 },
			{ PowerUpType.Shuffle, 11 },
			{ PowerUpType.Earthquake, 11 },
			{ PowerUpType.Waterfall, 15 },
			{ PowerUpType.Wind, 18 },
			{ PowerUpType.Shovel, 24 },
			{ PowerUpType.Stripes, 35 },
			{ PowerUpType.ExtraTime, 43 },
			{ PowerUpType.Sunshine, 54 },
			{ PowerUpType.Cloud, 58 },
			{ PowerUpType.Oasis, 81 },
			{ PowerUpType.BombFreeze, 102 },
		};

		/// <summary>
		/// For example, ColorBomb gives 6 and ExtraMoves gives null.
		/// </summary>
		public static int? TryGetUnlockLevel(PowerUpType type)
		{
			if (!unlockFlow.ContainsKey(type))
				return null;
			return unlockFlow[type];
		}

		/// <summary>
		/// A HashSet collects the types so that each one appears at most once in the returned list.
		/// The order of that list is not defined.
		/// </summary>
		public static List<PowerUpType> GetUnlocked(City city = City.Sydney, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			var powerUps = new HashSet<PowerUpType>();

			// When the config flag is 0 and the city is not unlocked in the flow, every type
			// except ExtraMoves and ExtraTime is returned without checking any progress.
			if (The.Config.PresentPowerUpsOutsideFlow == 0 && !city.IsUnlockedInFlow(progress)) {
				foreach (PowerUpType type in Toolbox.GetEnumValues<PowerUpType>()) {
					if (type != PowerUpType.ExtraMoves && type != PowerUpType.ExtraTime) {
						powerUps.Add(type);
					}
				}
				return powerUps.ToList();
			}

			// The Shovel and Shuffle thresholds are always measured against Sydney's progress,
			// whichever city is asked about.
			var cityProgress = progress.GetCityData(City.Sydney);
			foreach (PowerUpType type in Toolbox.GetEnumValues<PowerUpType>()) {
				// This debug-style switch adds every type, including ExtraMoves and ExtraTime,
				// which the other branches skip.
				if (GameScreen.EnableAllPowerUps) {
					powerUps.Add(type);
				} else if (type == PowerUpType.FrozenTime && The.Config.PowerUpFrozenTimePresentationLevel <= 0) {
					powerUps.Add(type);
				} else if (type == PowerUpType.BombFreeze && The.Config.PowerUpBombFreezePresentationLevel <= 0) {
					powerUps.Add(type);
				} else if (type == PowerUpType.Shovel) {
					// Outside Sydney, Shovel is always available. In Sydney the level entry count
					// must reach the unlock level minus one: with a config value of 10, nine
					// entries in Levels are enough.
					if (city != City.Sydney || cityProgress.Levels.Count >= The.Config.PowerUpShovelUnlockLevel - 1)
						powerUps.Add(type);
				} else if (type == PowerUpType.Shuffle) {
					if (city != City.Sydney || cityProgress.Levels.Count >= The.Config.PowerUpShuffleUnlockLevel - 1)
						powerUps.Add(type);
				} else if (type == PowerUpType.ExtraMoves || type == PowerUpType.ExtraTime){
					// Skip
				} else {
					City levelCity;
					int levelIndex;
					int subLevelIndex;
					// A levelIndex of -1 means there is no presentation level. The type is then
					// unlocked only if it was seen or is held in a count above zero.
					GetPresentationLevel(type, out levelCity, out levelIndex, out subLevelIndex, progress);
					if (type.Seen(progress) || type.GetCount() > 0 || (levelIndex >= 0 && progress.GetCityData(levelCity).IsLevelCompleted(levelIndex, subLevelIndex)))
						powerUps.Add(type);
				}
			}
			return powerUps.ToList();
		}

		public static bool Seen(this PowerUpType type, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			// Membership is checked on the type's integer value, which is the same key that
			// MarkAsSeen adds.
			return progress.PowerUpSeen.Contains((int)type);
		}

		public static void MarkAsSeen(this PowerUpType type, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			progress.PowerUpSeen.Add((int)type);
		}

		/// <summary>
		/// Returns false if the type is already presented. Cloud, Oasis, SonicWave and Sunshine
		/// also depend on ShouldSuppressPassports, Shovel and Shuffle are never presented, and
		/// every other type is allowed.
		/// </summary>
		public static bool CanPresent(this PowerUpType type, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			if (type.IsPresented(progress))
				return false;
			switch (type) {
			case PowerUpType.Cloud:
			case PowerUpType.Oasis:
			case PowerUpType.SonicWave:
			case PowerUpType.Sunshine:
				return !progress.ShouldSuppressPassports();
			case PowerUpType.Shovel:
			case PowerUpType.Shuffle:
				return false;
			default:
				return true;
			}
		}

		/// <summary>
		/// Values stored in progress take priority over config. Config presentation levels are
		/// converted to zero-based indexes by subtracting 1, so config 5 gives index 4 and config 0
		/// gives -1, meaning there is no presentation level. A missing sub-level becomes -1, and a
		/// missing city becomes the enum value 0.
		/// </summary>
		public static void GetPresentationLevel(this PowerUpType type, out City city, out int level, out int subLevel, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			if (!progress.PowerUpPresentationLevel.TryGetValue((int)type, out level))
				switch (type) {
					case PowerUpType.ColorBomb:
						level = The.Config.PowerUpColorBombPresentationLevel - 1;
						break;
					case PowerUpType.Earthquake:
						level = The.Config.PowerUpEarthquakePresentationLevel - 1;
						break;
					case PowerUpType.Waterfall:
						level = The.Config.PowerUpWaterfallPresentationLevel - 1;
						break;
					case PowerUpType.Wind:
						level = The.Config.PowerUpWindPresentationLevel - 1;
						break;
					case PowerUpType.Stripes:
						level = The.Config.PowerUpStripesPresentationLevel - 1;
						break;
					case PowerUpType.FrozenTime:
						level = The.Config.PowerUpFrozenTimePresentationLevel - 1;
						break;
					case PowerUpType.BombFreeze:
						level = The.Config.PowerUpBombFreezePresentationLevel - 1;
						break;
					default:
						level = -1;
						break;
				}
			if (!progress.PowerUpPresentationSubLevel.TryGetValue((int)type, out subLevel))
				subLevel = -1;
			int cityValue;
			if (!progress.PowerUpPresentationCity.TryGetValue((int)type, out cityValue))
				cityValue = 0;
			city = (City)cityValue;
		}

		/// <summary>
		/// All three values are written together, so later GetPresentationLevel calls return them
		/// instead of the config defaults.
		/// </summary>
		public static void SetPresentationLevel(this PowerUpType type, City city, int level, int subLevel, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			progress.PowerUpPresentationLevel[(int)type] = level;
			progress.PowerUpPresentationSubLevel[(int)type] = subLevel;
			progress.PowerUpPresentationCity[(int)type] = (int)city;
		}

		public static bool IsPresented(this PowerUpType type, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			City city;
			int level;
			int subLevel;
			type.GetPresentationLevel(out city, out level, out subLevel, progress);
			// Completing the presentation level counts as presented even when the stored flag is
			// still false.
			if (level >= 0 && progress.GetCityData(city).IsLevelCompleted(level, subLevel))
				return true;
			switch (type) {
				case PowerUpType.ColorBomb:
					return progress.PowerUpColorBombPresented;
				case PowerUpType.Earthquake:
					return progress.PowerUpEarthquakePresented;
				case PowerUpType.Waterfall:
					return progress.PowerUpWaterfallPresented;
				case PowerUpType.Wind:
					return progress.PowerUpWindPresentated;
				case PowerUpType.Shovel:
					return progress.PowerUpShovelPresented;
				case PowerUpType.Shuffle:
					return progress.PowerUpShufflePresented;
				case PowerUpType.Stripes:
					return progress.PowerUpStripesPresented;
				case PowerUpType.SonicWave:
					return progress.PowerUpSonicWavePresented;
				case PowerUpType.Cloud:
					return progress.PowerUpCloudPresented;
				case PowerUpType.Oasis:
					return progress.PowerUpOasisPresented;
				case PowerUpType.Sunshine:
					return progress.PowerUpSunshinePresented;
				case PowerUpType.FrozenTime:
					return progress.PowerUpFrozenTimePresented;
				case PowerUpType.BombFreeze:
					return progress.PowerUpBombFreezePresented;
				// Types without a flag, such as ExtraMoves and ExtraTime, count as presented, so
				// CanPresent returns false for them.
				default:
					return true;
			}
		}

		/// <summary>
		/// Only types with a case here get stored; the rest, such as ExtraMoves and ExtraTime, are
		/// ignored silently.
		/// </summary>
		public static void SetPresented(this PowerUpType type, bool value, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			switch (type) {
				case PowerUpType.ColorBomb:
					progress.PowerUpColorBombPresented = value;
					break;
				case PowerUpType.Earthquake:
					progress.PowerUpEarthquakePresented = value;
					break;
				case PowerUpType.Waterfall:
					progress.PowerUpWaterfallPresented = value;
					break;
				case PowerUpType.Wind:
					progress.PowerUpWindPresentated = value;
					break;
				case PowerUpType.Shovel:
					progress.PowerUpShovelPresented = value;
					break;
				case PowerUpType.Shuffle:
					progress.PowerUpShufflePresented = value;
					break;
				case PowerUpType.Stripes:
					progress.PowerUpStripesPresented = value;
					break;
				case PowerUpType.SonicWave:
					progress.PowerUpSonicWavePresented = value;
					break;
				case PowerUpType.Cloud:
					progress.PowerUpCloudPresented = value;
					break;
				case PowerUpType.Oasis:
					progress.PowerUpOasisPresented = value;
					break;
				case PowerUpType.Sunshine:
					progress.PowerUpSunshinePresented = value;
					break;
				case PowerUpType.FrozenTime:
					progress.PowerUpFrozenTimePresented = value;
					break;
				case PowerUpType.BombFreeze:
					progress.PowerUpBombFreezePresented = value;
					break;
			}
		}

		/// <summary>
		/// Wraps the type in a BoosterOrPowerUpItemInfo and hands all options to its shared
		/// purchase dialog.
		/// </summary>
		public static Dialog ShowPurchaseDialog(City city, PowerUpType type, BuyPacks.OnPurchaseHandler onPurchase, Action shopHandler = null, Action<Dialog, string> tryButtonClicked = null, bool allowMinimalCoinPack = true)
		{
			var purchaseInfo = new BoosterOrPowerUpItemInfo(type);
			return BoosterOrPowerUpItemInfo.ShowPurchaseDialog(city, purchaseInfo, onPurchase, shopHandler, tryButtonClicked, allowMinimalCoinPack);
		}

		/// <summary>
		/// Shovel, Shuffle, ExtraMoves and ExtraTime read the PowerUp config arrays, and the other
		/// listed types read the Upgrade arrays. Any unlisted type gives null, so callers must
		/// check for it.
		/// </summary>
		public static int[] GetPackQuantities(this PowerUpType type)
		{
			switch (type) {
			case PowerUpType.Shovel:
				return The.Config.PowerUpShovelPackQuantities;
			case PowerUpType.Shuffle:
				return The.Config.PowerUpShufflePackQuantities;
			case PowerUpType.ExtraMoves:
				return The.Config.PowerUpExtraMovesPackQuantities;
			case PowerUpType.ExtraTime:
				return The.Config.PowerUpExtraTimePackQuantities;
			case PowerUpType.Stripes:
				return The.Config.UpgradeStripesPackQuantities;
			case PowerUpType.FrozenTime:
				return The.Config.UpgradeFrozenTimePackQuantities;
			case PowerUpType.SonicWave:
				return The.Config.UpgradeSonicWavePackQuantities;
			case PowerUpType.ColorBomb:
				return The.Config.UpgradeColorBombPackQuantities;
			case PowerUpType.Sunshine:
				return The.Config.UpgradeSunshinePackQuantities;
			case PowerUpType.Earthquake:
				return The.Config.UpgradeEarthquakePackQuantities;
			case PowerUpType.Oasis:
				return The.Config.UpgradeOasisPackQuantities;
			case PowerUpType.Wind:
				return The.Config.UpgradeWindPackQuantities;
			case PowerUpType.BombFreeze:
				return The.Config.UpgradeBombFreezePackQuantities;
			case PowerUpType.Waterfall:
				return The.Config.UpgradeWaterfallPackQuantities;
			case PowerUpType.Cloud:
				return The.Config.UpgradeCloudPackQuantities;
			default:
				return null;
			}
		}

		/// <summary>
		/// Uses the same type-to-config mapping as GetPackQuantities and also returns null for
		/// unlisted types.
		/// </summary>
		public static int[] GetPackPrices(this PowerUpType type)
		{
			switch (type) {
			case PowerUpType.Shovel:
				return The.Config.PowerUpShovelPackPrices;
			case PowerUpType.ExtraMoves:
				return The.Config.PowerUpExtraMovesPackPrices;
			case PowerUpType.ExtraTime:
				return The.Config.PowerUpExtraTimePackPrices;
			case PowerUpType.Shuffle:
				return The.Config.PowerUpShufflePackPrices;
			case PowerUpType.Stripes:
				return The.Config.UpgradeStripesPackPrices;
			case PowerUpType.FrozenTime:
				return The.Config.UpgradeFrozenTimePackPrices;
			case PowerUpType.SonicWave:
				return The.Config.UpgradeSonicWavePackPrices;
			case PowerUpType.ColorBomb:
				return The.Config.UpgradeColorBombPackPrices;
			case PowerUpType.Sunshine:
				return The.Config.UpgradeSunshinePackPrices;
			case PowerUpType.Earthquake:
				return The.Config.UpgradeEarthquakePackPrices;
			case PowerUpType.Oasis:
				return The.Config.UpgradeOasisPackPrices;
			case PowerUpType.Wind:
				return The.Config.UpgradeWindPackPrices;
			case PowerUpType.BombFreeze:
				return The.Config.UpgradeBombFreezePackPrices;
			case PowerUpType.Waterfall:
				return The.Config.UpgradeWaterfallPackPrices;
			case PowerUpType.Cloud:
				return The.Config.UpgradeCloudPackPrices;
			default:
				return null;
			}
		}

		/// <summary>
		/// Returns 0 for unlisted types rather than a sentinel, so 0 cannot be told apart from a
		/// configured value of 0.
		/// </summary>
		public static int GetPopularPack(this PowerUpType type)
		{
			switch (type) {
			case PowerUpType.Shovel:
				return The.Config.PowerUpShovelPopularPack;
			case PowerUpType.ExtraMoves:
				return The.Config.PowerUpExtraMovesPopularPack;
			case PowerUpType.ExtraTime:
				return The.Config.PowerUpExtraTimePopularPack;
			case PowerUpType.Shuffle:
				return The.Config.PowerUpShufflePopularPack;
			case PowerUpType.Stripes:
				return The.Config.UpgradeStripesPopularPack;
			case PowerUpType.FrozenTime:
				return The.Config.UpgradeFrozenTimePopularPack;
			case PowerUpType.SonicWave:
				return The.Config.UpgradeSonicWavePopularPack;
			case PowerUpType.ColorBomb:
				return The.Config.UpgradeColorBombPopularPack;
			case PowerUpType.Sunshine:
				return The.Config.UpgradeSunshinePopularPack;
			case PowerUpType.Earthquake:
				return The.Config.UpgradeEarthquakePopularPack;
			case PowerUpType.Oasis:
				return The.Config.UpgradeOasisPopularPack;
			case PowerUpType.Wind:
				return The.Config.UpgradeWindPopularPack;
			case PowerUpType.BombFreeze:
				return The.Config.UpgradeBombFreezePopularPack;
			case PowerUpType.Waterfall:
				return The.Config.UpgradeWaterfallPopularPack;
			case PowerUpType.Cloud:
				return The.Config.UpgradeCloudPopularPack;
			default:
				return 0;
			}
		}

		/// <summary>
		/// A read-modify-write with no clamp, so a negative value can push the count below zero.
		/// For types with no counter, GetCount gives -1 and SetCount ignores the write, so the call
		/// changes nothing.
		/// </summary>
		public static void Add(this PowerUpType type, int value, GameProgress progress = null)
		{
			type.SetCount(type.GetCount(progress) + value, progress);
		}

		/// <summary>
		/// BombFreeze is stored in PowerUpFreezerCount. Any type not listed here returns -1.
		/// </summary>
		public static int GetCount(this PowerUpType type, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			if (type == PowerUpType.Shovel)
				return progress.PowerUpShovelCount;
			else if (type == PowerUpType.ExtraMoves)
				return progress.PowerUpExtraMovesCount;
			else if (type == PowerUpType.ExtraTime)
				return progress.PowerUpExtraTimeCount;
			else if (type == PowerUpType.Earthquake)
				return progress.PowerUpEarthquakeCount;
			else if (type == PowerUpType.Wind)
				return progress.PowerUpWindCount;
			else if (type == PowerUpType.BombFreeze)
				return progress.PowerUpFreezerCount;
			else if (type == PowerUpType.Waterfall)
				return progress.PowerUpWaterfallCount;
			else if (type == PowerUpType.Stripes)
				return progress.PowerUpStripesCount;
			else if (type == PowerUpType.FrozenTime)
				return progress.PowerUpFrozenTimeCount;
			else if (type == PowerUpType.SonicWave)
				return progress.PowerUpSonicWaveCount;
			else if (type == PowerUpType.ColorBomb)
				return progress.PowerUpColorBombCount;
			else if (type == PowerUpType.Shuffle)
				return progress.PowerUpShuffleCount;
			else if (type == PowerUpType.Cloud)
				return progress.PowerUpCloudCount;
			else if (type == PowerUpType.Oasis)
				return progress.PowerUpOasisCount;
			else if (type == PowerUpType.Sunshine)
				return progress.PowerUpSunshineCount;
			return -1;
		}

		/// <summary>
		/// Writes the value as given, with no range check. Types not listed are ignored.
		/// </summary>
		public static void SetCount(this PowerUpType type, int value, GameProgress progress = null)
		{
			if (progress == null) progress = The.Progress;
			if (type == PowerUpType.Shovel)
				progress.PowerUpShovelCount = value;
			else if (type == PowerUpType.ExtraMoves)
				progress.PowerUpExtraMovesCount = value;
			else if (type == PowerUpType.ExtraTime)
				progress.PowerUpExtraTimeCount = value;
			else if (type == PowerUpType.Earthquake)
				progress.PowerUpEarthquakeCount = value;
			else if (type == PowerUpType.Wind)
				progress.PowerUpWindCount = value;
			else if (type == PowerUpType.BombFreeze)
				progress.PowerUpFreezerCount = value;
			else if (type == PowerUpType.Waterfall)
				progress.PowerUpWaterfallCount = value;
			else if (type == PowerUpType.Stripes)
				progress.PowerUpStripesCount = value;
			else if (type == PowerUpType.FrozenTime)
				progress.PowerUpFrozenTimeCount = value;
			else if (type == PowerUpType.SonicWave)
				progress.PowerUpSonicWaveCount = value;
			else if (type == PowerUpType.ColorBomb)
				progress.PowerUpColorBombCount = value;
			else if (type == PowerUpType.Shuffle)
				progress.PowerUpShuffleCount = value;
			else if (type == PowerUpType.Cloud)
				progress.PowerUpCloudCount = value;
			else if (type == PowerUpType.Oasis)
				progress.PowerUpOasisCount = value;
			else if (type == PowerUpType.Sunshine)
				progress.PowerUpSunshineCount = value;
		}

		[Obsolete("Use GetPrices instead")]
		public static int GetPrice(this PowerUpType type)
		{
			return 0;
		}

		/// <summary>
		/// Returns a lowercase underscore-separated label for each listed type, and null for any
		/// other.
		/// </summary>
		public static string GetKontagentName(this PowerUpType type)
		{
			string kontagentName = null;
			switch (type) {
				case PowerUpType.Shovel:
					kontagentName = "shovel";
					break;
				case PowerUpType.ExtraMoves:
					kontagentName = "extra_moves";
					break;
				case PowerUpType.ExtraTime:
					kontagentName = "extra_time";
					break;
				case PowerUpType.Earthquake:
					kontagentName = "earthquake";
					break;
				case PowerUpType.Wind:
					kontagentName = "wind";
					break;
				case PowerUpType.BombFreeze:
					kontagentName = "bomb_freeze";
					break;	
				case PowerUpType.Waterfall:
					kontagentName = "waterfall";
					break;
				case PowerUpType.Stripes:
					kontagentName = "stripes";
					break;
				case PowerUpType.FrozenTime:
					kontagentName = "frozen_time";
					break;
				case PowerUpType.SonicWave:
					kontagentName = "sonic_wave";
					break;
				case PowerUpType.ColorBomb:
					kontagentName = "color_bomb";
					break;
				case PowerUpType.Shuffle:
					kontagentName = "shuffle";
					break;
				case PowerUpType.Cloud:
					kontagentName = "cloud";
					break;
				case PowerUpType.Oasis:
					kontagentName = "oasis";
					break;
				case PowerUpType.Sunshine:
					kontagentName = "sunshine";
					break;
			}

			return kontagentName;
		}

		/// <summary>
		/// Scans every ChestBonusType and returns the first one whose mapping gives this power-up.
		/// If none matches, it throws a Lime.Exception.
		/// </summary>
		public static ChestBonusType ConvertToChestBonus(this PowerUpType powerUp)
		{
			var powerUps = Enum.GetValues(typeof(ChestBonusType));
			foreach (ChestBonusType bonusType in powerUps) {
				PowerUpType type;
				if (ChestBonus.TryGetPowerUpType(bonusType, out type))
					if (powerUp == type)
						return bonusType;
			}

			throw new Lime.Exception("No ChestBonusType for PowerUp " + powerUp.ToString());
		}

		/// <summary>
		/// Only Shovel, ExtraMoves, ExtraTime and Shuffle have their own quantity setting. Every
		/// other type returns 0 directly and does not use the general fallback.
		/// </summary>
		public static int GetPurchaseQuantity(this PowerUpType powerUp)
		{
			int amount;
			switch (powerUp) {
				case PowerUpType.Shovel:
					amount = The.Config.ShovelPurchaseQuantity;;
					break;
				case PowerUpType.ExtraMoves:
					amount = The.Config.ExtraMovesPurchaseQuantity;;
					break;
				case PowerUpType.ExtraTime:
					amount = The.Config.ExtraTimePurchaseQuantity;;
					break;
				case PowerUpType.Shuffle:
					amount = The.Config.ShufflePurchaseQuantity;;
					break;
				default:
					return 0;
			}

			// A zero or negative per-type setting falls back to the general quantity. For example,
			// ShovelPurchaseQuantity 0 with PowerUpPurchaseQuantity 3 gives 3.
			if (amount <= 0)
				amount = The.Config.PowerUpPurchaseQuantity;

			return amount;
		}
	}
}
