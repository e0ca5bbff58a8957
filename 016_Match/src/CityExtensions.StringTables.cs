/*
 * Holds the static lookup data of CityExtensions: per city or event map, an array of key building
 * names and an array of helper messages, for some cities an array of collectible icon resource
 * paths, plus a few public switches and a default skin. Nearly every name and message entry is a
 * bracketed number followed by English text. Where a city has both tables, they have the same
 * length and list the same sites in the same order, so index i in one matches index i in the
 * other. Every field is static and none is readonly, so one copy is shared by all callers and can
 * be replaced or have its elements changed at run time.
 */
using Lime;
using Sam;

namespace Match
{
	public static partial class CityExtensions
	{

		/// <summary>
		/// Nullable and starting as null, so any reader has to allow for no skin having been set;
		/// being public and static, an assignment anywhere is seen by every later reader.
		/// </summary>
		public static Skin? DefaultSamSkin = null;
		/// <summary>
		/// Public, static and mutable, starting true; there is one shared value for the whole
		/// program, so a change made at run time affects every later read.
		/// </summary>
		public static bool UseNewTokyo = true;
		/// <summary>
		/// Starts true and, like the other switches here, is a plain public static field with no
		/// guard, so any code may flip it and all code sees the change at once.
		/// </summary>
		public static bool UseNewSOInSydney = true;
		/// <summary>
		/// Starts true; a public static bool with the same sharing rules as the switches above it.
		/// </summary>
		public static bool UseNewSOInTokyo = true;
		/// <summary>
		/// Private and zero at start, so only members of CityExtensions can read or change it.
		/// </summary>
		private static int AvailableCitiesOverrideCheat = 0;

		/// <summary>
		/// Twelve Sydney building names, numbered 153 through 164 in order. They match
		/// SydneyKeyBuildingHelperMessages by position, and each helper number is the building
		/// number minus 79: index 0 is [153] here and [74] there, and the Harbour Bridge at index
		/// 11 ([164]) lines up with [85].
		/// </summary>
		private static string[] SydneyKeyBuildingNames = {
			"[153]Australian National Maritime Museum",
     "[154]Chinese Garden of Friendship",
     "[155]Queen Victoria Building",
     "[156]Sydney Tower",
     "[157]St. Mary's Cathedral",
     "[158]Parliament House",
     "[159]Royal Botanic Gardens",
     "[160]Government House",
     "[161]Justice & Police Museum",
     "[162]Overseas Passenger Terminal",
     "[163]Sydney Observatory",
     "[164]Harbour Bridge"
		};
      
		/// <summary>
		/// Thirteen entries: the [11848] Pier first, then the same twelve entries as
		/// SydneyKeyBuildingNames. The Pier at index 0 moves every other building up by one, so the
		/// Harbour Bridge sits at index 12 here but at index 11 in the twelve-entry table; an index
		/// taken from this table lines up with SydneyNewKeyBuildingHelperMessages, which is shifted
		/// the same way.
		/// </summary>
		private static string[] SydneyNewKeyBuildingNames = {
       "[11848]SydneyNew: Pier",
			 "[153]Australian National Maritime Museum",
     "[154]Chinese Garden of Friendship",
     "[155]Queen Victoria Building",
     "[156]Sydney Tower",
     "[157]St. Mary's Cathedral",
     "[158]Parliament House",
     "[159]Royal Botanic Gardens",
     "[160]Government House",
     "[161]Justice & Police Museum",
     "[162]Overseas Passenger Terminal",
     "[163]Sydney Observatory",
     "[164]Harbour Bridge"
		};

		/// <summary>
		/// Twelve Tokyo buildings numbered 527 to 538 in order. Each pairs by position with
		/// TokyoKeyBuildingHelperMessages, whose numbers are these plus 215: Tokyo Tower at index 8
		/// is [535] here and [750] there.
		/// </summary>
		private static string[] TokyoKeyBuildingNames = {
			"[527]Kyu-Furukawa Gardens",
     "[528]Sensoji Temple (Asakusa)",
     "[529]Tokyo Dome",
     "[530]Nippon Budokan",
     "[531]Akihabara",
     "[532]Tokyo Station",
     "[533]Imperial Palace",
     "[534]Shibuya",
     "[535]Tokyo Tower",
     "[536]Rainbow Bridge",
     "[537]Odaiba",
     "[538]Tokyo Sky Tree"
		};

		/// <summary>
		/// Twelve San Francisco buildings, 716 through 727 in order. The comma after the last entry
		/// adds no element, so the length is still 12. The helper message at the same index carries
		/// the building number plus 142: the Golden Gate Bridge, index 11, [727], matches [869].
		/// </summary>
		private static string[] SanFranciscoKeyBuildingNames = {
			"[716]Painted Ladies",
			"[717]Union Square",
			"[718]Transamerica Pyramid",
			"[719]Coit Tower",
			"[720]Bay Bridge",
			"[721]Fisherman's Wharf",
			"[722]Alcatraz",
			"[723]Ghirardeli Square",
			"[724]Palace of Fine Arts",
			"[725]Holy Virgin Cathedral",
			"[726]Sutro Baths",
			"[727]Golden Gate Bridge",
		};

		/// <summary>
		/// Fifteen entries, three more than most city tables. The numbers run 921 to 935 but not in
		/// array order: index 5 is [927] Times Square, index 6 is [928] and index 7 is [926]
		/// Broadway. NewYorkKeyBuildingHelperMessages follows the same building order and adds 152
		/// at every index, so Broadway at index 7 maps to [1078].
		/// </summary>
		private static string[] NewYorkKeyBuildingNames = {
			"[921]Central Park", 
			"[922]Museum of Modern Art", 
			"[923]Radio City Music Hall", 
			"[924]Chrysler Building", 
			"[925]St. Patrick's Cathedral", 
			"[927]Times Square", 
			"[928]Rockefeller Center", 
			"[926]Broadway", 
			"[929]Grand Central Station", 
			"[930]Empire State Building", 
			"[931]Flatiron Building", 
			"[932]Greenwich Village", 
			"[933]Brooklyn Bridge", 
			"[934]Coney Island",
                    "[935]Statue of Liberty"
		};

		/// <summary>
		/// Twelve Paris buildings, [1104] Eiffel Tower to [1115] Arc de Triomphe.
		/// ParisKeyBuildingHelperMessages lists the same buildings in the same order with numbers
		/// exactly 12 higher: Notre Dame, index 4, is [1108] here and [1120] there.
		/// </summary>
		private static string[] ParisKeyBuildingNames = {
			"[1104]Eiffel Tower", 
			"[1105]Luxembourg Gardens", 
			"[1106]pantheon", 
			"[1107]Ile de la Cite", 
			"[1108]Notre Dame", 
			"[1109]Opera Bastille", 
			"[1110]Pere Lachaise cemetery", 
			"[1111]Sacre Coeur", 
			"[1112]Place de la Concorde", 
			"[1113]Petit Palais", 
			"[1114]Champs Elysees", 
			"[1115]Arc de Triomphe",
		};


		/// <summary>
		/// Unlike most tables in this file this one is public, so code outside CityExtensions can
		/// read it and also replace its elements. Twelve entries numbered 1282 to 1293 in order.
		/// LondonKeyBuildingHelperMessages matches by position, though its first number, [1463],
		/// stands outside the 1294-and-up run the other eleven follow.
		/// </summary>
		public static string[] LondonKeyBuildingNames = {
			"[1282]Kensington Palace",
			"[1283]Victoria and Albert Museum",
			"[1284]Buckingham Palace",
			"[1285]Westminster Abbey",
			"[1286]Palace of Westminster",
			"[1287]Big Ben",
			"[1288]Trafalgar Square",
			"[1289]Royal Opera House",
			"[1290]London Tower",
			"[1291]Tower Bridge",
			"[1292]Tate Modern",
			"[1293]London Eye"
		};

		/// <summary>
		/// Also public, with twelve entries from [1471] St. Peter's Basilica to [1482] Domus Aurea;
		/// the trailing comma adds no element. RomeKeyBuildingHelperMessages pairs index for index
		/// with numbers 12 higher, so the Colosseum, index 10, [1481], matches [1493].
		/// </summary>
		public static string[] RomeKeyBuildingNames = {
			"[1471]St. Peter's Basilica",
			"[1472]Sistine Chapel",
			"[1473]Piazza del Popolo",
			"[1474]Villa Borghese",
			"[1475]National Museum of Rome",
			"[1476]Trevi Fountain",
			"[1477]Roman Pantheon",
			"[1478]Piazza Navona",
			"[1479]Campidoglio Square",
			"[1480]Forum",
			"[1481]Colosseum",
			"[1482]Domus Aurea",
		};

		/// <summary>
		/// Twelve Shanghai buildings, 1642 through 1653. At each index
		/// ShanghaiKeyBuildingHelperMessages names the same building and carries the number plus
		/// 12: Oriental Pearl Tower at index 2, [1644], pairs with [1656].
		/// </summary>
		private static string[] ShanghaiKeyBuildingNames = {
			"[1642]Jade Buddha Temple", 
     "[1643]Waibaidu Bridge", 
     "[1644]Oriental Pearl Tower", 
     "[1645]Shimao International Plaza", 
     "[1646]Shanghai Zoo", 
     "[1647]Yu Garden", 
     "[1648]Happy Valley Shanghai", 
     "[1649]Longhua Temple", 
     "[1650]Expo Axis", 
     "[1651]Shanghai Science and Technology Museum", 
     "[1652]Jin Mao Tower", 
     "[1653]Shanghai Ocean Aquarium"
		};

		/// <summary>
		/// Twelve Berlin buildings, 1814 to 1825. Some names hold non-ASCII letters such as ß and
		/// ö, which a C# string stores like any other character. BerlinKeyBuildingHelperMessages
		/// repeats those names in the same order: Brandenburg Gate at index 6, [1820], matches
		/// [1832].
		/// </summary>
		private static string[] BerlinKeyBuildingNames = {
			"[1814]Charlottenburg Palace",
			"[1815]Kaiser Wilhelm Memorial Church",
			"[1816]Großer Tiergarten",
			"[1817]Kulturforum",
			"[1818]House of the Cultures of the World",
			"[1819]Reichstag",
			"[1820]Brandenburg Gate",
			"[1821]Museum Island",
			"[1822]Alexanderplatz",
			"[1823]Hackesche Höfe",
			"[1824]Friedrichstadt-Palast",
			"[1825]Berlin main station",
		};

		/// <summary>
		/// Twelve New Orleans buildings numbered 2022 through 2033. Audubon Zoo at index 11,
		/// [2033], pairs with [2045] in NewOrleansKeyBuildingHelperMessages, and every pair differs
		/// by 12.
		/// </summary>
		private static string[] NewOrleansKeyBuildingNames = {
			"[2022]City Park", 
     "[2023]Saint Louis Cemetery", 
     "[2024]St. Louis Cathedral", 
     "[2025]French Market", 
     "[2026]Old US Mint", 
     "[2027]Jackson Square", 
     "[2028]Nicholas Girod House", 
     "[2029]Gallier Hall", 
     "[2030]Garden District", 
     "[2031]National World War II Museum", 
     "[2032]Hermann-Grima House", 
     "[2033]Audubon Zoo"
		};

		/// <summary>
		/// Twelve Barcelona buildings, [2200] to [2211]. Positions match
		/// BarcelonaKeyBuildingHelperMessages one to one, with numbers offset by 12: Sagrada
		/// Familia at index 4 is [2204] and [2216].
		/// </summary>
		private static string[] BarcelonaKeyBuildingNames = {
			"[2200]Santa Maria del Mar", 
			"[2201]Picasso Museum", 
			"[2202]Parc de la Ciutadella", 
			"[2203]Torre Agbar", 
			"[2204]Sagrada Familia", 
			"[2205]Palau de la Musica Catalana", 
			"[2206]Gothic Quarter", 
			"[2207]Poble Espanyol", 
			"[2208]Magic Fountain of Montjuic", 
			"[2209]Casa Batllo", 
			"[2210]Casa Mila", 
			"[2211]Park Guell"
		};

		/// <summary>
		/// Twelve Los Angeles buildings, [2415] to [2426]. LosAngelesKeyBuildingHelperMessages
		/// lists the same twelve in the same order with numbers 12 higher: Griffith Park at index 4
		/// is [2419] here and [2431] there.
		/// </summary>
		private static string[] LosAngelesKeyBuildingNames = {
			"[2415]Santa Monica", 
			"[2416]Sunset Strip", 
			"[2417]Hollywood Bowl", 
			"[2418]La Brea Tar Pits", 
			"[2419]Griffith Park", 
			"[2420]Los Angeles Zoo", 
			"[2421]Huntington Library and Gardens", 
			"[2422]Olvera Street", 
			"[2423]El Pueblo de Los Angeles", 
			"[2424]Little Tokyo", 
			"[2425]Fashion District", 
			"[2426]Point Vicente Light"
		};

		/// <summary>
		/// Twelve Seoul buildings whose numbers, 2602 to 2613, are shuffled against array position:
		/// index 1 is [2613] Namsan and index 4 is [2604]. SeoulKeyBuildingHelperMessages keeps the
		/// same building order and adds 12 at every index, so Namsan maps to [2625] and Namdaemun
		/// to [2616]. Match entries by position, because sorting either array by its number would
		/// reorder it.
		/// </summary>
		private static string[] SeoulKeyBuildingNames = {
			"[2602]Bongeunsa Buddhist Temple",
    		"[2613]Namsan",
    		"[2612]Myeongdong Cathedral",
    		"[2610]Jongmyo",
    		"[2604]Namdaemun",
    		"[2603]Deoksugung",
    		"[2605]Gwanghwamun square",
    		"[2609]Bosingak",
    		"[2611]Heunginjimun",
    		"[2608]Changgyeongung Palace",
    		"[2606]Gyeongbokgung",
    		"[2607]Bukhansan National Park",
		};

     	/// <summary>
     	/// Twelve Havana buildings, 2786 through 2797 in order. HavanaKeyBuildingHelperMessages
     	/// mirrors them with numbers 12 higher: El Capitolio at index 5 is [2791] here and [2803]
     	/// there.
     	/// </summary>
     	private static string[] HavanaKeyBuildingNames = {
			"[2786]Jose Marti Memorial",
			"[2787]Amadeo Roldan Theater",
			"[2788]Malecon",
			"[2789]Hotel Inglaterra",
			"[2790]Gran Teatro de La Habana",
			"[2791]El Capitolio",
			"[2792]Havana Cathedral",
			"[2793]Castillo de la Real Fuerza",
			"[2794]Museum of the Revolution",
			"[2795]Morro Castle",
			"[2796]El Templete",
			"[2797]Finca Vigia"
		};

          /// <summary>
          /// Twelve Rio de Janeiro buildings, 2968 to 2979, with a trailing comma that adds no
          /// element. RioDeJaneiroBuildingHelperMessages pairs each index with the number plus 12,
          /// so Sugarloaf Mountain, index 4, [2972], goes with [2984].
          /// </summary>
          private static string[] RioDeJaneiroBuildingNames = {
			"[2968]Christ the Redeemer statue",
			"[2969]Rio de Janeiro Botanical Garden",
			"[2970]Ipanema",
			"[2971]Terra Encantada",
			"[2972]Sugarloaf Mountain",
			"[2973]Santa Teresa",
			"[2974]Parque Lage",
			"[2975]Tijuca Forest",
			"[2976]Stadium",
			"[2977]Escadaria Selaron",
			"[2978]Candelaria Church",
			"[2979]Teatro Municipal",
		};

          /// <summary>
          /// Twelve St. Petersburg entries, [3166] to [3177]. StPetersburgBuildingHelperMessages
          /// holds the same sites in the same order with numbers 12 higher: the Hermitage at index
          /// 9, [3175], pairs with [3187].
          /// </summary>
          private static string[] StPetersburgBuildingNames = {
			"[3166]Rostral Columns",
			"[3167]The Cabinet of Curiosities",
			"[3168]Palace Bridge",
			"[3169]Admiralty",
			"[3170]Bronze Horseman",
			"[3171]St. Isaac's Cathedral",
			"[3172]Palace Square",
			"[3173]Kazan Cathedral",
			"[3174]The Mikhailovsky (Engineers') Castle",
			"[3175]Hermitage",
			"[3176]Botanical Garden",
			"[3177]Peter and Paul Fortress",
		};

          /// <summary>
          /// Twelve Mexico City sites numbered 3137 through 3148. The paired
          /// MexicoCityBuildingHelperMessages entries are numbered 214 higher at every index, so
          /// Zocalo at index 11, [3148], matches [3362].
          /// </summary>
          private static string[] MexicoCityBuildingNames = {
			"[3137]Pyramid of the Sun",
			"[3138]Basilica of Our Lady of Guadalupe",
			"[3139]National Museum of Anthropology",
			"[3140]Chapultepec",
			"[3141]Chapultepec Castle",
			"[3142]Lake Texcoco",
			"[3143]National Palace",
			"[3144]Great Pyramid of Tenochtitlan",
			"[3145]Mexico City Metropolitan Cathedral",
			"[3146]Palacio de Correos de Mexico",
			"[3147]Angel of Independence",
			"[3148]Zocalo"
		};

          /// <summary>
          /// Twelve Cape Town sites, [3507] to [3518]. CapeTownBuildingHelperMessages follows the
          /// same order with each number 12 higher: Robben Island, last at index 11, is [3518] and
          /// [3530].
          /// </summary>
          private static string[] CapeTownBuildingNames = {
			"[3507]Victoria & Alfred Waterfront",
			"[3508]Castle of Good Hope",
			"[3509]Kirstenbosch National Botanical Garden",
			"[3510]Constantia",
			"[3511]Table Mountain Aerial Cableway",
			"[3512]Hout Bay Museum",
			"[3513]Iziko South African Museum",
			"[3514]St. George's Cathedral",
			"[3515]Signal Hil",
			"[3516]South African National Gallery",
			"[3517]Cape Town Stadium",
			"[3518]Robben Island"
		};

          /// <summary>
          /// Twelve Budapest sites whose numbers are not one run: the first seven go 3689 to 3695,
          /// then come 3718, 3719, 3698, 3720 and 3700. BudapestBuildingHelperMessages numbers run
          /// straight from 3721 to 3732 in the same building order, so no fixed offset links a pair
          /// and only the index does: Szechenyi thermal bath at index 7, [3718], goes with [3728].
          /// </summary>
          private static string[] BudapestBuildingNames = {
			"[3689]Matthias Church",
			"[3690]Gresham Palace",
			"[3691]Citadella",
			"[3692]Chain Bridge",
			"[3693]Palace of Art",
			"[3694]Dohany Street Synagogue",
			"[3695]Vajdahunyad Castle",
			"[3718]Szechenyi thermal bath",
			"[3719]St. Stephens Basilica",
			"[3698]Danube Promenade",
			"[3720]Fisherman’s Bastion",
			"[3700]Buda Castle"
		};

          /// <summary>
          /// Holds a single entry, so its only valid index is 0; the entry is plain text with no
          /// bracketed number in front.
          /// </summary>
          private static string[] LasVegasBuildngNames = {"Slot Machine"};

          /// <summary>
          /// Twelve Tahiti sites numbered 4060 to 4071. TahitiBuildingHelperMessages keeps the same
          /// order with numbers 12 higher: Paul Gauguin Museum at index 10, [4070], matches [4082].
          /// </summary>
          private static string[] TahitiBuildingNames = {
              "[4060]Arahurahu Marae",
              "[4061]Papeete Tahiti Temple",
              "[4062]Papeete Catholic Cathedral",
              "[4063]Paofai Garden",
              "[4064]Bougainville Park",
              "[4065]Tomb of King Pomare V",
              "[4066]James Norman Hall Home",
              "[4067]Fautaua Waterfall",
              "[4068]Pointe Venus Lighthouse",
              "[4069]Faarumai Waterfalls",
              "[4070]Paul Gauguin Museum",
              "[4071]Water Gardens of Vaipahi",
          };

          /// <summary>
          /// Twelve Cairo sites, [3933] Great Pyramid through [3944] TV Tower, declared after
          /// Tahiti although their numbers are lower. CairoBuildingHelperMessages pairs by index
          /// with numbers 325 higher: Big Sphinx at index 1, [3934], goes with [4259].
          /// </summary>
          private static string[] CairoBuildingNames = {
              "[3933]Great Pyramid",
              "[3934]Big Sphinx",
              "[3935]Joser Pyramid",
              "[3936]Citadel",
              "[3937]Ramesses II Statue",
              "[3938]Egyptian Museum",
              "[3939]Sakakini Palace",
              "[3940]Bab-Zuveila Gates",
              "[3941]Baron Ampein Palace",
              "[3942]Hassan Mosque",
              "[3943]Cairo Nilometer",
              "[3944]TV Tower",
          };

         /// <summary>
         /// Twelve Dubai sites, 4486 through 4497. DubaiBuildingHelperMessages lines up by index
         /// with numbers 24 higher, so Burj Khalifa at index 8, [4494], matches [4518].
         /// </summary>
         private static string[] DubaiBuildingNames = {
            "[4486]Safa Park",
            "[4487]Dubai Autodrome",
            "[4488]Dubai Mall",
            "[4489]Dubai Museum",
            "[4490]National Bank of Dubai",
            "[4491]Jumeirah Mosque",
            "[4492]Deira Clocktower",
            "[4493]Saeed Al Maktoum House",
            "[4494]Burj Khalifa",
            "[4495]Burj Al Arab",
            "[4496]Emirates Towers",
            "[4497]Palm Jumeirah",
          };
         
         /// <summary>
         /// Twelve Marrakech sites, 4498 to 4509, continuing straight on from Dubai's numbers.
         /// MarrakechBuildingHelperMessages pairs each by position with the number plus 24:
         /// Koutoubia Mosque at index 11, [4509], goes with [4533].
         /// </summary>
         private static string[] MarrakechBuildingNames = {
            "[4498]Majorelle Garden",
            "[4499]Tanneries Painting Shops",
            "[4500]Bab Agnaou Gates",
            "[4501]Jamaa El Fnaa Square",
            "[4502]Menara Gardens",
            "[4503]Marrakech Market",
            "[4504]Saadian Tombs",
            "[4505]Marrakech Medina",
            "[4506]Le Palais El Badi",
            "[4507]Koubba Ba Adiyn",
            "[4508]Cascades D Ouzoud",
            "[4509]Koutoubia Mosque",
          };
         
         /// <summary>
         /// Twelve Bangkok sites, [4853] to [4864]. Temple of Dawn at index 10, [4863], pairs with
         /// [4875] in BangkokBuildingHelperMessages, and every pair differs by 12.
         /// </summary>
         private static string[] BangkokBuildingNames = {
            "[4853]Grand Palace",
            "[4854]Wat Traimit",
            "[4855]Crocodile Farm Samuthprakarn",
            "[4856]Mueang Boran",
            "[4857]Little India",
            "[4858]Khao San Road",
            "[4859]Lumpini Park",
            "[4860]Baiyoke Sky Tower",
            "[4861]Bangkok National Museum",
            "[4862]Chatuchak Market",
            "[4863]Temple of Dawn",
            "[4864]Khlong Bangkok",
          };

         /// <summary>
         /// Twelve Istanbul sites, 5032 through 5043. IstanbulBuildingHelperMessages names them in
         /// the same order with numbers 12 higher: Hagia Sophia at index 2 is [5034] and [5046].
         /// </summary>
         private static string[] IstanbulBuildingNames = {
    		"[5032]Istanbul Archaeology Museums",
            "[5033]Topkapi Palace",
            "[5034]Hagia Sophia",
            "[5035]Sultan Ahmed Mosque",
            "[5036]Chora Church",
            "[5037]Grand Bazaar",
            "[5038]Suleymaniye Mosque",
            "[5039]Rustem Pasha Mosque",
            "[5040]Galata Tower",
            "[5041]Rumelihisari",
            "[5042]Beylerbeyi Palace",
            "[5043]Maidens Tower",
          };

          /// <summary>
          /// Twelve Athens sites, [5210] to [5221]. AthensBuildingHelperMessages pairs index for
          /// index with numbers 12 higher: the Parthenon at index 4, [5214], goes with [5226].
          /// </summary>
          private static string[] AthensBuildingNames = {
              "[5210]Temple of Hephaestus",
              "[5211]Kerameikos",
              "[5212]Monastiraki",
              "[5213]Syntagma Square",
              "[5214]Parthenon",
              "[5215]Odeon of Herodes Atticus",
              "[5216]Acropolis Museum",
              "[5217]Panathenaic Stadium",
              "[5218]Theatre of Dionysus",
              "[5219]Temple of Olympian Zeus",
              "[5220]National Gardens",
              "[5221]National Archaeological Museum",
          };

