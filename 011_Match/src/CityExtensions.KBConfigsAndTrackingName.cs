/*
 * Answers per-city questions as extension methods on City: which key building configs it uses,
 * what title its building info shows, what string names it in analytics, and which tier a level
 * has. GetKBConfigs, GetBuildingInfoTitle and DataTrackingName each test IsPuzzleEventCity first
 * and send those cities to config objects. They do the same for MutableCity and
 * WeekendGetawayCity. The other cities come from per-city static data, fixed strings or Map
 * lookups. When the Map fallback yields null, or DataTrackingName has no case for a city, the
 * method throws instead of returning null. The short GetTier overload loads the city's data from
 * The.Progress and hands it to the longer one, which reads the rating.
 */
using System;
using System.Collections.Generic;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Configs;
using City = Match.City;

namespace Match;

public static partial class CityExtensions
{
	/// <summary>
	/// Returns the key building config list for a city from one of three sources. Puzzle event
	/// cities, MutableCity and WeekendGetawayCity read KeyBuildings from
	/// ReskinnableCityConfig.GetConfig. Cities with their own static type return that type's
	/// KbConfigs. Every remaining city is asked of Map. The method hands back the list its source
	/// holds without building a new one, so there is no per-call work beyond the lookup.
	/// </summary>
	public static IList<KeyBuildingConfig> GetKBConfigs(this City city) {
		// Puzzle event cities are tested before the switch, so a puzzle event city always takes
		// the else branch, even if the switch also has a case for it. Moving this test below the
		// switch would change which config those cities get.
		if (!city.IsPuzzleEventCity()) {
			// The switch matches enum constants. The two reconfigurable cities share the
			// reskinnable config, each listed city returns its own static KbConfigs, and every
			// other value falls to the discard arm. That arm calls Map.GetKBConfigs and, if it
			// returns null, throws an exception whose message names the city. For example, Sydney
			// has no case here, so it is resolved by Map or ends in that exception. A city that
			// has a static KbConfigs type needs a case here; without one, Map is consulted
			// instead.
			return city switch {
				City.MutableCity or
					City.WeekendGetawayCity => ReskinnableCityConfig.GetConfig(city).KeyBuildings,

				City.Seattle => Seattle.KbConfigs,
				City.ComicCon => ComicCon.KbConfigs,
				City.SaoPaulo => SaoPaulo.KbConfigs,
				City.Reykjavik => Reykjavik.KbConfigs,
				City.Halloween2018 => Halloween2018.KbConfigs,
				City.Ulaanbaatar => Ulaanbaatar.KbConfigs,
				City.Chicago => Chicago.KbConfigs,
				City.Minsk => Minsk.KbConfigs,
				City.TheSweetShop => TheSweetShop.KbConfigs,
				City.Mumbai => Mumbai.KbConfigs,
				City.Luxembourg => Luxembourg.KbConfigs,
				City.SweetheartIsland2 => SweetheartIsland2.KbConfigs,
				City.PhnomPenh => PhnomPenh.KbConfigs,
				City.Chengdu => Chengdu.KbConfigs,
				City.Austin => Austin.KbConfigs,
				City.Novosibirsk => Novosibirsk.KbConfigs,
				City.GardenParty2 => GardenParty2.KbConfigs,
				City.Merida => Merida.KbConfigs,
				City.Brisbane => Brisbane.KbConfigs,
				City.Route666 => Route666.KbConfigs,
				City.Philadelphia => Philadelphia.KbConfigs,
				City.MoonLanding => MoonLanding.KbConfigs,
				City.Tashkent => Tashkent.KbConfigs,
				City.Nairobi => Nairobi.KbConfigs,
				City.ComicCon2019_ => ComicCon2019_.KbConfigs,
				City.Hyderabad => Hyderabad.KbConfigs,
				City.Birthday5 => Birthday5.KbConfigs,
				City.PanamaCity => PanamaCity.KbConfigs,
				City.Quebec => Quebec.KbConfigs,
				City.Monsterville2_ => Monsterville2_.KbConfigs,
				City.Wellington => Wellington.KbConfigs,
				City.HarvestFestival2019 => HarvestFestival2019.KbConfigs,
				City.Quito => Quito.KbConfigs,
				City.York => York.KbConfigs,
				City.SantaWorkshop2019_ => SantaWorkshop2019_.KbConfigs,
				City.Anchorage => Anchorage.KbConfigs,
				City.Tallinn => Tallinn.KbConfigs,
				City.NewYearsEve2019 => NewYearsEve2019.KbConfigs,
				City.Alexandria => Alexandria.KbConfigs,
				City.ValentinesDay2020 => ValentinesDay2020.KbConfigs,
				City.Madrid => Madrid.KbConfigs,
				City.InternationalWomensDay => InternationalWomensDay.KbConfigs,
				City.KeyWest => KeyWest.KbConfigs,
				City.Kyiv => Kyiv.KbConfigs,
				City.EggHunt2020 => EggHunt2020.KbConfigs,
				City.Antananarivo => Antananarivo.KbConfigs,
				City.StLouis => StLouis.KbConfigs,
				City.PetMonth => PetMonth.KbConfigs,
				City.Valletta => Valletta.KbConfigs,
				City.Jakarta => Jakarta.KbConfigs,
				City.BBQParty2_ => BBQParty2_.KbConfigs,
				City.Santiago => Santiago.KbConfigs,
				City.StateFair => StateFair.KbConfigs,
				City.Atlanta => Atlanta.KbConfigs,
				City.Oslo => Oslo.KbConfigs,
				City.Birthday6 => Birthday6.KbConfigs,
				City.SpaceCamp2 => SpaceCamp2.KbConfigs,
				City.Kazan => Kazan.KbConfigs,
				City.Salvador => Salvador.KbConfigs,
				City.HalloweenCandyFactory => HalloweenCandyFactory.KbConfigs,
				City.Cardiff => Cardiff.KbConfigs,
				City.HarvestFestivalTimegate2020 => HarvestFestivalTimegate2020.KbConfigs,
				City.NizhnyNovgorod => NizhnyNovgorod.KbConfigs,
				City.ChristmasTreeContest => ChristmasTreeContest.KbConfigs,
				City.Minneapolis => Minneapolis.KbConfigs,
				City.NewYearsEve2020 => NewYearsEve2020.KbConfigs,
				City.PortLouis => PortLouis.KbConfigs,
				City.SkiValley2020 => SkiValley2020.KbConfigs,
				City.ChiangMai => ChiangMai.KbConfigs,
				City.Edmonton => Edmonton.KbConfigs,
				City.ValentinesDay2021 => ValentinesDay2021.KbConfigs,
				City.BBQParty3_ => BBQParty3_.KbConfigs,
				City.SpaceCamp2022 => SpaceCamp2022.KbConfigs,
				City.SpaceCamp2024 => SpaceCamp2024.KbConfigs,
				_ => Map.GetKBConfigs(city) ?? throw new Exception($"Couldn't fetch KB configs for {city.ToString()}")
			};
		}
		else
			return ReskinnableCityConfig.GetConfig(city).KeyBuildings;
	}

