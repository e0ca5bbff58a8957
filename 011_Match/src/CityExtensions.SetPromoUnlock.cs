/*
 * Stores a promo unlock range for one city in shared configuration, picking the storage slot by
 * the kind of city. Puzzle event cities, as judged by IsPuzzleEventCity, keep the range on a
 * per-city object returned by The.Config.GetPuzzleEventConfig. Every other city goes through a
 * switch that maps the enum value to its own named property on The.Config. Three members share one
 * property, and any value with no case throws NotImplementedForCityException. The method returns
 * nothing, so callers see its effect only by reading The.Config afterwards.
 */
using JetBrains.Annotations;

namespace Match;

public static partial class CityExtensions
{
  /// <summary>
  /// Extension method, so callers write city.SetPromoUnlock(range). Each call makes at most one
  /// store: either the puzzle event object's UnlockRange or one PromoUnlock property, or it throws
  /// before storing anything. The value is stored exactly as passed, with no range check, no
  /// comparison against the current value and no merge with it, so a later call for the same slot
  /// overwrites an earlier one. City is used in constant case labels, which makes it an enum, so
  /// the receiver itself cannot be null; an undefined numeric value cast to City is still possible
  /// and is handled by the default branch.
  /// </summary>
  public static void SetPromoUnlock(
    this City city, 
    CityUnlockRange value) {
    // This check runs before the switch and takes precedence over it. A city for which
    // IsPuzzleEventCity returns true never reaches the switch, even if the switch also lists a
    // case for it, so such a case would be unreachable from here. Changing which cities count as
    // puzzle event cities therefore moves where their range is written, from a named property on
    // The.Config to the puzzle event object, without any edit to this method.
    if( city.IsPuzzleEventCity() ) {
      // The assignment targets the UnlockRange property of whatever GetPuzzleEventConfig returns
      // for this city. C# only lets this line compile if that result is a reference (or a ref
      // return), so the store lands in shared state rather than in a discarded copy. If the call
      // returned null, the assignment would throw NullReferenceException. None of the named
      // PromoUnlock properties below are touched on this path.
      The.Config.GetPuzzleEventConfig(city).UnlockRange = value;
    }
    else {
      // Each case label is an enum constant, and the compiler rejects a switch in which two labels
      // have the same value, so any city reaches at most one section. Because the labels are
      // constants, the order of the sections does not affect which one runs. The sections are not
      // sorted by name, so find a city by searching for its member name rather than by scanning
      // for its position.
      switch( city ) {
        case City.Tokyo:
          // Worked trace: Tokyo.SetPromoUnlock(r) with IsPuzzleEventCity returning false skips the
          // if branch, matches this label, stores r in TokyoPromoUnlock, and the break then leaves
          // the switch and the method.
          The.Config.TokyoPromoUnlock = value;
          // Every section ends in break because C# does not allow control to fall from one
          // non-empty section into the next. Deleting a break is a compile error, so a forgotten
          // break cannot silently write the following city's property as well.
          break;
        case City.SanFrancisco:
          The.Config.SanFranciscoPromoUnlock = value;
          break;
        case City.NewYork:
          The.Config.NewYorkPromoUnlock = value;
          break;
        case City.Paris:
          The.Config.ParisPromoUnlock = value;
          break;
        case City.London:
          The.Config.LondonPromoUnlock = value;
          break;
        case City.Rome:
          The.Config.RomePromoUnlock = value;
          break;
        case City.Berlin:
          The.Config.BerlinPromoUnlock = value;
          break;
        case City.NewOrleans:
          The.Config.NewOrleansPromoUnlock = value;
          break;
        case City.Barcelona:
          The.Config.BarcelonaPromoUnlock = value;
          break;
        case City.Shanghai:
          The.Config.ShanghaiPromoUnlock = value;
          break;
        case City.LosAngeles:
          The.Config.LosAngelesPromoUnlock = value;
          break;
        case City.Seoul:
          The.Config.SeoulPromoUnlock = value;
          break;
        case City.Havana:
          The.Config.HavanaPromoUnlock = value;
          break;
        case City.RioDeJaneiro:
          // The property name does not repeat the enum member name here: RioDeJaneiro maps to
          // RioPromoUnlock. The pairing is written out by hand, so generating or checking cases by
          // pasting the member name in front of PromoUnlock would miss this one.
          The.Config.RioPromoUnlock = value;
          break;
        case City.SaintPetersburg:
          // Another shortened pairing: SaintPetersburg stores into StPetePromoUnlock, not a
          // property spelled after the member.
          The.Config.StPetePromoUnlock = value;
          break;
        case City.MexicoCity:
          The.Config.MexicoCityPromoUnlock = value;
          break;
        case City.CapeTown:
          The.Config.CapeTownPromoUnlock = value;
          break;
        case City.Budapest:
          The.Config.BudapestPromoUnlock = value;
          break;
        case City.Tahiti:
          The.Config.TahitiPromoUnlock = value;
          break;
        case City.Cairo:
          The.Config.CairoPromoUnlock = value;
          break;
        case City.Dubai:
          The.Config.DubaiPromoUnlock = value;
          break;
        case City.Marrakech:
          The.Config.MarrakechPromoUnlock = value;
          break;
        case City.Bangkok:
          The.Config.BangkokPromoUnlock = value;
          break;
        case City.Istanbul:
          The.Config.IstanbulPromoUnlock = value;
          break;
        case City.Athens:
          The.Config.AthensPromoUnlock = value;
          break;
        case City.Amsterdam:
          The.Config.AmsterdamPromoUnlock = value;
          break;
        case City.Hawaii:
          The.Config.HawaiiPromoUnlock = value;
          break;
        case City.HongKong:
          The.Config.HongKongPromoUnlock = value;
          break;
        case City.Singapore:
          The.Config.SingaporePromoUnlock = value;
          break;
        case City.NewDelhi:
          The.Config.NewDelhiPromoUnlock = value;
          break;
        case City.Prague:
          The.Config.PraguePromoUnlock = value;
          break;
        case City.Venice:
          The.Config.VenicePromoUnlock = value;
          break;
        case City.Moscow:
          The.Config.MoscowPromoUnlock = value;
          break;
        case City.Monaco:
          The.Config.MonacoPromoUnlock = value;
          break;
        case City.Queenstown:
          The.Config.QueenstownPromoUnlock = value;
          break;
        case City.Edinburgh:
          The.Config.EdinburghPromoUnlock = value;
          break;
        case City.Montreal:
          The.Config.MontrealPromoUnlock = value;
          break;
        case City.Manila:
          The.Config.ManilaPromoUnlock = value;
          break;
        case City.Maldives:
          The.Config.MaldivesPromoUnlock = value;
          break;
        case City.Vienna:
          The.Config.ViennaPromoUnlock = value;
          break;
        case City.Transilvania:
          // Transilvania has its own property, separate from the one Transilvania2 uses further
          // down. A numbered variant of a city never shares storage with the base city in this
          // switch.
          The.Config.TransilvaniaPromoUnlock = value;
          break;
        case City.NorthPole:
          // NorthPole and NorthPole2 likewise write to two distinct properties, so setting one
          // leaves the other's range as it was.
          The.Config.NorthPolePromoUnlock = value;
          break;
        case City.Kathmandu:
          The.Config.KathmanduPromoUnlock = value;
          break;
        case City.Munich:
          The.Config.MunichPromoUnlock = value;
          break;
        case City.KualaLumpur:
          The.Config.KualaLumpurPromoUnlock = value;
          break;
        case City.SiemReap:
          The.Config.SiemReapPromoUnlock = value;
          break;
        case City.Hanoi:
          The.Config.HanoiPromoUnlock = value;
          break;
        case City.Lisbon:
          The.Config.LisbonPromoUnlock = value;
          break;
        case City.Cancun:
          The.Config.CancunPromoUnlock = value;
          break;
        case City.Stockholm:
          The.Config.StockholmPromoUnlock = value;
          break;
        case City.Everest:
          // Everest is distinct from HardEverest; each has its own PromoUnlock property.
          The.Config.EverestPromoUnlock = value;
          break;
        case City.Dublin:
          The.Config.DublinPromoUnlock = value;
          break;
        case City.EmeraldGrove:
          The.Config.EmeraldGrovePromoUnlock = value;
          break;
        case City.Casablanca:
          The.Config.CasablancaPromoUnlock = value;
          break;
        case City.Amman:
          The.Config.AmmanPromoUnlock = value;
          break;
        case City.EasterBunnyIsland:
          The.Config.EasterBunnyIslandPromoUnlock = value;
          break;
        case City.Bogota:
          The.Config.BogotaPromoUnlock = value;
          break;
        case City.Cannes:
          The.Config.CannesPromoUnlock = value;
          break;
        case City.EnchantedBlossomValley:
          The.Config.EnchantedBlossomValleyPromoUnlock = value;
          break;
        case City.MidsummerMeadow:
          The.Config.MidsummerMeadowPromoUnlock = value;
          break;
        case City.Vancouver:
          The.Config.VancouverPromoUnlock = value;
          break;
        case City.RoadTrip:
          The.Config.RoadTripPromoUnlock = value;
          break;
        case City.Boston:
          The.Config.BostonPromoUnlock = value;
          break;
        case City.SummerCamp:
          The.Config.SummerCampPromoUnlock = value;
          break;
        case City.Lima:
          The.Config.LimaPromoUnlock = value;
          break;
        case City.Vladivostok:
          The.Config.VladivostokPromoUnlock = value;
          break;
        case City.Transilvania2:
          The.Config.Transilvania2PromoUnlock = value;
          break;
        case City.SantaFe:
          The.Config.SantaFePromoUnlock = value;
          break;
        case City.AbuDhabi:
          The.Config.AbuDhabiPromoUnlock = value;
          break;
        case City.Copenhagen:
          The.Config.CopenhagenPromoUnlock = value;
          break;
        case City.NorthPole2:
          The.Config.NorthPole2PromoUnlock = value;
          break;
        case City.HardEverest:
          The.Config.HardEverestPromoUnlock = value;
          break;
        case City.Melbourne:
          The.Config.MelbournePromoUnlock = value;
          break;
        case City.Toronto:
          The.Config.TorontoPromoUnlock = value;
          break;
        case City.Miami:
          The.Config.MiamiPromoUnlock = value;
          break;
        case City.SweetheartIsland:
          The.Config.SweetheartIslandPromoUnlock = value;
          break;
        case City.Beijing:
          The.Config.BeijingPromoUnlock = value;
          break;
        case City.SkiValley:
          The.Config.SkiValleyPromoUnlock = value;
          break;
        case City.Milan:
          The.Config.MilanPromoUnlock = value;
          break;
        case City.SerengetiSafari:
          The.Config.SerengetiSafariPromoUnlock = value;
          break;
        case City.BuenosAires:
          The.Config.BuenosAiresPromoUnlock = value;
          break;
        case City.BigBarrierReef:
          The.Config.BigBarrierReefPromoUnlock = value;
          break;
        case City.Yucatan:
          The.Config.YucatanPromoUnlock = value;
          break;
        case City.Kyoto:
          The.Config.KyotoPromoUnlock = value;
          break;
        case City.GardenParty:
          The.Config.GardenPartyPromoUnlock = value;
          break;
        case City.Johannesburg:
          The.Config.JohannesburgPromoUnlock = value;
          break;
        case City.BBQParty:
          // BBQParty here, BBQParty2_, BBQParty3_ and BBQParty2023 are four separate members with
          // four separate properties. When editing one, check the exact member name, because a
          // wrong label compiles as long as that member exists and would send the range to another
          // city's slot.
          The.Config.BBQPartyPromoUnlock = value;
          break;
        case City.Macau:
          The.Config.MacauPromoUnlock = value;
          break;
        case City.Dubrovnik:
          The.Config.DubrovnikPromoUnlock = value;
          break;
        case City.SpaceCamp:
          The.Config.SpaceCampPromoUnlock = value;
          break;
        case City.Nashville:
          The.Config.NashvillePromoUnlock = value;
          break;
        case City.Florence:
          The.Config.FlorencePromoUnlock = value;
          break;
        case City.Seattle:
          The.Config.SeattlePromoUnlock = value;
          break;
        case City.ComicCon:
          The.Config.ComicConPromoUnlock = value;
          break;
        case City.SaoPaulo:
          The.Config.SaoPauloPromoUnlock = value;
          break;
        // MutableCity, Reykjavik and WeekendGetawayCity are stacked labels on one section, so all
        // three store into the same ReykjavikPromoUnlock property. Worked trace:
        // MutableCity.SetPromoUnlock(a) followed by WeekendGetawayCity.SetPromoUnlock(b) leaves
        // ReykjavikPromoUnlock equal to b, and Reykjavik then sees b as well. Giving one of these
        // members its own range means splitting it into its own section with its own property.
        case City.MutableCity:
        case City.Reykjavik:
        case City.WeekendGetawayCity:
          The.Config.ReykjavikPromoUnlock = value;
          break;
        case City.Halloween2018:
          The.Config.Halloween2018PromoUnlock = value;
          break;
        case City.Ulaanbaatar:
          The.Config.UlaanbaatarPromoUnlock = value;
          break;
        case City.Chicago:
          The.Config.ChicagoPromoUnlock = value;
          break;
        case City.Minsk:
          The.Config.MinskPromoUnlock = value;
          break;
        case City.TheSweetShop:
          The.Config.TheSweetShopPromoUnlock = value;
          break;
        case City.Mumbai:
          The.Config.MumbaiPromoUnlock = value;
          break;
        case City.Luxembourg:
          The.Config.LuxembourgPromoUnlock = value;
          break;
        case City.SweetheartIsland2:
          The.Config.SweetheartIsland2PromoUnlock = value;
          break;
        case City.PhnomPenh:
          The.Config.PhnomPenhPromoUnlock = value;
          break;
        case City.Chengdu:
          The.Config.ChengduPromoUnlock = value;
          break;
        case City.Austin:
          The.Config.AustinPromoUnlock = value;
          break;
        case City.Novosibirsk:
          The.Config.NovosibirskPromoUnlock = value;
          break;
        case City.GardenParty2:
          The.Config.GardenParty2PromoUnlock = value;
          break;
        case City.Merida:
          The.Config.MeridaPromoUnlock = value;
          break;
        case City.Brisbane:
          The.Config.BrisbanePromoUnlock = value;
          break;
        // Route666 is a different member from the Route66EventCity entries further down, and each
        // writes to its own property, so the two spellings must not be mixed up when adding or
        // moving a case.
        case City.Route666:
          The.Config.Route666PromoUnlock = value;
          break;
        case City.Philadelphia:
          The.Config.PhiladelphiaPromoUnlock = value;
          break;
        case City.MoonLanding:
          The.Config.MoonLandingPromoUnlock = value;
          break;
        case City.Tashkent:
          The.Config.TashkentPromoUnlock = value;
          break;
        case City.Nairobi:
          The.Config.NairobiPromoUnlock = value;
          break;
        case City.ComicCon2019_:
          // Member names ending in an underscore keep the underscore in the property name, so the
          // property is ComicCon2019_PromoUnlock. The same holds for Monsterville2_,
          // SantaWorkshop2019_, BBQParty2_ and BBQParty3_.
          The.Config.ComicCon2019_PromoUnlock = value;
          break;
        case City.Hyderabad:
          The.Config.HyderabadPromoUnlock = value;
          break;
        case City.Birthday5:
          The.Config.Birthday5PromoUnlock = value;
          break;
        case City.PanamaCity:
          The.Config.PanamaCityPromoUnlock = value;
          break;
        case City.Quebec:
          The.Config.QuebecPromoUnlock = value;
          break;
        case City.Monsterville2_:
          // Monsterville2_ follows the trailing underscore rule above; Monsterville2023 is a
          // separate member with its own property further down.
          The.Config.Monsterville2_PromoUnlock = value;
          break;
        case City.Wellington:
          The.Config.WellingtonPromoUnlock = value;
          break;
        case City.HarvestFestival2019:
          The.Config.HarvestFestival2019PromoUnlock = value;
          break;
        case City.Quito:
          The.Config.QuitoPromoUnlock = value;
          break;
        case City.York:
          The.Config.YorkPromoUnlock = value;
          break;
        case City.SantaWorkshop2019_:
          The.Config.SantaWorkshop2019_PromoUnlock = value;
          break;
        case City.Anchorage:
          The.Config.AnchoragePromoUnlock = value;
          break;
        case City.Tallinn:
          The.Config.TallinnPromoUnlock = value;
          break;
        case City.NewYearsEve2019:
          The.Config.NewYearsEve2019PromoUnlock = value;
          break;
        case City.Alexandria:
          The.Config.AlexandriaPromoUnlock = value;
          break;
        case City.ValentinesDay2020:
          The.Config.ValentinesDay2020PromoUnlock = value;
          break;
        case City.Madrid:
          The.Config.MadridPromoUnlock = value;
          break;
        case City.InternationalWomensDay:
          The.Config.InternationalWomensDayPromoUnlock = value;
          break;
        case City.KeyWest:
          The.Config.KeyWestPromoUnlock = value;
          break;
        case City.Kyiv:
          The.Config.KyivPromoUnlock = value;
          break;
        case City.EggHunt2020:
          The.Config.EggHunt2020PromoUnlock = value;
          break;
        case City.Antananarivo:
          The.Config.AntananarivoPromoUnlock = value;
          break;
        case City.StLouis:
          The.Config.StLouisPromoUnlock = value;
          break;
        case City.PetMonth:
          The.Config.PetMonthPromoUnlock = value;
          break;
        case City.Valletta:
          The.Config.VallettaPromoUnlock = value;
          break;
        case City.Jakarta:
          The.Config.JakartaPromoUnlock = value;
          break;
        case City.BBQParty2_:
          // BBQParty2_ stores into BBQParty2_PromoUnlock, which is separate from both BBQParty and
          // BBQParty3_.
          The.Config.BBQParty2_PromoUnlock = value;
          break;
        case City.Santiago:
          The.Config.SantiagoPromoUnlock = value;
          break;
        case City.StateFair:
          The.Config.StateFairPromoUnlock = value;
          break;
        case City.Atlanta:
          The.Config.AtlantaPromoUnlock = value;
          break;
        case City.Oslo:
          The.Config.OsloPromoUnlock = value;
          break;
        case City.Birthday6:
          The.Config.Birthday6PromoUnlock = value;
          break;
        case City.SpaceCamp2:
          The.Config.SpaceCamp2PromoUnlock = value;
          break;
        case City.Kazan:
          The.Config.KazanPromoUnlock = value;
          break;
        case City.Salvador:
          The.Config.SalvadorPromoUnlock = value;
          break;
        case City.HalloweenCandyFactory:
          The.Config.HalloweenCandyFactoryPromoUnlock = value;
          break;
        case City.Cardiff:
          The.Config.CardiffPromoUnlock = value;
          break;
        case City.HarvestFestivalTimegate2020:
          // Property names copy the member's exact casing. The HarvestFestivalTimegate members use
          // a lowercase g, while the OrientExpressTimeGate members use an uppercase G. Because C#
          // identifiers are case-sensitive, guessing a property name from a neighbouring member's
          // casing will not compile.
          The.Config.HarvestFestivalTimegate2020PromoUnlock = value;
          break;
        case City.NizhnyNovgorod:
          The.Config.NizhnyNovgorodPromoUnlock = value;
          break;
        case City.ChristmasTreeContest:
          The.Config.ChristmasTreeContestPromoUnlock = value;
          break;
        case City.Minneapolis:
          The.Config.MinneapolisPromoUnlock = value;
          break;
        case City.NewYearsEve2020:
          The.Config.NewYearsEve2020PromoUnlock = value;
          break;
        case City.PortLouis:
          The.Config.PortLouisPromoUnlock = value;
          break;
        case City.SkiValley2020:
          The.Config.SkiValley2020PromoUnlock = value;
          break;
        case City.ChiangMai:
          The.Config.ChiangMaiPromoUnlock = value;
          break;
        case City.Edmonton:
          The.Config.EdmontonPromoUnlock = value;
          break;
        case City.ValentinesDay2021:
          The.Config.ValentinesDay2021PromoUnlock = value;
          break;
        case City.InternationalWomensDay2021:
          The.Config.InternationalWomensDay2021PromoUnlock = value;
          break;
        case City.Denver:
          The.Config.DenverPromoUnlock = value;
          break;
        case City.EmeraldGrove2021:
          The.Config.EmeraldGrove2021PromoUnlock = value;
          break;
        case City.Pretoria:
          The.Config.PretoriaPromoUnlock = value;
          break;
        case City.EggHunt2021:
          The.Config.EggHunt2021PromoUnlock = value;
          break;
        case City.SerengetiSafari2021:
          The.Config.SerengetiSafari2021PromoUnlock = value;
          break;
        case City.PetMonth2021:
          The.Config.PetMonth2021PromoUnlock = value;
          // Events that recur under a yearly member name, such as the PetMonth entries, get one
          // property per member. Setting the range for one of them changes nothing stored for the
          // others.
          break;
        case City.Vilnius:
          The.Config.VilniusPromoUnlock = value;
          break;
        case City.EnchantedBlossomValley2021:
          The.Config.EnchantedBlossomValley2021PromoUnlock = value;
          break;
        case City.Brasilia:
          The.Config.BrasiliaPromoUnlock = value;
          break;
        case City.StateFair2021:
          The.Config.StateFair2021PromoUnlock = value;
          break;
        case City.DarEsSalaam:
          The.Config.DarEsSalaamPromoUnlock = value;
          break;
        case City.Route66EventCity2021:
          The.Config.Route66EventCity2021PromoUnlock = value;
          break;
        case City.Bucharest:
          The.Config.BucharestPromoUnlock = value;
          break;
        case City.Zoo2021:
          The.Config.Zoo2021PromoUnlock = value;
          break;
        case City.Durban:
          The.Config.DurbanPromoUnlock = value;
          break;
        case City.LaPaz:
          The.Config.LaPazPromoUnlock = value;
          break;
        case City.BackToSchool2021:
          The.Config.BackToSchool2021PromoUnlock = value;
          break;
        case City.Dallas:
          The.Config.DallasPromoUnlock = value;
          break;
        case City.Birthday7:
          The.Config.Birthday7PromoUnlock = value;
          break;
        case City.Kampala:
          The.Config.KampalaPromoUnlock = value;
          break;
        case City.Perth:
          The.Config.PerthPromoUnlock = value;
          break;
        case City.Halloween2021:
          The.Config.Halloween2021PromoUnlock = value;
          break;
        case City.Warsaw:
          The.Config.WarsawPromoUnlock = value;
          break;
        case City.HolidayBazar2021:
          The.Config.HolidayBazar2021PromoUnlock = value;
          break;
        case City.Houston:
          The.Config.HoustonPromoUnlock = value;
          break;
        case City.Montevideo:
          The.Config.MontevideoPromoUnlock = value;
          break;
        case City.TheSweetShop2021:
          The.Config.TheSweetShop2021PromoUnlock = value;
          break;
        case City.Calgary:
          The.Config.CalgaryPromoUnlock = value;
          break;
        case City.Nutcracker2021:
          The.Config.Nutcracker2021PromoUnlock = value;
          break;
        case City.Zurich:
          The.Config.ZurichPromoUnlock = value;
          break;
        case City.SkiValley2021:
          The.Config.SkiValley2021PromoUnlock = value;
          break;
        case City.SweetheartIsland2021:
          The.Config.SweetheartIsland2021PromoUnlock = value;
          break;
        case City.Monterrey:
          The.Config.MonterreyPromoUnlock = value;
          break;
        case City.Detroit:
          The.Config.DetroitPromoUnlock = value;
          break;
        case City.GqeberhaFormerPortElizabeth:
          // This long member name is matched by an equally long property name; the pairing rule is
          // simply the member name followed by PromoUnlock.
          The.Config.GqeberhaFormerPortElizabethPromoUnlock = value;
          break;
        case City.InternationalWomensDay2022:
          The.Config.InternationalWomensDay2022PromoUnlock = value;
          break;
        case City.FoodFest2022:
          The.Config.FoodFest2022PromoUnlock = value;
          break;
        case City.Bratislava:
          The.Config.BratislavaPromoUnlock = value;
          break;
        case City.BunnyIsland2022:
          The.Config.BunnyIsland2022PromoUnlock = value;
          break;
        case City.PetMonth2022:
          The.Config.PetMonth2022PromoUnlock = value;
          break;
        case City.BBQParty3_:
          The.Config.BBQParty3_PromoUnlock = value;
          break;
        case City.Route66EventCity2022:
          The.Config.Route66EventCity2022PromoUnlock = value;
          break;
        case City.SpaceCamp2022:
          The.Config.SpaceCamp2022PromoUnlock = value;
          break;
        case City.StateFair2022:
          The.Config.StateFair2022PromoUnlock = value;
          break;
        case City.SerengetiSafari2022:
          The.Config.SerengetiSafari2022PromoUnlock = value;
          break;
        case City.Cartagena:
          The.Config.CartagenaPromoUnlock = value;
          break;
        case City.JackAndTheBeanStalk2022:
          The.Config.JackAndTheBeanStalk2022PromoUnlock = value;
          break;
        case City.ComicCon2022:
          The.Config.ComicCon2022PromoUnlock = value;
          break;
        case City.Osaka:
          The.Config.OsakaPromoUnlock = value;
          break;
        case City.Albuquerque:
          The.Config.AlbuquerquePromoUnlock = value;
          break;
        case City.Zoo2022:
          The.Config.Zoo2022PromoUnlock = value;
          break;
        case City.SummerCamp2022:
          The.Config.SummerCamp2022PromoUnlock = value;
          break;
        case City.BackToSchool2022:
          The.Config.BackToSchool2022PromoUnlock = value;
          break;
        case City.Brussels:
          The.Config.BrusselsPromoUnlock = value;
          break;
        case City.Birthday8:
          The.Config.Birthday8PromoUnlock = value;
          break;
        case City.Cusco:
          The.Config.CuscoPromoUnlock = value;
          break;
        case City.CreepyVillage2022:
          The.Config.CreepyVillage2022PromoUnlock = value;
          break;
        case City.Ljubljana:
          The.Config.LjubljanaPromoUnlock = value;
          break;
        case City.HarvestFestivalTimegate2022:
          The.Config.HarvestFestivalTimegate2022PromoUnlock = value;
          break;
        case City.Portland:
          The.Config.PortlandPromoUnlock = value;
          break;
        case City.HolidayBazar2022:
          The.Config.HolidayBazar2022PromoUnlock = value;
          break;
        case City.ChristmasTreeContest2022:
          The.Config.ChristmasTreeContest2022PromoUnlock = value;
          break;
        case City.SantaWorkshop2022:
          The.Config.SantaWorkshop2022PromoUnlock = value;
          break;
        case City.NewYearsEve2022:
          // From here on, as above, every section is a single property store followed by break.
          // The method does nothing else after the store, so the value written is the only effect
          // of taking any of these branches.
          The.Config.NewYearsEve2022PromoUnlock = value;
          break;
        case City.Washington:
          The.Config.WashingtonPromoUnlock = value;
          break;
        case City.SkiValley2023:
          The.Config.SkiValley2023PromoUnlock = value;
          break;
        case City.Glasgow:
          The.Config.GlasgowPromoUnlock = value;
          break;
        case City.ValentinesDay2023:
          The.Config.ValentinesDay2023PromoUnlock = value;
          break;
        case City.Yerevan:
          The.Config.YerevanPromoUnlock = value;
          break;
        case City.EmeraldGrove2023:
          The.Config.EmeraldGrove2023PromoUnlock = value;
          break;
        case City.InternationalWomensDay2023:
          The.Config.InternationalWomensDay2023PromoUnlock = value;
          break;
        case City.Sapporo:
          The.Config.SapporoPromoUnlock = value;
          break;
        case City.EnchantedBlossomValley2023:
          The.Config.EnchantedBlossomValley2023PromoUnlock = value;
          break;
        case City.EggHunt2023:
          The.Config.EggHunt2023PromoUnlock = value;
          break;
        case City.Nantes:
          The.Config.NantesPromoUnlock = value;
          break;
        case City.Dakar:
          The.Config.DakarPromoUnlock = value;
          break;
        case City.NaturalWondersOfTheWorld2023:
          The.Config.NaturalWondersOfTheWorld2023PromoUnlock = value;
          break;
        case City.AlicesAdventuresInWonderland2023:
          The.Config.AlicesAdventuresInWonderland2023PromoUnlock = value;
          break;
        case City.GardenParty2023:
          The.Config.GardenParty2023PromoUnlock = value;
          break;
        case City.FoodFest2023:
          The.Config.FoodFest2023PromoUnlock = value;
          break;
        case City.SanJose:
          The.Config.SanJosePromoUnlock = value;
          break;
        case City.StateFair2023:
          The.Config.StateFair2023PromoUnlock = value;
          break;
        case City.ChildrensDay2023:
          The.Config.ChildrensDay2023PromoUnlock = value;
          break;
        case City.Winnipeg:
          The.Config.WinnipegPromoUnlock = value;
          break;
        case City.BBQParty2023:
          The.Config.BBQParty2023PromoUnlock = value;
          break;
        case City.PortOfSpain:
          The.Config.PortOfSpainPromoUnlock = value;
          break;
        case City.GalapagosIslandExploration:
          The.Config.GalapagosIslandExplorationPromoUnlock = value;
          break;
        case City.MoonLanding2023:
          The.Config.MoonLanding2023PromoUnlock = value;
          break;
        case City.Phoenix:
          The.Config.PhoenixPromoUnlock = value;
          break;
        case City.EuroBikeTour:
          The.Config.EuroBikeTourPromoUnlock = value;
          break;
        case City.SummerCamp2023:
          The.Config.SummerCamp2023PromoUnlock = value;
          break;
        case City.WomensWorldCup:
          The.Config.WomensWorldCupPromoUnlock = value;
          break;
        case City.Sacramento:
          The.Config.SacramentoPromoUnlock = value;
          break;
        case City.PetMonth2023:
          The.Config.PetMonth2023PromoUnlock = value;
          break;
        case City.BackToSchool2023:
          The.Config.BackToSchool2023PromoUnlock = value;
          break;
        case City.Lagos:
          The.Config.LagosPromoUnlock = value;
          break;
        case City.Zoo2023:
          The.Config.Zoo2023PromoUnlock = value;
          break;
        case City.HalloweenCandyFactory2023:
          The.Config.HalloweenCandyFactory2023PromoUnlock = value;
          break;
        case City.Naples:
          The.Config.NaplesPromoUnlock = value;
          break;
        case City.Birthday9:
          The.Config.Birthday9PromoUnlock = value;
          break;
        case City.Monsterville2023:
          The.Config.Monsterville2023PromoUnlock = value;
          break;
        case City.Marseille:
          The.Config.MarseillePromoUnlock = value;
          break;
        case City.Oktoberfest2023:
          The.Config.Oktoberfest2023PromoUnlock = value;
          break;
        case City.AddisAbaba:
          The.Config.AddisAbabaPromoUnlock = value;
          break;
        case City.HarvestFestivalTimegate2023:
          The.Config.HarvestFestivalTimegate2023PromoUnlock = value;
          break;
        case City.Memphis:
          The.Config.MemphisPromoUnlock = value;
          break;
        case City.JackAndTheBeanStalk2023:
          The.Config.JackAndTheBeanStalk2023PromoUnlock = value;
          break;
        case City.OrientExpressTimeGate2023:
          // This is the OrientExpressTimeGate spelling with an uppercase G, unlike the
          // HarvestFestivalTimegate entries; match the casing of the member exactly when adding
          // similar cases.
          The.Config.OrientExpressTimeGate2023PromoUnlock = value;
          break;
        case City.TheSweetShop2023:
          The.Config.TheSweetShop2023PromoUnlock = value;
          break;
        case City.Carson:
          The.Config.CarsonPromoUnlock = value;
          break;
        case City.SantaWorkshop2023:
          The.Config.SantaWorkshop2023PromoUnlock = value;
          break;
        case City.SouthHemiHolidays:
          The.Config.SouthHemiHolidaysPromoUnlock = value;
          break;
        case City.TwelveDaysOfChristmas2024:
          The.Config.TwelveDaysOfChristmas2024PromoUnlock = value;
          break;
        case City.Taipei:
          The.Config.TaipeiPromoUnlock = value;
          break;
        case City.SkiValley2024:
          The.Config.SkiValley2024PromoUnlock = value;
          break;
        case City.SerengetiSafari2023:
          // Cases are not in any checked order: this member sits after SkiValley2024 and before
          // GardenParty2024. Since constant labels are matched by value, an out-of-order section
          // works the same as one placed elsewhere.
          The.Config.SerengetiSafari2023PromoUnlock = value;
          break;
        case City.GardenParty2024:
          The.Config.GardenParty2024PromoUnlock = value;
          break;
        case City.SchoolFieldTrip2023:
          The.Config.SchoolFieldTrip2023PromoUnlock = value;
          break;
        case City.Manaus:
          The.Config.ManausPromoUnlock = value;
          break;
        case City.AncientWonders2023:
          The.Config.AncientWonders2023PromoUnlock = value;
          break;
        case City.SweetheartIsland2024:
          The.Config.SweetheartIsland2024PromoUnlock = value;
          break;
        case City.Nassau:
          The.Config.NassauPromoUnlock = value;
          break;
        case City.Yellowstone2024:
          The.Config.Yellowstone2024PromoUnlock = value;
          break;
        case City.GalapagosIslandExploration2024:
          The.Config.GalapagosIslandExploration2024PromoUnlock = value;
          break;
        case City.SpaceCamp2024:
          The.Config.SpaceCamp2024PromoUnlock = value;
          break;
        case City.Frankfurt:
          The.Config.FrankfurtPromoUnlock = value;
          break;
        case City.InternationalWomensDay2024:
          The.Config.InternationalWomensDay2024PromoUnlock = value;
          break;
        case City.NaturalWondersOfTheWorld2024:
          The.Config.NaturalWondersOfTheWorld2024PromoUnlock = value;
          break;
        case City.EggHunt2024:
          The.Config.EggHunt2024PromoUnlock = value;
          break;
        case City.Islamabad:
          The.Config.IslamabadPromoUnlock = value;
          break;
        case City.NapaWineValley:
          The.Config.NapaWineValleyPromoUnlock = value;
          break;
        case City.IcelandicVoyage:
          The.Config.IcelandicVoyagePromoUnlock = value;
          break;
        case City.Hiroshima:
          The.Config.HiroshimaPromoUnlock = value;
          break;
        case City.Bern:
          The.Config.BernPromoUnlock = value;
          break;
        case City.MekongRiverVoyage:
          The.Config.MekongRiverVoyagePromoUnlock = value;
          break;
        case City.PetMonth2024:
          The.Config.PetMonth2024PromoUnlock = value;
          break;
        case City.AlicesAdventuresInWonderland2024:
          The.Config.AlicesAdventuresInWonderland2024PromoUnlock = value;
          break;
        case City.Hamilton:
          The.Config.HamiltonPromoUnlock = value;
          break;
        case City.Aquarium2024:
          The.Config.Aquarium2024PromoUnlock = value;
          break;
        case City.ChildrensDay2024:
          The.Config.ChildrensDay2024PromoUnlock = value;
          break;
        case City.Zagreb:
          The.Config.ZagrebPromoUnlock = value;
          break;
        case City.Route66EventCity2024:
          The.Config.Route66EventCity2024PromoUnlock = value;
          break;
        case City.BBQParty2024:
          The.Config.BBQParty2024PromoUnlock = value;
          break;
        case City.MoonLanding2024:
          The.Config.MoonLanding2024PromoUnlock = value;
          break;
        case City.Belem:
          The.Config.BelemPromoUnlock = value;
          break;
        case City.MidsummerMeadow2024:
          The.Config.MidsummerMeadow2024PromoUnlock = value;
          break;
        case City.AroundtheWorldin80Days2024:
          // The lowercase letters inside this name (AroundtheWorldin80Days) are copied as they
          // stand into the property name; the pairing is by exact identifier.
          The.Config.AroundtheWorldin80Days2024PromoUnlock = value;
          break;
        case City.ComicCon2024:
          The.Config.ComicCon2024PromoUnlock = value;
          break;
        case City.SantoDomingo:
          The.Config.SantoDomingoPromoUnlock = value;
          break;
        case City.SilkRoad2024:
          The.Config.SilkRoad2024PromoUnlock = value;
          break;
        case City.StateFair2024:
          The.Config.StateFair2024PromoUnlock = value;
          break;
        case City.BackToSchool2024:
          The.Config.BackToSchool2024PromoUnlock = value;
          break;
        case City.Bengaluru:
          The.Config.BengaluruPromoUnlock = value;
          break;
        case City.HonoringAncestors2024:
          The.Config.HonoringAncestors2024PromoUnlock = value;
          break;
        case City.Cryptids2024:
          The.Config.Cryptids2024PromoUnlock = value;
          break;
        case City.OrientExpressTimeGate2024:
          The.Config.OrientExpressTimeGate2024PromoUnlock = value;
          break;
        case City.Helsinki:
          The.Config.HelsinkiPromoUnlock = value;
          break;
        case City.Birthday10:
          The.Config.Birthday10PromoUnlock = value;
          break;
        case City.Oktoberfest2024:
          The.Config.Oktoberfest2024PromoUnlock = value;
          break;
        case City.Halloween2024:
          The.Config.Halloween2024PromoUnlock = value;
          break;
        case City.Ottawa:
          The.Config.OttawaPromoUnlock = value;
          break;
        case City.CreepyVillage2024:
          The.Config.CreepyVillage2024PromoUnlock = value;
          break;
        case City.HalloweenTimeGated2024:
          The.Config.HalloweenTimeGated2024PromoUnlock = value;
          break;
        case City.Geneva:
          The.Config.GenevaPromoUnlock = value;
          break;
        case City.OdysseyTimeGated2024:
          The.Config.OdysseyTimeGated2024PromoUnlock = value;
          break;
        case City.JackAndTheBeanStalk2024:
          The.Config.JackAndTheBeanStalk2024PromoUnlock = value;
          break;
        case City.HarvestFestivalTimegate2024:
          The.Config.HarvestFestivalTimegate2024PromoUnlock = value;
          break;
        case City.Asuncion:
          The.Config.AsuncionPromoUnlock = value;
          break;
        case City.Thanksgiving2024:
          // This is the last explicit case before default. A new city needs a case and a matching
          // property on The.Config. A section placed anywhere in the switch behaves the same,
          // because placement does not affect matching.
          The.Config.Thanksgiving2024PromoUnlock = value;
          break;
        // Reached by any City value with no label above for which IsPuzzleEventCity returned
        // false, including a new enum member added without a case here and an undefined integer
        // cast to City. No store happens before the throw, so The.Config is left unchanged for
        // that call.
        default:
          // The exception is built from the city that failed, so the caller learns which member is
          // missing a case. Puzzle event cities never reach this line, because the earlier branch
          // handles them whether or not they have a case.
          throw new NotImplementedForCityException(city);
      }
    }
  }
}
