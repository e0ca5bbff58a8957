/*
 * Resolves per-city key-building and secondary-objective content: display names, helper messages,
 * collectible icon resource paths, secondary-objective config lists, key-building config lists and
 * building info titles. Each method is one switch on the city and keeps no state of its own. Older
 * cities read static per-city collections of this partial class, while later cities read config
 * objects under ScreensAndDialogs.Map whose entries carry the Name and HelperMessage that the
 * first two methods return. Sydney and Tokyo consult Toolbox flags on every call, so their results
 * follow those flags. An uncovered city gets an exception, null, or a path built from city.Id(),
 * depending on the method.
 */
using System;
using System.Collections.Generic;
using TravelMatch.Utilities;
using Match.ScreensAndDialogs.Map;

namespace Match {
    public static partial class CityExtensions {
        /// <summary>
        /// Returns the key-building name at index kbId for the given city. kbId is used directly as
        /// the index into that city's collection with no range check here, so a negative or
        /// too-large value throws from the collection's indexer rather than producing a
        /// placeholder. For the config-backed cities near the end, kbId indexes the same list that
        /// GetKBConfigs returns, so position i in that list is the building named for kbId i.
        /// </summary>
        public static string KeyBuildingName(this City city, int kbId) {
            // Every case returns directly and none falls through, so a city needs its own case
            // here, and in BuildingHelperMessage, or it reaches the default branch.
            switch (city) {
                case City.Sydney:
                    // Sydney has two name sets. Toolbox.UsingSydneyNew is read on every call, so a
                    // name fetched before the flag changes may come from a different set than one
                    // fetched after. kbId must be valid for whichever set is active at that
                    // moment.
                    return Toolbox.UsingSydneyNew ? SydneyNewKeyBuildingNames[kbId] : SydneyKeyBuildingNames[kbId];
                case City.Tokyo:
                    // When Toolbox.TokyoReplacedWithShanghai() returns true, a Tokyo lookup
                    // returns the Shanghai name for the same kbId, so the Shanghai collection must
                    // hold every index that Tokyo callers pass.
                    return Toolbox.TokyoReplacedWithShanghai() ? ShanghaiKeyBuildingNames[kbId]
                        : TokyoKeyBuildingNames[kbId];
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
                    // The Shanghai city reads the same collection that the Tokyo case falls back
                    // to, so an edit to that collection changes both cities' names while the Tokyo
                    // replacement is on.
                    return ShanghaiKeyBuildingNames[kbId];
                case City.LosAngeles:
                    return LosAngelesKeyBuildingNames[kbId];
                case City.Seoul:
                    return SeoulKeyBuildingNames[kbId];
                case City.Havana:
                    return HavanaKeyBuildingNames[kbId];
                case City.RioDeJaneiro:
                    // From here the collection names drop the word Key, but they are indexed by
                    // kbId in the same way.
                    return RioDeJaneiroBuildingNames[kbId];
                case City.SaintPetersburg:
                    return StPetersburgBuildingNames[kbId];
                case City.MexicoCity:
                    return MexicoCityBuildingNames[kbId];
                case City.CapeTown:
                    return CapeTownBuildingNames[kbId];
                case City.Budapest:
                    return BudapestBuildingNames[kbId];
                case City.LasVegas:
                    return LasVegasBuildngNames[kbId];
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
                    // Transilvania2 has its own collection, separate from Transilvania's, so the
                    // two cities' kbId ranges are independent; NorthPole2 below works the same
                    // way.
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
                    // From Johannesburg through Nashville, names still come from static
                    // collections of this partial class rather than from map configs.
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
                case City.MutableCity:
                    // MutableCity reads Config.KeyBuildings through the Config property on each
                    // call, so the name reflects whatever config is current at call time, and kbId
                    // must fall within that list.
                    return ScreensAndDialogs.Map.MutableCity.Config.KeyBuildings[kbId].Name;
                case City.Florence:
                    // Florence sits among the config-backed cities but uses a static collection;
                    // GetKBConfigs has no Florence case, so its names cannot be reached through
                    // that method.
                    return FlorenceKeyBuildingNames[kbId];
                case City.Seattle:
                    // Seattle and every later city in this switch take the name from the Name of a
                    // KeyBuildingConfig entry. These are the same entries GetKBConfigs returns and
                    // whose HelperMessage BuildingHelperMessage reads.
                    return ScreensAndDialogs.Map.Seattle.KbConfigs[kbId].Name;
                case City.ComicCon:
                    return ScreensAndDialogs.Map.ComicCon.KbConfigs[kbId].Name;
                case City.SaoPaulo:
                    return ScreensAndDialogs.Map.SaoPaulo.KbConfigs[kbId].Name;
                case City.Reykjavik:
                    return ScreensAndDialogs.Map.Reykjavik.KbConfigs[kbId].Name;
                case City.Halloween2018:
                    return ScreensAndDialogs.Map.Halloween2018.KbConfigs[kbId].Name;
                case City.Ulaanbaatar:
                    return ScreensAndDialogs.Map.Ulaanbaatar.KbConfigs[kbId].Name;
                case City.Chicago:
                    return ScreensAndDialogs.Map.Chicago.KbConfigs[kbId].Name;
                case City.Minsk:
                    return ScreensAndDialogs.Map.Minsk.KbConfigs[kbId].Name;
                case City.TheSweetShop:
                    return ScreensAndDialogs.Map.TheSweetShop.KbConfigs[kbId].Name;
                case City.Mumbai:
                    return ScreensAndDialogs.Map.Mumbai.KbConfigs[kbId].Name;
                case City.Luxembourg:
                    return ScreensAndDialogs.Map.Luxembourg.KbConfigs[kbId].Name;
                case City.SweetheartIsland2:
                    return ScreensAndDialogs.Map.SweetheartIsland2.KbConfigs[kbId].Name;
                case City.PhnomPenh:
                    return ScreensAndDialogs.Map.PhnomPenh.KbConfigs[kbId].Name;
                case City.Chengdu:
                    return ScreensAndDialogs.Map.Chengdu.KbConfigs[kbId].Name;
                case City.Austin:
                    return ScreensAndDialogs.Map.Austin.KbConfigs[kbId].Name;
                case City.Novosibirsk:
                    return ScreensAndDialogs.Map.Novosibirsk.KbConfigs[kbId].Name;
                case City.GardenParty2:
                    return ScreensAndDialogs.Map.GardenParty2.KbConfigs[kbId].Name;
                case City.Merida:
                    return ScreensAndDialogs.Map.Merida.KbConfigs[kbId].Name;
                default:
                    // Any City value not listed above throws NotImplementedForCityException,
                    // whereas BuildingHelperMessage returns null in the same situation.
                    throw new NotImplementedForCityException(city);
            }
        }
        
