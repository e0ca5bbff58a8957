/*
 * Generates fake identities for tournaments. Names are stored encoded as two list indexes
 * separated by a space. They become text only when displayed, by localizing an adjective and a
 * noun into a format string. Rave ids are either random 32-digit hex strings or derived from a
 * SHA-1 hash of a name, and both kinds have one position forced to 'f'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using Lime;

namespace Match.Tournament
{
	public static class Fixtures
	{
		const string NameFormatString = "[16632]tournaments_generated_name_format_string";

		/// <summary>
		/// Encoded names store positions in these lists, so reordering or removing entries changes
		/// how names already stored will decode.
		/// </summary>
		static List<string> adjectives = new List<string> {
			"[16633]Beautiful",
			"[16634]Breathtaking",
			"[16635]Gorgeous",
			"[16636]Inspiring",
			"[16637]Colorful",
			"[16638]Relaxing",
			"[16639]Restful",
			"[16640]Soothing",
			"[16641]Excited",
			"[16642]Frequent",
			"[16643]Happy",
			"[16644]Mellow",
			"[16645]Confident",
			"[16646]Captivating",
			"[16647]Peaceful",
			"[16648]Luxurious",
			"[16649]Majestic",
			"[16650]Dazzling",
			"[16651]Delightful",
			"[16652]Quiet",
			"[16653]Serene",
			"[16654]Stunning",
			"[16655]Sunny",
			"[16656]Scenic",
			"[16657]Charming",
			"[16658]Enchanting",
			"[16659]Interesting",
			"[16660]Lavish",
			"[16661]Elegant",
			"[16662]Splendid",
			"[16663]Tranquil",
			"[16664]Fantastic",
			"[16665]Intrepid",
			"[16666]Vibrant",
			"[16667]Renowned",
			"[16668]Stylish",
			"[16669]Glamorous",
			"[16670]Trustworthy",
			"[16671]Memorable",
			"[16672]Popular"
		};

		static List<string> nouns = new List<string> {
			"[16673]Commuter",
			"[16674]Traveler",
			"[16675]Pilot",
			"[16676]Sailor",
			"[16677]Vacationer",
			"[16678]Voyager",
			"[16679]Tourist",
			"[16680]Passenger",
			"[16681]Explorer",
			"[16682]Hiker",
			"[16683]Sightseer",
			"[16684]Wayfarer",
			"[16685]Wanderer",
			"[16686]Jet-Setter",
			"[16687]Navigator",
			"[16688]Nomad",
			"[16689]Roamer",
			"[16690]Driver",
			"[16691]Guide",
			"[16692]Backpacker",
			"[16693]Globetrotter",
			"[16694]Weekender",
			"[16695]Rover",
			"[16696]Pathfinder",
			"[16697]Trailblazer",
			"[16698]Rambler",
			"[16699]Gallivanter",
			"[16700]Rider",
			"[16701]Mariner",
			"[16702]Camper",
			"[16703]Hotelier",
			"[16704]Concierge",
			"[16691]Guide",
			"[16705]Lifeguard",
			"[16706]Bellhop",
			"[16707]Journeyer",
			"[16708]Photographer",
			"[16709]Pioneer",
			"[16710]Aviator",
			"[16711]Translator"
		};

		public static string MakeRaveId(Random rng, char? cohort = null)
		{
			string rid = "";
			for (int i = 0; i < 4; i++) {
				// The x8 format writes negative values as two's complement, so each part is
				// exactly 8 hex digits and the total is 32.
				int part = rng.Next(int.MinValue, int.MaxValue);
				rid += part.ToString("x8");
			}
			// Keeps the length at 32: the first 12 characters, then 'f', then the last 19.
			rid = rid.Substring(0, 12) + 'f' + rid.Substring(13, 19);
			if (cohort != null) {
				// A cohort replaces the final character.
				rid = rid.Substring(0, rid.Length - 1) + cohort;
			}
			return rid;
		}

		public static string MakeEncodedName(Random rng)
		{
			int i1 = Lime.Mathf.RandomInt(rng, 0, adjectives.Count - 1);
			int i2 = Lime.Mathf.RandomInt(rng, 0, nouns.Count - 1);
			// For example, indexes 3 and 17 give "3 17".
			return i1.ToString() + " " + i2.ToString();
		}

		public static string DecodeAndLocalizeName(string encodedName)
		{
			// Any failure returns the input unchanged. This covers a name with no space (such as a
			// machine name), non-numeric parts and an out-of-range index.
			try {
				var parts = encodedName.Split(' ');
				int i1 = int.Parse(parts[0]);
				int i2 = int.Parse(parts[1]);
				return (NameFormatString.Localize(adjectives[i1].Localize(), nouns[i2].Localize()));
			} catch {
				return encodedName;
			}
		}

		public static string CalcRaveId(string name)
		{
			var bytes = Encoding.UTF8.GetBytes(name);
			using (SHA1 sha1 = SHA1.Create()) {
				var hashed = sha1.ComputeHash(bytes);
				var sb = new StringBuilder();
				// Only the first 16 of SHA-1's 20 bytes are used. That gives 32 hex digits in the
				// same shape as MakeRaveId, and a given name always maps to the same id.
				for (var i = 0; i < 16; i++) {
					sb.Append(hashed[i].ToString("x2"));
				}
				var hash = sb.ToString();
				return (hash.Substring(0, 12) + "f" + hash.Substring(13, 19));
			}
		}
	}
}