          /// <summary>
          /// Twelve Amsterdam sites numbered 5389 through 5400. The paired helper messages run 5401
          /// to 5412 in the same order, so Magere Brug at index 7, [5396], goes with [5408].
          /// </summary>
          private static string[] AmsterdamBuildingNames = {
            "[5389]The Dam",
            "[5390]Amsterdam Centraal",
            "[5391]Waag",
            "[5392]Rembrandt House Museum",
            "[5393]Schreierstoren",
            "[5394]Science Center NEMO",
            "[5395]Hortus Botanicus",
            "[5396]Magere Brug",
            "[5397]Stopera",
            "[5398]Paradiso",
            "[5399]Munttoren",
            "[5400]Het Schip",
          };

          /// <summary>
          /// Twelve Hawaii sites, 5579 to 5590. HawaiiBuildingHelperMessages matches by index with
          /// numbers 12 higher: Pearl Harbor at index 4 is [5583] here and [5595] there.
          /// </summary>
          private static string[] HawaiiBuildingNames = {
              "[5579]Honolulu Zoo",
              "[5580]Na Pali Coast State Park",
              "[5581]Polynesian Cultural Center",
              "[5582]Lanikai Beach",
              "[5583]Pearl Harbor",
              "[5584]Waikiki Aquarium",
              "[5585]Iolani Palace",
              "[5586]Molokini",
              "[5587]Hawaii Tropical Botanical Garden",
              "[5588]Rainbow Falls",
              "[5589]Hanauma Bay",
              "[5590]Hawai'i Volcanoes National Park",
          };

          /// <summary>
          /// Twelve Hong Kong sites, mostly 5763 to 5773 in order, with [5929] Clock Tower at index
          /// 2. HongKongBuildingHelperMessages runs straight from 5774 to 5785 in the same building
          /// order. So indices 0 and 1 differ by 11, index 2 pairs [5929] with [5776], and indices
          /// 3 to 11 differ by 12; match by index, not by number.
          /// </summary>
          private static string[] HongKongBuildingNames = {
    "[5763]Hong Kong Convention and Exhibition Center",
    "[5764]Hong Kong Central park",
    "[5929]Hong Kong Clock Tower",
    "[5765]Hong Kong International Commerce Center",
    "[5766]Hong Kong Chi Lin Nunnery",
    "[5767]Hong Kong Big Buddha",
    "[5768]Hong Kong Peak Tower",
    "[5769]Hong Kong Bank of China Tower",
    "[5770]Hong Kong Lippo Centre",
    "[5771]Hong Kong Stadium",
    "[5772]Hong Kong Ocean Park",
    "[5773]Hong Kong The Aberdeen",
          };

          /// <summary>
          /// Twelve Singapore sites, [5934] to [5945]. SingaporeBuildingHelperMessages follows the
          /// same order with numbers 12 higher: Marina Bay Sands at index 10, [5944], pairs with
          /// [5956].
          /// </summary>
          private static string[] SingaporeBuildingNames = {
            "[5934]Esplanade",
            "[5935]F1 racing track",
            "[5936]Fountain of Wealth",
            "[5937]Singapore Flyer",
            "[5938]Singapore national museum",
            "[5939]Fullerton",
            "[5940]Tiger Sky Tower",
            "[5941]Telok Ayer Market",
            "[5942]Merlion statue",
            "[5943]ArtScience Museum",
            "[5944]Marina Bay Sands",
            "[5945]Gardens by the Bay",
          };

          /// <summary>
          /// Twelve New Delhi sites, 6122 through 6133; the closing brace on the last entry's line
          /// changes nothing. NewDelhiBuildingHelperMessages lines up by index with numbers 12
          /// higher: Qutb Minar at index 8, [6130], matches [6142].
          /// </summary>
          private static string[] NewDelhiBuildingNames = {
            "[6122]Akshardham",
            "[6123]The Red Fort",
            "[6124]Gurudwara Sis Gang Sahib",
            "[6125]Jama Masjid",
            "[6126]Gurudwara Bangla Sahib",
            "[6127]Rashtrapati Bhavan",
            "[6128]Chandni Chowk",
            "[6129]Gandhi Smriti",
            "[6130]Qutb Minar",
            "[6131]Lodi Gardens",
            "[6132]Humayun’s Tomb",
            "[6133]Lotus Temple", };

          /// <summary>
          /// Twelve Prague sites, [6303] to [6314]. Some are written as joined words such as
          /// OldTownSquare, and the helper messages repeat them verbatim. StrahovMonastery at index
          /// 11, [6314], pairs with [6326] in PragueBuildingHelperMessages.
          /// </summary>
          private static string[] PragueBuildingNames = {
            "[6303]StateOpera",
            "[6304]Church of Our Lady before Tyn",
            "[6305]Municipal House",
            "[6306]Josefov",
            "[6307]SpanishSynagogue",
            "[6308]OldTownSquare",
            "[6309]Vysehrad",
            "[6310]PetrinTower",
            "[6311]Theatre",
            "[6312]Prague Astronomical Clock",
            "[6313]Charles Bridge",
            "[6314]StrahovMonastery", };

          /// <summary>
          /// Twelve Venice sites, with [6683] Venice Clock Tower at index 3 inside the run 6496 to
          /// 6506. VeniceBuildingHelperMessages numbers 6507 to 6518 straight through in the same
          /// building order. So indices 0 to 2 differ by 11, index 3 pairs [6683] with [6510], and
          /// indices 4 to 11 differ by 12.
          /// </summary>
          private static string[] VeniceBuildingNames = {
            "[6496]Santa-Lucia Railway Station",
            "[6497]Rialto Bridge",
            "[6498]Academy Gallery",
            "[6683]Venice Clock Tower",
            "[6499]CadOro",
            "[6500]Teatro Malibran",
            "[6501]Kampanilla",
            "[6502]Palazzo Ducale",
            "[6503]Venice gardens",
            "[6504]Venetian Arsenal",
            "[6505]Saint Mark’s Cathedral",
            "[6506]Burano Island", };

          /// <summary>
          /// Twelve Moscow sites numbered 6684 through 6695, starting right after Venice's [6683].
          /// MoscowBuildingHelperMessages pairs by position with numbers 12 higher: Moscow Kremlin
          /// at index 11, [6695], goes with [6707].
          /// </summary>
          private static string[] MoscowBuildingNames = {
            "[6684]Triumphal Gate",
            "[6685]Victory Park",
            "[6686]Moscow State University",
            "[6687]Catherine Palace",
            "[6688]Saint Basil's Cathedral",
            "[6689]Tretyakov Gallery",
            "[6690]Cathedral of Christ the Saviour",
            "[6691]Bolshoi Theatre",
            "[6692]Ostankino Tower",
            "[6693]Manege",
            "[6694]VDNKh",
            "[6695]Moscow Kremlin",
          };

          /// <summary>
          /// Twelve Monaco sites, [6875] to [6886]. MonacoBuildingHelperMessages keeps the same
          /// order with each number 12 higher: Oceanographic Museum at index 5 is [6880] and
          /// [6892].
          /// </summary>
          private static string[] MonacoBuildingNames = {
            "[6875]Louis II Stadium",
            "[6876]Old Cars Museum",
            "[6877]Exotic Garden",
            "[6878]Dukes Palace",
            "[6879]Palace of Justice",
            "[6880]Oceanographic Museum",
            "[6881]Saint Nicolas Cathedral",
            "[6882]Marche de la Condamine",
            "[6883]Railway station",
            "[6884]Monte Carlo Opera",
            "[6885]Larvotto Beach",
            "[6886]Fort Antoine", 
          };

          /// <summary>
          /// Twelve Edinburgh sites, 7714 through 7725 in order. EdinburghBuildingHelperMessages
          /// follows the same building order. Its first nine numbers are these plus 12 and its last
          /// three run downward, so Half Moon Battery at index 9 pairs [7723] with [7737] and the
          /// War Memorial at index 11 pairs [7725] with [7735].
          /// </summary>
          private static string[] EdinburghBuildingNames = {
            "[7714]Porticullis Gate",
            "[7715]St. Margarets Chapel",
            "[7716]Great Hall",
            "[7717]Crown Jewels of Scotland",
            "[7718]Camera Obscura",
            "[7719]Greygriars Kirkyard",
            "[7720]St. Giles Cathedral",
            "[7721]Scottish Parliament Building",
            "[7722]Holyrood Palace",
            "[7723]Half Moon Battery by Regent Morton",
            "[7724]Scottish National Gallery",
            "[7725]Scottish National War Memorial",
          };

          /// <summary>
          /// Twelve Queenstown sites, [7052] to [7063]. QueenstownBuildingHelperMessages lists them
          /// in the same order with numbers 12 higher: Milford Sound at index 11, [7063], matches
          /// [7075].
          /// </summary>
          private static string[] QueenstownBuildingNames = {
            "[7052]Lake Wakatipu",
            "[7053]TSS Earnslaw",
            "[7054]Lake Hayes",
            "[7055]The Remarkables",
            "[7056]Arrow River",
            "[7057]Coronet Peak",
            "[7058]Lake Wanaka",
            "[7059]Shotover River",
            "[7060]Routeburn Track",
            "[7061]Skippers Canyon",
            "[7062]Hollyford Track",
            "[7063]Milford Sound", 
          };

          /// <summary>
          /// Twelve Montreal sites, 7413 through 7424, each text prefixed with 'Montreal: '.
          /// MontrealBuildingHelperMessages uses the same prefix and order with numbers 12 higher:
          /// Habitat 67 at index 2, [7415], pairs with [7427].
          /// </summary>
          private static string[] MontrealBuildingNames = {
            "[7413]Montreal: Sisters of Saint Anne historic center",
            "[7414]Montreal: Basilique Notre-Dame de Montreal",
            "[7415]Montreal: Habitat 67",
            "[7416]Montreal: Skyscraper 1501 McGill College",
            "[7417]Montreal: Musee dart contemporain Montreal",
            "[7418]Montreal: Opera de Montreal",
            "[7419]Montreal: Bonsecours Market",
            "[7420]Montreal: Montreal Clock Tower",
            "[7421]Montreal: Le Pont Jacques-Cartier",
            "[7422]Montreal: Montreal Botanical Garden",
            "[7423]Montreal: Olimpic stadium",
            "[7424]Montreal: Montreal Biodome", 
          };

          /// <summary>
          /// Twelve Manila sites, [7231] to [7242]. ManilaBuildingHelperMessages matches by index
          /// with numbers 12 higher: Fort Santiago at index 6, [7237], goes with [7249].
          /// </summary>
          private static string[] ManilaBuildingNames = {
            "[7231]Coconut Palace",
            "[7232]Arch of the Centuries",
            "[7233]Ocampo Pagoda",
            "[7234]Malacanang Palace",
            "[7235]The Golden Mosque",
            "[7236]University of Santo Tomas",
            "[7237]Fort Santiago",
            "[7238]Palacio del Gobernador",
            "[7239]The Manila Metropolitan Theatre",
            "[7240]Manila Cathedral",
            "[7241]Rizzal Park",
            "[7242]San Augustin Church"
          };

          /// <summary>
          /// Twelve Maldives sites, 7897 through 7908, each prefixed 'Maldives: '.
          /// MaldivesBuildingHelperMessages follows the same order with numbers 12 higher: National
          /// Museum at index 3, [7900], matches [7912].
          /// </summary>
          private static string[] MaldivesBuildingNames = {
            "[7897]Maldives: Maamigili fishermen village",
            "[7898]Maldives: Marine Drive",
            "[7899]Maldives: Whale submarine dock",
            "[7900]Maldives: National Museum",
            "[7901]Maldives: Mulia’ge palace",
            "[7902]Maldives: Ibrahim Nasir International Airport",
            "[7903]Maldives: Male Fish Market",
            "[7904]Maldives: Grand Friday Mosque",
            "[7905]Maldives: Sultan Park",
            "[7906]Maldives: Rasmee Dhandu Stadium",
            "[7907]Maldives: Hulhumale hand-crafted island",
            "[7908]Maldives: Thoddoo Island",
          };

          /// <summary>
          /// Twelve Vienna sites, [8254] to [8265], each prefixed 'Vienna: '.
          /// ViennaBuildingHelperMessages pairs by index with numbers 12 higher: Schonbrunn palace
          /// at index 11, [8265], goes with [8277].
          /// </summary>
          private static string[] ViennaBuildingNames = {
            "[8254]Vienna: Narrenturm",
            "[8255]Vienna: Hofburg",
            "[8256]Vienna: Viennese Opera",
            "[8257]Vienna: Albertina Museum",
            "[8258]Vienna: Vienna observation wheel",
            "[8259]Vienna: Vienna gas meters",
            "[8260]Vienna: Belvedere",
            "[8261]Vienna: Stephansdom",
            "[8262]Vienna: Hundertwasser house",
            "[8263]Vienna: Sezession",
            "[8264]Vienna: Haus des Meeres",
            "[8265]Vienna: Schonbrunn palace",
          };

          /// <summary>
          /// Six entries, half the usual twelve. The numbers 7596 to 7601 are shuffled: index 0 is
          /// [7597] and index 2 is [7596]. TransilvaniaBuildingHelperMessages keeps the same
          /// building order but numbers 7602 to 7607 straight through, so pairs share only the
          /// index: Corvin Castle at index 2, [7596], goes with [7604].
          /// </summary>
          private static string[] TransilvaniaBuildingNames = {
            "[7597]Transilvania Biserica Neagra",
            "[7599]Transilvania Haunted House",
            "[7596]Transilvania Corvin Castle",
            "[7598]Transilvania Scarisoara Cave",
            "[7600]Transilvania St. Nicholas Church, Brasov",
            "[7601]Transilvania Bran Castle (Draculas Castle)",
          };

          /// <summary>
          /// Six North Pole sites, [8073] to [8078], each prefixed 'NorthPole: '.
          /// NorthPoleBuildingHelperMessages pairs by index with numbers 6 higher, matching the
          /// six-entry length: Snow queen palace at index 5, [8078], goes with [8084].
          /// </summary>
          private static string[] NorthPoleBuildingNames = {
            "[8073]NorthPole: Polar Station",
            "[8074]NorthPole: Santa's home",
            "[8075]NorthPole: Ice cream factory",
            "[8076]NorthPole: Mysterious lighthouse",
            "[8077]NorthPole: Eskimos snow village",
            "[8078]NorthPole: Snow queen palace",
          };

          /// <summary>
          /// Twelve Kathmandu sites numbered 8431 through 8442, most written as joined words.
          /// KathmanduBuildingHelperMessages repeats them in order with numbers 12 higher:
          /// BoudhanathStupa at index 6, [8437], pairs with [8449].
          /// </summary>
          private static string[] KathmanduBuildingNames = {
            "[8431]Kathmandu: NationalMuseum",
            "[8432]Kathmandu: RaniPokhariPond",
            "[8433]Kathmandu: SwayambhunathTemple",
            "[8434]Kathmandu: GardenOfDreams",
            "[8435]Kathmandu: HanumanDhokaSquare",
            "[8436]Kathmandu: KaiserLibrary",
            "[8437]Kathmandu: BoudhanathStupa",
            "[8438]Kathmandu: FriendshipBridge",
            "[8439]Kathmandu: PashupatinathTemple",
            "[8440]Kathmandu: NarayanhitiPalaceDurbar",
            "[8441]Kathmandu: KumariTemple",
            "[8442]Kathmandu: BabarMahalRevisted",
          };

          /// <summary>
          /// Twelve Munich sites, [8613] to [8624]. MunichBuildingHelperMessages matches index for
          /// index with numbers 12 higher: Allianz Arena at index 1, [8614], goes with [8626].
          /// </summary>
          private static string[] MunichBuildingNames = {
            "[8613]Munich: Bayerische Staatsoper",
            "[8614]Munich: Allianz Arena",
            "[8615]Munich: Frauenkirche",
            "[8616]Munich: Residenz_Muenchen",
            "[8617]Munich: Alte Pinakothek",
            "[8618]Munich: Deutsches Museum",
            "[8619]Munich: New Town Hall",
            "[8620]Munich: Karls Gate",
            "[8621]Munich: Nymphenburg",
            "[8622]Munich: Circus Krone",
            "[8623]Munich: Hochhaus Uptown Munchen",
            "[8624]Munich: Schloss Allach",
          };

          /// <summary>
          /// Twelve Kuala Lumpur sites, 8792 through 8803, each prefixed 'KualaLumpur: '.
          /// KualaLumpurBuildingHelperMessages keeps the order with numbers 12 higher: BatuCaves at
          /// index 10, [8802], matches [8814].
          /// </summary>
          private static string[] KualaLumpurBuildingNames = {
            "[8792]KualaLumpur: NationalMuseum",
            "[8793]KualaLumpur: Thean Hou Temple",
            "[8794]KualaLumpur: Masjid Negara",
            "[8795]KualaLumpur: Sri Maha Mariamman Temple",
            "[8796]KualaLumpur: Bird Park",
            "[8797]KualaLumpur: Independence Square or Dataran Merdeka",
            "[8798]KualaLumpur: CentralMarkret",
            "[8799]KualaLumpur: Bangunan Sultan Abdul Samad",
            "[8800]KualaLumpur: KLCC Park",
            "[8801]KualaLumpur: Istana Negara National Palace",
            "[8802]KualaLumpur: BatuCaves",
            "[8803]KualaLumpur: NationalArtGallery",
          };

          /// <summary>
          /// Twelve Siem Reap sites, [8971] to [8982]. SiemReapBuildingHelperMessages starts at
          /// 8995, so each pair differs by 24, not 12: Angkor Wat at index 4 is [8975] here and
          /// [8999] there.
          /// </summary>
          private static string[] SiemReapBuildingNames = {
            "[8971]SiemReap: Tonle Sap",
            "[8972]SiemReap: Royal Gardens",
            "[8973]SiemReap: Bakong",
            "[8974]SiemReap: Angkor National Museum",
            "[8975]SiemReap: Angkor Wat",
            "[8976]SiemReap: Baray",
            "[8977]SiemReap: Ta Prohm",
            "[8978]SiemReap: Bayon",
            "[8979]SiemReap: Phimenakas Palace",
            "[8980]SiemReap: Angkor Centre For Conservation Of Biodiversity",
            "[8981]SiemReap: Preah Neak Pean",
            "[8982]SiemReap: Banteay Srei",
          };

          /// <summary>
          /// Twelve Hanoi sites, 8983 through 8994, continuing right after Siem Reap's last number.
          /// HanoiBuildingHelperMessages runs 9007 to 9018 in the same order, a gap of 24 per pair:
          /// Hanoi Citadel at index 11, [8994], goes with [9018].
          /// </summary>
          private static string[] HanoiBuildingNames = {
            "[8983]Hanoi: Tran Quoq Pagoda",
            "[8984]Hanoi: Flag Tower",
            "[8985]Hanoi: Single Pillar Pagoda",
            "[8986]Hanoi: Keangnam Hanoi Landmark Tower",
            "[8987]Hanoi: Vietnam National Fine Arts Museum",
            "[8988]Hanoi: Temple Of Literature",
            "[8989]Hanoi: Hoan Kiem Lake",
            "[8990]Hanoi: Hanoi Opera",
            "[8991]Hanoi: Water Puppet Theatre",
            "[8992]Hanoi: Long Bien Bridge",
            "[8993]Hanoi: St. Joseph's Cathedral",
            "[8994]Hanoi: Hanoi Citadel",
          };

          /// <summary>
          /// Twelve Lisbon sites, [9337] to [9348]. LisbonBuildingHelperMessages pairs by position
          /// with numbers 12 higher: Belem_Tower at index 10, [9347], matches [9359].
          /// </summary>
          private static string[] LisbonBuilingNames = {
            "[9337]Lisbon: Monument to the Discoveries",
            "[9338]Lisbon: Cristo Rei Statue",
            "[9339]Lisbon: Eiffel elevator",
            "[9340]Lisbon: Triumphal Arch",
            "[9341]Lisbon: SeCathedral",
            "[9342]Lisbon: St George Castle",
            "[9343]Lisbon: Vasco da Gama Bridge",
            "[9344]Lisbon: LisbonOceanarium",
            "[9345]Lisbon: Aguas Livres",
            "[9346]Lisbon: Planetario Calouste Gulbenkian",
            "[9347]Lisbon: Belem_Tower",
            "[9348]Lisbon: Queluz National Palace",
          };

          /// <summary>
          /// Four Cancun sites, [9535] to [9538], so the valid indexes are 0 to 3.
          /// CancunBuildingHelperMessages also has four entries, each numbered 4 higher: the dive
          /// shop at index 3, [9538], pairs with [9542].
          /// </summary>
          private static string[] CancunBuildingNames = {
            "[9535]Cancun: Hotel",
            "[9536]Cancun: Beach",
            "[9537]Cancun: Outdoor restaurant",
            "[9538]Cancun: Dive shop on the pier",
          };
          

          /// <summary>
          /// Twelve Stockholm sites, 9590 through 9601. StockholmBuildingHelperMessages follows the
          /// same order with numbers 12 higher: Vasa Museum at index 5 is [9595] and [9607].
          /// </summary>
          private static string[] StockholmBuildingNames = {
            "[9590]Stockholm: Globen Arena",
            "[9591]Stockholm: Saint Nicholas Church",
            "[9592]Stockholm: Royal Palace",
            "[9593]Stockholm: Riksdag Building",
            "[9594]Stockholm: The Royal Dramatic Theatre",
            "[9595]Stockholm: Vasa Museum",
            "[9596]Stockholm: Waldemarsudde",
            "[9597]Stockholm: Stadshuset",
            "[9598]Stockholm: Ostermalm Saluhall",
            "[9599]Stockholm: Kaknastornet",
            "[9600]Stockholm: Vaxholm Fortress",
            "[9601]Stockholm: Bergius Botanic Garden",
          };

          /// <summary>
          /// Twelve Dublin sites, [9786] to [9797]. DublinBuildingHelperMessages pairs index for
          /// index with numbers 12 higher: Dublin Castle at index 2, [9788], goes with [9800].
          /// </summary>
          private static string[] DublinBuildingNames = {
            "[9786]Dublin: Garden of Remembrance",
            "[9787]Dublin: National Leprechaun Museum",
            "[9788]Dublin: Dublin Castle",
            "[9789]Dublin: Old Jameson Distillery",
            "[9790]Dublin: Dublin Mosque",
            "[9791]Dublin: St. Patrick's Cathedral",
            "[9792]Dublin: Temple Bar area",
            "[9793]Dublin: Sprite of Dublin",
            "[9794]Dublin: Dublin International Airport",
            "[9795]Dublin: Malahide Castle",
            "[9796]Dublin: Samuel Beckett Bridge",
            "[9797]Dublin: Trinity college",
          };

     /// <summary>
     /// Four Emerald Grove sites, [9964] to [9967]. EmeraldGroveBuildingHelperMessages also holds
     /// four, each numbered 4 higher, so Leprechaun Lair at index 3 pairs [9967] with [9971].
     /// </summary>
     private static string[] EmeraldGroveBuildingNames = {
			"[9964]EmeraldGrove: Mystical Forest Pond",
			"[9965]EmeraldGrove: Enchanted Glade",
			"[9966]EmeraldGrove: Sprites Landing",
			"[9967]EmeraldGrove: Leprechaun Lair"
		};

     /// <summary>
     /// Twelve Casablanca sites numbered 10021 through 10032. CasablancaBuildingHelperMessages
     /// lines up by index with numbers 12 higher: Rick's Cafe at index 0 is [10021] here and
     /// [10033] there.
     /// </summary>
     private static string[] CasablancaBuildingNames = {
            "[10021]Casablanca: Rick's Cafe",
            "[10022]Casablanca: Hassan Mosque",
            "[10023]Casablanca: Casablanca Cathedral",
            "[10024]Casablanca: Royal Palace",
            "[10025]Casablanca: Square Of Mohammed V",
            "[10026]Casablanca: Mahkama Du Pacha",
            "[10027]Casablanca: The Clock Tower",
            "[10028]Casablanca: Casablanca Eglise Norte Dame",
            "[10029]Casablanca: Twin Center",
            "[10030]Casablanca: Arab League Park",
            "[10031]Casablanca: El Hank Lighthouse",
            "[10032]Casablanca: La Corniche",
          };

     /// <summary>
     /// Twelve Amman sites, [10205] to [10216]. AmmanBuildingHelperMessages keeps the same order
     /// with numbers 12 higher: Roman Amphitheatre at index 7, [10212], goes with [10224].
     /// </summary>
     private static string[] AmmanBuildingNames = {
            "[10205]Amman: Children's Museum",
            "[10206]Amman: Jordan Gate Towers",
            "[10207]Amman: Abdoun Bridge",
            "[10208]Amman: Jordan Archaeological Museum",
            "[10209]Amman: Royal Cultural Center",
            "[10210]Amman: King Abdulla Mosque",
            "[10211]Amman: Raghadan Palace",
            "[10212]Amman: Roman Amphitheatre",
            "[10213]Amman: Qasr-al-Kharanah",
            "[10214]Amman: Nymphaeum",
            "[10215]Amman: Abu Darwish Mosque",
            "[10216]Amman: Amman Beach",
          };

