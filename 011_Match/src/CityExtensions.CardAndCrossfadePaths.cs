/*
 * Maps a City value to per-city strings: the coin achievement id for a level group, the folder
 * holding card map thumbnails, and the asset paths of the crossfades into and out of the match-3
 * scene. Each method is a switch with hand-written entries for listed cities. The three path
 * methods fall back to a path built from city.Id() for any other city. The UseNewSanFrancisco flag
 * chooses between two San Francisco folders in all three path methods, so changing it moves the
 * thumbnails and both crossfades together. The methods share no other state and need no call
 * order.
 */
using Match;

namespace Match
{
public static partial class CityExtensions
{
	/// <summary>
	/// Defines coin achievement's id based on city and level group id
	/// </summary>
	public static string CoinAchievementId( this City city, int levelGroupId )
	{
		// Points at the achievement id array of the matched city; the array index is the level
		// group id.
		string[] ids;
		// Only seven cities have coin achievement arrays; every other City value, including those
		// that have thumbnails and crossfades below, gets no coin achievement.
		switch ( city )
		{
		case City.Sydney:
			ids = Achievements.SydneyCoinAchievementsIds;
			break;
		case City.Tokyo:
			ids = Achievements.TokyoCoinAchievementsIds;
			break;
		case City.SanFrancisco:
			ids = Achievements.SanFranciscoCoinAchievementsIds;
			break;
		case City.NewYork:
			ids = Achievements.NewYorkCoinAchievementsIds;
			break;
		case City.Paris:
			ids = Achievements.ParisCoinAchievementsIds;
			break;
		case City.London:
			ids = Achievements.LondonCoinAchievementsIds;
			break;
		case City.Rome:
			ids = Achievements.RomeCoinAchievementsIds;
			break;
		// Null is the "no achievement" result here, so callers must treat null as a normal outcome
		// and not as an error.
		default:
			return null;
		}
		
		// Keeps out-of-range groups from throwing: with an array of 4 ids, levelGroupId 4 or
		// higher returns null and 0 to 3 return the entry at that index.
		if ( levelGroupId >= ids.Length )
			return null;
		
		// Level group ids map straight onto array positions starting at 0, so each array's order
		// must follow the level group numbering.
		return ids[ levelGroupId ];
	}
	
