/*
 * Reads and writes per-power-up player state kept in GameProgress, and maps each power-up type to
 * its config values for shop pack quantities, prices, popular packs and purchase quantities.
 * Methods with an optional progress fall back to The.Progress when it is null. GetUnlocked decides
 * the available set from config flags, Seen, GetCount and GetPresentationLevel. IsPresented also
 * builds on GetPresentationLevel, and CanPresent builds on IsPresented. Stored overrides for that
 * level come from SetPresentationLevel. Compact-shop getters try a compact-shop config value first
 * and fall back to the matching regular getter when that value is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.WindowUtils;
using Match.ScreensAndDialogs.GameScreen;

namespace Match
{
	public static class PowerUps
	{
		// Level from which the player progress toward unlocking a power up.
		static private Dictionary<PowerUpType, int> unlockFlow = new Dictionary<PowerUpType, int>
		{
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
		/// Looks up the fixed unlockFlow table above; types absent from it, such as ExtraMoves,
		/// FrozenTime or SonicWave, yield null rather than a level.
		/// </summary>
		public static int? TryGetUnlockLevel(PowerUpType type)
		{
			if (unlockFlow.TryGetValue(type, out int result))
			{
				return result;
			}
			return null;
		}

		public static List<PowerUpType> GetUnlocked(City city = City.Sydney, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			var result = new HashSet<PowerUpType>();
			// When config forbids presenting power-ups outside the flow and the given city is not
			// yet unlocked in it, every progress check is skipped and the result is every enum
			// value except ExtraMoves and ExtraTime.
			if (The.Config.PresentPowerUpsOutsideFlow == YesNo.No && !city.IsUnlockedInFlow(progress))
			{
				// Allow everything but extra moves and extra time
				foreach (var powerUp in Toolbox.GetEnumValues<PowerUpType>())
				{
					if (
						powerUp != PowerUpType.ExtraMoves &&
						powerUp != PowerUpType.ExtraTime)
					{
						result.Add(powerUp);
					}
				}
				return result.ToList();
			}

			// The Shovel and Shuffle checks below always measure against Sydney's data, whatever
			// city was passed.
			CityData data = progress.GetCityData(City.Sydney);
			foreach (var powerUp in Toolbox.GetEnumValues<PowerUpType>())
			{
				// Checked before every other branch, so this flag also admits ExtraMoves and
				// ExtraTime, which the later branches leave out.
				if (GameScreen.EnableAllPowerUps)
				{
					result.Add(powerUp);
				}
				else if (powerUp == PowerUpType.FrozenTime && The.Config.PowerUpFrozenTimePresentationLevel <= 0)
				{
					// FrozenTime with a presentation level config of zero or below is always
					// unlocked; with a positive config it falls to the general check in the last
					// branch. BombFreeze follows the same rule just below.
					result.Add(powerUp);
				}
				else if (powerUp == PowerUpType.BombFreeze && The.Config.PowerUpBombFreezePresentationLevel <= 0)
				{
					result.Add(powerUp);
				}
				else if (powerUp == PowerUpType.Shovel)
				{
					// Outside Sydney the Shovel is always available; in Sydney the Levels
					// collection needs at least unlock level minus one entries, e.g. an unlock
					// level of 10 needs 9 entries.
					if (city != City.Sydney || data.Levels.Count >= The.Config.PowerUpShovelUnlockLevel - 1)
					{
						result.Add(powerUp);
					}
				}
				else if (powerUp == PowerUpType.Shuffle)
				{
					// Same rule as Shovel with the Shuffle unlock level; a configured value of 1
					// or less makes it available even when Levels is empty.
					if (city != City.Sydney || data.Levels.Count >= The.Config.PowerUpShuffleUnlockLevel - 1)
					{
						result.Add(powerUp);
					}
				}
				else if (powerUp == PowerUpType.ExtraMoves || powerUp == PowerUpType.ExtraTime)
				{
					// Action skip and additional time shouldn't be in the whitelist
					continue;
				}
				else
				{
					// Any other type uses its stored or config presentation level; a negative
					// level means none is set, which disables the completion test below.
					powerUp.GetPresentationLevel(out City powerUpCity, out int level, out int subLevel, progress);
					// Unlocked once seen, once the player holds any, or once its presentation
					// level and sub-level are completed in its presentation city; && binds tighter
					// than ||, so the level >= 0 guard applies only to the completion test.
					if (
						powerUp.Seen(progress) ||
						powerUp.GetCount() > 0 ||
						// Check if a power up becomes unlocked since the player already reached it's presentation level
						level >= 0 && progress.GetCityData(powerUpCity).IsLevelCompleted(level, subLevel)
					)
					{
						result.Add(powerUp);
					}
				}
			}
			return result.ToList();
		}

		/// <summary>
		/// Seen state is kept as the enum's integer value in progress.PowerUpSeen, the same
		/// collection MarkAsSeen writes to; GetUnlocked's general branch counts a seen type as
		/// unlocked.
		/// </summary>
		public static bool Seen(this PowerUpType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			return progress.PowerUpSeen.Contains((int)type);
		}

		public static void MarkAsSeen(this PowerUpType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			progress.PowerUpSeen.Add((int)type);
		}

		/// <summary>
		/// The IsPresented test runs first, so a type already presented, or whose presentation
		/// level is completed, returns false before any per-type rule. After that, Shuffle always
		/// returns false and types not named here return true.
		/// </summary>
		public static bool CanPresent(this PowerUpType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			if (type.IsPresented(progress))
			{
				return false;
			}
			if (type == PowerUpType.ExtraMoves || type == PowerUpType.ExtraTime)
			{
				return !progress.ShouldSuppressPassports();
			}
			if (type == PowerUpType.Shuffle)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Resolves where a power-up is presented. A level stored in progress wins; otherwise the
		/// per-type config value minus one is used, so a config of 5 gives 4 and a config of 0
		/// gives -1. Types without a config entry get -1, and callers test level &gt;= 0 before
		/// using it.
		/// </summary>
		public static void GetPresentationLevel(this PowerUpType type, out City city, out int level, out int subLevel, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// On a miss TryGetValue leaves level at 0, so every switch arm must assign it.
			if (!progress.PowerUpPresentationLevel.TryGetValue((int)type, out level))
			{
				switch (type)
				{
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

					case PowerUpType.Shovel:
						level = The.Config.PowerUpShovelPresentationLevel - 1;
						break;

					default:
						level = -1;
						break;
				}
			}
			// Sub-level and city are looked up independently of the level, so a type with a stored
			// level but no stored sub-level gets -1, and one with no stored city gets (City)0.
			if (!progress.PowerUpPresentationSubLevel.TryGetValue((int)type, out subLevel))
			{
				subLevel = -1;
			}
			if (!progress.PowerUpPresentationCity.TryGetValue((int)type, out int cityInt))
			{
				cityInt = 0;
			}
			city = (City)cityInt;
		}

		/// <summary>
		/// Overwrites all three progress entries for the type, after which GetPresentationLevel
		/// returns these values instead of the config defaults.
		/// </summary>
		public static void SetPresentationLevel(this PowerUpType type, City city, int level, int subLevel, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			progress.PowerUpPresentationLevel[(int)type] = level;
			progress.PowerUpPresentationSubLevel[(int)type] = subLevel;
			progress.PowerUpPresentationCity[(int)type] = (int)city;
		}

		/// <summary>
		/// True as soon as the presentation level and sub-level are completed in the presentation
		/// city, even if the per-type flag is false. Otherwise the per-type flag decides, and types
		/// without a flag in the switch, such as ExtraMoves and ExtraTime, return true.
		/// </summary>
		public static bool IsPresented(this PowerUpType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			type.GetPresentationLevel(out City level, out int levelPresented, out int subLevelPresented, progress);
			if (levelPresented >= 0 && progress.GetCityData(level).IsLevelCompleted(levelPresented, subLevelPresented))
			{
				// Present always if level has been reached
				return true;
			}
			switch (type)
			{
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
			}
			return true;
		}

		/// <summary>
		/// Writes the per-type flag that IsPresented reads; types without a flag, such as
		/// ExtraMoves and ExtraTime, change nothing.
		/// </summary>
		public static void SetPresented(this PowerUpType type, bool value, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			switch (type)
			{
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
		/// Wraps the type in a BoosterOrPowerUpItemInfo built with the compact-shop choice, then
		/// forwards the remaining arguments unchanged to its static ShowPurchaseDialog and returns
		/// that dialog.
		/// </summary>
		public static Dialog ShowPurchaseDialog(City city, PowerUpType type, BuyPacks.OnPurchaseHandler onPurchase, System.Action shopHandler = null, bool allowMinimalCoinPack = true, bool useCompactShopInfo = false)
		{
			var info = new BoosterOrPowerUpItemInfo(type, useCompactShopInfo);
			return BoosterOrPowerUpItemInfo.ShowPurchaseDialog(city, info, onPurchase, shopHandler, allowMinimalCoinPack);
		}

		/// <summary>
		/// Each arm uses the per-type compact-shop array and falls back through ?? to
		/// GetPackQuantities when it is null; types not listed get null.
		/// </summary>
		public static int[] GetPackQuantitiesForCompactShop(this PowerUpType type)
		{
			return type switch
			{
				PowerUpType.Shovel => The.Config.PowerUpShovelPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Shuffle => The.Config.PowerUpShufflePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.ExtraMoves => The.Config.PowerUpExtraMovesPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.ExtraTime => The.Config.PowerUpExtraTimePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Stripes => The.Config.UpgradeStripesPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.FrozenTime => The.Config.UpgradeFrozenTimePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.SonicWave => The.Config.UpgradeSonicWavePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.ColorBomb => The.Config.UpgradeColorBombPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Sunshine => The.Config.UpgradeSunshinePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Earthquake => The.Config.UpgradeEarthquakePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Oasis => The.Config.UpgradeOasisPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Wind => The.Config.UpgradeWindPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.BombFreeze => The.Config.UpgradeBombFreezePackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Waterfall => The.Config.UpgradeWaterfallPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				PowerUpType.Cloud => The.Config.UpgradeCloudPackQuantitiesForCompactShop ?? type.GetPackQuantities(),
				_ => null,
			};
		}

		/// <summary>
		/// Regular pack quantity arrays straight from config; unlisted types get null.
		/// </summary>
		public static int[] GetPackQuantities(this PowerUpType type)
		{
			return type switch
			{
				PowerUpType.Shovel => The.Config.PowerUpShovelPackQuantities,
				PowerUpType.Shuffle => The.Config.PowerUpShufflePackQuantities,
				PowerUpType.ExtraMoves => The.Config.PowerUpExtraMovesPackQuantities,
				PowerUpType.ExtraTime => The.Config.PowerUpExtraTimePackQuantities,
				PowerUpType.Stripes => The.Config.UpgradeStripesPackQuantities,
				PowerUpType.FrozenTime => The.Config.UpgradeFrozenTimePackQuantities,
				PowerUpType.SonicWave => The.Config.UpgradeSonicWavePackQuantities,
				PowerUpType.ColorBomb => The.Config.UpgradeColorBombPackQuantities,
				PowerUpType.Sunshine => The.Config.UpgradeSunshinePackQuantities,
				PowerUpType.Earthquake => The.Config.UpgradeEarthquakePackQuantities,
				PowerUpType.Oasis => The.Config.UpgradeOasisPackQuantities,
				PowerUpType.Wind => The.Config.UpgradeWindPackQuantities,
				PowerUpType.BombFreeze => The.Config.UpgradeBombFreezePackQuantities,
				PowerUpType.Waterfall => The.Config.UpgradeWaterfallPackQuantities,
				PowerUpType.Cloud => The.Config.UpgradeCloudPackQuantities,
				_ => null,
			};
		}

		/// <summary>
		/// Mirrors GetPackQuantitiesForCompactShop for prices: a null compact array falls back to
		/// GetPackPrices, and unlisted types get null.
		/// </summary>
		public static int[] GetPackPricesForCompactShop(this PowerUpType type)
		{
			return type switch
			{
				PowerUpType.Shovel => The.Config.PowerUpShovelPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.ExtraMoves => The.Config.PowerUpExtraMovesPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.ExtraTime => The.Config.PowerUpExtraTimePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Shuffle => The.Config.PowerUpShufflePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Stripes => The.Config.UpgradeStripesPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.FrozenTime => The.Config.UpgradeFrozenTimePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.SonicWave => The.Config.UpgradeSonicWavePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.ColorBomb => The.Config.UpgradeColorBombPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Sunshine => The.Config.UpgradeSunshinePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Earthquake => The.Config.UpgradeEarthquakePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Oasis => The.Config.UpgradeOasisPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Wind => The.Config.UpgradeWindPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.BombFreeze => The.Config.UpgradeBombFreezePackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Waterfall => The.Config.UpgradeWaterfallPackPricesForCompactShop ?? type.GetPackPrices(),
				PowerUpType.Cloud => The.Config.UpgradeCloudPackPricesForCompactShop ?? type.GetPackPrices(),
				_ => null,
			};
		}

		/// <summary>
		/// Regular price arrays straight from config; unlisted types get null.
		/// </summary>
		public static int[] GetPackPrices(this PowerUpType type)
		{
			return type switch
			{
				PowerUpType.Shovel => The.Config.PowerUpShovelPackPrices,
				PowerUpType.ExtraMoves => The.Config.PowerUpExtraMovesPackPrices,
				PowerUpType.ExtraTime => The.Config.PowerUpExtraTimePackPrices,
				PowerUpType.Shuffle => The.Config.PowerUpShufflePackPrices,
				PowerUpType.Stripes => The.Config.UpgradeStripesPackPrices,
				PowerUpType.FrozenTime => The.Config.UpgradeFrozenTimePackPrices,
				PowerUpType.SonicWave => The.Config.UpgradeSonicWavePackPrices,
				PowerUpType.ColorBomb => The.Config.UpgradeColorBombPackPrices,
				PowerUpType.Sunshine => The.Config.UpgradeSunshinePackPrices,
				PowerUpType.Earthquake => The.Config.UpgradeEarthquakePackPrices,
				PowerUpType.Oasis => The.Config.UpgradeOasisPackPrices,
				PowerUpType.Wind => The.Config.UpgradeWindPackPrices,
				PowerUpType.BombFreeze => The.Config.UpgradeBombFreezePackPrices,
				PowerUpType.Waterfall => The.Config.UpgradeWaterfallPackPrices,
				PowerUpType.Cloud => The.Config.UpgradeCloudPackPrices,
				_ => null,
			};
		}

		/// <summary>
		/// Zero is the unset marker here rather than null: a compact value of 0, or an unlisted
		/// type, falls back to GetPopularPack, which itself gives 0 for unlisted types.
		/// </summary>
		public static int GetPopularPackForCompactShop(this PowerUpType type)
		{
			int result = type switch
			{
				PowerUpType.Shovel => The.Config.PowerUpShovelPopularPackForCompactShop,
				PowerUpType.ExtraMoves => The.Config.PowerUpExtraMovesPopularPackForCompactShop,
				PowerUpType.ExtraTime => The.Config.PowerUpExtraTimePopularPackForCompactShop,
				PowerUpType.Shuffle => The.Config.PowerUpShufflePopularPackForCompactShop,
				PowerUpType.Stripes => The.Config.UpgradeStripesPopularPackForCompactShop,
				PowerUpType.FrozenTime => The.Config.UpgradeFrozenTimePopularPackForCompactShop,
				PowerUpType.SonicWave => The.Config.UpgradeSonicWavePopularPackForCompactShop,
				PowerUpType.ColorBomb => The.Config.UpgradeColorBombPopularPackForCompactShop,
				PowerUpType.Sunshine => The.Config.UpgradeSunshinePopularPackForCompactShop,
				PowerUpType.Earthquake => The.Config.UpgradeEarthquakePopularPackForCompactShop,
				PowerUpType.Oasis => The.Config.UpgradeOasisPopularPackForCompactShop,
				PowerUpType.Wind => The.Config.UpgradeWindPopularPackForCompactShop,
				PowerUpType.BombFreeze => The.Config.UpgradeBombFreezePopularPackForCompactShop,
				PowerUpType.Waterfall => The.Config.UpgradeWaterfallPopularPackForCompactShop,
				PowerUpType.Cloud => The.Config.UpgradeCloudPopularPackForCompactShop,
				_ => 0,
			};
			if (result != 0)
			{
				return result;
			}
			return type.GetPopularPack();
		}

		public static int GetPopularPack(this PowerUpType type)
		{
			return type switch
			{
				PowerUpType.Shovel => The.Config.PowerUpShovelPopularPack,
				PowerUpType.ExtraMoves => The.Config.PowerUpExtraMovesPopularPack,
				PowerUpType.ExtraTime => The.Config.PowerUpExtraTimePopularPack,
				PowerUpType.Shuffle => The.Config.PowerUpShufflePopularPack,
				PowerUpType.Stripes => The.Config.UpgradeStripesPopularPack,
				PowerUpType.FrozenTime => The.Config.UpgradeFrozenTimePopularPack,
				PowerUpType.SonicWave => The.Config.UpgradeSonicWavePopularPack,
				PowerUpType.ColorBomb => The.Config.UpgradeColorBombPopularPack,
				PowerUpType.Sunshine => The.Config.UpgradeSunshinePopularPack,
				PowerUpType.Earthquake => The.Config.UpgradeEarthquakePopularPack,
				PowerUpType.Oasis => The.Config.UpgradeOasisPopularPack,
				PowerUpType.Wind => The.Config.UpgradeWindPopularPack,
				PowerUpType.BombFreeze => The.Config.UpgradeBombFreezePopularPack,
				PowerUpType.Waterfall => The.Config.UpgradeWaterfallPopularPack,
				PowerUpType.Cloud => The.Config.UpgradeCloudPopularPack,
				_ => 0,
			};
		}

		/// <summary>
		/// Read-modify-write through GetCount and SetCount with the same progress: a count of 3
		/// plus a value of 2 gives 5, and a negative value subtracts with no floor. For a type
		/// without a counter, GetCount gives -1 and SetCount stores nothing.
		/// </summary>
		public static void Add(this PowerUpType type, int value, GameProgress progress = null)
		{
			type.SetCount(type.GetCount(progress) + value, progress);
		}

		/// <summary>
		/// Types without a counter give -1, which keeps them apart from a real zero count;
		/// BombFreeze reads the field named PowerUpFreezerCount.
		/// </summary>
		public static int GetCount(this PowerUpType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			int result = type switch
			{
				PowerUpType.Shovel => progress.PowerUpShovelCount,
				PowerUpType.ExtraMoves => progress.PowerUpExtraMovesCount,
				PowerUpType.ExtraTime => progress.PowerUpExtraTimeCount,
				PowerUpType.Earthquake => progress.PowerUpEarthquakeCount,
				PowerUpType.Wind => progress.PowerUpWindCount,
				PowerUpType.BombFreeze => progress.PowerUpFreezerCount,
				PowerUpType.Waterfall => progress.PowerUpWaterfallCount,
				PowerUpType.Stripes => progress.PowerUpStripesCount,
				PowerUpType.FrozenTime => progress.PowerUpFrozenTimeCount,
				PowerUpType.SonicWave => progress.PowerUpSonicWaveCount,
				PowerUpType.ColorBomb => progress.PowerUpColorBombCount,
				PowerUpType.Shuffle => progress.PowerUpShuffleCount,
				PowerUpType.Cloud => progress.PowerUpCloudCount,
				PowerUpType.Oasis => progress.PowerUpOasisCount,
				PowerUpType.Sunshine => progress.PowerUpSunshineCount,
				_ => -1,
			};
			return result;
		}

		/// <summary>
		/// Uses the same type-to-field mapping as GetCount, including BombFreeze to
		/// PowerUpFreezerCount. The value is stored as given, with no range check, and unlisted
		/// types match no branch, so nothing is stored.
		/// </summary>
		public static void SetCount(this PowerUpType type, int value, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			if (type == PowerUpType.Shovel)
			{
				progress.PowerUpShovelCount = value;
			}
			else if (type == PowerUpType.ExtraMoves)
			{
				progress.PowerUpExtraMovesCount = value;
			}
			else if (type == PowerUpType.ExtraTime)
			{
				progress.PowerUpExtraTimeCount = value;
			}
			else if (type == PowerUpType.Earthquake)
			{
				progress.PowerUpEarthquakeCount = value;
			}
			else if (type == PowerUpType.Wind)
			{
				progress.PowerUpWindCount = value;
			}
			else if (type == PowerUpType.BombFreeze)
			{
				progress.PowerUpFreezerCount = value;
			}
			else if (type == PowerUpType.Waterfall)
			{
				progress.PowerUpWaterfallCount = value;
			}
			else if (type == PowerUpType.Stripes)
			{
				progress.PowerUpStripesCount = value;
			}
			else if (type == PowerUpType.FrozenTime)
			{
				progress.PowerUpFrozenTimeCount = value;
			}
			else if (type == PowerUpType.SonicWave)
			{
				progress.PowerUpSonicWaveCount = value;
			}
			else if (type == PowerUpType.ColorBomb)
			{
				progress.PowerUpColorBombCount = value;
			}
			else if (type == PowerUpType.Shuffle)
			{
				progress.PowerUpShuffleCount = value;
			}
			else if (type == PowerUpType.Cloud)
			{
				progress.PowerUpCloudCount = value;
			}
			else if (type == PowerUpType.Oasis)
			{
				progress.PowerUpOasisCount = value;
			}
			else if (type == PowerUpType.Sunshine)
			{
				progress.PowerUpSunshineCount = value;
			}
		}

		/// <summary>
		/// Lower-case snake_case names for data tracking; unlisted types get null.
		/// </summary>
		public static string GetDataTrackingName(this PowerUpType type)
		{
			return type switch
			{
				PowerUpType.Shovel => "shovel",
				PowerUpType.ExtraMoves => "extra_moves",
				PowerUpType.ExtraTime => "extra_time",
				PowerUpType.Earthquake => "earthquake",
				PowerUpType.Wind => "wind",
				PowerUpType.BombFreeze => "bomb_freeze",
				PowerUpType.Waterfall => "waterfall",
				PowerUpType.Stripes => "stripes",
				PowerUpType.FrozenTime => "frozen_time",
				PowerUpType.SonicWave => "sonic_wave",
				PowerUpType.ColorBomb => "color_bomb",
				PowerUpType.Shuffle => "shuffle",
				PowerUpType.Cloud => "cloud",
				PowerUpType.Oasis => "oasis",
				PowerUpType.Sunshine => "sunshine",
				_ => null,
			};
		}

		/// <summary>
		/// Reverse lookup over every ChestBonusType in the order Enum.GetValues yields, returning
		/// the first one that ChestBonus maps to this power-up. A power-up with no chest bonus
		/// throws instead of returning a default.
		/// </summary>
		public static ChestBonusType ConvertToChestBonus(this PowerUpType powerUp)
		{
			foreach (ChestBonusType type in Enum.GetValues(typeof(ChestBonusType)))
			{
				if (ChestBonus.TryGetPowerUpType(type, out PowerUpType result) && powerUp == result)
				{
					return type;
				}
			}
			throw new Exception("No ChestBonusType for PowerUp " + powerUp.ToString());
		}

		/// <summary>
		/// Only Shovel, ExtraMoves, ExtraTime and Shuffle have purchase quantities; other types get
		/// 0. For these four, the first positive value wins, in this order: the per-type compact
		/// value, the global compact value, then GetPurchaseQuantity. For example, a per-type 0 and
		/// a global 3 give 3; if both are 0, the regular quantity is used.
		/// </summary>
		public static int GetPurchaseQuantityForCompactShop(this PowerUpType powerUp)
		{
			int? quantity = powerUp switch
			{
				PowerUpType.Shovel => The.Config.ShovelPurchaseQuantityForCompactShop,
				PowerUpType.ExtraMoves => The.Config.ExtraMovesPurchaseQuantityForCompactShop,
				PowerUpType.ExtraTime => The.Config.ExtraTimePurchaseQuantityForCompactShop,
				PowerUpType.Shuffle => The.Config.ShufflePurchaseQuantityForCompactShop,
				_ => null,
			};
			// A null quantity returns 0 at once and skips both fallbacks below.
			if (quantity == null)
			{
				return 0;
			}
			int result = quantity.Value;
			result = ((result > 0) ? result : The.Config.PowerUpPurchaseQuantityForCompactShop);
			result = ((result > 0) ? result : powerUp.GetPurchaseQuantity());
			return result;
		}

		/// <summary>
		/// Uses the per-type value if it is positive; otherwise returns the global
		/// PowerUpPurchaseQuantity as it is, even when that is not positive. Types other than the
		/// four listed get 0.
		/// </summary>
		public static int GetPurchaseQuantity(this PowerUpType powerUp)
		{
			int? quantity = powerUp switch
			{
				PowerUpType.Shovel => The.Config.ShovelPurchaseQuantity,
				PowerUpType.ExtraMoves => The.Config.ExtraMovesPurchaseQuantity,
				PowerUpType.ExtraTime => The.Config.ExtraTimePurchaseQuantity,
				PowerUpType.Shuffle => The.Config.ShufflePurchaseQuantity,
				_ => null,
			};
			if (quantity == null)
			{
				return 0;
			}
			int result = quantity.Value;
			result = ((result > 0) ? result : The.Config.PowerUpPurchaseQuantity);
			return result;
		}
	}
}