     /// <summary>
     /// Four sites whose numbers, 10406 to 10409, swap the middle two: index 1 is [10408] and index
     /// 2 is [10407]. EasterBunnyIslandBuildingHelperMessages makes the same swap and is numbered
     /// 18 lower at every index, so the chocolate bunny at index 1 pairs [10408] with [10390].
     /// </summary>
     private static string[] EasterBunnyIslandBuildingNames = {
			"[10406]EasterBunnyIsland: Giant Chick",
			"[10408]EasterBunnyIsland: Foil-Wrapped Chocolate Easter Bunny",
			"[10407]EasterBunnyIsland: Giant Easter Egg",
			"[10409]EasterBunnyIsland: Giant EasterBasket"
		};

     /// <summary>
     /// Twelve Bogota sites, 10448 through 10459. BogotaBuildingHelperMessages follows the same
     /// order with numbers 12 higher: El Campin Stadium at index 7, [10455], matches [10467].
     /// </summary>
     private static string[] BogotaBuildingNames = {
            "[10448]Bogota: Rollercoaster",
            "[10449]Bogota: TeacupsRide",
            "[10450]Bogota: Rainbow Carousel",
            "[10451]Bogota: Luis Angel Arango Library",
            "[10452]Bogota: La Sants Maria",
            "[10453]Bogota: Cerrode Monserrate",
            "[10454]Bogota: Globos",
            "[10455]Bogota: El Campin Stadium",
            "[10456]Bogota: Presidental Palace",
            "[10457]Bogota: Bungee",
            "[10458]Bogota: House-Museum of Simon Bolivar",
            "[10459]Bogota: HeavenlyHummer",
          };

     /// <summary>
     /// Twelve Cannes sites, [10626] to [10637]. CannesBuildingHelperMessages pairs by position
     /// with numbers 12 higher: the Palais des Festivals at index 6, [10632], goes with [10644].
     /// </summary>
     private static string[] CannesBuildingNames = {
            "[10626]Cannes: Lerins Abbey",
            "[10627]Cannes: THEATRE ALEXANDRE III",
            "[10628]Cannes: Chapelle Bellini",
            "[10629]Cannes: La Malmaison Museum",
            "[10630]Cannes: Boulevard de la Croisette",
            "[10631]Cannes: Royal Fort",
            "[10632]Cannes: Palais des Festivals et des Congres",
            "[10633]Cannes: Quarter Suquet",
            "[10634]Cannes: Mandelieu Airport",
            "[10635]Cannes: Notre-Dame De Bon Voyage",
            "[10636]Cannes: Parc Zoologique",
            "[10637]Cannes: Croix-des-Gardes",
          };

     /// <summary>
     /// Four Enchanted Blossom Valley entries, [10805] to [10808].
     /// EnchantedBlossomValleyBuildingHelperMessages also has four, each numbered 4 higher: Rose
     /// Bushes at index 3, [10808], goes with [10812].
     /// </summary>
     private static string[] EnchantedBlossomValleyBuildingNames = {
			"[10805]EnchantedBlossomValley: Violets",
			"[10806]EnchantedBlossomValley: Tulips",
			"[10807]EnchantedBlossomValley: Lilies",
			"[10808]EnchantedBlossomValley: Rose Bushes"
		};

     /// <summary>
     /// Six Midsummer Meadow entries, 10860 through 10865. MidsummerMeadowBuildingHelperMessages
     /// has six too, each numbered 6 higher, so Stonehenge at index 5 pairs [10865] with [10871].
     /// </summary>
     private static string[] MidsummerMeadowBuildingNames = {
			"[10860]MidsummerMeadow: May Pole",
			"[10861]MidsummerMeadow: Bonfire",
			"[10862]MidsummerMeadow: Festival Grandstand",
			"[10863]MidsummerMeadow: Festival Canopy",
			"[10864]MidsummerMeadow: Sacred Geometry Garden Labyrinth",
			"[10865]MidsummerMeadow: Stonehenge"
		};

     /// <summary>
     /// Twelve Vancouver sites, [10935] to [10946]. VancouverBuildingHelperMessages matches index
     /// for index with numbers 12 higher: Grouse Mountain at index 3, [10938], goes with [10950].
     /// </summary>
     private static string[] VancouverBuildingNames = {
            "[10935]Vancouver: Canada Place Complex",
            "[10936]Vancouver: Gastown",
            "[10937]Vancouver: Lighttower",
            "[10938]Vancouver: Grouse Mountain",
            "[10939]Vancouver: Cleveland dam",
            "[10940]Vancouver: Suspension bridges Kapylano",
            "[10941]Vancouver: Marine Building",
            "[10942]Vancouver: Vancouver Art Gallery",
            "[10943]Vancouver: MacMilianSpace",
            "[10944]Vancouver: Community Centre Science World",
            "[10945]Vancouver: Harbour Centre",
            "[10946]Vancouver: Vancouver Public Market",
          };

     /// <summary>
     /// Six Road Trip entries, [11119] to [11124]. RoadTripBuildingHelperMessages holds six as
     /// well, each numbered 6 higher: Cadillac Ranch at index 1 is [11120] and [11126].
     /// </summary>
     private static string[] RoadTripBuildingNames = {
			"[11119]RoadTrip: Teepee Motel",
			"[11120]RoadTrip: Cadillac Ranch",
			"[11121]RoadTrip: Shoe Tree",
			"[11122]RoadTrip: Gas Station Museum",
			"[11123]RoadTrip: Red Rocker",
			"[11124]RoadTrip: Giant Statue"
		};

     /// <summary>
     /// Twelve Boston sites numbered 11234 through 11245. BostonBuildingHelperMessages repeats them
     /// in order with numbers 12 higher: Fenway Park at index 0, [11234], goes with [11246].
     /// </summary>
     private static string[] BostonBuildingNames = {
            "[11234]Boston: Fenway Park",
            "[11235]Boston: Maparium",
            "[11236]Boston: Tea Party Ship",
            "[11237]Boston: Croix des Gardes",
            "[11238]Boston: Old South Meeting House",
            "[11239]Boston: Old Corner Book Store",
            "[11240]Boston: Paul Revere House",
            "[11241]Boston: Faneuil Hall",
            "[11242]Boston: Copp's Hill Burying Ground",
            "[11243]Boston: Cheers Pub",
            "[11244]Boston: Longfellow Bridge",
            "[11245]Boston: Bunker Hill Monument",
          };

     /// <summary>
     /// Four Summer Camp entries, [11418] to [11421]. SummerCampBuildingHelperMessages has four,
     /// each numbered 4 higher: Campfire at index 3, [11421], goes with [11425].
     /// </summary>
     private static string[] SummerCampBuildingNames = {
			"[11418]SummerCamp: Swimming Hole",
			"[11419]SummerCamp: Cabins",
			"[11420]SummerCamp: Archery Range",
			"[11421]SummerCamp: Campfire"
		};

     /// <summary>
     /// Twelve Lima sites, 11471 through 11482. LimaBuildingHelperMessages pairs by position with
     /// numbers 12 higher: Pachacamac at index 2, [11473], matches [11485].
     /// </summary>
     private static string[] LimaBuildingNames = {
            "[11471]Lima: llama farm",
            "[11472]Lima: Bridge of Sighs",
            "[11473]Lima: Pachacamac",
            "[11474]Lima: Park of the Reserve",
            "[11475]Lima: Cathedral",
            "[11476]Lima: Peruvian Culture",
            "[11477]Lima: The Larco Museum of Lima",
            "[11478]Lima: Plaza de Toros de Acho",
            "[11479]Lima: Municipal Palace",
            "[11480]Lima: The citadel of Caral",
            "[11481]Lima: Palace",
            "[11482]Lima: Fort King Philip",
          };

     /// <summary>
     /// Twelve Vladivostok sites, [11660] to [11671]. VladivostokBuildingHelperMessages keeps the
     /// order with numbers 12 higher: Russian Bridge at index 8, [11668], goes with [11680].
     /// </summary>
     private static string[] VladivostokBuildingNames = {
            "[11660]Vladivostok: Railway Station",
            "[11661]Vladivostok: Cinema Center Ocean",
            "[11662]Vladivostok: GUM",
            "[11663]Vladivostok: Submarine S56",
            "[11664]Vladivostok: Circus",
            "[11665]Vladivostok: Cable Railway",
            "[11666]Vladivostok: Golden Bridge",
            "[11667]Vladivostok: Opera Theater",
            "[11668]Vladivostok: Russian Bridge",
            "[11669]Vladivostok: Far Eastern State University",
            "[11670]Vladivostok: Voroshilov Gun Battery",
            "[11671]Vladivostok: Aquarium",
          };

     /// <summary>
     /// Six entries, [11936] to [11941], in a table separate from the six-entry
     /// TransilvaniaBuildingNames and sharing no numbers with it.
     /// Transilvania2BuildingHelperMessages pairs by index with numbers 6 higher: Dracula's Castle
     /// at index 5, [11941], goes with [11947].
     /// </summary>
     private static string[] Transilvania2BuildingNames = {
			"[11936]Transilvania2: The old cemetery",
			"[11937]Transilvania2: Witch's house",
			"[11938]Transilvania2: Invisible Man Lab",
			"[11939]Transilvania2: Frankenstein's House",
			"[11940]Transilvania2: Wolfman's Woods",
			"[11941]Transilvania2: Dracula's Castle"
		};

     /// <summary>
     /// Twelve Santa Fe sites, 12019 through 12030. SantaFeBuildingHelperMessages follows the same
     /// order with numbers 12 higher: San Miguel Chapel at index 8 is [12027] and [12039].
     /// </summary>
     private static string[] SantaFeBuildingNames = {
            "[12019]SantaFe: The Plaza",
            "[12020]SantaFe: Loretta Chapel",
            "[12021]SantaFe: Santa Fe Railyard Park",
            "[12022]SantaFe: Palace of the Governors",
            "[12023]SantaFe: Georgia O'Keefe Museum",
            "[12024]SantaFe: Wheelwright Museum",
            "[12025]SantaFe: Museum of International Folk Art",
            "[12026]SantaFe: Randall Bird Observatory Center",
            "[12027]SantaFe: San Miguel Chapel",
            "[12028]SantaFe: Santa Fe River Park",
            "[12029]SantaFe: Santa Fe Opera House",
            "[12030]SantaFe: High Road to Taos",
          };

     /// <summary>
     /// Twelve Abu Dhabi sites, [12197] to [12208]. AbuDhabiBuildingHelperMessages matches by index
     /// with numbers 12 higher: Ferrari World at index 10, [12207], goes with [12219].
     /// </summary>
     private static string[] AbuDhabiBuildingNames = {
            "[12197]AbuDhabi: Autodrome Yas Marina",
            "[12198]AbuDhabi: Aldar HQ Building",
            "[12199]AbuDhabi: Sheikh Zayed Mosque",
            "[12200]AbuDhabi: Sheikh Zayed Bridge",
            "[12201]AbuDhabi: Capital Gate",
            "[12202]AbuDhabi: Qasr Al Hosn",
            "[12203]AbuDhabi: Burj Marina",
            "[12204]AbuDhabi: Abu Dhabi Theatre",
            "[12205]AbuDhabi: The Landmark Tower",
            "[12206]AbuDhabi: Muhammed bin Zayed Stadium",
            "[12207]AbuDhabi: Ferrari World",
            "[12208]AbuDhabi: Yas Marina Hotel",
          };

     /// <summary>
     /// Twelve Copenhagen sites, 12386 through 12397. CopenhagenBuildingHelperMessages pairs each
     /// with the number plus 12: Rosenborg at index 7, [12393], matches [12405].
     /// </summary>
     private static string[] CopenhagenBuildingNames = {
            "[12386]Copenhagen: H. C. Andersen Fairy-Tale House",
            "[12387]Copenhagen: Copenhagen City Hall",
            "[12388]Copenhagen: Ny Carlsberg Glyptotek",
            "[12389]Copenhagen: Arken",
            "[12390]Copenhagen: Frederiksberg Slot",
            "[12391]Copenhagen: Bella Sky Hotel",
            "[12392]Copenhagen: Dome of Visions",
            "[12393]Copenhagen: Rosenborg",
            "[12394]Copenhagen: Christiansborg Slot",
            "[12395]Copenhagen: Copenhagen Opera House",
            "[12396]Copenhagen: Orto Botanico",
            "[12397]Copenhagen: Kastellet Fortress",
          };

     /// <summary>
     /// Six entries, [12564] to [12569], separate from the six-entry NorthPoleBuildingNames.
     /// NorthPole2BuildingHelperMessages pairs index for index with numbers 6 higher: Doll Factory
     /// at index 5, [12569], goes with [12575].
     /// </summary>
     private static string[] NorthPole2BuildingNames = {
			"[12564]NorthPole2: Reindeer Farm",
			"[12565]NorthPole2: Sled Shop",
			"[12566]NorthPole2: Toy Train Junction",
			"[12567]NorthPole2: Bike Shop",
			"[12568]NorthPole2: Adopt-a-Bear Factory",
			"[12569]NorthPole2: Doll Factory"
		};

     /// <summary>
     /// Twelve Melbourne sites, [12664] to [12675]. MelbourneBuildingHelperMessages follows the
     /// same order with numbers 12 higher: Eureka Tower at index 0, [12664], goes with [12676].
     /// </summary>
     private static string[] MelbourneBuildingNames = {
            "[12664]Melbourne: Eureka Tower",
            "[12665]Melbourne: Melbourne Recital Centre",
            "[12666]Melbourne: Sidney Myer Music Bowl",
            "[12667]Melbourne: AAMI Park",
            "[12668]Melbourne: St.Patrick's Cathedral",
            "[12669]Melbourne: Cooks' Cottage",
            "[12670]Melbourne: Arts Centre",
            "[12671]Melbourne: Parliament House",
            "[12672]Melbourne: Princess Theatre",
            "[12673]Melbourne: Royal Exhibition Building",
            "[12674]Melbourne: State Library of Victoria",
            "[12675]Melbourne: The Southern Star Melbourne",
          };

     /// <summary>
     /// Twelve Toronto sites, 12825 through 12836. TorontoBuildingHelperMessages matches by index
     /// with numbers 12 higher: CN Tower at index 2, [12827], pairs with [12839].
     /// </summary>
     private static string[] TorontoBuildingNames = {
            "[12825]Toronto: Hockey Hall Of Fame",
            "[12826]Toronto: Rogers Centre",
            "[12827]Toronto: CN Tower",
            "[12828]Toronto: St.Lawrence Market",
            "[12829]Toronto: Ed Mirvish Theatre",
            "[12830]Toronto: Ripley Aquarium",
            "[12831]Toronto: Royal Ontario Museum",
            "[12832]Toronto: Ontario Science Centre",
            "[12833]Toronto: Old City Hall",
            "[12834]Toronto: Eaton Centre",
            "[12835]Toronto: Casa Loma",
            "[12836]Toronto: Wonderland",
          };

     /// <summary>
     /// Twelve Miami sites, [12982] to [12993]. MiamiBuildingHelperMessages keeps the order with
     /// numbers 12 higher: Coral Castle at index 8, [12990], goes with [13002].
     /// </summary>
     private static string[] MiamiBuildingNames = {
            "[12982]Miami: MiamiBeachConventionCenter",
            "[12983]Miami: Senior Fogs",
            "[12984]Miami: Freedom Tower",
            "[12985]Miami: Sun Life Stadium",
            "[12986]Miami: Miami Tower",
            "[12987]Miami: The Wolfsonian Museum",
            "[12988]Miami: Vizcaya Museum & Gardens",
            "[12989]Miami: Venetian Pool",
            "[12990]Miami: Coral Castle",
            "[12991]Miami: Gold Coast Railroad Museum",
            "[12992]Miami: Miami Seaquarium",
            "[12993]Miami: Ocean Drive",
          };

     /// <summary>
     /// Four Sweetheart Island entries, [13122] to [13125]. SweetheartIslandBuildingHelperMessages
     /// has four, each numbered 4 higher: Jewelry Store at index 3, [13125], goes with [13129].
     /// </summary>
     private static string[] SweetheartIslandBuildingNames = {
			"[13122]SweetheartIsland: Perfume Shop",
			"[13123]SweetheartIsland: Chocolate Shop",
			"[13124]SweetheartIsland: Rose Garden",
			"[13125]SweetheartIsland: Jewelry Store"
		};

     /// <summary>
     /// Twelve Beijing sites, 13177 through 13188. BeijingBuildingHelperMessages follows the same
     /// order with numbers 12 higher: Forbidden City at index 7 is [13184] and [13196].
     /// </summary>
     private static string[] BeijingBuildingNames = {
            "[13177]Beijing: Tiananmen Square",
            "[13178]Beijing: Temple of Heaven",
            "[13179]Beijing: Altar of the Century",
            "[13180]Beijing: Beijing Television Tower",
            "[13181]Beijing: National Grand Theatre",
            "[13182]Beijing: White Pagoda",
            "[13183]Beijing: Yonghegong Lama Temple",
            "[13184]Beijing: Forbidden City",
            "[13185]Beijing: Jianlou Tower",
            "[13186]Beijing: Water Cube",
            "[13187]Beijing: Beijing National Stadium",
            "[13188]Beijing: Badaling section of the Great Wall of China",
          };

     /// <summary>
     /// Four Ski Valley entries, [13315] to [13318]. SkiValleyBuildingHelperMessages holds four,
     /// each numbered 4 higher: Lift at index 1, [13316], goes with [13320].
     /// </summary>
     private static string[] SkiValleyBuildingNames = {
			"[13315]SkiValley: Ski Rental",
			"[13316]SkiValley: Lift",
			"[13317]SkiValley: Warming Hut",
			"[13318]SkiValley: Ski Lodge"
		};

     /// <summary>
     /// Twelve Milan sites, [13369] to [13380], with names written with underscores that the helper
     /// messages copy unchanged. MilanBuildingHelperMessages pairs by index with numbers 12 higher:
     /// Il_Duomo at index 11, [13380], goes with [13392].
     /// </summary>
     private static string[] MilanBuildingNames = {
            "[13369]Milan: Centro_Moda_Milano",
            "[13370]Milan: Palazzo_Dell_Arengario",
            "[13371]Milan: Ospedale_Maggiore",
            "[13372]Milan: Pirelli_Tower",
            "[13373]Milan: Santa_Maria_di_Rovenyano",
            "[13374]Milan: Poldi_Pezzoli_Museum",
            "[13375]Milan: Sforza_Castle",
            "[13376]Milan: Porta_Sempione",
            "[13377]Milan: San_Siro_Stadium",
            "[13378]Milan: Museum_LeonardodaVinci",
            "[13379]Milan: Santa_Maria_delle_Grazie",
            "[13380]Milan: Il_Duomo",
          };

     /// <summary>
     /// Four Serengeti Safari entries, [13508] to [13511]. SerengetiSafariBuildingHelperMessages
     /// has four, each numbered 4 higher: Leopard's Den at index 3, [13511], goes with [13515].
     /// </summary>
     private static string[] SerengetiSafariBuildingNames = {
			"[13508]SerengetiSafari: Hyena's Stage",
			"[13509]SerengetiSafari: Jiraffe's hut",
			"[13510]SerengetiSafari: Rhino's Tower",
			"[13511]SerengetiSafari: Leopard's Den"
		};

     /// <summary>
     /// Twelve Buenos Aires sites, 13565 through 13576. BuenosAiresBuildingHelperMessages keeps the
     /// same order with numbers 12 higher: La Casa Rosada at index 5, [13570], matches [13582].
     /// </summary>
     private static string[] BuenosAiresBuildingNames = {
            "[13565]BuenosAires: Colon Theatre",
            "[13566]BuenosAires: Galileo Galilei Planetarium",
            "[13567]BuenosAires: Argentina National Library",
            "[13568]BuenosAires: Palace of Flowing Water",
            "[13569]BuenosAires: Puente de la Mujer",
            "[13570]BuenosAires: La Casa Rosada",
            "[13571]BuenosAires: Obselisk of Buenos Aires",
            "[13572]BuenosAires: La Bombonera",
            "[13573]BuenosAires: Buenos Aires Metropolitan Cathedral",
            "[13574]BuenosAires: Pissurno's Palace",
            "[13575]BuenosAires: Barolo Palace",
            "[13576]BuenosAires: Argentina National Congress",
          };

     /// <summary>
     /// Twelve Kyoto sites, [13708] to [13719]. KyotoBuildingHelperMessages pairs index for index
     /// with numbers 12 higher: Fushimi Inari Shrine at index 4, [13712], goes with [13724].
     /// </summary>
     private static string[] KyotoBuildingNames = {
            "[13708]Kyoto: Ginkaku-ji",
            "[13709]Kyoto: Nanzenji Temple",
            "[13710]Kyoto: Kiyomizu-dera",
            "[13711]Kyoto: Daigo-ji Temple Goju Tower",
            "[13712]Kyoto: Fushimi Inari Shrine",
            "[13713]Kyoto: Gion Kobu Kaburenjo Theater",
            "[13714]Kyoto: Ryozen Kannon",
            "[13715]Kyoto: The Museum of Kyoto",
            "[13716]Kyoto: Nishiki Market",
            "[13717]Kyoto: Kyoto Imperial Palace",
            "[13718]Kyoto: Togetsukyo bridge",
            "[13719]Kyoto: Ninomaru Castle",
          };

     /// <summary>
     /// Four Garden Party entries, [13835] to [13838]. GardenPartyBuildingHelperMessages has four,
     /// each numbered 4 higher: Carousel at index 3, [13838], goes with [13842].
     /// </summary>
     private static string[] GardenPartyBuildingNames = {
			"[13835]GardenParty: Tents",
			"[13836]GardenParty: Tables",
			"[13837]GardenParty: Playground",
			"[13838]GardenParty: Carousel"
		};

     /// <summary>
     /// Twelve Johannesburg sites, 13907 through 13918. JohannesburgKeyBuildingHelperMessages
     /// follows the same order with numbers 12 higher: Constitution Hill at index 7 is [13914] and
     /// [13926].
     /// </summary>
     private static string[] JohannesburgKeyBuildingNames = {
            "[13907]Johannesburg: Orlando Power Station",
            "[13908]Johannesburg: Cradle of Humankind",
            "[13909]Johannesburg: Market Theatre",
            "[13910]Johannesburg: Apartheid Museum",
            "[13911]Johannesburg: Telkom Joburg Tower",
            "[13912]Johannesburg: University Of The Witwatersrand",
            "[13913]Johannesburg: Planetarium",
            "[13914]Johannesburg: Constitution Hill",
            "[13915]Johannesburg: Nelson Mandela Square",
            "[13916]Johannesburg: Johannesburg Zoo",
            "[13917]Johannesburg: Art Gallery",
            "[13918]Johannesburg: Ponte City",
          };

     /// <summary>
     /// Four BBQ Party entries numbered 14179 to 14182, declared before Macau although Macau's
     /// numbers are lower. BBQPartyKeyBuildingHelperMessages has four, each numbered 4 higher: Sand
     /// Castle at index 2, [14181], goes with [14185].
     /// </summary>
     private static string[] BBQPartyKeyBuildingNames = {
			"[14179]BBQParty: Barbecue pit",
			"[14180]BBQParty: Picnic Table",
			"[14181]BBQParty: Sand Castle",
			"[14182]BBQParty: Playground with swing sets"
		};

     /// <summary>
     /// Twelve Macau sites, [14051] to [14062]. MacauKeyBuildingHelperMessages pairs by position
     /// with numbers 12 higher: Ruins of St. Paul's at index 11, [14062], goes with [14074].
     /// </summary>
     private static string[] MacauKeyBuildingNames = {
			"[14051]Macau: University of Macau",
			"[14052]Macau: Macau Tower",
			"[14053]Macau: Guia Fortress",
			"[14054]Macau: Church of Saint Joseph",
			"[14055]Macau: Mandarin's House",
			"[14056]Macau: A Ma Temple",
			"[14057]Macau: Dom Pedro V Theatre",
			"[14058]Macau: Venetian Macao",
			"[14059]Macau: Holy House of Mercy",
			"[14060]Macau: Fortaleza do Monte",
			"[14061]Macau: Casa Gardens",
			"[14062]Macau: Ruins of St. Paul's",
		};

     /// <summary>
     /// Twelve Dubrovnik sites, 14254 through 14265. DubrovnikKeyBuildingHelperMessages keeps the
     /// same order with numbers 12 higher: Rector's Palace at index 5 is [14259] and [14271].
     /// </summary>
     private static string[] DubrovnikKeyBuildingNames = {
			"[14254]Dubrovnik: Pile Gate",
			"[14255]Dubrovnik: Minceta Fortress",
			"[14256]Dubrovnik: Cable Car",
			"[14257]Dubrovnik: Sponza Palace",
			"[14258]Dubrovnik: Bell Tower",
			"[14259]Dubrovnik: Rector's Palace",
			"[14260]Dubrovnik: Virgin Mary Ascension Cathedral",
			"[14261]Dubrovnik: Church of Saint Blaise",
			"[14262]Dubrovnik: Franciscan Monastery",
			"[14263]Dubrovnik: Onophrian Fountain",
			"[14264]Dubrovnik: Fort Bokar",
			"[14265]Dubrovnik: Fort Lovrijenac"
		};

