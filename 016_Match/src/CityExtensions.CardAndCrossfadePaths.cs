/*
 * Maps a City value to asset path strings: a folder of card images ending in
 * PlayCards/ImageForMap/, and two scene paths ending in a CrossFadeTo or CrossFadeFrom segment.
 * Each of the three methods is a fixed chain of per-city cases that ends in a fallback built from
 * city.Id(), so a city with no explicit case gets Game/Levels/<Id>/ followed by the method's
 * suffix. A few cases read runtime values (Toolbox.UsingSydneyNew,
 * Toolbox.TokyoReplacedWithShanghai(), UseNewTokyo and the Las Vegas Daytime in
 * The.ApplicationData), so the same city can give different paths as those values change. The
 * methods are independent, except that OutbackChallenge in the two crossfade methods delegates to
 * Sydney.
 */
using System;

using Lime;

using Match.ScreensAndDialogs.Map.LasVegas;


namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Returns a folder path ending in a slash, so callers can append a file name directly.
		/// Folder names mostly match the enum name, but several differ (ShanghaiTrue, stPetersburg,
		/// Kuala_Lumpur, "Road Trip"), so a new case can't always be derived from the enum name.
		/// </summary>
		public static String CardMapImagesFolder(this City city)
		{
			switch (city)
			{
				// The Sydney folder depends on Toolbox.UsingSydneyNew at call time, so the result
				// can change between calls if that flag changes.
				case City.Sydney:
					if (Toolbox.UsingSydneyNew) return "Game/Levels/SydneyNew/PlayCards/ImageForMap/";
					return "Game/Levels/Sydney/PlayCards/ImageForMap/";
				// UseNewTokyo is checked before TokyoReplacedWithShanghai() here. The crossfade
				// methods check them in the opposite order, so when both are true this returns
				// TokyoNew while they return Shanghai paths.
				case City.Tokyo:
					if (UseNewTokyo) return "Game/Levels/TokyoNew/PlayCards/ImageForMap/";
					// Tokyo can resolve to the plain "Shanghai" folder; City.Shanghai itself uses
					// a different folder, "ShanghaiTrue", on the next case.
					return Toolbox.TokyoReplacedWithShanghai() ? "Game/Levels/Shanghai/PlayCards/ImageForMap/" : "Game/Levels/Tokyo/PlayCards/ImageForMap/";
				case City.SanFrancisco: return "Game/Levels/SanFrancisco/PlayCards/ImageForMap/";
				case City.NewYork: return "Game/Levels/NewYork/PlayCards/ImageForMap/";
				case City.Paris: return "Game/Levels/Paris/PlayCards/ImageForMap/";
				case City.London: return "Game/Levels/London/PlayCards/ImageForMap/";
				case City.Rome: return "Game/Levels/Rome/PlayCards/ImageForMap/";
				case City.Berlin: return "Game/Levels/Berlin/PlayCards/ImageForMap/";
				case City.NewOrleans: return "Game/Levels/NewOrleans/PlayCards/ImageForMap/";
				case City.Barcelona: return "Game/Levels/Barcelona/PlayCards/ImageForMap/";
				// City.Shanghai maps to "ShanghaiTrue", not "Shanghai", keeping it apart from the
				// folder Tokyo uses when TokyoReplacedWithShanghai() is true.
				case City.Shanghai: return "Game/Levels/ShanghaiTrue/PlayCards/ImageForMap/";
				case City.LosAngeles: return "Game/Levels/LosAngeles/PlayCards/ImageForMap/";
				case City.Seoul: return "Game/Levels/Seoul/PlayCards/ImageForMap/";
				case City.Havana: return "Game/Levels/Havana/PlayCards/ImageForMap/";
				case City.RioDeJaneiro: return "Game/Levels/RioDeJaneiro/PlayCards/ImageForMap/";
				// The folder name here is lower-case "stPetersburg", not the enum name; the
				// crossfade methods use the same spelling.
				case City.SaintPetersburg: return "Game/Levels/stPetersburg/PlayCards/ImageForMap/";
				case City.MexicoCity: return "Game/Levels/MexicoCity/PlayCards/ImageForMap/";
				case City.CapeTown: return "Game/Levels/CapeTown/PlayCards/ImageForMap/";
				case City.Budapest: return "Game/Levels/Budapest/PlayCards/ImageForMap/";
				case City.LasVegas: return "Game/Levels/LasVegas/PlayCards/ImageForMap/";
				case City.Tahiti: return "Game/Levels/Tahiti/PlayCards/ImageForMap/";
				case City.Cairo: return "Game/Levels/Cairo/PlayCards/ImageForMap/";
				case City.Dubai: return "Game/Levels/Dubai/PlayCards/ImageForMap/";
				case City.Marrakech: return "Game/Levels/Marrakech/PlayCards/ImageForMap/";
				case City.Bangkok: return "Game/Levels/Bangkok/PlayCards/ImageForMap/";
				case City.Istanbul: return "Game/Levels/Istanbul/PlayCards/ImageForMap/";
				case City.Athens: return "Game/Levels/Athens/PlayCards/ImageForMap/";
				case City.Amsterdam: return "Game/Levels/Amsterdam/PlayCards/ImageForMap/";
				case City.Hawaii: return "Game/Levels/Hawaii/PlayCards/ImageForMap/";
				case City.HongKong: return "Game/Levels/HongKong/PlayCards/ImageForMap/";
				case City.Singapore: return "Game/Levels/Singapore/PlayCards/ImageForMap/";
				case City.NewDelhi: return "Game/Levels/NewDelhi/PlayCards/ImageForMap/";
				case City.Prague: return "Game/Levels/Prague/PlayCards/ImageForMap/";
				case City.Venice: return "Game/Levels/Venice/PlayCards/ImageForMap/";
				case City.Moscow: return "Game/Levels/Moscow/PlayCards/ImageForMap/";
				case City.Monaco: return "Game/Levels/Monaco/PlayCards/ImageForMap/";
				case City.Edinburgh: return "Game/Levels/Edinburgh/PlayCards/ImageForMap/";
				case City.Queenstown: return "Game/Levels/Queenstown/PlayCards/ImageForMap/";
				case City.Montreal: return "Game/Levels/Montreal/PlayCards/ImageForMap/";
				case City.Manila: return "Game/Levels/Manila/PlayCards/ImageForMap/";
				case City.Maldives: return "Game/Levels/Maldives/PlayCards/ImageForMap/";
				case City.Vienna: return "Game/Levels/Vienna/PlayCards/ImageForMap/";
				case City.Transilvania: return "Game/Levels/Transilvania/PlayCards/ImageForMap/";
				case City.NorthPole: return "Game/Levels/NorthPole/PlayCards/ImageForMap/";
				case City.Kathmandu: return "Game/Levels/Kathmandu/PlayCards/ImageForMap/";
				case City.Munich: return "Game/Levels/Munich/PlayCards/ImageForMap/";
				// The folder name uses an underscore, "Kuala_Lumpur", unlike the enum name
				// KualaLumpur.
				case City.KualaLumpur: return "Game/Levels/Kuala_Lumpur/PlayCards/ImageForMap/";
				case City.SiemReap: return "Game/Levels/SiemReap/PlayCards/ImageForMap/";
				case City.Hanoi: return "Game/Levels/Hanoi/PlayCards/ImageForMap/";
				case City.Lisbon: return "Game/Levels/Lisbon/PlayCards/ImageForMap/";
				case City.Cancun: return "Game/Levels/Cancun/PlayCards/ImageForMap/";
				case City.Stockholm: return "Game/Levels/Stockholm/PlayCards/ImageForMap/";
				case City.Dublin: return "Game/Levels/Dublin/PlayCards/ImageForMap/";
				case City.EmeraldGrove: return "Game/Levels/EmeraldGrove/PlayCards/ImageForMap/";
				case City.Casablanca: return "Game/Levels/Casablanca/PlayCards/ImageForMap/";
				case City.Amman: return "Game/Levels/Amman/PlayCards/ImageForMap/";
				case City.EasterBunnyIsland: return "Game/Levels/EasterBunnyIsland/PlayCards/ImageForMap/";
				case City.Bogota: return "Game/Levels/Bogota/PlayCards/ImageForMap/";
				case City.Cannes: return "Game/Levels/Cannes/PlayCards/ImageForMap/";
				case City.EnchantedBlossomValley: return "Game/Levels/EnchantedBlossomValley/PlayCards/ImageForMap/";
				case City.MidsummerMeadow: return "Game/Levels/MidsummerMeadow/PlayCards/ImageForMap/";
				case City.Vancouver: return "Game/Levels/Vancouver/PlayCards/ImageForMap/";
				// The folder name "Road Trip" contains a space, which the Id() fallback would not
				// necessarily produce.
				case City.RoadTrip: return "Game/Levels/Road Trip/PlayCards/ImageForMap/";
				case City.Boston: return "Game/Levels/Boston/PlayCards/ImageForMap/";
				// Any city without a case lands here, including OutbackChallenge, BigBarrierReef,
				// BigBarrierReef2 and any city for which IsEverest() holds, since those have no
				// case in this switch. The folder is then whatever city.Id() returns.
				default: return $"Game/Levels/{city.Id()}/PlayCards/ImageForMap/";
			}
		}

		/// <summary>
		/// Walks a chain of if checks top to bottom and returns the first match, so order matters
		/// wherever two checks could both hold. The last segment is spelled CrossFadeToMatch3 for
		/// some cities and CrossFadeToMach3 for others, and a new line copied from a neighbour
		/// carries that neighbour's spelling.
		/// </summary>
		public static String CrossfadeToGameScenePath(this City city)
		{
			// OutbackChallenge has no path of its own; it recurses once on Sydney, so it also
			// follows Toolbox.UsingSydneyNew.
			if (city == City.OutbackChallenge) return City.Sydney.CrossfadeToGameScenePath();
			// Both reef cities use the Match3 spelling and their own folders; without these lines
			// they would fall to the Id() fallback with the Mach3 spelling.
			if (city == City.BigBarrierReef) return "Game/Levels/BigBarrierReef/CrossFadeToMatch3";
			if (city == City.BigBarrierReef2) return "Game/Levels/BigBarrierReef2/CrossFadeToMatch3";
			if (city == City.Boston) return "Game/Levels/Boston/CrossFadeToMach3";
			if (city == City.RoadTrip) return "Game/Levels/Road Trip/CrossFadeToMach3";
			if (city == City.Vancouver) return "Game/Levels/Vancouver/CrossFadeToMach3";
			if (city == City.MidsummerMeadow) return "Game/Levels/MidsummerMeadow/CrossFadeToMach3";
			if (city == City.EnchantedBlossomValley) return "Game/Levels/EnchantedBlossomValley/CrossFadeToMach3";
			if (city == City.Cannes) return "Game/Levels/Cannes/CrossFadeToMach3";
			if (city == City.Bogota) return "Game/Levels/Bogota/CrossFadeToMach3";
			if (city == City.EasterBunnyIsland) return "Game/Levels/EasterBunnyIsland/CrossFadeToMach3";
			if (city == City.Amman) return "Game/Levels/Amman/CrossFadeToMach3";
			if (city == City.Casablanca) return "Game/Levels/Casablanca/CrossFadeToMach3";
			if (city == City.EmeraldGrove) return "Game/Levels/EmeraldGrove/CrossFadeToMach3";
			if (city == City.Dublin) return "Game/Levels/Dublin/CrossFadeToMach3";
			// This check comes before all the later equality checks. Any city for which
			// IsEverest() is true and that no earlier line matched gets the shared Everest folder,
			// whatever its own name.
			if (city.IsEverest()) return "Game/Levels/Everest/CrossFadeToMatch3";
			if (city == City.Stockholm) return "Game/Levels/Stockholm/CrossFadeToMach3";
			if (city == City.Cancun) return "Game/Levels/Cancun/CrossFadeToMach3";
			if (city == City.Lisbon) return "Game/Levels/Lisbon/CrossFadeToMach3";
			if (city == City.Hanoi) return "Game/Levels/Hanoi/CrossFadeToMach3";
			if (city == City.SiemReap) return "Game/Levels/SiemReap/CrossFadeToMach3";
			if (city == City.KualaLumpur) return "Game/Levels/Kuala_Lumpur/CrossFadeToMach3";
			if (city == City.Munich) return "Game/Levels/Munich/CrossFadeToMach3";
			if (city == City.Kathmandu) return "Game/Levels/Kathmandu/CrossFadeToMach3";
			if (city == City.NorthPole) return "Game/Levels/NorthPole/CrossFadeToMach3";
			// Transilvania, Monaco, NewDelhi, MexicoCity and SaintPetersburg use the
			// CrossFadeToMatch3 spelling; most neighbouring cities use CrossFadeToMach3.
			if (city == City.Transilvania) return "Game/Levels/Transilvania/CrossFadeToMatch3";
			if (city == City.Vienna) return "Game/Levels/Vienna/CrossFadeToMach3";
			if (city == City.Maldives) return "Game/Levels/Maldives/CrossFadeToMach3";
			if (city == City.Manila) return "Game/Levels/Manila/CrossFadeToMach3";
			if (city == City.Montreal) return "Game/Levels/Montreal/CrossFadeToMach3";
			if (city == City.Edinburgh) return "Game/Levels/Edinburgh/CrossFadeToMach3";
			if (city == City.Queenstown) return "Game/Levels/Queenstown/CrossFadeToMach3";
			if (city == City.Monaco) return "Game/Levels/Monaco/CrossFadeToMatch3";
			if (city == City.Moscow) return "Game/Levels/Moscow/CrossFadeToMach3";
			if (city == City.Venice) return "Game/Levels/Venice/CrossFadeToMach3";
			if (city == City.Prague) return "Game/Levels/Prague/CrossFadeToMach3";
			if (city == City.NewDelhi) return "Game/Levels/NewDelhi/CrossFadeToMatch3";
			if (city == City.Singapore) return "Game/Levels/Singapore/CrossFadeToMach3";
			if (city == City.HongKong) return "Game/Levels/HongKong/CrossFadeToMach3";
			if (city == City.Hawaii) return "Game/Levels/Hawaii/CrossFadeToMach3";
			if (city == City.Amsterdam) return "Game/Levels/Amsterdam/CrossFadeToMach3";
			if (city == City.Athens) return "Game/Levels/Athens/CrossFadeToMach3";
			if (city == City.Istanbul) return "Game/Levels/Istanbul/CrossFadeToMach3";
			if (city == City.Bangkok) return "Game/Levels/Bangkok/CrossFadeToMach3";
			if (city == City.Marrakech) return "Game/Levels/Marrakech/CrossFadeToMach3";
			if (city == City.Dubai) return "Game/Levels/Dubai/CrossFadeToMach3";
			if (city == City.Cairo) return "Game/Levels/Cairo/CrossFadeToMach3";
			if (city == City.Tahiti) return "Game/Levels/Tahiti/CrossFadeToMach3";
			if (city == City.Budapest) return "Game/Levels/Budapest/CrossFadeToMach3";
			if (city == City.CapeTown) return "Game/Levels/CapeTown/CrossFadeToMach3";
			if (city == City.MexicoCity) return "Game/Levels/MexicoCity/CrossFadeToMatch3";
			if (city == City.SaintPetersburg) return "Game/Levels/stPetersburg/CrossFadeToMatch3";
			if (city == City.RioDeJaneiro) return "Game/Levels/RioDeJaneiro/CrossFadeToMach3";
			if (city == City.Havana) return "Game/Levels/Havana/CrossFadeToMach3";
			if (city == City.Seoul) return "Game/Levels/Seoul/CrossFadeToMach3";
			if (city == City.LosAngeles) return "Game/Levels/LosAngeles/CrossFadeToMach3";
			if (city == City.Shanghai) return "Game/Levels/ShanghaiTrue/CrossFadeToMach3";
			if (city == City.Barcelona) return "Game/Levels/Barcelona/CrossFadeToMach3";
			if (city == City.NewOrleans) return "Game/Levels/NewOrleans/CrossFadeToMach3";
			if (city == City.Berlin) return "Game/Levels/Berlin/CrossFadeToMach3";
			if (city == City.Rome) return "Game/Levels/Rome/CrossFadeToMach3";
			if (city == City.London) return "Game/Levels/London/CrossFadeToMach3";
			if (city == City.Paris) return "Game/Levels/Paris/CrossFadeToMach3";
			if (city == City.NewYork) return "Game/Levels/NewYork/CrossFadeToMach3";
			if (city == City.SanFrancisco) return "Game/Levels/SanFrancisco/CrossFadeToMach3";
			// TokyoReplacedWithShanghai() wins over UseNewTokyo here. With both true, this returns
			// "Shanghai/CrossFadeToMach3" while CardMapImagesFolder returns the TokyoNew folder.
			if (city == City.Tokyo)
			{
				if (Toolbox.TokyoReplacedWithShanghai()) return "Game/Levels/Shanghai/CrossFadeToMach3";
				if (UseNewTokyo) return "Game/Levels/TokyoNew/CrossFadeToMach3";
				return "Game/Levels/Tokyo/CrossFadeToMach3";
			}
				
			// Las Vegas reads its Daytime from The.ApplicationData at call time, so that data must
			// be set up before this is called for Las Vegas.
			if (city == City.LasVegas)
			{
				switch (The.ApplicationData.LasVegasData.Daytime)
				{
						// Day and Night both give the same path; the switch only limits which
						// Daytime values are accepted.
						case Daytime.Day: return "Game/Levels/LasVegas/CrossFadeToMatch3";
						case Daytime.Night: return "Game/Levels/LasVegas/CrossFadeToMatch3";
						// Any Daytime value other than Day or Night throws
						// InvalidOperationException instead of falling through to the generic
						// path.
						default: throw new InvalidOperationException();
				}
			}
				
			// Sydney is checked near the end; OutbackChallenge reaches this line through the
			// recursive call at the top.
			if (city == City.Sydney) return Toolbox.UsingSydneyNew ? "Game/Levels/SydneyNew/CrossFadeToMach3" : "Game/Levels/Sydney/CrossFadeToMach3";
			// Fallback for cities with no line above; it uses the Mach3 spelling, so a city whose
			// scene is named CrossFadeToMatch3 needs an explicit line.
			return $"Game/Levels/{city.Id()}/CrossFadeToMach3";
		}

		/// <summary>
		/// Mirrors CrossfadeToGameScenePath case for case, with the From segment instead of To.
		/// Each city uses the same Match3 or Mach3 spelling as in that method. A city added to one
		/// method usually needs the matching line here, or the two directions resolve to different
		/// folders.
		/// </summary>
		public static String CrossfadeFromGameScenePath(this City city)
		{
			// Same single recursion as the To method: OutbackChallenge returns whatever Sydney
			// returns, including the UsingSydneyNew choice.
			if (city == City.OutbackChallenge) return City.Sydney.CrossfadeFromGameScenePath();
			if (city == City.BigBarrierReef) return "Game/Levels/BigBarrierReef/CrossFadeFromMatch3";
			if (city == City.BigBarrierReef2) return "Game/Levels/BigBarrierReef2/CrossFadeFromMatch3";
			if (city == City.Boston) return "Game/Levels/Boston/CrossFadeFromMach3";
			if (city == City.RoadTrip) return "Game/Levels/Road Trip/CrossFadeFromMach3";
			if (city == City.Vancouver) return "Game/Levels/Vancouver/CrossFadeFromMach3";
			if (city == City.MidsummerMeadow) return "Game/Levels/MidsummerMeadow/CrossFadeFromMach3";
			if (city == City.EnchantedBlossomValley) return "Game/Levels/EnchantedBlossomValley/CrossFadeFromMach3";
			if (city == City.Cannes) return "Game/Levels/Cannes/CrossFadeFromMach3";
			if (city == City.Bogota) return "Game/Levels/Bogota/CrossFadeFromMach3";
			if (city == City.EasterBunnyIsland) return "Game/Levels/EasterBunnyIsland/CrossFadeFromMach3";
			if (city == City.Amman) return "Game/Levels/Amman/CrossFadeFromMach3";
			if (city == City.Casablanca) return "Game/Levels/Casablanca/CrossFadeFromMach3";
			if (city == City.EmeraldGrove) return "Game/Levels/EmeraldGrove/CrossFadeFromMach3";
			if (city == City.Dublin) return "Game/Levels/Dublin/CrossFadeFromMach3";
			// As in the To method, IsEverest() is tested before the remaining cities, so a city it
			// accepts gets the Everest folder unless an earlier line matched it.
			if (city.IsEverest()) return "Game/Levels/Everest/CrossFadeFromMatch3";
			if (city == City.Stockholm) return "Game/Levels/Stockholm/CrossFadeFromMach3";
			if (city == City.Cancun) return "Game/Levels/Cancun/CrossFadeFromMach3";
			if (city == City.Lisbon) return "Game/Levels/Lisbon/CrossFadeFromMach3";
			if (city == City.Hanoi) return "Game/Levels/Hanoi/CrossFadeFromMach3";
			if (city == City.SiemReap) return "Game/Levels/SiemReap/CrossFadeFromMach3";
			if (city == City.KualaLumpur) return "Game/Levels/Kuala_Lumpur/CrossFadeFromMach3";
			if (city == City.Munich) return "Game/Levels/Munich/CrossFadeFromMach3";
			if (city == City.Kathmandu) return "Game/Levels/Kathmandu/CrossFadeFromMach3";
			if (city == City.NorthPole) return "Game/Levels/NorthPole/CrossFadeFromMach3";
			if (city == City.Transilvania) return "Game/Levels/Transilvania/CrossFadeFromMatch3";
			if (city == City.Vienna) return "Game/Levels/Vienna/CrossFadeFromMach3";
			if (city == City.Maldives) return "Game/Levels/Maldives/CrossFadeFromMach3";
			if (city == City.Manila) return "Game/Levels/Manila/CrossFadeFromMach3";
			if (city == City.Montreal) return "Game/Levels/Montreal/CrossFadeFromMach3";
			if (city == City.Edinburgh) return "Game/Levels/Edinburgh/CrossFadeFromMach3";
			if (city == City.Queenstown) return "Game/Levels/Queenstown/CrossFadeFromMach3";
			if (city == City.Monaco) return "Game/Levels/Monaco/CrossFadeFromMatch3";
			if (city == City.Moscow) return "Game/Levels/Moscow/CrossFadeFromMach3";
			if (city == City.Venice) return "Game/Levels/Venice/CrossFadeFromMach3";
			if (city == City.Prague) return "Game/Levels/Prague/CrossFadeFromMach3";
			if (city == City.NewDelhi) return "Game/Levels/NewDelhi/CrossFadeFromMatch3";
			if (city == City.Singapore) return "Game/Levels/Singapore/CrossFadeFromMach3";
			if (city == City.HongKong) return "Game/Levels/HongKong/CrossFadeFromMach3";
			if (city == City.Hawaii) return "Game/Levels/Hawaii/CrossFadeFromMach3";
			if (city == City.Amsterdam) return "Game/Levels/Amsterdam/CrossFadeFromMach3";
			if (city == City.Athens) return "Game/Levels/Athens/CrossFadeFromMach3";
			if (city == City.Istanbul) return "Game/Levels/Istanbul/CrossFadeFromMach3";
			if (city == City.Bangkok) return "Game/Levels/Bangkok/CrossFadeFromMach3";
			if (city == City.Marrakech) return "Game/Levels/Marrakech/CrossFadeFromMach3";
			if (city == City.Dubai) return "Game/Levels/Dubai/CrossFadeFromMach3";
			if (city == City.Cairo) return "Game/Levels/Cairo/CrossFadeFromMach3";
			if (city == City.Tahiti) return "Game/Levels/Tahiti/CrossFadeFromMach3";
			if (city == City.Budapest) return "Game/Levels/Budapest/CrossFadeFromMach3";
			if (city == City.CapeTown) return "Game/Levels/CapeTown/CrossFadeFromMach3";
			if (city == City.MexicoCity) return "Game/Levels/MexicoCity/CrossFadeFromMatch3";
			if (city == City.SaintPetersburg) return "Game/Levels/stPetersburg/CrossFadeFromMatch3";
			if (city == City.RioDeJaneiro) return "Game/Levels/RioDeJaneiro/CrossFadeFromMach3";
			if (city == City.Havana) return "Game/Levels/Havana/CrossFadeFromMach3";
			if (city == City.Seoul) return "Game/Levels/Seoul/CrossFadeFromMach3";
			if (city == City.LosAngeles) return "Game/Levels/LosAngeles/CrossFadeFromMach3";
			if (city == City.Shanghai) return "Game/Levels/ShanghaiTrue/CrossFadeFromMach3";
			if (city == City.Barcelona) return "Game/Levels/Barcelona/CrossFadeFromMach3";
			if (city == City.NewOrleans) return "Game/Levels/NewOrleans/CrossFadeFromMach3";
			if (city == City.Berlin) return "Game/Levels/Berlin/CrossFadeFromMach3";
			if (city == City.Rome) return "Game/Levels/Rome/CrossFadeFromMach3";
			if (city == City.London) return "Game/Levels/London/CrossFadeFromMach3";
			if (city == City.Paris) return "Game/Levels/Paris/CrossFadeFromMach3";
			if (city == City.NewYork) return "Game/Levels/NewYork/CrossFadeFromMach3";
			if (city == City.SanFrancisco) return "Game/Levels/SanFrancisco/CrossFadeFromMach3";
			// Tokyo checks the flags in the same order as the To method, so the From and To paths
			// for Tokyo always come from the same folder.
			if (city == City.Tokyo)
			{
				if (Toolbox.TokyoReplacedWithShanghai()) return "Game/Levels/Shanghai/CrossFadeFromMach3";
				if (UseNewTokyo) return "Game/Levels/TokyoNew/CrossFadeFromMach3";
				return "Game/Levels/Tokyo/CrossFadeFromMach3";
			}

			// Depends on The.ApplicationData.LasVegasData.Daytime being set, just like the To
			// method.
			if (city == City.LasVegas)
			{
				switch (The.ApplicationData.LasVegasData.Daytime)
				{
						case Daytime.Day: return "Game/Levels/LasVegas/CrossFadeFromMatch3";
						case Daytime.Night: return "Game/Levels/LasVegas/CrossFadeFromMatch3";
						// An unexpected Daytime value throws InvalidOperationException here as
						// well, so both crossfade directions fail the same way.
						default: throw new InvalidOperationException();
				}
			}
				
			// Chooses between SydneyNew and Sydney on the same flag as CardMapImagesFolder, so the
			// card images and both crossfades come from the same Sydney variant.
			if (city == City.Sydney) return Toolbox.UsingSydneyNew ? "Game/Levels/SydneyNew/CrossFadeFromMach3" : "Game/Levels/Sydney/CrossFadeFromMach3";
			// Same Id()-based fallback as the To method, with the CrossFadeFromMach3 suffix.
			return $"Game/Levels/{city.Id()}/CrossFadeFromMach3";
		}
	}
}