	/// <summary>
	/// Returns path (AssetManager relative) to the folder with card map images (thumbnails) 
	/// </summary>
	public static string CardMapImagesFolder( this City city )
	{
		// Every path returned here ends with a slash, so callers can append an image file name
		// directly; any new entry should keep that trailing slash.
		switch (city)
		{
		case City.Sydney:
			// Sydney and Tokyo point at their "New" folders with no flag, unlike San Francisco
			// below, which can still use the older folder.
			return "Game/Levels/SydneyNew/PlayCards/ImageForMap/";
		case City.Tokyo:
			return "Game/Levels/TokyoNew/PlayCards/ImageForMap/";
		case City.SanFrancisco:
			// Both San Francisco folders must hold the thumbnails, because either can be chosen at
			// run time depending on UseNewSanFrancisco.
			return UseNewSanFrancisco ? "Game/Levels/SanFranciscoNew/PlayCards/ImageForMap/" : "Game/Levels/SanFrancisco/PlayCards/ImageForMap/";
		case City.NewYork:
			// NewYork's path has an extra space before the semicolon, which does not affect the
			// returned string.
			return "Game/Levels/NewYork/PlayCards/ImageForMap/" ;
		case City.Paris:
			return "Game/Levels/Paris/PlayCards/ImageForMap/";
		case City.London:
			return "Game/Levels/London/PlayCards/ImageForMap/";
		case City.Rome:
			return "Game/Levels/Rome/PlayCards/ImageForMap/";
		case City.Berlin:
			return "Game/Levels/Berlin/PlayCards/ImageForMap/";
		case City.NewOrleans:
			return "Game/Levels/NewOrleans/PlayCards/ImageForMap/";
        case City.Barcelona:
	        return "Game/Levels/Barcelona/PlayCards/ImageForMap/";
        case City.Shanghai:
	        // The Shanghai assets live in a folder named "ShanghaiTrue", not "Shanghai"; the same
	        // folder is used by both crossfade methods.
	        return "Game/Levels/ShanghaiTrue/PlayCards/ImageForMap/";
		case City.LosAngeles:
			return "Game/Levels/LosAngeles/PlayCards/ImageForMap/";
		case City.Seoul:
			return "Game/Levels/Seoul/PlayCards/ImageForMap/";
		case City.Havana:
			return "Game/Levels/Havana/PlayCards/ImageForMap/";
		case City.RioDeJaneiro:
			return "Game/Levels/RioDeJaneiro/PlayCards/ImageForMap/";
		case City.SaintPetersburg:
			// The folder is spelled "stPetersburg" rather than after the enum name; both crossfade
			// methods use the same spelling.
			return "Game/Levels/stPetersburg/PlayCards/ImageForMap/";
		case City.MexicoCity:
			return "Game/Levels/MexicoCity/PlayCards/ImageForMap/";
		case City.CapeTown:
			return "Game/Levels/CapeTown/PlayCards/ImageForMap/";
		case City.Budapest:
			return "Game/Levels/Budapest/PlayCards/ImageForMap/";
		case City.Tahiti:
			return "Game/Levels/Tahiti/PlayCards/ImageForMap/";
		case City.Cairo:
			return "Game/Levels/Cairo/PlayCards/ImageForMap/";
		case City.Dubai:
			return "Game/Levels/Dubai/PlayCards/ImageForMap/";
		case City.Marrakech:
			return "Game/Levels/Marrakech/PlayCards/ImageForMap/";
		case City.Bangkok:
			return "Game/Levels/Bangkok/PlayCards/ImageForMap/";
		case City.Istanbul:
			return "Game/Levels/Istanbul/PlayCards/ImageForMap/";
		case City.Athens:
			return "Game/Levels/Athens/PlayCards/ImageForMap/";
		case City.Amsterdam:
			return "Game/Levels/Amsterdam/PlayCards/ImageForMap/";
		case City.Hawaii:
			return "Game/Levels/Hawaii/PlayCards/ImageForMap/";
		case City.HongKong:
			return "Game/Levels/HongKong/PlayCards/ImageForMap/";
		case City.Singapore:
			return "Game/Levels/Singapore/PlayCards/ImageForMap/";
		case City.NewDelhi:
			return "Game/Levels/NewDelhi/PlayCards/ImageForMap/";
		case City.Prague:
			return "Game/Levels/Prague/PlayCards/ImageForMap/";
		case City.Venice:
			return "Game/Levels/Venice/PlayCards/ImageForMap/";
		case City.Moscow:
			return "Game/Levels/Moscow/PlayCards/ImageForMap/";
		case City.Monaco:
			return "Game/Levels/Monaco/PlayCards/ImageForMap/";
		case City.Edinburgh:
			return "Game/Levels/Edinburgh/PlayCards/ImageForMap/";
		case City.Queenstown:
			return "Game/Levels/Queenstown/PlayCards/ImageForMap/";
		case City.Montreal:
			return "Game/Levels/Montreal/PlayCards/ImageForMap/";
		case City.Manila:
			return "Game/Levels/Manila/PlayCards/ImageForMap/";
		case City.Maldives:
			return "Game/Levels/Maldives/PlayCards/ImageForMap/";
		case City.Vienna:
			return "Game/Levels/Vienna/PlayCards/ImageForMap/";
		case City.Transilvania:
			return "Game/Levels/Transilvania/PlayCards/ImageForMap/";
		case City.NorthPole:
			return "Game/Levels/NorthPole/PlayCards/ImageForMap/";
		case City.Kathmandu:
			return "Game/Levels/Kathmandu/PlayCards/ImageForMap/";
		case City.Munich:
            return "Game/Levels/Munich/PlayCards/ImageForMap/";
        case City.KualaLumpur:
            // The folder name has an underscore ("Kuala_Lumpur"), matching the crossfade paths for
            // this city.
            return "Game/Levels/Kuala_Lumpur/PlayCards/ImageForMap/";
        case City.SiemReap:
            return "Game/Levels/SiemReap/PlayCards/ImageForMap/";
        case City.Hanoi:
            return "Game/Levels/Hanoi/PlayCards/ImageForMap/";
        case City.Lisbon:
            return "Game/Levels/Lisbon/PlayCards/ImageForMap/";
        case City.Cancun:
            return "Game/Levels/Cancun/PlayCards/ImageForMap/";
        case City.Stockholm:
            return "Game/Levels/Stockholm/PlayCards/ImageForMap/";
        case City.Dublin:
            return "Game/Levels/Dublin/PlayCards/ImageForMap/";
        case City.EmeraldGrove:
            return "Game/Levels/EmeraldGrove/PlayCards/ImageForMap/";
        case City.Casablanca:
            return "Game/Levels/Casablanca/PlayCards/ImageForMap/";
        case City.Amman:
            return "Game/Levels/Amman/PlayCards/ImageForMap/";
        case City.EasterBunnyIsland:
            return "Game/Levels/EasterBunnyIsland/PlayCards/ImageForMap/";
        case City.Bogota:
            return "Game/Levels/Bogota/PlayCards/ImageForMap/";
        case City.Cannes:
            return "Game/Levels/Cannes/PlayCards/ImageForMap/";
        case City.EnchantedBlossomValley:
            return "Game/Levels/EnchantedBlossomValley/PlayCards/ImageForMap/";
        case City.MidsummerMeadow:
            return "Game/Levels/MidsummerMeadow/PlayCards/ImageForMap/";
        case City.Vancouver:
            return "Game/Levels/Vancouver/PlayCards/ImageForMap/";
        case City.RoadTrip:
            // The folder name contains a space ("Road Trip"), so anything that builds or compares
            // these paths has to keep the space intact.
            return "Game/Levels/Road Trip/PlayCards/ImageForMap/";
        case City.Boston:
            return "Game/Levels/Boston/PlayCards/ImageForMap/";
    }
        
       	// Fallback for any city without a case: if city.Id() returned "Foo" the result would be
       	// "Game/Levels/Foo/PlayCards/ImageForMap/". Everest cities and GummyOlympics are not
       	// special-cased here, unlike in the crossfade methods, so they take this route.
       	return $"Game/Levels/{city.Id()}/PlayCards/ImageForMap/";
	}
	
