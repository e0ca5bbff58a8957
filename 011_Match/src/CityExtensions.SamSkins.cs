/*
 * Maps a City to the SamSkin the character wears and adds a few city predicates. The non-nullable
 * GetSamSkin first checks a fixed table of cities that have their own skin. Any other city goes
 * through a chain of checks where the first match wins: a reskinnable config's custom skin,
 * backpack, building rush, Vladivostok promo, marathon, community goal, decorative event, then
 * promo-unlocked event cities, and last a time-enabled configured skin. IsSkinAvailable gates the
 * config skin on a skins DLC bundle.
 */
using Match.DecorativeEvents;
using Match.ReskinnableCity;
using TravelMatch.Types;
using TravelMatch.Types.Sam;

namespace Match
{
	public static partial class CityExtensions
	{
		public static bool IsSydneyNew(this City city)
		{
			return city == City.Sydney;
		}

		/// <summary>
		/// Unlike IsSydneyNew, San Francisco also needs the static UseNewSanFrancisco flag of this
		/// class to be set.
		/// </summary>
		public static bool IsSanFranciscoNew(this City city)
		{
			return city == City.SanFrancisco && UseNewSanFrancisco;
		}

		/// <summary>
		/// True for Sydney and for any city IsTimeGateCity accepts.
		/// </summary>
		public static bool IsCityWithKB0(this City city)
		{
			return city.IsSydneyNew() || city.IsTimeGateCity();
		}

		/// <summary>
		/// A null city resolves exactly as Sydney does, so callers without a city still get a skin.
		/// </summary>
		public static SamSkin GetSamSkin(this City? city)
		{
			if (!city.HasValue)
			{
				return City.Sydney.GetSamSkin();
			}
			return city.Value.GetSamSkin();
		}

