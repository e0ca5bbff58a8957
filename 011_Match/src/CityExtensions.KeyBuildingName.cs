/*
 * Maps a city and a key-building index to that key building's display name through one extension
 * method on City. Cities for which IsPuzzleEventCity returns true are resolved first from
 * ReskinnableCityConfig, ahead of the switch, so that check wins even for a city that also has a
 * case below. Other cities go through an explicit switch to one of three kinds of source: a
 * per-city static name collection on this class, the KbConfigs of a per-city type, or
 * ReskinnableCityConfig again. Cities with no case fall back to Map.GetKBConfigs, and the method
 * throws NotImplementedForCityException when that yields null. No index is validated here; each
 * lookup relies on the indexer it uses.
 */
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Configs;

namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Extension on City, called as city.KeyBuildingName(kbId). kbId is used directly as a
        /// position, so it must lie between zero and the count of the chosen collection minus one;
        /// for example, kbId 0 selects the first entry. Each branch returns straight away, so one
        /// source is consulted per call. The result is whatever Name or string that source holds,
        /// with no formatting or fallback text.
        /// </summary>
        public static string KeyBuildingName(this City city, int kbId)
        {
            // Checked before the switch so puzzle event cities never reach it. If
            // IsPuzzleEventCity is true for a city that also has its own case below, the config
            // name is returned and that case is skipped. Removing this check would send such
            // cities into the switch, where an unlisted one would reach the default branch.
            if (IsPuzzleEventCity(city))
            {
                // GetConfig is keyed by the city value itself, and KeyBuildings is indexed by
                // kbId. Nothing here checks for a missing config or a short KeyBuildings list, so
                // either one fails inside this expression rather than returning a default name.
                return ReskinnableCityConfig.GetConfig(city).KeyBuildings[kbId].Name;
            }

            // Each case names its own source, so adding a city means adding a case that points at
            // that city's data, or relying on the default branch further down. Case order does not
            // affect the result, since every label is distinct and each case returns.
            switch(city)
            {
                case City.Sydney:
                    // Sydney reads from SydneyNewKeyBuildingNames rather than a table named after
                    // Sydney alone, so keep that pairing when editing this case. Like the cases
                    // that follow, it reads a static name collection on this class indexed
                    // directly by kbId; with kbId 1 it returns the second stored name.
                    return SydneyNewKeyBuildingNames[kbId];

                case City.Tokyo:
                    return TokyoKeyBuildingNames[kbId];

                case City.SanFrancisco:
                    return SanFranciscoKeyBuildingNames[kbId];

                case City.NewYork:
                    return NewYorkKeyBuildingNames[kbId];

                case City.Paris:
                    return ParisKeyBuildingNames[kbId];

                case City.London:
                    return LondonKeyBuildingNames[kbId];

                case City.Rome:
                    return RomeKeyBuildingNames[kbId];

                case City.Berlin:
                    return BerlinKeyBuildingNames[kbId];

                case City.NewOrleans:
                    return NewOrleansKeyBuildingNames[kbId];

                case City.Barcelona:
                    return BarcelonaKeyBuildingNames[kbId];

                case City.Shanghai:
                    return ShanghaiKeyBuildingNames[kbId];

                case City.LosAngeles:
                    return LosAngelesKeyBuildingNames[kbId];

                case City.Seoul:
                    return SeoulKeyBuildingNames[kbId];

                case City.Havana:
                    return HavanaKeyBuildingNames[kbId];

                case City.RioDeJaneiro:
                    // From here several collections use a BuildingNames suffix instead of
                    // KeyBuildingNames. The case label and the member name are paired one by one,
                    // so each member must be referenced exactly as declared, not by a pattern
                    // built from the city name.
                    return RioDeJaneiroBuildingNames[kbId];

                case City.SaintPetersburg:
                    return StPetersburgBuildingNames[kbId];

                case City.MexicoCity:
                    return MexicoCityBuildingNames[kbId];

                case City.CapeTown:
                    return CapeTownBuildingNames[kbId];

                case City.Budapest:
                    return BudapestBuildingNames[kbId];

                case City.Tahiti:
                    return TahitiBuildingNames[kbId];

                case City.Cairo:
                    return CairoBuildingNames[kbId];

                case City.Dubai:
                    return DubaiBuildingNames[kbId];

                case City.Marrakech:
                    return MarrakechBuildingNames[kbId];

                case City.Bangkok:
                    return BangkokBuildingNames[kbId];

                case City.Istanbul:
                    return IstanbulBuildingNames[kbId];

                case City.Athens:
                    return AthensBuildingNames[kbId];

                case City.Amsterdam:
                    return AmsterdamBuildingNames[kbId];

                case City.Hawaii:
                    return HawaiiBuildingNames[kbId];

                case City.HongKong:
                    return HongKongBuildingNames[kbId];

                case City.Singapore:
                    return SingaporeBuildingNames[kbId];

                case City.NewDelhi:
                    return NewDelhiBuildingNames[kbId];

                case City.Prague:
                    return PragueBuildingNames[kbId];

                case City.Venice:
                    return VeniceBuildingNames[kbId];

                case City.Moscow:
                    return MoscowBuildingNames[kbId];

                case City.Monaco:
                    return MonacoBuildingNames[kbId];

                case City.Edinburgh:
                    return EdinburghBuildingNames[kbId];

                case City.Queenstown:
                    return QueenstownBuildingNames[kbId];

                case City.Montreal:
                    return MontrealBuildingNames[kbId];

                case City.Manila:
                    return ManilaBuildingNames[kbId];

                case City.Maldives:
                    return MaldivesBuildingNames[kbId];

                case City.Vienna:
                    return ViennaBuildingNames[kbId];

                case City.Transilvania:
                    return TransilvaniaBuildingNames[kbId];

                case City.NorthPole:
                    return NorthPoleBuildingNames[kbId];

                case City.Kathmandu:
                    return KathmanduBuildingNames[kbId];

                case City.Munich:
                    return MunichBuildingNames[kbId];

                case City.KualaLumpur:
                    return KualaLumpurBuildingNames[kbId];

                case City.SiemReap:
                    return SiemReapBuildingNames[kbId];

                case City.Hanoi:
                    return HanoiBuildingNames[kbId];

                case City.Lisbon:
                    return LisbonBuilingNames[kbId];

                case City.Cancun:
                    return CancunBuildingNames[kbId];

                case City.Stockholm:
                    return StockholmBuildingNames[kbId];

                case City.Dublin:
                    return DublinBuildingNames[kbId];

                case City.EmeraldGrove:
                    return EmeraldGroveBuildingNames[kbId];

                case City.Casablanca:
                    return CasablancaBuildingNames[kbId];

                case City.Amman:
                    return AmmanBuildingNames[kbId];

                case City.EasterBunnyIsland:
                    return EasterBunnyIslandBuildingNames[kbId];

                case City.Bogota:
                    return BogotaBuildingNames[kbId];

                case City.Cannes:
                    return CannesBuildingNames[kbId];

                case City.EnchantedBlossomValley:
                    return EnchantedBlossomValleyBuildingNames[kbId];

                case City.MidsummerMeadow:
                    return MidsummerMeadowBuildingNames[kbId];

                case City.Vancouver:
                    return VancouverBuildingNames[kbId];

                case City.RoadTrip:
                    return RoadTripBuildingNames[kbId];

                case City.Boston:
                    return BostonBuildingNames[kbId];

                case City.SummerCamp:
                    return SummerCampBuildingNames[kbId];

                case City.Lima:
                    return LimaBuildingNames[kbId];

                case City.Vladivostok:
                    return VladivostokBuildingNames[kbId];

                case City.Transilvania2:
                    // Transilvania and Transilvania2 are separate enum values with separate
                    // collections, so a lookup for one never reads the other's names.
                    return Transilvania2BuildingNames[kbId];

                case City.SantaFe:
                    return SantaFeBuildingNames[kbId];

                case City.AbuDhabi:
                    return AbuDhabiBuildingNames[kbId];

                case City.Copenhagen:
                    return CopenhagenBuildingNames[kbId];

                case City.NorthPole2:
                    return NorthPole2BuildingNames[kbId];

                case City.Melbourne:
                    return MelbourneBuildingNames[kbId];

                case City.Toronto:
                    return TorontoBuildingNames[kbId];

                case City.Miami:
                    return MiamiBuildingNames[kbId];

                case City.SweetheartIsland:
                    return SweetheartIslandBuildingNames[kbId];

                case City.Beijing:
                    return BeijingBuildingNames[kbId];

                case City.SkiValley:
                    return SkiValleyBuildingNames[kbId];

                case City.Milan:
                    return MilanBuildingNames[kbId];

                case City.SerengetiSafari:
                    return SerengetiSafariBuildingNames[kbId];

                case City.BuenosAires:
                    return BuenosAiresBuildingNames[kbId];

                case City.Kyoto:
                    return KyotoBuildingNames[kbId];

                case City.GardenParty:
                    return GardenPartyBuildingNames[kbId];

                case City.Johannesburg:
                    // Johannesburg through Nashville go back to the KeyBuildingNames suffix. The
                    // source is still a static collection on this class, indexed by kbId.
                    return JohannesburgKeyBuildingNames[kbId];

                case City.BBQParty:
                    return BBQPartyKeyBuildingNames[kbId];

                case City.Macau:
                    return MacauKeyBuildingNames[kbId];

                case City.Dubrovnik:
                    return DubrovnikKeyBuildingNames[kbId];

                case City.SpaceCamp:
                    return SpaceCampKeyBuildingNames[kbId];

                case City.Nashville:
                    return NashvilleKeyBuildingNames[kbId];

                // These two labels share one body. Their names come from
                // ReskinnableCityConfig.GetConfig, the same path used for puzzle event cities
                // above, so the name depends on whatever config GetConfig yields for the city
                // value rather than on a fixed table here.
                case City.MutableCity:
                case City.WeekendGetawayCity:
                    return ReskinnableCityConfig.GetConfig(city).KeyBuildings[kbId].Name;

                case City.Florence:
                    return FlorenceKeyBuildingNames[kbId];
                // From Seattle on, each case reads the Name of an element in KbConfigs on a type
                // named after the city, instead of a plain string collection. kbId indexes
                // KbConfigs the same way, so kbId 3 returns the Name of its fourth element.
                case City.Seattle:
                    return Seattle.KbConfigs[kbId].Name;
                case City.ComicCon:
                    return ComicCon.KbConfigs[kbId].Name;
                case City.SaoPaulo:
                    return SaoPaulo.KbConfigs[kbId].Name;
                case City.Reykjavik:
                    return Reykjavik.KbConfigs[kbId].Name;
                    // Names with a trailing underscore, such as ComicCon2019_, are used as they
                    // stand in both the case label and the type holding KbConfigs. Both sides must
                    // keep the same spelling.
                    case City.Halloween2018:
                    return Halloween2018.KbConfigs[kbId].Name;
                    case City.Ulaanbaatar:
                    return Ulaanbaatar.KbConfigs[kbId].Name;
                    case City.Chicago:
                    return Chicago.KbConfigs[kbId].Name;
                    case City.Minsk:
                    return Minsk.KbConfigs[kbId].Name;
                    case City.TheSweetShop:
                    return TheSweetShop.KbConfigs[kbId].Name;
                    case City.Mumbai:
                    return Mumbai.KbConfigs[kbId].Name;
                    case City.Luxembourg:
                    return Luxembourg.KbConfigs[kbId].Name;
                    case City.SweetheartIsland2:
                    return SweetheartIsland2.KbConfigs[kbId].Name;
                    case City.PhnomPenh:
                    return PhnomPenh.KbConfigs[kbId].Name;
                    case City.Chengdu:
                    return Chengdu.KbConfigs[kbId].Name;
                    case City.Austin:
                    return Austin.KbConfigs[kbId].Name;
                    case City.Novosibirsk:
                    return Novosibirsk.KbConfigs[kbId].Name;
                    case City.GardenParty2:
                    return GardenParty2.KbConfigs[kbId].Name;
                    case City.Merida:
                    return Merida.KbConfigs[kbId].Name;
                    case City.Brisbane:
                    return Brisbane.KbConfigs[kbId].Name;
                    case City.Route666:
                    return Route666.KbConfigs[kbId].Name;
                    case City.Philadelphia:
                    return Philadelphia.KbConfigs[kbId].Name;
                    case City.MoonLanding:
                    return MoonLanding.KbConfigs[kbId].Name;
                    case City.Tashkent:
                    return Tashkent.KbConfigs[kbId].Name;
                    case City.Nairobi:
                    return Nairobi.KbConfigs[kbId].Name;
                    case City.ComicCon2019_:
                    return ComicCon2019_.KbConfigs[kbId].Name;
                    case City.Hyderabad:
                    return Hyderabad.KbConfigs[kbId].Name;
                    case City.Birthday5:
                    return Birthday5.KbConfigs[kbId].Name;
                // The remaining cases follow the same KbConfigs pattern. Each city is paired with
                // the type of the same name, and no case shares another's data.
                case City.PanamaCity:
                    return PanamaCity.KbConfigs[kbId].Name;
                case City.Quebec:
                    return Quebec.KbConfigs[kbId].Name;
                case City.Monsterville2_:
                    return Monsterville2_.KbConfigs[kbId].Name;
                case City.Wellington:
                    return Wellington.KbConfigs[kbId].Name;
                case City.HarvestFestival2019:
                    return HarvestFestival2019.KbConfigs[kbId].Name;
                case City.Quito:
                    return Quito.KbConfigs[kbId].Name;
                case City.York:
                    return York.KbConfigs[kbId].Name;
                case City.SantaWorkshop2019_:
                    return SantaWorkshop2019_.KbConfigs[kbId].Name;
                case City.Anchorage:
                    return Anchorage.KbConfigs[kbId].Name;
                case City.Tallinn:
                    return Tallinn.KbConfigs[kbId].Name;
                case City.NewYearsEve2019:
                    return NewYearsEve2019.KbConfigs[kbId].Name;
                case City.Alexandria:
                    return Alexandria.KbConfigs[kbId].Name;
                case City.ValentinesDay2020:
                    return ValentinesDay2020.KbConfigs[kbId].Name;
                case City.Madrid:
                    return Madrid.KbConfigs[kbId].Name;
                case City.InternationalWomensDay:
                    return InternationalWomensDay.KbConfigs[kbId].Name;
                case City.KeyWest:
                    return KeyWest.KbConfigs[kbId].Name;
                case City.Kyiv:
                    return Kyiv.KbConfigs[kbId].Name;
                case City.EggHunt2020:
                    return EggHunt2020.KbConfigs[kbId].Name;
                case City.Antananarivo:
                    return Antananarivo.KbConfigs[kbId].Name;
                case City.StLouis:
                    return StLouis.KbConfigs[kbId].Name;
                case City.PetMonth:
                    return PetMonth.KbConfigs[kbId].Name;
                case City.Valletta:
                    return Valletta.KbConfigs[kbId].Name;
                case City.Jakarta:
                    return Jakarta.KbConfigs[kbId].Name;
                case City.BBQParty2_:
                    return BBQParty2_.KbConfigs[kbId].Name;
                case City.Santiago:
                    return Santiago.KbConfigs[kbId].Name;
                case City.StateFair:
                    return StateFair.KbConfigs[kbId].Name;
                case City.Atlanta:
                    return Atlanta.KbConfigs[kbId].Name;
                case City.Oslo:
                    return Oslo.KbConfigs[kbId].Name;
                case City.Birthday6:
                    return Birthday6.KbConfigs[kbId].Name;
                case City.SpaceCamp2:
                    return SpaceCamp2.KbConfigs[kbId].Name;
                case City.Kazan:
                    return Kazan.KbConfigs[kbId].Name;
                case City.Salvador:
                    return Salvador.KbConfigs[kbId].Name;
                case City.HalloweenCandyFactory:
                    return HalloweenCandyFactory.KbConfigs[kbId].Name;
                case City.Cardiff:
                    return Cardiff.KbConfigs[kbId].Name;
                case City.HarvestFestivalTimegate2020:
                    return HarvestFestivalTimegate2020.KbConfigs[kbId].Name;
                case City.NizhnyNovgorod:
                    return NizhnyNovgorod.KbConfigs[kbId].Name;
                case City.ChristmasTreeContest:
                    return ChristmasTreeContest.KbConfigs[kbId].Name;
                case City.Minneapolis:
                    return Minneapolis.KbConfigs[kbId].Name;
                case City.NewYearsEve2020:
                    return NewYearsEve2020.KbConfigs[kbId].Name;
                case City.PortLouis:
                    return PortLouis.KbConfigs[kbId].Name;
                case City.SkiValley2020:
                    return SkiValley2020.KbConfigs[kbId].Name;
                case City.ChiangMai:
                    return ChiangMai.KbConfigs[kbId].Name;
                case City.Edmonton:
                    return Edmonton.KbConfigs[kbId].Name;
                case City.ValentinesDay2021:
                    return ValentinesDay2021.KbConfigs[kbId].Name;
                case City.BBQParty3_:
                    return BBQParty3_.KbConfigs[kbId].Name;
                case City.SpaceCamp2022:
                    return SpaceCamp2022.KbConfigs[kbId].Name;
                case City.SpaceCamp2024:
                    // SpaceCamp, SpaceCamp2, SpaceCamp2022 and SpaceCamp2024 are distinct cities,
                    // each with its own data, so a name for one is never taken from another.
                    return SpaceCamp2024.KbConfigs[kbId].Name;

                // Reached by any City value with no case above, including a value outside the
                // declared members if an integer is cast to City.
                default:
                {
                    // Map.GetKBConfigs supplies key-building configs for cities without a
                    // hard-coded entry, so a city can be supported here without a new case as long
                    // as this call returns its configs.
                    var kbConfigs = Map.GetKBConfigs(city);
                    // Null is the only result treated as unsupported. A non-null but too short
                    // collection still fails on the kbId index instead of reaching the throw
                    // below.
                    if (kbConfigs != null)
                        return kbConfigs[kbId].Name;

                    // Throwing rather than returning an empty or placeholder string makes a
                    // missing mapping visible to the caller, and the exception carries the city
                    // value that had no source.
                    throw new NotImplementedForCityException(city);
                }
            }
        }
    }
}