	/// <summary>
	/// Returns the asset path, with no trailing slash, of the crossfade played when entering the
	/// match-3 scene. CrossfadeFromGameScenePath lists the same cities with the same folders, so a
	/// new city or renamed folder has to be changed in both.
	/// </summary>
	public static string CrossfadeToGameScenePath( this City city )
	{
		switch ( city )
		{
		// The file names use two spellings, "CrossFadeToMatch3" and "CrossFadeToMach3", chosen per
		// city, so each entry must name the file exactly as it exists in that city's folder.
		case City.BigBarrierReef:
			return "Game/Levels/BigBarrierReef/CrossFadeToMatch3";
		case City.Yucatan:
			return "Game/Levels/Yucatan/CrossFadeToMatch3";
		case City.Boston:
			// Most listed cities use the "Mach3" spelling, which is also the one the fallback
			// below produces.
			return "Game/Levels/Boston/CrossFadeToMach3";
		case City.RoadTrip:
			return "Game/Levels/Road Trip/CrossFadeToMach3";
		case City.Vancouver:
			return "Game/Levels/Vancouver/CrossFadeToMach3";
		case City.MidsummerMeadow:
			return "Game/Levels/MidsummerMeadow/CrossFadeToMach3";
		case City.EnchantedBlossomValley:
			return "Game/Levels/EnchantedBlossomValley/CrossFadeToMach3";
		case City.Cannes:
			return "Game/Levels/Cannes/CrossFadeToMach3";
		case City.Bogota:
			return "Game/Levels/Bogota/CrossFadeToMach3";
		case City.EasterBunnyIsland:
			return "Game/Levels/EasterBunnyIsland/CrossFadeToMach3";
		case City.Amman:
			return "Game/Levels/Amman/CrossFadeToMach3";
		case City.Casablanca:
			return "Game/Levels/Casablanca/CrossFadeToMach3";
		case City.EmeraldGrove:
			return "Game/Levels/EmeraldGrove/CrossFadeToMach3";
		case City.Dublin:
			return "Game/Levels/Dublin/CrossFadeToMach3";
		case City.Stockholm:
			return "Game/Levels/Stockholm/CrossFadeToMach3";
		case City.Cancun:
			return "Game/Levels/Cancun/CrossFadeToMach3";
		case City.Lisbon:
			return "Game/Levels/Lisbon/CrossFadeToMach3";
		case City.Hanoi:
			return "Game/Levels/Hanoi/CrossFadeToMach3";
		case City.SiemReap:
			return "Game/Levels/SiemReap/CrossFadeToMach3";
		case City.KualaLumpur:
			return "Game/Levels/Kuala_Lumpur/CrossFadeToMach3";
        case City.Munich:
			return "Game/Levels/Munich/CrossFadeToMach3";
		case City.Kathmandu:
			return "Game/Levels/Kathmandu/CrossFadeToMach3";
		case City.NorthPole:
			return "Game/Levels/NorthPole/CrossFadeToMach3";
		case City.Transilvania:
			// Transilvania is one of the listed cities whose file uses the "Match3" spelling; the
			// same holds for Monaco, NewDelhi, MexicoCity, SaintPetersburg, BigBarrierReef and
			// Yucatan.
			return "Game/Levels/Transilvania/CrossFadeToMatch3";
		case City.Vienna:
			return "Game/Levels/Vienna/CrossFadeToMach3";
		case City.Maldives:
			return "Game/Levels/Maldives/CrossFadeToMach3";
		case City.Manila:
			return "Game/Levels/Manila/CrossFadeToMach3";
		case City.Montreal:
			return "Game/Levels/Montreal/CrossFadeToMach3";
		case City.Edinburgh:
			return "Game/Levels/Edinburgh/CrossFadeToMach3";
		case City.Queenstown:
			return "Game/Levels/Queenstown/CrossFadeToMach3";
		case City.Monaco:
			return "Game/Levels/Monaco/CrossFadeToMatch3";
		case City.Moscow:
			return "Game/Levels/Moscow/CrossFadeToMach3";
		case City.Venice:
			return "Game/Levels/Venice/CrossFadeToMach3";
		case City.Prague:
			return "Game/Levels/Prague/CrossFadeToMach3";
		case City.NewDelhi:
			return "Game/Levels/NewDelhi/CrossFadeToMatch3";
		case City.Singapore: 
			return "Game/Levels/Singapore/CrossFadeToMach3";
		case City.HongKong: 
			return "Game/Levels/HongKong/CrossFadeToMach3";
		case City.Hawaii: 
			return "Game/Levels/Hawaii/CrossFadeToMach3";
		case City.Amsterdam:
			return "Game/Levels/Amsterdam/CrossFadeToMach3";
		case City.Athens:
			return "Game/Levels/Athens/CrossFadeToMach3";
		case City.Istanbul:
			return "Game/Levels/Istanbul/CrossFadeToMach3";
		case City.Bangkok:
			return "Game/Levels/Bangkok/CrossFadeToMach3";
		case City.Marrakech:
			return "Game/Levels/Marrakech/CrossFadeToMach3";
		case City.Dubai:
			return "Game/Levels/Dubai/CrossFadeToMach3";
		case City.Cairo:
			return "Game/Levels/Cairo/CrossFadeToMach3";
		case City.Tahiti:
			return "Game/Levels/Tahiti/CrossFadeToMach3";
		case City.Budapest:
			return "Game/Levels/Budapest/CrossFadeToMach3";
		case City.CapeTown:
			return "Game/Levels/CapeTown/CrossFadeToMach3";
		case City.MexicoCity: 
			return "Game/Levels/MexicoCity/CrossFadeToMatch3";
		case City.SaintPetersburg: 
			return "Game/Levels/stPetersburg/CrossFadeToMatch3";
		case City.RioDeJaneiro:
			return "Game/Levels/RioDeJaneiro/CrossFadeToMach3";
		case City.Havana:
			return "Game/Levels/Havana/CrossFadeToMach3";
		case City.Seoul:
			return "Game/Levels/Seoul/CrossFadeToMach3";
		case City.LosAngeles:
			return "Game/Levels/LosAngeles/CrossFadeToMach3";
		case City.Shanghai:
			return "Game/Levels/ShanghaiTrue/CrossFadeToMach3";
        case City.Barcelona:
			return "Game/Levels/Barcelona/CrossFadeToMach3";
        case City.NewOrleans:
			return "Game/Levels/NewOrleans/CrossFadeToMach3";
        case City.Berlin:
			return "Game/Levels/Berlin/CrossFadeToMach3";
		case City.Rome:
			return "Game/Levels/Rome/CrossFadeToMach3";
		case City.London:
			return "Game/Levels/London/CrossFadeToMach3";
		case City.Paris:
			return "Game/Levels/Paris/CrossFadeToMach3";
		case City.NewYork:
			return "Game/Levels/NewYork/CrossFadeToMach3";
		case City.SanFrancisco:
			// Follows the same UseNewSanFrancisco choice as the thumbnail folder, so the crossfade
			// comes from the same San Francisco folder as the card images.
			return UseNewSanFrancisco ? "Game/Levels/SanFranciscoNew/CrossFadeToMach3" : "Game/Levels/SanFrancisco/CrossFadeToMach3";
		case City.Tokyo: 
			// Tokyo and Sydney always use their "New" folders here, matching CardMapImagesFolder.
			return "Game/Levels/TokyoNew/CrossFadeToMach3";
		case City.Sydney:
			return "Game/Levels/SydneyNew/CrossFadeToMach3";
		case City.GummyOlympics:
			// The folder is asked of the event manager at call time, not fixed, so
			// The.EventManager and its GummyOlympics entry must already be available when this
			// runs.
			return The.EventManager.GummyOlympics.GetFolderPath() + "/CrossFadeToMatch3";
		default:
			// Any city for which IsEverest is true shares one Everest crossfade, which is named
			// with the "Match3" spelling.
			if ( city.IsEverest() )
				return "Game/Levels/Everest/CrossFadeToMatch3";
			
			// Fallback for unlisted cities uses the "Mach3" spelling: an Id() of "Foo" gives
			// "Game/Levels/Foo/CrossFadeToMach3". A new city whose file is named with "Match3"
			// needs its own case above.
			return "Game/Levels/" + city.Id() + "/CrossFadeToMach3";
		}
	}
	