     /// <summary>
     /// Four Space Camp entries, [14380] to [14383]. SpaceCampKeyBuildingHelperMessages has four,
     /// each numbered 4 higher: Mission control room at index 3, [14383], goes with [14387].
     /// </summary>
     private static string[] SpaceCampKeyBuildingNames = {
			"[14380]SpaceCamp: Underwater training area",
			"[14381]SpaceCamp: Gravity chair",
			"[14382]SpaceCamp: Re-entry Trainer",
			"[14383]SpaceCamp: Mission control room"
		};

     /// <summary>
     /// Twelve Nashville sites, [14434] to [14445]. NashvilleKeyBuildingHelperMessages pairs index
     /// for index with numbers 12 higher: Ryman Auditorium at index 6, [14440], goes with [14452].
     /// </summary>
     private static string[] NashvilleKeyBuildingNames = {
            "[14434]Nashville: Belle Meade Plantation",
            "[14435]Nashville: The Nashville Parthenon",
            "[14436]Nashville: Fontanel Mansion",
            "[14437]Nashville: First Tennessee Park",
            "[14438]Nashville: Nashville War Memorial Auditorium",
            "[14439]Nashville: Hermitage Hotel",
            "[14440]Nashville: Ryman Auditorium",
            "[14441]Nashville: Country Music Hall of Fame and Museum",
            "[14442]Nashville: Historic RCA Studio B",
            "[14443]Nashville: Lane Motor Museum",
            "[14444]Nashville: John Seigenthaler Pedestrian Bridge",
            "[14445]Nashville: Grand Ole Opry House",
          };

     /// <summary>
     /// Twelve Florence sites, 14587 through 14598. FlorenceKeyBuildingHelperMessages follows the
     /// same order with numbers 12 higher: Ponte Vecchio at index 4, [14591], matches [14603].
     /// </summary>
     private static string[] FlorenceKeyBuildingNames = {
            "[14587]Florence: Santa Maria del Fiore",
            "[14588]Florence: Battistero",
            "[14589]Florence: Church of Santa Maria Novella",
            "[14590]Florence: Cappelle Medicee",
            "[14591]Florence: Ponte Vecchio",
            "[14592]Florence: Mercato Centrale",
            "[14593]Florence: Galleria degli Uffizi",
            "[14594]Florence: Palazzo Vecchio",
            "[14595]Florence: Giardino Bardini",
            "[14596]Florence: Palazzo Pitti",
            "[14597]Florence: Museo di San Marco",
            "[14598]Florence: Torre di San Niccol01",
          };

     /// <summary>
     /// Twelve Seattle sites, [14753] to [14764]. SeattleKeyBuildingHelperMessages pairs by index
     /// with numbers 12 higher: Monorail at index 9, [14762], goes with [14774].
     /// </summary>
     private static string[] SeattleKeyBuildingNames = {
			"[14753]Seattle: Starbucks Headquarters",
			"[14754]Seattle: Museum of Flight",
			"[14755]Seattle: King Street Station",
			"[14756]Seattle: DalriVel office at the Old Maritime Building",
			"[14757]Seattle: Seattle Great Wheel",
			"[14758]Seattle: Smith Tower",
			"[14759]Seattle: MoPop",
			"[14760]Seattle: Key Arena",
			"[14761]Seattle: Pacific Science Center",
			"[14762]Seattle: Monorail",
			"[14763]Seattle: Gasworks Park",
			"[14764]Seattle: Fisherman's Terminal"
		};

		/// <summary>
		/// Twelve Sydney messages numbered 74 to 85, matching SydneyKeyBuildingNames index for
		/// index, each number being the building number minus 79. Unlike most message tables, they
		/// invite the player to build the next site rather than say new levels stay locked; index 5
		/// names the NSW Parliament House, where the name table says Parliament House.
		/// </summary>
		private static string[] SydneyKeyBuildingHelperMessages = {
			"[74]Time to build the Australian National Maritime Museum!",
     "[75]Now lets build Chinese Garden of Friendship!",
     "[76]You doing great! It is time for Queen Victoria Building!",
     "[77]Ready for some high level building? Sydney Tower is up ahead!",
     "[78]Saint Mary's Cathedral is waiting for you!",
     "[79]We are ready to build NSW Parliament House!",
     "[80]City needs greenary. Lets build Royal Botanic Gardens.",
     "[81]Government House is our primary goal.",
     "[82]Lets build the Justice & Police Museum!",
     "[83]Overseas Passenger Terminal available for building!",
     "[84]Sydney Observatory is available for building!",
     "[85]The Harbour Bridge is waiting for us!"
		};

              /// <summary>
              /// Thirteen messages: [11849], tied to the Pier, then the twelve entries of
              /// SydneyKeyBuildingHelperMessages unchanged. The extra first entry keeps this table
              /// the same length as SydneyNewKeyBuildingNames, so index 0 pairs [11848] with
              /// [11849] and index 12 pairs [164] with [85].
              /// </summary>
              private static string[] SydneyNewKeyBuildingHelperMessages = {
			"[11849]You can't unlock new levels until you've built the Pier",
			"[74]Time to build the Australian National Maritime Museum!",
     "[75]Now lets build Chinese Garden of Friendship!",
     "[76]You doing great! It is time for Queen Victoria Building!",
     "[77]Ready for some high level building? Sydney Tower is up ahead!",
     "[78]Saint Mary's Cathedral is waiting for you!",
     "[79]We are ready to build NSW Parliament House!",
     "[80]City needs greenary. Lets build Royal Botanic Gardens.",
     "[81]Government House is our primary goal.",
     "[82]Lets build the Justice & Police Museum!",
     "[83]Overseas Passenger Terminal available for building!",
     "[84]Sydney Observatory is available for building!",
     "[85]The Harbour Bridge is waiting for us!"
		};

		/// <summary>
		/// Twelve Tokyo messages, [742] to [753], each a short 'Build the ...' prompt for the
		/// building at the same index in TokyoKeyBuildingNames. Index 0 pairs [527] Kyu-Furukawa
		/// Gardens with [742].
		/// </summary>
		private static string[] TokyoKeyBuildingHelperMessages = {
			"[742]Build the Kyu-Furukawa Gardens!",
     "[743]Build the Sensoji Temple!",
     "[744]Build the Tokyo Dome!",
     "[745]Build the the Nippon Budokan!",
     "[746]Build the Akihabara!",
     "[747]Build the Tokyo Station!",
     "[748]Build the Imperial Palace!",
     "[749]Build the Shibuya!",
     "[750]Build the Tokyo Tower!",
     "[751]Build the Rainbow Bridge!",
     "[752]Build the Odaiba!",
     "[753]Build the Tokyo Sky Tree!"
		};

		/// <summary>
		/// Twelve San Francisco messages, [858] to [869], all in the 'You can't unlock new levels
		/// until you've built the ...' form that most later tables share. Each sits at the index of
		/// the building it names in SanFranciscoKeyBuildingNames; Alcatraz at index 6 is [864].
		/// </summary>
		private static string[] SanFranciscoKeyBuildingHelperMessages = {
			"[858]You can't unlock new levels until you've built the Painted Ladies",
			"[859]You can't unlock new levels until you've built the Union Square",
			"[860]You can't unlock new levels until you've built the Transamerica Pyramid",
			"[861]You can't unlock new levels until you've built the Coit Tower",
			"[862]You can't unlock new levels until you've built the Bay Bridge",
			"[863]You can't unlock new levels until you've built the Fisherman's Wharf",
			"[864]You can't unlock new levels until you've built the Alcatraz",
			"[865]You can't unlock new levels until you've built the Ghirardeli Square",
			"[866]You can't unlock new levels until you've built the Palace of Fine Arts",
			"[867]You can't unlock new levels until you've built the Holy Virgin Cathedral",
			"[868]You can't unlock new levels until you've built the Sutro Baths",
			"[869]You can't unlock new levels until you've built the Golden Gate Bridge",
		};

		/// <summary>
		/// Fifteen New York messages, one for each entry of NewYorkKeyBuildingNames. Their numbers
		/// follow the same shuffle as the names, [1077], [1079], [1080], [1078] at indices 4 to 7,
		/// so the text at any index names the building at that index; the Statue of Liberty at
		/// index 14 is [1087].
		/// </summary>
		private static string[] NewYorkKeyBuildingHelperMessages = {
			"[1073]You can't unlock new levels until you've built the Central Park", 
			"[1074]You can't unlock new levels until you've built the Museum of Modern Art", 
			"[1075]You can't unlock new levels until you've built the Radio City Music Hall", 
			"[1076]You can't unlock new levels until you've built the Chrysler Building", 
			"[1077]You can't unlock new levels until you've built the St. Patrick's Cathedral", 
			"[1079]You can't unlock new levels until you've built the Times Square", 
			"[1080]You can't unlock new levels until you've built the Rockefeller Center", 
			"[1078]You can't unlock new levels until you've built the Broadway", 
			"[1081]You can't unlock new levels until you've built the Grand Central Station", 
			"[1082]You can't unlock new levels until you've built the Empire State Building", 
			"[1083]You can't unlock new levels until you've built the Flatiron Building", 
			"[1084]You can't unlock new levels until you've built the Greenwich Village", 
			"[1085]You can't unlock new levels until you've built the Brooklyn Bridge", 
			"[1086]You can't unlock new levels until you've built the Coney Island",
                    "[1087]You can't unlock new levels until you've built the Statue of Liberty"
		};

		/// <summary>
		/// Twelve Paris messages, [1116] to [1127], one per building of ParisKeyBuildingNames in
		/// the same order. The text ends without punctuation, while the Shanghai through Los
		/// Angeles tables end theirs with an exclamation mark.
		/// </summary>
		private static string[] ParisKeyBuildingHelperMessages = {
			"[1116]You can't unlock new levels until you've built the Eiffel Tower", 
			"[1117]You can't unlock new levels until you've built the Luxembourg Gardens", 
			"[1118]You can't unlock new levels until you've built the Pantheon", 
			"[1119]You can't unlock new levels until you've built the Ile de la Cite", 
			"[1120]You can't unlock new levels until you've built the Notre Dame", 
			"[1121]You can't unlock new levels until you've built the Opera Bastille", 
			"[1122]You can't unlock new levels until you've built the Pere Lachaise cemetery", 
			"[1123]You can't unlock new levels until you've built the Sacre Coeur", 
			"[1124]You can't unlock new levels until you've built the Place de la Concorde", 
			"[1125]You can't unlock new levels until you've built the Petit Palais", 
			"[1126]You can't unlock new levels until you've built the Champs Elysees", 
			"[1127]You can't unlock new levels until you've built the Arc de Triomphe",
		};

		/// <summary>
		/// Twelve London messages pairing by index with LondonKeyBuildingNames. The first, [1463],
		/// stands apart from the 1294 to 1304 run the other eleven follow, so it cannot be found
		/// from the building number; only position links Kensington Palace [1282] to [1463]. This
		/// table is private even though the name table is public.
		/// </summary>
		private static string[] LondonKeyBuildingHelperMessages = {
			"[1463]You can't unlock new levels until you've built the Kensington Palace",
			"[1294]You can't unlock new levels until you've built the Victoria and Albert Museum",
			"[1295]You can't unlock new levels until you've built the Buckingham Palace",
			"[1296]You can't unlock new levels until you've built the Westminster Abbey",
			"[1297]You can't unlock new levels until you've built the Palace of Westminster",
			"[1298]You can't unlock new levels until you've built the Big Ben",
			"[1299]You can't unlock new levels until you've built the Trafalgar Square",
			"[1300]You can't unlock new levels until you've built the Royal Opera House",
			"[1301]You can't unlock new levels until you've built the London Tower",
			"[1302]You can't unlock new levels until you've built the Tower Bridge",
			"[1303]You can't unlock new levels until you've built the Tate Modern",
			"[1304]You can't unlock new levels until you've built the London Eye"
		};

		/// <summary>
		/// Twelve Rome messages, [1483] to [1494], in the same order as RomeKeyBuildingNames.
		/// Unlike that public table this one is private, so code outside the class can reach the
		/// names but not these messages directly.
		/// </summary>
		private static string[] RomeKeyBuildingHelperMessages = {
			"[1483]You can't unlock new levels until you've built the St. Peter's Basilica",
			"[1484]You can't unlock new levels until you've built the Sistine Chapel",
			"[1485]You can't unlock new levels until you've built the Piazza del Popolo",
			"[1486]You can't unlock new levels until you've built the Villa Borghese",
			"[1487]You can't unlock new levels until you've built the National Museum of Rome",
			"[1488]You can't unlock new levels until you've built the Trevi Fountain",
			"[1489]You can't unlock new levels until you've built the Roman Pantheon",
			"[1490]You can't unlock new levels until you've built the Piazza Navona",
			"[1491]You can't unlock new levels until you've built the Campidoglio Square",
			"[1492]You can't unlock new levels until you've built the Forum",
			"[1493]You can't unlock new levels until you've built the Colosseum",
			"[1494]You can't unlock new levels until you've built the Domus Aurea",
		};

		/// <summary>
		/// Twelve Shanghai messages, [1654] to [1665], each ending with an exclamation mark. They
		/// follow ShanghaiKeyBuildingNames by index: Jin Mao Tower at index 10 is [1652] there and
		/// [1664] here.
		/// </summary>
		private static string[] ShanghaiKeyBuildingHelperMessages = {
			"[1654]You can't unlock new levels until you've built the Jade Buddha Temple!", 
			"[1655]You can't unlock new levels until you've built the Waibaidu Bridge!", 
			"[1656]You can't unlock new levels until you've built the Oriental Pearl Tower!", 
			"[1657]You can't unlock new levels until you've built the Shimao International Plaza!", 
			"[1658]You can't unlock new levels until you've built the Shanghai Zoo!",
			"[1659]You can't unlock new levels until you've built the Yu Garden!", 
			"[1660]You can't unlock new levels until you've built the Happy Valley Shanghai!", 
			"[1661]You can't unlock new levels until you've built the Longhua Temple!", 
			"[1662]You can't unlock new levels until you've built the Expo Axis!", 
			"[1663]You can't unlock new levels until you've built the Shanghai Science and Technology Museum!", 
			"[1664]You can't unlock new levels until you've built the Jin Mao Tower!", 
			"[1665]You can't unlock new levels until you've built the Shanghai Ocean Aquarium!"
		};

		/// <summary>
		/// Twelve Berlin messages, [1826] to [1837], naming the same sites as
		/// BerlinKeyBuildingNames in the same order, with the same ß and ö spellings, so both
		/// tables show identical site names.
		/// </summary>
		private static string[] BerlinKeyBuildingHelperMessages = {
			"[1826]You can't unlock new levels until you've built the Charlottenburg Palace!",
			"[1827]You can't unlock new levels until you've built the Kaiser Wilhelm Memorial Church!",
			"[1828]You can't unlock new levels until you've built the Großer Tiergarten!",
			"[1829]You can't unlock new levels until you've built the Kulturforum!",
			"[1830]You can't unlock new levels until you've built the House of the Cultures of the World!",
			"[1831]You can't unlock new levels until you've built the Reichstag!",
			"[1832]You can't unlock new levels until you've built the Brandenburg Gate!",
			"[1833]You can't unlock new levels until you've built the Museum Island!",
			"[1834]You can't unlock new levels until you've built the Alexanderplatz!",
			"[1835]You can't unlock new levels until you've built the Hackesche Höfe!",
			"[1836]You can't unlock new levels until you've built the Friedrichstadt-Palast!",
			"[1837]You can't unlock new levels until you've built the Berlin main station!",
		};


		/// <summary>
		/// Twelve New Orleans messages, [2034] to [2045], one per entry of
		/// NewOrleansKeyBuildingNames at the same index; the text at index 4 names the Old US Mint,
		/// which is [2026] in the name table.
		/// </summary>
		private static string[] NewOrleansKeyBuildingHelperMessages = {
			"[2034]You can't unlock new levels until you've built the City Park!", 
			"[2035]You can't unlock new levels until you've built the Saint Louis Cemetery!", 
			"[2036]You can't unlock new levels until you've built the St. Louis Cathedral!", 
			"[2037]You can't unlock new levels until you've built the French Market!", 
			"[2038]You can't unlock new levels until you've built the Old US Mint!", 
			"[2039]You can't unlock new levels until you've built the Jackson Square!", 
			"[2040]You can't unlock new levels until you've built the Nicholas Girod House!", 
			"[2041]You can't unlock new levels until you've built the Gallier Hall!", 
			"[2042]You can't unlock new levels until you've built the Garden District!", 
			"[2043]You can't unlock new levels until you've built the National World War II Museum!", 
			"[2044]You can't unlock new levels until you've built the Hermann-Grima House!", 
			"[2045]You can't unlock new levels until you've built the Audubon Zoo!"
		};

		/// <summary>
		/// Twelve Barcelona messages, [2212] to [2223], following BarcelonaKeyBuildingNames index
		/// for index; Park Guell closes both tables at index 11.
		/// </summary>
		private static string[] BarcelonaKeyBuildingHelperMessages = {
			"[2212]You can't unlock new levels until you've built the Santa Maria del Mar!", 
			"[2213]You can't unlock new levels until you've built the Picasso Museum!", 
			"[2214]You can't unlock new levels until you've built the Parc de la Ciutadella!", 
			"[2215]You can't unlock new levels until you've built the Torre Agbar!", 
			"[2216]You can't unlock new levels until you've built the Sagrada Familia!", 
			"[2217]You can't unlock new levels until you've built the Palau de la Musica Catalana!", 
			"[2218]You can't unlock new levels until you've built the Gothic Quarter!", 
			"[2219]You can't unlock new levels until you've built the Poble Espanyol!", 
			"[2220]You can't unlock new levels until you've built the Magic Fountain of Montjuic!", 
			"[2221]You can't unlock new levels until you've built the Casa Batllo!", 
			"[2222]You can't unlock new levels until you've built the Casa Mila!", 
			"[2223]You can't unlock new levels until you've built the Park Guell!"
		};

		/// <summary>
		/// Twelve Los Angeles messages, [2427] to [2438], in the order of
		/// LosAngelesKeyBuildingNames; index 0 names Santa Monica, which is [2415] in the name
		/// table.
		/// </summary>
		private static string[] LosAngelesKeyBuildingHelperMessages = {
			"[2427]You can't unlock new levels until you've built the Santa Monica!", 
			"[2428]You can't unlock new levels until you've built the Sunset Strip!", 
			"[2429]You can't unlock new levels until you've built the Hollywood Bowl!", 
			"[2430]You can't unlock new levels until you've built the La Brea Tar Pits!", 
			"[2431]You can't unlock new levels until you've built the Griffith Park!", 
			"[2432]You can't unlock new levels until you've built the Los Angeles Zoo!", 
			"[2433]You can't unlock new levels until you've built the Huntington Library and Gardens!", 
			"[2434]You can't unlock new levels until you've built the Olvera Street!", 
			"[2435]You can't unlock new levels until you've built the El Pueblo de Los Angeles!", 
			"[2436]You can't unlock new levels until you've built the Little Tokyo!", 
			"[2437]You can't unlock new levels until you've built the Fashion District!", 
			"[2438]You can't unlock new levels until you've built the Point Vicente Light!"
		};

		/// <summary>
		/// Twelve Seoul messages whose numbers carry the same shuffle as SeoulKeyBuildingNames,
		/// each exactly 12 above its partner: [2614] for [2602] at index 0, [2625] for [2613] at
		/// index 1. Sorting this table by number alone would break the index pairing.
		/// </summary>
		private static string[] SeoulKeyBuildingHelperMessages = {
			"[2614]You can't unlock new levels until you've built the Bongeunsa Buddhist Temple",
    		"[2625]You can't unlock new levels until you've built the Namsan",
    		"[2624]You can't unlock new levels until you've built the Myeongdong Cathedral",
    		"[2622]You can't unlock new levels until you've built the Jongmyo",
    		"[2616]You can't unlock new levels until you've built the Namdaemun",
    		"[2615]You can't unlock new levels until you've built the Deoksugung",
    		"[2617]You can't unlock new levels until you've built the Gwanghwamun square",
    		"[2621]You can't unlock new levels until you've built the Bosingak",
    		"[2623]You can't unlock new levels until you've built the Heunginjimun",
    		"[2620]You can't unlock new levels until you've built the Changgyeongung Palace",
    		"[2618]You can't unlock new levels until you've built the Gyeongbokgung",
    		"[2619]You can't unlock new levels until you've built the Bukhansan National Park",
		};

		/// <summary>
		/// Twelve Havana messages, [2798] to [2809], pairing by index with HavanaKeyBuildingNames;
		/// Finca Vigia is last in both at index 11.
		/// </summary>
		private static string[] HavanaKeyBuildingHelperMessages = {
			"[2798]You can't unlock new levels until you've built the Jose Marti Memorial",
			"[2799]You can't unlock new levels until you've built the Amadeo Roldan Theater",
			"[2800]You can't unlock new levels until you've built the Malecon",
			"[2801]You can't unlock new levels until you've built the Hotel Inglaterra",
			"[2802]You can't unlock new levels until you've built the Gran Teatro de La Habana",
			"[2803]You can't unlock new levels until you've built the El Capitolio",
			"[2804]You can't unlock new levels until you've built the Havana Cathedral",
			"[2805]You can't unlock new levels until you've built the Castillo de la Real Fuerza",
			"[2806]You can't unlock new levels until you've built the Museum of the Revolution",
			"[2807]You can't unlock new levels until you've built the Morro Castle",
			"[2808]You can't unlock new levels until you've built the El Templete",
			"[2809]You can't unlock new levels until you've built the Finca Vigia"
		};

          /// <summary>
          /// Twelve Rio de Janeiro messages, [2980] to [2991], one per site of
          /// RioDeJaneiroBuildingNames in the same order; the Christ the Redeemer statue opens
          /// both.
          /// </summary>
          private static string[] RioDeJaneiroBuildingHelperMessages = {
			"[2980]You can't unlock new levels until you've built the Christ the Redeemer statue",
			"[2981]You can't unlock new levels until you've built the Rio de Janeiro Botanical Garden",
			"[2982]You can't unlock new levels until you've built the Ipanema",
			"[2983]You can't unlock new levels until you've built the Terra Encantada",
			"[2984]You can't unlock new levels until you've built the Sugarloaf Mountain",
			"[2985]You can't unlock new levels until you've built the Santa Teresa",
			"[2986]You can't unlock new levels until you've built the Parque Lage",
			"[2987]You can't unlock new levels until you've built the Tijuca Forest",
			"[2988]You can't unlock new levels until you've built the Stadium",
			"[2989]You can't unlock new levels until you've built the Escadaria Selaron",
			"[2990]You can't unlock new levels until you've built the Candelaria Church",
			"[2991]You can't unlock new levels until you've built the Teatro Municipal",
		};

          /// <summary>
          /// Twelve St. Petersburg messages, [3178] to [3189], matching StPetersburgBuildingNames
          /// by index; the Hermitage at index 9 is [3187].
          /// </summary>
          private static string[] StPetersburgBuildingHelperMessages = {
			"[3178]You can't unlock new levels until you've built the Rostral Columns",
			"[3179]You can't unlock new levels until you've built the Cabinet of Curiosities",
			"[3180]You can't unlock new levels until you've built the Palace Bridge",
			"[3181]You can't unlock new levels until you've built the Admiralty",
			"[3182]You can't unlock new levels until you've built the Bronze Horseman",
			"[3183]You can't unlock new levels until you've built the St. Isaac's Cathedral",
			"[3184]You can't unlock new levels until you've built the Palace Square",
			"[3185]You can't unlock new levels until you've built the Kazan Cathedral",
			"[3186]You can't unlock new levels until you've built the Mikhailovsky (Engineers') Castle",
			"[3187]You can't unlock new levels until you've built the Hermitage",
			"[3188]You can't unlock new levels until you've built the Botanical Garden",
			"[3189]You can't unlock new levels until you've built the Peter and Paul Fortress",
		};

          /// <summary>
          /// Twelve Mexico City messages, [3351] to [3362], numbered well above the [3137] to
          /// [3148] names they pair with. The link is position: Chapultepec at index 3 is [3140]
          /// there and [3354] here.
          /// </summary>
          private static string[] MexicoCityBuildingHelperMessages = {
            "[3351]You can't unlock new levels until you've built the Pyramid of the Sun",
            "[3352]You can't unlock new levels until you've built the Basilica of Our Lady of Guadalupe",
            "[3353]You can't unlock new levels until you've built the National Museum of Anthropology",
            "[3354]You can't unlock new levels until you've built the Chapultepec",
            "[3355]You can't unlock new levels until you've built the Chapultepec Castle",
            "[3356]You can't unlock new levels until you've built the Lake Texcoco",
            "[3357]You can't unlock new levels until you've built the National Palace",
            "[3358]You can't unlock new levels until you've built the Great Pyramid of Tenochtitlan",
            "[3359]You can't unlock new levels until you've built the Mexico City Metropolitan Cathedral",
            "[3360]You can't unlock new levels until you've built the Palacio de Correos de Mexico",
            "[3361]You can't unlock new levels until you've built the Angel of Independence",
            "[3362]You can't unlock new levels until you've built the Zocalo"
		};