        /// <summary>
        /// Returns the helper message for key building kbId, picking the collection in mostly the
        /// same way KeyBuildingName does, Sydney and Tokyo flag checks included, so a name and
        /// message for one kbId normally come from matching sources. Unlike KeyBuildingName, it
        /// returns null for an uncovered city instead of throwing, so callers must handle a null
        /// message.
        /// </summary>
        public static string BuildingHelperMessage(this City city, int kbId) {
            switch (city) {
                case City.Sydney:
                    // This reads the same Toolbox.UsingSydneyNew flag as KeyBuildingName, so a
                    // Sydney name and message for one kbId come from the same set as long as the
                    // flag does not change between the two calls.
                    return Toolbox.UsingSydneyNew? SydneyNewKeyBuildingHelperMessages[kbId] : SydneyKeyBuildingHelperMessages[kbId];
                case City.Tokyo:
                    // This mirrors the Tokyo branch of KeyBuildingName: while the replacement is
                    // active, a Tokyo kbId yields the Shanghai message.
                    return Toolbox.TokyoReplacedWithShanghai()
                        ? ShanghaiKeyBuildingHelperMessages[kbId]
                        : TokyoKeyBuildingHelperMessages[kbId];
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
                    return RioDeJaneiroBuildingHelperMessages[kbId];
                case City.SaintPetersburg:
                    return StPetersburgBuildingHelperMessages[kbId];
                case City.MexicoCity:
                    return MexicoCityBuildingHelperMessages[kbId];
                case City.CapeTown:
                    return CapeTownBuildingHelperMessages[kbId];
                case City.Budapest:
                    return BudapestBuildingHelperMessages[kbId];
                // This switch has no LasVegas case, although KeyBuildingName has one. For LasVegas
                // this method therefore reaches the default branch and returns null, while its
                // names resolve normally.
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
                case City.Transilvania:
                    return TransilvaniaBuildingHelperMessages[kbId];
                case City.NorthPole:
                    return NorthPoleBuildingHelperMessages[kbId];
                case City.Kathmandu:
                    return KathmanduBuildingHelperMessages[kbId];
                case City.Munich:
                    return MunichBuildingHelperMessages[kbId];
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
                case City.Vancouver:
                    return VancouverBuildingHelperMessages[kbId];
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
                case City.GardenParty:
                    return GardenPartyBuildingHelperMessages[kbId];
                case City.Johannesburg:
                    return JohannesburgKeyBuildingHelperMessages[kbId];
                case City.BBQParty:
                    return BBQPartyKeyBuildingHelperMessages[kbId];
                case City.Macau:
                    return MacauKeyBuildingHelperMessages[kbId];
                case City.Dubrovnik:
                    return DubrovnikKeyBuildingHelperMessages[kbId];
                case City.SpaceCamp:
                    return SpaceCampKeyBuildingHelperMessages[kbId];
                case City.Nashville:
                    return NashvilleKeyBuildingHelperMessages[kbId];
                case City.MutableCity:
                    // MutableCity reads HelperMessage from the current Config.KeyBuildings entry
                    // at kbId, which is the same entry KeyBuildingName reads for its Name.
                    return ScreensAndDialogs.Map.MutableCity.Config.KeyBuildings[kbId].HelperMessage;
                case City.Florence:
                    // Florence reads its messages from a static collection, as it does for names,
                    // not from a KbConfigs list.
                    return FlorenceKeyBuildingHelperMessages[kbId];
                case City.Seattle:
                    // From here on, config-backed cities return the HelperMessage of the
                    // KeyBuildingConfig at kbId. An out-of-range kbId throws from the list indexer
                    // instead of reaching the null default.
                    return ScreensAndDialogs.Map.Seattle.KbConfigs[kbId].HelperMessage;
                case City.ComicCon:
                    return ScreensAndDialogs.Map.ComicCon.KbConfigs[kbId].HelperMessage;
                case City.SaoPaulo:
                    return ScreensAndDialogs.Map.SaoPaulo.KbConfigs[kbId].HelperMessage;
                case City.Reykjavik:
                    return ScreensAndDialogs.Map.Reykjavik.KbConfigs[kbId].HelperMessage;
                case City.Halloween2018:
                    return ScreensAndDialogs.Map.Halloween2018.KbConfigs[kbId].HelperMessage;
                case City.Ulaanbaatar:
                    return ScreensAndDialogs.Map.Ulaanbaatar.KbConfigs[kbId].HelperMessage;
                case City.Chicago:
                    return ScreensAndDialogs.Map.Chicago.KbConfigs[kbId].HelperMessage;
                case City.Minsk:
                    return ScreensAndDialogs.Map.Minsk.KbConfigs[kbId].HelperMessage;
                case City.TheSweetShop:
                    return ScreensAndDialogs.Map.TheSweetShop.KbConfigs[kbId].HelperMessage;
                case City.Mumbai:
                    return ScreensAndDialogs.Map.Mumbai.KbConfigs[kbId].HelperMessage;
                case City.Luxembourg:
                    return ScreensAndDialogs.Map.Luxembourg.KbConfigs[kbId].HelperMessage;
                case City.SweetheartIsland2:
                    return ScreensAndDialogs.Map.SweetheartIsland2.KbConfigs[kbId].HelperMessage;
                case City.PhnomPenh:
                    return ScreensAndDialogs.Map.PhnomPenh.KbConfigs[kbId].HelperMessage;
                case City.Chengdu:
                    return ScreensAndDialogs.Map.Chengdu.KbConfigs[kbId].HelperMessage;
                case City.Austin:
                    return ScreensAndDialogs.Map.Austin.KbConfigs[kbId].HelperMessage;
                case City.Novosibirsk:
                    return ScreensAndDialogs.Map.Novosibirsk.KbConfigs[kbId].HelperMessage;
                case City.GardenParty2:
                    return ScreensAndDialogs.Map.GardenParty2.KbConfigs[kbId].HelperMessage;
                case City.Merida:
                    return ScreensAndDialogs.Map.Merida.KbConfigs[kbId].HelperMessage;
                default:
                    // An uncovered city gets null rather than an exception, so the null reaches
                    // the caller and any code that dereferences the message needs its own check.
                    return null;
            }
        }

