/*
 * Maps each City value to the data that goes with it: its DLC bundle, config file name, string id,
 * map-mask texture path, pin position, localization key, legacy asset names and whether it is
 * available. Tokyo is rerouted in several methods, to Shanghai when
 * Toolbox.TokyoReplacedWithShanghai() holds and to "TokyoNew" when UseNewTokyo holds, and
 * MutableCity is resolved through MutableCity.Config at run time, so these checks have to stay in
 * step across GetBundle, Id, GetCityConfigName, CreateMapMask and GetLocalizationNameBase. Id()
 * supplies the default for GetConfigBase and CreateMapMask, so a change to Id moves config names
 * and texture folders too. GetBundle and GetLocalizationNameBase throw for any city without a
 * case, so a new City value needs a case in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.DataProcessors.Balancing.TO.BoardLogic;
using Match.DataProcessors.Serializable;
using Match.DataProcessors.Serializable.BoardLogic;
using Match.DataProcessors.Serializable.ColorBoard;
using Match.DataProcessors.Serializable.DynamicObjects;
using Match.DataProcessors.Serializable.DynamicObjects.Elements;
using Match.DataProcessors.Serializable.DynamicObjects.Elements.ColliderShapes;
using Match.DataProcessors.Serializable.DynamicObjects.Properties;
using Match.DataProcessors.Serializable.OpenMatch3;
using Match.DataProcessors.Serializable.Resources;
using Match.HSM;
using Match.Meta.Decor;
using Match.Meta;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using ProtoBuf;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Cache of pin coordinates keyed by CityInfo.SafeId, holding (x, y) pairs. It stays null
		/// until the first GetPinPosition call loads it from Toolbox.LoadPinsData, and it is then
		/// reused for every later call.
		/// </summary>
		private static Dictionary<string, Tuple<float, float>> pinsData;

		/// <summary>
		/// True once the count of Sydney's Levels entries in progress reaches the configured
		/// threshold. For example, with SydneyLevelForLVUnlock at 50, a count of 50 gives true and
		/// 49 gives false. IsAvailable below still reports LasVegas as unavailable, so the two
		/// answer different questions.
		/// </summary>
		public static bool IsLasVegasAvailable()
		{
			return The.Progress.GetCityData(City.Sydney).Levels.Count >= CityConfigs.GetLVConfig().SydneyLevelForLVUnlock;
		}

		/// <summary>
		/// Returns the DLC bundle that holds a city's content, or null for Sydney, PowerUps,
		/// OutbackChallenge and an unknown mutable city. Callers that read members of the result,
		/// such as GetBundleSize, must not be given those cities.
		/// </summary>
		public static DLCBundle GetBundle(this City city)
		{
			// MutableCity is handled before the switch because its bundle depends on the runtime
			// config Id, not on the enum value.
			if (city == City.MutableCity) {
				// With no known config there is no id to look up, so the method warns and returns
				// null instead of throwing.
				if (MutableCity.Config.IsUnknown) {
					Logger.Warn("Trying to get bundle of unknown mutable city.");
					return null;
				}
				return DLCBundles.GetMutableCityBundle(MutableCity.Config.Id);
			}
			
			switch (city)
			{
				case City.Sydney:
				case City.PowerUps:
				case City.OutbackChallenge:
					{
						return null;
					}
					
				// The Shanghai replacement is tested before UseNewTokyo, so when both hold, Tokyo
				// gets the Shanghai bundle.
				case City.Tokyo:
					{
						//DLC city in China version
						if (Toolbox.TokyoReplacedWithShanghai())
							return DLCBundles.CN_Shanghai;
						return UseNewTokyo ? DLCBundles.TokyoNew : DLCBundles.Tokyo;
					}

				case City.SanFrancisco:
					{
						return DLCBundles.SanFrancisco;
					}
				case City.NewYork:
					{
						return DLCBundles.NewYork;
					}
				case City.Paris:
					{
						return DLCBundles.Paris;
					}
				case City.London:
					{
						return DLCBundles.London;
					}
				case City.Rome:
					{
						return DLCBundles.Rome;
					}
				case City.Berlin:
					{
						return DLCBundles.Berlin;
					}
				case City.NewOrleans:
					{
						return DLCBundles.NewOrleans;
					}
				case City.Barcelona:
					{
						return DLCBundles.Barcelona;
					}
				case City.Shanghai:
					{
						return DLCBundles.Shanghai;
					}
				case City.LosAngeles:
					{
						return DLCBundles.LosAngeles;
					}
				case City.Seoul:
					{
						return DLCBundles.Seoul;
					}
				case City.Havana:
					{
						return DLCBundles.Havana;
					}
				case City.RioDeJaneiro:
					{
						return DLCBundles.RioDeJaneiro;
					}
				case City.SaintPetersburg:
					{
						return DLCBundles.SaintPetersburg;
					}
				case City.MexicoCity:
					{
						return DLCBundles.MexicoCity;
					}
				case City.CapeTown:
					{
						return DLCBundles.CapeTown;
					}
				case City.Budapest:
					{
						return DLCBundles.Budapest;
					}
				case City.LasVegas:
					{
						return DLCBundles.LasVegas;
					}
				case City.Tahiti:
					{
						return DLCBundles.Tahiti;
					}
				case City.Cairo:
					{
						return DLCBundles.Cairo;
					}
				case City.Dubai:
					{
						return DLCBundles.Dubai;
					}
				case City.Marrakech:
					{
						return DLCBundles.Marrakech;
					}
				case City.Bangkok:
					{
						return DLCBundles.Bangkok;
					}
				case City.Istanbul:
					{
						return DLCBundles.Istanbul;
					}
				case City.Athens:
					{
						return DLCBundles.Athens;
					}
				case City.Amsterdam:
					{
						return DLCBundles.Amsterdam;
					}
				case City.Hawaii:
					{
						return DLCBundles.Hawaii;
					}
				case City.HongKong:
					{
						return DLCBundles.HongKong;
					}
				case City.Singapore:
					{
						return DLCBundles.Singapore;
					}
				case City.NewDelhi:
					{
						return DLCBundles.NewDelhi;
					}
				case City.Prague:
					{
						return DLCBundles.Prague;
					}
				case City.Venice:
					{
						return DLCBundles.Venice;
					}
				case City.Moscow:
					{
						return DLCBundles.Moscow;
					}
				case City.Monaco:
					{
						return DLCBundles.Monaco;
					}
				case City.Edinburgh:
					{
						return DLCBundles.Edinburgh;
					}
				case City.Queenstown:
					{
						return DLCBundles.Queenstown;
					}
				case City.Montreal:
					{
						return DLCBundles.Montreal;
					}
				case City.Manila:
					{
						return DLCBundles.Manila;
					}
				case City.Maldives:
					{
						return DLCBundles.Maldives;
					}
				case City.Vienna:
					{
						return DLCBundles.Vienna;
					}
				case City.Transilvania:
					{
						return DLCBundles.Transilvania;
					}
				case City.NorthPole:
					{
						return DLCBundles.NorthPole;
					}
				case City.Kathmandu:
					{
						return DLCBundles.Kathmandu;
					}
				case City.Munich:
					{
						return DLCBundles.Munich;
					}
				case City.KualaLumpur:
					{
						return DLCBundles.KualaLumpur;
					}
				case City.SiemReap:
					{
						return DLCBundles.SiemReap;
					}
				case City.Hanoi:
					{
						return DLCBundles.Hanoi;
					}
				case City.Lisbon:
					{
						return DLCBundles.Lisbon;
					}
				case City.Cancun:
					{
						return DLCBundles.Cancun;
					}
				case City.Stockholm:
					{
						return DLCBundles.Stockholm;
					}
				// Both Everest variants share one bundle; their localization keys differ below.
				case City.Everest:
				case City.HardEverest:
					{
						return DLCBundles.Everest;
					}
				case City.Dublin:
					{
						return DLCBundles.Dublin;
					}
				case City.EmeraldGrove:
					{
						return DLCBundles.EmeraldGrove;
					}
				case City.Casablanca:
					{
						return DLCBundles.Casablanca;
					}
				case City.Amman:
					{
						return DLCBundles.Amman;
					}
				case City.EasterBunnyIsland:
					{
						return DLCBundles.EasterBunnyIsland;
					}
				case City.Bogota:
					{
						return DLCBundles.Bogota;
					}
				case City.Cannes:
					{
						return DLCBundles.Cannes;
					}
				case City.EnchantedBlossomValley:
					{
						return DLCBundles.EnchantedBlossomValley;
					}
				case City.MidsummerMeadow:
					{
						return DLCBundles.MidsummerMeadow;
					}
				case City.Vancouver:
					{
						return DLCBundles.Vancouver;
					}
				case City.RoadTrip:
					{
						return DLCBundles.RoadTrip;
					}
				case City.Boston:
					{
						return DLCBundles.Boston;
					}
				case City.SummerCamp:
					{
						return DLCBundles.SummerCamp;
					}
				case City.Lima:
					{
						return DLCBundles.Lima;
					}
				case City.Vladivostok:
					{
						return DLCBundles.Vladivostok;
					}
				case City.Transilvania2:
					{
						return DLCBundles.Transilvania2;
					}
				case City.SantaFe:
					{
						return DLCBundles.SantaFe;
					}
				case City.AbuDhabi:
					{
						return DLCBundles.AbuDhabi;
					}
				case City.Copenhagen:
					{
						return DLCBundles.Copenhagen;
					}
				case City.NorthPole2:
					{
						return DLCBundles.NorthPole2;
					}
				case City.Melbourne:
					{
						return DLCBundles.Melbourne;
					}
				case City.Toronto:
					{
						return DLCBundles.Toronto;
					}
				case City.Miami:
					{
						return DLCBundles.Miami;
					}
				case City.SweetheartIsland:
					{
						return DLCBundles.SweetheartIsland;
					}
				case City.Beijing:
					{
						return DLCBundles.Beijing;

					}
				case City.SkiValley:
					{
						return DLCBundles.SkiValley;
					}
				case City.Milan:
					{
						return DLCBundles.Milan;
					}
				case City.SerengetiSafari:
					{
						return DLCBundles.SerengetiSafari;
					}
				case City.BuenosAires:
					{
						return DLCBundles.BuenosAires;
					}
				case City.BigBarrierReef:
					{
						return DLCBundles.BigBarrierReef;
					}
				case City.BigBarrierReef2:
					{
						return DLCBundles.BigBarrierReef2;
					}
				case City.Kyoto:
					{
						return DLCBundles.Kyoto;
					}
				case City.GardenParty:
					{
						return DLCBundles.GardenParty;
					}
				case City.Johannesburg:
					{
						return DLCBundles.Johannesburg;
					}
				case City.BBQParty:
					{
						return DLCBundles.BBQParty;
					}
				case City.Macau:
					{
						return DLCBundles.Macau;
					}
				case City.Dubrovnik:
					{
						return DLCBundles.Dubrovnik;
					}
				case City.SpaceCamp:
					{
						return DLCBundles.SpaceCamp;
					}
				case City.Nashville:
					{
						return DLCBundles.Nashville;
					}
				case City.Florence:
					{
						return DLCBundles.Florence;
					}
				case City.Seattle:
					{
						return DLCBundles.Seattle;
					}
				case City.ComicCon:
					{
						return DLCBundles.ComicCon;
					}
				case City.SaoPaulo:
					{
						return DLCBundles.SaoPaulo;
					}
				case City.Reykjavik:
					{
						return DLCBundles.Reykjavik;
					}
				case City.Halloween2018:
					{
						return DLCBundles.Halloween2018;
					}
				case City.Ulaanbaatar:
					{
						return DLCBundles.Ulaanbaatar;
					}
				case City.Chicago:
					{
						return DLCBundles.Chicago;
					}
				case City.Minsk:
					{
						return DLCBundles.Minsk;
					}
				case City.TheSweetShop:
					{
						return DLCBundles.TheSweetShop;
					}
				case City.Mumbai:
					{
						return DLCBundles.Mumbai;
					}
				case City.BalloonRace:
					{
						return DLCBundles.BalloonRace;
					}
				case City.Luxembourg:
					{
						return DLCBundles.Luxembourg;
					}
				case City.SweetheartIsland2:
					{
						return DLCBundles.SweetheartIsland2;
					}
				case City.PhnomPenh:
					{
						return DLCBundles.PhnomPenh;
					}
				case City.Chengdu:
					{
						return DLCBundles.Chengdu;
					}
				case City.Austin:
					{
						return DLCBundles.Austin;
					}
				case City.Novosibirsk:
					{
						return DLCBundles.Novosibirsk;
					}
				case City.GardenParty2:
					{
						return DLCBundles.GardenParty2;
					}
				case City.Merida:
					{
						return DLCBundles.Merida;
					}
				// Any value without a case, including a newly added City, throws here, so a new
				// city must be added to this switch.
				default:
					{
						throw new NotImplementedForCityException(city);
					}
			}
		}

		/// <summary>
		/// Looks up the map pin for a city and returns (0, 0) with a logged warning when SafeId has
		/// no entry. A missing pin is therefore placed at the origin, not reported as an error.
		/// </summary>
		public static System.Tuple<float, float> GetPinPosition(this CityInfo city)
		{
			// Loads the pin table on first use only; every later call reads the cached dictionary.
			if (pinsData == null) {
				pinsData = Toolbox.LoadPinsData();
			}

			float x = 0;
			float y = 0;
			// ContainsKey guards the indexer, which would throw KeyNotFoundException for an
			// unknown id.
			if (pinsData.ContainsKey(city.SafeId)) {
				x = pinsData[city.SafeId].Item1;
				y = pinsData[city.SafeId].Item2;
			} else {
				Logger.Write(LogLevel.Warning, string.Format("Pin position for {0} is not found", city.ToString()));
			}

			return new Tuple<float, float>(x, y);
		}

		/// <summary>
		/// Returns Size from GetBundle without a null check, so a city for which GetBundle returns
		/// null (for example Sydney) ends in a NullReferenceException.
		/// </summary>
		public static int GetBundleSize(this City city)
		{
			return city.GetBundle().Size;
		}

		/// <summary>
		/// Gives the base name of a city's config file. The first six DLC cities use numbered
		/// names; for example, Paris gives "City5". Every other city falls back to Id(), so Berlin
		/// gives "Berlin", and Sydney gives "SydneyNew" when Toolbox.UsingSydneyNew is set. Tokyo
		/// is matched before Id() is reached, so its TokyoNew and Shanghai variants still give
		/// "City2" here.
		/// </summary>
		public static string GetConfigBase(this City city)
		{
			switch (city) {
				case City.Tokyo:
					return "City2";
				case City.SanFrancisco:
					return "City3";
				case City.NewYork:
					return "City4";
				case City.Paris:
					return "City5";
				case City.London:
					return "City6";
				case City.Rome:
					return "City7";
				default:
					return city.Id();
			}
		}

		/// <summary>
		/// Builds the config file name and asks CfgManager.GetConfigWithVersionPriority to resolve
		/// it. For example, Rome becomes "City7Config.txt" before that lookup.
		/// </summary>
		public static string GetCityConfigName(this City city)
		{
			// Tokyo cannot be mapped directly to a Tokyo config, because it may be a Shanghai city under some conditions.
			string configName = null;
			if (city == City.Tokyo && Toolbox.TokyoReplacedWithShanghai()) {
				configName = "CN_ShanghaiConfig.txt";
			} else if (city == City.MutableCity) {
				// MutableCity returns its own config path directly and so skips the CfgManager
				// version lookup.
				return MutableCity.GetCityConfigPath(null);
			} else {
				configName = city.GetConfigBase() + "Config.txt";
			}
			return CfgManager.GetConfigWithVersionPriority(configName, false);
		}

		/// <summary>
		/// Raises AvailableCitiesOverrideCheat to the city's ordinal plus one and never lowers it.
		/// For example, forcing a city with ordinal 10 makes the value at least 11, and IsAvailable
		/// then passes ordinals 0 to 10.
		/// </summary>
		public static void ForceCityAvailableCheat(City city)
		{
			AvailableCitiesOverrideCheat = NumericExtensions.Max(AvailableCitiesOverrideCheat, ((int)city+1));
		}

		/// <summary>
		/// Checks run in a fixed order: mutable city, hard-disabled cities, BalloonRace, event
		/// cities, the Shanghai conflict, the cheat override and finally the server cap. An earlier
		/// return wins, so the cheat cannot unlock any city rejected before it.
		/// </summary>
		public static bool IsAvailable(this City city)
		{
			// A mutable city's availability depends only on whether its resources are present.
			if(IsMutableCity(city))
				return IsResourcesAvailable(city, null);

			if (city == City.PowerUps)
				return false;
			if (city == City.LasVegas)
				return false;
			if (city == City.OutbackChallenge)
				return false;
			// BalloonRace is tested before the generic event-city rule so that it also needs
			// BalloonRace.Instance.IsAvailable(true), not only the Skins bundle.
			if (city == City.BalloonRace) 
				return DLCBundles.Skins.Installed && BalloonRace.Instance.IsAvailable(true);
			// Event cities are gated only on the Skins bundle being installed, not on the ordinal
			// cap below.
			if (IsEventCity(city)) 
				return DLCBundles.Skins.Installed;
			// When Tokyo already stands for Shanghai (see Id and GetBundle), the separate Shanghai
			// entry reports unavailable.
			if (city == City.Shanghai && Toolbox.TokyoReplacedWithShanghai())
				return false;
			// The cheat override is an exclusive upper bound on the ordinal, matching the plus-one
			// set in ForceCityAvailableCheat.
			if (((int)city) < AvailableCitiesOverrideCheat) {
				return true;
			}
			// The cap comes from the China config in China mode and from the server config
			// otherwise, and it never exceeds 116. For example, a cap of 40 makes ordinals 0 to 39
			// available and 40 or above unavailable, while a server value of 200 is clamped to
			// 116.
			var maxAvailableCities = Math.Min(116, The.Application.ChinaGameMode ? The.Config.ChinaNumAvailableCities: The.Config.MaxServerAvailableCities);
			// maxAvailableCities being == 0 means unborn, available, but not really released yet
			if (maxAvailableCities > 0 && (int)city >= maxAvailableCities)
				return false;
			return true;
		}

		/// <summary>
		/// Gives the string identifier of a city. It defaults to the enum name, with variant ids
		/// for Sydney, Tokyo and the mutable city. The Shanghai replacement is tested before
		/// UseNewTokyo, the same precedence GetBundle uses.
		/// </summary>
		public static string Id(this City city)
		{
			if (city == City.Sydney && Toolbox.UsingSydneyNew)
				return "SydneyNew";
			if (city == City.Tokyo && Toolbox.TokyoReplacedWithShanghai())
				return "CN_Shanghai";			
			if (city == City.Tokyo && UseNewTokyo) 
				return "TokyoNew";
			if (city == City.MutableCity)
				return MutableCity.Config.Id;
	
			return city.ToString();
		}

		/// <summary>
		/// Builds the map-mask texture for map block bId from a path template. The listed cities
		/// have folder names that differ from Id(), so they get hard-coded templates.
		/// </summary>
		public static SerializableTexture CreateMapMask(this City city, int bId)
		{
			// UseNewTokyo is tested before the Shanghai replacement here, so it takes precedence
			// for map masks.
			if (city == City.Tokyo && UseNewTokyo)
				return new SerializableTexture("Game/Levels/TokyoNew/Data/BG/MapMasks/{0}", bId);
			if (city == City.Tokyo && Toolbox.TokyoReplacedWithShanghai())
				return new SerializableTexture("Game/Levels/Shanghai/Data/BG/MapMasks/{0}", bId);
			if (city == City.Shanghai)
				return new SerializableTexture("Game/Levels/ShanghaiTrue/Data/BG/MapMasks/{0}", bId);
			if (city == City.SaintPetersburg)
				return new SerializableTexture("Game/Levels/stPetersburg/Data/BG/MapMasks/{0}", bId);
			if (city == City.KualaLumpur)
				return new SerializableTexture("Game/Levels/Kuala_Lumpur/Data/BG/MapMasks/{0}", bId);
			if (city == City.RoadTrip)
				return new SerializableTexture("Game/Levels/Road Trip/Data/BG/MapMasks/{0}", bId);
			// Every other city uses Id() as the folder, so Sydney's new variant and mutable-city
			// ids flow into the path as well.
			return new SerializableTexture("Game/Levels/{0}/Data/BG/MapMasks/{1}", city.Id(), bId);
		}

		/// <summary>
		/// Translates a legacy extra-animation name into the numbered name used by the new Sydney
		/// or new Tokyo special-object sets. A name without a mapping, or any other city, comes
		/// back unchanged. The numbers are not in listing order; for example, "Surfing" maps to
		/// "11" while "Sharks" maps to "10".
		/// </summary>
		public static string ConvertLegacyExtraAnimations(this City city, string name)
		{
			if (city == City.Sydney && UseNewSOInSydney) {
				switch (name) {
					case "Dolphins": return "01";
					case "Truck": return "02";
					case "Eucalyptus": return "03";
					case "FireFighter": return "04";
					case "F1PitStop": return "05";
					case "MetroDrill": return "06";
					case "Cinema": return "07";
					case "Exposition": return "08";
					case "Beach": return "09";
					case "Sharks": return "10";
					case "ButterFlies": return "12";
					case "Waiters": return "13";
					case "Surfing": return "11";
					case "EucalyptusBloom": return "14";
					case "Fountain": return "15";
					case "Villiage": return "16";
					case "Diver": return "17";
					case "Bay": return "18";
					case "ScienceTruck": return "20";
					case "ArtTruck": return "21";
					case "TechTruck": return "19";
				}
			} else if (city == City.Tokyo && UseNewTokyo && UseNewSOInTokyo) {
				switch (name) {
					case "5_KoiPool": return "01";
					case "17_Kaiju": return "02";
					case "28_ZenGarden": return "03";
					case "33_FishMarket": return "04";
					case "39_SakuraGarden": return "05";
					case "41_SushiRestaurant": return "06";
					case "47_ChopstickFactory": return "07";
					case "53_Theater": return "08";
					case "58_SetOfMasks": return "09";
					case "62_AnimeCenter": return "10";
					case "68_Origami": return "11";
					case "74_GinzaShopping": return "12";
					case "78_ConcertHall": return "13";
					case "81_BonsaiTreeGarden": return "14";
					case "89_FanFactory": return "15";
					case "92_KimonoFactory": return "16";
					case "98_TokyoCentralGallery": return "17";
					case "106_SouvenirShop": return "18";
					case "108_BarberShop": return "19";
					case "114_RamenFactory": return "20";
					case "118_MusicHall": return "21";
				}
			}
			return name;
		}

		/// <summary>
		/// Under the new Tokyo map, the three legacy Tokyo secretary names are replaced by their
		/// TokyoNew counterparts; any other name or city passes through unchanged.
		/// </summary>
		public static string ConvertLegacySecretaryOverrides(this City city, string name)
		{
			if (city == City.Tokyo && UseNewTokyo) {
				if (name == "ScienceTokyo")
					return "TokyoNewScientist";
				if (name == "ArtTokyo")
					return "TokyoNewProducer";
				if (name == "TechTokyo")
					return "TokyoNewBuilder";
			}
			return name;
		}

		/// <summary>
		/// applyBrackets selects the "ApplyBr" case for Toolbox.LocalizeEx; otherwise an empty case
		/// string is passed with the same key.
		/// </summary>
		public static string GetLocalizationName(this City city, bool applyBrackets = false)
		{
			return Toolbox.LocalizeEx(applyBrackets ? "ApplyBr" : "", city.GetLocalizationNameBase());
		}

		/// <summary>
		/// Same lookup with the caller choosing the localization case.
		/// </summary>
		public static string GetLocalizationName(this City city, string @case)
		{
			return Toolbox.LocalizeEx(@case, city.GetLocalizationNameBase());
		}

		/// <summary>
		/// Returns the localization key for a city, which both GetLocalizationName overloads pass
		/// to Toolbox.LocalizeEx.
		/// </summary>
		public static string GetLocalizationNameBase(this City city)
		{
			switch (city) {
				case City.Sydney:
					return "[224]Sydney";
				case City.Tokyo:
					// Tokyo shares Shanghai's key when it is replaced, matching Id and GetBundle.
					return Toolbox.TokyoReplacedWithShanghai() ? "[1641]Shanghai" : "[223]Tokyo";
				case City.SanFrancisco:
					return "[699]San Francisco";
				case City.NewYork:
					return "[762]New York";
				case City.Paris:
					return "[1102]Paris";
				case City.London:
					return "[1191]London";
				case City.Rome:
					return "[1382]Rome";
				case City.Berlin:
					return "[1558]Berlin";
				case City.NewOrleans:
					return "[1917]New Orleans";
				case City.Barcelona:
					return "[2080]Barcelona";
				case City.Shanghai:
					return "[1641]Shanghai";
				case City.LosAngeles:
					return "[2408]Los Angeles";
				case City.Seoul:
					return "[2413]Seoul";
				case City.Havana:
					return "[2694]Havana";
				case City.RioDeJaneiro:
					return "[2967]Rio De Janeiro";
				case City.SaintPetersburg:
					return "[3165]Saint-Petersburg";
				case City.MexicoCity:
					return "[2784]Mexico City";
				case City.CapeTown:
					return "[3255]CapeTown";
				case City.Budapest:
					return "[3607]Budapest";
				case City.LasVegas:
					return "[3921]LasVegas";
				case City.Tahiti:
					return "[3606]Tahiti";
				case City.Cairo:
					return "[4094]Cairo";
				case City.Dubai:
					return "[698]Dubai";
				case City.Marrakech:
					return "[4485]Marrakech";
				case City.Bangkok:
					return "[4556]Bangkok";
				case City.Istanbul:
					return "[4886]Istanbul";
				case City.Athens:
					return "[5064]Athens";
				case City.Amsterdam:
					return "[5388]Amsterdam";
				case City.Hawaii:
					return "[5421]Hawaii";
				case City.HongKong:
					return "[5611]Hong Kong";
				case City.Singapore:
					return "[5928]Singapore";
				case City.NewDelhi:
					return "[6114]New Delhi";
				case City.Prague:
					return "[6302]Prague";
				case City.Venice:
					return "[6489]Venice";
				case City.Moscow:
					return "[6528]Moscow";
				case City.Monaco:
					return "[6871]Monaco";
				case City.Edinburgh:
					return "[7051]Edinburgh";
				case City.Queenstown:
					return "[6716]Queenstown";
				case City.Montreal:
					return "[7412]Montreal";
				case City.Manila:
					return "[7230]Manila";
				case City.Maldives:
					return "[7713]Maldives";
				case City.Vienna:
					return "[8165]Vienna";
				case City.Transilvania:
					return "[7595]Transilvania";
				case City.NorthPole:
					return "[7701]North Pole";
				case City.Kathmandu:
					return "[8430]Kathmandu";
				case City.Munich:
					return "[8612]Munich";
				case City.KualaLumpur:
					return "[8791]Kuala Lumpur";
				case City.SiemReap:
					return "[8969]Siem Reap";
				case City.Hanoi:
					return "[8970]Hanoi";
				case City.Lisbon:
					return "[9336]Lisbon";
				case City.Cancun:
					return "[9534]Cancun";
				case City.Stockholm:
					return "[9589]Stockholm";
				case City.Everest:
					return "[9775]Everest";
				case City.Dublin:
					return "[9783]Dublin";
				case City.EmeraldGrove:
					return "[9963]Emerald Grove";
				case City.Casablanca:
					return "[10016]Casablanca";
				case City.Amman:
					return "[10198]Amman";
				case City.EasterBunnyIsland:
					return "[10383]EasterBunnyIsland";
				case City.Bogota:
					return "[10382]Bogota";
				case City.Cannes:
					return "[10625]Cannes";
				case City.EnchantedBlossomValley:
					return "[10804]Enchanted Blossom Valley";
				case City.MidsummerMeadow:
					return "[10859]MidsummerMeadow";
				case City.Vancouver:
					return "[10855]Vancouver";
				case City.RoadTrip:
					return "[11118]Road Trip";
				case City.Boston:
					return "[11113]Boston";
				case City.SummerCamp:
					return "[11417]SummerCamp";
				case City.Lima:
					return "[11411]Lima";
				case City.Vladivostok:
					return "[11659]Vladivostok";
				case City.Transilvania2:
					return "[11935]Transilvania2";
				case City.SantaFe:
					return "[11837]Santa Fe";
				case City.AbuDhabi:
					return "[12196]Abu Dhabi";
				case City.Copenhagen:
					return "[12379]Copenhagen";
				case City.NorthPole2:
					return "[12563]North Pole 2";
				case City.HardEverest:
					return "[12645]Hard Everest";
				case City.Melbourne:
					return "[12651]Melbourne";
				case City.Toronto:
					return "[12821]Toronto";
				case City.Miami:
					return "[12978]Miami";
				case City.SweetheartIsland:
					return "[13121]Sweetheart Island";
				case City.Beijing:
					return "[13119]Beijing";
				case City.SkiValley:
					return "[13314]Ski Valley";
				case City.Milan:
					return "[13367]Milan";
				case City.SerengetiSafari:
					return "[13507]SerengetiSafari";
				case City.BuenosAires:
					return "[13506]BuenosAires";
				// Both reef editions share one key, so they get the same display name.
				case City.BigBarrierReef:
				case City.BigBarrierReef2:
					return "[13883]GreatBarrierReef";
				case City.Kyoto:
					return "[13706]Kyoto";
				case City.GardenParty:
					return "[13834]GardenParty";
				case City.Johannesburg:
					return "[13832]Johannesburg";
				case City.BBQParty:
					return "[14178]BBQParty";
				case City.Macau:
					return "[13938]Macau";
				case City.Dubrovnik:
					return "[14175]Dubrovnik";
				case City.SpaceCamp:
					return "[14379]SpaceCamp";
				case City.Nashville:
					return "[14285]Nashville";
				// The mutable city takes its display name from the runtime config, not from a
				// fixed key.
				case City.MutableCity:
					return MutableCity.Config.DisplayName;
				case City.Florence:
					return "[14465]Florence";
				case City.Seattle:
					return "[14618]Seattle";
				case City.ComicCon:
					return "[14724]ComicCon";
				case City.SaoPaulo:
					return "[14784]SaoPaulo";
				case City.Reykjavik:
					return "[14903]Reykjavik";
				case City.Halloween2018:
					return "[15179]Halloween2018";
				case City.Ulaanbaatar:
					return "[15061]Ulaanbaatar";
				case City.Chicago:
					return "[15258]Chicago";
				case City.Minsk:
					return "[15409]Minsk";
				case City.TheSweetShop:
					return "[15539]TheSweetShop";
				case City.Mumbai:
					return "[15625]Mumbai";
				case City.BalloonRace:
					return "[15866]BalloonRace";
				case City.Luxembourg:
					return "[15877]Luxembourg";
				case City.SweetheartIsland2:
					// The second edition reuses the first edition's bracketed number with
					// different trailing text; GardenParty2 below does the same.
					return "[13121]SweetheartIsland2";
				case City.PhnomPenh:
					return "[16016]PhnomPenh";
				case City.Chengdu:
					return "[16068]Chengdu";
				case City.Austin:
					return "[16206]Austin";
				case City.Novosibirsk:
					return "[16361]Novosibirsk";
				case City.GardenParty2:
					return "[13834]GardenParty2";
				case City.Merida:
					return "[16513]Merida";
				// Any city without a case throws here, as in GetBundle, so both switches need the
				// same new entries.
				default:
					{
						throw new NotImplementedForCityException(city);
					}
			}
		}
	}
}