          /// <summary>
          /// Twelve Cape Town messages, [3519] to [3530], worded without 'the' before the site
          /// name. They pair by index with CapeTownBuildingNames; Table Mountain Aerial Cableway is
          /// index 4 in both.
          /// </summary>
          private static string[] CapeTownBuildingHelperMessages = {
            "[3519]You can't unlock new levels until you've built Victoria & Alfred Waterfront",
            "[3520]You can't unlock new levels until you've built Castle of Good Hope",
            "[3521]You can't unlock new levels until you've built Kirstenbosch National Botanical Garden",
            "[3522]You can't unlock new levels until you've built Constantia",
            "[3523]You can't unlock new levels until you've built Table Mountain Aerial Cableway",
            "[3524]You can't unlock new levels until you've built Hout Bay Museum",
            "[3525]You can't unlock new levels until you've built Iziko South African Museum",
            "[3526]You can't unlock new levels until you've built St. George's Cathedral",
            "[3527]You can't unlock new levels until you've built Signal Hil",
            "[3528]You can't unlock new levels until you've built South African National Gallery",
            "[3529]You can't unlock new levels until you've built Cape Town Stadium",
            "[3530]You can't unlock new levels until you've built Robben Island",
		};

          /// <summary>
          /// Twelve Budapest messages numbered 3721 to 3732 straight through, while
          /// BudapestBuildingNames has a broken run. Pairing rests on position alone, so index 9
          /// matches Danube Promenade [3698] with [3730].
          /// </summary>
          private static string[] BudapestBuildingHelperMessages = {
            "[3721]You can't unlock new levels until you've built Matthias Church",
            "[3722]You can't unlock new levels until you've built Gresham Palace",
            "[3723]You can't unlock new levels until you've built Citadella",
            "[3724]You can't unlock new levels until you've built Chain Bridge",
            "[3725]You can't unlock new levels until you've built Palace of Art",
            "[3726]You can't unlock new levels until you've built Dohany Street Synagogue",
            "[3727]You can't unlock new levels until you've built Vajdahunyad Castle",
            "[3728]You can't unlock new levels until you've built Szechenyi thermal bath",
            "[3729]You can't unlock new levels until you've built St. Stephens Basilica",
            "[3730]You can't unlock new levels until you've built Danube Promenade",
            "[3731]You can't unlock new levels until you've built Fisherman’s Bastion",
            "[3732]You can't unlock new levels until you've built Buda Castle",
		};

          /// <summary>
          /// Twelve Tahiti messages, [4072] to [4083], worded without 'the', each at the index of
          /// the site it names in TahitiBuildingNames; index 5 is the Tomb of King Pomare V.
          /// </summary>
          private static string[] TahitiBuildingHelperMessages = {
              "[4072]You can't unlock new levels until you've built Arahurahu Marae",
              "[4073]You can't unlock new levels until you've built Papeete Tahiti Temple",
              "[4074]You can't unlock new levels until you've built Papeete Catholic Cathedral",
              "[4075]You can't unlock new levels until you've built Paofai Garden",
              "[4076]You can't unlock new levels until you've built Bougainville Park",
              "[4077]You can't unlock new levels until you've built Tomb of King Pomare V",
              "[4078]You can't unlock new levels until you've built James Norman Hall Home",
              "[4079]You can't unlock new levels until you've built Fautaua Waterfall",
              "[4080]You can't unlock new levels until you've built Pointe Venus Lighthouse",
              "[4081]You can't unlock new levels until you've built Faarumai Waterfalls",
              "[4082]You can't unlock new levels until you've built Paul Gauguin Museum",
              "[4083]You can't unlock new levels until you've built Water Gardens of Vaipahi",
          };

          /// <summary>
          /// Twelve Cairo messages, [4258] to [4269], also worded without 'the'. They are numbered
          /// above Tahiti's messages even though Cairo's names are numbered below Tahiti's. Index 0
          /// pairs Great Pyramid [3933] with [4258].
          /// </summary>
          private static string[] CairoBuildingHelperMessages = {
              "[4258]You can't unlock new levels until you've built Great Pyramid",
              "[4259]You can't unlock new levels until you've built Big Sphinx",
              "[4260]You can't unlock new levels until you've built Joser Pyramid",
              "[4261]You can't unlock new levels until you've built Citadel",
              "[4262]You can't unlock new levels until you've built Ramesses II Statue",
              "[4263]You can't unlock new levels until you've built Egyptian Museum",
              "[4264]You can't unlock new levels until you've built Sakakini Palace",
              "[4265]You can't unlock new levels until you've built Bab-Zuveila Gates",
              "[4266]You can't unlock new levels until you've built Baron Ampein Palace",
              "[4267]You can't unlock new levels until you've built Hassan Mosque",
              "[4268]You can't unlock new levels until you've built Cairo Nilometer",
              "[4269]You can't unlock new levels until you've built TV Tower",
          };

     /// <summary>
     /// Twelve Dubai messages, [4510] to [4521], starting right after Marrakech's last name number,
     /// [4509]. They follow DubaiBuildingNames by index; Palm Jumeirah closes both.
     /// </summary>
     private static string[] DubaiBuildingHelperMessages = {
			"[4510]You can't unlock new levels until you've built the Safa Park",
			"[4511]You can't unlock new levels until you've built the Dubai Autodrome",
			"[4512]You can't unlock new levels until you've built the Dubai Mall",
			"[4513]You can't unlock new levels until you've built the Dubai Museum",
			"[4514]You can't unlock new levels until you've built the National Bank of Dubai",
			"[4515]You can't unlock new levels until you've built the Jumeirah Mosque",
			"[4516]You can't unlock new levels until you've built the Deira Clocktower",
			"[4517]You can't unlock new levels until you've built the Saeed Al Maktoum House",
			"[4518]You can't unlock new levels until you've built the Burj Khalifa",
			"[4519]You can't unlock new levels until you've built the Burj Al Arab",
			"[4520]You can't unlock new levels until you've built the Emirates Towers",
			"[4521]You can't unlock new levels until you've built the Palm Jumeirah",
          };

     /// <summary>
     /// Twelve Marrakech messages, [4522] to [4533], pairing index for index with
     /// MarrakechBuildingNames; Jamaa El Fnaa Square is index 3 in both.
     /// </summary>
     private static string[] MarrakechBuildingHelperMessages = {
			"[4522]You can't unlock new levels until you've built the Majorelle Garden",
			"[4523]You can't unlock new levels until you've built the Tanneries Painting Shops",
			"[4524]You can't unlock new levels until you've built the Bab Agnaou Gates",
			"[4525]You can't unlock new levels until you've built the Jamaa El Fnaa Square",
			"[4526]You can't unlock new levels until you've built the Menara Gardens",
			"[4527]You can't unlock new levels until you've built the Marrakech Market",
			"[4528]You can't unlock new levels until you've built the Saadian Tombs",
			"[4529]You can't unlock new levels until you've built the Marrakech Medina",
			"[4530]You can't unlock new levels until you've built the Le Palais El Badi",
			"[4531]You can't unlock new levels until you've built the Koubba Ba Adiyn",
			"[4532]You can't unlock new levels until you've built the Cascades D Ouzoud",
			"[4533]You can't unlock new levels until you've built the Koutoubia Mosque",
          };

     /// <summary>
     /// Twelve Bangkok messages, [4865] to [4876], one per site of BangkokBuildingNames at the same
     /// index; Khlong Bangkok ends both.
     /// </summary>
     private static string[] BangkokBuildingHelperMessages = {
			"[4865]You can't unlock new levels until you've built the Grand Palace",
			"[4866]You can't unlock new levels until you've built the Wat Traimit",
			"[4867]You can't unlock new levels until you've built the Crocodile Farm Samuthprakarn",
			"[4868]You can't unlock new levels until you've built the Mueang Boran",
			"[4869]You can't unlock new levels until you've built the Little India",
			"[4870]You can't unlock new levels until you've built the Khao San Road",
			"[4871]You can't unlock new levels until you've built the Lumpini Park",
			"[4872]You can't unlock new levels until you've built the Baiyoke Sky Tower",
			"[4873]You can't unlock new levels until you've built the Bangkok National Museum",
			"[4874]You can't unlock new levels until you've built the Chatuchak Market",
			"[4875]You can't unlock new levels until you've built the Temple of Dawn",
			"[4876]You can't unlock new levels until you've built the Khlong Bangkok",
          };

     /// <summary>
     /// Twelve Istanbul messages, [5044] to [5055], following IstanbulBuildingNames; Galata Tower
     /// sits at index 8 in both, [5040] and [5052].
     /// </summary>
     private static string[] IstanbulBuildingHelperMessages = {
			"[5044]You can't unlock new levels until you've built the Istanbul Archaeology Museums",
			"[5045]You can't unlock new levels until you've built the Topkapi Palace",
			"[5046]You can't unlock new levels until you've built the Hagia Sophia",
			"[5047]You can't unlock new levels until you've built the Sultan Ahmed Mosque",
			"[5048]You can't unlock new levels until you've built the Chora Church",
			"[5049]You can't unlock new levels until you've built the Grand Bazaar",
			"[5050]You can't unlock new levels until you've built the Suleymaniye Mosque",
			"[5051]You can't unlock new levels until you've built the Rustem Pasha Mosque",
			"[5052]You can't unlock new levels until you've built the Galata Tower",
			"[5053]You can't unlock new levels until you've built the Rumelihisari",
			"[5054]You can't unlock new levels until you've built the Beylerbeyi Palace",
			"[5055]You can't unlock new levels until you've built the Maidens Tower",
          };

     /// <summary>
     /// Twelve Athens messages, [5222] to [5233], in the order of AthensBuildingNames; index 9
     /// names the Temple of Olympian Zeus.
     /// </summary>
     private static string[] AthensBuildingHelperMessages = {
			"[5222]You can't unlock new levels until you've built the Temple of Hephaestus",
			"[5223]You can't unlock new levels until you've built the Kerameikos",
			"[5224]You can't unlock new levels until you've built the Monastiraki",
			"[5225]You can't unlock new levels until you've built the Syntagma Square",
			"[5226]You can't unlock new levels until you've built the Parthenon",
			"[5227]You can't unlock new levels until you've built the Odeon of Herodes Atticus",
			"[5228]You can't unlock new levels until you've built the Acropolis Museum",
			"[5229]You can't unlock new levels until you've built the Panathenaic Stadium",
			"[5230]You can't unlock new levels until you've built the Theatre of Dionysus",
			"[5231]You can't unlock new levels until you've built the Temple of Olympian Zeus",
			"[5232]You can't unlock new levels until you've built the National Gardens",
			"[5233]You can't unlock new levels until you've built the National Archaeological Museum",
          };

     /// <summary>
     /// Twelve Amsterdam messages, [5401] to [5412], paired by index with AmsterdamBuildingNames;
     /// index 0 pairs The Dam [5389] with [5401].
     /// </summary>
     private static string[] AmsterdamBuildingHelperMessages = {
            "[5401]You can't unlock new levels until you've built the The Dam",
            "[5402]You can't unlock new levels until you've built the Amsterdam Centraal",
            "[5403]You can't unlock new levels until you've built the Waag",
            "[5404]You can't unlock new levels until you've built the Rembrandt House Museum",
            "[5405]You can't unlock new levels until you've built the Schreierstoren",
            "[5406]You can't unlock new levels until you've built the Science Center NEMO",
            "[5407]You can't unlock new levels until you've built the Hortus Botanicus",
            "[5408]You can't unlock new levels until you've built the Magere Brug",
            "[5409]You can't unlock new levels until you've built the Stopera",
            "[5410]You can't unlock new levels until you've built the Paradiso",
            "[5411]You can't unlock new levels until you've built the Munttoren",
            "[5412]You can't unlock new levels until you've built the Het Schip",
          };

     /// <summary>
     /// Twelve Hawaii messages, [5591] to [5602], pairing by index with HawaiiBuildingNames;
     /// Hanauma Bay is index 10 in both.
     /// </summary>
     private static string[] HawaiiBuildingHelperMessages = {
            "[5591]You can't unlock new levels until you've built the Honolulu Zoo",
            "[5592]You can't unlock new levels until you've built the Na Pali Coast State Park",
            "[5593]You can't unlock new levels until you've built the Polynesian Cultural Center",
            "[5594]You can't unlock new levels until you've built the Lanikai Beach",
            "[5595]You can't unlock new levels until you've built the Pearl Harbor",
            "[5596]You can't unlock new levels until you've built the Waikiki Aquarium",
            "[5597]You can't unlock new levels until you've built the Iolani Palace",
            "[5598]You can't unlock new levels until you've built the Molokini",
            "[5599]You can't unlock new levels until you've built the Hawaii Tropical Botanical Garden",
            "[5600]You can't unlock new levels until you've built the Rainbow Falls",
            "[5601]You can't unlock new levels until you've built the Hanauma Bay",
            "[5602]You can't unlock new levels until you've built the Hawai'i Volcanoes National Park",
          };

     /// <summary>
     /// Twelve Hong Kong messages numbered 5774 to 5785 straight through. Most drop the 'Hong Kong'
     /// prefix the name table carries, giving 'Peak Tower' for 'Hong Kong Peak Tower'. Position is
     /// the only link to HongKongBuildingNames, since that table has [5929] at index 2.
     /// </summary>
     private static string[] HongKongBuildingHelperMessages = {
			"[5774]You can't unlock new levels until you've built the Hong Kong Convention and Exhibition Center",
			"[5775]You can't unlock new levels until you've built the Central park",
			"[5776]You can't unlock new levels until you've built the Clock Tower",
			"[5777]You can't unlock new levels until you've built the International Commerce Center",
			"[5778]You can't unlock new levels until you've built the Chi Lin Nunnery",
			"[5779]You can't unlock new levels until you've built the Big Buddha",
			"[5780]You can't unlock new levels until you've built the Peak Tower",
			"[5781]You can't unlock new levels until you've built the Bank of China Tower",
			"[5782]You can't unlock new levels until you've built the Lippo Centre",
			"[5783]You can't unlock new levels until you've built the Hong Kong Stadium",
			"[5784]You can't unlock new levels until you've built the Ocean Park",
			"[5785]You can't unlock new levels until you've built the The Aberdeen",
          };

     /// <summary>
     /// Twelve Singapore messages, [5946] to [5957], one per site of SingaporeBuildingNames at the
     /// same index; Gardens by the Bay ends both.
     /// </summary>
     private static string[] SingaporeBuildingHelperMessages = {
			"[5946]You can't unlock new levels until you've built the Esplanade",
			"[5947]You can't unlock new levels until you've built the F1 racing track",
			"[5948]You can't unlock new levels until you've built the Fountain of Wealth",
			"[5949]You can't unlock new levels until you've built the Singapore Flyer",
			"[5950]You can't unlock new levels until you've built the Singapore national museum",
			"[5951]You can't unlock new levels until you've built the Fullerton",
			"[5952]You can't unlock new levels until you've built the Tiger Sky Tower",
			"[5953]You can't unlock new levels until you've built the Telok Ayer Market",
			"[5954]You can't unlock new levels until you've built the Merlion statue",
			"[5955]You can't unlock new levels until you've built the ArtScience Museum",
			"[5956]You can't unlock new levels until you've built the Marina Bay Sands",
			"[5957]You can't unlock new levels until you've built the Gardens by the Bay",
          };

     /// <summary>
     /// Twelve New Delhi messages, [6134] to [6145], in the order of NewDelhiBuildingNames; index
     /// 11 names the Lotus Temple, which is [6133] in the name table.
     /// </summary>
     private static string[] NewDelhiBuildingHelperMessages = {
			"[6134]You can't unlock new levels until you've built the Akshardham",
			"[6135]You can't unlock new levels until you've built the The Red Fort",
			"[6136]You can't unlock new levels until you've built the Gurudwara Sis Gang Sahib",
			"[6137]You can't unlock new levels until you've built the Jama Masjid",
			"[6138]You can't unlock new levels until you've built the Gurudwara Bangla Sahib",
			"[6139]You can't unlock new levels until you've built the Rashtrapati Bhavan",
			"[6140]You can't unlock new levels until you've built the Chandni Chowk",
			"[6141]You can't unlock new levels until you've built the Gandhi Smriti",
			"[6142]You can't unlock new levels until you've built the Qutb Minar",
			"[6143]You can't unlock new levels until you've built the Lodi Gardens",
			"[6144]You can't unlock new levels until you've built the Humayun’s Tomb",
			"[6145]You can't unlock new levels until you've built the Lotus Temple",
          };

     /// <summary>
     /// Twelve Prague messages, [6315] to [6326], copying the joined-word names such as PetrinTower
     /// from PragueBuildingNames at the same indexes.
     /// </summary>
     private static string[] PragueBuildingHelperMessages = {
			"[6315]You can't unlock new levels until you've built the StateOpera",
			"[6316]You can't unlock new levels until you've built the Church of Our Lady before Tyn",
			"[6317]You can't unlock new levels until you've built the Municipal House",
			"[6318]You can't unlock new levels until you've built the Josefov",
			"[6319]You can't unlock new levels until you've built the SpanishSynagogue",
			"[6320]You can't unlock new levels until you've built the OldTownSquare",
			"[6321]You can't unlock new levels until you've built the Vysehrad",
			"[6322]You can't unlock new levels until you've built the PetrinTower",
			"[6323]You can't unlock new levels until you've built the Theatre",
			"[6324]You can't unlock new levels until you've built the Prague Astronomical Clock",
			"[6325]You can't unlock new levels until you've built the Charles Bridge",
			"[6326]You can't unlock new levels until you've built the StrahovMonastery",
          };

     /// <summary>
     /// Twelve Venice messages numbered 6507 to 6518 without a gap, while VeniceBuildingNames has
     /// [6683] at index 3. So index 3 here, [6510], names the Clock Tower and pairs with [6683] by
     /// position.
     /// </summary>
     private static string[] VeniceBuildingHelperMessages = {
			"[6507]You can't unlock new levels until you've built the Santa-Lucia Railway Station",
			"[6508]You can't unlock new levels until you've built the Rialto Bridge",
			"[6509]You can't unlock new levels until you've built the Academy Gallery",
			"[6510]You can't unlock new levels until you've built the Clock Tower",
			"[6511]You can't unlock new levels until you've built the CadOro",
			"[6512]You can't unlock new levels until you've built the Teatro Malibran",
			"[6513]You can't unlock new levels until you've built the Kampanilla",
			"[6514]You can't unlock new levels until you've built the Palazzo Ducale",
			"[6515]You can't unlock new levels until you've built the Venice gardens",
			"[6516]You can't unlock new levels until you've built the Venetian Arsenal",
			"[6517]You can't unlock new levels until you've built the Saint Mark’s Cathedral",
			"[6518]You can't unlock new levels until you've built the Burano Island",
          };

     /// <summary>
     /// Twelve Moscow messages, [6696] to [6707], pairing by index with MoscowBuildingNames; the
     /// text at index 7 adds '(Big Theatre)' after Bolshoi Theatre, which the name table does not
     /// carry.
     /// </summary>
     private static string[] MoscowBuildingHelperMessages = {
			"[6696]You can't unlock new levels until you've built the Triumphal Gate",
			"[6697]You can't unlock new levels until you've built the Victory Park",
			"[6698]You can't unlock new levels until you've built the Moscow State University",
			"[6699]You can't unlock new levels until you've built the Catherine Palace",
			"[6700]You can't unlock new levels until you've built the Saint Basil's Cathedral",
			"[6701]You can't unlock new levels until you've built the Tretyakov Gallery",
			"[6702]You can't unlock new levels until you've built the Cathedral of Christ the Saviour",
			"[6703]You can't unlock new levels until you've built the Bolshoi Theatre (Big Theatre)",
			"[6704]You can't unlock new levels until you've built the Ostankino Tower",
			"[6705]You can't unlock new levels until you've built the Manege",
			"[6706]You can't unlock new levels until you've built the VDNKh",
			"[6707]You can't unlock new levels until you've built the Moscow Kremlin",
          };

     /// <summary>
     /// Twelve Monaco messages, [6887] to [6898], in the order of MonacoBuildingNames; Fort Antoine
     /// is last in both.
     /// </summary>
     private static string[] MonacoBuildingHelperMessages = {
			"[6887]You can't unlock new levels until you've built the Louis II Stadium",
			"[6888]You can't unlock new levels until you've built the Old Cars Museum",
			"[6889]You can't unlock new levels until you've built the Exotic Garden",
			"[6890]You can't unlock new levels until you've built the Dukes Palace",
			"[6891]You can't unlock new levels until you've built the Palace of Justice",
			"[6892]You can't unlock new levels until you've built the Oceangraphic Museum",
			"[6893]You can't unlock new levels until you've built the Saint Nicolas Cathedral",
			"[6894]You can't unlock new levels until you've built the Marche de la Condamine",
			"[6895]You can't unlock new levels until you've built the Railway station",
			"[6896]You can't unlock new levels until you've built the Monte Carlo Opera",
			"[6897]You can't unlock new levels until you've built the Larvotto Beach",
			"[6898]You can't unlock new levels until you've built the Fort Antoine",
          };

     /// <summary>
     /// Twelve Edinburgh messages in the order of EdinburghBuildingNames. Indices 0 to 8 run [7726]
     /// to [7734], and indices 9 to 11 count down, [7737], [7736], [7735], so the last three pairs
     /// differ by 14, 12 and 10.
     /// </summary>
     private static string[] EdinburghBuildingHelperMessages = {
			"[7726]You can't unlock new levels until you've built the Porticullis Gate",
			"[7727]You can't unlock new levels until you've built the St. Margarets Chapel",
			"[7728]You can't unlock new levels until you've built the Great Hall",
			"[7729]You can't unlock new levels until you've built the Crown Jewels of Scotland",
			"[7730]You can't unlock new levels until you've built the Camera Obscura",
			"[7731]You can't unlock new levels until you've built the Greygriars Kirkyard",
			"[7732]You can't unlock new levels until you've built the St. Giles Cathedral",
			"[7733]You can't unlock new levels until you've built the Scottish Parliament Building",
			"[7734]You can't unlock new levels until you've built the Holyrood Palace",
			"[7737]You can't unlock new levels until you've built the Half Moon Battery by Regent Morton",
			"[7736]You can't unlock new levels until you've built the Scottish National Gallery",
			"[7735]You can't unlock new levels until you've built the Scottish National War Memorial",
          };

     /// <summary>
     /// Twelve Queenstown messages, [7064] to [7075], one per site of QueenstownBuildingNames at
     /// the same index; Lake Wakatipu opens both.
     /// </summary>
     private static string[] QueenstownBuildingHelperMessages = {
			"[7064]You can't unlock new levels until you've built the Lake Wakatipu",
			"[7065]You can't unlock new levels until you've built the TSS Earnslaw",
			"[7066]You can't unlock new levels until you've built the Lake Hayes",
			"[7067]You can't unlock new levels until you've built the The Remarkables",
			"[7068]You can't unlock new levels until you've built the Arrow River",
			"[7069]You can't unlock new levels until you've built the Coronet Peak",
			"[7070]You can't unlock new levels until you've built the Lake Wanaka",
			"[7071]You can't unlock new levels until you've built the Shotover River",
			"[7072]You can't unlock new levels until you've built the Routeburn Track",
			"[7073]You can't unlock new levels until you've built the Skippers Canyon",
			"[7074]You can't unlock new levels until you've built the Hollyford Track",
			"[7075]You can't unlock new levels until you've built the Milford Sound"
		};

     /// <summary>
     /// Twelve Montreal messages, [7425] to [7436], each text starting 'Montreal: ' before the
     /// usual wording; they pair by index with MontrealBuildingNames.
     /// </summary>
     private static string[] MontrealBuildingHelperMessages = {
            "[7425]Montreal: You can't unlock new levels until you've built the Sisters of Saint Anne historic center",
            "[7426]Montreal: You can't unlock new levels until you've built the Basilique Notre-Dame de Montreal",
            "[7427]Montreal: You can't unlock new levels until you've built the Habitat 67",
            "[7428]Montreal: You can't unlock new levels until you've built the Skyscraper 1501 McGill College",
            "[7429]Montreal: You can't unlock new levels until you've built the Musee dart contemporain Montreal",
            "[7430]Montreal: You can't unlock new levels until you've built the Opera de Montreal",
            "[7431]Montreal: You can't unlock new levels until you've built the Bonsecours Market",
            "[7432]Montreal: You can't unlock new levels until you've built the Montreal Clock Tower",
            "[7433]Montreal: You can't unlock new levels until you've built the Le Pont Jacques-Cartier",
            "[7434]Montreal: You can't unlock new levels until you've built the Montreal Botanical Garden",
            "[7435]Montreal: You can't unlock new levels until you've built the Olimpic stadium",
            "[7436]Montreal: You can't unlock new levels until you've built the Montreal Biodome", 
          };