        /// <summary>
        /// Returns a resource path for collectible icon id. Tokyo and the cities from SanFrancisco
        /// to Tahiti read paths from static per-city collections indexed by id. KualaLumpur and
        /// RoadTrip build paths with fixed folder names. Every other city, including Sydney,
        /// Budapest and LasVegas, which have no case here, gets a path built from city.Id(). The
        /// default never throws, so an unlisted city always yields a string.
        /// </summary>
        public static string CollectibleItemIconPath(this City city, int id) {
            switch (city) {
                case City.Tokyo:
                    // UseNewTokyo is checked before the Shanghai replacement. When it is true, the
                    // new Tokyo icons are used even if Toolbox.TokyoReplacedWithShanghai() would
                    // also return true.
                    if (UseNewTokyo)
                        return TokyoNewCollectibleIcons[id];
                    // With UseNewTokyo false, the Shanghai replacement picks
                    // CN_ShanghaiCollectibleIcons, which is a different collection from the
                    // ShanghaiCollectibleIcons that the Shanghai city itself uses below.
                    return Toolbox.TokyoReplacedWithShanghai() ? CN_ShanghaiCollectibleIcons[id]
                        : TokyoCollectibleIcons[id];
                case City.SanFrancisco:
                    // These table-backed cities index their collection with id directly, so an
                    // out-of-range id throws here instead of producing a built path as the default
                    // branch does.
                    return SanFranciscoCollectibleIcons[id];
                case City.NewYork:
                    return NewYorkCollectibleIcons[id];
                case City.Paris:
                    return ParisCollectibleIcons[id];
                case City.London:
                    return LondonCollectibleIcons[id];
                case City.Rome:
                    return RomeCollectibleIcons[id];
                case City.Berlin:
                    return BerlinCollectibleIcons[id];
                case City.NewOrleans:
                    return NewOrleansCollectibleIcons[id];
                case City.Barcelona:
                    return BarcelonaCollectibleIcons[id];
                case City.Shanghai:
                    return ShanghaiCollectibleIcons[id];
                case City.LosAngeles:
                    return LosAngelesCollectibleIcons[id];
                case City.Seoul:
                    return SeoulCollectibleIcons[id];
                case City.Havana:
                    return HavanaCollectibleIcons[id];
                case City.RioDeJaneiro:
                    return RioDeJaneiroCollectibleIcons[id];
                case City.SaintPetersburg:
                    return SaintPetersburgCollectibleIcons[id];
                case City.MexicoCity:
                    return MexicoCityCollectibleIcons[id];
                case City.CapeTown:
                    return CapeTownCollectibleIcons[id];
                case City.Tahiti:
                    return TahitiCollectibleIcons[id];
                case City.KualaLumpur:
                    // KualaLumpur uses a fixed folder name instead of city.Id(). id is zero-based
                    // and the file suffix one-based, so id 0 gives
                    // "Game/Levels/Kuala_Lumpur/Data/StoryAni/SO1".
                    return $"Game/Levels/Kuala_Lumpur/Data/StoryAni/SO{id + 1}";                    
                case City.RoadTrip:
                    // RoadTrip also uses a fixed folder name, one that contains a space; for
                    // example, id 4 gives "Game/Levels/Road Trip/Data/StoryAni/SO5".
                    return $"Game/Levels/Road Trip/Data/StoryAni/SO{id + 1}";
                default:
                    // For any other city the folder comes from city.Id() and the suffix is id + 1,
                    // so id 2 ends in "/Data/StoryAni/SO3". No bounds check is made here; id -1
                    // would give a path ending in SO0.
                    return $"Game/Levels/{city.Id()}/Data/StoryAni/SO{id + 1}";
            }
        }

