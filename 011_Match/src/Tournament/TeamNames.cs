/*
 * Builds a display name for a tournament team by drawing one entry from an adjective list and one
 * from a noun list. The draws use a Random seeded from the tournament's unlock start time plus the
 * team id, so a given team in a given tournament gets the same name on every call. Both entries
 * are localized and then joined by a space, or with no separator when the current language is
 * "CN".
 */
using System;
using Lime;

namespace Match.Tournament
{
	public static class TeamNames
	{
		/// <summary>
		/// Pool for the first word of a name. It has 40 entries, and each is passed through
		/// Localize before use.
		/// </summary>
		private static string[] adjectives = new string[40]
		{
			"[27802]Beautiful",
			"[27803]Breathtaking",
			"[27804]Gorgeous",
			"[27805]Inspiring",
			"[27806]Colorful",
			"[27807]Relaxing",
			"[27808]Restful",
			"[27809]Soothing",
			"[27810]Excited",
			"[27811]Frequent",
			"[27812]Happy",
			"[27813]Mellow",
			"[27814]Confident",
			"[27815]Captivating",
			"[27816]Luxurious",
			"[27817]Majestic",
			"[27818]Peaceful",
			"[27819]Delightful",
			"[27820]Quiet",
			"[27821]Dazzling",
			"[27822]Stunning",
			"[27823]Sunny",
			"[27824]Serene",
			"[27825]Scenic",
			"[27826]Charming",
			"[27827]Enchanting",
			"[27828]Interesting",
			"[27829]Lavish",
			"[27830]Elegant",
			"[27831]Splendid",
			"[27832]Tranquil",
			"[27833]Fantastic",
			"[27834]Intrepid",
			"[27835]Vibrant",
			"[27836]Renowned",
			"[27837]Stylish",
			"[27838]Glamorous",
			"[27839]Trustworthy",
			"[27840]Memorable",
			"[27841]Popular"
		};

		/// <summary>
		/// Pool for the second word of a name. It has 40 entries and is drawn right after the
		/// adjective, from the same Random sequence.
		/// </summary>
		private static string[] nouns = new string[40]
		{
			"[27842]Commuters",
			"[27843]Travelers",
			"[27844]Pilots",
			"[27845]Sailors",
			"[27846]Vacationers",
			"[27847]Voyagers",
			"[27848]Tourists",
			"[27849]Passengers",
			"[27850]Explorers",
			"[27851]Hikers",
			"[27852]Sightseers",
			"[27853]Wayfarers",
			"[27854]Wanderers",
			"[27855]Jet-Setters",
			"[27856]Navigators",
			"[27857]Nomads",
			"[27858]Roamers",
			"[27859]Drivers",
			"[27860]Guides",
			"[27861]Backpackers",
			"[27862]Globetrotters",
			"[27863]Weekenders",
			"[27864]Rovers",
			"[27865]Pathfinders",
			"[27866]Trailblazers",
			"[27867]Ramblers",
			"[27868]Gallivanters",
			"[27869]Riders",
			"[27870]Mariners",
			"[27871]Campers",
			"[27872]Hoteliers",
			"[27873]Concierges",
			"[27874]Guides",
			"[27875]Lifeguards",
			"[27876]Bellhops",
			"[27877]Journeyers",
			"[27878]Photographers",
			"[27879]Pioneers",
			"[27880]Aviators",
			"[27881]Translators"
		};

		public static string GetTeamName(TournamentProgress tournamentProgress, int teamId)
		{
			TournamentData tournamentData = tournamentProgress.TournamentData;
			UnlockRange unlockRange = tournamentData.UnlockRange;
			// Casting Ticks to int keeps only the low 32 bits, and in the default unchecked
			// context the addition wraps instead of throwing. Teams 3 and 4 of one tournament get
			// seeds one apart, so their Random sequences, and usually their names, differ.
			Random random = new Random((int)unlockRange.Begin.Ticks + teamId);
			// The adjective must be drawn before the noun: both draws consume the same seeded
			// sequence, so swapping them would change every team's name.
			string adjective = random.RandomOf(adjectives).Localize();
			string noun = random.RandomOf(nouns).Localize();
			string separator = ((The.ApplicationData.CurrentLanguage == "CN") ? string.Empty : " ");
			return adjective + separator + noun;
		}
	}
}