	/// <summary>
	/// Mirror of CrossfadeToGameScenePath for leaving the match-3 scene: same cities, same folders
	/// and the same per-city choice between "Match3" and "Mach3", with "To" replaced by "From".
	/// </summary>
	public static string CrossfadeFromGameScenePath( this City city )
	{
		switch (city)
		{
		// BigBarrierReef and Yucatan use the "Match3" spelling here, as in the entering crossfade.
		case City.BigBarrierReef:
			return "Game/Levels/BigBarrierReef/CrossFadeFromMatch3";
		case City.Yucatan:
			return "Game/Levels/Yucatan/CrossFadeFromMatch3";
		case City.Boston:
			return "Game/Levels/Boston/CrossFadeFromMach3";
		case City.RoadTrip:
			return "Game/Levels/Road Trip/CrossFadeFromMach3";
		case City.Vancouver:
			return "Game/Levels/Vancouver/CrossFadeFromMach3";
		case City.MidsummerMeadow:
			return "Game/Levels/MidsummerMeadow/CrossFadeFromMach3";
		case City.EnchantedBlossomValley:
			return "Game/Levels/EnchantedBlossomValley/CrossFadeFromMach3";
		case City.Cannes:
			return "Game/Levels/Cannes/CrossFadeFromMach3";
		case City.Bogota:
			return "Game/Levels/Bogota/CrossFadeFromMach3";
		case City.EasterBunnyIsland:
			return "Game/Levels/EasterBunnyIsland/CrossFadeFromMach3";
		case City.Amman:
			return "Game/Levels/Amman/CrossFadeFromMach3";
		case City.Casablanca:
			return "Game/Levels/Casablanca/CrossFadeFromMach3";
		case City.EmeraldGrove:
			return "Game/Levels/EmeraldGrove/CrossFadeFromMach3";
		case City.Dublin:
			return "Game/Levels/Dublin/CrossFadeFromMach3";
		case City.Stockholm:
			return "Game/Levels/Stockholm/CrossFadeFromMach3";
		case City.Cancun:
			return "Game/Levels/Cancun/CrossFadeFromMach3";
		case City.Lisbon:
			return "Game/Levels/Lisbon/CrossFadeFromMach3";
		case City.Hanoi:
			return "Game/Levels/Hanoi/CrossFadeFromMach3";
		case City.SiemReap:
			return "Game/Levels/SiemReap/CrossFadeFromMach3";
		case City.KualaLumpur:
			// Same "Kuala_Lumpur" folder as the thumbnails and the entering crossfade.
			return "Game/Levels/Kuala_Lumpur/CrossFadeFromMach3";
        case City.Munich:
			return "Game/Levels/Munich/CrossFadeFromMach3";
		case City.Kathmandu:
			return "Game/Levels/Kathmandu/CrossFadeFromMach3";
		case City.NorthPole:
			return "Game/Levels/NorthPole/CrossFadeFromMach3";
		case City.Transilvania:
			// Transilvania keeps the "Match3" spelling here too, as do Monaco, NewDelhi,
			// MexicoCity and SaintPetersburg.
			return "Game/Levels/Transilvania/CrossFadeFromMatch3";
		case City.Vienna:
			return "Game/Levels/Vienna/CrossFadeFromMach3";
		case City.Maldives:
			return "Game/Levels/Maldives/CrossFadeFromMach3";
		case City.Manila:
			return "Game/Levels/Manila/CrossFadeFromMach3";
		case City.Montreal:
			return "Game/Levels/Montreal/CrossFadeFromMach3";
		case City.Edinburgh:
			return "Game/Levels/Edinburgh/CrossFadeFromMach3";
		case City.Queenstown:
			return "Game/Levels/Queenstown/CrossFadeFromMach3";
		case City.Monaco:
			return "Game/Levels/Monaco/CrossFadeFromMatch3";
		case City.Moscow:
			return "Game/Levels/Moscow/CrossFadeFromMach3";
		case City.Venice:
			return "Game/Levels/Venice/CrossFadeFromMach3";
		case City.Prague:
			return "Game/Levels/Prague/CrossFadeFromMach3";
		case City.NewDelhi:
			return "Game/Levels/NewDelhi/CrossFadeFromMatch3";
		case City.Singapore:
			return "Game/Levels/Singapore/CrossFadeFromMach3";
		case City.HongKong:
			return "Game/Levels/HongKong/CrossFadeFromMach3";
		case City.Hawaii:
			return "Game/Levels/Hawaii/CrossFadeFromMach3";
		case City.Amsterdam:
			return "Game/Levels/Amsterdam/CrossFadeFromMach3";
		case City.Athens:
			return "Game/Levels/Athens/CrossFadeFromMach3";
		case City.Istanbul:
			return "Game/Levels/Istanbul/CrossFadeFromMach3";
		case City.Bangkok:
			return "Game/Levels/Bangkok/CrossFadeFromMach3";
		case City.Marrakech:
			return "Game/Levels/Marrakech/CrossFadeFromMach3";
		case City.Dubai:
			return "Game/Levels/Dubai/CrossFadeFromMach3";
		case City.Cairo:
			return "Game/Levels/Cairo/CrossFadeFromMach3";
		case City.Tahiti:
			return "Game/Levels/Tahiti/CrossFadeFromMach3";
		case City.Budapest:
			return "Game/Levels/Budapest/CrossFadeFromMach3";
		case City.CapeTown:
			return "Game/Levels/CapeTown/CrossFadeFromMach3";
		case City.MexicoCity:
			return "Game/Levels/MexicoCity/CrossFadeFromMatch3";
		case City.SaintPetersburg:
			return "Game/Levels/stPetersburg/CrossFadeFromMatch3";
		case City.RioDeJaneiro:
			return "Game/Levels/RioDeJaneiro/CrossFadeFromMach3";
		case City.Havana:
			return "Game/Levels/Havana/CrossFadeFromMach3";
		case City.Seoul:
			return "Game/Levels/Seoul/CrossFadeFromMach3";
		case City.LosAngeles:
			return "Game/Levels/LosAngeles/CrossFadeFromMach3";
		case City.Shanghai:
			// Same "ShanghaiTrue" folder as in the other two path methods.
			return "Game/Levels/ShanghaiTrue/CrossFadeFromMach3";
        case City.Barcelona:
			return "Game/Levels/Barcelona/CrossFadeFromMach3";
        case City.NewOrleans:
			return "Game/Levels/NewOrleans/CrossFadeFromMach3";
        case City.Berlin:
			return "Game/Levels/Berlin/CrossFadeFromMach3";
		case City.Rome:
			return "Game/Levels/Rome/CrossFadeFromMach3";
		case City.London:
			return "Game/Levels/London/CrossFadeFromMach3";
		case City.Paris:
			return "Game/Levels/Paris/CrossFadeFromMach3";
		case City.NewYork:
			return "Game/Levels/NewYork/CrossFadeFromMach3";
		case City.SanFrancisco:
			// Uses the same UseNewSanFrancisco choice as the entering crossfade, so both
			// transitions come from the same San Francisco folder.
			return UseNewSanFrancisco ? "Game/Levels/SanFranciscoNew/CrossFadeFromMach3" : "Game/Levels/SanFrancisco/CrossFadeFromMach3";
		case City.Tokyo:
			return "Game/Levels/TokyoNew/CrossFadeFromMach3";
		case City.Sydney:
			return "Game/Levels/SydneyNew/CrossFadeFromMach3";
		case City.GummyOlympics:
			// Built from the event manager's folder at call time, as in the entering crossfade,
			// and uses the "Match3" spelling.
			return The.EventManager.GummyOlympics.GetFolderPath() + "/CrossFadeFromMatch3";
		default:
			// All Everest cities share one leaving crossfade, in the same folder as their entering
			// one.
			if ( city.IsEverest() )
				return "Game/Levels/Everest/CrossFadeFromMatch3";
			
			// Fallback with the "Mach3" spelling: an Id() of "Foo" gives
			// "Game/Levels/Foo/CrossFadeFromMach3", the counterpart of the entering fallback path.
			return "Game/Levels/" + city.Id() + "/CrossFadeFromMach3";
		}
	}
}
}
