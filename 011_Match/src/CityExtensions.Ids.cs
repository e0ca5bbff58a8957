using System;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.ReskinnableCity;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public static partial class CityExtensions
	{
		public static bool UseNewTokyo = true;
		public static bool UseNewSanFrancisco => The.Config?.UseNewSanFrancisco ?? true;

		static readonly string[] legacySydneyAnimations = "Dolphins Truck Eucalyptus FireFighter F1PitStop MetroDrill Cinema Exposition Beach Sharks Surfing ButterFlies Waiters EucalyptusBloom Fountain Villiage Diver Bay TechTruck ScienceTruck ArtTruck".Split(' ');
		static readonly string[] legacyTokyoAnimations = "5_KoiPool 17_Kaiju 28_ZenGarden 33_FishMarket 39_SakuraGarden 41_SushiRestaurant 47_ChopstickFactory 53_Theater 58_SetOfMasks 62_AnimeCenter 68_Origami 74_GinzaShopping 78_ConcertHall 81_BonsaiTreeGarden 89_FanFactory 92_KimonoFactory 98_TokyoCentralGallery 106_SouvenirShop 108_BarberShop 114_RamenFactory 118_MusicHall".Split(' ');

		/// <summary>Folder and bundle name of the city's content.</summary>
		public static string Id(this City city)
		{
			if (city.IsSydneyNew())
				return "SydneyNew";
			if (city == City.Tokyo && Toolbox.TokyoReplacedWithShanghai())
				return "CN_Shanghai";
			if (city == City.Tokyo && UseNewTokyo)
				return "TokyoNew";
			if (city == City.SanFrancisco && UseNewSanFrancisco)
				return "SanFranciscoNew";
			return city.IsReskinnableCity() ? city.GetReskinnableCityId() ?? city.ToString() : city.ToString();
		}

		public static string GetString(this City city) => city.Id();

		/// <summary>The city whose Id() is <paramref name="id"/>.</summary>
		public static bool TryParseCity(this string id, out City city)
		{
			foreach (var c in Toolbox.GetEnumValues<City>()) {
				if (c.Id() == id) {
					city = c;
					return true;
				}
			}
			city = default;
			return false;
		}

		public static string NextCityId(this City city) => city.NextCity().Id();

		/// <summary>The bundle field of DLCBundles named as the city's id; a reskinnable city has a bundle per config id; null where the city has none.</summary>
		public static DLCBundle GetBundle(this City city)
		{
			var id = city.Id();
			if (city == City.Sydney)
				return DLCBundles.Sydney;
			if (city.IsReskinnableCity())
				return string.IsNullOrWhiteSpace(id) ? null : DLCBundles.GetReskinnableCityBundle(id);
			return typeof(DLCBundles).GetField(id)?.GetValue(null) as DLCBundle;
		}

		public static int GetBundleSize(this City city) => city.GetBundle().Size;

		/// <summary>Reskinnable cities need their resources; retired cities never; event cities need the skins bundle; the rest are limited by the server's city count.</summary>
		public static bool IsAvailable(this City city)
		{
			if (city.IsReskinnableCity())
				return city.IsResourcesAvailable();
			// The names after Thanksgiving2024 were appended to City for the callers that name them: no table knows them.
			if (city > City.Thanksgiving2024 || city == City.PowerUps || city == City.LasVegas || city == City.OutbackChallenge || city == City.BalloonRace
				|| city == City.Shanghai && Toolbox.TokyoReplacedWithShanghai())
				return false;
			if (city.IsEventCity())
				return DLCBundles.Skins.Installed;
			var max = The.Config.MaxServerAvailableCities;
			return max <= 0 || (int)city < max;
		}

		public static bool IsCurrentProgressCity(this City city) => city == The.Progress.GetCurrentCity();

		public static bool IsLastInFlow(this City city) => Toolbox.EnumerateAvailableCitiesInFlow().Select(c => (City?)c).LastOrDefault() == city;

		public static string KontagentName(this City city) => city.DataTrackingName();

		public static ReefCityMap.ReefBranch GetSelectedBranch(this City city) => ReefCityMap.GetSelectedBranch(city);

		public static string GetReskinnableCityId(this City city) => ReskinnableCityConfig.GetReskinnableCityId(city);

		public static ISprite CreateMapMask(this City city, int keyBuilding) => new SerializableSprite($"Game/Levels/{city.Id()}/Data/BG/MapMasks/{keyBuilding}");

		/// <summary>Old level data names Sydney's and new Tokyo's extra animations by name; their scenes number them 01, 02, ...</summary>
		public static string ConvertLegacyExtraAnimations(this City city, string name)
		{
			var names = city == City.Sydney ? legacySydneyAnimations : city == City.Tokyo && UseNewTokyo ? legacyTokyoAnimations : null;
			var i = names == null ? -1 : Array.IndexOf(names, name);
			return i < 0 ? name : (i + 1).ToString("00");
		}

		public static string ConvertLegacySecretaryOverrides(this City city, string name)
		{
			if (city != City.Tokyo || !UseNewTokyo)
				return name;
			return name switch { "ScienceTokyo" => "TokyoNewScientist", "ArtTokyo" => "TokyoNewProducer", "TechTokyo" => "TokyoNewBuilder", _ => name };
		}

		public static string GetLocalizationName(this City city, bool applyBrackets = false)
		{
			var name = city.GetLocalizationName("");
			return applyBrackets ? name.LocalizeAndApplyBracketsWithText() : name;
		}

		/// <summary>A reskinnable city's configured name, else the id spelt out ("RioDeJaneiro" reads "Rio De Janeiro"); no grammatical cases here, so the case argument changes nothing.</summary>
		public static string GetLocalizationName(this City city, string @case)
		{
			var name = city.IsReskinnableCity() ? ReskinnableCityConfig.GetConfig(city).DisplayName : Regex.Replace(city.ToString().TrimEnd('_'), "(?<=[a-z])(?=[A-Z0-9])", " ");
			return name.Localize();
		}
	}
}
