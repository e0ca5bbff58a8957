/*
 * Maps a City value to four kinds of per-city data: the helper text of a key building, the
 * resource path of a story item image, whether story icon paths come from metadata, and the list
 * of secondary objective configs. BuildingHelperMessage and GetSOConfigs dispatch the same way.
 * Each checks for a puzzle event city first, then switches on the city to pick a static table, a
 * type's own config list or the reskinnable config, and falls back to a lookup on Map for any city
 * without a case. They differ at the end of that chain, where a missing message gives null but
 * missing objectives throw. Nothing is cached or stored between calls, so the methods can be
 * called in any order.
 */
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;
using System;
using System.Collections.Generic;
using TravelMatch.Types.Configs;

namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Returns the helper text for key building kbId of the city. kbId goes straight into the
        /// city's table with no range check, so an id outside it fails in that table's indexer
        /// instead of returning a fallback.
        /// </summary>
        public static string BuildingHelperMessage(this City city, int kbId)
        {
            // Puzzle event cities are checked before the switch, so for them the reskinnable
            // config wins even if the switch has a case for the same city.
            if (city.IsPuzzleEventCity())
            {
                // GetConfig is called again on every request. Nothing in this method holds the
                // result, so each helper message lookup repeats the config fetch for the city.
                ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(city);
                // The same kbId that would index a static table indexes KeyBuildings here. Only
                // the HelperMessage of the chosen entry is returned; the rest of the entry is not
                // used.
                return config.KeyBuildings[kbId].HelperMessage;
            }

            // Cities take one of three sources: a static message table, a per-city KbConfigs list,
            // or a reskinnable config. A city with no case here falls to the map configs in the
            // default branch.
            switch (city)
            {
                // Of the cities read from static tables in this switch, only Macau, Dubrovnik,
                // SpaceCamp, Nashville and Florence also have a case in GetSOConfigs. Sydney and
                // the others take their objectives from the Map lookup there. Sydney is also the
                // lower bound of the enum range tested in HasStoryIconTexturePathInMetadata.
                case City.Sydney:
                    // The tables are used unqualified inside a static class, so they are static
                    // members of CityExtensions itself.
                    return SydneyNewKeyBuildingHelperMessages[kbId];
                case City.Tokyo:
                    // The kbId value alone picks the entry, so each table's entries must be laid
                    // out to match the ids used for that city's key buildings.
                    return TokyoKeyBuildingHelperMessages[kbId];
                case City.SanFrancisco:
                    return SanFranciscoKeyBuildingHelperMessages[kbId];
                case City.NewYork:
                    return NewYorkKeyBuildingHelperMessages[kbId];
                case City.Paris:
                    return ParisKeyBuildingHelperMessages[kbId];
                case City.London:
                    return LondonKeyBuildingHelperMessages[kbId];
                case City.Rome:
                    return RomeKeyBuildingHelperMessages[kbId];
                case City.Berlin:
                    return BerlinKeyBuildingHelperMessages[kbId];
                case City.NewOrleans:
                    return NewOrleansKeyBuildingHelperMessages[kbId];
                case City.Barcelona:
                    return BarcelonaKeyBuildingHelperMessages[kbId];
                case City.Shanghai:
                    return ShanghaiKeyBuildingHelperMessages[kbId];
                case City.LosAngeles:
                    return LosAngelesKeyBuildingHelperMessages[kbId];
                case City.Seoul:
                    return SeoulKeyBuildingHelperMessages[kbId];
                case City.Havana:
                    return HavanaKeyBuildingHelperMessages[kbId];
                case City.RioDeJaneiro:
                    // From here the table names drop the "Key" part. The switch is the only place
                    // pairing each city with its table, so a new city needs its own case.
                    return RioDeJaneiroBuildingHelperMessages[kbId];
                // The enum value and the table name need not match: SaintPetersburg reads
                // StPetersburgBuildingHelperMessages. Find a city's table through its case rather
                // than by its name.
                case City.SaintPetersburg:
                    return StPetersburgBuildingHelperMessages[kbId];
                case City.MexicoCity:
                    return MexicoCityBuildingHelperMessages[kbId];
                case City.CapeTown:
                    return CapeTownBuildingHelperMessages[kbId];
                case City.Budapest:
                    return BudapestBuildingHelperMessages[kbId];
                case City.Tahiti:
                    return TahitiBuildingHelperMessages[kbId];
                case City.Cairo:
                    return CairoBuildingHelperMessages[kbId];
                case City.Dubai:
                    return DubaiBuildingHelperMessages[kbId];
                case City.Marrakech:
                    return MarrakechBuildingHelperMessages[kbId];
                case City.Bangkok:
                    return BangkokBuildingHelperMessages[kbId];
                case City.Istanbul:
                    return IstanbulBuildingHelperMessages[kbId];
                case City.Athens:
                    return AthensBuildingHelperMessages[kbId];
                case City.Amsterdam:
                    return AmsterdamBuildingHelperMessages[kbId];
                case City.Hawaii:
                    return HawaiiBuildingHelperMessages[kbId];
                case City.HongKong:
                    return HongKongBuildingHelperMessages[kbId];
                case City.Singapore:
                    return SingaporeBuildingHelperMessages[kbId];
                case City.NewDelhi:
                    return NewDelhiBuildingHelperMessages[kbId];
                case City.Prague:
                    return PragueBuildingHelperMessages[kbId];
                case City.Venice:
                    return VeniceBuildingHelperMessages[kbId];
                case City.Moscow:
                    return MoscowBuildingHelperMessages[kbId];
                case City.Monaco:
                    return MonacoBuildingHelperMessages[kbId];
                case City.Edinburgh:
                    return EdinburghBuildingHelperMessages[kbId];
                case City.Queenstown:
                    return QueenstownBuildingHelperMessages[kbId];
                case City.Montreal:
                    return MontrealBuildingHelperMessages[kbId];
                case City.Manila:
                    return ManilaBuildingHelperMessages[kbId];
                case City.Maldives:
                    return MaldivesBuildingHelperMessages[kbId];
                case City.Vienna:
                    return ViennaBuildingHelperMessages[kbId];
                // Transilvania and Transilvania2 are separate enum values with separate tables,
                // and the numbered city never falls back to the first one's messages. The same
                // holds for NorthPole and NorthPole2.
                case City.Transilvania:
                    return TransilvaniaBuildingHelperMessages[kbId];
                case City.NorthPole:
                    return NorthPoleBuildingHelperMessages[kbId];
                case City.Kathmandu:
                    return KathmanduBuildingHelperMessages[kbId];
                case City.Munich:
                    return MunichBuildingHelperMessages[kbId];
                // KualaLumpur is one of the two cities with a hard-coded folder in
                // CollectibleItemIconPath. Its helper messages still come from an ordinary table
                // here.
                case City.KualaLumpur:
                    return KualaLumpurBuildingHelperMessages[kbId];
                case City.SiemReap:
                    return SiemReapBuildingHelperMessages[kbId];
                case City.Hanoi:
                    return HanoiBuildingHelperMessages[kbId];
                case City.Lisbon:
                    return LisbonBuildingHelperMessages[kbId];
                case City.Cancun:
                    return CancunBuildingHelperMessages[kbId];
                case City.Stockholm:
                    return StockholmBuildingHelperMessages[kbId];
                case City.Dublin:
                    return DublinBuildingHelperMessages[kbId];
                case City.EmeraldGrove:
                    return EmeraldGroveBuildingHelperMessages[kbId];
                case City.Casablanca:
                    return CasablancaBuildingHelperMessages[kbId];
                case City.Amman:
                    return AmmanBuildingHelperMessages[kbId];
                case City.EasterBunnyIsland:
                    return EasterBunnyIslandBuildingHelperMessages[kbId];
                case City.Bogota:
                    return BogotaBuildingHelperMessages[kbId];
                case City.Cannes:
                    return CannesBuildingHelperMessages[kbId];
                case City.EnchantedBlossomValley:
                    return EnchantedBlossomValleyBuildingHelperMessages[kbId];
                case City.MidsummerMeadow:
                    return MidsummerMeadowBuildingHelperMessages[kbId];
                // Vancouver is the upper bound of the inclusive Sydney to Vancouver range in
                // HasStoryIconTexturePathInMetadata. That range follows enum order, not the order
                // of cases in this switch, so moving a case here changes nothing there.
                case City.Vancouver:
                    return VancouverBuildingHelperMessages[kbId];
                // RoadTrip is the other city with a hard-coded folder in CollectibleItemIconPath,
                // where its folder name contains a space.
                case City.RoadTrip:
                    return RoadTripBuildingHelperMessages[kbId];
                case City.Boston:
                    return BostonBuildingHelperMessages[kbId];
                case City.SummerCamp:
                    return SummerCampBuildingHelperMessages[kbId];
                case City.Lima:
                    return LimaBuildingHelperMessages[kbId];
                case City.Vladivostok:
                    return VladivostokBuildingHelperMessages[kbId];
                case City.Transilvania2:
                    return Transilvania2BuildingHelperMessages[kbId];
                case City.SantaFe:
                    return SantaFeBuildingHelperMessages[kbId];
                case City.AbuDhabi:
                    return AbuDhabiBuildingHelperMessages[kbId];
                case City.Copenhagen:
                    return CopenhagenBuildingHelperMessages[kbId];
                case City.NorthPole2:
                    return NorthPole2BuildingHelperMessages[kbId];
                case City.Melbourne:
                    return MelbourneBuildingHelperMessages[kbId];
                case City.Toronto:
                    return TorontoBuildingHelperMessages[kbId];
                case City.Miami:
                    return MiamiBuildingHelperMessages[kbId];
                // SweetheartIsland reads a static table, while SweetheartIsland2 further down
                // reads its own type's KbConfigs. Related cities can use different sources, so
                // check each case on its own.
                case City.SweetheartIsland:
                    return SweetheartIslandBuildingHelperMessages[kbId];
                case City.Beijing:
                    return BeijingBuildingHelperMessages[kbId];
                case City.SkiValley:
                    return SkiValleyBuildingHelperMessages[kbId];
                case City.Milan:
                    return MilanBuildingHelperMessages[kbId];
                case City.SerengetiSafari:
                    return SerengetiSafariBuildingHelperMessages[kbId];
                case City.BuenosAires:
                    return BuenosAiresBuildingHelperMessages[kbId];
                case City.Kyoto:
                    return KyotoBuildingHelperMessages[kbId];
                // GardenParty, BBQParty and SpaceCamp likewise read static tables, while
                // GardenParty2, BBQParty2_, SpaceCamp2, SpaceCamp2022 and SpaceCamp2024 read
                // KbConfigs lists.
                case City.GardenParty:
                    return GardenPartyBuildingHelperMessages[kbId];
                case City.Johannesburg:
                    return JohannesburgKeyBuildingHelperMessages[kbId];
                case City.BBQParty:
                    return BBQPartyKeyBuildingHelperMessages[kbId];
                // Macau is the first city in this switch whose objectives also have their own case
                // in GetSOConfigs. Its messages still come from a static table rather than a
                // KbConfigs list.
                case City.Macau:
                    return MacauKeyBuildingHelperMessages[kbId];
                case City.Dubrovnik:
                    return DubrovnikKeyBuildingHelperMessages[kbId];
                case City.SpaceCamp:
                    return SpaceCampKeyBuildingHelperMessages[kbId];
                case City.Nashville:
                    return NashvilleKeyBuildingHelperMessages[kbId];
                // Both of these cities read from the reskinnable config, the same source as the
                // puzzle event branch above.
                case City.MutableCity:
                // Two labels stacked on one body run the same statements. C# allows this only
                // because the first label has no statements of its own.
                case City.WeekendGetawayCity:
                    // All switch sections share one declaration space, so this local config is in
                    // scope for the whole switch, and declaring another local named config in any
                    // other case fails to compile. The config in the puzzle event block above sits
                    // in a separate block and does not clash.
                    ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(city);
                    // This is the same lookup as the puzzle event branch, with no fallback, so an
                    // id outside KeyBuildings fails here as well.
                    return config.KeyBuildings[kbId].HelperMessage;
                // Case order has no effect on which branch runs. Each label is a constant matched
                // exactly and the compiler rejects a city listed twice, so placing Florence after
                // the reskinnable cases changes nothing.
                case City.Florence:
                    return FlorenceKeyBuildingHelperMessages[kbId];
                // The KbConfigs read here pairs with the SoConfigs read from the same type in
                // GetSOConfigs, for each city that also has a case there.
                case City.Seattle:
                    // From here each city keeps its messages in a KbConfigs list on its own type,
                    // not in a separate string table.
                    return Seattle.KbConfigs[kbId].HelperMessage;
                case City.ComicCon:
                    // Entries in KbConfigs expose HelperMessage just as the reskinnable
                    // KeyBuildings entries and the Map configs do, so all three list sources end
                    // in the same property.
                    return ComicCon.KbConfigs[kbId].HelperMessage;
                case City.SaoPaulo:
                    return SaoPaulo.KbConfigs[kbId].HelperMessage;
                case City.Reykjavik:
                    return Reykjavik.KbConfigs[kbId].HelperMessage;
                case City.Halloween2018:
                    return Halloween2018.KbConfigs[kbId].HelperMessage;
                case City.Ulaanbaatar:
                    return Ulaanbaatar.KbConfigs[kbId].HelperMessage;
                case City.Chicago:
                    return Chicago.KbConfigs[kbId].HelperMessage;
                case City.Minsk:
                    return Minsk.KbConfigs[kbId].HelperMessage;
                case City.TheSweetShop:
                    return TheSweetShop.KbConfigs[kbId].HelperMessage;
                case City.Mumbai:
                    return Mumbai.KbConfigs[kbId].HelperMessage;
                case City.Luxembourg:
                    return Luxembourg.KbConfigs[kbId].HelperMessage;
                case City.SweetheartIsland2:
                    return SweetheartIsland2.KbConfigs[kbId].HelperMessage;
                case City.PhnomPenh:
                    return PhnomPenh.KbConfigs[kbId].HelperMessage;
                case City.Chengdu:
                    return Chengdu.KbConfigs[kbId].HelperMessage;
                case City.Austin:
                    return Austin.KbConfigs[kbId].HelperMessage;
                case City.Novosibirsk:
                    return Novosibirsk.KbConfigs[kbId].HelperMessage;
                case City.GardenParty2:
                    return GardenParty2.KbConfigs[kbId].HelperMessage;
                case City.Merida:
                    return Merida.KbConfigs[kbId].HelperMessage;
                case City.Brisbane:
                    return Brisbane.KbConfigs[kbId].HelperMessage;
                case City.Route666:
                    return Route666.KbConfigs[kbId].HelperMessage;
                case City.Philadelphia:
                    return Philadelphia.KbConfigs[kbId].HelperMessage;
                case City.MoonLanding:
                    return MoonLanding.KbConfigs[kbId].HelperMessage;
                case City.Tashkent:
                    return Tashkent.KbConfigs[kbId].HelperMessage;
                case City.Nairobi:
                    return Nairobi.KbConfigs[kbId].HelperMessage;
                case City.ComicCon2019_:
                    return ComicCon2019_.KbConfigs[kbId].HelperMessage;
                case City.Hyderabad:
                    return Hyderabad.KbConfigs[kbId].HelperMessage;
                case City.Birthday5:
                    return Birthday5.KbConfigs[kbId].HelperMessage;
                case City.PanamaCity:
                    return PanamaCity.KbConfigs[kbId].HelperMessage;
                case City.Quebec:
                    return Quebec.KbConfigs[kbId].HelperMessage;
                case City.Monsterville2_:
                    return Monsterville2_.KbConfigs[kbId].HelperMessage;
                case City.Wellington:
                    return Wellington.KbConfigs[kbId].HelperMessage;
                case City.HarvestFestival2019:
                    return HarvestFestival2019.KbConfigs[kbId].HelperMessage;
                case City.Quito:
                    return Quito.KbConfigs[kbId].HelperMessage;
                case City.York:
                    return York.KbConfigs[kbId].HelperMessage;
                case City.SantaWorkshop2019_:
                    return SantaWorkshop2019_.KbConfigs[kbId].HelperMessage;
                case City.Anchorage:
                    return Anchorage.KbConfigs[kbId].HelperMessage;
                case City.Tallinn:
                    return Tallinn.KbConfigs[kbId].HelperMessage;
                case City.NewYearsEve2019:
                    return NewYearsEve2019.KbConfigs[kbId].HelperMessage;
                case City.Alexandria:
                    return Alexandria.KbConfigs[kbId].HelperMessage;
                // ValentinesDay2020 has no case in GetSOConfigs. Its objectives come from
                // Map.GetSOConfigs even though its messages come from its own type, and that call
                // throws if the map has none.
                case City.ValentinesDay2020:
                    return ValentinesDay2020.KbConfigs[kbId].HelperMessage;
                case City.Madrid:
                    return Madrid.KbConfigs[kbId].HelperMessage;
                // InternationalWomensDay, EggHunt2020, PetMonth, StateFair and Birthday6 have the
                // same split: messages from KbConfigs here, but objectives only through the Map
                // lookup in GetSOConfigs.
                case City.InternationalWomensDay:
                    return InternationalWomensDay.KbConfigs[kbId].HelperMessage;
                case City.KeyWest:
                    return KeyWest.KbConfigs[kbId].HelperMessage;
                case City.Kyiv:
                    return Kyiv.KbConfigs[kbId].HelperMessage;
                case City.EggHunt2020:
                    return EggHunt2020.KbConfigs[kbId].HelperMessage;
                case City.Antananarivo:
                    return Antananarivo.KbConfigs[kbId].HelperMessage;
                case City.StLouis:
                    return StLouis.KbConfigs[kbId].HelperMessage;
                case City.PetMonth:
                    return PetMonth.KbConfigs[kbId].HelperMessage;
                case City.Valletta:
                    return Valletta.KbConfigs[kbId].HelperMessage;
                case City.Jakarta:
                    return Jakarta.KbConfigs[kbId].HelperMessage;
                case City.BBQParty2_:
                    return BBQParty2_.KbConfigs[kbId].HelperMessage;
                case City.Santiago:
                    return Santiago.KbConfigs[kbId].HelperMessage;
                case City.StateFair:
                    return StateFair.KbConfigs[kbId].HelperMessage;
                case City.Atlanta:
                    return Atlanta.KbConfigs[kbId].HelperMessage;
                case City.Oslo:
                    return Oslo.KbConfigs[kbId].HelperMessage;
                case City.Birthday6:
                    return Birthday6.KbConfigs[kbId].HelperMessage;
                case City.SpaceCamp2:
                    return SpaceCamp2.KbConfigs[kbId].HelperMessage;
                case City.Kazan:
                    return Kazan.KbConfigs[kbId].HelperMessage;
                case City.Salvador:
                    return Salvador.KbConfigs[kbId].HelperMessage;
                case City.HalloweenCandyFactory:
                    return HalloweenCandyFactory.KbConfigs[kbId].HelperMessage;
                case City.Cardiff:
                    return Cardiff.KbConfigs[kbId].HelperMessage;
                // HarvestFestivalTimegate2020, NewYearsEve2020 and ValentinesDay2021 also have no
                // case in GetSOConfigs. Adding one there would move their objectives off the Map
                // lookup.
                case City.HarvestFestivalTimegate2020:
                    return HarvestFestivalTimegate2020.KbConfigs[kbId].HelperMessage;
                case City.NizhnyNovgorod:
                    return NizhnyNovgorod.KbConfigs[kbId].HelperMessage;
                case City.ChristmasTreeContest:
                    return ChristmasTreeContest.KbConfigs[kbId].HelperMessage;
                case City.Minneapolis:
                    return Minneapolis.KbConfigs[kbId].HelperMessage;
                case City.NewYearsEve2020:
                    return NewYearsEve2020.KbConfigs[kbId].HelperMessage;
                case City.PortLouis:
                    return PortLouis.KbConfigs[kbId].HelperMessage;
                case City.SkiValley2020:
                    return SkiValley2020.KbConfigs[kbId].HelperMessage;
                case City.ChiangMai:
                    return ChiangMai.KbConfigs[kbId].HelperMessage;
                case City.Edmonton:
                    return Edmonton.KbConfigs[kbId].HelperMessage;
                case City.ValentinesDay2021:
                    return ValentinesDay2021.KbConfigs[kbId].HelperMessage;
                case City.BBQParty3_:
                    return BBQParty3_.KbConfigs[kbId].HelperMessage;
                case City.SpaceCamp2022:
                    return SpaceCamp2022.KbConfigs[kbId].HelperMessage;
                // This is the last explicit case. Any other city that is not a puzzle event city
                // reaches default below, and adding a case here takes that city off the Map
                // lookup.
                case City.SpaceCamp2024:
                    return SpaceCamp2024.KbConfigs[kbId].HelperMessage;
                // A city with no case reads the map's key building configs. If the map has none,
                // the result is null rather than an exception.
                default:
                    // The Map lookup is keyed by the city value alone. kbId is applied only after
                    // a non-null result comes back.
                    var configs = Map.GetKBConfigs(city);
                    // Only a missing result becomes null. A result that exists but has no entry
                    // for kbId still fails at its indexer, as the named cases do.
                    if (configs != null)
                    {
                        // The message is read from the entry as is, so a null or empty
                        // HelperMessage on that entry is returned unchanged.
                        return configs[kbId].HelperMessage;
                    }

                    // Null is the default of string, so callers must handle a missing message.
                    // GetSOConfigs throws in the same situation instead.
                    return default;
            }
        }

        /// <summary>
        /// Builds the resource path of a story item image. id is zero based and the file suffix is
        /// one based, so id 0 maps to "SO1" and id 4 to "SO5".
        /// </summary>
        public static string CollectibleItemIconPath(this City city, int id)
        {
            // this function takes care of exceptions where city dictionaryname doesn't match folder name
            switch (city)
            {
                // These two cities have folder names that differ from city.Id(), so their paths
                // are written out in full. Any other city whose folder differs needs a case here
                // too.
                case City.KualaLumpur:
                    // Example: KualaLumpur with id 2 gives
                    // "Game/Levels/Kuala_Lumpur/Data/StoryAni/SO3". No file extension is added and
                    // id is not range checked, so id -1 gives "SO0".
                    return string.Format("Game/Levels/Kuala_Lumpur/Data/StoryAni/SO{0}", id + 1);
                case City.RoadTrip:
                    // RoadTrip with id 0 gives "Game/Levels/Road Trip/Data/StoryAni/SO1". The
                    // space stays in the string as written, with no escaping.
                    return string.Format("Game/Levels/Road Trip/Data/StoryAni/SO{0}", id + 1);
                // city.Id() is inserted verbatim. id + 1 is plain int arithmetic, so in the
                // default unchecked context int.MaxValue wraps to a negative suffix instead of
                // throwing.
                default:
                    // The folder name comes from city.Id(). A city without a case above resolves
                    // only if its folder matches that id exactly.
                    return string.Format("Game/Levels/{0}/Data/StoryAni/SO{1}", city.Id(), id + 1);
            }
        }

        /// <summary>
        /// Tells whether the city's story icon paths come from metadata rather than from the fixed
        /// folder layout built in CollectibleItemIconPath.
        /// </summary>
        public static bool HasStoryIconTexturePathInMetadata(this City city)
        {
            // This depends on the numeric order of the City enum. Every value from CraftieCity up
            // counts, and so does every value in the inclusive range Sydney to Vancouver. A new
            // enum value placed inside that range, or after CraftieCity, changes the answer for
            // that city without any edit here, and reordering the enum shifts which cities
            // qualify.
            return city.IsReskinnableCity() || city >= City.CraftieCity || (city >= City.Sydney && city <= City.Vancouver);
        }

        /// <summary>
        /// Returns the secondary objective configs of the city. Unlike BuildingHelperMessage this
        /// never returns null from the default branch; it throws instead.
        /// </summary>
        public static IList<SoConfig> GetSOConfigs(this City city)
        {
            // As in BuildingHelperMessage, puzzle event cities go first and take their objectives
            // from the reskinnable config.
            if (city.IsPuzzleEventCity())
            {
                // This check mirrors the one in BuildingHelperMessage. A puzzle event city that
                // also has a case in the switch takes both its messages and its objectives from
                // the same reskinnable config.
                var reskinnableCityConfig = ReskinnableCityConfig.GetConfig(city);
                // SecondaryObjectives is returned with no null check, so this branch can hand back
                // null, unlike the default branch, which throws.
                return reskinnableCityConfig.SecondaryObjectives;
            }

            // Only cities with their own SoConfigs are listed here. The cities that have key
            // building configs but no case here (for example Birthday5, HarvestFestival2019 or
            // NewYearsEve2019) fall to the map lookup in the default branch.
            switch (city)
            {
                // Macau, Dubrovnik, SpaceCamp and Nashville read their helper messages from static
                // string tables in BuildingHelperMessage but their objectives from their own
                // type's SoConfigs here.
                case City.Macau:
                    return Macau.SoConfigs;
                case City.Dubrovnik:
                    return Dubrovnik.SoConfigs;
                case City.SpaceCamp:
                    return SpaceCamp.SoConfigs;
                case City.Nashville:
                    return Nashville.SoConfigs;
                // Both share the reskinnable config path, matching how their key building messages
                // are read.
                case City.MutableCity:
                // Any label stacked here shares the reskinnable path. Its local config lives in
                // the switch's single declaration space, so no other case may declare a local with
                // that name.
                case City.WeekendGetawayCity:
                    ReskinnableCityConfig config = ReskinnableCityConfig.GetConfig(city);
                    return config.SecondaryObjectives;
                // Florence is the only city after the reskinnable cases that reads messages from a
                // static table in BuildingHelperMessage. Here it reads Florence.SoConfigs like the
                // cities that follow.
                case City.Florence:
                    return Florence.SoConfigs;
                // From Seattle on, each case returns SoConfigs of the same type whose KbConfigs is
                // read in BuildingHelperMessage. A city that should take both lists from its own
                // type needs a matching case in both switches.
                case City.Seattle:
                    return Seattle.SoConfigs;
                case City.ComicCon:
                    return ComicCon.SoConfigs;
                case City.SaoPaulo:
                    return SaoPaulo.SoConfigs;
                case City.Reykjavik:
                    return Reykjavik.SoConfigs;
                case City.Halloween2018:
                    return Halloween2018.SoConfigs;
                case City.Ulaanbaatar:
                    return Ulaanbaatar.SoConfigs;
                case City.Chicago:
                    return Chicago.SoConfigs;
                case City.Minsk:
                    return Minsk.SoConfigs;
                case City.TheSweetShop:
                    return TheSweetShop.SoConfigs;
                case City.Mumbai:
                    return Mumbai.SoConfigs;
                case City.Luxembourg:
                    return Luxembourg.SoConfigs;
                case City.SweetheartIsland2:
                    return SweetheartIsland2.SoConfigs;
                case City.PhnomPenh:
                    return PhnomPenh.SoConfigs;
                case City.Chengdu:
                    return Chengdu.SoConfigs;
                case City.Austin:
                    return Austin.SoConfigs;
                case City.Novosibirsk:
                    return Novosibirsk.SoConfigs;
                case City.GardenParty2:
                    return GardenParty2.SoConfigs;
                case City.Merida:
                    return Merida.SoConfigs;
                case City.Brisbane:
                    return Brisbane.SoConfigs;
                case City.Route666:
                    return Route666.SoConfigs;
                case City.Philadelphia:
                    return Philadelphia.SoConfigs;
                case City.MoonLanding:
                    return MoonLanding.SoConfigs;
                case City.Tashkent:
                    return Tashkent.SoConfigs;
                case City.Nairobi:
                    return Nairobi.SoConfigs;
                case City.ComicCon2019_:
                    return ComicCon2019_.SoConfigs;
                case City.Hyderabad:
                    return Hyderabad.SoConfigs;
                case City.PanamaCity:
                    return PanamaCity.SoConfigs;
                case City.Quebec:
                    return Quebec.SoConfigs;
                case City.Monsterville2_:
                    return Monsterville2_.SoConfigs;
                case City.Wellington:
                    return Wellington.SoConfigs;
                case City.Quito:
                    return Quito.SoConfigs;
                case City.York:
                    return York.SoConfigs;
                case City.SantaWorkshop2019_:
                    return SantaWorkshop2019_.SoConfigs;
                case City.Anchorage:
                    return Anchorage.SoConfigs;
                case City.Tallinn:
                    return Tallinn.SoConfigs;
                case City.Alexandria:
                    return Alexandria.SoConfigs;
                case City.Madrid:
                    return Madrid.SoConfigs;
                case City.KeyWest:
                    return KeyWest.SoConfigs;
                case City.Kyiv:
                    return Kyiv.SoConfigs;
                case City.Antananarivo:
                    return Antananarivo.SoConfigs;
                case City.StLouis:
                    return StLouis.SoConfigs;
                case City.Valletta:
                    return Valletta.SoConfigs;
                case City.Jakarta:
                    return Jakarta.SoConfigs;
                case City.BBQParty2_:
                    return BBQParty2_.SoConfigs;
                case City.Santiago:
                    return Santiago.SoConfigs;
                case City.Atlanta:
                    return Atlanta.SoConfigs;
                case City.Oslo:
                    return Oslo.SoConfigs;
                case City.SpaceCamp2:
                    return SpaceCamp2.SoConfigs;
                case City.Kazan:
                    return Kazan.SoConfigs;
                case City.Salvador:
                    return Salvador.SoConfigs;
                case City.HalloweenCandyFactory:
                    return HalloweenCandyFactory.SoConfigs;
                case City.Cardiff:
                    return Cardiff.SoConfigs;
                case City.NizhnyNovgorod:
                    return NizhnyNovgorod.SoConfigs;
                case City.ChristmasTreeContest:
                    return ChristmasTreeContest.SoConfigs;
                case City.Minneapolis:
                    return Minneapolis.SoConfigs;
                case City.PortLouis:
                    return PortLouis.SoConfigs;
                case City.SkiValley2020:
                    return SkiValley2020.SoConfigs;
                case City.ChiangMai:
                    return ChiangMai.SoConfigs;
                case City.Edmonton:
                    return Edmonton.SoConfigs;
                case City.BBQParty3_:
                    return BBQParty3_.SoConfigs;
                case City.SpaceCamp2022:
                    return SpaceCamp2022.SoConfigs;
                case City.SpaceCamp2024:
                    // Every case above returns a list property directly with no null check. A type
                    // whose SoConfigs is null therefore yields null here rather than the exception
                    // raised in the default branch.
                    return SpaceCamp2024.SoConfigs;
                // Any city not listed above goes through the map configs. A city whose map has no
                // objectives there ends in the exception below.
                default:
                    // Every city that reaches this branch depends on this lookup for its
                    // objectives. That includes Sydney and the other static-table cities besides
                    // Macau, Dubrovnik, SpaceCamp, Nashville and Florence.
                    var so = Map.GetSOConfigs(city);
                    // A non-null result is returned as is, even if it is empty.
                    if (so != null)
                        return so;
                    // The city name is put into the message so a failed lookup shows which city it
                    // was. Callers get an exception rather than null.
                    throw new Exception(string.Format("Couldn't fetch SO configs for {0}", city.ToString()));
            }
        }
    }
}
