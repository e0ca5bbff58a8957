/*
 * Extension methods on the City enum answer per-city questions: which UI and features apply, which
 * asset paths to load, and which notification text to show. Most answers come from fixed switch
 * tables. For MutableCity, the answer is read from MutableCity.Config, or from the config for a
 * given id, so it can change with the loaded event. Several flags compare enum values (city >= X),
 * so they depend on the declaration order of City members. The path helpers build on
 * MapScenePath's directory and switch backslashes to forward slashes.
 */
using System;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Builds the share icon path for a key building index. Sydney uses kb as is, while every
		/// other listed city uses kb + 1, padded to at least two digits. For example, kb 0 gives
		/// "sydney_kb/00.png" but "miami_kb/01.png". Cities that are not listed get null, so
		/// callers must handle a missing icon.
		/// </summary>
		public static string CompleteKBShareIcon(this City city, int kb)
		{
			switch (city)
			{
				case City.Sydney:
					return $"sydney_kb/{kb:00}.png";
				case City.Tokyo:
					// When UseNewTokyo is false, Tokyo has no share icon and null comes back.
					return UseNewTokyo ? $"tokyo_kb/{kb + 1:00}.png" : null;
				case City.Transilvania2:
					return $"transilvania2_kb/{kb + 1:00}.png";
				case City.SantaFe:
					return $"santa_fe_kb/{kb + 1:00}.png";
				case City.NorthPole2:
					return $"north_pole2_kb/{kb + 1:00}.png";
				// Both Sweetheart Island cities share one icon folder, as do the two Garden Party
				// cities below.
				case City.SweetheartIsland:
				case City.SweetheartIsland2:
					return $"sweetheart_island_kb/{kb + 1:00}.png";
				case City.Miami:
					return $"miami_kb/{kb + 1:00}.png";
				case City.SkiValley:
					return $"ski_valley_kb/{kb + 1:00}.png";
				case City.Beijing:
					return $"beijing_kb/{kb + 1:00}.png";
				case City.Milan:
					return $"milan_kb/{kb + 1:00}.png";
				case City.BuenosAires:
					return $"buenos_aires_kb/{kb + 1:00}.png";
				case City.SerengetiSafari:
					return $"serengeti_safari_kb/{kb + 1:00}.png";
				case City.Kyoto:
					return $"kyoto_kb/{kb + 1:00}.png";
				case City.GardenParty:
				case City.GardenParty2:
					return $"garden_party_kb/{kb + 1:00}.png";
				case City.Johannesburg:
					return $"johannesburg_kb/{kb + 1:00}.png";
				case City.BBQParty:
					return $"bbq_party_kb/{kb + 1:00}.png";
				case City.Macau:
					return $"macau_kb/{kb + 1:00}.png";
				case City.SpaceCamp:
					return $"space_camp_kb/{kb + 1:00}.png";
				case City.Dubrovnik:
					return $"dubrovnik_kb/{kb + 1:00}.png";
				case City.Nashville:
					return $"nashville_kb/{kb + 1:00}.png";
				case City.Florence:
					return $"florence_kb/{kb + 1:00}.png";
				case City.Seattle:
					return $"seattle_kb/{kb + 1:00}.png";
				case City.ComicCon:
					return $"comic_con_kb/{kb + 1:00}.png";
				case City.SaoPaulo:
					return $"sao_paulo_kb/{kb + 1:00}.png";
				case City.Reykjavik:
					return $"reykjavik_kb/{kb + 1:00}.png";
				case City.Halloween2018:
					return $"halloween2018_kb/{kb + 1:00}.png";
				case City.Ulaanbaatar:
					return $"ulaanbaatar_kb/{kb + 1:00}.png";
				case City.Chicago:
					return $"chicago_kb/{kb + 1:00}.png";
				case City.TheSweetShop:
					return $"the_sweet_shop_kb/{kb + 1:00}.png";
				case City.Minsk:
					return $"minsk_kb/{kb + 1:00}.png";
				case City.Mumbai:
					return $"mumbai_kb/{kb + 1:00}.png";
				case City.Luxembourg:
					return $"luxembourg_kb/{kb + 1:00}.png";
				case City.PhnomPenh:
					return $"phnom_penh_kb/{kb + 1:00}.png";
				case City.Chengdu:
					return $"chengdu_kb/{kb + 1:00}.png";
				case City.Austin:
					return $"austin_kb/{kb + 1:00}.png";
				case City.Novosibirsk:
					return $"novosibirsk_kb/{kb + 1:00}.png";
				case City.Merida:
					return $"merida_kb/{kb + 1:00}.png";
				default:
					return null;
			}
		}

		public static bool IsEverest(this City city) => city == City.Everest || city == City.HardEverest;

		public static bool IsReef(this City city) => city == City.BigBarrierReef || city == City.BigBarrierReef2;

		public static bool IsLasVegas(this City city) => city == City.LasVegas;

		/// <summary>
		/// Uses the compact resource bar for the reef and Everest challenges, the mutable city and
		/// the balloon race.
		/// </summary>
		public static bool UsingSmallResourceBar(this City city) => IsReef(city) || IsEverest(city) || IsMutableCity(city) || city == City.BalloonRace;

		/// <summary>
		/// Lists the same six cities as IsTradeCenterAllowed, but each list is kept separately.
		/// Editing one does not change the other.
		/// </summary>
		public static bool IsShowingGoalsList(this City city)
		{
			switch (city)
			{
				case City.Everest:
				case City.HardEverest:
				case City.BigBarrierReef:
				case City.MutableCity:
				case City.BigBarrierReef2:
				case City.BalloonRace:
					return false;
				default:
					return true;
			}
		}

		public static bool IsTradeCenterAllowed(this City city)
		{
			switch (city)
			{
				case City.Everest:
				case City.HardEverest:
				case City.BigBarrierReef:
				case City.MutableCity:
				case City.BigBarrierReef2:
				case City.BalloonRace:
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// For MutableCity, the result follows the loaded event config rather than a fixed value.
		/// </summary>
		public static bool IsChallengeCity(this City city)
		{
			switch (city)
			{
				case City.Everest:
				case City.HardEverest:
				case City.BigBarrierReef:
				case City.BigBarrierReef2:
					return true;
				case City.MutableCity:
					return MutableCity.Config.ChallengeCity;
				default:
					return false;
			}
		}

		public static bool IsMutableCity(this City city) => city == City.MutableCity;

		/// <summary>
		/// If id parses as a City value, the enum overload runs with no id, so a parsed MutableCity
		/// falls back to the configured event id. Any other string is treated as a mutable city id.
		/// </summary>
		public static bool IsResourcesAvailable(string id)
		{
			return Toolbox.TryParseEnum(id, out City city)
				? city.IsResourcesAvailable()
				: City.MutableCity.IsResourcesAvailable(id);
		}

		/// <summary>
		/// Only MutableCity can be unavailable. Its id falls back to MutableEventCityId. A blank
		/// id, an uninstalled DLC bundle or an unknown config each return false, in that order.
		/// Every other city returns true.
		/// </summary>
		public static bool IsResourcesAvailable(this City city, string id = null)
		{
			if (city == City.MutableCity)
			{
				id = id ?? The.Config.MutableEventCityId;
				if (id.IsNullOrWhiteSpace())
				{
					return false;
				}
				if (!DLCBundles.GetMutableCityBundle(id).Installed)
				{
					return false;
				}
				if (MutableCity.GetConfig(id).IsUnknown)
				{
					return false;
				}
			}
			return true;
		}

		public static bool UsingNewKeyBuildingAnimation(this City city)
		{
			// The six listed event cities opt out. Any other city uses the new animation only if
			// it is declared at or after SantaDumpling.
			return city switch
			{
				City.BBQParty
				or City.SpaceCamp
				or City.ComicCon
				or City.Halloween2018
				or City.SweetheartIsland2
				or City.GardenParty2 => false, _ => (city >= City.SantaDumpling), 
			};
		}

		public static bool UsingNewGameScreenBackground(this City city) => city >= City.Luxembourg;

		public static bool UsingNewLVLRotation(this City city) => city >= City.PhnomPenh;

		/// <summary>
		/// SweetheartIsland2 is excluded even though enum order alone might include it. MutableCity
		/// is always included. Other cities qualify from Novosibirsk onward.
		/// </summary>
		public static bool UsingNewKBConfigs(this City city)
		{
			switch (city)
			{
				case City.SweetheartIsland2:
					return false;
				case City.MutableCity:
					return true;
				default:
					return city >= City.Novosibirsk;
			}
		}

		/// <summary>
		/// Combines the map scene's directory with "AllChars". For example, if MapScenePath is
		/// "X/Map/Scene", the result is "X/Map/AllChars", using forward slashes even on Windows.
		/// </summary>
		public static string GetCharactersScenePath(this City city) => System.IO.Path.Combine(System.IO.Path.GetDirectoryName(MapScenePath(city)), "AllChars").Replace("\\", "/");

		public static string GetCardsAssetsPath(this City city) => System.IO.Path.Combine(System.IO.Path.GetDirectoryName(MapScenePath(city)), "PlayCards").Replace("\\", "/");

		/// <summary>
		/// Appends to the PlayCards path with a literal slash, which matches the normalized
		/// separators.
		/// </summary>
		public static string GetCardsImagesPath(this City city) => city.GetCardsAssetsPath() + "/CardScreenImage";

		public static string GetKeyBuildingImagesPath(this City city) => Toolbox.PathCombine(System.IO.Path.GetDirectoryName(MapScenePath(city)), "Data", "KeyBuildings").Replace("\\", "/");

		/// <summary>
		/// Only the two Everest cities have this message. Any other city throws
		/// NotImplementedForCityException.
		/// </summary>
		public static string EverestStartNotificationMsg(this City city)
		{
			return city switch
			{
				City.Everest => "[10019]The Everest Challenge is now open for a limited time!".Localize(),
				City.HardEverest => "[12653]The Hard Everest Challenge is now open for a limited time!".Localize(),
				_ => throw new NotImplementedForCityException(city),
			};
		}

		/// <summary>
		/// A mutable city is blocked when its config disallows the jar, and the balloon race is
		/// always blocked. Challenge cities are also excluded, which includes a mutable city whose
		/// config marks it as a challenge.
		/// </summary>
		public static bool IsEligibleForTravelJar(this City city)
		{
			if (city.IsMutableCity() && !MutableCity.Config.AllowTravelJar)
			{
				return false;
			}
			if (city == City.BalloonRace)
			{
				return false;
			}
			return !city.IsChallengeCity();
		}

		/// <summary>
		/// The mutable city follows its config and the balloon race never grants these rewards. All
		/// other cities grant them.
		/// </summary>
		public static bool LevelCompletionRewardsEnabled(this City city, int level, int sublevel, int tier)
		{
			if (IsMutableCity(city))
			{
				return MutableCity.Config.EnableLevelCompletionRewards;
			}
			if (city == City.BalloonRace)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, the config is consulted only for the mutable
		/// city.
		/// </summary>
		public static bool UseAnimationForCompletedCollectibles(this City city) => city == City.ComicCon || city == City.BBQParty || city == City.SpaceCamp || city == City.Halloween2018 || city.IsMutableCity() && MutableCity.Config.UseAnimationForCompletedCollectibles;

		/// <summary>
		/// The balloon race is always single tier, the mutable city follows its config, and
		/// everything else is multi-tier.
		/// </summary>
		public static bool IsSingleTierCity(this City city)
		{
			if (city == City.MutableCity)
			{
				return MutableCity.Config.SingleTier;
			}
			if (city == City.BalloonRace)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the mutable city can turn marbles off, through its config.
		/// </summary>
		public static bool AllowResourceMarbles(this City city) => city != City.MutableCity || MutableCity.Config.AllowResourceMarbles;

		/// <summary>
		/// The balloon race has a fixed 20 levels. Null means the city has no fixed tournament
		/// count.
		/// </summary>
		public static int? GetTournamentLevelsCount(this City city)
		{
			if (city == City.BalloonRace)
			{
				return 20;
			}
			return null;
		}

		/// <summary>
		/// Like the start message, this throws for any city other than the two Everest variants.
		/// </summary>
		public static string EverestEndNotificationMsg(this City city)
		{
			return city switch
			{
				City.Everest => "[10020]The Everest Challenge is ending soon! Can you reach the summit?".Localize(),
				City.HardEverest => "[12654]The Hard Everest Challenge is ending soon! Can you reach the summit?".Localize(),
				_ => throw new NotImplementedForCityException(city),
			};
		}
	}
}