        /// <summary>
        /// Returns the secondary-objective configs for a city. Only MutableCity and the cities from
        /// Macau onward in this switch have such lists, so calling this for any older city throws.
        /// </summary>
        public static IList<ScreensAndDialogs.Map.Map.SoConfig> GetSOConfigs(this City city) {
            switch (city) {
                case City.Macau:
                    // Macau, Dubrovnik, SpaceCamp, Nashville and Florence have SO configs here but
                    // no case in GetKBConfigs, so for those cities this method succeeds while
                    // GetKBConfigs throws.
                    return ScreensAndDialogs.Map.Macau.SoConfigs;
                case City.Dubrovnik:
                    return ScreensAndDialogs.Map.Dubrovnik.SoConfigs;
                case City.SpaceCamp:
                    return ScreensAndDialogs.Map.SpaceCamp.SoConfigs;
                case City.Nashville:
                    return ScreensAndDialogs.Map.Nashville.SoConfigs;
                case City.MutableCity:
                    // For MutableCity the list is read from Config on each call, so it follows
                    // whatever config is current.
                    return ScreensAndDialogs.Map.MutableCity.Config.SecondaryObjectives;
                case City.Florence:
                    return ScreensAndDialogs.Map.Florence.SoConfigs;
                case City.Seattle:
                    return ScreensAndDialogs.Map.Seattle.SoConfigs;
                case City.ComicCon:
                    return ScreensAndDialogs.Map.ComicCon.SoConfigs;
                case City.SaoPaulo:
                    return ScreensAndDialogs.Map.SaoPaulo.SoConfigs;
                case City.Reykjavik:
                    return ScreensAndDialogs.Map.Reykjavik.SoConfigs;
                case City.Halloween2018:
                    return ScreensAndDialogs.Map.Halloween2018.SoConfigs;
                case City.Ulaanbaatar:
                    return ScreensAndDialogs.Map.Ulaanbaatar.SoConfigs;
                case City.Chicago:
                    return ScreensAndDialogs.Map.Chicago.SoConfigs;
                case City.Minsk:
                    return ScreensAndDialogs.Map.Minsk.SoConfigs;
                case City.TheSweetShop:
                    return ScreensAndDialogs.Map.TheSweetShop.SoConfigs;
                case City.Mumbai:
                    return ScreensAndDialogs.Map.Mumbai.SoConfigs;
                case City.Luxembourg:
                    return ScreensAndDialogs.Map.Luxembourg.SoConfigs;
                case City.SweetheartIsland2:
                    return ScreensAndDialogs.Map.SweetheartIsland2.SoConfigs;
                case City.PhnomPenh:
                    return ScreensAndDialogs.Map.PhnomPenh.SoConfigs;
                case City.Chengdu:
                    return ScreensAndDialogs.Map.Chengdu.SoConfigs;
                case City.Austin:
                    return ScreensAndDialogs.Map.Austin.SoConfigs;
                case City.Novosibirsk:
                    return ScreensAndDialogs.Map.Novosibirsk.SoConfigs;
                case City.GardenParty2:
                    return ScreensAndDialogs.Map.GardenParty2.SoConfigs;
                case City.Merida:
                    return ScreensAndDialogs.Map.Merida.SoConfigs;
                default:
                    // This is a plain Exception whose message includes the city's enum name; for
                    // example, City.Paris gives "Couldn't fetch SO configs for Paris".
                    throw new Exception($"Couldn't fetch SO configs for {city.ToString()}");
            }
        }

