/*
 * Generates and decodes identities for generated tournament players. MakeRaveId builds a random id
 * and CalcRaveId derives one from a name; both are 32 lowercase hex characters with the character
 * at index 12 forced to f. Generated names are stored as two space-separated list indices, and
 * DecodeAndLocalizeName turns them back into a localized display name. The name lists and the
 * format string are chosen by UseNewTournamentNames at the moment of each call, so the same
 * encoded name reads differently if that flag changes.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System.Text;
using Lime;

namespace Match.Tournament
{
	public static class Fixtures
	{
		private static List<string> Names => The.Config.UseNewTournamentNames ? NewNames : OldNames;

		private static List<string> Surnames => The.Config.UseNewTournamentNames ? NewSurnames : OldSurnames;

		public static string MakeRaveId(System.Random rng, char? cohort = null)
		{
			var rid = "";
			for (int i = 0; i < 4; i++)
			{
				// x8 always gives exactly 8 hex digits, with negatives in two's complement form
				// (-1 gives ffffffff), so four rounds give 32 characters.
				var value = rng.Next(int.MinValue, int.MaxValue);
				rid += value.ToString("x8");
			}

			// Replaces the character at index 12: 12 kept characters plus 1 plus 19 kept
			// characters keeps the length at 32.
			rid = rid.Substring(0, 12) + "f" + rid.Substring(13, 19);

			if (cohort != null)
			{
				// A cohort replaces the last character; for example, cohort 'a' makes the id end
				// in a.
				rid = rid.Substring(0, rid.Length - 1) + cohort;
			}

			return rid;
		}

		public static string MakeEncodedName(System.Random rng)
		{
			// Only indices are stored, so reordering or inserting into the name lists changes
			// names that were already handed out.
			var firstNameIndex = Mathf.RandomInt(rng, 0, Names.Count - 1);
			var lastNameIndex = Mathf.RandomInt(rng, 0, Surnames.Count - 1);
			return $"{firstNameIndex} {lastNameIndex}";
		}

		public static (int firstNameIndex, int lastNameIndex) MakeEncodedNameIndices(System.Random rng)
		{
			var firstNameIndex = Mathf.RandomInt(rng, 0, Names.Count - 1);
			var lastNameIndex = Mathf.RandomInt(rng, 0, Surnames.Count - 1);

			return (firstNameIndex, lastNameIndex);
		}

		private static string NameFormatString =>
			The.Config.UseNewTournamentNames ? "{0} {1}" : "[16632]tournaments_generated_name_format_string";

		public static string DecodeAndLocalizeName(string encodedName)
		{
			try
			{
				// Any parse or lookup failure returns the input unchanged. A real name such as
				// Anna B. fails int.Parse and comes back as is. So does "-1 3", because its
				// negative index makes the list lookup throw. Parts after the second one are
				// ignored.
				var indexs = encodedName.Split(' ');
				var firstNameIndex = int.Parse(indexs[0]);
				var lastNameIndex = int.Parse(indexs[1]);
				return LocalizeGeneratedName(firstNameIndex, lastNameIndex);
			}
			catch
			{
				return encodedName;
			}
		}

		public static string LocalizeGeneratedName(int firstNameIndex, int lastNameIndex)
		{
			// Indices are reduced modulo the current list sizes, so an index taken from a longer
			// list still resolves: surname index 30 with the 26 new surnames gives 4, which is E.
			return NameFormatString.Localize(Names[firstNameIndex % Names.Count].Localize(), Surnames[lastNameIndex % Surnames.Count].Localize());
		}

		public static string CalcRaveId(string name)
		{
			var bytes = Encoding.UTF8.GetBytes(name);
			// Hashes the UTF-8 bytes of the name, so a given name always yields the same id.
			using (SHA1 sha1 = SHA1.Create())
			{
				byte[] hash = sha1.ComputeHash(bytes);

				var sb = new StringBuilder();

				// Only the first 16 of SHA-1's 20 bytes are used, giving 32 hex characters before
				// the same index 12 replacement as in MakeRaveId.
				for (int i = 0; i < 16; i++)
				{
					sb.Append(hash[i].ToString("x2"));
				}

				var tmp = sb.ToString();
				return tmp.Substring(0, 12) + "f" + tmp.Substring(13, 19);
			}
		}

		/// <summary>
		/// First names for the new scheme. Some appear more than once, so different indices can
		/// decode to the same name.
		/// </summary>
		private static readonly List<string> NewNames = new List<string>
		{
			"Anna",
			"Maria",
			"Sean",
			"Shawn",
			"Dana",
			"Jean",
			"John",
			"Heather",
			"Kim",
			"Jim",
			"Bob",
			"Robert",
			"Mary",
			"Kristine",
			"Vincent",
			"Chloe",
			"Maya",
			"Juan",
			"Chris",
			"Andrey",
			"Martin",
			"Agatha",
			"Emma",
			"Olivia",
			"Ava",
			"Isabella",
			"Sophia",
			"Charlothe",
			"Mia",
			"Amelia",
			"Harper",
			"Evelyn",
			"Abigail",
			"Emily",
			"Elizabeth",
			"Kate",
			"Katty",
			"Rob",
			"Jack",
			"Clyde",
			"Camilla",
			"Aria",
			"Grace",
			"Luna",
			"Zoey",
			"Nina",
			"Anastasia",
			"Natalie",
			"Piper",
			"Julia",
			"Adam",
			"Eva",
			"Valentina",
			"Konstantine",
			"Elliott",
			"Alice",
			"Lucy",
			"Elvis",
			"Sergey",
			"Juan",
			"Gilbert",
			"Ronald",
			"Sarah",
			"Freya",
			"Luigi",
			"Adrian",
			"Katarina",
			"William",
			"Liam",
			"Lee",
			"James",
			"Mason",
			"Barbara",
			"Jacob",
			"Lucas",
			"Samuel",
			"Brittney",
			"Yumi",
			"Nicola",
			"John",
			"Renata",
			"Lena",
			"Ellis",
			"Mary",
			"Elena",
			"Arthur",
			"Harry",
			"Patricia",
			"Linda",
			"Debra",
			"Joyce",
			"Janet",
			"Rebecca",
			"Shirley",
			"Connie",
			"Martha",
			"Gary",
			"Kenneth",
			"Daniel",
			"Frank",
			"Claudia",
			"Brigitte",
			"Katrin",
			"Ralph",
			"Kevin",
			"Ryan",
			"Maya",
			"Jason",
			"April",
			"Asami",
			"Risa",
			"Phillip",
			"Paul",
			"Lisa",
			"Beverly",
			"Martin",
			"Leonard",
			"Clarence",
			"Anita",
			"Tammy",
			"Carla",
			"Kay",
			"Vivian",
			"Christopher",
			"Bert",
			"Belinda",
			"Ana",
			"Sasha",
			"Jimmy",
			"Misha",
			"Cathy",
			"Valerie",
			"Naoko",
			"Katherine",
			"Danny",
			"Sherry",
			"Pam",
			"Simon",
			"Georgia",
			"Amanda",
			"Lorraine",
			"Colette",
			"Patrick",
			"Muhammad",
			"Christy",
			"Suzanne",
			"Gisele",
			"Monika",
			"Theresa",
			"Esther",
			"Debbie",
			"Tim",
			"Adriana",
			"Jamie",
			"Noreen",
			"Jake",
			"Karen",
			"Ted",
			"Jonathan",
			"Inge",
			"Alma",
			"Terry",
			"Willie",
			"Omar",
			"Ali",
			"Fatima",
			"Aisha",
			"Libby",
			"June",
			"Pattie",
			"Marlene",
			"Wanda",
			"Diane",
			"Yvonne",
			"Norma",
			"Deepti",
			"Hoa",
			"Harold",
			"Allen",
			"Cameron",
			"Aaron",
			"Jerome",
			"Vlad",
			"Alexander",
			"Maureen",
			"Amy",
			"Hilda",
			"Oliver",
			"Patsy",
			"Yolanda",
			"Marianne",
			"Carrie",
			"Tom",
			"Herman",
			"Eva",
			"Zhanna",
			"Holly",
			"Kristen",
			"Ashley"
		};

		/// <summary>
		/// 26 initials, so a new-scheme name reads as a first name followed by an initial.
		/// </summary>
		private static readonly List<string> NewSurnames = new List<string>
		{
			"A.",
			"B.",
			"C.",
			"D.",
			"E.",
			"F.",
			"G.",
			"H.",
			"I.",
			"J.",
			"K.",
			"L.",
			"M.",
			"N.",
			"O.",
			"P.",
			"Q.",
			"R.",
			"S.",
			"T.",
			"U.",
			"V.",
			"W.",
			"X.",
			"Y.",
			"Z."
		};

		/// <summary>
		/// First parts for the old scheme; each entry goes through Localize and is then placed into
		/// the localized format string.
		/// </summary>
		private static List<string> OldNames = new List<string>
		{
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

		/// <summary>
		/// Second parts for the old scheme; one entry appears twice.
		/// </summary>
		private static List<string> OldSurnames = new List<string>
		{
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
	}
}