     /// <summary>
     /// Twelve Manila messages, [7243] to [7254], following ManilaBuildingNames index for index;
     /// index 10 names Rizzal Park, spelled as in the name table.
     /// </summary>
     private static string[] ManilaBuildingHelperMessages = {
            "[7243]You can't unlock new levels until you've built the Coconut Palace",
            "[7244]You can't unlock new levels until you've built the Arch of the Centuries",
            "[7245]You can't unlock new levels until you've built the Ocampo Pagoda",
            "[7246]You can't unlock new levels until you've built the Malacanang Palace",
            "[7247]You can't unlock new levels until you've built the The Golden Mosque",
            "[7248]You can't unlock new levels until you've built the University of Santo Tomas",
            "[7249]You can't unlock new levels until you've built the Fort Santiago",
            "[7250]You can't unlock new levels until you've built the Palacio del Gobernador",
            "[7251]You can't unlock new levels until you've built the The Manila Metropolitan Theatre",
            "[7252]You can't unlock new levels until you've built the Manila Cathedral",
            "[7253]You can't unlock new levels until you've built the Rizzal Park",
            "[7254]You can't unlock new levels until you've built the San Augistin Church",
          };

     /// <summary>
     /// Twelve Maldives messages, [7909] to [7920], prefixed 'Maldives: ' and paired by index with
     /// MaldivesBuildingNames; index 5 names the airport, which is [7902] in the name table.
     /// </summary>
     private static string[] MaldivesBuildingHelperMessages = {
            "[7909]Maldives: You can't unlock new levels until you've built the Maamigili fishermen village",
            "[7910]Maldives: You can't unlock new levels until you've built the Marine Drive",
            "[7911]Maldives: You can't unlock new levels until you've built the Whale submarine dock",
            "[7912]Maldives: You can't unlock new levels until you've built the National Museum",
            "[7913]Maldives: You can't unlock new levels until you've built the Mulia’ge palace",
            "[7914]Maldives: You can't unlock new levels until you've built the Ibrahim Nasir International Airport",
            "[7915]Maldives: You can't unlock new levels until you've built the Male Fish Market",
            "[7916]Maldives: You can't unlock new levels until you've built the Grand Friday Mosque",
            "[7917]Maldives: You can't unlock new levels until you've built the Sultan Park",
            "[7918]Maldives: You can't unlock new levels until you've built the Rasmee Dhandu Stadium",
            "[7919]Maldives: You can't unlock new levels until you've built the Hulhumale hand-crafted island",
            "[7920]Maldives: You can't unlock new levels until you've built the Thoddoo Island",
          };

     /// <summary>
     /// Twelve Vienna messages, [8266] to [8277], prefixed 'Vienna: ' and in the order of
     /// ViennaBuildingNames; Hundertwasser house is index 8 in both.
     /// </summary>
     private static string[] ViennaBuildingHelperMessages = {
            "[8266]Vienna: You can't unlock new levels until you've built the Narrenturm",
            "[8267]Vienna: You can't unlock new levels until you've built the Hofburg",
            "[8268]Vienna: You can't unlock new levels until you've built the Viennese Opera",
            "[8269]Vienna: You can't unlock new levels until you've built the Albertina Museum",
            "[8270]Vienna: You can't unlock new levels until you've built the Vienna observation wheel",
            "[8271]Vienna: You can't unlock new levels until you've built the Vienna gas meters",
            "[8272]Vienna: You can't unlock new levels until you've built the Belvedere",
            "[8273]Vienna: You can't unlock new levels until you've built the Stephansdom",
            "[8274]Vienna: You can't unlock new levels until you've built the Hundertwasser house",
            "[8275]Vienna: You can't unlock new levels until you've built the Sezession",
            "[8276]Vienna: You can't unlock new levels until you've built the Haus des Meeres",
            "[8277]Vienna: You can't unlock new levels until you've built the Schonbrunn palace",
          };

     /// <summary>
     /// Six messages numbered 7602 to 7607 in order, unlike the shuffled numbers of
     /// TransilvaniaBuildingNames. The building named at each index still matches, so index 5 pairs
     /// Bran Castle [7601] with [7607]. These texts have no 'Transilvania: ' prefix, though the
     /// site names themselves begin with Transilvania.
     /// </summary>
     private static string[] TransilvaniaBuildingHelperMessages = {
            "[7602]You can't unlock new levels until you've built the Transilvania Biserica Neagra",
            "[7603]You can't unlock new levels until you've built the Transilvania Haunted House",
            "[7604]You can't unlock new levels until you've built the Transilvania Corvin Castle",
            "[7605]You can't unlock new levels until you've built the Transilvania Scarisoara Cave",
            "[7606]You can't unlock new levels until you've built the Transilvania St. Nicholas Church, Brasov",
            "[7607]You can't unlock new levels until you've built the Transilvania Bran Castle (Draculas Castle)",
          };

     /// <summary>
     /// Six North Pole messages, [8079] to [8084], prefixed 'NorthPole: ' and paired by index with
     /// NorthPoleBuildingNames; Santa's home is index 1.
     /// </summary>
     private static string[] NorthPoleBuildingHelperMessages = {
            "[8079]NorthPole: You can't unlock new levels until you've built the Polar Station",
            "[8080]NorthPole: You can't unlock new levels until you've built the Santa's home",
            "[8081]NorthPole: You can't unlock new levels until you've built the Ice cream factory",
            "[8082]NorthPole: You can't unlock new levels until you've built the Mysterious lighthouse",
            "[8083]NorthPole: You can't unlock new levels until you've built the Eskimos snow village",
            "[8084]NorthPole: You can't unlock new levels until you've built the Snow queen palace",
          };

     /// <summary>
     /// Twelve Kathmandu messages, [8443] to [8454], keeping the joined-word names of
     /// KathmanduBuildingNames at the same indexes; KumariTemple is index 10.
     /// </summary>
     private static string[] KathmanduBuildingHelperMessages = {
            "[8443]Kathmandu: You can't unlock new levels until you've built the NationalMuseum",
            "[8444]Kathmandu: You can't unlock new levels until you've built the RaniPokhariPond",
            "[8445]Kathmandu: You can't unlock new levels until you've built the SwayambhunathTemple",
            "[8446]Kathmandu: You can't unlock new levels until you've built the GardenOfDreams",
            "[8447]Kathmandu: You can't unlock new levels until you've built the HanumanDhokaSquare",
            "[8448]Kathmandu: You can't unlock new levels until you've built the KaiserLibrary",
            "[8449]Kathmandu: You can't unlock new levels until you've built the BoudhanathStupa",
            "[8450]Kathmandu: You can't unlock new levels until you've built the FriendshipBridge",
            "[8451]Kathmandu: You can't unlock new levels until you've built the PashupatinathTemple",
            "[8452]Kathmandu: You can't unlock new levels until you've built the NarayanhitiPalaceDurbar",
            "[8453]Kathmandu: You can't unlock new levels until you've built the KumariTemple",
            "[8454]Kathmandu: You can't unlock new levels until you've built the BabarMahalRevisted",
          };

     /// <summary>
     /// Twelve Munich messages, [8625] to [8636], in the order of MunichBuildingNames; index 3
     /// keeps the underscore in Residenz_Muenchen.
     /// </summary>
     private static string[] MunichBuildingHelperMessages = {
            "[8625]Munich: You can't unlock new levels until you've built the Bayerische Staatsoper",
            "[8626]Munich: You can't unlock new levels until you've built the Allianz Arena",
            "[8627]Munich: You can't unlock new levels until you've built the Frauenkirche",
            "[8628]Munich: You can't unlock new levels until you've built the Residenz_Muenchen",
            "[8629]Munich: You can't unlock new levels until you've built the Alte Pinakothek",
            "[8630]Munich: You can't unlock new levels until you've built the Deutsches Museum",
            "[8631]Munich: You can't unlock new levels until you've built the New Town Hall",
            "[8632]Munich: You can't unlock new levels until you've built the Karls Gate",
            "[8633]Munich: You can't unlock new levels until you've built the Nymphenburg",
            "[8634]Munich: You can't unlock new levels until you've built the Circus Krone",
            "[8635]Munich: You can't unlock new levels until you've built the Hochhaus Uptown Munchen",
            "[8636]Munich: You can't unlock new levels until you've built the Schloss Allach",
          };

     /// <summary>
     /// Twelve Kuala Lumpur messages, [8804] to [8815], each prefixed 'KualaLumpur: ' and aligned
     /// by index with KualaLumpurBuildingNames; index 5 names Independence Square or Dataran
     /// Merdeka.
     /// </summary>
     private static string[] KualaLumpurBuildingHelperMessages = {
            "[8804]KualaLumpur: You can't unlock new levels until you've built the NationalMuseum",
            "[8805]KualaLumpur: You can't unlock new levels until you've built the Thean Hou Temple",
            "[8806]KualaLumpur: You can't unlock new levels until you've built the Masjid Negara",
            "[8807]KualaLumpur: You can't unlock new levels until you've built the Sri Maha Mariamman Temple",
            "[8808]KualaLumpur: You can't unlock new levels until you've built the Bird Park",
            "[8809]KualaLumpur: You can't unlock new levels until you've built the Independence Square or Dataran Merdeka",
            "[8810]KualaLumpur: You can't unlock new levels until you've built the CentralMarkret",
            "[8811]KualaLumpur: You can't unlock new levels until you've built the Bangunan Sultan Abdul Samad",
            "[8812]KualaLumpur: You can't unlock new levels until you've built the KLCC Park",
            "[8813]KualaLumpur: You can't unlock new levels until you've built the Istana Negara National Palace",
            "[8814]KualaLumpur: You can't unlock new levels until you've built the BatuCaves",
            "[8815]KualaLumpur: You can't unlock new levels until you've built the NationalArtGallery",
          };

     /// <summary>
     /// Twelve Siem Reap messages numbered 8995 to 9006, starting right after Hanoi's name numbers
     /// end at 8994. They pair by index with SiemReapBuildingNames; Banteay Srei closes both.
     /// </summary>
     private static string[] SiemReapBuildingHelperMessages = {
            "[8995]SiemReap: You can't unlock new levels until you've built the Tonle Sap",
            "[8996]SiemReap: You can't unlock new levels until you've built the Royal Gardens",
            "[8997]SiemReap: You can't unlock new levels until you've built the Bakong",
            "[8998]SiemReap: You can't unlock new levels until you've built the Angkor National Museum",
            "[8999]SiemReap: You can't unlock new levels until you've built the Angkor Wat",
            "[9000]SiemReap: You can't unlock new levels until you've built the Baray",
            "[9001]SiemReap: You can't unlock new levels until you've built the Ta Prohm",
            "[9002]SiemReap: You can't unlock new levels until you've built the Bayon",
            "[9003]SiemReap: You can't unlock new levels until you've built the Phimenakas Palace",
            "[9004]SiemReap: You can't unlock new levels until you've built the Angkor Centre For Conservation Of Biodiversity",
            "[9005]SiemReap: You can't unlock new levels until you've built the Preah Neak Pean",
            "[9006]SiemReap: You can't unlock new levels until you've built the Banteay Srei",
          };

     /// <summary>
     /// Twelve Hanoi messages, [9007] to [9018], following HanoiBuildingNames index for index; Hoan
     /// Kiem Lake is index 6 in both.
     /// </summary>
     private static string[] HanoiBuildingHelperMessages = {
            "[9007]Hanoi: You can't unlock new levels until you've built the Tran Quoq Pagoda",
            "[9008]Hanoi: You can't unlock new levels until you've built the Flag Tower",
            "[9009]Hanoi: You can't unlock new levels until you've built the Single Pillar Pagoda",
            "[9010]Hanoi: You can't unlock new levels until you've built the Keangnam Hanoi Landmark Tower",
            "[9011]Hanoi: You can't unlock new levels until you've built the Vietnam National Fine Arts Museum",
            "[9012]Hanoi: You can't unlock new levels until you've built the Temple Of Literature",
            "[9013]Hanoi: You can't unlock new levels until you've built the Hoan Kiem Lake",
            "[9014]Hanoi: You can't unlock new levels until you've built the Hanoi Opera",
            "[9015]Hanoi: You can't unlock new levels until you've built the Water Puppet Theatre",
            "[9016]Hanoi: You can't unlock new levels until you've built the Long Bien Bridge",
            "[9017]Hanoi: You can't unlock new levels until you've built the St. Joseph's Cathedral",
            "[9018]Hanoi: You can't unlock new levels until you've built the Hanoi Citadel",
          };

     /// <summary>
     /// Twelve Lisbon messages, [9349] to [9360], paired by position with LisbonBuilingNames; index
     /// 7 names LisbonOceanarium.
     /// </summary>
     private static string[] LisbonBuildingHelperMessages = {
            "[9349]Lisbon: You can't unlock new levels until you've built the Monument to the Discoveries",
            "[9350]Lisbon: You can't unlock new levels until you've built the Cristo Rei Statue",
            "[9351]Lisbon: You can't unlock new levels until you've built the Eiffel elevator",
            "[9352]Lisbon: You can't unlock new levels until you've built the Triumphal Arch",
            "[9353]Lisbon: You can't unlock new levels until you've built the SeCathedral",
            "[9354]Lisbon: You can't unlock new levels until you've built the St George Castle",
            "[9355]Lisbon: You can't unlock new levels until you've built the Vasco da Gama Bridge",
            "[9356]Lisbon: You can't unlock new levels until you've built the LisbonOceanarium",
            "[9357]Lisbon: You can't unlock new levels until you've built the Aguas Livres",
            "[9358]Lisbon: You can't unlock new levels until you've built the Planetario Calouste Gulbenkian",
            "[9359]Lisbon: You can't unlock new levels until you've built the Belem_Tower",
            "[9360]Lisbon: You can't unlock new levels until you've built the Queluz National Palace",
          };

     /// <summary>
     /// Four Cancun messages, [9539] to [9542], the same length as CancunBuildingNames; index 1
     /// names the Beach.
     /// </summary>
     private static string[] CancunBuildingHelperMessages = {
            "[9539]Cancun: You can't unlock new levels until you've built the Hotel",
            "[9540]Cancun: You can't unlock new levels until you've built the Beach",
            "[9541]Cancun: You can't unlock new levels until you've built the Outdoor restaurant",
            "[9542]Cancun: You can't unlock new levels until you've built the Dive shop on the pier",
          };

     /// <summary>
     /// Twelve Stockholm messages, [9602] to [9613], one per site of StockholmBuildingNames at the
     /// same index; Globen Arena opens both.
     /// </summary>
     private static string[] StockholmBuildingHelperMessages = {
            "[9602]Stockholm: You can't unlock new levels until you've built the Globen Arena",
            "[9603]Stockholm: You can't unlock new levels until you've built the Saint Nicholas Church",
            "[9604]Stockholm: You can't unlock new levels until you've built the Royal Palace",
            "[9605]Stockholm: You can't unlock new levels until you've built the Riksdag Building",
            "[9606]Stockholm: You can't unlock new levels until you've built the The Royal Dramatic Theatre",
            "[9607]Stockholm: You can't unlock new levels until you've built the Vasa Museum",
            "[9608]Stockholm: You can't unlock new levels until you've built the Waldemarsudde",
            "[9609]Stockholm: You can't unlock new levels until you've built the Stadshuset",
            "[9610]Stockholm: You can't unlock new levels until you've built the Ostermalm Saluhall",
            "[9611]Stockholm: You can't unlock new levels until you've built the Kaknastornet",
            "[9612]Stockholm: You can't unlock new levels until you've built the Vaxholm Fortress",
            "[9613]Stockholm: You can't unlock new levels until you've built the Bergius Botanic Garden",
          };

     /// <summary>
     /// Twelve Dublin messages, [9798] to [9809], in the order of DublinBuildingNames; Trinity
     /// college is index 11.
     /// </summary>
     private static string[] DublinBuildingHelperMessages = {
            "[9798]Dublin: You can't unlock new levels until you've built the Garden of Remembrance",
            "[9799]Dublin: You can't unlock new levels until you've built the National Leprechaun Museum",
            "[9800]Dublin: You can't unlock new levels until you've built the Dublin Castle",
            "[9801]Dublin: You can't unlock new levels until you've built the Old Jameson Distillery",
            "[9802]Dublin: You can't unlock new levels until you've built the Dublin Mosque",
            "[9803]Dublin: You can't unlock new levels until you've built the St. Patrick's Cathedral",
            "[9804]Dublin: You can't unlock new levels until you've built the Temple Bar area",
            "[9805]Dublin: You can't unlock new levels until you've built the Sprite of Dublin",
            "[9806]Dublin: You can't unlock new levels until you've built the Dublin International Airport",
            "[9807]Dublin: You can't unlock new levels until you've built the Malahide Castle",
            "[9808]Dublin: You can't unlock new levels until you've built the Samuel Beckett Bridge",
            "[9809]Dublin: You can't unlock new levels until you've built the Trinity college",
          };

     /// <summary>
     /// Four Emerald Grove messages, [9968] to [9971], matching the four names of
     /// EmeraldGroveBuildingNames by index.
     /// </summary>
     private static string[] EmeraldGroveBuildingHelperMessages = {
			"[9968]EmeraldGrove: You can't unlock new levels until you've built the Mystical Forest Pond",
			"[9969]EmeraldGrove: You can't unlock new levels until you've built the Enchanted Glade",
			"[9970]EmeraldGrove: You can't unlock new levels until you've built the Sprites Landing",
			"[9971]EmeraldGrove: You can't unlock new levels until you've built the Leprechaun Lair"
		};

     /// <summary>
     /// Twelve Casablanca messages, [10033] to [10044], paired by position with
     /// CasablancaBuildingNames; El Hank Lighthouse is index 10.
     /// </summary>
     private static string[] CasablancaBuildingHelperMessages = {
            "[10033]Casablanca: You can't unlock new levels until you've built the Rick's Cafe",
            "[10034]Casablanca: You can't unlock new levels until you've built the Hassan Mosque",
            "[10035]Casablanca: You can't unlock new levels until you've built the Casablanca Cathedral",
            "[10036]Casablanca: You can't unlock new levels until you've built the Royal Palace",
            "[10037]Casablanca: You can't unlock new levels until you've built the Square Of Mohammed V",
            "[10038]Casablanca: You can't unlock new levels until you've built the Mahkama Du Pacha",
            "[10039]Casablanca: You can't unlock new levels until you've built the The Clock Tower",
            "[10040]Casablanca: You can't unlock new levels until you've built the Casablanca Eglise Norte Dame",
            "[10041]Casablanca: You can't unlock new levels until you've built the Twin Center",
            "[10042]Casablanca: You can't unlock new levels until you've built the Arab League Park",
            "[10043]Casablanca: You can't unlock new levels until you've built the El Hank Lighthouse",
            "[10044]Casablanca: You can't unlock new levels until you've built the La Corniche",
          };

     /// <summary>
     /// Twelve Amman messages, [10217] to [10228], following AmmanBuildingNames; Amman Beach closes
     /// both.
     /// </summary>
     private static string[] AmmanBuildingHelperMessages = {
            "[10217]Amman: You can't unlock new levels until you've built the Children's Museum",
            "[10218]Amman: You can't unlock new levels until you've built the Jordan Gate Towers",
            "[10219]Amman: You can't unlock new levels until you've built the Abdoun Bridge",
            "[10220]Amman: You can't unlock new levels until you've built the Jordan Archaeological Museum",
            "[10221]Amman: You can't unlock new levels until you've built the Royal Cultural Center",
            "[10222]Amman: You can't unlock new levels until you've built the King Abdulla Mosque",
            "[10223]Amman: You can't unlock new levels until you've built the Raghadan Palace",
            "[10224]Amman: You can't unlock new levels until you've built the Roman Amphitheatre",
            "[10225]Amman: You can't unlock new levels until you've built the Qasr-al-Kharanah",
            "[10226]Amman: You can't unlock new levels until you've built the Nymphaeum",
            "[10227]Amman: You can't unlock new levels until you've built the Abu Darwish Mosque",
            "[10228]Amman: You can't unlock new levels until you've built the Amman Beach",
          };

     /// <summary>
     /// Four Easter Bunny Island messages whose numbers, 10388 to 10391, sit below the name numbers
     /// and repeat their middle swap: index 1 is [10390] and index 2 is [10389]. The site at each
     /// index matches EasterBunnyIslandBuildingNames.
     /// </summary>
     private static string[] EasterBunnyIslandBuildingHelperMessages = {
			"[10388]EasterBunnyIsland: You can't unlock new levels until you've built the Giant Chick",
			"[10390]EasterBunnyIsland: You can't unlock new levels until you've built the Foil-Wrapped Chocolate Easter Bunny",
			"[10389]EasterBunnyIsland: You can't unlock new levels until you've built the Giant Easter Egg",
			"[10391]EasterBunnyIsland: You can't unlock new levels until you've built the Giant EasterBasket"
		};

     /// <summary>
     /// Twelve Bogota messages, [10460] to [10471], in the order of BogotaBuildingNames; index 0
     /// names the Rollercoaster.
     /// </summary>
     private static string[] BogotaBuildingHelperMessages = {
            "[10460]Bogota: You can't unlock new levels until you've built the Rollercoaster",
            "[10461]Bogota: You can't unlock new levels until you've built the TeacupsRide",
            "[10462]Bogota: You can't unlock new levels until you've built the Rainbow Carousel",
            "[10463]Bogota: You can't unlock new levels until you've built the Luis Angel Arango Library",
            "[10464]Bogota: You can't unlock new levels until you've built the La Sants Maria",
            "[10465]Bogota: You can't unlock new levels until you've built the Cerrode Monserrate",
            "[10466]Bogota: You can't unlock new levels until you've built the Globos",
            "[10467]Bogota: You can't unlock new levels until you've built the El Campin Stadium",
            "[10468]Bogota: You can't unlock new levels until you've built the Presidental Palace",
            "[10469]Bogota: You can't unlock new levels until you've built the Bungee",
            "[10470]Bogota: You can't unlock new levels until you've built the House-Museum of Simon Bolivar",
            "[10471]Bogota: You can't unlock new levels until you've built the HeavenlyHummer",
          };

     /// <summary>
     /// Twelve Cannes messages, [10638] to [10649], one per site of CannesBuildingNames at the same
     /// index; Croix-des-Gardes ends both.
     /// </summary>
     private static string[] CannesBuildingHelperMessages = {
            "[10638]Cannes: You can't unlock new levels until you've built the Lerins Abbey",
            "[10639]Cannes: You can't unlock new levels until you've built the THEATRE ALEXANDRE III",
            "[10640]Cannes: You can't unlock new levels until you've built the Chapelle Bellini",
            "[10641]Cannes: You can't unlock new levels until you've built the La Malmaison Museum",
            "[10642]Cannes: You can't unlock new levels until you've built the Boulevard de la Croisette",
            "[10643]Cannes: You can't unlock new levels until you've built the Royal Fort",
            "[10644]Cannes: You can't unlock new levels until you've built the Palais des Festivals et des Congres",
            "[10645]Cannes: You can't unlock new levels until you've built the Quarter Suquet",
            "[10646]Cannes: You can't unlock new levels until you've built the Mandelieu Airport",
            "[10647]Cannes: You can't unlock new levels until you've built the Notre-Dame De Bon Voyage",
            "[10648]Cannes: You can't unlock new levels until you've built the Parc Zoologique",
            "[10649]Cannes: You can't unlock new levels until you've built the Croix-des-Gardes",
          };

     /// <summary>
     /// Four Enchanted Blossom Valley messages, [10809] to [10812], aligned by index with
     /// EnchantedBlossomValleyBuildingNames.
     /// </summary>
     private static string[] EnchantedBlossomValleyBuildingHelperMessages = {
			"[10809]EnchantedBlossomValley: You can't unlock new levels until you've built the Violets",
			"[10810]EnchantedBlossomValley: You can't unlock new levels until you've built the Tulips",
			"[10811]EnchantedBlossomValley: You can't unlock new levels until you've built the Lilies",
			"[10812]EnchantedBlossomValley: You can't unlock new levels until you've built the Rose Bushes"
		};

     /// <summary>
     /// Six Midsummer Meadow messages, [10866] to [10871], matching the six entries of
     /// MidsummerMeadowBuildingNames; the May Pole opens both.
     /// </summary>
     private static string[] MidsummerMeadowBuildingHelperMessages = {
			"[10866]MidsummerMeadow: You can't unlock new levels until you've built the May Pole",
			"[10867]MidsummerMeadow: You can't unlock new levels until you've built the Bonfire",
			"[10868]MidsummerMeadow: You can't unlock new levels until you've built the Festival Grandstand",
			"[10869]MidsummerMeadow: You can't unlock new levels until you've built the Festival Canopy",
			"[10870]MidsummerMeadow: You can't unlock new levels until you've built the Sacred Geometry Garden Labyrinth",
			"[10871]MidsummerMeadow: You can't unlock new levels until you've built the Stonehenge"
		};

