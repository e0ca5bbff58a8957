/*
 * Classifies City values for event logic, analytics tags, map border art, completion rewards and
 * passport objective text, all as extension methods on City. IsEventCity is the membership test
 * the others build on. GetTypeOfCity and GetClassOfCity call it only after their more specific
 * checks, and the two lookup methods at the end call it only on their default path, to pick which
 * exception to throw. GetMapBorderSpritePath reads the reskinnable city config for puzzle cities,
 * MutableCity and WeekendGetawayCity, and the passport objective reads that config for the last
 * two. These methods store nothing between calls. Each result comes from the city value plus
 * The.Config, The.Progress, The.EventManager, config lookups and server time.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Returns true for any puzzle event city and for every city in the fixed list below. The
		/// list also holds MutableCity and WeekendGetawayCity. A caller that needs those two told
		/// apart from ordinary event cities has to test for them first, as GetTypeOfCity does.
		/// GetClassOfCity does not, so it reports them as "event" unless they are challenge cities.
		/// </summary>
		public static bool IsEventCity(this City city)
		{
			// Puzzle event cities count as event cities without being listed below, so a new
			// puzzle city needs no case here.
			if (city.IsPuzzleEventCity())
				return true;

			// A city added to this list must also get a case in GetEventCityCompletionBonuses, or
			// that method throws NotImplementedForCityException for it.
			// GetEventCityObjectiveForPassport throws the same way for an event city with no case,
			// and several listed cities already have none there, for example HardEverest, Yucatan
			// and Thanksgiving2024.
			switch (city)
			{
				// All labels here belong to one switch section that ends in a single return true.
				// The blank lines only group them for reading, and their order has no effect. A
				// duplicate case label does not compile, so each city can appear only once in this
				// list.
				case City.Transilvania:
				case City.NorthPole:
				case City.Cancun:
				case City.Everest:
				case City.EmeraldGrove:
				case City.EasterBunnyIsland:
				
				case City.EnchantedBlossomValley:
				case City.MidsummerMeadow:
				case City.RoadTrip:
				case City.SummerCamp:
				case City.Transilvania2:

				case City.NorthPole2:
				case City.HardEverest:
				case City.SweetheartIsland:
				case City.SkiValley:
				case City.SerengetiSafari:
				case City.BigBarrierReef:
				case City.GardenParty:
				case City.BBQParty:
				case City.SpaceCamp:
				// MutableCity passes this test, but GetTypeOfCity tags it "muta" because its
				// IsMutableCity check runs before the event check. Removing it here would change
				// GetClassOfCity's answer and the default paths of the two lookup methods below.
				case City.MutableCity:
				case City.ComicCon:
				case City.Halloween2018:
				case City.TheSweetShop:
				case City.Yucatan:
				case City.SweetheartIsland2:
				case City.GardenParty2:
				case City.Route666:
				case City.MoonLanding:
				case City.ComicCon2019_:
				case City.Birthday5:
				case City.Monsterville2_:
				case City.HarvestFestival2019:
				case City.SantaWorkshop2019_:
				case City.NewYearsEve2019:
				case City.ValentinesDay2020:
				case City.InternationalWomensDay:
				case City.EggHunt2020:
				// WeekendGetawayCity is listed like any event city. GetTypeOfCity catches a city
				// accepted by IsWeekendGetawayCity earlier and returns "gtwy", so the "ec" tag is
				// never built for such a city.
				case City.WeekendGetawayCity:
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
				case City.TheSweetShop2021:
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
				case City.Birthday8:
				case City.CreepyVillage2022:
				case City.JackAndTheBeanStalk2022:
				case City.HarvestFestivalTimegate2022:
				case City.HolidayBazar2022:
				case City.ChristmasTreeContest2022:
				case City.SantaWorkshop2022:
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
				case City.MoonLanding2023:
				case City.EuroBikeTour:
				case City.SummerCamp2023:
				case City.WomensWorldCup:
				case City.PetMonth2023:
				case City.BackToSchool2023:
				case City.Zoo2023:
				case City.Birthday9:
				case City.Monsterville2023:
				case City.Oktoberfest2023:
				case City.HalloweenCandyFactory2023:
				case City.HarvestFestivalTimegate2023:
				case City.JackAndTheBeanStalk2023:
				case City.OrientExpressTimeGate2023:
				case City.TheSweetShop2023:
				case City.SantaWorkshop2023:
				case City.SouthHemiHolidays:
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
				case City.MoonLanding2024:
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
				case City.Oktoberfest2024:
				case City.CreepyVillage2024:
				case City.HalloweenTimeGated2024:
				case City.OdysseyTimeGated2024:
				case City.JackAndTheBeanStalk2024:
				case City.HarvestFestivalTimegate2024:
				case City.Thanksgiving2024:
					return true;
			}

			// Any city neither listed nor accepted by IsPuzzleEventCity ends here.
			// BuildYourIsland, EoCTournament and GummyOlympics are not in the list, so they reach
			// this line unless the puzzle check accepted them.
			return false;
		}

		/// <summary>
		/// Returns true only for the cities listed below. Everest, HardEverest, BigBarrierReef and
		/// Yucatan are event cities but are not in this list.
		/// </summary>
		public static bool IsLegacyEventCity(this City city)
		{
			// Every label here also appears in the IsEventCity list, so a true result here implies
			// IsEventCity is true, though not the reverse. Unlike IsEventCity there is no puzzle
			// check, so a puzzle city returns false unless it is listed by value.
			switch (city)
			{
				case City.Transilvania:
				case City.NorthPole:
				case City.Cancun:
				case City.EmeraldGrove:
				case City.EasterBunnyIsland:

				case City.EnchantedBlossomValley:
				case City.MidsummerMeadow:
				case City.RoadTrip:
				case City.SummerCamp:
				case City.Transilvania2:

				case City.NorthPole2:
				case City.SweetheartIsland:
				case City.SkiValley:
				case City.SerengetiSafari:
				case City.GardenParty:
				case City.BBQParty:
				case City.SpaceCamp:
				case City.ComicCon:
				case City.Halloween2018:
				case City.TheSweetShop:
				case City.SweetheartIsland2:
				case City.GardenParty2:
				case City.Route666:
				case City.MoonLanding:
				case City.ComicCon2019_:
				case City.Monsterville2_:
				case City.SantaWorkshop2019_:
				case City.BBQParty2_:
				case City.BBQParty3_:
					return true;
			}

			// Legacy status comes from this fixed set alone. Adding a city to IsEventCity does not
			// make it legacy, and a legacy city dropped from IsEventCity would break the subset
			// relation described above.
			return false;
		}
		
		/// <summary>
		/// Returns the short tag used for analytics. The checks run in order and the first match
		/// wins. A city that is both puzzle and event is reported as "puzz". A time-gate event city
		/// is reported as "time", not "ec" plus its level count, because the event check comes
		/// after it.
		/// </summary>
		public static string GetTypeOfCity(this City city)
		{
			// Flow cities are checked first, so a flow city never reaches any of the
			// event-specific tags below.
			if(city.IsInFlow())
				return "saga";
			
			// Each check from here on returns at once, so an earlier predicate shadows every later
			// one. A city that is both mutable and an event city gets "muta" and never reaches the
			// "ec" branch.
			if (city.IsMutableCity())
				return "muta";

			if (city.IsPuzzleEventCity())
			{
				return "puzz";
			}

			// Any city this predicate accepts gets "gtwy" before the time-gate and event checks.
			// Moving this test below the event check would turn that tag into "ec" plus the city's
			// level count.
			if(city.IsWeekendGetawayCity())
				return "gtwy";

			// Everest and HardEverest are both in the IsEventCity list. A city that IsEverest
			// accepts returns "ever" here, so its level count is never read.
			if (city.IsEverest())
				return "ever";

			// Same shadowing as above. A city that IsReef accepts is tagged "hunt" before the
			// event check, even if it is also an event city such as BigBarrierReef.
			if (city.IsReef())
				return "hunt";
			
			// This tag comes from the live event manager rather than a fixed string.
			if(city == City.BuildYourIsland)
				return The.EventManager.BuildYourIsland.DataTrackingName;
			
			// EoCTournament is matched by value rather than by a predicate, so only that single
			// enum value gets "ectr". It sits before the time-gate and event checks, so neither
			// can claim it.
			if(city == City.EoCTournament)
				return "ectr";

			// A city accepted here gets "time" without its config being read. Only cities that
			// fail this test and pass IsEventCity pay for the GetConfigLight lookup.
			if (city.IsTimeGateCity())
				return "time";
			
			// The tag is "ec" plus the level count from the city's config. For example, a city
			// with 45 levels gives "ec45". This config read happens only for event cities that
			// matched none of the earlier checks.
			if(city.IsEventCity())
				return "ec" + city.GetConfigLight().LevelsCount;
			
			// GummyOlympics is tested only after the event check. It gets "obstcl" only when every
			// earlier predicate, including IsPuzzleEventCity and IsInFlow, is false for it,
			// because it is not in the IsEventCity list.
			if(city == City.GummyOlympics)
				return "obstcl";
			
			// Any city that matches no check above gets "unknown".
			return "unknown";
		}

		/// <summary>
		/// Picks a broader analytics class than GetTypeOfCity. Challenge cities and GummyOlympics
		/// are tested before the event check, so an event city that is also a challenge city
		/// reports "challenge".
		/// </summary>
		public static string GetClassOfCity(this City city)
		{
			// The default stays "unknown" for any path that sets nothing. That includes a flow
			// city that fails all three unlock tests below and any city that matches none of the
			// branches.
			string result = "unknown";
			
			// The order differs from GetTypeOfCity. There flow is tested first, while here
			// challenge and event come before flow. So a city that is both an event city and in
			// flow gets type "saga" but class "event". Reordering these branches changes the
			// reported class for such cities.
			if (city.IsChallengeCity() || city == City.GummyOlympics)
				result = "challenge";
			else if (city.IsEventCity())
				result = "event";
			else if (city.IsInFlow())
			{
				// The time is read here but only used by the vacation test below.
				DateTime currentTime = TimeServer.GetTime(false);
				// The progress data and the server time are fetched before the unlock tests, but
				// only the vacation branch reads them. For example, a flow city that is neither
				// unlocked in flow nor by promo, with UnlockedUntil one hour after the server
				// time, reports "vacation". Once that hour has passed it reports "unknown", unless
				// UnlockedUntil.Permanently() is true.
				CityData data = city.Data(The.Progress);

				// Unlock checks run in priority order: unlocked in flow, then promo, then a
				// vacation unlock. A flow city that passes none of them keeps "unknown".
				if (city.IsUnlockedInFlow(The.Progress))
					result = "saga";
				else if (city.IsUnlockedByPromo())
					result = "promo";
				else if(data.UnlockedUntil.Permanently() || currentTime < data.UnlockedUntil)
					result = "vacation";
			}
			else if (city == City.EoCTournament)
				result = "eoc_tournament";
			else if (city == City.BuildYourIsland)
				result = The.EventManager.BuildYourIsland.DataTrackingName;

			// When BuildYourIsland reaches its branch, it returns the same DataTrackingName that
			// GetTypeOfCity returns for it, so for that city the type and class strings are equal.
			// Every other branch returns one of the fixed strings or "unknown".
			return result;
		}
		
		/// <summary>
		/// Returns the resource path of the tiled border art. Puzzle cities, MutableCity and
		/// WeekendGetawayCity with a CustomTile config use their own scene directory. Everything
		/// else not listed uses the shared "Shell/Ui/Tile".
		/// </summary>
		public static string GetMapBorderSpritePath(this City city)
		{
			// A puzzle city whose config has no CustomTile falls through to the switch below. It
			// normally ends on the shared tile.
			if (city.IsPuzzleEventCity())
			{
				// The config is looked up once for the city, and only its CustomTile flag and Id
				// are used. The same two reads are repeated below for MutableCity and
				// WeekendGetawayCity.
				ReskinnableCity.ReskinnableCityConfig reskinnableCityConfig = ReskinnableCity.ReskinnableCityConfig.GetConfig(city);
				if (reskinnableCityConfig.CustomTile)
				{
					// The path from GetScenesDirectory is joined with no separator, so
					// "Data/BG/Tile" is appended directly to whatever that method returns.
					return ReskinnableCity.ReskinnableCityConfig.GetScenesDirectory(reskinnableCityConfig.Id) + "Data/BG/Tile";
				}
			}

			switch (city)
			{
				// Tokyo's tile lives under "TokyoNew", so a folder name need not match its enum
				// name. Every path here is a literal that has to match the resource tree exactly,
				// with no lookup or fallback if it does not.
				case City.Tokyo:
					return "Game/Levels/TokyoNew/Data/BG/Tile";
				case City.NorthPole:
					return "Game/Levels/NorthPole/Data/BG/Tile";
				case City.Everest:
				// Both Everest variants share one tile.
				case City.HardEverest:
					return "Game/Levels/Everest/Data/BG/Tile";
				// EmeraldGrove and EmeraldGrove2021 each have their own tile. EmeraldGrove2023 has
				// no case, so unless it is a puzzle city with a custom tile, it gets the shared
				// "Shell/Ui/Tile".
				case City.EmeraldGrove:
					return "Game/Levels/EmeraldGrove/Data/BG/Tile";
				case City.EmeraldGrove2021:
					return "Game/Levels/EmeraldGrove2021/Data/BG/Tile";
				case City.Transilvania2:
					return "Game/Levels/Transilvania2/Data/BG/Tile";
				// Each listed Sweetheart Island edition points at its own folder. An edition
				// without a case here falls to the shared tile rather than to an earlier edition's
				// art.
				case City.SweetheartIsland:
					return "Game/Levels/SweetheartIsland/Data/BG/Tile";
				case City.SweetheartIsland2:
					return "Game/Levels/SweetheartIsland2/Data/BG/Tile";
				case City.SweetheartIsland2021:
					return "Game/Levels/SweetheartIsland2021/Data/BG/Tile";
				case City.SweetheartIsland2024:
					return "Game/Levels/SweetheartIsland2024/Data/BG/Tile";
				// This repeats the puzzle branch's CustomTile lookup. The difference is that a
				// config without a custom tile returns the shared path at once, instead of falling
				// through to anything else.
				case City.MutableCity:
				case City.WeekendGetawayCity:
					ReskinnableCity.ReskinnableCityConfig reskinnableCityConfig = ReskinnableCity.ReskinnableCityConfig.GetConfig(city);
					if (reskinnableCityConfig.CustomTile)
					{
						return ReskinnableCity.ReskinnableCityConfig.GetScenesDirectory(reskinnableCityConfig.Id) + "Data/BG/Tile";
					}
					return "Shell/Ui/Tile";
			}
			// Any city that has no case and no custom tile ends here. Cancun is one example:
			// unless IsPuzzleEventCity accepts it with a CustomTile config, it gets
			// "Shell/Ui/Tile".
			return "Shell/Ui/Tile";
		}

		/// <summary>
		/// Returns the reward list configured for completing the city's event. Cities with a case
		/// here return the config field directly, so the caller receives that list reference.
		/// </summary>
		public static List<ChestBonusConfig> GetEventCityCompletionBonuses(this City city)
		{
			// Each case maps one city to one named field on The.Config. Nothing is built, filtered
			// or copied here, so whatever the config field holds is returned as is, including an
			// empty list. Case order has no effect on the result.
			switch (city)
			{
				case City.Transilvania:
					return The.Config.TransilvaniaCompleteRewardBonuses;
				case City.NorthPole:
					return The.Config.NorthPoleCompleteRewardBonuses;
				case City.Cancun:
					return The.Config.CancunCompleteRewardBonuses;
				case City.Everest:
					return The.Config.EverestCompleteRewardBonuses;
				case City.HardEverest:
					return The.Config.HardEverestCompleteRewardBonuses;
				case City.EmeraldGrove:
					return The.Config.EmeraldGroveCompleteRewardBonuses;
				case City.EasterBunnyIsland:
					return The.Config.EasterBunnyIslandCompleteRewardBonuses;
				case City.EnchantedBlossomValley:
					return The.Config.EnchantedBlossomValleyCompleteRewardBonuses;
				case City.MidsummerMeadow:
					return The.Config.MidsummerMeadowCompleteRewardBonuses;
				case City.RoadTrip:
					return The.Config.RoadTripCompleteRewardBonuses;
				case City.SummerCamp:
					return The.Config.SummerCampCompleteRewardBonuses;
				case City.Transilvania2:
					return The.Config.Transilvania2CompleteRewardBonuses;
				case City.NorthPole2:
					return The.Config.NorthPole2CompleteRewardBonuses;
				case City.SweetheartIsland:
					return The.Config.SweetheartIslandCompleteRewardBonuses;
				case City.SkiValley:
					return The.Config.SkiValleyCompleteRewardBonuses;
				case City.SerengetiSafari:
					return The.Config.SerengetiSafariCompleteRewardBonuses;
				// BigBarrierReef and Yucatan have reward fields here although IsLegacyEventCity
				// excludes them. Legacy status and reward lookup are independent of each other.
				case City.BigBarrierReef:
					return The.Config.BigBarrierReefCompleteRewardBonuses;
				case City.Yucatan:
					return The.Config.YucatanCompleteRewardBonuses;
				case City.GardenParty:
					return The.Config.GardenPartyCompleteRewardBonuses;
				case City.BBQParty:
					return The.Config.BBQPartyCompleteRewardBonuses;
				case City.SpaceCamp:
					return The.Config.SpaceCampCompleteRewardBonuses;
				// These two cities use config fields named differently from the
				// "CompleteRewardBonuses" pattern. A search by that suffix will miss them when the
				// reward fields are renamed or audited.
				case City.WeekendGetawayCity:
					return The.Config.WeekendGetawayCompletionRewards;
				case City.MutableCity:
					return The.Config.MutableEventCompletionRewards;
				case City.ComicCon:
					return The.Config.ComicConCompleteRewardBonuses;
				case City.Halloween2018:
					return The.Config.Halloween2018CompleteRewardBonuses;
				case City.TheSweetShop:
					return The.Config.TheSweetShopCompleteRewardBonuses;
				case City.SweetheartIsland2:
					return The.Config.SweetheartIsland2CompleteRewardBonuses;
				case City.GardenParty2:
					return The.Config.GardenParty2CompleteRewardBonuses;
				case City.Route666:
					return The.Config.Route666CompleteRewardBonuses;
				case City.MoonLanding:
					return The.Config.MoonLandingCompleteRewardBonuses;
				case City.ComicCon2019_:
					return The.Config.ComicCon2019_CompleteRewardBonuses;
				case City.Monsterville2_:
					return The.Config.Monsterville2_CompleteRewardBonuses;
				case City.SantaWorkshop2019_:
					return The.Config.SantaWorkshop2019_CompleteRewardBonuses;
				case City.SpaceCamp2:
					return The.Config.SpaceCamp2CompleteRewardBonuses;
				case City.HalloweenCandyFactory:
					return The.Config.HalloweenCandyFactoryCompleteRewardBonuses;
				case City.ChristmasTreeContest:
					return The.Config.ChristmasTreeContestCompleteRewardBonuses;
				case City.SkiValley2020:
					return The.Config.SkiValley2020CompleteRewardBonuses;
				case City.EmeraldGrove2021:
					return The.Config.EmeraldGrove2021CompleteRewardBonuses;
				case City.SerengetiSafari2021:
					return The.Config.SerengetiSafari2021CompleteRewardBonuses;
				case City.EnchantedBlossomValley2021:
					return The.Config.EnchantedBlossomValley2021CompleteRewardBonuses;
				case City.Route66EventCity2021:
					return The.Config.Route66EventCity2021CompleteRewardBonuses;
				case City.Zoo2021:
					return The.Config.Zoo2021CompleteRewardBonuses;
				case City.BackToSchool2021:
					return The.Config.BackToSchool2021CompleteRewardBonuses;
				case City.Birthday7:
					return The.Config.Birthday7CompleteRewardBonuses;
				case City.Halloween2021:
					return The.Config.Halloween2021CompleteRewardBonuses;
				case City.HolidayBazar2021:
					return The.Config.HolidayBazar2021CompleteRewardBonuses;
				case City.TheSweetShop2021:
					return The.Config.TheSweetShop2021CompleteRewardBonuses;
				case City.Nutcracker2021:
					return The.Config.Nutcracker2021CompleteRewardBonuses;
				case City.SkiValley2021:
					return The.Config.SkiValley2021CompleteRewardBonuses;
				case City.SweetheartIsland2021:
					return The.Config.SweetheartIsland2021CompleteRewardBonuses;
				case City.InternationalWomensDay2022:
					return The.Config.InternationalWomensDay2022CompleteRewardBonuses;
				case City.FoodFest2022:
					return The.Config.FoodFest2022CompleteRewardBonuses;
				case City.BunnyIsland2022:
					return The.Config.BunnyIsland2022CompleteRewardBonuses;
				case City.BBQParty3_:
					return The.Config.BBQParty3_CompleteRewardBonuses;
				case City.Route66EventCity2022:
					return The.Config.Route66EventCity2022CompleteRewardBonuses;
				case City.SpaceCamp2022:
					return The.Config.SpaceCamp2022CompleteRewardBonuses;
				case City.PetMonth2022:
					return The.Config.PetMonth2022CompleteRewardBonuses;
				case City.JackAndTheBeanStalk2022:
					return The.Config.JackAndTheBeanStalk2022CompleteRewardBonuses;
				case City.ComicCon2022:
					return The.Config.ComicCon2022CompleteRewardBonuses;
				case City.Zoo2022:
					return The.Config.Zoo2022CompleteRewardBonuses;
				case City.StateFair2022:
					return The.Config.StateFair2022CompleteRewardBonuses;
				case City.SummerCamp2022:
					return The.Config.SummerCamp2022CompleteRewardBonuses;
				case City.BackToSchool2022:
					return The.Config.BackToSchool2022CompleteRewardBonuses;
				case City.Birthday8:
					return The.Config.Birthday8CompleteRewardBonuses;
				case City.CreepyVillage2022:
					return The.Config.CreepyVillage2022CompleteRewardBonuses;
				case City.HolidayBazar2022:
					return The.Config.HolidayBazar2022CompleteRewardBonuses;
				case City.ChristmasTreeContest2022:
					return The.Config.ChristmasTreeContest2022CompleteRewardBonuses;
				case City.SantaWorkshop2022:
					return The.Config.SantaWorkshop2022CompleteRewardBonuses;
				case City.NewYearsEve2022:
					return The.Config.NewYearsEve2022CompleteRewardBonuses;
				case City.SerengetiSafari2022:
					return The.Config.SerengetiSafari2022CompleteRewardBonuses;
				case City.SkiValley2023:
					return The.Config.SkiValley2023CompleteRewardBonuses;
				case City.ValentinesDay2023:
					return The.Config.ValentinesDay2023CompleteRewardBonuses;
				case City.EmeraldGrove2023:
					return The.Config.EmeraldGrove2023CompleteRewardBonuses;
				case City.InternationalWomensDay2023:
					return The.Config.InternationalWomensDay2023CompleteRewardBonuses;
				case City.EggHunt2023:
					return The.Config.EggHunt2023CompleteRewardBonuses;
				case City.EnchantedBlossomValley2023:
					return The.Config.EnchantedBlossomValley2023CompleteRewardBonuses;
				case City.NaturalWondersOfTheWorld2023:
					return The.Config.NaturalWondersOfTheWorld2023CompleteRewardBonuses;
				case City.AlicesAdventuresInWonderland2023:
					return The.Config.AlicesAdventuresInWonderland2023CompleteRewardBonuses;
				case City.GardenParty2023:
					return The.Config.GardenParty2023CompleteRewardBonuses;
				case City.FoodFest2023:
					return The.Config.FoodFest2023CompleteRewardBonuses;
				case City.StateFair2023:
					return The.Config.StateFair2023CompleteRewardBonuses;
				case City.ChildrensDay2023:
					return The.Config.ChildrensDay2023CompleteRewardBonuses;
				case City.BBQParty2023:
					return The.Config.BBQParty2023CompleteRewardBonuses;
				case City.GalapagosIslandExploration:
					return The.Config.GalapagosIslandExplorationCompleteRewardBonuses;
				case City.MoonLanding2023:
					return The.Config.MoonLanding2023CompleteRewardBonuses;
				case City.EuroBikeTour:
					return The.Config.EuroBikeTourCompleteRewardBonuses;
				case City.SummerCamp2023:
					return The.Config.SummerCamp2023CompleteRewardBonuses;
				case City.WomensWorldCup:
					return The.Config.WomensWorldCupCompleteRewardBonuses;
				case City.PetMonth2023:
					return The.Config.PetMonth2023CompleteRewardBonuses;
				case City.BackToSchool2023:
					return The.Config.BackToSchool2023CompleteRewardBonuses;
				case City.Zoo2023:
					return The.Config.Zoo2023CompleteRewardBonuses;
				case City.Birthday9:
					return The.Config.Birthday9CompleteRewardBonuses;
				case City.Monsterville2023:
					return The.Config.Monsterville2023CompleteRewardBonuses;
				case City.Oktoberfest2023:
					return The.Config.Oktoberfest2023CompleteRewardBonuses;
				case City.HalloweenCandyFactory2023:
					return The.Config.HalloweenCandyFactory2023CompleteRewardBonuses;
				case City.HarvestFestivalTimegate2023:
					return The.Config.HarvestFestivalTimegate2023CompleteRewardBonuses;
				case City.JackAndTheBeanStalk2023:
					return The.Config.JackAndTheBeanStalk2023CompleteRewardBonuses;
				case City.OrientExpressTimeGate2023:
					return The.Config.OrientExpressTimeGate2023CompleteRewardBonuses;
				case City.TheSweetShop2023:
					return The.Config.TheSweetShop2023CompleteRewardBonuses;
				case City.SantaWorkshop2023:
					return The.Config.SantaWorkshop2023CompleteRewardBonuses;
				case City.SouthHemiHolidays:
					return The.Config.SouthHemiHolidaysCompleteRewardBonuses;
				case City.TwelveDaysOfChristmas2024:
					return The.Config.TwelveDaysOfChristmas2024CompleteRewardBonuses;
				case City.SkiValley2024:
					return The.Config.SkiValley2024CompleteRewardBonuses;
				case City.SerengetiSafari2023:
					return The.Config.SerengetiSafari2023CompleteRewardBonuses;
				case City.SchoolFieldTrip2023:
					return The.Config.SchoolFieldTrip2023CompleteRewardBonuses;
				case City.AncientWonders2023:
					return The.Config.AncientWonders2023CompleteRewardBonuses;
				case City.SweetheartIsland2024:
					return The.Config.SweetheartIsland2024CompleteRewardBonuses;
				case City.Yellowstone2024:
					return The.Config.Yellowstone2024CompleteRewardBonuses;
				case City.GalapagosIslandExploration2024:
					return The.Config.GalapagosIslandExploration2024CompleteRewardBonuses;
				case City.SpaceCamp2024:
					return The.Config.SpaceCamp2024CompleteRewardBonuses;
				case City.InternationalWomensDay2024:
					return The.Config.InternationalWomensDay2024CompleteRewardBonuses;
				case City.NaturalWondersOfTheWorld2024:
					return The.Config.NaturalWondersOfTheWorld2024CompleteRewardBonuses;
				case City.EggHunt2024:
					return The.Config.EggHunt2024CompleteRewardBonuses;
				case City.NapaWineValley:
					return The.Config.NapaWineValleyCompleteRewardBonuses;
				case City.IcelandicVoyage:
					return The.Config.IcelandicVoyageCompleteRewardBonuses;
				case City.AlicesAdventuresInWonderland2024:
					return The.Config.AlicesAdventuresInWonderland2024CompleteRewardBonuses;
				case City.MekongRiverVoyage:
					return The.Config.MekongRiverVoyageCompleteRewardBonuses;
				case City.GardenParty2024:
					return The.Config.GardenParty2024CompleteRewardBonuses;
				case City.PetMonth2024:
					return The.Config.PetMonth2024CompleteRewardBonuses;
				case City.Aquarium2024:
					return The.Config.Aquarium2024CompleteRewardBonuses;
				case City.ChildrensDay2024:
					return The.Config.ChildrensDay2024CompleteRewardBonuses;
				case City.Route66EventCity2024:
					return The.Config.Route66EventCity2024CompleteRewardBonuses;
				case City.BBQParty2024:
					return The.Config.BBQParty2024CompleteRewardBonuses;
				case City.MoonLanding2024:
					return The.Config.MoonLanding2024CompleteRewardBonuses;
				case City.MidsummerMeadow2024:
					return The.Config.MidsummerMeadow2024CompleteRewardBonuses;
				case City.AroundtheWorldin80Days2024:
					return The.Config.AroundtheWorldin80Days2024CompleteRewardBonuses;
				case City.ComicCon2024:
					return The.Config.ComicCon2024CompleteRewardBonuses;
				case City.SilkRoad2024:
					return The.Config.SilkRoad2024CompleteRewardBonuses;
				case City.StateFair2024:
					return The.Config.StateFair2024CompleteRewardBonuses;
				case City.BackToSchool2024:
					return The.Config.BackToSchool2024CompleteRewardBonuses;
				case City.HonoringAncestors2024:
					return The.Config.HonoringAncestors2024CompleteRewardBonuses;
				case City.OrientExpressTimeGate2024:
					return The.Config.OrientExpressTimeGate2024CompleteRewardBonuses;
				case City.Cryptids2024:
					return The.Config.Cryptids2024CompleteRewardBonuses;
				case City.Birthday10:
					return The.Config.Birthday10CompleteRewardBonuses;
				case City.Halloween2024:
					return The.Config.Halloween2024CompleteRewardBonuses;
				case City.Oktoberfest2024:
					return The.Config.Oktoberfest2024CompleteRewardBonuses;
				case City.CreepyVillage2024:
					return The.Config.CreepyVillage2024CompleteRewardBonuses;
				case City.HalloweenTimeGated2024:
					return The.Config.HalloweenTimeGated2024CompleteRewardBonuses;
				case City.OdysseyTimeGated2024:
					return The.Config.OdysseyTimeGated2024CompleteRewardBonuses;
				case City.JackAndTheBeanStalk2024:
					return The.Config.JackAndTheBeanStalk2024CompleteRewardBonuses;
				case City.HarvestFestivalTimegate2024:
					return The.Config.HarvestFestivalTimegate2024CompleteRewardBonuses;
				case City.Thanksgiving2024:
					return The.Config.Thanksgiving2024CompleteRewardBonuses;
				// Both exceptions leave the city unhandled. An event city with no case gets
				// NotImplementedForCityException. Any other city gets InvalidOperationException.
				default:
					if (city.IsEventCity())
					{
						throw new NotImplementedForCityException(city);
					}

					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Returns the localization key text for the passport objective. Later editions of a
		/// recurring event share the first edition's string, and some different events reuse the
		/// same bracketed number, for example Route666 and RoadTrip both use 11135.
		/// </summary>
		public static string GetEventCityObjectiveForPassport(this City city)
		{
			// Cities in one case group return the very same string. To give one edition its own
			// text, its label has to move out of the group into a case of its own. Editing a
			// shared string changes it for every edition in that group at once.
			switch (city)
			{
				case City.Transilvania:
					return "[7703]Transilvania event city objective";
				case City.NorthPole:
					return "[8609]North pole event city objective";
				case City.Cancun:
					return "[9548]Cancun event city objective";
				case City.EmeraldGrove:
				case City.EmeraldGrove2021:
				case City.EmeraldGrove2023:
					return "[10015]Emerald Grove event city objective";
				case City.EasterBunnyIsland:
				case City.BunnyIsland2022:
					return "[10397]Easter Bunny Island event city objective";
				
				case City.EnchantedBlossomValley:
				case City.EnchantedBlossomValley2021:
				case City.EnchantedBlossomValley2023:
					return "[10816]Enchanted Blossom Valley event city objective";
				case City.MidsummerMeadow:
					return "[10875]Midsummer Meadow event city objective";
				case City.RoadTrip:
					return "[11135]Road Trip event city objective";
				case City.SummerCamp:
				case City.SummerCamp2022:
				case City.SummerCamp2023:
					return "[11430]SummerCamp event city objective";
				case City.Transilvania2:
					return "[11951]Transilvania2 event city objective";

				case City.NorthPole2:
					return "[12580]North Pole 2 event city objective";
				case City.SweetheartIsland:
					return "[13134]Sweetheart Island event city objective";
				case City.SkiValley:
				case City.SkiValley2020:
				case City.SkiValley2021:
				case City.SkiValley2023:
				case City.SkiValley2024:
					return "[13327]Ski Valley event city objective";
				case City.SerengetiSafari:
				case City.SerengetiSafari2021:
				case City.SerengetiSafari2022:
				case City.SerengetiSafari2023:
					return "[13520]Serengeti Safari event city objective";
				case City.GardenParty:
					return "[13845]Garden Party event city objective";
				case City.BBQParty:
					return "[14190]BBQ Party event city objective";
				case City.SpaceCamp:
					return "[14391]Space Camp event city objective";
				case City.MutableCity:
				case City.WeekendGetawayCity:
					// These cities take their objective from the reskinnable config rather than
					// from a fixed string.
					return ReskinnableCity.ReskinnableCityConfig.GetConfig(city).CityObjective;
				case City.ComicCon:
					return "[14728]Comic Con event city objective";
				case City.Halloween2018:
					return "[15183]Halloween2018 event city objective";
				case City.TheSweetShop:
				case City.TheSweetShop2021:
				case City.TheSweetShop2023:
					return "[15543]The Sweet Shop event city objective";
				case City.SweetheartIsland2:
					// SweetheartIsland2 reuses SweetheartIsland's bracketed number but with
					// different trailing text, so the two returned strings are not equal.
					// SweetheartIsland2021 further down follows the same pattern.
					return "[13134]Sweetheart Island2 event city objective";
				case City.GardenParty2:
				case City.GardenParty2023:
				case City.GardenParty2024:
					return "[13845]Garden Party2 event city objective";
				case City.Route666:
				case City.Route66EventCity2021:
				case City.Route66EventCity2022:
					return "[11135]Route666 event city objective";
				case City.MoonLanding:
				case City.MoonLanding2023:
					return "[17177]Moon Landing event city objective";
				case City.ComicCon2019_:
				case City.ComicCon2022:
				case City.ComicCon2024:
					return "[14728]Comic Con2019_ event city objective";
				case City.Monsterville2_:
				case City.Monsterville2023:
					// Monsterville2_ and Monsterville2023 reuse the bracketed number of
					// Transilvania2. SantaWorkshop2019_ and SantaWorkshop2023 below reuse the one
					// of NorthPole2. A bracketed number alone therefore does not identify a single
					// event.
					return "[11951]Monsterville2_ event city objective";
				case City.SantaWorkshop2019_:
				case City.SantaWorkshop2023:
					return "[12580]Santa Workshop2019_ event city objective";
				case City.BBQParty2_:
				case City.BBQParty3_:
				case City.BBQParty2023:
				case City.BBQParty2024:
					return "[14190]B B Q Party2_ event city objective";
				case City.SpaceCamp2:
				case City.SpaceCamp2022:
					// SpaceCamp2 and SpaceCamp2022 return exactly the same string as SpaceCamp,
					// text included. This differs from the groups above, where a later edition
					// keeps the number but changes the text.
					return "[14391]Space Camp event city objective";
				case City.HalloweenCandyFactory:
				case City.HalloweenCandyFactory2023:
					return "[20782]Halloween Candy Factory event city objective";
				case City.ChristmasTreeContest:
				case City.ChristmasTreeContest2022:
					return "[21152]Christmas Tree Contest event city objective";
				case City.Zoo2021:
				case City.Zoo2022:
				case City.Zoo2023:
					return "[22522]Zoo2021 event city objective";
				case City.BackToSchool2021:
				case City.BackToSchool2022:
				case City.BackToSchool2023:
				case City.BackToSchool2024:
					return "[22865]Back To School2021 event city objective";
				case City.Birthday7:
					// This is the only string here without a bracketed number prefix.
					return "Birthday7 event city objective";
				case City.Halloween2021:
				case City.Halloween2024:
					// Halloween2021 and Halloween2024 share Halloween2018's bracketed number with
					// different text. Only these two are grouped here; Halloween2018 keeps its own
					// case above.
					return "[15183]Halloween2021 event city objective";
				case City.Nutcracker2021:
				case City.HolidayBazar2022:
					// Nutcracker2021 and HolidayBazar2022 are different events that share one
					// string. A change here changes the objective shown for both.
					return "[23937]Nutcracker2021 event city objective";
				case City.SweetheartIsland2021:
					return "[13134]Sweetheart Island2021 event city objective";
				case City.FoodFest2022:
				case City.FoodFest2023:
					return "[24626]Food Fest2022 event city objective";
				case City.Birthday8:
					return "[25574]Birthday8 event city objective";
				case City.CreepyVillage2022:
				case City.CreepyVillage2024:
					return "[25725]Creepy Village2022 event city objective";
				case City.JackAndTheBeanStalk2022:
				case City.JackAndTheBeanStalk2023:
				case City.JackAndTheBeanStalk2024:
					return "[24995]Jack And The Bean Stalk2022 event city objective";
				case City.SantaWorkshop2022:
					return "[26085]Santa Workshop2022 event city objective";
				case City.AlicesAdventuresInWonderland2023:
				case City.AlicesAdventuresInWonderland2024:
					return "[27553]Alices Adventures In Wonderland2023 event city objective";
				case City.ChildrensDay2023:
					return "[27899]Childrens Day2023 event city objective";
				case City.GalapagosIslandExploration:
					return "[28230]Galapagos Island Exploration event city objective";
				case City.EuroBikeTour:
					return "[28512]Euro Bike Tour event city objective";
				case City.WomensWorldCup:
					return "[28657]Womens World Cup event city objective";
				case City.Birthday9:
					return "[29112]Birthday9 event city objective";
				case City.Oktoberfest2023:
				case City.Oktoberfest2024:
					return "[29315]Oktoberfest2023 event city objective";
				case City.SouthHemiHolidays:
					return "[30074]South Hemi Holidays event city objective";
				case City.Birthday10:
					return "[32431]Birthday10 event city objective";
				// An event city with no case throws NotImplementedForCityException. A non-event
				// city throws InvalidOperationException. No fallback text is ever returned.
				default:
					if (city.IsEventCity())
					{
						throw new NotImplementedForCityException(city);
					}

					throw new InvalidOperationException();
			}
		}
	}
}
