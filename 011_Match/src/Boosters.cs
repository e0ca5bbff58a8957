/*
 * Maps each BoosterType onto its own fields in GameProgress (counts, presented and selected flags)
 * and in The.Config (presentation levels, pack quantities, prices, popular pack), and onto
 * tutorial, tracking and localization strings. GetUnlocked combines stock, the PlasmaBall unlock
 * level and presentation state to pick the available boosters. IsPresented treats a booster as
 * presented once the Sydney level at its presentation index is completed, and reads the stored
 * flag only when that level is not done. Most methods take an optional progress and fall back to
 * The.Progress, but IsSelected and SetSelected always use The.Progress. Timed checks test a
 * booster's UnlockRange at server time or at a supplied time.
 */
using System;
using System.Collections.Generic;
using Yuzu;
using Match;
using Match.Tutorial;

namespace Match
{
	public static class Boosters
	{
		/// <summary>
		/// Walks every BoosterType in enum order and adds each one that passes the first matching
		/// test. The tests are: any city other than Sydney, a positive count, enough Sydney levels
		/// for PlasmaBall, and IsPresented for the other types. A PlasmaBall with zero stock never
		/// reaches the presentation test. Each type appears at most once in the result.
		/// </summary>
		public static List<BoosterType> GetUnlocked(City city = City.Sydney, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			var result = new List<BoosterType>();
			// Level data always comes from Sydney, and the branch that reads it runs only when
			// Sydney is the requested city.
			var cityData = progress.GetCityData(City.Sydney);
			foreach (var boosterType in Toolbox.GetEnumValues<BoosterType>())
			{
				if (city != City.Sydney) {
					result.Add (boosterType);
				} else
				if (GetCount(boosterType, progress) > 0) {
					result.Add(boosterType);
				} else if (boosterType == BoosterType.PlasmaBall) {
					// Levels.Count is compared with the one-based config value minus one, so with
					// an unlock level of 10 the ball unlocks once Sydney holds 9 level entries.
					if (cityData.Levels.Count >= The.Config.BoosterPlasmaBallUnlockLevel - 1) {
						result.Add(boosterType);
					}
				} else if (boosterType.IsPresented(progress))
					result.Add(boosterType);
			}
			return result;
		}

		/// <summary>
		/// Gets the zero based level index after which the booster is presented.
		/// </summary>
		public static int GetPresentationLevel(this BoosterType type)
		{
			// Config values are one-based level numbers, and subtracting one gives the index, so a
			// config of 5 yields 4. PlasmaBall and any unlisted type return -1, which IsPresented
			// reads as having no presentation level.
			switch (type) {
				case BoosterType.Energy:
					return The.Config.BoosterEnergyPresentationLevel - 1;
				case BoosterType.Lightning:
					return The.Config.BoosterLightningPresentationLevel - 1;
				case BoosterType.Kites:
					return The.Config.BoosterKitesPresentationLevel - 1;
				default:
					return -1;
			}
		}
		public static void SetPresented(this BoosterType type, bool value, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// Unknown types throw here, whereas SetSelected ignores them and IsSelected returns
			// false.
			switch (type) {
				case BoosterType.Energy:
					progress.BoosterEnergyPresented = value;
					break;
				case BoosterType.Lightning:
					progress.BoosterLightningPresented = value;
					break;
				case BoosterType.Kites:
					progress.BoosterKitesPresented = value;
					break;
				
				case BoosterType.PlasmaBall:
					progress.BoosterPlasmaBallPresented = value;
					break;
				default:
					throw new NotImplementedException();
			}
		}

		public static bool CanPresent(this BoosterType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// A booster that is already presented, by flag or by completed level, is not offered
			// again, and PlasmaBall is never offered here whatever its flag says.
			if (type.IsPresented(progress))
				return false;
			if (type == BoosterType.PlasmaBall) return false;
			return true;
		}