     /// <summary>
     /// Twelve Vancouver messages, [10947] to [10958], following VancouverBuildingNames; Marine
     /// Building is index 6.
     /// </summary>
     private static string[] VancouverBuildingHelperMessages = {
            "[10947]Vancouver: You can't unlock new levels until you've built the Canada Place Complex",
            "[10948]Vancouver: You can't unlock new levels until you've built the Gastown",
            "[10949]Vancouver: You can't unlock new levels until you've built the Lighttower",
            "[10950]Vancouver: You can't unlock new levels until you've built the Grouse Mountain",
            "[10951]Vancouver: You can't unlock new levels until you've built the Cleveland dam",
            "[10952]Vancouver: You can't unlock new levels until you've built the Suspension bridges Kapylano",
            "[10953]Vancouver: You can't unlock new levels until you've built the Marine Building",
            "[10954]Vancouver: You can't unlock new levels until you've built the Vancouver Art Gallery",
            "[10955]Vancouver: You can't unlock new levels until you've built the MacMilianSpace",
            "[10956]Vancouver: You can't unlock new levels until you've built the Community Centre Science World",
            "[10957]Vancouver: You can't unlock new levels until you've built the Harbour Centre",
            "[10958]Vancouver: You can't unlock new levels until you've built the Vancouver Public Market",
          };

     /// <summary>
     /// Six Road Trip messages, [11125] to [11130], one per entry of RoadTripBuildingNames at the
     /// same index; Giant Statue is last.
     /// </summary>
     private static string[] RoadTripBuildingHelperMessages = {
			"[11125]RoadTrip: You can't unlock new levels until you've built the Teepee Motel",
			"[11126]RoadTrip: You can't unlock new levels until you've built the Cadillac Ranch",
			"[11127]RoadTrip: You can't unlock new levels until you've built the Shoe Tree",
			"[11128]RoadTrip: You can't unlock new levels until you've built the Gas Station Museum",
			"[11129]RoadTrip: You can't unlock new levels until you've built the Red Rocker",
			"[11130]RoadTrip: You can't unlock new levels until you've built the Giant Statue"
		};

     /// <summary>
     /// Twelve Boston messages, [11246] to [11257], paired by index with BostonBuildingNames; Paul
     /// Revere House is index 6.
     /// </summary>
     private static string[] BostonBuildingHelperMessages = {
            "[11246]Boston: You can't unlock new levels until you've built the Fenway Park",
            "[11247]Boston: You can't unlock new levels until you've built the Maparium",
            "[11248]Boston: You can't unlock new levels until you've built the Tea Party Ship",
            "[11249]Boston: You can't unlock new levels until you've built the Croix des Gardes",
            "[11250]Boston: You can't unlock new levels until you've built the Old South Meeting House",
            "[11251]Boston: You can't unlock new levels until you've built the Old Corner Book Store",
            "[11252]Boston: You can't unlock new levels until you've built the Paul Revere House",
            "[11253]Boston: You can't unlock new levels until you've built the Faneuil Hall",
            "[11254]Boston: You can't unlock new levels until you've built the Copp's Hill Burying Ground",
            "[11255]Boston: You can't unlock new levels until you've built the Cheers Pub",
            "[11256]Boston: You can't unlock new levels until you've built the Longfellow Bridge",
            "[11257]Boston: You can't unlock new levels until you've built the Bunker Hill Monument",
          };

     /// <summary>
     /// Four Summer Camp messages, [11422] to [11425], in the order of SummerCampBuildingNames;
     /// Swimming Hole is index 0.
     /// </summary>
     private static string[] SummerCampBuildingHelperMessages = {
			"[11422]SummerCamp: You can't unlock new levels until you've built the Swimming Hole",
			"[11423]SummerCamp: You can't unlock new levels until you've built the Cabins",
			"[11424]SummerCamp: You can't unlock new levels until you've built the Archery Range",
			"[11425]SummerCamp: You can't unlock new levels until you've built the Campfire"
		};

     /// <summary>
     /// Twelve Lima messages, [11483] to [11494], following LimaBuildingNames index for index; Fort
     /// King Philip closes both.
     /// </summary>
     private static string[] LimaBuildingHelperMessages = {
            "[11483]Lima: You can't unlock new levels until you've built the llama farm",
            "[11484]Lima: You can't unlock new levels until you've built the Bridge of Sighs",
            "[11485]Lima: You can't unlock new levels until you've built the Pachacamac",
            "[11486]Lima: You can't unlock new levels until you've built the Park of the Reserve",
            "[11487]Lima: You can't unlock new levels until you've built the Cathedral",
            "[11488]Lima: You can't unlock new levels until you've built the Peruvian Culture",
            "[11489]Lima: You can't unlock new levels until you've built the The Larco Museum of Lima",
            "[11490]Lima: You can't unlock new levels until you've built the Plaza de Toros de Acho",
            "[11491]Lima: You can't unlock new levels until you've built the Municipal Palace",
            "[11492]Lima: You can't unlock new levels until you've built the The citadel of Caral",
            "[11493]Lima: You can't unlock new levels until you've built the Palace",
            "[11494]Lima: You can't unlock new levels until you've built the Fort King Philip",
          };

     /// <summary>
     /// Twelve Vladivostok messages, [11672] to [11683], matched by index with
     /// VladivostokBuildingNames; Submarine S56 is index 3.
     /// </summary>
     private static string[] VladivostokBuildingHelperMessages = {
            "[11672]Vladivostok: You can't unlock new levels until you've built the Railway Station",
            "[11673]Vladivostok: You can't unlock new levels until you've built the Cinema Center Ocean",
            "[11674]Vladivostok: You can't unlock new levels until you've built the GUM",
            "[11675]Vladivostok: You can't unlock new levels until you've built the Submarine S56",
            "[11676]Vladivostok: You can't unlock new levels until you've built the Circus",
            "[11677]Vladivostok: You can't unlock new levels until you've built the Cable Railway",
            "[11678]Vladivostok: You can't unlock new levels until you've built the Golden Bridge",
            "[11679]Vladivostok: You can't unlock new levels until you've built the Opera Theater",
            "[11680]Vladivostok: You can't unlock new levels until you've built the Russian Bridge",
            "[11681]Vladivostok: You can't unlock new levels until you've built the Far Eastern State University",
            "[11682]Vladivostok: You can't unlock new levels until you've built the Voroshilov Gun Battery",
            "[11683]Vladivostok: You can't unlock new levels until you've built the Aquarium",
          };

     /// <summary>
     /// Six messages, [11942] to [11947], each prefixed 'Transilvania2: ', paired by index with
     /// Transilvania2BuildingNames and not with TransilvaniaBuildingHelperMessages.
     /// </summary>
     private static string[] Transilvania2BuildingHelperMessages = {
			"[11942]Transilvania2: You can't unlock new levels until you've built the The old cemetery",
			"[11943]Transilvania2: You can't unlock new levels until you've built the Witch's house",
			"[11944]Transilvania2: You can't unlock new levels until you've built the Invisible Man Lab",
			"[11945]Transilvania2: You can't unlock new levels until you've built the Frankenstein's House",
			"[11946]Transilvania2: You can't unlock new levels until you've built the Wolfman's Woods",
			"[11947]Transilvania2: You can't unlock new levels until you've built the Dracula's Castle"
		};

     /// <summary>
     /// Twelve Santa Fe messages, [12031] to [12042], one per site of SantaFeBuildingNames; High
     /// Road to Taos is last.
     /// </summary>
     private static string[] SantaFeBuildingHelperMessages = {
            "[12031]SantaFe: You can't unlock new levels until you've built the The Plaza",
            "[12032]SantaFe: You can't unlock new levels until you've built the Loretta Chapel",
            "[12033]SantaFe: You can't unlock new levels until you've built the Santa Fe Railyard Park",
            "[12034]SantaFe: You can't unlock new levels until you've built the Palace of the Governors",
            "[12035]SantaFe: You can't unlock new levels until you've built the Georgia O'Keefe Museum",
            "[12036]SantaFe: You can't unlock new levels until you've built the Wheelwright Museum",
            "[12037]SantaFe: You can't unlock new levels until you've built the Museum of International Folk Art",
            "[12038]SantaFe: You can't unlock new levels until you've built the Randall Bird Observatory Center",
            "[12039]SantaFe: You can't unlock new levels until you've built the San Miguel Chapel",
            "[12040]SantaFe: You can't unlock new levels until you've built the Santa Fe River Park",
            "[12041]SantaFe: You can't unlock new levels until you've built the Santa Fe Opera House",
            "[12042]SantaFe: You can't unlock new levels until you've built the High Road to Taos",
          };

     /// <summary>
     /// Twelve Abu Dhabi messages, [12209] to [12220], in the order of AbuDhabiBuildingNames;
     /// Sheikh Zayed Mosque is index 2.
     /// </summary>
     private static string[] AbuDhabiBuildingHelperMessages = {
            "[12209]AbuDhabi: You can't unlock new levels until you've built the Autodrome Yas Marina",
            "[12210]AbuDhabi: You can't unlock new levels until you've built the Aldar HQ Building",
            "[12211]AbuDhabi: You can't unlock new levels until you've built the Sheikh Zayed Mosque",
            "[12212]AbuDhabi: You can't unlock new levels until you've built the Sheikh Zayed Bridge",
            "[12213]AbuDhabi: You can't unlock new levels until you've built the Capital Gate",
            "[12214]AbuDhabi: You can't unlock new levels until you've built the Qasr Al Hosn",
            "[12215]AbuDhabi: You can't unlock new levels until you've built the Burj Marina",
            "[12216]AbuDhabi: You can't unlock new levels until you've built the Abu Dhabi Theatre",
            "[12217]AbuDhabi: You can't unlock new levels until you've built the The Landmark Tower",
            "[12218]AbuDhabi: You can't unlock new levels until you've built the Muhammed bin Zayed Stadium",
            "[12219]AbuDhabi: You can't unlock new levels until you've built the Ferrari World",
            "[12220]AbuDhabi: You can't unlock new levels until you've built the Yas Marina Hotel",
          };

     /// <summary>
     /// Twelve Copenhagen messages, [12398] to [12409], following CopenhagenBuildingNames; index 0
     /// names the H. C. Andersen Fairy-Tale House.
     /// </summary>
     private static string[] CopenhagenBuildingHelperMessages = {
            "[12398]Copenhagen: You can't unlock new levels until you've built the H. C. Andersen Fairy-Tale House",
            "[12399]Copenhagen: You can't unlock new levels until you've built the Copenhagen City Hall",
            "[12400]Copenhagen: You can't unlock new levels until you've built the Ny Carlsberg Glyptotek",
            "[12401]Copenhagen: You can't unlock new levels until you've built the Arken",
            "[12402]Copenhagen: You can't unlock new levels until you've built the Frederiksberg Slot",
            "[12403]Copenhagen: You can't unlock new levels until you've built the Bella Sky Hotel",
            "[12404]Copenhagen: You can't unlock new levels until you've built the Dome of Visions",
            "[12405]Copenhagen: You can't unlock new levels until you've built the Rosenborg",
            "[12406]Copenhagen: You can't unlock new levels until you've built the Christiansborg Slot",
            "[12407]Copenhagen: You can't unlock new levels until you've built the Copenhagen Opera House",
            "[12408]Copenhagen: You can't unlock new levels until you've built the Orto Botanico",
            "[12409]Copenhagen: You can't unlock new levels until you've built the Kastellet Fortress",
          };

     /// <summary>
     /// Six messages, [12570] to [12575], prefixed 'NorthPole2: ' and paired by index with
     /// NorthPole2BuildingNames, separate from NorthPoleBuildingHelperMessages.
     /// </summary>
     private static string[] NorthPole2BuildingHelperMessages = {
			"[12570]NorthPole2: You can't unlock new levels until you've built the Reindeer Farm",
			"[12571]NorthPole2: You can't unlock new levels until you've built the Sled Shop",
			"[12572]NorthPole2: You can't unlock new levels until you've built the Toy Train Junction",
			"[12573]NorthPole2: You can't unlock new levels until you've built the Bike Shop",
			"[12574]NorthPole2: You can't unlock new levels until you've built the Adopt-a-Bear Factory",
			"[12575]NorthPole2: You can't unlock new levels until you've built the Doll Factory"
		};

     /// <summary>
     /// Twelve Melbourne messages, [12676] to [12687], aligned with MelbourneBuildingNames; Royal
     /// Exhibition Building is index 9.
     /// </summary>
     private static string[] MelbourneBuildingHelperMessages = {
            "[12676]Melbourne: You can't unlock new levels until you've built the Eureka Tower",
            "[12677]Melbourne: You can't unlock new levels until you've built the Melbourne Recital Centre",
            "[12678]Melbourne: You can't unlock new levels until you've built the Sidney Myer Music Bowl",
            "[12679]Melbourne: You can't unlock new levels until you've built the AAMI Park",
            "[12680]Melbourne: You can't unlock new levels until you've built the St.Patrick's Cathedral",
            "[12681]Melbourne: You can't unlock new levels until you've built the Cooks' Cottage",
            "[12682]Melbourne: You can't unlock new levels until you've built the Arts Centre",
            "[12683]Melbourne: You can't unlock new levels until you've built the Parliament House",
            "[12684]Melbourne: You can't unlock new levels until you've built the Princess Theatre",
            "[12685]Melbourne: You can't unlock new levels until you've built the Royal Exhibition Building",
            "[12686]Melbourne: You can't unlock new levels until you've built the State Library of Victoria",
            "[12687]Melbourne: You can't unlock new levels until you've built the The Southern Star Melbourne",
          };

     /// <summary>
     /// Twelve Toronto messages, [12837] to [12848], one per site of TorontoBuildingNames at the
     /// same index; Casa Loma is index 10.
     /// </summary>
     private static string[] TorontoBuildingHelperMessages = {
            "[12837]Toronto: You can't unlock new levels until you've built the Hockey Hall Of Fame",
            "[12838]Toronto: You can't unlock new levels until you've built the Rogers Centre",
            "[12839]Toronto: You can't unlock new levels until you've built the CN Tower",
            "[12840]Toronto: You can't unlock new levels until you've built the St.Lawrence Market",
            "[12841]Toronto: You can't unlock new levels until you've built the Ed Mirvish Theatre",
            "[12842]Toronto: You can't unlock new levels until you've built the Ripley Aquarium",
            "[12843]Toronto: You can't unlock new levels until you've built the Royal Ontario Museum",
            "[12844]Toronto: You can't unlock new levels until you've built the Ontario Science Centre",
            "[12845]Toronto: You can't unlock new levels until you've built the Old City Hall",
            "[12846]Toronto: You can't unlock new levels until you've built the Eaton Centre",
            "[12847]Toronto: You can't unlock new levels until you've built the Casa Loma",
            "[12848]Toronto: You can't unlock new levels until you've built the Wonderland",
          };

     /// <summary>
     /// Twelve Miami messages, [12994] to [13005], following MiamiBuildingNames; Ocean Drive ends
     /// both.
     /// </summary>
     private static string[] MiamiBuildingHelperMessages = {
            "[12994]Miami: You can't unlock new levels until you've built the MiamiBeachConventionCenter",
            "[12995]Miami: You can't unlock new levels until you've built the Senior Fogs",
            "[12996]Miami: You can't unlock new levels until you've built the Freedom Tower",
            "[12997]Miami: You can't unlock new levels until you've built the Sun Life Stadium",
            "[12998]Miami: You can't unlock new levels until you've built the Miami Tower",
            "[12999]Miami: You can't unlock new levels until you've built the The Wolfsonian Museum",
            "[13000]Miami: You can't unlock new levels until you've built the Vizcaya Museum & Gardens",
            "[13001]Miami: You can't unlock new levels until you've built the Venetian Pool",
            "[13002]Miami: You can't unlock new levels until you've built the Coral Castle",
            "[13003]Miami: You can't unlock new levels until you've built the Gold Coast Railroad Museum",
            "[13004]Miami: You can't unlock new levels until you've built the Miami Seaquarium",
            "[13005]Miami: You can't unlock new levels until you've built the Ocean Drive",
          };

     /// <summary>
     /// Four Sweetheart Island messages, [13126] to [13129], matching SweetheartIslandBuildingNames
     /// by index.
     /// </summary>
     private static string[] SweetheartIslandBuildingHelperMessages = {
			"[13126]SweetheartIsland: You can't unlock new levels until you've built the Perfume Shop",
			"[13127]SweetheartIsland: You can't unlock new levels until you've built the Chocolate Shop",
			"[13128]SweetheartIsland: You can't unlock new levels until you've built the Rose Garden",
			"[13129]SweetheartIsland: You can't unlock new levels until you've built the Jewelry Store"
		};

     /// <summary>
     /// Twelve Beijing messages, [13189] to [13200], paired with BeijingBuildingNames; index 11
     /// names the Badaling section of the Great Wall of China.
     /// </summary>
     private static string[] BeijingBuildingHelperMessages = {
            "[13189]Beijing: You can't unlock new levels until you've built the Tiananmen Square",
            "[13190]Beijing: You can't unlock new levels until you've built the Temple of Heaven",
            "[13191]Beijing: You can't unlock new levels until you've built the Altar of the Century",
            "[13192]Beijing: You can't unlock new levels until you've built the Beijing Television Tower",
            "[13193]Beijing: You can't unlock new levels until you've built the National Grand Theatre",
            "[13194]Beijing: You can't unlock new levels until you've built the White Pagoda",
            "[13195]Beijing: You can't unlock new levels until you've built the Yonghegong Lama Temple",
            "[13196]Beijing: You can't unlock new levels until you've built the Forbidden City",
            "[13197]Beijing: You can't unlock new levels until you've built the Jianlou Tower",
            "[13198]Beijing: You can't unlock new levels until you've built the Water Cube",
            "[13199]Beijing: You can't unlock new levels until you've built the Beijing National Stadium",
            "[13200]Beijing: You can't unlock new levels until you've built the Badaling section of the Great Wall of China",
          };

     /// <summary>
     /// Four Ski Valley messages, [13319] to [13322], in the order of SkiValleyBuildingNames; Ski
     /// Lodge is index 3.
     /// </summary>
     private static string[] SkiValleyBuildingHelperMessages = {
			"[13319]SkiValley: You can't unlock new levels until you've built the Ski Rental",
			"[13320]SkiValley: You can't unlock new levels until you've built the Lift",
			"[13321]SkiValley: You can't unlock new levels until you've built the Warming Hut",
			"[13322]SkiValley: You can't unlock new levels until you've built the Ski Lodge"
		};

     /// <summary>
     /// Twelve Milan messages, [13381] to [13392], keeping the underscored names of
     /// MilanBuildingNames at the same indexes; Sforza_Castle is index 6.
     /// </summary>
     private static string[] MilanBuildingHelperMessages = {
            "[13381]Milan: You can't unlock new levels until you've built the Centro_Moda_Milano",
            "[13382]Milan: You can't unlock new levels until you've built the Palazzo_Dell_Arengario",
            "[13383]Milan: You can't unlock new levels until you've built the Ospedale_Maggiore",
            "[13384]Milan: You can't unlock new levels until you've built the Pirelli_Tower",
            "[13385]Milan: You can't unlock new levels until you've built the Santa_Maria_di_Rovenyano",
            "[13386]Milan: You can't unlock new levels until you've built the Poldi_Pezzoli_Museum",
            "[13387]Milan: You can't unlock new levels until you've built the Sforza_Castle",
            "[13388]Milan: You can't unlock new levels until you've built the Porta_Sempione",
            "[13389]Milan: You can't unlock new levels until you've built the San_Siro_Stadium",
            "[13390]Milan: You can't unlock new levels until you've built the Museum_LeonardodaVinci",
            "[13391]Milan: You can't unlock new levels until you've built the Santa_Maria_delle_Grazie",
            "[13392]Milan: You can't unlock new levels until you've built the Il_Duomo",
          };

     /// <summary>
     /// Four Serengeti Safari messages, [13512] to [13515], aligned by index with
     /// SerengetiSafariBuildingNames.
     /// </summary>
     private static string[] SerengetiSafariBuildingHelperMessages = {
			"[13512]SerengetiSafari: You can't unlock new levels until you've built the Hyena's Stage",
			"[13513]SerengetiSafari: You can't unlock new levels until you've built the Jiraffe's hut",
			"[13514]SerengetiSafari: You can't unlock new levels until you've built the Rhino's Tower",
			"[13515]SerengetiSafari: You can't unlock new levels until you've built the Leopard's Den"
		};

     /// <summary>
     /// Twelve Buenos Aires messages, [13577] to [13588], in the order of BuenosAiresBuildingNames;
     /// La Bombonera is index 7.
     /// </summary>
     private static string[] BuenosAiresBuildingHelperMessages = {
            "[13577]BuenosAires: You can't unlock new levels until you've built the Colon Theatre",
            "[13578]BuenosAires: You can't unlock new levels until you've built the Galileo Galilei Planetarium",
            "[13579]BuenosAires: You can't unlock new levels until you've built the Argentina National Library",
            "[13580]BuenosAires: You can't unlock new levels until you've built the Palace of Flowing Water",
            "[13581]BuenosAires: You can't unlock new levels until you've built the Puente de la Mujer",
            "[13582]BuenosAires: You can't unlock new levels until you've built the La Casa Rosada",
            "[13583]BuenosAires: You can't unlock new levels until you've built the Obselisk of Buenos Aires",
            "[13584]BuenosAires: You can't unlock new levels until you've built the La Bombonera",
            "[13585]BuenosAires: You can't unlock new levels until you've built the Buenos Aires Metropolitan Cathedral",
            "[13586]BuenosAires: You can't unlock new levels until you've built the Pissurno's Palace",
            "[13587]BuenosAires: You can't unlock new levels until you've built the Barolo Palace",
            "[13588]BuenosAires: You can't unlock new levels until you've built the Argentina National Congress",
          };

     /// <summary>
     /// Twelve Kyoto messages, [13720] to [13731], following KyotoBuildingNames; Ninomaru Castle
     /// ends both.
     /// </summary>
     private static string[] KyotoBuildingHelperMessages = {
            "[13720]Kyoto: You can't unlock new levels until you've built the Ginkaku-ji",
            "[13721]Kyoto: You can't unlock new levels until you've built the Nanzenji Temple",
            "[13722]Kyoto: You can't unlock new levels until you've built the Kiyomizu-dera",
            "[13723]Kyoto: You can't unlock new levels until you've built the Daigo-ji Temple Goju Tower",
            "[13724]Kyoto: You can't unlock new levels until you've built the Fushimi Inari Shrine",
            "[13725]Kyoto: You can't unlock new levels until you've built the Gion Kobu Kaburenjo Theater",
            "[13726]Kyoto: You can't unlock new levels until you've built the Ryozen Kannon",
            "[13727]Kyoto: You can't unlock new levels until you've built the The Museum of Kyoto",
            "[13728]Kyoto: You can't unlock new levels until you've built the Nishiki Market",
            "[13729]Kyoto: You can't unlock new levels until you've built the Kyoto Imperial Palace",
            "[13730]Kyoto: You can't unlock new levels until you've built the Togetsukyo bridge",
            "[13731]Kyoto: You can't unlock new levels until you've built the Ninomaru Castle",
          };

     /// <summary>
     /// Four Garden Party messages, [13839] to [13842], one per entry of GardenPartyBuildingNames
     /// at the same index.
     /// </summary>
     private static string[] GardenPartyBuildingHelperMessages = {
			"[13839]GardenParty: You can't unlock new levels until you've built the Tents",
			"[13840]GardenParty: You can't unlock new levels until you've built the Tables",
			"[13841]GardenParty: You can't unlock new levels until you've built the Playground",
			"[13842]GardenParty: You can't unlock new levels until you've built the Carousel"
		};

     /// <summary>
     /// Twelve Johannesburg messages, [13919] to [13930], paired by index with
     /// JohannesburgKeyBuildingNames; Ponte City is last.
     /// </summary>
     private static string[] JohannesburgKeyBuildingHelperMessages = {
            "[13919]Johannesburg: You can't unlock new levels until you've built the Orlando Power Station",
            "[13920]Johannesburg: You can't unlock new levels until you've built the Cradle of Humankind",
            "[13921]Johannesburg: You can't unlock new levels until you've built the Market Theatre",
            "[13922]Johannesburg: You can't unlock new levels until you've built the Apartheid Museum",
            "[13923]Johannesburg: You can't unlock new levels until you've built the Telkom Joburg Tower",
            "[13924]Johannesburg: You can't unlock new levels until you've built the University Of The Witwatersrand",
            "[13925]Johannesburg: You can't unlock new levels until you've built the Planetarium",
            "[13926]Johannesburg: You can't unlock new levels until you've built the Constitution Hill",
            "[13927]Johannesburg: You can't unlock new levels until you've built the Nelson Mandela Square",
            "[13928]Johannesburg: You can't unlock new levels until you've built the Johannesburg Zoo",
            "[13929]Johannesburg: You can't unlock new levels until you've built the Art Gallery",
            "[13930]Johannesburg: You can't unlock new levels until you've built the Ponte City",
          };

     /// <summary>
     /// Four BBQ Party messages, [14183] to [14186], matching BBQPartyKeyBuildingNames; the
     /// Barbecue pit opens both.
     /// </summary>
     private static string[] BBQPartyKeyBuildingHelperMessages = {
			"[14183]BBQParty: You can't unlock new levels until you've built the Barbecue pit",
			"[14184]BBQParty: You can't unlock new levels until you've built the Picnic Table",
			"[14185]BBQParty: You can't unlock new levels until you've built the Sand Castle",
			"[14186]BBQParty: You can't unlock new levels until you've built the Playground with swing sets"
		};

