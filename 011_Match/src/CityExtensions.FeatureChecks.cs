/*
 * Answers per-city feature questions for the City enum: which animations, layouts, rewards and
 * other game behaviours a city uses, plus asset paths built next to its map scene. Most checks are
 * switch tables of named cities with a fallback that compares the enum's underlying integer
 * against a threshold, so an unlisted city is decided by its numeric value. Several checks hand
 * the decision to the reskinnable-city config when IsReskinnableCity is true. IsTimeGateCity and
 * IsPuzzleEventCity are reused as building blocks by other checks. The prelevel speed-up methods
 * read and flip per-category settings on The.Config, testing categories in the same order, so a
 * toggle changes the setting the read will consult for that city.
 */
using System;
using System.IO;
using System.Linq;
using Match.ReskinnableCity;
using Match.Testing;

using Lime;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// True only for the listed puzzle cities. The result also drives NotUsingPin, the
		/// shared-bundle requirement in IsResourcesAvailable, and which speed-up setting applies to
		/// a city.
		/// </summary>
		public static bool IsPuzzleEventCity(this City city)
		{
			switch (city)
			{
				case City.PuzzleEgyptPyramids:
				case City.PuzzleNetherlandsRiver:
				case City.PuzzleHalloween2021:
				case City.PuzzleThanksgiving2021:
				case City.PuzzleEgyptThroneRoom:
				case City.PuzzleValentines2022:
				case City.PuzzleEgyptSphynx:
				case City.PuzzleArrivingOfATrain:
				case City.PuzzleCamel:
				case City.PuzzleSnowballFight:
				case City.PuzzleChefCat:
				case City.PuzzleAlpineVillage:
				case City.PuzzleFamilyFishingTrip:
				case City.PuzzleWaterBalloonFight:
				case City.PuzzleAirplane:
				case City.PuzzleWitchBrewingPotions:
				case City.PuzzleCornMaze:
				case City.PuzzleHolidayShoppingSpree:
				case City.PuzzleValentine2024:
				case City.PuzzleEarthDay:
				case City.PuzzleCincoDeMayo:
				case City.PuzzleWaterPark2024:
				case City.PuzzleSummerCruise:
				case City.PuzzleSpaDay:
				case City.PuzzleVictorianBall:
					return true;
			}
			return false;
		}

		/// <summary>
		/// For reskinnable cities, checks in order: a usable id, the city's own bundle, the shared
		/// puzzle bundle for puzzle cities, and a known config. Any failed step returns false.
		/// GummyOlympics asks the event manager. Every other city returns true without any bundle
		/// check.
		/// </summary>
		public static bool IsResourcesAvailable(this City city, string id = null)
		{
			if (city.IsReskinnableCity())
			{
				// An id passed by the caller takes precedence over the config lookup. A null,
				// empty or whitespace id returns false before any bundle is touched.
				id = id ?? ReskinnableCityConfig.GetReskinnableCityId(city);
				if (id.IsNullOrWhiteSpace())
					return false;

				// Puzzle event cities also need the PuzzleEventCommon bundle, and it must be both
				// installed and attached. So a puzzle city whose own bundle is installed still
				// fails if the common bundle is only installed.
				if (!DLCBundles.GetReskinnableCityBundle(id).Installed ||
					(city.IsPuzzleEventCity() && (!DLCBundles.PuzzleEventCommon.Installed || !DLCBundles.PuzzleEventCommon.Attached)))
				{
					return false;
				}

				// The config is fetched only after the bundle checks pass. A config flagged
				// IsUnknown yields false.
				var config = ReskinnableCityConfig.GetConfig(id, city);
				return !config.IsUnknown;
			}
			if (city == City.GummyOlympics)
				return The.EventManager.GummyOlympics.IsAssetsAvailable();
			return true;
		}

		/// <summary>
		/// SanFrancisco follows UseNewSanFrancisco, and every listed city returns false. Any other
		/// city uses the threshold: an unlisted city with value 120 gets true, one with value 87
		/// gets false. A new city at or above 88 that must keep the old animation has to be added
		/// to the list.
		/// </summary>
		public static bool UsingNewKeyBuildingAnimation(this City city)
		{
			switch (city)
			{
				case City.SanFrancisco:
					return UseNewSanFrancisco;
				case City.BBQParty:
				case City.SpaceCamp:
				case City.ComicCon:
				case City.Halloween2018:
				case City.SweetheartIsland2:
				case City.GardenParty2:
				case City.Route666:
				case City.ComicCon2019_:
				case City.Birthday5:
				case City.Monsterville2_:
				case City.HarvestFestival2019:
				case City.SantaWorkshop2019_:
				case City.ValentinesDay2020:
				case City.InternationalWomensDay:
				case City.EggHunt2020:
				case City.PetMonth:
				case City.BBQParty2_:
				case City.StateFair:
				case City.Birthday6:
				case City.SpaceCamp2:
				case City.HalloweenCandyFactory:
				case City.HarvestFestivalTimegate2020:
				case City.ChristmasTreeContest:
				case City.NewYearsEve2020:
				case City.SkiValley2020:
				case City.ValentinesDay2021:
				case City.InternationalWomensDay2021:
				case City.EmeraldGrove2021:
				case City.EggHunt2021:
				case City.SerengetiSafari2021:
				case City.PetMonth2021:
				case City.EnchantedBlossomValley2021:
				case City.StateFair2021:
				case City.Route66EventCity2021:
				case City.Zoo2021:
				case City.BackToSchool2021:
				case City.Birthday7:
				case City.Halloween2021:
				case City.HolidayBazar2021:
				case City.Nutcracker2021:
				case City.SkiValley2021:
				case City.SweetheartIsland2021:
				case City.InternationalWomensDay2022:
				case City.FoodFest2022:
				case City.BunnyIsland2022:
				case City.PetMonth2022:
				case City.BBQParty3_:
				case City.Route66EventCity2022:
				case City.SpaceCamp2022:
				case City.StateFair2022:
				case City.SerengetiSafari2022:
				case City.ComicCon2022:
				case City.SummerCamp2022:
				case City.BackToSchool2022:
				case City.Zoo2022:
				case City.JackAndTheBeanStalk2022:
				case City.HarvestFestivalTimegate2022:
				case City.HolidayBazar2022:
				case City.ChristmasTreeContest2022:
				case City.NewYearsEve2022:
				case City.SkiValley2023:
				case City.ValentinesDay2023:
				case City.EmeraldGrove2023:
				case City.InternationalWomensDay2023:
				case City.EggHunt2023:
				case City.EnchantedBlossomValley2023:
				case City.NaturalWondersOfTheWorld2023:
				case City.AlicesAdventuresInWonderland2023:
				case City.GardenParty2023:
				case City.FoodFest2023:
				case City.StateFair2023:
				case City.ChildrensDay2023:
				case City.BBQParty2023:
				case City.GalapagosIslandExploration:
				case City.EuroBikeTour:
				case City.SummerCamp2023:
				case City.WomensWorldCup:
				case City.PetMonth2023:
				case City.BackToSchool2023:
				case City.Zoo2023:
				case City.Monsterville2023:
				case City.HalloweenCandyFactory2023:
				case City.HarvestFestivalTimegate2023:
				case City.JackAndTheBeanStalk2023:
				case City.OrientExpressTimeGate2023:
				case City.SantaWorkshop2023:
				case City.TwelveDaysOfChristmas2024:
				case City.SkiValley2024:
				case City.SerengetiSafari2023:
				case City.SchoolFieldTrip2023:
				case City.AncientWonders2023:
				case City.SweetheartIsland2024:
				case City.Yellowstone2024:
				case City.GalapagosIslandExploration2024:
				case City.SpaceCamp2024:
				case City.InternationalWomensDay2024:
				case City.NaturalWondersOfTheWorld2024:
				case City.EggHunt2024:
				case City.NapaWineValley:
				case City.IcelandicVoyage:
				case City.GardenParty2024:
				case City.MekongRiverVoyage:
				case City.PetMonth2024:
				case City.AlicesAdventuresInWonderland2024:
				case City.Aquarium2024:
				case City.ChildrensDay2024:
				case City.Route66EventCity2024:
				case City.BBQParty2024:
				case City.MidsummerMeadow2024:
				case City.AroundtheWorldin80Days2024:
				case City.ComicCon2024:
				case City.SilkRoad2024:
				case City.StateFair2024:
				case City.BackToSchool2024:
				case City.HonoringAncestors2024:
				case City.OrientExpressTimeGate2024:
				case City.Cryptids2024:
				case City.Birthday10:
				case City.Halloween2024:
				case City.HalloweenTimeGated2024:
				case City.OdysseyTimeGated2024:
				case City.JackAndTheBeanStalk2024:
				case City.HarvestFestivalTimegate2024:
					return false;
				default:
					return (int)city >= 88;
			}
		}

		/// <summary>
		/// Exactly the puzzle event set, so editing IsPuzzleEventCity changes this answer too.
		/// </summary>
		public static bool NotUsingPin(this City city) => city.IsPuzzleEventCity();

		public static bool UsingNewGameScreenBackground(this City city)
		{
			switch (city)
			{
				// There are no named cases, so only the value decides. For example, 91 gives true
				// and 90 gives false, unless the city is SanFrancisco and UseNewSanFrancisco is
				// true.
				default: return (int)city >= 91 || (city == City.SanFrancisco && UseNewSanFrancisco);
			}
		}

		public static bool UsingNewFlyingCollectibleAnimation(this City city)
		{
			switch (city)
			{
				// These three are excluded even if their values are 103 or higher. Every other
				// city is decided by the threshold alone.
				case City.ComicCon2019_:
				case City.ComicCon2022:
				case City.ComicCon2024:
					return false;
				default: return (int)city >= 103;
			}
		}

		public static bool UsingNewLVLRotation(this City city)
		{
			switch (city)
			{
				// SanFrancisco follows UseNewSanFrancisco. Each named city returns true whatever
				// its value.
				case City.SanFrancisco:
					return UseNewSanFrancisco;
				case City.NewOrleans:
				case City.NewYork:
				case City.Berlin:
				case City.Barcelona:
				case City.Rome:
				case City.London:
				case City.Paris:
				case City.Tokyo:
				case City.Shanghai:
				case City.Sydney:
				case City.LosAngeles:
				case City.Seoul:
				case City.Havana:
				case City.RioDeJaneiro:
				case City.SaintPetersburg:
				case City.MexicoCity:
				case City.CapeTown:
				case City.Budapest:
				case City.Tahiti:
				case City.Athens:
				case City.Amsterdam:
				case City.Hawaii:
				case City.HongKong:
				case City.Singapore:
				case City.Edinburgh:
				case City.Maldives:
					return true;
				// && binds tighter than ||, so this reads as values 21 through 25 inclusive, or 90
				// and above. For example, 23 gives true, 26 gives false and 90 gives true.
				default: return (int)city >= 21 && (int)city <= 25 ||
								 (int)city >= 90;
			}
		}

		/// <summary>
		/// The false list is checked before the true list, and both override the range test.
		/// Unlisted cities use the range: 30 gives true, 31 gives false, 197 gives true.
		/// </summary>
		public static bool UsingSeparateCharacterScenes(this City city)
		{
			switch (city)
			{
				case City.TheSweetShop2021:
				case City.BBQParty3_:
				case City.Route66EventCity2022:
				case City.SpaceCamp2022:
				case City.StateFair2022:
				case City.SpaceCamp2024:
					return false;
				case City.Queenstown:
				case City.Manila:
				case City.Montreal:
				case City.Edinburgh:
				case City.Maldives:
				case City.Bucharest:
					return true;
				default: return (int)city <= 30 || (int)city >= 197;
			}
		}

		/// <summary>
		/// The three exclusions are tested before the reskinnable check, so they stay false even if
		/// reskinnable. Other reskinnable cities get true whatever their value. The rest need a
		/// value of 96 or more.
		/// </summary>
		public static bool UsingNewKBConfigs(this City city)
		{
			switch (city)
			{
				case City.SweetheartIsland2:
				case City.ComicCon2022:
				case City.ComicCon2024:
					return false;
			}

			if (city.IsReskinnableCity())
				return true;

			return (int)city >= 96;
		}

		/// <summary>
		/// Padding is on by default. Only the listed cities turn it off.
		/// </summary>
		public static bool UsePaddingInKBInfo(this City city)
		{
			switch (city)
			{
				case City.SpaceCamp2:
				case City.HalloweenCandyFactory:
				case City.ChristmasTreeContest:
				case City.BackToSchool2021:
				case City.Nutcracker2021:
				case City.SpaceCamp2022:
				case City.BackToSchool2022:
				case City.JackAndTheBeanStalk2022:
				case City.ChristmasTreeContest2022:
				case City.AlicesAdventuresInWonderland2023:
				case City.BackToSchool2023:
				case City.JackAndTheBeanStalk2023:
				case City.SpaceCamp2024:
				case City.AlicesAdventuresInWonderland2024:
				case City.BackToSchool2024:
				case City.Birthday10:
				case City.JackAndTheBeanStalk2024:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// The folder is a sibling "AllChars" next to the map scene's directory. Path.Combine
		/// inserts the platform separator, and the Replace turns every backslash into '/' so the
		/// asset path looks the same on every platform.
		/// </summary>
		public static string GetCharactersScenePath(this City city)
		{
			var scenePath = Path.Combine(Path.GetDirectoryName(city.MapScenePath()), "AllChars");
			return scenePath.Replace('\\', '/');
		}

		public static string GetCharacterScenePath(this City city, string character)
		{
			// The character name first passes through ReplaceCharacterName, so the same request
			// can resolve to a different scene folder depending on progress.
			var scenePath = Path.Combine(Path.GetDirectoryName(city.MapScenePath()), "Chars", city.ReplaceCharacterName(character));
			return scenePath.Replace('\\', '/');
		}

		/// <summary>
		/// Only one substitution exists: in Nutcracker2021 the doll character becomes the boy once
		/// every key building in the player's progress is true. Enumerable.All returns true on an
		/// empty sequence, so a city with no key-building entries also takes the boy. Every other
		/// city and character comes back unchanged.
		/// </summary>
		public static string ReplaceCharacterName(this City city, string character)
		{
			if (city == City.Nutcracker2021 && character == "Nutcracker2021NutcrackerDoll")
			{
				if (city.Data(The.Progress).KeyBuildings.All(b => b))
					return "Nutcracker2021NutcrackerBoy";
			}

			return character;
		}

		public static string GetCardsAssetsPath(this City city)
		{
			var scenePath = Path.Combine(Path.GetDirectoryName(city.MapScenePath()), "PlayCards");
			return scenePath.Replace('\\', '/');
		}

		public static string GetCardsImagesPath(this City city)
		{
			// The base path is already forward-slashed, so a literal '/' is used to append the
			// subfolder.
			return $"{city.GetCardsAssetsPath()}/CardScreenImage";
		}

		public static string GetKeyBuildingImagesPath(this City city)
		{
			// Unlike its siblings this uses Toolbox.PathCombine, but the result is still
			// normalized to forward slashes.
			var scenePath = Toolbox.PathCombine(Path.GetDirectoryName(city.MapScenePath()), "Data", "KeyBuildings");
			return scenePath.Replace('\\', '/');
		}

		/// <summary>
		/// Only Everest and HardEverest have a start text. Any other city throws
		/// NotImplementedForCityException, so callers must check the city first.
		/// </summary>
		public static string EverestStartNotificationMsg(this City city)
		{
			switch (city)
			{
				case City.Everest:
					return "[10019]The Everest Challenge is now open for a limited time!".Localize();
				case City.HardEverest:
					return "[12653]The Hard Everest Challenge is now open for a limited time!".Localize();
				default:
					throw new NotImplementedForCityException(city);
			}
		}

		/// <summary>
		/// A reskinnable city is excluded when its config disallows the jar. If the config allows
		/// it, the city still goes through the GummyOlympics and challenge-city test below.
		/// </summary>
		public static bool IsEligibleForTravelJar(this City city)
		{
			if (city.IsReskinnableCity() && !ReskinnableCityConfig.GetConfig(city).AllowTravelJar)
				return false;

			return city != City.GummyOlympics && !city.IsChallengeCity();
		}

		/// <summary>
		/// Single source for time-gated events. It feeds level-completion rewards, single-tier
		/// status, KB highlight focus and the prelevel speed-up, so adding a city here changes all
		/// four.
		/// </summary>
		public static bool IsTimeGateCity(this City city)
		{
			switch (city)
			{
				case City.Birthday5:
				case City.HarvestFestival2019:
				case City.NewYearsEve2019:
				case City.ValentinesDay2020:
				case City.InternationalWomensDay:
				case City.EggHunt2020:
				case City.PetMonth:
				case City.StateFair:
				case City.Birthday6:
				case City.HarvestFestivalTimegate2020:
				case City.NewYearsEve2020:
				case City.ValentinesDay2021:
				case City.InternationalWomensDay2021:
				case City.EggHunt2021:
				case City.PetMonth2021:
				case City.StateFair2021:
				case City.Zoo2021:
				case City.Birthday7:
				case City.HolidayBazar2021:
				case City.InternationalWomensDay2022:
				case City.PetMonth2022:
				case City.StateFair2022:
				case City.Zoo2022:
				case City.HarvestFestivalTimegate2022:
				case City.HolidayBazar2022:
				case City.NewYearsEve2022:
				case City.ValentinesDay2023:
				case City.InternationalWomensDay2023:
				case City.EggHunt2023:
				case City.NaturalWondersOfTheWorld2023:
				case City.StateFair2023:
				case City.GalapagosIslandExploration:
				case City.EuroBikeTour:
				case City.WomensWorldCup:
				case City.PetMonth2023:
				case City.Zoo2023:
				case City.HarvestFestivalTimegate2023:
				case City.OrientExpressTimeGate2023:
				case City.TwelveDaysOfChristmas2024:
				case City.SchoolFieldTrip2023:
				case City.AncientWonders2023:
				case City.GalapagosIslandExploration2024:
				case City.InternationalWomensDay2024:
				case City.NaturalWondersOfTheWorld2024:
				case City.EggHunt2024:
				case City.MekongRiverVoyage:
				case City.PetMonth2024:
				case City.Aquarium2024:
				case City.AroundtheWorldin80Days2024:
				case City.SilkRoad2024:
				case City.StateFair2024:
				case City.HonoringAncestors2024:
				case City.OrientExpressTimeGate2024:
				case City.Cryptids2024:
				case City.HalloweenTimeGated2024:
				case City.OdysseyTimeGated2024:
				case City.HarvestFestivalTimegate2024:
					return true;
			}
			return false;
		}

		/// <summary>
		/// For reskinnable cities the config alone decides, even if the city is also time-gated.
		/// Otherwise time-gate cities and GummyOlympics get no rewards.
		/// </summary>
		public static bool LevelCompletionRewardsEnabled(this City city)
		{
			if (city.IsReskinnableCity())
				return ReskinnableCityConfig.GetConfig(city).EnableLevelCompletionRewards;

			if (city.IsTimeGateCity() || city == City.GummyOlympics)
				return false;

			return true;
		}

		/// <summary>
		/// Unlisted cities get true only if they are reskinnable and their config enables the
		/// animation. Because &amp;&amp; short-circuits, GetConfig is never called for
		/// non-reskinnable cities.
		/// </summary>
		public static bool UseAnimationForCompletedCollectibles(this City city)
		{
			switch (city)
			{
				case City.Tokyo:
				case City.BBQParty:
				case City.SpaceCamp:
				case City.ComicCon:
				case City.Halloween2018:
				case City.ComicCon2019_:
				case City.BBQParty2_:
				case City.SpaceCamp2:
				case City.HalloweenCandyFactory:
				case City.ChristmasTreeContest:
				case City.BackToSchool2021:
				case City.Halloween2021:
				case City.Nutcracker2021:
				case City.BBQParty3_:
				case City.SpaceCamp2022:
				case City.ComicCon2022:
				case City.BackToSchool2022:
				case City.JackAndTheBeanStalk2022:
				case City.ChristmasTreeContest2022:
				case City.AlicesAdventuresInWonderland2023:
				case City.BBQParty2023:
				case City.BackToSchool2023:
				case City.HalloweenCandyFactory2023:
				case City.JackAndTheBeanStalk2023:
				case City.SpaceCamp2024:
				case City.AlicesAdventuresInWonderland2024:
				case City.BBQParty2024:
				case City.ComicCon2024:
				case City.BackToSchool2024:
				case City.Birthday10:
				case City.Halloween2024:
				case City.JackAndTheBeanStalk2024:
					return true;
				default: return city.IsReskinnableCity() && ReskinnableCityConfig.GetConfig(city).UseAnimationForCompletedCollectibles;
			}
		}

		/// <summary>
		/// Legacy highlighting is the default. Only the listed cities opt out.
		/// </summary>
		public static bool UseLegacyHighlightForSO(this City city)
		{
			switch (city)
			{
				case City.Halloween2018:
				case City.HalloweenCandyFactory:
				case City.ChristmasTreeContest:
				case City.BackToSchool2021:
				case City.Halloween2021:
				case City.Nutcracker2021:
				case City.ComicCon2022:
				case City.BackToSchool2022:
				case City.JackAndTheBeanStalk2022:
				case City.ChristmasTreeContest2022:
				case City.AlicesAdventuresInWonderland2023:
				case City.BackToSchool2023:
				case City.JackAndTheBeanStalk2023:
				case City.AlicesAdventuresInWonderland2024:
				case City.ComicCon2024:
				case City.BackToSchool2024:
				case City.Birthday10:
				case City.Halloween2024:
				case City.JackAndTheBeanStalk2024:
					return false;
				default: return true;
			}
		}

		/// <summary>
		/// Uses the same categories as LevelCompletionRewardsEnabled with the opposite answer: a
		/// non-reskinnable time-gate city or GummyOlympics is single-tier and gets no completion
		/// rewards.
		/// </summary>
		public static bool IsSingleTierCity(this City city)
		{
			if (city.IsReskinnableCity())
				return ReskinnableCityConfig.GetConfig(city).SingleTier;

			if (city.IsTimeGateCity() || city == City.GummyOlympics)
				return true;

			return false;
		}

		/// <summary>
		/// Only the reskinnable config or GummyOlympics can turn marbles off. Every other city
		/// allows them.
		/// </summary>
		public static bool AllowResourceMarbles(this City city)
		{
			if (city.IsReskinnableCity())
				return ReskinnableCityConfig.GetConfig(city).AllowResourceMarbles;

			if (city == City.GummyOlympics)
				return false;

			return true;
		}

		/// <summary>
		/// Like the start message, any city other than the two Everest variants throws.
		/// </summary>
		public static string EverestEndNotificationMsg(this City city)
		{
			switch (city)
			{
				case City.Everest:
					return "[10020]The Everest Challenge is ending soon! Can you reach the summit?".Localize();
				case City.HardEverest:
					return "[12654]The Hard Everest Challenge is ending soon! Can you reach the summit?".Localize();
				default:
					throw new NotImplementedForCityException(city);
			}
		}

		/// <summary>
		/// Only these three cities use the ship pin.
		/// </summary>
		public static bool IsUsingShipPin(this City city)
		{
			switch (city)
			{
				case City.Birthday5:
				case City.InternationalWomensDay:
				case City.InternationalWomensDay2021:
					return true;
			}
			return false;
		}

		public static bool IsContainsSecretBranch(this City city)
		{
			if (city == City.KeyWest)
				return true;
			return false;
		}

		/// <summary>
		/// Pairs with IsContainsSecretBranch: KeyWest needs 8 items, and every other city reports 0
		/// because it has no branch.
		/// </summary>
		public static int ItemsCountToUnlockSecretBranch(this City city)
		{
			if (city == City.KeyWest)
				return 8;
			return 0;
		}

		/// <summary>
		/// Only the listed cities zoom to the bubble camera target.
		/// </summary>
		public static bool ShouldZoomToBubbleCameraTarget(this City city)
		{
			switch (city)
			{
				case City.BackToSchool2021:
				case City.Halloween2021:
				case City.Nutcracker2021:
				case City.BackToSchool2022:
				case City.JackAndTheBeanStalk2022:
				case City.BackToSchool2023:
				case City.JackAndTheBeanStalk2023:
				case City.BackToSchool2024:
				case City.Halloween2024:
				case City.JackAndTheBeanStalk2024:
					return true;
			}
			return false;
		}

		/// <summary>
		/// True by default. The listed cities keep the build button out of the animation.
		/// </summary>
		public static bool PlaceKBBuildButtonToAnimation(this City city)
		{
			switch (city)
			{
				case City.Nutcracker2021:
				case City.JackAndTheBeanStalk2022:
				case City.AlicesAdventuresInWonderland2023:
				case City.JackAndTheBeanStalk2023:
				case City.AlicesAdventuresInWonderland2024:
				case City.Birthday10:
				case City.JackAndTheBeanStalk2024:
					return false;
			}
			return true;
		}

		public static bool ShouldUseVariableMapZoomForKBBuildingAnimation(this City city)
		{
			switch (city)
			{
				// No named cases. Only cities with value 226 or more get variable zoom.
				default: return (int)city >= 226;
			}
		}

		/// <summary>
		/// The five named cities always focus on the button. Any other city focuses only when it is
		/// time-gated.
		/// </summary>
		public static bool ShouldFocusKBHighlightOnButton(this City city) => city switch
		{
			City.JackAndTheBeanStalk2022 or City.AlicesAdventuresInWonderland2023 or City.JackAndTheBeanStalk2023 or City.Birthday10 or City.JackAndTheBeanStalk2024 or City.AlicesAdventuresInWonderland2024 => true,
			_ => city.IsTimeGateCity(),
		};

		/// <summary>
		/// Precedence: a debug override, when DebugData exists and has a value, wins first. Next
		/// comes a per-city entry in ReduceFinalCascadeAt. With no entry, only Sydney reduces the
		/// cascade. A config entry can therefore turn Sydney off or turn any other city on.
		/// </summary>
		public static bool ShouldReduceFinalCascadeLength(this City city)
		{
			if (DebugData.TryGetInstance(out var debugData) && debugData.ForceReduceFinalCascade.HasValue) return debugData.ForceReduceFinalCascade.Value;
			if (!The.Config.ReduceFinalCascadeAt.TryGetValue(city, out var val)) val = city == City.Sydney;
			return val;
		}

		public static bool ShouldDisableBorderRenderInsideViewBounds(this City city)
		{
			switch (city)
			{
				case City.SweetheartIsland:
				case City.SweetheartIsland2:
				case City.SweetheartIsland2021:
				case City.SweetheartIsland2024:
					return false;
				default: return true;
			}
		}

		/// <summary>
		/// Time-gate cities are enabled whatever the config says. A city in any category is enabled
		/// when the global switch is on. Otherwise the first matching category's setting decides,
		/// in the same order TogglePrelevelSpeedUp uses. A city in no category gets false.
		/// </summary>
		public static bool IsPrelevelSpeedUpEnabledInCity(this City city)
		{
			if (city.IsTimeGateCity()) return true;
			if (city.IsPrelevelSpeedUpProvidedInCity() && The.Config.IsPrelevelSpeedUpEnabled) return true;

			if (city.IsInFlow()) return The.Config.IsPrelevelSpeedUpEnabledForProgressionCities;
			if (city.IsMutableCity()) return The.Config.IsPrelevelSpeedUpEnabledForMutableEvents;
			if (city.IsWeekendGetawayCity()) return The.Config.IsPrelevelSpeedUpEnabledForWeekendGetawayEvents;
			if (city.IsPuzzleEventCity()) return The.Config.IsPrelevelSpeedUpEnabledForPuzzleEvents;
			if (city.IsEverest()) return The.Config.IsPrelevelSpeedUpEnabledForEverestEvents;
			if (city.IsReef()) return The.Config.IsPrelevelSpeedUpEnabledForTreasureHuntEvents;
			if (city.IsEventCity()) return The.Config.IsPrelevelSpeedUpEnabledForEventCities;
			return false;
		}

		/// <summary>
		/// The same seven category tests, in the same order, that the enable and toggle methods
		/// walk. A city matching none never offers the speed-up.
		/// </summary>
		public static bool IsPrelevelSpeedUpProvidedInCity(this City city)
		{
			return
				city.IsInFlow() ||
				city.IsMutableCity() ||
				city.IsWeekendGetawayCity() ||
				city.IsPuzzleEventCity() ||
				city.IsEverest() ||
				city.IsReef() ||
				city.IsEventCity();
		}

		/// <summary>
		/// Flips only the setting of the first matching category, which is the one
		/// IsPrelevelSpeedUpEnabledInCity reads. For time-gate cities, or while the global switch
		/// is on, that setting is not consulted, so the toggle has no visible effect there. A city
		/// in no category is left unchanged.
		/// </summary>
		public static void TogglePrelevelSpeedUp(this City city)
		{
			if (city.IsInFlow()) The.Config.IsPrelevelSpeedUpEnabledForProgressionCities = !The.Config.IsPrelevelSpeedUpEnabledForProgressionCities;
			else if (city.IsMutableCity()) The.Config.IsPrelevelSpeedUpEnabledForMutableEvents = !The.Config.IsPrelevelSpeedUpEnabledForMutableEvents;
			else if (city.IsWeekendGetawayCity()) The.Config.IsPrelevelSpeedUpEnabledForWeekendGetawayEvents = !The.Config.IsPrelevelSpeedUpEnabledForWeekendGetawayEvents;
			else if (city.IsPuzzleEventCity()) The.Config.IsPrelevelSpeedUpEnabledForPuzzleEvents = !The.Config.IsPrelevelSpeedUpEnabledForPuzzleEvents;
			else if (city.IsEverest()) The.Config.IsPrelevelSpeedUpEnabledForEverestEvents = !The.Config.IsPrelevelSpeedUpEnabledForEverestEvents;
			else if (city.IsReef()) The.Config.IsPrelevelSpeedUpEnabledForTreasureHuntEvents = !The.Config.IsPrelevelSpeedUpEnabledForTreasureHuntEvents;
			else if (city.IsEventCity()) The.Config.IsPrelevelSpeedUpEnabledForEventCities = !The.Config.IsPrelevelSpeedUpEnabledForEventCities;
		}

		public static bool IsAssetsAvailable(this City city)
		{
			// A null bundle counts as unavailable. Only Installed is checked here, not Attached as
			// IsResourcesAvailable does for the puzzle bundle.
			var bundle = city.GetBundle();
			return bundle != null && bundle.Installed;
		}
	}
}