	/// <summary>
	/// Returns the heading shown for a city's building info. Puzzle event cities and the two
	/// reconfigurable cities read BuildingInfoTitle from their GetConfig result. Every other city
	/// reads it from the map config that Map.GetMapConfig returns.
	/// </summary>
	public static string GetBuildingInfoTitle(this City city) {
		// Checked first so that puzzle event cities never reach the map lookup below.
		if (city.IsPuzzleEventCity())
			return city.GetConfig().BuildingInfoTitle;
		// MutableCity and WeekendGetawayCity use the same GetConfig path as puzzle event cities
		// instead of the map config.
		if (city == City.MutableCity || city == City.WeekendGetawayCity)
			return city.GetConfig().BuildingInfoTitle;
		// The null-conditional means that a missing map config and a null title both end in the
		// exception below, so this path never returns null. The message names the city through
		// ToString.
		return Map.GetMapConfig(city)?.BuildingInfoTitle 
			?? throw new Exception($"Couldn't fetch building info title for {city.ToString()}");
	}

	// Built to be used for analytics, etc.
	public static string DataTrackingName(this City city) {
		// Puzzle event cities report the KontagentName of their config. Because this check comes
		// before the switch, none of them reaches the default case and its exception.
		if (city.IsPuzzleEventCity())
			return city.GetConfig().KontagentName;
		// Each case returns a fixed string. Most strings are the enum name in lower case with
		// underscores between words; for example, PhnomPenh gives phnom_penh and SanFrancisco
		// gives san_francisco. Some cases differ from that pattern, so read a city's string from
		// its case rather than deriving it from the name. Editing a string, including its letter
		// case, changes the name reported for that city.
		switch (city) {
			case City.Sydney:
				return "sydney";
			case City.Tokyo:
				return "tokyo";
			case City.SanFrancisco:
				return "san_francisco";
			case City.NewYork:
				return "new_york";
			case City.Paris:
				return "paris";
			case City.London:
				return "london";
			case City.Rome:
				return "rome";
			case City.Berlin:
				return "berlin";
			case City.NewOrleans:
				return "new_orleans";
			case City.Barcelona:
				return "barcelona";
			case City.Shanghai:
				return "shanghai";
			case City.LosAngeles:
				return "los_angeles";
			case City.Seoul:
				return "seoul";
			case City.Havana:
				return "havana";
			case City.RioDeJaneiro:
				// This name is shortened and does not follow the enum name.
				return "rio";
			case City.SaintPetersburg:
				// This name uses a hyphen where most other multi-word names use an underscore.
				return "saint-petersburg";
			case City.MexicoCity:
				return "mexico_city";
			case City.CapeTown:
				return "cape_town";
			case City.Budapest:
				return "budapest";
			case City.Tahiti:
				return "tahiti";
			case City.Cairo:
				return "cairo";
			case City.Dubai:
				return "dubai";
			case City.Marrakech:
				// Marrakech, Bangkok, Athens, Amsterdam and Hawaii return names that keep a
				// leading capital letter. Any code that matches these strings must use exactly
				// this case.
				return "Marrakech";
			case City.Bangkok:
				return "Bangkok";
			case City.Istanbul:
				return "istanbul";
			case City.Athens:
				return "Athens";
			case City.Amsterdam:
				return "Amsterdam";
			case City.Hawaii:
				return "Hawaii";
			case City.HongKong:
				return "hong_kong";
			case City.Singapore:
				return "singapore";
			case City.NewDelhi:
				return "new_delhi";
			case City.Prague:
				return "prague";
			case City.Venice:
				return "venice";
			case City.Moscow:
				return "moscow";
			case City.Monaco:
				return "monaco";
			case City.Edinburgh:
				return "edinburgh";
			case City.Queenstown:
				return "queenstown";
			case City.Montreal:
				return "montreal";
			case City.Manila:
				return "manila";
			case City.Maldives:
				return "maldives";
			case City.Vienna:
				return "vienna";
			case City.Transilvania:
				return "transilvania";
			case City.NorthPole:
				return "north_pole";
			case City.Kathmandu:
				return "kathmandu";
			case City.Munich:
				return "munich";
			case City.KualaLumpur:
				return "kuala_lumpur";
			case City.SiemReap:
				return "siem_reap";
			case City.Hanoi:
				return "hanoi";
			case City.Lisbon:
				return "lisbon";
			case City.Cancun:
				return "cancun";
			case City.Stockholm:
				return "stockholm";
			case City.Everest:
				return "everest";
			case City.Dublin:
				return "dublin";
			case City.EmeraldGrove:
				return "emerald_grove";
			case City.Casablanca:
				return "casablanca";
			case City.Amman:
				return "amman";
			case City.EasterBunnyIsland:
				return "easter_bunny_island";
			case City.Bogota:
				return "bogota";
			case City.Cannes:
				return "cannes";
			case City.EnchantedBlossomValley:
				return "enchanted_blossom_valley";
			case City.MidsummerMeadow:
				return "midsummer_meadow";
			case City.Vancouver:
				return "vancouver";
			case City.RoadTrip:
				return "road_trip";
			case City.Boston:
				return "boston";
			case City.SummerCamp:
				return "summer_camp";
			case City.Lima:
				return "lima";
			case City.Vladivostok:
				return "vladivostok";
			case City.Transilvania2:
				return "transilvania2";
			case City.SantaFe:
				return "santa_fe";
			case City.AbuDhabi:
				return "abu_dhabi";
			case City.Copenhagen:
				return "copenhagen";
			case City.NorthPole2:
				return "north_pole2";
			case City.HardEverest:
				return "hard_everest";
			case City.Melbourne:
				return "melbourne";
			case City.Toronto:
				return "toronto";
			case City.Miami:
				return "miami";
			case City.SweetheartIsland:
				return "sweetheart_island";
			case City.Beijing:
				return "beijing";
			case City.SkiValley:
				return "ski_valley";
			case City.Milan:
				return "milan";
			case City.SerengetiSafari:
				return "serengeti_safari";
			case City.BuenosAires:
				return "buenos_aires";
			case City.BigBarrierReef:
				return "big_barrier_reef";
			case City.Yucatan:
				return "big_barrier_reef2";
			case City.Kyoto:
				return "kyoto";
			case City.GardenParty:
				return "garden_party";
			case City.Johannesburg:
				return "johannesburg";
			case City.BBQParty:
				return "bbq_party";
			case City.Macau:
				return "macau";
			case City.Dubrovnik:
				return "dubrovnik";
			case City.SpaceCamp:
				return "space_camp";
			case City.Nashville:
				return "nashville";
			// The two reconfigurable cities have no fixed name. Like puzzle event cities, they
			// report the KontagentName of whatever config GetConfig returns for them.
			case City.MutableCity:
			case City.WeekendGetawayCity:
				return city.GetConfig().KontagentName;
			case City.Florence:
				return "florence";
			case City.Seattle:
				return "seattle";
			case City.ComicCon:
				return "comic_con";
			case City.SaoPaulo:
				return "sao_paulo";
			case City.Reykjavik:
				return "reykjavik";
			case City.Halloween2018:
				return "halloween2018";
			case City.Ulaanbaatar:
				return "ulaanbaatar";
			case City.Chicago:
				return "chicago";
			case City.Minsk:
				return "minsk";
			case City.TheSweetShop:
				return "the_sweet_shop";
			case City.Mumbai:
				return "mumbai";
			case City.Luxembourg:
				return "luxembourg";
			case City.SweetheartIsland2:
				return "sweetheart_island2";
			case City.PhnomPenh:
				return "phnom_penh";
			case City.Chengdu:
				return "chengdu";
			case City.Austin:
				return "austin";
			case City.Novosibirsk:
				return "novosibirsk";
			case City.GardenParty2:
				return "garden_party2";
			case City.Merida:
				return "merida";
			case City.Brisbane:
				return "brisbane";
			case City.Route666:
				return "route666";
			case City.Philadelphia:
				return "philadelphia";
			case City.MoonLanding:
				return "moon_landing";
			case City.Tashkent:
				return "tashkent";
			case City.Nairobi:
				return "nairobi";
			case City.ComicCon2019_:
				return "comic_con2019_";
			case City.Hyderabad:
				return "hyderabad";
			case City.Birthday5:
				return "birthday5";
			case City.PanamaCity:
				return "panama_city";
			case City.Quebec:
				return "quebec";
			case City.Monsterville2_:
				return "monsterville2_";
			case City.Wellington:
				return "wellington";
			case City.HarvestFestival2019:
				return "harvest_festival2019";
			case City.Quito:
				return "quito";
			case City.York:
				return "york";
			case City.SantaWorkshop2019_:
				return "santa_workshop2019_";
			case City.Anchorage:
				return "anchorage";
			case City.Tallinn:
				return "tallinn";
			case City.NewYearsEve2019:
				return "new_years_eve2019";
			case City.Alexandria:
				return "alexandria";
			case City.ValentinesDay2020:
				return "valentines_day2020";
			case City.Madrid:
				return "madrid";
			case City.InternationalWomensDay:
				return "international_womens_day";
			case City.KeyWest:
				return "key_west";
			case City.Kyiv:
				return "kyiv";
			case City.EggHunt2020:
				return "egg_hunt2020";
			case City.Antananarivo:
				return "antananarivo";
			case City.StLouis:
				return "st_louis";
			case City.PetMonth:
				return "pet_month";
			case City.Valletta:
				return "valletta";
			case City.Jakarta:
				return "jakarta";
			case City.BBQParty2_:
				// Every capital letter of BBQParty2_ starts a new underscore-separated part, and
				// the trailing underscore of the enum name is kept, which gives b_b_q_party2_.
				// BBQParty3_, BBQParty2023 and BBQParty2024 below follow the same split.
				return "b_b_q_party2_";
			case City.Santiago:
				return "santiago";
			case City.StateFair:
				return "state_fair";
			case City.Atlanta:
				return "atlanta";
			case City.Oslo:
				return "oslo";
			case City.Birthday6:
				return "birthday6";
			case City.SpaceCamp2:
				return "space_camp2";
			case City.Kazan:
				return "kazan";
			case City.Salvador:
				return "salvador";
			case City.HalloweenCandyFactory:
				return "halloween_candy_factory";
			case City.Cardiff:
				return "cardiff";
			case City.HarvestFestivalTimegate2020:
				return "harvest_festival_timegate2020";
			case City.NizhnyNovgorod:
				return "nizhny_novgorod";
			case City.ChristmasTreeContest:
				return "christmas_tree_contest";
			case City.Minneapolis:
				return "minneapolis";
			case City.NewYearsEve2020:
				return "new_years_eve2020";
			case City.PortLouis:
				return "port_louis";
			case City.SkiValley2020:
				return "ski_valley2020";
			case City.ChiangMai:
				return "chiang_mai";
			case City.EoCTournament:
				return "eoc_tournament";
			case City.Edmonton:
				return "edmonton";
			case City.ValentinesDay2021:
				return "valentines_day2021";
			case City.InternationalWomensDay2021:
				return "international_womens_day2021";
			case City.Denver:
				return "denver";
			case City.EmeraldGrove2021:
				return "emerald_grove2021";
			case City.Pretoria:
				return "pretoria";
			case City.EggHunt2021:
				return "egg_hunt2021";
			case City.SerengetiSafari2021:
				return "serengeti_safari2021";
			case City.PetMonth2021:
				return "pet_month2021";
			case City.Vilnius:
				return "vilnius";
			case City.EnchantedBlossomValley2021:
				return "enchanted_blossom_valley2021";
			case City.Brasilia:
				return "brasilia";
			case City.StateFair2021:
				return "state_fair2021";
			case City.DarEsSalaam:
				return "dar_es_salaam";
			case City.Route66EventCity2021:
				return "route66_event_city2021";
			case City.Bucharest:
				return "bucharest";
			case City.Zoo2021:
				return "zoo2021";
			case City.Durban:
				return "durban";
			case City.LaPaz:
				return "la_paz";
			case City.BackToSchool2021:
				return "back_to_school2021";
			case City.Dallas:
				return "dallas";
			case City.Birthday7:
				return "birthday7";
			case City.Kampala:
				return "kampala";
			case City.Perth:
				return "perth";
			case City.Halloween2021:
				return "halloween2021";
			case City.Warsaw:
				return "warsaw";
			case City.HolidayBazar2021:
				return "holiday_bazar2021";
			case City.Houston:
				return "houston";
			case City.Montevideo:
				return "montevideo";
			case City.TheSweetShop2021:
				return "the_sweet_shop2021";
			case City.Calgary:
				return "calgary";
			case City.Nutcracker2021:
				return "nutcracker2021";
			case City.Zurich:
				return "zurich";
			case City.SkiValley2021:
				return "ski_valley2021";
			case City.SweetheartIsland2021:
				return "sweetheart_island2021";
			case City.Monterrey:
				return "monterrey";
			case City.Detroit:
				return "detroit";
			case City.GqeberhaFormerPortElizabeth:
				return "gqeberha_former_port_elizabeth";
			case City.InternationalWomensDay2022:
				return "international_womens_day2022";
			case City.FoodFest2022:
				return "food_fest2022";
			case City.Bratislava:
				return "bratislava";
			case City.BunnyIsland2022:
				return "bunny_island2022";
			case City.PetMonth2022:
				return "pet_month2022";
			case City.BBQParty3_:
				return "b_b_q_party3_";
			case City.Route66EventCity2022:
				return "route66_event_city2022";
			case City.SpaceCamp2022:
				return "space_camp2022";
			case City.StateFair2022:
				return "state_fair2022";
			case City.SerengetiSafari2022:
				return "serengeti_safari2022";
			case City.Cartagena:
				return "cartagena";
			case City.JackAndTheBeanStalk2022:
				return "jack_and_the_bean_stalk2022";
			case City.ComicCon2022:
				return "comic_con2022";
			case City.Osaka:
				return "osaka";
			case City.Albuquerque:
				return "albuquerque";
			case City.Zoo2022:
				return "zoo2022";
			case City.SummerCamp2022:
				return "summer_camp2022";
			case City.BackToSchool2022:
				return "back_to_school2022";
			case City.Brussels:
				return "brussels";
			case City.Birthday8:
				return "birthday8";
			case City.Cusco:
				return "cusco";
			case City.CreepyVillage2022:
				return "creepy_village2022";
			case City.Ljubljana:
				return "ljubljana";
			case City.HarvestFestivalTimegate2022:
				return "harvest_festival_timegate2022";
			case City.Portland:
				return "portland";
			case City.HolidayBazar2022:
				return "holiday_bazar2022";
			case City.ChristmasTreeContest2022:
				return "christmas_tree_contest2022";
			case City.SantaWorkshop2022:
				return "santa_workshop2022";
			case City.NewYearsEve2022:
				return "new_years_eve2022";
			case City.Washington:
				return "washington";
			case City.SkiValley2023:
				return "ski_valley2023";
			case City.Glasgow:
				return "glasgow";
			case City.ValentinesDay2023:
				return "valentines_day2023";
			case City.Yerevan:
				return "yerevan";
			case City.BuildYourIsland:
				// BuildYourIsland takes its name from The.EventManager when the method runs, so
				// the result can vary with that manager's state instead of being fixed here.
				return The.EventManager.BuildYourIsland.DataTrackingName;
			case City.EmeraldGrove2023:
				return "emerald_grove2023";
			case City.InternationalWomensDay2023:
				return "international_womens_day2023";
			case City.Sapporo:
				return "sapporo";
			case City.EggHunt2023:
				return "egg_hunt2023";
			case City.EnchantedBlossomValley2023:
				return "enchanted_blossom_valley2023";
			case City.Nantes:
				return "nantes";
			case City.Dakar:
				return "dakar";
			case City.NaturalWondersOfTheWorld2023:
				return "natural_wonders_of_the_world2023";
			case City.AlicesAdventuresInWonderland2023:
				return "alices_adventures_in_wonderland2023";
			case City.GardenParty2023:
				return "garden_party2023";
			case City.FoodFest2023:
				return "food_fest2023";
			case City.SanJose:
				return "san_jose";
			case City.StateFair2023:
				return "state_fair2023";
			case City.ChildrensDay2023:
				return "childrens_day2023";
			case City.Winnipeg:
				return "winnipeg";
			case City.BBQParty2023:
				return "b_b_q_party2023";
			case City.PortOfSpain:
				return "port_of_spain";
			case City.GalapagosIslandExploration:
				return "galapagos_island_exploration";
			case City.MoonLanding2023:
				return "moon_landing2023";
			case City.Phoenix:
				return "phoenix";
			case City.EuroBikeTour:
				return "euro_bike_tour";
			case City.SummerCamp2023:
				return "summer_camp2023";
			case City.WomensWorldCup:
				return "womens_world_cup";
			case City.Sacramento:
				return "sacramento";
			case City.PetMonth2023:
				return "pet_month2023";
			case City.BackToSchool2023:
				return "back_to_school2023";
			case City.Lagos:
				return "lagos";
			case City.Zoo2023:
				return "zoo2023";
			case City.Naples:
				return "naples";
			case City.Birthday9:
				return "birthday9";
			case City.Monsterville2023:
				return "monsterville2023";
			case City.Marseille:
				return "marseille";
			case City.Oktoberfest2023:
				return "oktoberfest2023";
			case City.HalloweenCandyFactory2023:
				return "halloween_candy_factory2023";
			case City.AddisAbaba:
				return "addis_ababa";
			case City.HarvestFestivalTimegate2023:
				return "harvest_festival_timegate2023";
			case City.Memphis:
				return "memphis";
			case City.JackAndTheBeanStalk2023:
				return "jack_and_the_bean_stalk2023";
			case City.OrientExpressTimeGate2023:
				return "orient_express_time_gate2023";
			case City.TheSweetShop2023:
				return "the_sweet_shop2023";
			case City.Carson:
				return "carson";
			case City.SantaWorkshop2023:
				return "santa_workshop2023";
			case City.SouthHemiHolidays:
				return "south_hemi_holidays";
			case City.Taipei:
				return "taipei";
			case City.TwelveDaysOfChristmas2024:
				return "days_of_christmas2024";
			case City.SkiValley2024:
				return "ski_valley2024";
			case City.SerengetiSafari2023:
				return "serengeti_safari2023";
			case City.SchoolFieldTrip2023:
				return "school_field_trip2023";
			case City.Manaus:
				return "manaus";
			case City.AncientWonders2023:
				return "ancient_wonders2023";
			case City.SweetheartIsland2024:
				return "sweetheart_island2024";
			case City.Nassau:
				return "nassau";
			case City.Yellowstone2024:
				return "yellowstone2024";
			case City.GalapagosIslandExploration2024:
				return "galapagos_islandexploration2024";
			case City.SpaceCamp2024:
				return "space_camp2024";
			case City.Frankfurt:
				return "frankfurt";
			case City.GummyOlympics:
				// GummyOlympics also reads its name from The.EventManager rather than returning a
				// fixed string.
				return The.EventManager.GummyOlympics.DataTrackingName;
			case City.InternationalWomensDay2024:
				return "international_womens_day2024";
			case City.NaturalWondersOfTheWorld2024:
				return "natural_wonders_of_the_world2024";
			case City.EggHunt2024:
				return "egg_hunt2024";
			case City.Islamabad:
				return "islamabad";
			case City.NapaWineValley:
				return "napa_wine_valley";
			case City.IcelandicVoyage:
				return "icelandic_voyage";
			case City.Hiroshima:
				return "hiroshima";
			case City.GardenParty2024:
				return "garden_party2024";
			case City.Bern:
				return "bern";
			case City.MekongRiverVoyage:
				return "mekong_river_voyage";
			case City.PetMonth2024:
				return "pet_month2024";
			case City.AlicesAdventuresInWonderland2024:
				return "alices_adventures_in_wonderland2024";
			case City.Hamilton:
				return "hamilton";
			case City.Aquarium2024:
				return "aquarium2024";
			case City.ChildrensDay2024:
				return "childrens_day2024";
			case City.Zagreb:
				return "zagreb";
			case City.Route66EventCity2024:
				return "route66_event_city2024";
			case City.BBQParty2024:
				return "b_b_q_party2024";
			case City.MoonLanding2024:
				return "moon_landing2024";
			case City.Belem:
				return "belem";
			case City.MidsummerMeadow2024:
				return "midsummer_meadow2024";
			case City.AroundtheWorldin80Days2024:
				return "aroundthe_worldin80_days2024";
			case City.ComicCon2024:
				return "comic_con2024";
			case City.SantoDomingo:
				return "santo_domingo";
			case City.SilkRoad2024:
				return "silk_road2024";
			case City.StateFair2024:
				return "state_fair2024";
			case City.BackToSchool2024:
				return "back_to_school2024";
			case City.Bengaluru:
				return "bengaluru";
			case City.HonoringAncestors2024:
				return "honoring_ancestors2024";
			case City.OrientExpressTimeGate2024:
				return "orient_express_time_gate2024";
			case City.Cryptids2024:
				return "cryptids2024";
			case City.Helsinki:
				return "helsinki";
			case City.Birthday10:
				return "birthday10";
			case City.Halloween2024:
				return "halloween2024";
			case City.Oktoberfest2024:
				return "oktoberfest2024";
			case City.Ottawa:
				return "ottawa";
			case City.CreepyVillage2024:
				return "creepy_village2024";
			case City.HalloweenTimeGated2024:
				return "halloween_time_gated2024";
			case City.Geneva:
				return "geneva";
			case City.OdysseyTimeGated2024:
				return "odyssey_time_gated2024";
			case City.JackAndTheBeanStalk2024:
				return "jack_and_the_bean_stalk2024";
			case City.HarvestFestivalTimegate2024:
				return "harvest_festival_timegate2024";
			case City.Asuncion:
				return "asuncion";
			case City.Thanksgiving2024:
				return "thanksgiving2024";
			
			// Any City value without a case here throws NotImplementedForCityException, including
			// any new enum member. A new city therefore needs a case here, or must be a puzzle
			// event city, before it can be tracked.
			default:
				throw new NotImplementedForCityException(city);
		}
	}

	/// <summary>
	/// Returns the rating stored for a level, used as its tier. Single-tier cities always return 0.
	/// For other cities, levelId indexes data.Levels. With five levels, levelId 2 returns
	/// Levels[2].rating, and a levelId of 5 or more returns 0. levelId is expected to be zero or
	/// more, because only the upper bound is checked.
	/// </summary>
	public static int GetTier(this City city, int levelId, CityData data) {
		// The Count <= levelId test turns an id past the end of the list into tier 0 instead of
		// letting the indexer throw.
		if (!city.IsSingleTierCity())
			return data.Levels.Count <= levelId ? 0 : data.Levels[levelId].rating;
		else
			return 0;
	}

	/// <summary>
	/// Loads the city's data from the global progress object and passes it on, so both overloads
	/// give the same tier for the same data.
	/// </summary>
	public static int GetTier(this City city, int levelId)
	{
		// City data is read from The.Progress on every call. A caller that already holds CityData
		// can use the three-argument overload and skip this lookup.
		var cityData = city.Data(The.Progress);
		return city.GetTier(levelId, cityData);
	}
}