     /// <summary>
     /// Twelve Macau messages, [14063] to [14074], in the order of MacauKeyBuildingNames; Macau
     /// Tower is index 1.
     /// </summary>
     private static string[] MacauKeyBuildingHelperMessages = {
			"[14063]Macau: You can't unlock new levels until you've built the University of Macau",
			"[14064]Macau: You can't unlock new levels until you've built the Macau Tower",
			"[14065]Macau: You can't unlock new levels until you've built the Guia Fortress",
			"[14066]Macau: You can't unlock new levels until you've built the Church of Saint Joseph",
			"[14067]Macau: You can't unlock new levels until you've built the Mandarin's House",
			"[14068]Macau: You can't unlock new levels until you've built the A Ma Temple",
			"[14069]Macau: You can't unlock new levels until you've built the Dom Pedro V Theatre",
			"[14070]Macau: You can't unlock new levels until you've built the Venetian Macao",
			"[14071]Macau: You can't unlock new levels until you've built the Holy House of Mercy",
			"[14072]Macau: You can't unlock new levels until you've built the Fortaleza do Monte",
			"[14073]Macau: You can't unlock new levels until you've built the Casa Gardens",
			"[14074]Macau: You can't unlock new levels until you've built the Ruins of St. Paul's",
		};

     /// <summary>
     /// Twelve Dubrovnik messages, [14266] to [14277], following DubrovnikKeyBuildingNames; Fort
     /// Lovrijenac ends both.
     /// </summary>
     private static string[] DubrovnikKeyBuildingHelperMessages = {
			"[14266]Dubrovnik: You can't unlock new levels until you've built the Pile Gate",
			"[14267]Dubrovnik: You can't unlock new levels until you've built the Minceta Fortress",
			"[14268]Dubrovnik: You can't unlock new levels until you've built the Cable Car",
			"[14269]Dubrovnik: You can't unlock new levels until you've built the Sponza Palace",
			"[14270]Dubrovnik: You can't unlock new levels until you've built the Bell Tower",
			"[14271]Dubrovnik: You can't unlock new levels until you've built the Rector's Palace",
			"[14272]Dubrovnik: You can't unlock new levels until you've built the Virgin Mary Ascension Cathedral",
			"[14273]Dubrovnik: You can't unlock new levels until you've built the Church of Saint Blaise",
			"[14274]Dubrovnik: You can't unlock new levels until you've built the Franciscan Monastery",
			"[14275]Dubrovnik: You can't unlock new levels until you've built the Onophrian Fountain",
			"[14276]Dubrovnik: You can't unlock new levels until you've built the Fort Bokar",
			"[14277]Dubrovnik: You can't unlock new levels until you've built the Fort Lovrijenac"
		};

     /// <summary>
     /// Four Space Camp messages, [14384] to [14387], aligned by index with
     /// SpaceCampKeyBuildingNames.
     /// </summary>
     private static string[] SpaceCampKeyBuildingHelperMessages = {
			"[14384]SpaceCamp: You can't unlock new levels until you've built the Underwater training area",
			"[14385]SpaceCamp: You can't unlock new levels until you've built the Gravity chair",
			"[14386]SpaceCamp: You can't unlock new levels until you've built the Re-entry Trainer",
			"[14387]SpaceCamp: You can't unlock new levels until you've built the Mission control room"
		};

     /// <summary>
     /// Twelve Nashville messages, [14446] to [14457], one per site of NashvilleKeyBuildingNames;
     /// Grand Ole Opry House is index 11.
     /// </summary>
     private static string[] NashvilleKeyBuildingHelperMessages = {
            "[14446]Nashville: You can't unlock new levels until you've built the Belle Meade Plantation",
            "[14447]Nashville: You can't unlock new levels until you've built the The Nashville Parthenon",
            "[14448]Nashville: You can't unlock new levels until you've built the Fontanel Mansion",
            "[14449]Nashville: You can't unlock new levels until you've built the First Tennessee Park",
            "[14450]Nashville: You can't unlock new levels until you've built the Nashville War Memorial Auditorium",
            "[14451]Nashville: You can't unlock new levels until you've built the Hermitage Hotel",
            "[14452]Nashville: You can't unlock new levels until you've built the Ryman Auditorium",
            "[14453]Nashville: You can't unlock new levels until you've built the Country Music Hall of Fame and Museum",
            "[14454]Nashville: You can't unlock new levels until you've built the Historic RCA Studio B",
            "[14455]Nashville: You can't unlock new levels until you've built the Lane Motor Museum",
            "[14456]Nashville: You can't unlock new levels until you've built the John Seigenthaler Pedestrian Bridge",
            "[14457]Nashville: You can't unlock new levels until you've built the Grand Ole Opry House",
          };

     /// <summary>
     /// Twelve Florence messages, [14599] to [14610], paired by position with
     /// FlorenceKeyBuildingNames; Galleria degli Uffizi is index 6.
     /// </summary>
     private static string[] FlorenceKeyBuildingHelperMessages = {
            "[14599]Florence: You can't unlock new levels until you've built the Santa Maria del Fiore",
            "[14600]Florence: You can't unlock new levels until you've built the Battistero",
            "[14601]Florence: You can't unlock new levels until you've built the Church of Santa Maria Novella",
            "[14602]Florence: You can't unlock new levels until you've built the Cappelle Medicee",
            "[14603]Florence: You can't unlock new levels until you've built the Ponte Vecchio",
            "[14604]Florence: You can't unlock new levels until you've built the Mercato Centrale",
            "[14605]Florence: You can't unlock new levels until you've built the Galleria degli Uffizi",
            "[14606]Florence: You can't unlock new levels until you've built the Palazzo Vecchio",
            "[14607]Florence: You can't unlock new levels until you've built the Giardino Bardini",
            "[14608]Florence: You can't unlock new levels until you've built the Palazzo Pitti",
            "[14609]Florence: You can't unlock new levels until you've built the Museo di San Marco",
            "[14610]Florence: You can't unlock new levels until you've built the Torre di San Niccol01",
          };

     /// <summary>
     /// Twelve Seattle messages, [14765] to [14776], the highest-numbered table here, in the order
     /// of SeattleKeyBuildingNames; Fisherman's Terminal ends both.
     /// </summary>
     private static string[] SeattleKeyBuildingHelperMessages = {
			"[14765]Seattle: You can't unlock new levels until you've built the Starbucks Headquarters",
			"[14766]Seattle: You can't unlock new levels until you've built the Museum of Flight",
			"[14767]Seattle: You can't unlock new levels until you've built the King Street Station",
			"[14768]Seattle: You can't unlock new levels until you've built the DalriVel office at the Old Maritime Building",
			"[14769]Seattle: You can't unlock new levels until you've built the Seattle Great Wheel",
			"[14770]Seattle: You can't unlock new levels until you've built the Smith Tower",
			"[14771]Seattle: You can't unlock new levels until you've built the MoPop",
			"[14772]Seattle: You can't unlock new levels until you've built the Key Arena",
			"[14773]Seattle: You can't unlock new levels until you've built the Pacific Science Center",
			"[14774]Seattle: You can't unlock new levels until you've built the Monorail",
			"[14775]Seattle: You can't unlock new levels until you've built the Gasworks Park",
			"[14776]Seattle: You can't unlock new levels until you've built the Fisherman's Terminal"
		};



		/// <summary>
		/// Holds a single icon path under the Sydney level's Data/StoryAni folder, so the only
		/// valid index is 0. Unlike the name and message tables, icon entries carry no bracketed
		/// number.
		/// </summary>
		private static string[] SydneyCollectibleIcons = {
			"Game/Levels/Sydney/Data/StoryAni/LightHouseLensBig"
		};

		/// <summary>
		/// Three icon paths. The first is a GreenGem resource outside any level folder; the other
		/// two sit under Levels/Tokyo/Data/StoryAni.
		/// </summary>
		private static string[] TokyoCollectibleIcons = {
			"Game/ResourceBuildings/GreenGem/GemShardBig",
			"Game/Levels/Tokyo/Data/StoryAni/TrainWagonBig",
			"Game/Levels/Tokyo/Data/StoryAni/RobotDetailBig"
		};

		/// <summary>
		/// Three paths laid out like TokyoCollectibleIcons. Index 0 is the same GreenGem path,
		/// while indexes 1 and 2 name the same files under Levels/TokyoNew/Data/MapStuff instead of
		/// Levels/Tokyo/Data/StoryAni.
		/// </summary>
		private static string[] TokyoNewCollectibleIcons = {
			"Game/ResourceBuildings/GreenGem/GemShardBig",
			"Game/Levels/TokyoNew/Data/MapStuff/TrainWagonBig",
			"Game/Levels/TokyoNew/Data/MapStuff/RobotDetailBig"
		};

		/// <summary>
		/// Three paths: the GreenGem shard first, then two files under
		/// Levels/Shanghai/Data/StoryAni. The ten-entry ShanghaiCollectibleIcons further down uses
		/// a different level folder, Levels/ShanghaiTrue.
		/// </summary>
		private static string[] CN_ShanghaiCollectibleIcons = {
			"Game/ResourceBuildings/GreenGem/GemShardBig",
			"Game/Levels/Shanghai/Data/StoryAni/Scale",
			"Game/Levels/Shanghai/Data/StoryAni/SpotLight"
		};

		/// <summary>
		/// Five icon paths under Levels/SanFrancisco/Data/StoryAni, indexes 0 to 4.
		/// </summary>
		private static string[] SanFranciscoCollectibleIcons = {
			"Game/Levels/SanFrancisco/Data/StoryAni/PaintBank",
			"Game/Levels/SanFrancisco/Data/StoryAni/GasTank",
			"Game/Levels/SanFrancisco/Data/StoryAni/AirTank",
			"Game/Levels/SanFrancisco/Data/StoryAni/GoldKey",
			"Game/Levels/SanFrancisco/Data/StoryAni/Pipe"
		};

		/// <summary>
		/// Ten icon paths under Levels/NewYork/Data/StoryAni. Index 3 is a GemShardBig file in this
		/// city's own folder rather than the GreenGem path the Tokyo and CN_Shanghai tables use.
		/// </summary>
		private static string[] NewYorkCollectibleIcons = {
			"Game/Levels/NewYork/Data/StoryAni/Flower", 
			"Game/Levels/NewYork/Data/StoryAni/Book", 
			"Game/Levels/NewYork/Data/StoryAni/Painting",
			"Game/Levels/NewYork/Data/StoryAni/GemShardBig",
			"Game/Levels/NewYork/Data/StoryAni/Script", 
			"Game/Levels/NewYork/Data/StoryAni/Lamp", 
			"Game/Levels/NewYork/Data/StoryAni/Necklace", 
			"Game/Levels/NewYork/Data/StoryAni/Coin", 
			"Game/Levels/NewYork/Data/StoryAni/Dollar", 
			"Game/Levels/NewYork/Data/StoryAni/Frog" 
		};

		/// <summary>
		/// Ten icon paths under Levels/Paris/Data/StoryAni. File names are used as written,
		/// including suffixes such as Scissors00 and GlassesM.
		/// </summary>
		private static string[] ParisCollectibleIcons = {
			"Game/Levels/Paris/Data/StoryAni/MimeBall", 
			"Game/Levels/Paris/Data/StoryAni/PaintTube", 
			"Game/Levels/Paris/Data/StoryAni/Collar", 
			"Game/Levels/Paris/Data/StoryAni/Paper", 
			"Game/Levels/Paris/Data/StoryAni/Magazine", 
			"Game/Levels/Paris/Data/StoryAni/Scissors00", 
			"Game/Levels/Paris/Data/StoryAni/Bubble", 
			"Game/Levels/Paris/Data/StoryAni/GlassesM", 
			"Game/Levels/Paris/Data/StoryAni/Chocolate", 
			"Game/Levels/Paris/Data/StoryAni/Petard"
		};

		/// <summary>
		/// Ten paths under Levels/London/Data/StoryAni; the comma after the last entry adds no
		/// element.
		/// </summary>
		private static string[] LondonCollectibleIcons = {
			"Game/Levels/London/Data/StoryAni/Pin",
			"Game/Levels/London/Data/StoryAni/RareButterlfy",
			"Game/Levels/London/Data/StoryAni/Button",
			"Game/Levels/London/Data/StoryAni/GrayCoat",
			"Game/Levels/London/Data/StoryAni/BowlerHat",
			"Game/Levels/London/Data/StoryAni/Rings",
			"Game/Levels/London/Data/StoryAni/Wool01",
			"Game/Levels/London/Data/StoryAni/Rivet",
			"Game/Levels/London/Data/StoryAni/Crackers",
			"Game/Levels/London/Data/StoryAni/Spikes",
		};

		/// <summary>
		/// Ten paths under Levels/Rome/Data/StoryAni, indexes 0 to 9, String first and Tambourine
		/// last.
		/// </summary>
		private static string[] RomeCollectibleIcons = {
			"Game/Levels/Rome/Data/StoryAni/String",
			"Game/Levels/Rome/Data/StoryAni/Incense",
			"Game/Levels/Rome/Data/StoryAni/Shield",
			"Game/Levels/Rome/Data/StoryAni/BayLeaves",
			"Game/Levels/Rome/Data/StoryAni/Bird",
			"Game/Levels/Rome/Data/StoryAni/Ring",
			"Game/Levels/Rome/Data/StoryAni/Spear",
			"Game/Levels/Rome/Data/StoryAni/Paddle",
			"Game/Levels/Rome/Data/StoryAni/Kiss",
			"Game/Levels/Rome/Data/StoryAni/Tambourine",
		};

		/// <summary>
		/// Ten paths under Levels/Berlin/Data/StoryAni, Slippers at index 0 through PlasticShields
		/// at index 9.
		/// </summary>
		private static string[] BerlinCollectibleIcons = {
			"Game/Levels/Berlin/Data/StoryAni/Slippers",
			"Game/Levels/Berlin/Data/StoryAni/Earplugs",
			"Game/Levels/Berlin/Data/StoryAni/ShoulderStraps",
			"Game/Levels/Berlin/Data/StoryAni/Programs",
			"Game/Levels/Berlin/Data/StoryAni/Gloves",
			"Game/Levels/Berlin/Data/StoryAni/Ties",
			"Game/Levels/Berlin/Data/StoryAni/Goggles",
			"Game/Levels/Berlin/Data/StoryAni/Booklets",
			"Game/Levels/Berlin/Data/StoryAni/GauzeMasks",
			"Game/Levels/Berlin/Data/StoryAni/PlasticShields",
		};

		/// <summary>
		/// Ten paths under Levels/NewOrleans/Data/StoryAny, a folder name that differs from the
		/// StoryAni used by most other icon tables here.
		/// </summary>
		private static string[] NewOrleansCollectibleIcons = {
			"Game/Levels/NewOrleans/Data/StoryAny/Valve", 
			"Game/Levels/NewOrleans/Data/StoryAny/Beads",
			"Game/Levels/NewOrleans/Data/StoryAny/Nails",
			"Game/Levels/NewOrleans/Data/StoryAny/Button",
			"Game/Levels/NewOrleans/Data/StoryAny/MusicSheet",
			"Game/Levels/NewOrleans/Data/StoryAny/Chain",
			"Game/Levels/NewOrleans/Data/StoryAny/ClothBag",
			"Game/Levels/NewOrleans/Data/StoryAny/Coins",
			"Game/Levels/NewOrleans/Data/StoryAny/Pin",
			"Game/Levels/NewOrleans/Data/StoryAny/Packets",
		};

		/// <summary>
		/// Ten paths under Levels/Barcelona/Data/StoryAni, Ball at index 0 through Hat at index 9.
		/// </summary>
		private static string[] BarcelonaCollectibleIcons = {
			"Game/Levels/Barcelona/Data/StoryAni/Ball",
			"Game/Levels/Barcelona/Data/StoryAni/Blower",
			"Game/Levels/Barcelona/Data/StoryAni/Banderillas",
			"Game/Levels/Barcelona/Data/StoryAni/Brush",
			"Game/Levels/Barcelona/Data/StoryAni/Blossom",
			"Game/Levels/Barcelona/Data/StoryAni/Blank",
			"Game/Levels/Barcelona/Data/StoryAni/Blanket",
			"Game/Levels/Barcelona/Data/StoryAni/Tube",
			"Game/Levels/Barcelona/Data/StoryAni/Pearl",
			"Game/Levels/Barcelona/Data/StoryAni/Hat",
		};

		/// <summary>
		/// Ten paths under Levels/ShanghaiTrue/Data/StoryAni, a different level folder from the
		/// Levels/Shanghai used by CN_ShanghaiCollectibleIcons.
		/// </summary>
		private static string[] ShanghaiCollectibleIcons = {
			"Game/Levels/ShanghaiTrue/Data/StoryAni/Barrel", 
			"Game/Levels/ShanghaiTrue/Data/StoryAni/Basket",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/Dozer",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/PandaBall2",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/DragonChest",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/PandaBaby4",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/Checkers",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/Nefrit1",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/Colar",
			"Game/Levels/ShanghaiTrue/Data/StoryAni/BoStick",
		};

		/// <summary>
		/// Ten paths under Levels/LosAngeles/Data/StoryAni, Sails at index 0 through Diamonds at
		/// index 9.
		/// </summary>
		private static string[] LosAngelesCollectibleIcons = {
			"Game/Levels/LosAngeles/Data/StoryAni/Sails",
			"Game/Levels/LosAngeles/Data/StoryAni/SafetyRings",
			"Game/Levels/LosAngeles/Data/StoryAni/CannonBalls",
			"Game/Levels/LosAngeles/Data/StoryAni/Perfume",
			"Game/Levels/LosAngeles/Data/StoryAni/Binocular",
			"Game/Levels/LosAngeles/Data/StoryAni/Statuettes",
			"Game/Levels/LosAngeles/Data/StoryAni/WheelNuts",
			"Game/Levels/LosAngeles/Data/StoryAni/IceCream",
			"Game/Levels/LosAngeles/Data/StoryAni/Stickers",
			"Game/Levels/LosAngeles/Data/StoryAni/Diamonds",
		};

		/// <summary>
		/// Ten paths under Levels/Seoul/Data/StoryAni, Book at index 0 through Dove at index 9.
		/// </summary>
		private static string[] SeoulCollectibleIcons = {
			"Game/Levels/Seoul/Data/StoryAni/Book",
			"Game/Levels/Seoul/Data/StoryAni/Magnet",
			"Game/Levels/Seoul/Data/StoryAni/Flute",
			"Game/Levels/Seoul/Data/StoryAni/Chip",
			"Game/Levels/Seoul/Data/StoryAni/GreetingCard",
			"Game/Levels/Seoul/Data/StoryAni/Bergstock",
			"Game/Levels/Seoul/Data/StoryAni/Glasses",
			"Game/Levels/Seoul/Data/StoryAni/Helmet",
			"Game/Levels/Seoul/Data/StoryAni/Scarf",
			"Game/Levels/Seoul/Data/StoryAni/Dove",
		};

		/// <summary>
		/// Ten paths under Levels/Havana/Data/StoryAni, Mouthguards at index 0 through Paper at
		/// index 9.
		/// </summary>
		private static string[] HavanaCollectibleIcons = {
			"Game/Levels/Havana/Data/StoryAni/Mouthguards",
			"Game/Levels/Havana/Data/StoryAni/BaseballHats",
			"Game/Levels/Havana/Data/StoryAni/Cups ",
			"Game/Levels/Havana/Data/StoryAni/BoxerGloves",
			"Game/Levels/Havana/Data/StoryAni/Typewriter",
			"Game/Levels/Havana/Data/StoryAni/ChampionBelts",
			"Game/Levels/Havana/Data/StoryAni/Baseballs",
			"Game/Levels/Havana/Data/StoryAni/IicePieces",
			"Game/Levels/Havana/Data/StoryAni/Newspapers",
			"Game/Levels/Havana/Data/StoryAni/Paper",
		};

          /// <summary>
          /// Ten paths under Levels/RioDeJaneiro/Data/StoryAni, Bottles at index 0 through
          /// SoccerBalls at index 9.
          /// </summary>
          private static string[] RioDeJaneiroCollectibleIcons = {
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Bottles",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Coins",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Feathers",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Drums",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Guitars",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Sticks",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Diving",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/SoccerBoots",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/Flippers",
            "Game/Levels/RioDeJaneiro/Data/StoryAni/SoccerBalls",
		};

          /// <summary>
          /// Ten paths under Levels/stPetersburg/Data/StoryAni, with the folder name starting in
          /// lower case. This table's name says SaintPetersburg, while the name and message tables
          /// say StPetersburg.
          /// </summary>
          private static string[] SaintPetersburgCollectibleIcons = {
            "Game/Levels/stPetersburg/Data/StoryAni/Cakes",
            "Game/Levels/stPetersburg/Data/StoryAni/Ribbons",
            "Game/Levels/stPetersburg/Data/StoryAni/Ropes",
            "Game/Levels/stPetersburg/Data/StoryAni/Samovars",
            "Game/Levels/stPetersburg/Data/StoryAni/BalletShoes",
            "Game/Levels/stPetersburg/Data/StoryAni/Bells",
            "Game/Levels/stPetersburg/Data/StoryAni/Balalaikas",
            "Game/Levels/stPetersburg/Data/StoryAni/Handkerchiefs",
            "Game/Levels/stPetersburg/Data/StoryAni/BalletSkirts",
            "Game/Levels/stPetersburg/Data/StoryAni/Props",
		};

          /// <summary>
          /// Ten paths under Levels/MexicoCity/Data/StoryAni, several with numbered file names such
          /// as Jewelry03 and Marionetas01.
          /// </summary>
          private static string[] MexicoCityCollectibleIcons = {
            "Game/Levels/MexicoCity/Data/StoryAni/Jewelry03",
            "Game/Levels/MexicoCity/Data/StoryAni/PaintedWooden",
            "Game/Levels/MexicoCity/Data/StoryAni/MayanCalendars02",
            "Game/Levels/MexicoCity/Data/StoryAni/Marionetas01",
            "Game/Levels/MexicoCity/Data/StoryAni/PanamaHats01",
            "Game/Levels/MexicoCity/Data/StoryAni/String",
            "Game/Levels/MexicoCity/Data/StoryAni/Chocolate",
            "Game/Levels/MexicoCity/Data/StoryAni/BlocksOfSilver",
            "Game/Levels/MexicoCity/Data/StoryAni/Bowl",
            "Game/Levels/MexicoCity/Data/StoryAni/LeatherBelts",
		};

          /// <summary>
          /// Ten paths under Levels/CapeTown/Data/StoryAni. Each file name is a character name with
          /// a two-digit number, and some contain an ampersand, which is an ordinary character in a
          /// C# string.
          /// </summary>
          private static string[] CapeTownCollectibleIcons = {
			"Game/Levels/CapeTown/Data/StoryAni/NaturalistScientist03",
			"Game/Levels/CapeTown/Data/StoryAni/UniversityStudent01",
			"Game/Levels/CapeTown/Data/StoryAni/Wendy&Sean03",
			"Game/Levels/CapeTown/Data/StoryAni/NaturalistScientist01",
			"Game/Levels/CapeTown/Data/StoryAni/Wendy&Sean04",
			"Game/Levels/CapeTown/Data/StoryAni/TeenageGirl07",
			"Game/Levels/CapeTown/Data/StoryAni/SafariGuide03",
			"Game/Levels/CapeTown/Data/StoryAni/UniversityStudent04",
			"Game/Levels/CapeTown/Data/StoryAni/TeenageGirl03",
			"Game/Levels/CapeTown/Data/StoryAni/Wendy&Sean07",
		};

          /// <summary>
          /// Ten paths under Levels/Tahiti/Data/StoryAni, each a character name with a two-digit
          /// number, TahitianMaleSurfer04 at index 0 through MarriedCouple07 at index 9.
          /// </summary>
          private static string[] TahitiCollectibleIcons = {
              "Game/Levels/Tahiti/Data/StoryAni/TahitianMaleSurfer04",
              "Game/Levels/Tahiti/Data/StoryAni/YoungTahitianFemaleDressedInTraditionalGarb02",
              "Game/Levels/Tahiti/Data/StoryAni/TahitianFemaleSwimmer07",
              "Game/Levels/Tahiti/Data/StoryAni/TahitianMaleSurfer02",
              "Game/Levels/Tahiti/Data/StoryAni/YoungTahitianFemaleDressedInTraditionalGarb03",
              "Game/Levels/Tahiti/Data/StoryAni/MarriedCouple08",
              "Game/Levels/Tahiti/Data/StoryAni/TahitianFemaleSwimmer04",
              "Game/Levels/Tahiti/Data/StoryAni/MarriedCouple11",
              "Game/Levels/Tahiti/Data/StoryAni/TahitianMaleSurfer05",
              "Game/Levels/Tahiti/Data/StoryAni/MarriedCouple07",
          };
	}
}