        /// <summary>
        /// Returns the key-building config list for a city. It covers MutableCity plus Seattle
        /// onward, the same cities for which KeyBuildingName and BuildingHelperMessage read Name
        /// and HelperMessage from configs, so entry i here is what those methods read for kbId i.
        /// </summary>
        public static IList<KeyBuildingConfig> GetKBConfigs(this City city) {
            // No Toolbox flags are consulted here; the result depends only on the city and, for
            // MutableCity, on its current config.
            switch (city) {
                case City.MutableCity:
                    // MutableCity returns Config.KeyBuildings, the same list that KeyBuildingName
                    // and BuildingHelperMessage index for that city.
                    return ScreensAndDialogs.Map.MutableCity.Config.KeyBuildings;
                case City.Seattle:
                    return ScreensAndDialogs.Map.Seattle.KbConfigs;
                case City.ComicCon:
                    return ScreensAndDialogs.Map.ComicCon.KbConfigs;
                case City.SaoPaulo:
                    return ScreensAndDialogs.Map.SaoPaulo.KbConfigs;
                case City.Reykjavik:
                    return ScreensAndDialogs.Map.Reykjavik.KbConfigs;
                case City.Halloween2018:
                    return ScreensAndDialogs.Map.Halloween2018.KbConfigs;
                case City.Ulaanbaatar:
                    return ScreensAndDialogs.Map.Ulaanbaatar.KbConfigs;
                case City.Chicago:
                    return ScreensAndDialogs.Map.Chicago.KbConfigs;
                case City.Minsk:
                    return ScreensAndDialogs.Map.Minsk.KbConfigs;
                case City.TheSweetShop:
                    return ScreensAndDialogs.Map.TheSweetShop.KbConfigs;
                case City.Mumbai:
                    return ScreensAndDialogs.Map.Mumbai.KbConfigs;
                case City.Luxembourg:
                    return ScreensAndDialogs.Map.Luxembourg.KbConfigs;
                case City.SweetheartIsland2:
                    return ScreensAndDialogs.Map.SweetheartIsland2.KbConfigs;
                case City.PhnomPenh:
                    return ScreensAndDialogs.Map.PhnomPenh.KbConfigs;
                case City.Chengdu:
                    return ScreensAndDialogs.Map.Chengdu.KbConfigs;
                case City.Austin:
                    return ScreensAndDialogs.Map.Austin.KbConfigs;
                case City.Novosibirsk:
                    return ScreensAndDialogs.Map.Novosibirsk.KbConfigs;
                case City.GardenParty2:
                    return ScreensAndDialogs.Map.GardenParty2.KbConfigs;
                case City.Merida:
                    return ScreensAndDialogs.Map.Merida.KbConfigs;
                default:
                    // Any other city throws with its enum name in the message. This includes
                    // cities with static name collections, such as Paris, and cities that have SO
                    // configs, such as Macau.
                    throw new Exception($"Couldn't fetch KB configs for {city.ToString()}");
            }
        }

