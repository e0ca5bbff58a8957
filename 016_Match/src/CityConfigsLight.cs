/*
 * Maps each City value to a fixed CityConfigLight, built from five integer arguments and held in a
 * static readonly field. Get is the only lookup path. It is a switch with one case per listed
 * city, and each case returns that city's field; any value without a case throws. The fields are
 * set once during type initialization, so Get never builds a config itself. The switch cases and
 * the field list run in the same order, which lets a reader check each case against its own city's
 * field.
 */
using System;
using RSG;

namespace Match
{
	/// <summary>
	/// The class holds no changeable state: its members are the lookup method and static readonly
	/// fields, so ordinary code cannot reassign any entry after type initialization.
	/// </summary>
	public static class CityConfigsLight
	{
		/// <summary>
		/// To generate these configs, run task 'Generate CityConfigsLight' in Citrus
		/// </summary>
		public static CityConfigLight Get(City city)
		{
			// Each case names one field, so adding a city needs both a new field below and a new
			// case here. A field without a case is never reached through Get, and a case naming a
			// missing field will not compile.
			switch (city)
			{
				// Sydney, Tokyo, San Francisco and New York open the table, and each of their
				// fields below has an argument set that no later entry repeats.
				case City.Sydney:
					return SydneyConfig;
				case City.Tokyo:
					return TokyoConfig;
				case City.SanFrancisco:
					return SanFranciscoConfig;
				case City.NewYork:
					return NewYorkConfig;
				case City.Paris:
					return ParisConfig;
				case City.London:
					return LondonConfig;
				case City.Rome:
					return RomeConfig;
				case City.Berlin:
					return BerlinConfig;
				case City.NewOrleans:
					return NewOrleansConfig;
				case City.Barcelona:
					return BarcelonaConfig;
				case City.Shanghai:
					return ShanghaiConfig;
				case City.LosAngeles:
					return LosAngelesConfig;
				case City.Seoul:
					return SeoulConfig;
				case City.Havana:
					return HavanaConfig;
				case City.RioDeJaneiro:
					return RioDeJaneiroConfig;
				case City.SaintPetersburg:
					return SaintPetersburgConfig;
				case City.MexicoCity:
					return MexicoCityConfig;
				case City.CapeTown:
					return CapeTownConfig;
				case City.Budapest:
					return BudapestConfig;
				// Las Vegas is looked up like its neighbours, but its field below is the one entry
				// whose only nonzero argument is the second.
				case City.LasVegas:
					return LasVegasConfig;
				case City.Tahiti:
					return TahitiConfig;
				case City.Cairo:
					return CairoConfig;
				case City.Dubai:
					return DubaiConfig;
				case City.Marrakech:
					return MarrakechConfig;
				case City.Bangkok:
					return BangkokConfig;
				case City.Istanbul:
					return IstanbulConfig;
				case City.Athens:
					return AthensConfig;
				case City.Amsterdam:
					return AmsterdamConfig;
				case City.Hawaii:
					return HawaiiConfig;
				case City.HongKong:
					return HongKongConfig;
				case City.Singapore:
					return SingaporeConfig;
				case City.NewDelhi:
					return NewDelhiConfig;
				case City.Prague:
					return PragueConfig;
				case City.Venice:
					return VeniceConfig;
				case City.Moscow:
					return MoscowConfig;
				case City.Monaco:
					return MonacoConfig;
				case City.Queenstown:
					return QueenstownConfig;
				case City.Manila:
					return ManilaConfig;
				case City.Montreal:
					return MontrealConfig;
				case City.Edinburgh:
					return EdinburghConfig;
				case City.Maldives:
					return MaldivesConfig;
				case City.Vienna:
					return ViennaConfig;
				// Transilvania and North Pole sit among full cities in this list but resolve to
				// much smaller argument sets, so position in the switch says nothing about a
				// city's values.
				case City.Transilvania:
					return TransilvaniaConfig;
				case City.NorthPole:
					return NorthPoleConfig;
				case City.Kathmandu:
					return KathmanduConfig;
				case City.Munich:
					return MunichConfig;
				case City.KualaLumpur:
					return KualaLumpurConfig;
				case City.SiemReap:
					return SiemReapConfig;
				case City.Hanoi:
					return HanoiConfig;
				case City.Lisbon:
					return LisbonConfig;
				case City.Cancun:
					return CancunConfig;
				case City.Stockholm:
					return StockholmConfig;
				// Everest resolves to a config built from five zeros. Get gives such entries no
				// special treatment, so callers receive them exactly as they would any other
				// config.
				case City.Everest:
					return EverestConfig;
				case City.Dublin:
					return DublinConfig;
				case City.EmeraldGrove:
					return EmeraldGroveConfig;
				case City.Casablanca:
					return CasablancaConfig;
				case City.Amman:
					return AmmanConfig;
				case City.EasterBunnyIsland:
					return EasterBunnyIslandConfig;
				case City.Bogota:
					return BogotaConfig;
				case City.Cannes:
					return CannesConfig;
				case City.EnchantedBlossomValley:
					return EnchantedBlossomValleyConfig;
				case City.MidsummerMeadow:
					return MidsummerMeadowConfig;
				case City.Vancouver:
					return VancouverConfig;
				case City.RoadTrip:
					return RoadTripConfig;
				case City.Boston:
					return BostonConfig;
				case City.SummerCamp:
					return SummerCampConfig;
				case City.Lima:
					return LimaConfig;
				case City.Vladivostok:
					return VladivostokConfig;
				// PowerUps is not a place name, yet it goes through the same mapping as the
				// cities, and its field is also all zeros.
				case City.PowerUps:
					return PowerUpsConfig;
				// Transilvania2 has its own case and field rather than reusing Transilvania's, and
				// the two fields hold different arguments.
				case City.Transilvania2:
					return Transilvania2Config;
				case City.SantaFe:
					return SantaFeConfig;
				case City.AbuDhabi:
					return AbuDhabiConfig;
				case City.Copenhagen:
					return CopenhagenConfig;
				case City.NorthPole2:
					return NorthPole2Config;
				// Hard Everest returns its own all-zero field rather than Everest's, so changing
				// one of them leaves the other as it is.
				case City.HardEverest:
					return HardEverestConfig;
				case City.Melbourne:
					return MelbourneConfig;
				case City.Toronto:
					return TorontoConfig;
				case City.Miami:
					return MiamiConfig;
				case City.SweetheartIsland:
					return SweetheartIslandConfig;
				case City.Beijing:
					return BeijingConfig;
				case City.SkiValley:
					return SkiValleyConfig;
				case City.Milan:
					return MilanConfig;
				case City.SerengetiSafari:
					return SerengetiSafariConfig;
				case City.BuenosAires:
					return BuenosAiresConfig;
				case City.BigBarrierReef:
					return BigBarrierReefConfig;
				case City.Kyoto:
					return KyotoConfig;
				case City.OutbackChallenge:
					return OutbackChallengeConfig;
				case City.GardenParty:
					return GardenPartyConfig;
				case City.Johannesburg:
					return JohannesburgConfig;
				case City.BBQParty:
					return BBQPartyConfig;
				case City.Macau:
					return MacauConfig;
				case City.Dubrovnik:
					return DubrovnikConfig;
				case City.SpaceCamp:
					return SpaceCampConfig;
				case City.Nashville:
					return NashvilleConfig;
				// MutableCity is handled like any other member here: it gets a fixed all-zero
				// field that is built once, like the rest.
				case City.MutableCity:
					return MutableCityConfig;
				case City.Florence:
					return FlorenceConfig;
				case City.Seattle:
					return SeattleConfig;
				case City.ComicCon:
					return ComicConConfig;
				case City.SaoPaulo:
					return SaoPauloConfig;
				case City.Reykjavik:
					return ReykjavikConfig;
				case City.Halloween2018:
					return Halloween2018Config;
				case City.Ulaanbaatar:
					return UlaanbaatarConfig;
				case City.Chicago:
					return ChicagoConfig;
				case City.Minsk:
					return MinskConfig;
				case City.TheSweetShop:
					return TheSweetShopConfig;
				// The second Big Barrier Reef entry has a separate case and field, even though its
				// arguments match the first entry's.
				case City.BigBarrierReef2:
					return BigBarrierReef2Config;
				case City.Mumbai:
					return MumbaiConfig;
				case City.BalloonRace:
					return BalloonRaceConfig;
				case City.Luxembourg:
					return LuxembourgConfig;
				case City.SweetheartIsland2:
					return SweetheartIsland2Config;
				case City.PhnomPenh:
					return PhnomPenhConfig;
				case City.Chengdu:
					return ChengduConfig;
				case City.Austin:
					return AustinConfig;
				case City.Novosibirsk:
					return NovosibirskConfig;
				case City.GardenParty2:
					return GardenParty2Config;
				case City.Merida:
					return MeridaConfig;
				// Reached for any City value with no case above, including an integer cast to City
				// that matches no member. The caller gets an exception rather than a null result,
				// and the message names the generation step to run again.
				default:
					throw new Exception("Run 'Generate CityConfigsLight' in Citrus");
			}
		}
		// To generate these configs, run task 'Generate CityConfigsLight' in Citrus
		public static readonly CityConfigLight SydneyConfig = new CityConfigLight(21, 13, 6, 6, 0);
		/// <summary>
		/// Identical argument sets further down, such as London and Rome, are still built by
		/// separate constructor calls, one per field.
		/// </summary>
		public static readonly CityConfigLight TokyoConfig = new CityConfigLight(21, 12, 5, 3, 3);
		public static readonly CityConfigLight SanFranciscoConfig = new CityConfigLight(19, 12, 3, 10, 3);
		public static readonly CityConfigLight NewYorkConfig = new CityConfigLight(19, 15, 2, 14, 11);
		/// <summary>
		/// From Paris onward, most full cities take 20, 12, 2, 10 as the first four arguments. In
		/// this opening run only the fifth varies (Paris 5, London 6, Shanghai 7, Barcelona 4)
		/// before it stays at 4 from Los Angeles.
		/// </summary>
		public static readonly CityConfigLight ParisConfig = new CityConfigLight(20, 12, 2, 10, 5);
		public static readonly CityConfigLight LondonConfig = new CityConfigLight(20, 12, 2, 10, 6);
		public static readonly CityConfigLight RomeConfig = new CityConfigLight(20, 12, 2, 10, 6);
		public static readonly CityConfigLight BerlinConfig = new CityConfigLight(20, 12, 2, 10, 5);
		public static readonly CityConfigLight NewOrleansConfig = new CityConfigLight(20, 12, 2, 10, 6);
		public static readonly CityConfigLight BarcelonaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight ShanghaiConfig = new CityConfigLight(20, 12, 2, 10, 7);
		public static readonly CityConfigLight LosAngelesConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight SeoulConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight HavanaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight RioDeJaneiroConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight SaintPetersburgConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MexicoCityConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight CapeTownConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight BudapestConfig = new CityConfigLight(20, 12, 2, 10, 4);
		/// <summary>
		/// Second argument 18 with the other four zero; no other entry in the table has this shape.
		/// </summary>
		public static readonly CityConfigLight LasVegasConfig = new CityConfigLight(0, 18, 0, 0, 0);
		public static readonly CityConfigLight TahitiConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight CairoConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight DubaiConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MarrakechConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight BangkokConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight IstanbulConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight AthensConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight AmsterdamConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight HawaiiConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight HongKongConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight SingaporeConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight NewDelhiConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight PragueConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight VeniceConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MoscowConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MonacoConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight QueenstownConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight ManilaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MontrealConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight EdinburghConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MaldivesConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight ViennaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		/// <summary>
		/// Transilvania takes 12, 6, 0, 6, 0 and North Pole takes 10, 6, 0, 6, 2, breaking the
		/// surrounding run of 20, 12, 2, 10, 4. The values are used exactly as written here.
		/// </summary>
		public static readonly CityConfigLight TransilvaniaConfig = new CityConfigLight(12, 6, 0, 6, 0);
		public static readonly CityConfigLight NorthPoleConfig = new CityConfigLight(10, 6, 0, 6, 2);
		public static readonly CityConfigLight KathmanduConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight MunichConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight KualaLumpurConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight SiemReapConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight HanoiConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight LisbonConfig = new CityConfigLight(20, 12, 2, 10, 4);
		/// <summary>
		/// Cancun and Emerald Grove both use 4, 4, 0, 4, 1. Apart from Emerald Grove, every later
		/// set whose first argument is 2, 4 or 6 keeps its first, second and fourth arguments equal
		/// and its third and fifth at zero.
		/// </summary>
		public static readonly CityConfigLight CancunConfig = new CityConfigLight(4, 4, 0, 4, 1);
		public static readonly CityConfigLight StockholmConfig = new CityConfigLight(20, 12, 2, 10, 4);
		/// <summary>
		/// All five arguments are zero, as for PowerUps, Hard Everest, Mutable City, both Big
		/// Barrier Reef entries, Outback Challenge and Balloon Race. Each is still its own field,
		/// returned by its own case.
		/// </summary>
		public static readonly CityConfigLight EverestConfig = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight DublinConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight EmeraldGroveConfig = new CityConfigLight(4, 4, 0, 4, 1);
		public static readonly CityConfigLight CasablancaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight AmmanConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight EasterBunnyIslandConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight BogotaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight CannesConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight EnchantedBlossomValleyConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight MidsummerMeadowConfig = new CityConfigLight(6, 6, 0, 6, 0);
		public static readonly CityConfigLight VancouverConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight RoadTripConfig = new CityConfigLight(6, 6, 0, 6, 0);
		public static readonly CityConfigLight BostonConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight SummerCampConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight LimaConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight VladivostokConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight PowerUpsConfig = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight Transilvania2Config = new CityConfigLight(6, 6, 0, 6, 0);
		public static readonly CityConfigLight SantaFeConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight AbuDhabiConfig = new CityConfigLight(20, 12, 2, 10, 4);
		public static readonly CityConfigLight CopenhagenConfig = new CityConfigLight(20, 12, 2, 10, 4);
		/// <summary>
		/// The second North Pole and Transilvania entries do not copy the first ones: 6, 6, 0, 6, 0
		/// here, against 10, 6, 0, 6, 2 and 12, 6, 0, 6, 0 above.
		/// </summary>
		public static readonly CityConfigLight NorthPole2Config = new CityConfigLight(6, 6, 0, 6, 0);
		public static readonly CityConfigLight HardEverestConfig = new CityConfigLight(0, 0, 0, 0, 0);
		/// <summary>
		/// From Melbourne the larger sets drop to a first argument of 16 and then 12. Every entry
		/// from Beijing onward whose first argument is 12 uses 12, 12, 2, 10, 8.
		/// </summary>
		public static readonly CityConfigLight MelbourneConfig = new CityConfigLight(16, 12, 2, 10, 8);
		public static readonly CityConfigLight TorontoConfig = new CityConfigLight(12, 12, 2, 10, 6);
		/// <summary>
		/// Miami keeps a fifth value of 4, while Toronto has 6 and Beijing 8, so neighbouring
		/// entries cannot be assumed to share a set.
		/// </summary>
		public static readonly CityConfigLight MiamiConfig = new CityConfigLight(12, 12, 2, 10, 4);
		public static readonly CityConfigLight SweetheartIslandConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight BeijingConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight SkiValleyConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight MilanConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight SerengetiSafariConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight BuenosAiresConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight BigBarrierReefConfig = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight KyotoConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight OutbackChallengeConfig = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight GardenPartyConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight JohannesburgConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight BBQPartyConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight MacauConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight DubrovnikConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight SpaceCampConfig = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight NashvilleConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight MutableCityConfig = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight FlorenceConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight SeattleConfig = new CityConfigLight(12, 12, 2, 10, 8);
		/// <summary>
		/// Comic Con is the only entry built from 2s and zeros: 2, 2, 0, 2, 0.
		/// </summary>
		public static readonly CityConfigLight ComicConConfig = new CityConfigLight(2, 2, 0, 2, 0);
		public static readonly CityConfigLight SaoPauloConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight ReykjavikConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight Halloween2018Config = new CityConfigLight(6, 6, 0, 6, 0);
		public static readonly CityConfigLight UlaanbaatarConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight ChicagoConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight MinskConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight TheSweetShopConfig = new CityConfigLight(6, 6, 0, 6, 0);
		public static readonly CityConfigLight BigBarrierReef2Config = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight MumbaiConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight BalloonRaceConfig = new CityConfigLight(0, 0, 0, 0, 0);
		public static readonly CityConfigLight LuxembourgConfig = new CityConfigLight(12, 12, 2, 10, 8);
		/// <summary>
		/// Unlike the North Pole and Transilvania pairs, the second Sweetheart Island, Garden Party
		/// and Big Barrier Reef entries repeat their first entry's arguments exactly.
		/// </summary>
		public static readonly CityConfigLight SweetheartIsland2Config = new CityConfigLight(4, 4, 0, 4, 0);
		public static readonly CityConfigLight PhnomPenhConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight ChengduConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight AustinConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight NovosibirskConfig = new CityConfigLight(12, 12, 2, 10, 8);
		public static readonly CityConfigLight GardenParty2Config = new CityConfigLight(4, 4, 0, 4, 0);
		/// <summary>
		/// The last field must stay in step with the last case in Get. A City member added after
		/// Merida without a matching case and field falls into the default throw.
		/// </summary>
		public static readonly CityConfigLight MeridaConfig = new CityConfigLight(12, 12, 2, 10, 8);
	}
}
