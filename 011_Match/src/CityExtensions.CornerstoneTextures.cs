/*
 * Picks an animated corner-stone texture sequence for a board from the city and a variant number,
 * and answers whether a city counts as unlocked or completed against saved progress.
 * SetupCornerstoneTextures turns the city and variant number into an asset path pattern and passes
 * it, with two numeric arguments, to board.ReplaceCornerstoneTextureSequence. Event cities and
 * GummyOlympics instead go through a helper that counts the variant folders actually present in
 * the current asset bundle before choosing one. The path choice also reads UseNewSanFrancisco and
 * the Carnival skin flag at call time, so the result can change if those change between calls.
 * IsUnlockedInProgress stacks several unlock sources in a fixed order, and IsCompletedInFlow
 * combines completion with the flow unlock.
 */
using Lime;
using Match;
using TravelMatch.Types;

namespace Match;

public static partial class CityExtensions
{
	/// <summary>
	/// Picks the animated corner-stone sequence for a city's board; cornerstoneNum chooses among the city's
	/// variants by remainder, so consecutive values cycle through them. Everest is checked before
	/// the switch and always gets its single sequence.
	/// </summary>
	public static void SetupCornerstoneTextures(this City city, Board board, int cornerstoneNum = 0)
	{
		if (city.IsEverest())
		{
			board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Everest/ConerStone01/{0:00}", 16, 1);
			return;
		}
		// Each city branch reduces cornerstoneNum with C#'s % operator, which keeps the sign of
		// the left operand, so a negative value gives a negative remainder; that matches no
		// non-zero case label and lands in the default branch of the inner switch.
		switch (city)
		{
		case City.NewOrleans:
			// Four variants, so the index cycles every four values; for example cornerstoneNum = 5
			// gives 5 % 4 = 1 and selects the Jazz sequence. The {0:00} placeholder pads a number
			// to two digits (3 becomes 03).
			switch (cornerstoneNum % 4)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewOrleans/ConerStoneCrocodile/Croco{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewOrleans/ConerStoneJazz/Jazz{0:00}", 16, 1);
				break;
			case 2:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewOrleans/ConerStoneMardy/Mardy{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewOrleans/ConerStoneVodo/Vodo{0:00}", 16, 1);
				break;
			}
			break;
		case City.Transilvania:
			// Unlike most cities, these patterns use a four-digit {0:0000} placeholder and pass
			// 17, 0 rather than 16, 1; a new variant added here should keep the same pattern and
			// arguments as its neighbours.
			switch (cornerstoneNum % 4)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Transilvania/CornerStone01/Coffin{0:0000}", 17, 0);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Transilvania/CornerStone02/WampireSmile{0:0000}", 17, 0);
				break;
			case 2:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Transilvania/CornerStone03/Skull{0:0000}", 17, 0);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Transilvania/CornerStone04/Pumkin{0:0000}", 17, 0);
				break;
			}
			break;
		case City.Tokyo:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/TokyoNew/ConerStoneInYan/InYan{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/TokyoNew/ConerStoneLantern/Lantern{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/TokyoNew/ConerStoneSakura/Sakura{0:00}", 16, 1);
				break;
			}
			break;
		case City.SanFrancisco:
		{
			// The flag only swaps the root folder; the three sub-folder names stay the same, so
			// both roots must contain all of them. The braces around this case scope arg to it.
			string arg = (UseNewSanFrancisco ? "SanFranciscoNew" : "SanFrancisco");
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/" + arg + "/ConerStonePeaceSign/PeaceSign{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/" + arg + "/ConerStoneTrain/Train{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/" + arg + "/CornerStoneSeaLine/SeaLine{0:00}", 16, 1);
				break;
			}
			break;
		}
		case City.NewYork:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewYork/CornerStoneApple/apple{0:00}", 17, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewYork/StatueOfLiberty/statye{0:00}", 17, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/NewYork/taxi/taxi{0:00}", 17, 1);
				break;
			}
			break;
		case City.Paris:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Paris/ConerStoneBaget/Baget{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Paris/ConerStoneChef/Chef{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Paris/ConerStonePalette/Palette{0:00}", 16, 1);
				break;
			}
			break;
		case City.London:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/London/ConerStoneDoubleBus/Guard{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/London/ConerStoneGuard/Guard{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/London/ConerStonePHbox/PHbox{0:00}", 16, 1);
				break;
			}
			break;
		case City.Rome:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Rome/ConerStoneCoin/Coin{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Rome/ConerStoneCrownRome/CrownRome{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Rome/ConerStoneHelmet/Helmet{0:00}", 16, 1);
				break;
			}
			break;
		case City.Berlin:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Berlin/ConerStoneBear/Bear{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Berlin/ConerStoneGreen/Green{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Berlin/ConerStoneRed/Red{0:00}", 16, 1);
				break;
			}
			break;
		case City.Barcelona:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Barcelona/ConerStoneBarcelonaBuilding/BarcelonaBuilding{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Barcelona/ConerStoneBullHorns/BullHorns{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Barcelona/ConerStoneSpanishDancer/SpanishDancer{0:00}", 16, 1);
				break;
			}
			break;
		case City.Shanghai:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/ShanghaiTrue/dragon/Dragon{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/ShanghaiTrue/House/House{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/ShanghaiTrue/wall/Wall{0:00}", 16, 1);
				break;
			}
			break;
		case City.LosAngeles:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/LosAngeles/ConerStoneAngel/angel{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/LosAngeles/ConerStoneCamera/camera{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/LosAngeles/ConerStoneOrange/orange{0:00}", 16, 1);
				break;
			}
			break;
		case City.Seoul:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Seoul/ConerStoneCuteCat/CuteCat{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Seoul/ConerStoneLotus/Lotus{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Seoul/ConerStonePalace/Palace{0:00}", 16, 1);
				break;
			}
			break;
		case City.Havana:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Havana/ConerStoneCar/Car00{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Havana/ConerStoneCoin/Coin00{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Havana/ConerStoneMaracas/maracas00{0:00}", 16, 1);
				break;
			}
			break;
		case City.Sydney:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/SydneyNew/ConerStoneKangaroo/Kangaroo{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/SydneyNew/ConerStoneSurf/Surf{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/SydneyNew/ConerStoneBoomerang/Boomerang{0:00}", 16, 1);
				break;
			}
			break;
		case City.SaintPetersburg:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/stPetersburg/ConerStone01/{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/stPetersburg/ConerStone02/{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/stPetersburg/ConerStone03/{0:00}", 16, 1);
				break;
			}
			break;
		case City.CapeTown:
			switch (cornerstoneNum % 3)
			{
			case 0:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Capetown/ConerStone01/{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Capetown/ConerStone02/{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Capetown/ConerStone03/{0:00}", 16, 1);
				break;
			}
			break;
		case City.RioDeJaneiro:
			// The Carnival skin check switches to a parallel set of three folders under
			// RioDeJaneiro/Carnival; when the skin is off, the plain folders are used with the
			// same modulo-3 choice.
			if (Toolbox.IsSkinEnabled(Skins.Carnival))
			{
				switch (cornerstoneNum % 3)
				{
				case 0:
					board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/RioDeJaneiro/Carnival/ConerStone01/{0:00}", 16, 1);
					break;
				case 1:
					board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/RioDeJaneiro/Carnival/ConerStone02/{0:00}", 16, 1);
					break;
				default:
					board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/RioDeJaneiro/Carnival/ConerStone03/{0:00}", 16, 1);
					break;
				}
			}
			else
			{
				switch (cornerstoneNum % 3)
				{
				case 0:
					board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/RioDeJaneiro/ConerStone01/{0:00}", 16, 1);
					break;
				case 1:
					board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/RioDeJaneiro/ConerStone02/{0:00}", 16, 1);
					break;
				default:
					board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/RioDeJaneiro/ConerStone03/{0:00}", 16, 1);
					break;
				}
			}
			break;
		case City.Montreal:
			switch (cornerstoneNum % 3)
			{
			case 0:
				// Like Transilvania, Montreal uses four-digit frame names with 17, 0.
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Montreal/CornerStone01/Maple{0:0000}", 17, 0);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Montreal/CornerStone02/Beaver'{0:0000}", 17, 0);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Montreal/CornerStone03/Lilly{0:0000}", 17, 0);
				break;
			}
			break;
		case City.EnchantedBlossomValley:
			// These three cities have a single sequence, so cornerstoneNum is ignored and every
			// call installs the same one.
			board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/EnchantedBlossomValley/ConerStone01/{0:00}", 16, 1);
			break;
		case City.MidsummerMeadow:
			board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/MidsummerMeadow/ConerStone01/{0:00}", 16, 1);
			break;
		case City.RoadTrip:
			board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Road Trip/ConerStone01/{0:00}", 16, 1);
			break;
		case City.Transilvania2:
			// cornerstoneNum is reassigned to its remainder, so the two-way choice below alternates on even
			// and odd values.
			cornerstoneNum %= 2;
			if (cornerstoneNum == 0)
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Transilvania2/ConerStone01/{0:00}", 16, 1);
			}
			else
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/Transilvania2/ConerStone02/{0:00}", 16, 1);
			}
			break;
		case City.GardenParty:
			// Same three-way modulo choice as the switch-based cities, written as an if chain; for
			// example cornerstoneNum = 4 becomes 1 and selects ConerStone02.
			cornerstoneNum %= 3;
			if (cornerstoneNum == 0)
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/GardenParty/ConerStone01/{0:00}", 16, 1);
			}
			else if (cornerstoneNum == 1)
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/GardenParty/ConerStone02/{0:00}", 16, 1);
			}
			else
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/GardenParty/ConerStone03/{0:00}", 16, 1);
			}
			break;
		case City.BBQParty:
			cornerstoneNum %= 3;
			if (cornerstoneNum == 0)
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/BBQParty/ConerStone01/{0:00}", 16, 1);
			}
			else if (cornerstoneNum == 1)
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/BBQParty/ConerStone02/{0:00}", 16, 1);
			}
			else
			{
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/BBQParty/ConerStone03/{0:00}", 16, 1);
			}
			break;
		case City.SpaceCamp:
		{
			// Two variants alternate on parity, and the braces scope sequencePath to this case. A
			// negative odd value leaves -1, which is not 0 and so selects ConerStone02.
			cornerstoneNum %= 2;
			string sequencePath = ((cornerstoneNum == 0) ? "Shell/Board/Items/SpaceCamp/ConerStone01/{0:00}" : "Shell/Board/Items/SpaceCamp/ConerStone02/{0:00}");
			board.ReplaceCornerstoneTextureSequence(sequencePath, 16, 1);
			break;
		}
		default:
			// Event cities and GummyOlympics do not assume a fixed variant count; the helper
			// probes the asset bundle instead. Every other city not listed above falls through to
			// a fixed three-folder layout named after Id(city).
			if (city.IsEventCity() || city == City.GummyOlympics)
			{
				ReplaceEventCityCornerStoneTexture(city, board, cornerstoneNum);
				break;
			}
			switch (cornerstoneNum % 3)
			{
			case 0:
				// No existence check happens on this path, so a city routed here must ship
				// ConerStone01 to ConerStone03 under its Id folder.
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/" + Id(city) + "/ConerStone01/{0:00}", 16, 1);
				break;
			case 1:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/" + Id(city) + "/ConerStone02/{0:00}", 16, 1);
				break;
			default:
				board.ReplaceCornerstoneTextureSequence("Shell/Board/Items/" + Id(city) + "/ConerStone03/{0:00}", 16, 1);
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Counts how many numbered variant folders exist for the city, then picks one by remainder.
	/// Called only from the default branch of SetupCornerstoneTextures.
	/// </summary>
	private static void ReplaceEventCityCornerStoneTexture(City city, Board board, int cornerstoneNum)
	{
		// Probing checks only the first frame file of each folder, 01.sprite, and stops at the
		// first gap, so only folders numbered consecutively from 01 are counted. For example, if
		// 01, 02 and 04 exist, the count is 2 and 04 is never used.
		int variantCount = 0;
		string folder = "Shell/Board/Items/" + Id(city);
		// The limit of 7 keeps the folder number to one digit after the literal "ConerStone0", so
		// at most seven variants are considered.
		for (int i = 0; i < 7; i++)
		{
			string path = folder + "/ConerStone0" + (i + 1) + "/01.sprite";
			if (!AssetBundle.Current.FileExists(path))
			{
				break;
			}
			variantCount++;
		}
		// With no folders found, only a warning is logged and ReplaceCornerstoneTextureSequence is
		// not called, so the board keeps whatever corner-stone sequence it already had.
		if (variantCount == 0)
		{
			Logger.Warn("Missing cornerstones textures", System.Array.Empty<object>());
		}
		else
		{
			// Folders are numbered from 1, hence the +1. Example: cornerstoneNum = 7 with three folders gives
			// 7 % 3 + 1 = 2, so ConerStone02. A negative cornerstoneNum would give a zero or negative folder
			// number here.
			int variant = cornerstoneNum % variantCount + 1;
			board.ReplaceCornerstoneTextureSequence(folder + "/ConerStone0" + variant + "/{0:00}", 16, 1);
		}
	}

	/// <summary>
	/// Returns true if any unlock source applies. The checks run in a fixed order, and the first
	/// that decides wins.
	/// </summary>
	public static bool IsUnlockedInProgress(this City city, GameProgress progress)
	{
		// A flow unlock returns before the clock is read or city data is loaded, and it is not
		// affected by the cheater check further down.
		if (city.IsUnlockedInFlow(progress))
		{
			return true;
		}
		// The time is fetched once and used for both the timed unlock and the promo check, so both
		// compare against the same moment.
		System.DateTime time = TimeServer.GetTime(false);
		CityData cityData = Data(city, progress);
		// A permanent unlock recorded in UnlockedUntil is honoured before the cheater check, so it
		// survives the cheater flag.
		if (Toolbox.Permanently(cityData.UnlockedUntil))
		{
			return true;
		}
		// From here on, the timed unlock and the promo unlock are skipped for progress flagged by
		// AreTravelsDisabledForCheater.
		if (progress.AreTravelsDisabledForCheater())
		{
			return false;
		}
		// The comparison is strict, so at exactly UnlockedUntil the timed unlock no longer applies
		// and the promo check decides.
		if (time < cityData.UnlockedUntil)
		{
			return true;
		}
		// Last chance: a promo unlock for the city that is in effect at the fetched time and for
		// this progress.
		if (PromoUnlock(city).IsEffective(time, progress))
		{
			return true;
		}
		return false;
	}

	private static bool IsCompletedInFlow(this City city, GameProgress progress)
	{
		// Both conditions must hold: a completed city that is unlocked only by timer or promo, not
		// by the flow, does not count. The && short-circuits, so IsUnlockedInFlow runs only when
		// the city data reports completion.
		return city.Data(progress).IsCityCompleted() && city.IsUnlockedInFlow(progress);
	}
}