		public static SamSkin GetSamSkin(this City city)
		{
			// Cities listed here return their skin before any event, config or DLC check, so
			// City.Everest yields Mountainer even while a marathon is active.
			switch (city)
			{
			case City.HarvestFestival2019:
			case City.HarvestFestivalTimegate2020:
			case City.HarvestFestivalTimegate2022:
			case City.Cryptids2024:
			case City.HarvestFestivalTimegate2024:
				return SamSkin.Fall;
			case City.Everest:
				return SamSkin.Mountainer;
			case City.HardEverest:
				return SamSkin.MountainerHardMode;
			case City.BigBarrierReef:
			case City.Yucatan:
				return SamSkin.SummerCamp;
			case City.PetMonth:
			case City.PetMonth2021:
			case City.PetMonth2022:
			case City.PetMonth2023:
			case City.PetMonth2024:
				return SamSkin.PetMonth;
			case City.HalloweenCandyFactory:
			case City.HalloweenCandyFactory2023:
			case City.HalloweenTimeGated2024:
				return SamSkin.Halloween;
			case City.EoCTournament:
				return SamSkin.OrientExpress;
			case City.ValentinesDay2021:
			case City.ValentinesDay2023:
				return SamSkin.SweetheartIsland;
			case City.BackToSchool2021:
			case City.BackToSchool2022:
			case City.BackToSchool2023:
			case City.BackToSchool2024:
				return SamSkin.BackToSchool;
			case City.Nutcracker2021:
				return SamSkin.Nutcracker;
			case City.TheSweetShop2021:
				return SamSkin.Sweetshop;
			case City.BuildYourIsland:
				return SamSkin.BuildYourIsland;
			case City.OrientExpressTimeGate2023:
			case City.OrientExpressTimeGate2024:
				return SamSkin.OrientExpress;
			case City.TheSweetShop2023:
				return SamSkin.Sweetshop;
			case City.SkiValley2024:
				return SamSkin.Mountainer;
			case City.GummyOlympics:
				return SamSkin.GummyOlympic;
			case City.Aquarium2024:
				return SamSkin.Aquaventure;
			default:
			{
				// Captured by the closure below and set only by the passport loop further down, so
				// that loop must run before any shouldUseConfiguredSkin call.
				bool configuredSkinPresented = false;
				// For the current city itself this returns true at once, so the city always
				// matches its own group. For any other city it needs three things: the current
				// city is not an event city, that city is promo-unlocked, and no configured skin
				// was found. For example, with city = GardenParty2023 and nothing promo-unlocked,
				// the SkiValley checks fail and the GardenParty2023 check yields ShamrockBeach.
				System.Func<City, bool> shouldUseConfiguredSkin = delegate(City city2)
				{
					if (city2 != city)
					{
						return !city.IsEventCity() && CityTools.IsUnlockedByPromoRegardlessProgress(city2) && !configuredSkinPresented;
					}
					return true;
				};

				// A custom skin from the reskinnable config applies only when IsSkinAvailable
				// accepts it. Otherwise control falls through to the event checks rather than
				// returning a skin that cannot be shown.
				if (city.IsReskinnableCity() && city.IsResourcesAvailable(null))
				{
					ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(city);
					if (config.CustomSkin.HasValue)
					{
						SamSkin value = config.CustomSkin.Value;
						if (IsSkinAvailable(value))
						{
							return value;
						}
					}
				}
				// From here on the order sets the priority, and an earlier active event hides
				// every later one.
				if (Backpack.GetSuitableBackpack(city).ShouldUseSamSkin(city, The.Progress))
				{
					return SamSkin.Backpack;
				}
				if (The.EventManager.BuildingRush.IsActive(The.Progress, city))
				{
					return SamSkin.BuildingRush;
				}
				// Vladivostok gets Safari only when promo-unlocked and while the marble event is
				// not blocking.
				if (city == City.Vladivostok && CityTools.IsUnlockedByPromoRegardlessProgress(city) && !The.EventManager.MarbleEvent.IsBlockingEvents())
				{
					return SamSkin.Safari;
				}
				if (The.EventManager.Marathon.IsActiveAt(city))
				{
					// The skin depends on the marathon type stored in progress, not on the city.
					return The.EventManager.Marathon.GetSamSkin(The.Progress.MarathonType);
				}
				if (CommunityGoal.IsSamSkinAvailable() && !The.EventManager.MarbleEvent.IsBlockingEvents())
				{
					return SamSkin.CommunityGoal;
				}
				DecorativeEvent decorativeEvent = The.EventManager.DecorativeEvent;
				if (decorativeEvent.IsActiveAndNotCompleted() && decorativeEvent.IsAssetsAvailable())
				{
					// The decorative event picks its skin by the event name saved in the player's
					// progress.
					string eventName = The.Progress.DecorativeEventData.CurrentProgress.EventName;
					return decorativeEvent.GetSamSkin(eventName);
				}
				SamSkin samSkin = SamSkin.Default;
				// Every enabled skin overwrites samSkin, so the last enabled value in
				// GetEnumValues order wins. If the passport is locked, nothing is set and the
				// promo checks stay open for other cities.
				if (The.Progress.IsPassportUnlocked())
				{
					System.DateTime time = TimeServer.GetTime(false);
					foreach (SamSkin item in Toolbox.GetEnumValues<SamSkin>())
					{
						if (The.Config.SkinsConfig.IsSamSkinEnabled(item, time))
						{
							samSkin = item;
							configuredSkinPresented = true;
						}
					}
				}
				// While the marble event blocks, this whole promo block is skipped and only the
				// configured skin or Default can follow.
				if (!The.EventManager.MarbleEvent.IsBlockingEvents())
				{
					// The first group with a match wins. A city that appears in more than one
					// group, such as HalloweenCandyFactory here and in the table above, resolves
					// by whichever check comes first.
					if (shouldUseConfiguredSkin(City.SkiValley) || shouldUseConfiguredSkin(City.SkiValley2020) || shouldUseConfiguredSkin(City.SkiValley2021) || shouldUseConfiguredSkin(City.SkiValley2023))
					{
						return SamSkin.SkiValley;
					}
					if (shouldUseConfiguredSkin(City.GardenParty) || shouldUseConfiguredSkin(City.GardenParty2) || shouldUseConfiguredSkin(City.GardenParty2023) || shouldUseConfiguredSkin(City.GardenParty2024))
					{
						return SamSkin.ShamrockBeach;
					}
					if (shouldUseConfiguredSkin(City.SweetheartIsland))
					{
						return SamSkin.SweetheartIsland;
					}
					if (shouldUseConfiguredSkin(City.SerengetiSafari) || shouldUseConfiguredSkin(City.SerengetiSafari2021) || shouldUseConfiguredSkin(City.SerengetiSafari2022) || shouldUseConfiguredSkin(City.SerengetiSafari2023))
					{
						return SamSkin.Safari;
					}
					if (shouldUseConfiguredSkin(City.BBQParty) || shouldUseConfiguredSkin(City.BBQParty2_) || shouldUseConfiguredSkin(City.BBQParty3_) || shouldUseConfiguredSkin(City.SummerCamp2022) || shouldUseConfiguredSkin(City.BBQParty2023) || shouldUseConfiguredSkin(City.SummerCamp2023) || shouldUseConfiguredSkin(City.SchoolFieldTrip2023) || shouldUseConfiguredSkin(City.Yellowstone2024) || shouldUseConfiguredSkin(City.BBQParty2024) || shouldUseConfiguredSkin(City.Thanksgiving2024))
					{
						return SamSkin.Fall;
					}
					if (shouldUseConfiguredSkin(City.SpaceCamp) || shouldUseConfiguredSkin(City.SpaceCamp2) || shouldUseConfiguredSkin(City.SpaceCamp2022) || shouldUseConfiguredSkin(City.SpaceCamp2024) || shouldUseConfiguredSkin(City.MoonLanding2024))
					{
						return SamSkin.Space;
					}
					if (shouldUseConfiguredSkin(City.HalloweenCandyFactory) || shouldUseConfiguredSkin(City.HalloweenCandyFactory2023))
					{
						return SamSkin.Halloween;
					}
					if (shouldUseConfiguredSkin(City.ComicCon) || shouldUseConfiguredSkin(City.ComicCon2019_) || shouldUseConfiguredSkin(City.ComicCon2022) || shouldUseConfiguredSkin(City.ComicCon2024))
					{
						return SamSkin.ComicCon;
					}
					if (shouldUseConfiguredSkin(City.Monsterville2_) || shouldUseConfiguredSkin(City.CreepyVillage2022) || shouldUseConfiguredSkin(City.CreepyVillage2024))
					{
						return SamSkin.Halloween2020;
					}
					if (shouldUseConfiguredSkin(City.Halloween2018) || shouldUseConfiguredSkin(City.Halloween2021) || shouldUseConfiguredSkin(City.Halloween2024))
					{
						return SamSkin.Halloween;
					}
					if (shouldUseConfiguredSkin(City.Monsterville2023))
					{
						return SamSkin.Halloween;
					}
					if (shouldUseConfiguredSkin(City.TheSweetShop) || shouldUseConfiguredSkin(City.HolidayBazar2021) || shouldUseConfiguredSkin(City.TheSweetShop2021) || shouldUseConfiguredSkin(City.HolidayBazar2022) || shouldUseConfiguredSkin(City.SantaWorkshop2022) || shouldUseConfiguredSkin(City.TheSweetShop2023) || shouldUseConfiguredSkin(City.IcelandicVoyage))
					{
						return SamSkin.Sweetshop;
					}
					if (shouldUseConfiguredSkin(City.SweetheartIsland2) || shouldUseConfiguredSkin(City.SweetheartIsland2021) || shouldUseConfiguredSkin(City.ChildrensDay2023) || shouldUseConfiguredSkin(City.ChildrensDay2024) || shouldUseConfiguredSkin(City.SweetheartIsland2024))
					{
						return SamSkin.SweetheartIsland;
					}
					if (shouldUseConfiguredSkin(City.NewYearsEve2019) || shouldUseConfiguredSkin(City.NewYearsEve2020) || shouldUseConfiguredSkin(City.NewYearsEve2022))
					{
						return SamSkin.NewYearsEve;
					}
					if (shouldUseConfiguredSkin(City.Birthday7) || shouldUseConfiguredSkin(City.Birthday8) || shouldUseConfiguredSkin(City.Birthday9) || shouldUseConfiguredSkin(City.Birthday10))
					{
						return SamSkin.Birhdayz;
					}
					if (shouldUseConfiguredSkin(City.AlicesAdventuresInWonderland2023) || shouldUseConfiguredSkin(City.AlicesAdventuresInWonderland2024) || shouldUseConfiguredSkin(City.JackAndTheBeanStalk2023) || shouldUseConfiguredSkin(City.JackAndTheBeanStalk2024))
					{
						return SamSkin.StorybookRetreat;
					}
					if (shouldUseConfiguredSkin(City.AroundtheWorldin80Days2024))
					{
						return SamSkin.OrientExpress;
					}
					if (shouldUseConfiguredSkin(City.HonoringAncestors2024))
					{
						return SamSkin.FestivalOfTHeAncestors;
					}
				}
				// A configured skin is used only when neither the current city's own group nor a
				// promo-unlocked city matched above.
				if (configuredSkinPresented)
				{
					return samSkin;
				}
				return SamSkin.Default;
			}
			}
		}

		/// <summary>
		/// Lists the skins that are always available. Any other skin needs the skins DLC bundle to
		/// be both installed and attached.
		/// </summary>
		public static bool IsSkinAvailable(SamSkin skin)
		{
			switch (skin)
			{
			case SamSkin.Default:
			case SamSkin.Samsaurus:
			case SamSkin.FestivalOfTHeAncestors:
			case SamSkin.Ringo:
			case SamSkin.Chibi:
			case SamSkin.Backpack:
				return true;
			default:
				return DLCBundles.Skins.Installed && DLCBundles.Skins.Attached;
			}
		}
	}
}