        /// <summary>
        /// Returns the building info title for a config-backed city. MutableCity reads it from
        /// Config at call time. The other covered cities return fixed literals that begin with a
        /// bracketed prefix, and callers receive the whole string, prefix included.
        /// </summary>
        public static string GetBuildingInfoTitle(this City city) {
            switch (city) {
                case City.MutableCity:
                    // Unlike the literals below, this value can change with the current
                    // MutableCity config.
                    return ScreensAndDialogs.Map.MutableCity.Config.BuildingInfoTitle;
                case City.Seattle:
                    // Each literal is returned exactly as written; no lookup or formatting happens
                    // in this method.
                    return "[14865]Seattle Buildng Info Title";
                case City.ComicCon:
                    return "[14725]ComicCon Building Info Title";
                case City.SaoPaulo:
                    return "[14904]SaoPaulo Building Info Title";
                case City.Reykjavik:
                    return "[15062]Reykjavik Building Info Title";
                case City.Halloween2018:
                    return "[15187]Halloween2018 Building Info Title";
                case City.Ulaanbaatar:
                    return "[15259]Ulaanbaatar Building Info Title";
                case City.Chicago:
                    return "[15410]Chicago Building Info Title";
                case City.Minsk:
                    return "[15626]Minsk Building Info Title";
                case City.TheSweetShop:
                    return "[15547]TheSweetShop Building Info Title";
                case City.Mumbai:
                    return "[15749]Mumbai Building Info Title";
                case City.Luxembourg:
                    return "[15905]Luxembourg Building Info Title";
                case City.SweetheartIsland2:
                    return "[]SweetheartIsland2 Building Info Title";
                case City.PhnomPenh:
                    return "[16069]PhnomPenh Building Info Title";
                case City.Chengdu:
                    return "[16207]Chengdu Building Info Title";
                case City.Austin:
                    return "[16362]Austin Building Info Title";
                case City.Novosibirsk:
                    return "[16514]Novosibirsk Building Info Title";
                case City.GardenParty2:
                    return "[13860]GardenParty2 Building Info Title";
                case City.Merida:
                    return "[16751]Merida Building Info Title";
                default:
                    // Cities without a case throw, including Macau through Florence, which do have
                    // SO configs. This method therefore covers the same cities as GetKBConfigs.
                    throw new Exception($"Couldn't fetch building info title for {city.ToString()}");
            }
        }
    }
}
