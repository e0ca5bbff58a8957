/*
 * Maps each City value to fixed text and settings for boat arrivals, resource and gift alerts,
 * boat skip prices and the share icon of a completed level. The two large switch methods return a
 * fixed tagged string per city and throw NotImplementedForCityException for any city without an
 * arm. The gift alert instead fills one localized template with the city's localization name. Boat
 * travel time and skip price read The.Config, and the skip price falls back to a default when the
 * city has no entry of its own. The share-icon method picks a folder and file number from the
 * numeric tag of a level's success message, with Berlin handled through the level's extraAnimation
 * field.
 */
using System.Linq;
using Lime;
using Yuzu;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Returns the arrival text for a boat coming from this city as a raw tagged literal;
		/// nothing in this method localizes or formats it, so any translation has to happen where
		/// the returned string is used.
		/// </summary>
		public static string BoatFromThereHasArrivedMessage(this City city)
		{
			// Cities with no arm here reach the discard arm and throw
			// NotImplementedForCityException carrying that city, so callers may only pass listed
			// cities; this includes Transilvania, NorthPole, Cancun and EasterBunnyIsland, which
			// the resources switch below does list. The SaintPetersburg arm joins three literals,
			// which C# treats as one constant string, identical to writing the text whole.
			return city switch
			{
				City.Sydney => "[1031]Boat from Sydney has arrived!",
				City.Tokyo => "[1032]Boat from Tokyo has arrived!",
				City.SanFrancisco => "[1033]Boat from San Francisco has arrived!",
				City.NewYork => "[1034]Boat from New York has arrived!",
				City.Paris => "[1132]Boat from Paris has arrived!",
				City.London => "[1310]Boat from London has arrived!",
				City.Rome => "[1500]Boat from Rome has arrived!",
				City.Berlin => "[1843]Boat from Berlin has arrived!",
				City.NewOrleans => "[2052]Boat from NewOrleans has arrived!",
				City.Barcelona => "[2226]Boat from Barcelona has arrived!",
				City.Shanghai => "[1670]Boat from Shanghai has arrived!",
				City.LosAngeles => "[2444]Boat from Los Angeles has arrived!",
				City.Seoul => "[2779]Boat from Seoul has arrived!",
				City.Havana => "[2815]Boat from Havana has arrived!",
				City.RioDeJaneiro => "[2997]Boat from Rio De Janeiro has arrived!",
				City.SaintPetersburg => "[3342]Boat from " + "St. Petersburg" + " has arrived!",
				City.MexicoCity => "[3501]Boat from Mexico City has arrived!",
				City.CapeTown => "[3536]Boat from Cape Town has arrived!",
				City.Budapest => "[3881]Boat from Budapest has arrived!",
				City.Tahiti => "[4089]Boat from Tahiti has arrived!",
				City.Cairo => "[4272]Boat from Cairo has arrived!",
				City.Dubai => "[4542]Boat from Dubai has arrived!",
				City.Marrakech => "[4543]Boat from Marrakech has arrived!",
				City.Bangkok => "[4881]Boat from Bangkok has arrived!",
				City.Istanbul => "[5060]Boat from Istanbul has arrived!",
				City.Athens => "[5238]Boat from Athens has arrived!",
				City.Amsterdam => "[5417]Boat from Amsterdam has arrived!",
				City.Hawaii => "[5607]Boat from Hawaii has arrived!",
				City.HongKong => "[5790]Boat from Hong Kong has arrived!",
				City.Singapore => "[5962]Boat from Singapore has arrived!",
				City.NewDelhi => "[6150]Boat from New Delhi has arrived!",
				City.Prague => "[6331]Boat from Prague has arrived!",
				City.Venice => "[6523]Boat from Venice has arrived!",
				City.Moscow => "[6712]Boat from Moscow has arrived!",
				City.Monaco => "[6901]Boat from Monaco has arrived!",
				City.Queenstown => "[7080]Boat from Queenstown has arrived!",
				City.Edinburgh => "[7742]Boat from Edinburgh has arrived!",
				City.Montreal => "[7441]Boat from Montreal has arrived!",
				City.Manila => "[7259]Boat from Manila has arrived!",
				City.Maldives => "[7925]Boat from Maldives has arrived!",
				City.Vienna => "[8281]Boat from Vienna has arrived!",
				City.Kathmandu => "[8459]Boat from Kathmandu has arrived!",
				City.Munich => "[8641]Boat from Munich has arrived!",
				City.KualaLumpur => "[8820]Boat from Kuala Lumpur has arrived!",
				City.SiemReap => "[9027]Boat from Siem Reap has arrived!",
				City.Hanoi => "[9028]Boat from Hanoi has arrived!",
				City.Lisbon => "[9365]Boat from Lisbon has arrived!",
				City.Stockholm => "[9618]Boat from Stockholm has arrived!",
				City.Dublin => "[9814]Boat from Dublin has arrived!",
				City.Casablanca => "[10049]Boat from Casablanca has arrived!",
				City.Amman => "[10233]Boat from Amman has arrived!",
				City.Bogota => "[10476]Boat from Bogota has arrived!",
				City.Cannes => "[10653]Boat from Cannes has arrived!",
				City.Vancouver => "[10962]Boat from Vancouver has arrived!",
				City.Boston => "[11262]Boat from Boston has arrived!",
				City.Lima => "[11499]Boat from Lima has arrived!",
				City.Vladivostok => "[11688]Boat from Vladivostok has arrived!",
				City.SantaFe => "[12045]Boat from Santa Fe has arrived!",
				City.AbuDhabi => "[12225]Boat from Abu Dhabi has arrived!",
				City.Copenhagen => "[12413]Boat from Copenhagen has arrived!",
				City.Melbourne => "[12692]Boat from Melbourne has arrived!",
				City.Toronto => "[12851]Boat from Toronto has arrived!",
				City.Miami => "[13010]Boat from Miami has arrived!",
				City.Beijing => "[13205]Boat from Beijing has arrived!",
				City.Milan => "[13397]Boat from Milan has arrived!",
				City.BuenosAires => "[13593]Boat from Buenos Aires has arrived",
				City.Kyoto => "[13736]Boat from Kyoto has arrived",
				City.Johannesburg => "[13935]Boat from Johannesburg has arrived",
				City.Macau => "[14079]Boat from Macau has arrived",
				City.Dubrovnik => "[14282]Boat from Dubrovnik has arrived",
				City.Nashville => "[14462]Boat from Nashville has arrived",
				City.Florence => "[14615]Boat from Florence has arrived",
				City.Seattle => "[14781]Boat from Seattle has arrived",
				City.SaoPaulo => "[14900]Boat from Sao Paulo has arrived",
				City.Reykjavik => "[15057]Boat from Reykjavik has arrived",
				City.Ulaanbaatar => "[15255]Boat from Ulaanbaatar has arrived",
				City.Chicago => "[15404]Boat from Chicago has arrived",
				City.Minsk => "[15622]Boat from Minsk has arrived",
				City.Mumbai => "[15746]Boat from Mumbai has arrived",
				City.Luxembourg => "[15902]Boat from Luxembourg has arrived",
				City.PhnomPenh => "[16065]Boat from Phnom Penh has arrived",
				City.Chengdu => "[16203]Boat from Chengdu has arrived",
				City.Austin => "[16358]Boat from Austin has arrived",
				City.Novosibirsk => "[16510]Boat from Novosibirsk has arrived",
				City.Merida => "[16747]Boat from Merida has arrived",
				City.Brisbane => "[16891]Boat from Brisbane has arrived",
				City.Philadelphia => "[17016]Boat from Philadelphia has arrived",
				City.Tashkent => "[17228]Boat from Tashkent has arrived",
				City.Nairobi => "[17354]Boat from Nairobi has arrived",
				City.Hyderabad => "[17499]Boat from Hyderabad has arrived",
				City.PanamaCity => "[17663]Boat from Panama City has arrived",
				City.Quebec => "[17820]Boat from Quebec has arrived",
				City.Wellington => "[17973]Boat from Wellington has arrived",
				City.Quito => "[18147]Boat from Quito has arrived",
				City.York => "[18263]Boat from York has arrived",
				City.Anchorage => "[18443]Boat from Anchorage has arrived",
				City.Tallinn => "[18444]Boat from Tallinn has arrived",
				City.Alexandria => "[18753]Boat from Alexandria has arrived",
				City.Madrid => "[18926]Boat from Madrid has arrived",
				City.KeyWest => "[19115]Boat from Key West has arrived",
				City.Kyiv => "[19235]Boat from Kyiv has arrived",
				City.Antananarivo => "[19432]Boat from Antananarivo has arrived",
				City.StLouis => "[19581]Boat from St Louis has arrived",
				City.Valletta => "[19779]Boat from Valletta has arrived",
				City.Jakarta => "[19921]Boat from Jakarta has arrived",
				City.Santiago => "[20047]Boat from Santiago has arrived",
				City.Atlanta => "[20206]Boat from Atlanta has arrived",
				City.Oslo => "[20356]Boat from Oslo has arrived",
				City.Kazan => "[20512]Boat from Kazan has arrived",
				City.Salvador => "[20658]Boat from Salvador has arrived",
				City.Cardiff => "[20881]Boat from Cardiff has arrived",
				City.NizhnyNovgorod => "[21039]Boat from Nizhny Novgorod has arrived",
				City.Minneapolis => "[21249]Boat from Minneapolis has arrived",
				City.PortLouis => "[21362]Boat from Port Louis has arrived",
				City.ChiangMai => "[21482]Boat from Chiang Mai has arrived",
				City.Edmonton => "[21630]Boat from Edmonton has arrived",
				City.Denver => "[21746]Boat from Denver has arrived",
				City.Pretoria => "[21926]Boat from Pretoria has arrived",
				City.Vilnius => "[22047]Boat from Vilnius has arrived",
				City.Brasilia => "[22165]Boat from Brasilia has arrived",
				City.DarEsSalaam => "[22292]Boat from Dar Es Salaam has arrived",
				City.Bucharest => "[22408]Boat from Bucharest has arrived",
				City.Durban => "[22585]Boat from Durban has arrived",
				City.LaPaz => "[22740]Boat from La Paz has arrived",
				City.Dallas => "[22971]Boat from Dallas has arrived",
				City.Kampala => "[23134]Boat from Kampala has arrived",
				City.Perth => "[23268]Boat from Perth has arrived",
				City.Warsaw => "[23437]Boat from Warsaw has arrived",
				City.Houston => "[23589]Boat from Houston has arrived",
				City.Montevideo => "[23711]Boat from Montevideo has arrived",
				City.Calgary => "[23824]Boat from Calgary has arrived",
				City.Zurich => "[24063]Boat from Zurich has arrived",
				City.Monterrey => "[24215]Boat from Monterrey has arrived",
				City.Detroit => "[24368]Boat from Detroit has arrived",
				City.GqeberhaFormerPortElizabeth => "[24487]Boat from Gqeberha Former Port Elizabeth has arrived",
				City.Bratislava => "[24712]Boat from Bratislava has arrived",
				City.Cartagena => "[24881]Boat from Cartagena has arrived",
				City.Osaka => "[25059]Boat from Osaka has arrived",
				City.Albuquerque => "[25181]Boat from Albuquerque has arrived",
				City.Brussels => "[25328]Boat from Brussels has arrived",
				City.Cusco => "[25441]Boat from Cusco has arrived",
				City.Ljubljana => "[24866]Boat from Ljubljana has arrived",
				City.Portland => "[25945]Boat from Portland has arrived",
				City.Washington => "[26204]Boat from Washington has arrived",
				City.Glasgow => "[26327]Boat from Glasgow has arrived",
				City.Yerevan => "[26462]Boat from Yerevan has arrived",
				City.Sapporo => "[26922]Boat from Sapporo has arrived",
				City.Nantes => "[27204]Boat from Nantes has arrived",
				City.Dakar => "[27412]Boat from Dakar has arrived",
				City.SanJose => "[27650]Boat from San Jose has arrived",
				City.Winnipeg => "[27982]Boat from Winnipeg has arrived",
				City.PortOfSpain => "[28112]Boat from Port Of Spain has arrived",
				City.Phoenix => "[28398]Boat from Phoenix has arrived",
				City.Sacramento => "[28686]Boat from Sacramento has arrived",
				City.Lagos => "[28941]Boat from Lagos has arrived",
				City.Naples => "[27406]Boat from Naples has arrived",
				City.Marseille => "[29196]Boat from Marseille has arrived",
				City.AddisAbaba => "[29411]Boat from Addis Ababa has arrived",
				City.Memphis => "[29569]Boat from Memphis has arrived",
				City.Carson => "[29871]Boat from Carson has arrived",
				City.Taipei => "[30158]Boat from Taipei has arrived",
				City.Manaus => "[30353]Boat from Manaus has arrived",
				City.Nassau => "[30500]Boat from Nassau has arrived",
				City.Frankfurt => "[30721]Boat from Frankfurt has arrived",
				City.Islamabad => "[30963]Boat from Islamabad has arrived",
				City.Hiroshima => "[31250]Boat from Hiroshima has arrived",
				City.Bern => "[31387]Boat from Bern has arrived",
				City.Hamilton => "[31534]Boat from Hamilton has arrived",
				City.Zagreb => "[31699]Boat from Zagreb has arrived",
				City.Belem => "[31879]Boat from Belem has arrived",
				City.SantoDomingo => "[32069]Boat from Santo Domingo has arrived",
				City.Bengaluru => "[32249]Boat from Bengaluru has arrived",
				City.Helsinki => "[32503]Boat from Helsinki has arrived",
				City.Ottawa => "[32629]Boat from Ottawa has arrived",
				City.Geneva => "[32782]Boat from Geneva has arrived",
				City.Asuncion => "[32926]Boat from Asuncion has arrived",
				_ => throw new NotImplementedForCityException(city)
			};
		}

		/// <summary>
		/// Returns how long a boat trip lasts, but both the starting city and the destination are
		/// ignored, so every pair of cities, including a city paired with itself, yields the same
		/// value.
		/// </summary>
		public static int GetBoatTravelTimeTo(this City city, City destination)
		{
			// The value is read from The.Config on every call with no caching here, so a changed
			// configuration applies to the next lookup; its unit is whatever the config defines.
			return The.Config.BoatTravelTime;
		}

		/// <summary>
		/// Gives this city's boat skip price: a per-city entry in The.Config wins, otherwise the
		/// config-wide default applies.
		/// </summary>
		public static int BoatSkipPrice(this City city)
		{
			// TryGetValue does a single lookup and sets price only when the city is a key; for
			// example, if the map held Tokyo with 50, Tokyo would return 50 while any city absent
			// from the map falls through to the default.
			if (The.Config.BoatSkipPrice.TryGetValue(city, out int price))
				return price;

			// Reached for every city without its own entry, including City values added later, so
			// new cities get this value until the map gains an entry for them.
			return The.Config.DefaultBoatSkipPrice;
		}

		/// <summary>
		/// Builds a relative image path for sharing a completed level, or returns null when no rule
		/// applies; unlike the other members it is a plain static method, not an extension. Tag
		/// ranges are tested before the city, so the city argument only matters for the Berlin
		/// fallback: a level whose tag lies in the Sydney range gets a sydney_so path even when
		/// city is Berlin.
		/// </summary>
		public static string GetSOCompletionFacebookShareIconPath(City city, LevelInfo info)
		{
			// The integer that Toolbox.GetStringTag yields for the success message drives every
			// choice below; info is dereferenced here with no null check.
			int successMessageID = Toolbox.GetStringTag(info.successMessage);
			// Each range is inclusive and no two ranges overlap, so their order does not change
			// the result. Sydney's 481 to 501 covers 21 tags mapped in order to files 1 to 21; for
			// example tag 490 gives 490 − 481 + 1 = 10, so sydney_so/10.png.
			if (successMessageID >= 481 && successMessageID <= 501)
				return $"sydney_so/{successMessageID - 481 + 1}.png";
			// Tokyo uses the same offset rule over 21 tags: 670 yields tokyo_so/1.png and 690
			// yields tokyo_so/21.png.
			if (successMessageID >= 670 && successMessageID <= 690)
				return $"tokyo_so/{successMessageID - 670 + 1}.png";
			// San Francisco's range holds 19 tags, so files run from 1 to 19; tag 850 gives 850 −
			// 839 + 1 = 12, so sanfrancisco_so/12.png.
			if (successMessageID >= 839 && successMessageID <= 857)
				return $"sanfrancisco_so/{successMessageID - 839 + 1}.png";
			// New York also spans 19 tags with the same plus-one offset, so 1035 maps to
			// newyork_so/1.png and 1053 to newyork_so/19.png.
			if (successMessageID >= 1035 && successMessageID <= 1053)
				return $"newyork_so/{successMessageID - 1035 + 1}.png";
			// London's 20 tags do not map in order; the tag's position within the range indexes a
			// lookup table instead.
			if (successMessageID >= 1423 && successMessageID <= 1442)
			{
				// The table has exactly 20 entries, matching the 20 tags in the range, and holds
				// each number from 1 to 20 once, so the index never falls outside it and no two
				// tags share an image. A new array is allocated each time this branch runs.
				int[] mapping = { 16, 14, 1, 10, 5, 7, 13, 2, 11, 3, 12, 4, 6, 19, 17, 8, 9, 15, 18, 20 };
				// Example: tag 1425 gives index 2, and mapping[2] is 1, so the path is
				// london_so/1.png; tag 1423 gives index 0 and london_so/16.png.
				return $"london_so/{mapping[successMessageID - 1423]}.png";
			}
			// Paris is tested after London, but its range of 1253 to 1272 lies below London's, so
			// the two never compete; it likewise covers 20 tags through its own table.
			if (successMessageID >= 1253 && successMessageID <= 1272)
			{
				// This is another ordering of 1 to 20 with 20 entries, sized to the range so
				// indexing stays in bounds; changing the range or the table without the other
				// would break that match.
				int[] mapping = { 14, 4, 13, 2, 15, 12, 10, 6, 7, 16, 5, 1, 19, 3, 8, 17, 18, 11, 9, 20 };
				// Example: tag 1253 gives index 0 and paris_so/14.png; tag 1264 gives index 11,
				// and mapping[11] is 1, so paris_so/1.png.
				return $"paris_so/{mapping[successMessageID - 1253]}.png";
			}
			// Rome's 39 tags share images in pairs through integer division: 1599 and 1600 both
			// give 0 and so file 1, while 1601 and 1602 give file 2. Because the count is odd, the
			// last tag, 1637, is alone in giving 38 / 2 + 1 = 20.
			if (successMessageID >= 1599 && successMessageID <= 1637)
				return $"rome_so/{(successMessageID - 1599) / 2 + 1}.png";
			// Berlin is matched by city rather than by tag, and only after every tag range has
			// failed; the file name is whatever the level's extraAnimation value formats to
			// through string interpolation.
			if (city == City.Berlin)
				return $"berlin_so/{info.extraAnimation}.png";
			// Any other city, or a tag outside every range, yields null, so callers have to handle
			// the case with no icon.
			return null;
		}

		/// <summary>
		/// Unlike the two switch methods, this never rejects a city itself: one shared template
		/// serves all cities, and only the substituted name differs between them.
		/// </summary>
		public static string GetGiftAlertMessage(this City city)
		{
			// The {0} placeholder follows composite-format style and is filled from the name
			// passed as the argument to Localize.
			return "[6529]Your gift has been sent to city {0}".Localize(city.GetLocalizationName(false));
		}

		/// <summary>
		/// Returns the fixed text for resources sent to this city, as an unlocalized tagged string
		/// like the boat messages.
		/// </summary>
		public static string GetResourcesAlertMessage(this City city)
		{
			// This switch also lists Transilvania, NorthPole, Cancun and EasterBunnyIsland, whose
			// strings carry no bracketed prefix, unlike the other arms. Any other value falls to
			// the discard arm and throws NotImplementedForCityException, so this method and
			// BoatFromThereHasArrivedMessage accept different sets of cities.
			return city switch 
			{
				City.Sydney => "[2366]Resources were sent to Sydney!",
				City.Tokyo => "[2368]Resources were sent to Tokyo!",
				City.SanFrancisco => "[2369]Resources were sent to SanFrancisco!",
				City.NewYork => "[2370]Resources were sent to NewYork!",
				City.Paris => "[2371]Resources were sent to Paris!",
				City.London => "[2372]Resources were sent to London!",
				City.Rome => "[2373]Resources were sent to Rome!",
				City.Berlin => "[2374]Resources were sent to Berlin!",
				City.NewOrleans => "[2375]Resources were sent to NewOrleans!",
				City.Barcelona => "[2376]Resources were sent to Barcelona!",
				City.Shanghai => "[2367]Resources were sent to Shanghai!",
				City.LosAngeles => "[2445]Resources were sent to Los Angeles!",
				City.Seoul => "[2627]Resources were sent to Seoul!",
				City.Havana => "[2816]Resources were sent to Havana!",
				City.RioDeJaneiro => "[2998]Resources were sent to Rio De Janeiro!",
				City.SaintPetersburg => "[3343]Resources were sent to " + "St. Petersburg" + "!",
				City.MexicoCity => "[3502]Resources were sent to Mexico City!",
				City.CapeTown => "[3537]Resources were sent to Cape Town!",
				City.Budapest => "[3882]Resources were sent to Budapest!",
				City.Tahiti => "[4090]Resources were sent to Tahiti!",
				City.Cairo => "[4273]Resources were sent to Cairo!",
				City.Dubai => "[4544]Resources were sent to Dubai!",
				City.Marrakech => "[4545]Resources were sent to Marrakech!",
				City.Bangkok => "[4882]Resources were sent to Bangkok!",
				City.Istanbul => "[5061]Resources were sent to Istanbul!",
				City.Athens => "[5239]Resources were sent to Athens!",
				City.Amsterdam => "[5418]Resources were sent to Amsterdam!",
				City.Hawaii => "[5608]Resources were sent to Hawaii!",
				City.HongKong => "[5791]Resources were sent to Hong Kong!",
				City.Singapore => "[5963]Resources were sent to Singapore!",
				City.NewDelhi => "[6151]Resources were sent to New Delhi!",
				City.Prague => "[6332]Resources were sent to Prague!",
				City.Venice => "[6524]Resources were sent to Venice!",
				City.Moscow => "[6713]Resources were sent to Moscow!",
				City.Monaco => "[6902]Resources were sent to Monaco!",
				City.Queenstown => "[7081]Resources were sent to Queenstown!",
				City.Edinburgh => "[7743]Resources were sent to Edinburgh!",
				City.Montreal => "[7442]Resources were sent to Montreal!",
				City.Manila => "[7260]Resources were sent to Manila!",
				City.Maldives => "[7926]Resources were sent to Maldives!",
				City.Vienna => "[8282]Resources were sent to Vienna!",
				City.Transilvania => "Resources were sent to Transilvania!",
				City.NorthPole => "Resources were sent to North Pole!",
				City.Kathmandu => "[8460]Resources were sent to Kathmandu!",
				City.Munich => "[8642]Resources were sent to Munich!",
				City.KualaLumpur => "[8821]Resources were sent to Kuala Lumpur!",
				City.SiemReap => "[9029]Resources were sent to Siem Reap!",
				City.Hanoi => "[9030]Resources were sent to Hanoi!",
				City.Lisbon => "[9366]Resources were sent to Lisbon!",
				City.Cancun => "Resources were sent to Cancun",
				City.Stockholm => "[9619]Resources were sent to Stockholm",
				City.Dublin => "[9815]Resources were sent to Dublin",
				City.Casablanca => "[10050]Resources were sent to Casablanca",
				City.Amman => "[10234]Resources were sent to Amman",
				City.EasterBunnyIsland => "Resources were sent to Easter Bunny Island",
				City.Bogota => "[10477]Resources were sent to Bogota",
				City.Cannes => "[10654]Resources were sent to Cannes",
				City.Vancouver => "[10963]Resources were sent to Vancouver",
				City.Boston => "[11263]Resources were sent to Boston",
				City.Lima => "[11500]Resources were sent to Lima",
				City.Vladivostok => "[11689]Resources were sent to Vladivostok",
				City.SantaFe => "[12046]Resources were sent to Santa Fe",
				City.AbuDhabi => "[12226]Resources were sent to Abu Dhabi",
				City.Copenhagen => "[12414]Resources were sent to Copenhagen",
				City.Melbourne => "[12693]Resources were sent to Melbourne",
				City.Toronto => "[12852]Resources were sent to Toronto",
				City.Miami => "[13011]Resources were sent to Miami",
				City.Beijing => "[13206]Resources were sent to Beijing",
				City.Milan => "[13398]Resources were sent to Milan",
				City.BuenosAires => "[13594]Resources were sent to Buenos Aires",
				City.Kyoto => "[13737]Resources were sent to Kyoto",
				City.Johannesburg => "[13936]Resources were sent to Johannesburg",
				City.Macau => "[14080]Resources were sent to Macau",
				City.Dubrovnik => "[14283]Resources were sent to Dubrovnik",
				City.Nashville => "[14463]Resources were sent to Nashville",
				City.Florence => "[14616]Resources were sent to Florence",
				City.Seattle => "[14782]Resources were sent to Seattle",
				City.SaoPaulo => "[14901]Resources were sent to Sao Paulo",
				City.Reykjavik => "[15058]Resources were sent to Reykjavik",
				City.Ulaanbaatar => "[15256]Resources were sent to Ulaanbaatar",
				City.Chicago => "[15405]Resources were sent to Chicago",
				City.Minsk => "[15623]Resources were sent to Minsk",
				City.Mumbai => "[15747]Resources were sent to Mumbai",
				City.Luxembourg => "[15903]Resources were sent to Luxembourg",
				City.PhnomPenh => "[16066]Resources were sent to Phnom Penh",
				City.Chengdu => "[16204]Resources were sent to Chengdu",
				City.Austin => "[16359]Resources were sent to Austin",
				City.Novosibirsk => "[16511]Resources were sent to Novosibirsk",
				City.Merida => "[16748]Resources were sent to Merida",
				City.Brisbane => "[16892]Resources were sent to Brisbane",
				City.Philadelphia => "[17017]Resources were sent to Philadelphia",
				City.Tashkent => "[17229]Resources were sent to Tashkent",
				City.Nairobi => "[17355]Resources were sent to Nairobi",
				City.Hyderabad => "[17500]Resources were sent to Hyderabad",
				City.PanamaCity => "[17664]Resources were sent to Panama City",
				City.Quebec => "[17821]Resources were sent to Quebec",
				City.Wellington => "[17974]Resources were sent to Wellington",
				City.Quito => "[18148]Resources were sent to Quito",
				City.York => "[18264]Resources were sent to York",
				City.Anchorage => "[18445]Resources were sent to Anchorage",
				City.Tallinn => "[18446]Resources were sent to Tallinn",
				City.Alexandria => "[18754]Resources were sent to Alexandria",
				City.Madrid => "[18927]Resources were sent to Madrid",
				City.KeyWest => "[19116]Resources were sent to Key West",
				City.Kyiv => "[19236]Resources were sent to Kyiv",
				City.Antananarivo => "[19433]Resources were sent to Antananarivo",
				City.StLouis => "[19582]Resources were sent to St Louis",
				City.Valletta => "[19780]Resources were sent to Valletta",
				City.Jakarta => "[19922]Resources were sent to Jakarta",
				City.Santiago => "[20048]Resources were sent to Santiago",
				City.Atlanta => "[20207]Resources were sent to Atlanta",
				City.Oslo => "[20357]Resources were sent to Oslo",
				City.Kazan => "[20513]Resources were sent to Kazan",
				City.Salvador => "[20659]Resources were sent to Salvador",
				City.Cardiff => "[20882]Resources were sent to Cardiff",
				City.NizhnyNovgorod => "[21040]Resources were sent to Nizhny Novgorod",
				City.Minneapolis => "[21250]Resources were sent to Minneapolis",
				City.PortLouis => "[21363]Resources were sent to Port Louis",
				City.ChiangMai => "[21483]Resources were sent to Chiang Mai",
				City.Edmonton => "[21631]Resources were sent to Edmonton",
				City.Denver => "[21747]Resources were sent to Denver",
				City.Pretoria => "[21927]Resources were sent to Pretoria",
				City.Vilnius => "[22048]Resources were sent to Vilnius",
				City.Brasilia => "[22166]Resources were sent to Brasilia",
				City.DarEsSalaam => "[22293]Resources were sent to Dar Es Salaam",
				City.Bucharest => "[22409]Resources were sent to Bucharest",
				City.Durban => "[22586]Resources were sent to Durban",
				City.LaPaz => "[22741]Resources were sent to La Paz",
				City.Dallas => "[22972]Resources were sent to Dallas",
				City.Kampala => "[23135]Resources were sent to Kampala",
				City.Perth => "[23269]Resources were sent to Perth",
				City.Warsaw => "[23438]Resources were sent to Warsaw",
				City.Houston => "[23590]Resources were sent to Houston",
				City.Montevideo => "[24210]Resources were sent to Montevideo",
				City.Calgary => "[23825]Resources were sent to Calgary",
				City.Zurich => "[24064]Resources were sent to Zurich",
				City.Monterrey => "[24216]Resources were sent to Monterrey",
				City.Detroit => "[24369]Resources were sent to Detroit",
				City.GqeberhaFormerPortElizabeth => "[24488]Resources were sent to Gqeberha Former Port Elizabeth",
				City.Bratislava => "[24713]Resources were sent to Bratislava",
				City.Cartagena => "[24882]Resources were sent to Cartagena",
				City.Osaka => "[25060]Resources were sent to Osaka",
				City.Albuquerque => "[25182]Resources were sent to Albuquerque",
				City.Brussels => "[25329]Resources were sent to Brussels",
				City.Cusco => "[25442]Resources were sent to Cusco",
				City.Ljubljana => "[25294]Resources were sent to Ljubljana",
				City.Portland => "[25946]Resources were sent to Portland",
				City.Washington => "[26205]Resources were sent to Washington",
				City.Glasgow => "[26328]Resources were sent to Glasgow",
				City.Yerevan => "[26463]Resources were sent to Yerevan",
				City.Sapporo => "[26923]Resources were sent to Sapporo",
				City.Nantes => "[27205]Resources were sent to Nantes",
				City.Dakar => "[27413]Resources were sent to Dakar",
				City.SanJose => "[27651]Resources were sent to San Jose",
				City.Winnipeg => "[27983]Resources were sent to Winnipeg",
				City.PortOfSpain => "[28113]Resources were sent to Port Of Spain",
				City.Phoenix => "[28399]Resources were sent to Phoenix",
				City.Sacramento => "[28687]Resources were sent to Sacramento",
				City.Lagos => "[28942]Resources were sent to Lagos",
				City.Naples => "[27407]Resources were sent to Naples",
				City.Marseille => "[29197]Resources were sent to Marseille",
				City.AddisAbaba => "[29412]Resources were sent to Addis Ababa",
				City.Memphis => "[29570]Resources were sent to Memphis",
				City.Carson => "[29872]Resources were sent to Carson",
				City.Taipei => "[30159]Resources were sent to Taipei",
				City.Manaus => "[30354]Resources were sent to Manaus",
				City.Nassau => "[30501]Resources were sent to Nassau",
				City.Frankfurt => "[30722]Resources were sent to Frankfurt",
				City.Islamabad => "[30964]Resources were sent to Islamabad",
				City.Hiroshima => "[31251]Resources were sent to Hiroshima",
				City.Bern => "[31388]Resources were sent to Bern",
				City.Hamilton => "[31535]Resources were sent to Hamilton",
				City.Zagreb => "[31700]Resources were sent to Zagreb",
				City.Belem => "[31880]Resources were sent to Belem",
				City.SantoDomingo => "[32070]Resources were sent to Santo Domingo",
				City.Bengaluru => "[32250]Resources were sent to Bengaluru",
				City.Helsinki => "[32504]Resources were sent to Helsinki",
				City.Ottawa => "[32630]Resources were sent to Ottawa",
				City.Geneva => "[32783]Resources were sent to Geneva",
				City.Asuncion => "[32927]Resources were sent to Asuncion",
				_ => throw new NotImplementedForCityException(city)
			};
		}
	}
}