		public static bool IsPresented(this BoosterType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// A completed level at the presentation index wins over the stored flag, so clearing
			// the flag with SetPresented has no visible effect once that level is done. Types that
			// return -1 skip this test and rely on the flag alone.
			int level = type.GetPresentationLevel();
			if (level >= 0 && progress.GetCityData(City.Sydney).IsLevelCompleted((int)level))
				return true;
			switch (type) {
				case BoosterType.Energy:
					return progress.BoosterEnergyPresented;
				case BoosterType.Lightning:
					return progress.BoosterLightningPresented;
				case BoosterType.Kites:
					return progress.BoosterKitesPresented;
				
				case BoosterType.PlasmaBall:
					return progress.BoosterPlasmaBallPresented;
				default:
					throw new NotImplementedException();
			}
		}

		public static bool IsSelected(this BoosterType type)
		{
			// Always reads The.Progress, and types without a flag report false.
			switch (type) {
				case BoosterType.Energy:
					return The.Progress.BoosterEnergySelected;
				case BoosterType.Lightning:
					return The.Progress.BoosterLightningSelected;
				case BoosterType.Kites:
					return The.Progress.BoosterKitesSelected;
				
				case BoosterType.PlasmaBall:
					return The.Progress.BoosterPlasmaBallSelected;
				default:
					return false;
			}
		}

		public static void SetSelected(this BoosterType type, bool value)
		{
			switch (type) {
				case BoosterType.Energy:
					The.Progress.BoosterEnergySelected = value;
					break;
				case BoosterType.Lightning:
					The.Progress.BoosterLightningSelected = value;
					break;
				case BoosterType.Kites:
					The.Progress.BoosterKitesSelected = value;
					break;
				case BoosterType.PlasmaBall:
					The.Progress.BoosterPlasmaBallSelected = value;
					break;
			}
		}

		public static void Add(this BoosterType type, int value, GameProgress progress = null)
		{
			// This is a read-modify-write of the count, and a negative value subtracts. The sum is
			// stored as is, and a null progress is resolved to The.Progress inside both calls.
			SetCount(type, GetCount(type, progress) + value, progress);
		}

		public static int GetCount(this BoosterType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// Types without a counter read as 0 and SetCount ignores them, so Add on such a type
			// changes nothing.
			if (type == BoosterType.Energy) {
				return progress.BoosterEnergyCount;
			} else if (type == BoosterType.Lightning) {
				return progress.BoosterLightningCount;
			} else if (type == BoosterType.Kites) {
				return progress.BoosterKitesCount;
			} else if (type == BoosterType.PlasmaBall) {
				return progress.BoosterPlasmaBallCount;
			} else {
				return 0;
			}
		}

		public static void SetCount(this BoosterType type, int value, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			if (type == BoosterType.Energy) {
				progress.BoosterEnergyCount = value;
			} else if (type == BoosterType.Lightning) {
				progress.BoosterLightningCount = value;
			} else if (type == BoosterType.Kites) {
				progress.BoosterKitesCount = value;
			} else if (type == BoosterType.PlasmaBall) {
				progress.BoosterPlasmaBallCount = value;
			}
		}

		public static string GetDataTrackingName(this BoosterType type)
		{
			switch (type) {
				case BoosterType.Energy:
					return "energy_tokens";
				case BoosterType.Kites:
					return "kites";
				case BoosterType.Lightning:
					return "lightning";
				case BoosterType.PlasmaBall:
					return "plasma_ball";
				default:
					return null;
			}
		}


		public static bool IsTimedBooster(this BoosterType type, GameProgress progress = null)
		{
			progress = progress ?? The.Progress;
			// The three overloads chain: progress supplies the dictionary, the dictionary overload
			// supplies TimeServer.GetTime(), and the last overload does the lookup.
			return type.IsTimedBooster(progress.TimedPreLevelBoosters);
		}

		public static bool IsTimedBooster(this BoosterType type, IReadOnlyDictionary<BoosterType, UnlockRange> timedBoosters)
		{
			return type.IsTimedBooster(timedBoosters, TimeServer.GetTime());
		}

