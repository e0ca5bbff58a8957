/*
 * Maps City values to share-icon image paths and answers yes/no questions about which features a
 * city gets. CompleteKBShareIcon builds a relative path of the form "folder/NN.png" from a folder
 * chosen per city and a zero-padded number derived from kb, and returns null for any city it does
 * not list. The predicates below it build on each other and on IsPuzzleEventCity,
 * IsStreakEventCity and IsTimeGateCity: IsReskinnableCity combines the puzzle-event, mutable and
 * weekend-getaway checks, UsingSmallResourceBar builds on it, and the goals-list, trade-center and
 * challenge checks test the puzzle-event case first, before their own switch. Several predicates
 * use fixed lists of cities, so a newly added City value falls to each method's default branch
 * until it is listed.
 */
using System.Text.RegularExpressions;

namespace Match {
public static partial class CityExtensions
{
    /// <summary>
    /// Returns the share-icon path for the given city and number, or null when the city has no case
    /// here. The "{0:00}" format pads the number to at least two digits. For example, Tokyo with kb
    /// = 3 formats kb + 1 = 4 and gives "tokyo_kb/04.png", while kb = 99 gives "tokyo_kb/100.png",
    /// because the padding only sets a minimum width. A negative result keeps its sign, so kb = -5
    /// gives -4 and "-04". The number and the folder name are used exactly as built, with no check
    /// that the file exists.
    /// </summary>
    public static string CompleteKBShareIcon(this City city, int kb)
    {
        // Each case assigns this variable and returns it at once, so no value carries over from
        // one case to another.
        string kbName;
		switch (city)
		{
            // Sydney is the only case that formats kb itself without adding one, so kb = 0 gives
            // "sydney_kb/00.png" here but "01.png" for every other listed city. Code that passes
            // the same kb for every city gets file numbers one lower for Sydney.
            case City.Sydney:
				kbName = string.Format("sydney_kb/{0:00}.png", kb);
				return kbName;
			case City.Tokyo:
				kbName = string.Format("tokyo_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SanFrancisco:
				// UseNewSanFrancisco is read on every call, so changing it switches later results
				// between the two San Francisco folders. Paths that were built earlier keep the
				// old folder.
				if (UseNewSanFrancisco)
				{
                    // Same numbering as the other cases: kb = 0 gives
                    // "san_francisco_new_kb/01.png".
                    kbName = string.Format("san_francisco_new_kb/{0:00}.png", kb + 1);
					return kbName;
				}
				kbName = string.Format("san_francisco_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Transilvania2:
				kbName = string.Format("transilvania2_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SantaFe:
				kbName = string.Format("santa_fe_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.NorthPole2:
				kbName = string.Format("north_pole2_kb/{0:00}.png", kb + 1);
				return kbName;
			// Stacked case labels share one folder. SweetheartIsland and SweetheartIsland2 both
			// resolve to the same icons, so changing this folder affects both cities.
			case City.SweetheartIsland:
			case City.SweetheartIsland2:
				kbName = string.Format("sweetheart_island_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Miami:
                kbName = string.Format("miami_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SkiValley:
				kbName = string.Format("ski_valley_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Beijing:
				kbName = string.Format("beijing_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Milan:
				kbName = string.Format("milan_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.BuenosAires:
				kbName = string.Format("buenos_aires_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SerengetiSafari:
				kbName = string.Format("serengeti_safari_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Kyoto:
                kbName = string.Format("kyoto_kb/{0:00}.png", kb + 1);
				return kbName;
			// GardenParty, GardenParty2 and GardenParty2023 share one folder. GardenParty2024 has
			// a separate case just below.
			case City.GardenParty:
			case City.GardenParty2:
			case City.GardenParty2023:
                kbName = string.Format("garden_party_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.GardenParty2024:
                kbName = string.Format("garden_party2024_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Johannesburg:
                kbName = string.Format("johannesburg_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.BBQParty:
				kbName = string.Format("bbq_party_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Macau:
				kbName = string.Format("macau_kb/{0:00}.png", kb + 1);
				return kbName;
			// All four SpaceCamp values resolve to the same "space_camp_kb" folder.
			case City.SpaceCamp:
			case City.SpaceCamp2:
			case City.SpaceCamp2022:
			case City.SpaceCamp2024:
				kbName = string.Format("space_camp_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Dubrovnik:
				kbName = string.Format("dubrovnik_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Nashville:
				kbName = string.Format("nashville_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Florence:
				kbName = string.Format("florence_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Seattle:
				kbName = string.Format("seattle_kb/{0:00}.png", kb + 1);
				return kbName;
			// All four ComicCon values, including the older ones, resolve to the
			// "comic_con2024_kb" folder.
			case City.ComicCon:
			case City.ComicCon2019_:
			case City.ComicCon2022:
			case City.ComicCon2024:
				kbName = string.Format("comic_con2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SaoPaulo:
				kbName = string.Format("sao_paulo_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Reykjavik:
				kbName = string.Format("reykjavik_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Halloween2018:
				kbName = string.Format("halloween2018_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Ulaanbaatar:
				kbName = string.Format("ulaanbaatar_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Chicago:
				kbName = string.Format("chicago_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.TheSweetShop:
				kbName = string.Format("the_sweet_shop_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Minsk:
				kbName = string.Format("minsk_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Mumbai:
				kbName = string.Format("mumbai_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Luxembourg:
				kbName = string.Format("luxembourg_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.PhnomPenh:
				kbName = string.Format("phnom_penh_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Chengdu:
                kbName = string.Format("chengdu_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Austin:
				kbName = string.Format("austin_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Novosibirsk:
				kbName = string.Format("novosibirsk_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Merida:
				kbName = string.Format("merida_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Brisbane:
				kbName = string.Format("brisbane_kb/{0:00}.png", kb + 1);
                return kbName;
			// Route666 and the three Route66 event values share the "route66_2024_kb" folder, so
			// all of them show the same icons.
			case City.Route666:
			case City.Route66EventCity2021:
			case City.Route66EventCity2022:
			case City.Route66EventCity2024:
				kbName = string.Format("route66_2024_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Philadelphia:
				kbName = string.Format("philadelphia_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Tashkent:
				kbName = string.Format("tashkent_kb/{0:00}.png", kb + 1);
                return kbName;
			// All three MoonLanding values resolve to the "moon_landing2024_kb" folder.
			case City.MoonLanding:
			case City.MoonLanding2023:
			case City.MoonLanding2024:
				kbName = string.Format("moon_landing2024_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Nairobi:
                kbName = string.Format("nairobi_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Hyderabad:
				kbName = string.Format("hyderabad_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Birthday5:
				kbName = string.Format("birthday5_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.PanamaCity:
				kbName = string.Format("panama_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Quebec:
				kbName = string.Format("quebec_kb/{0:00}.png", kb + 1);
                return kbName;
			// Monsterville2_ and Monsterville2023 share the "monsterville2023_kb" folder.
			case City.Monsterville2_:
			case City.Monsterville2023:
				kbName = string.Format("monsterville2023_kb/{0:00}.png", kb + 1);
                return kbName;
			// All five harvest-festival values share one folder. Its name "harvest_festival_2024"
			// has no "_kb" suffix, unlike the other folders here, so code that builds or matches
			// folder names by pattern will not find it.
			case City.HarvestFestival2019:
			case City.HarvestFestivalTimegate2020:
			case City.HarvestFestivalTimegate2022:
			case City.HarvestFestivalTimegate2023:
			case City.HarvestFestivalTimegate2024:
				kbName = string.Format("harvest_festival_2024/{0:00}.png", kb + 1);
				return kbName;
			case City.Wellington:
				kbName = string.Format("wellington_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.York:
				kbName = string.Format("york_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Quito:
				kbName = string.Format("quito_kb/{0:00}.png", kb + 1);
				return kbName;
			// The enum value ends in an underscore, but the folder name is written out by hand and
			// carries none.
			case City.SantaWorkshop2019_:
				kbName = string.Format("santa_workshop2019_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Anchorage:
				kbName = string.Format("anchorage_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Tallinn:
				kbName = string.Format("tallinn_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.NewYearsEve2019:
				kbName = string.Format("new_years_eve_2019_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Alexandria:
				kbName = string.Format("alexandria_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.ValentinesDay2020:
				kbName = string.Format("valentines_day2020_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Madrid:
				kbName = string.Format("madrid_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.InternationalWomensDay:
				kbName = string.Format("international_womens_day_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.KeyWest:
				kbName = string.Format("key_west_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Kyiv:
                kbName = string.Format("kyiv_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.EggHunt2020:
				kbName = string.Format("egg_hunt2020_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Antananarivo:
				kbName = string.Format("antananarivo_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.StLouis:
                kbName = string.Format("st_louis_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.PetMonth:
				kbName = string.Format("pet_month_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Valletta:
				kbName = string.Format("valletta_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Jakarta:
                kbName = string.Format("jakarta_kb/{0:00}.png", kb + 1);
				return kbName;
			// The folder string contains a double underscore ("bbq_party_2__kb"). It is used
			// exactly as written, so the asset folder name must match it character for character.
			case City.BBQParty2_:
				kbName = string.Format("bbq_party_2__kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Santiago:
                kbName = string.Format("santiago_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.StateFair:
				kbName = string.Format("state_fair_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Atlanta:
				kbName = string.Format("atlanta_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Oslo:
				kbName = string.Format("oslo_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Birthday6:
				kbName = string.Format("birthday6_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Kazan:
				kbName = string.Format("kazan_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Salvador:
				kbName = string.Format("salvador_kb/{0:00}.png", kb + 1);
                return kbName;
			// HalloweenCandyFactory and its 2023 value share one folder.
			case City.HalloweenCandyFactory:
			case City.HalloweenCandyFactory2023:
				kbName = string.Format("halloween_candy_factory_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.NizhnyNovgorod:
				kbName = string.Format("nizhny_novgorod_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Cardiff:
                kbName = string.Format("cardiff_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.ChristmasTreeContest:
			case City.ChristmasTreeContest2022:
				kbName = string.Format("christmas_tree_contest_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Minneapolis:
				kbName = string.Format("minneapolis_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.PortLouis:
				kbName = string.Format("port_louis_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.ChiangMai:
				kbName = string.Format("chiang_mai_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Edmonton:
				kbName = string.Format("edmonton_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.ValentinesDay2021:
				kbName = string.Format("valentines_day2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.InternationalWomensDay2021:
				kbName = string.Format("international_womens_day2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Denver:
				kbName = string.Format("denver_kb/{0:00}.png", kb + 1);
				return kbName;
			// EmeraldGrove2023 reuses the 2021 folder.
			case City.EmeraldGrove2021:
			case City.EmeraldGrove2023:
				kbName = string.Format("emerald_grove2021_kb/{0:00}.png", kb + 1);
				return kbName;
			// EggHunt2021, 2023 and 2024 all use the "egg_hunt2021_kb" folder, while EggHunt2020
			// has its own case above.
			case City.EggHunt2021:
			case City.EggHunt2023:
			case City.EggHunt2024:
				kbName = string.Format("egg_hunt2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SerengetiSafari2021:
				kbName = string.Format("serengeti_safari2021_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Pretoria:
				kbName = string.Format("pretoria_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.PetMonth2021:
				kbName = string.Format("pet_month2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Vilnius:
				kbName = string.Format("vilnius_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.EnchantedBlossomValley2021:
			case City.EnchantedBlossomValley2023:
				kbName = string.Format("enchanted_blossom_valley2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Brasilia:
				kbName = string.Format("brasilia_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.StateFair2021:
                kbName = string.Format("state_fair2021_kb/{0:00}.png", kb + 1);
				return kbName;
			// The folder is spelled "dar_es_salam", not like the enum name, and the string is used
			// exactly as written.
			case City.DarEsSalaam:
				kbName = string.Format("dar_es_salam_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Bucharest:
                kbName = string.Format("bucharest_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Zoo2021:
				kbName = string.Format("zoo2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Durban:
				kbName = string.Format("durban_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.LaPaz:
				kbName = string.Format("la_paz_kb/{0:00}.png", kb + 1);
				return kbName;
			// The three BackToSchool values up to 2023 share the 2021 folder. BackToSchool2024 has
			// a separate case further down.
			case City.BackToSchool2021:
			case City.BackToSchool2022:
			case City.BackToSchool2023:
				kbName = string.Format("back_to_school_2021_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Dallas:
				kbName = string.Format("dallas_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Birthday7:
				kbName = string.Format("birthday7_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Kampala:
				kbName = string.Format("kampala_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Perth:
				kbName = string.Format("perth_kb/{0:00}.png", kb + 1);
				return kbName;
			// Halloween2021 and Halloween2024 resolve to the "halloween2024_kb" folder.
			// Halloween2018 has its own case.
			case City.Halloween2021:
			case City.Halloween2024:
				kbName = string.Format("halloween2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Warsaw:
				kbName = string.Format("warsaw_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Houston:
				kbName = string.Format("houston_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.HolidayBazar2021:
				kbName = string.Format("holiday_bazar_2021_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Montevideo:
                kbName = string.Format("montevideo_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.TheSweetShop2021:
			case City.TheSweetShop2023:
				kbName = string.Format("the_sweet_shop_2021_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Calgary:
				kbName = string.Format("calgary_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Nutcracker2021:
				kbName = string.Format("nutcracker_2021_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Zurich:
				kbName = string.Format("zurich_kb/{0:00}.png", kb + 1);
                return kbName;
			// Three SkiValley values share the "ski_valley_2021_kb" folder. The plain SkiValley
			// value uses "ski_valley_kb".
			case City.SkiValley2021:
			case City.SkiValley2023:
			case City.SkiValley2024:
				kbName = string.Format("ski_valley_2021_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SweetheartIsland2021:
			case City.SweetheartIsland2024:
				kbName = string.Format("sweetheart_island_2021_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Monterrey:
				kbName = string.Format("monterrey_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Detroit:
				kbName = string.Format("detroit_kb/{0:00}.png", kb + 1);
                return kbName;
			// The folder uses only the first word of the enum name: "gqeberha_kb".
			case City.GqeberhaFormerPortElizabeth:
				kbName = string.Format("gqeberha_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.InternationalWomensDay2022:
				kbName = string.Format("international_womens_day2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.FoodFest2022:
			case City.FoodFest2023:
				kbName = string.Format("food_fest2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Bratislava:
				kbName = string.Format("bratislava_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.BunnyIsland2022:
				kbName = string.Format("bunny_island2022_kb/{0:00}.png", kb + 1);
				return kbName;
			// PetMonth2022 through PetMonth2024 share the "pet_month2024_kb" folder. PetMonth and
			// PetMonth2021 each keep their own folder.
			case City.PetMonth2022:
			case City.PetMonth2023:
			case City.PetMonth2024:
				kbName = string.Format("pet_month2024_kb/{0:00}.png", kb + 1);
				return kbName;
			// BBQParty3_, BBQParty2023 and BBQParty2024 share the "bbq_party2024_kb" folder,
			// separate from the BBQParty and BBQParty2_ folders above.
			case City.BBQParty3_:
			case City.BBQParty2023:
			case City.BBQParty2024:
				kbName = string.Format("bbq_party2024_kb/{0:00}.png", kb + 1);
                return kbName;
			// StateFair2022 and 2023 share a folder. StateFair2024 has a separate case further
			// down.
			case City.StateFair2022:
			case City.StateFair2023:
				kbName = string.Format("state_fair2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SerengetiSafari2022:
			case City.SerengetiSafari2023:
				kbName = string.Format("serengeti_safari2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Cartagena:
				kbName = string.Format("cartagena_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Osaka:
				kbName = string.Format("osaka_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SummerCamp2022:
			case City.SummerCamp2023:
				kbName = string.Format("summer_camp2022_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Albuquerque:
				kbName = string.Format("albuquerque_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Brussels:
				kbName = string.Format("brussels_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Birthday8:
				kbName = string.Format("birthday8_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Zoo2022:
			case City.Zoo2023:
				kbName = string.Format("zoo2022_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.CreepyVillage2022:
			case City.CreepyVillage2024:
				kbName = string.Format("creepy_village2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Cusco:
				kbName = string.Format("cusco_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Ljubljana:
				kbName = string.Format("ljubljana_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.JackAndTheBeanStalk2022:
			case City.JackAndTheBeanStalk2023:
			case City.JackAndTheBeanStalk2024:
				kbName = string.Format("jack_and_the_bean_stalk2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.HolidayBazar2022:
				kbName = string.Format("holiday_bazar_2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Portland:
				kbName = string.Format("portland_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SantaWorkshop2022:
				kbName = string.Format("santa_workshop_2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Washington:
				kbName = string.Format("washington_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.NewYearsEve2022:
				kbName = string.Format("new_years_eve_2022_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Glasgow:
				kbName = string.Format("glasgow_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Yerevan:
				kbName = string.Format("yerevan_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.ValentinesDay2023:
				kbName = string.Format("valentines_day2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Sapporo:
				kbName = string.Format("sapporo_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.InternationalWomensDay2023:
				kbName = string.Format("international_womens_day2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Nantes:
				kbName = string.Format("nantes_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Dakar:
				kbName = string.Format("dakar_kb/{0:00}.png", kb + 1);
                return kbName;
			// Both Alice values use the 2023 folder.
			case City.AlicesAdventuresInWonderland2023:
			case City.AlicesAdventuresInWonderland2024:
				kbName = string.Format("alices_adventures_in_wonderland2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.NaturalWondersOfTheWorld2023:
				kbName = string.Format("natural_wonders_of_the_world2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.SanJose:
				kbName = string.Format("san_jose_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Winnipeg:
				kbName = string.Format("winnipeg_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.ChildrensDay2023:
			case City.ChildrensDay2024:
				kbName = string.Format("childrens_day2023_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.PortOfSpain:
				kbName = string.Format("port_of_spain_kb/{0:00}.png", kb + 1);
                return kbName;
			// Both Galapagos values use "galapagos_island_exploration_kb", which has no year in
			// its name.
			case City.GalapagosIslandExploration:
			case City.GalapagosIslandExploration2024:
				kbName = string.Format("galapagos_island_exploration_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Phoenix:
				kbName = string.Format("phoenix_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.EuroBikeTour:
				kbName = string.Format("euro_bike_tour_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Sacramento:
				kbName = string.Format("sacramento_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.WomensWorldCup:
				kbName = string.Format("womens_world_cup_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Lagos:
				kbName = string.Format("lagos_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Naples:
				kbName = string.Format("naples_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Birthday9:
				kbName = string.Format("birthday9_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Marseille:
				kbName = string.Format("marseille_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Oktoberfest2023:
			case City.Oktoberfest2024:
				kbName = string.Format("oktoberfest2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.AddisAbaba:
				kbName = string.Format("addis_ababa_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Memphis:
				kbName = string.Format("memphis_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.OrientExpressTimeGate2023:
			case City.OrientExpressTimeGate2024:
				kbName = string.Format("orient_express_time_gate2023_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Carson:
				kbName = string.Format("carson_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SantaWorkshop2023:
				kbName = string.Format("santa_workshop_2023_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SouthHemiHolidays:
				kbName = string.Format("south_hemi_holidays_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Taipei:
				kbName = string.Format("taipei_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.TwelveDaysOfChristmas2024:
				kbName = string.Format("twelve_days_of_christmas2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Manaus:
				kbName = string.Format("manaus_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.AncientWonders2023:
				kbName = string.Format("ancient_wonders2023_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SchoolFieldTrip2023:
				kbName = string.Format("school_field_trip2023_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Nassau:
				kbName = string.Format("nassau_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Yellowstone2024:
				kbName = string.Format("yellowstone2024_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.InternationalWomensDay2024:
				kbName = string.Format("international_womens_day2024_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Frankfurt:
				kbName = string.Format("frankfurt_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.NapaWineValley:
				kbName = string.Format("napa_wine_valley_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Islamabad:
				kbName = string.Format("islamabad_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.NaturalWondersOfTheWorld2024:
				kbName = string.Format("natural_wonders_of_the_world2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.IcelandicVoyage:
				kbName = string.Format("icelandic_voyage_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Hiroshima:
				kbName = string.Format("hiroshima_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.MekongRiverVoyage:
				kbName = string.Format("mekong_river_voyage_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Bern:
				kbName = string.Format("bern_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Hamilton:
				kbName = string.Format("hamilton_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Zagreb:
				kbName = string.Format("zagreb_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Aquarium2024:
				kbName = string.Format("aquarium2024_kb/{0:00}.png", kb + 1);
				return kbName;
			// The folder keeps the enum's word boundaries as written ("aroundthe_worldin80"), so
			// it is not a regular snake_case version of the name.
			case City.AroundtheWorldin80Days2024:
				kbName = string.Format("aroundthe_worldin80_days2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.MidsummerMeadow2024:
				kbName = string.Format("midsummer_meadow2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Belem:
				kbName = string.Format("belem_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SantoDomingo:
				kbName = string.Format("santo_domingo_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.SilkRoad2024:
				kbName = string.Format("silk_road2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.BackToSchool2024:
				kbName = string.Format("back_to_school_2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.StateFair2024:
				kbName = string.Format("state_fair2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Bengaluru:
				kbName = string.Format("bengaluru_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.HonoringAncestors2024:
				kbName = string.Format("honoring_ancestors2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Helsinki:
				kbName = string.Format("helsinki_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Birthday10:
				kbName = string.Format("birthday10_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Cryptids2024:
				kbName = string.Format("cryptids2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Ottawa:
				kbName = string.Format("ottawa_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.OdysseyTimeGated2024:
				kbName = string.Format("odyssey_time_gated2024_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Geneva:
				kbName = string.Format("geneva_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.HalloweenTimeGated2024:
				kbName = string.Format("halloween_time_gated2024_kb/{0:00}.png", kb + 1);
                return kbName;
			case City.Asuncion:
				kbName = string.Format("asuncion_kb/{0:00}.png", kb + 1);
				return kbName;
			case City.Thanksgiving2024:
                kbName = string.Format("thanksgiving2024_kb/{0:00}.png", kb + 1);
				return kbName;
			// Any City without a case lands here, including Everest, the reef cities and
			// MutableCity. Callers get null, not a path, and must check for it before loading or
			// sharing an icon.
			default:
				return null;
		}
    }
    
    /// <summary>
    /// True only for Everest and HardEverest. Every other value, including the reef cities, gives
    /// false.
    /// </summary>
    public static bool IsEverest(this City city)
    {
		return city == City.Everest || city == City.HardEverest;
	}
    
    /// <summary>
    /// True only for BigBarrierReef and Yucatan.
    /// </summary>
    public static bool IsReef(this City city)
    {
		return city == City.BigBarrierReef || city == City.Yucatan;
	}
    
    /// <summary>
    /// True for streak event cities and for any city IsReskinnableCity accepts, meaning
    /// puzzle-event cities, MutableCity and WeekendGetawayCity. The || stops at the first true
    /// test, so IsReskinnableCity is not evaluated when the streak check already returns true.
    /// </summary>
    public static bool UsingSmallResourceBar(this City city)
    {
        return city.IsStreakEventCity() || city.IsReskinnableCity();
    }
    
    /// <summary>
    /// Decides whether the goals list is shown. Puzzle-event cities are excluded first. Next, a
    /// fixed list of challenge, reskinnable and event cities is excluded, and every other city
    /// gives true. A new City value therefore shows the goals list until it is added to this list.
    /// For example, Tokyo gives true and Everest gives false.
    /// </summary>
    public static bool IsShowingGoalsList(this City city)
    {
        // This check runs before the switch, so a puzzle-event city gives false even if the switch
        // would otherwise reach the default.
        if (city.IsPuzzleEventCity())
            return false;
        switch (city)
        {
            // Every label in this group returns false together. Moving a value out of the group
            // makes the city fall to the default and show the goals list.
            case City.Everest:
            case City.HardEverest:
            case City.BigBarrierReef:
            case City.MutableCity:
            case City.Yucatan:
            case City.Birthday5:
            case City.HarvestFestival2019:
            case City.ValentinesDay2020:
            case City.InternationalWomensDay:
            case City.EggHunt2020:
            case City.WeekendGetawayCity:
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
                return false;
            // Regular cities, and any value not listed above, show the goals list.
            default:
                return true;
        }
    }

    /// <summary>
    /// Decides whether the trade center is available. It is blocked for puzzle-event cities, for
    /// the fixed special cities listed, and then for any city IsTimeGateCity accepts. For example,
    /// a regular city that is not a time-gate city gives true, and Everest gives false before the
    /// time-gate test runs.
    /// </summary>
    public static bool IsTradeCenterAllowed(this City city)
    {
        // Puzzle-event cities are excluded before the switch, so the later branches never see
        // them.
        if (city.IsPuzzleEventCity())
            return false;
        switch (city)
        {
            // These special and tournament cities are excluded no matter what IsTimeGateCity would
            // return for them.
            case City.Everest:
            case City.HardEverest:
            case City.BigBarrierReef:
            case City.MutableCity:
            case City.Yucatan:
            case City.WeekendGetawayCity:
            case City.EoCTournament:
            case City.BuildYourIsland:
            case City.GummyOlympics:
                return false;
            // Only cities that reach this default are checked with IsTimeGateCity. A time-gate
            // city gives false here even though it is not in the list above.
            default:
                return !city.IsTimeGateCity();
        }
    }

    /// <summary>
    /// The badge needs everything the trade center needs and also excludes Nutcracker2021. So
    /// Nutcracker2021 gives false for the badge even when IsTradeCenterAllowed gives true for it,
    /// and any city blocked from the trade center is also blocked from the badge.
    /// </summary>
    public static bool IsTradeCenterBadgeAllowed(this City city) => city.IsTradeCenterAllowed() && city != City.Nutcracker2021;

    /// <summary>
    /// Decides whether a city plays as a challenge city. Puzzle-event cities, MutableCity and
    /// WeekendGetawayCity read the ChallengeCity flag from their ReskinnableCityConfig, so their
    /// answer can differ from one config to another. The Everest and reef cities always give true,
    /// and every other city gives false.
    /// </summary>
    public static bool IsChallengeCity(this City city)
    {
        // For puzzle-event cities the answer comes from the config, not from the switch, so the
        // switch below never sees them.
        if (city.IsPuzzleEventCity())
            return Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city).ChallengeCity;
        switch (city)
        {
            // The two Everest values and the two reef values, the same four that IsEverest and
            // IsReef accept, are challenge cities with no config lookup.
            case City.Everest:
            case City.HardEverest:
            case City.BigBarrierReef:
            case City.Yucatan:
                return true;
            // These two reskinnable cities are not puzzle-event cities, so they need their own
            // lookup of the same config flag.
            case City.MutableCity:
            case City.WeekendGetawayCity:
                return Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city).ChallengeCity;
            // Regular and event cities that are not puzzle-event cities are never challenge
            // cities.
            default:
                return false;
        }
    }

    /// <summary>
    /// True for puzzle-event cities, MutableCity and WeekendGetawayCity. These are the same groups
    /// whose challenge status IsChallengeCity reads from ReskinnableCityConfig, and
    /// UsingSmallResourceBar relies on this method.
    /// </summary>
    public static bool IsReskinnableCity(this City city)
    {
        return city.IsPuzzleEventCity() || city.IsMutableCity() || city.IsWeekendGetawayCity();
    }
    
    /// <summary>
    /// Compares against the single MutableCity value only, so other reskinnable cities give false.
    /// </summary>
    public static bool IsMutableCity(this City city)
    {
        return city == City.MutableCity;
    }

    /// <summary>
    /// Compares against the single WeekendGetawayCity value. The constant is written first, which
    /// does not change the result of the equality test.
    /// </summary>
    public static bool IsWeekendGetawayCity(this City city)
    {
        return City.WeekendGetawayCity == city;
    }
}   
}