		public static bool IsTimedBooster(this BoosterType type, IReadOnlyDictionary<BoosterType, UnlockRange> timedBoosters, DateTime now)
		{
			// A booster missing from the dictionary is never timed; otherwise its UnlockRange
			// decides at the given moment.
			if (timedBoosters.ContainsKey(type)) {
				return timedBoosters[type].IsEffective(now);
			} else {
				return false;
			}
		}

		public static ChestBonusType ConvertToChestBonus(this BoosterType booster)
		{
			// Scans every ChestBonusType and returns the first one whose booster mapping equals
			// this booster. If no value maps to it, an exception naming the booster is thrown.
			foreach (ChestBonusType chestBonusType in Enum.GetValues(typeof(ChestBonusType))) {
				BoosterType boosterType;
				if (ChestBonus.TryGetBoosterType(chestBonusType, out boosterType) && booster == boosterType) {
					return chestBonusType;
				}
			}

			throw new Exception("No ChestBonusType for Booster " + booster);
		}

		public static int GetPurchaseQuantity(this BoosterType type)
		{
			return 0;
		}

		public static Dialog ShowPurchaseDialog(City city, BoosterType type, BuyPacks.OnPurchaseHandler onPurchase, Action shopHandler = null)
		{
			// Wraps the booster in a BoosterOrPowerUpItemInfo and hands it to that type's static
			// dialog helper, returning that helper's dialog.
			var info = new BoosterOrPowerUpItemInfo(type);
			return BoosterOrPowerUpItemInfo.ShowPurchaseDialog(city, info, onPurchase, shopHandler);
		}

		public static int[] GetPackQuantities(this BoosterType type)
		{
			// Unlisted types yield null here and in GetPackPrices, while GetPopularPack returns 0
			// for them.
			switch (type) {
				case BoosterType.Energy:
					return The.Config.BoosterEnergyPackQuantities;
				case BoosterType.Kites:
					return The.Config.BoosterKitesPackQuantities;
				case BoosterType.Lightning:
					return The.Config.BoosterLightningPackQuantities;
				case BoosterType.PlasmaBall:
					return The.Config.BoosterPlasmaBallPackQuantities;
				default:
					return null;
			}
		}

		public static int[] GetPackPrices(this BoosterType type)
		{
			switch (type) {
				case BoosterType.Energy:
					return The.Config.BoosterEnergyPackPrices;
				case BoosterType.Kites:
					return The.Config.BoosterKitesPackPrices;
				case BoosterType.Lightning:
					return The.Config.BoosterLightningPackPrices;
				case BoosterType.PlasmaBall:
					return The.Config.BoosterPlasmaBallPackPrices;
				default:
					return null;
			}
		}

		public static int GetPopularPack(this BoosterType type)
		{
			switch (type) {
				case BoosterType.Energy:
					return The.Config.BoosterEnergyPopularPack;
				case BoosterType.Kites:
					return The.Config.BoosterKitesPopularPack;
				case BoosterType.Lightning:
					return The.Config.BoosterLightningPopularPack;
				case BoosterType.PlasmaBall:
					return The.Config.BoosterPlasmaBallPopularPack;
				default:
					return 0;
			}
		}

		public static TutorialType GetTutotirialType(this BoosterType type)
		{
			// Energy and any unlisted type both map to FirstBoosterAtLevelStart.
			switch (type) {
				case BoosterType.Energy:
					return TutorialType.FirstBoosterAtLevelStart;
				case BoosterType.Lightning:
					return TutorialType.LightningBonus;
				case BoosterType.Kites:
					return TutorialType.KiteBonus;
				
				case BoosterType.PlasmaBall:
					return TutorialType.WheelBonus;
				default:
					return TutorialType.FirstBoosterAtLevelStart;
			}
		}

		public static string GetLocalization(this BoosterType type)
		{
			switch (type) {
				case BoosterType.Energy:
					return "[451]Combo";
				case BoosterType.Kites:
					return "[452]Kite";
				case BoosterType.Lightning:
					return "[450]Lightning Bolt";
				
				case BoosterType.PlasmaBall:
					return "[459]Plasma Strike";
				default:
					return null;
			}
		}

	}
}
