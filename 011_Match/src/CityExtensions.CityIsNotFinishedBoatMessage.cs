/*
 * Maps a City value to a fixed player-facing message saying the boat is built and naming the city
 * that must be unlocked before resources can be shipped. It reads no state and has no side
 * effects, so each call with the same city returns the same text. The work happens in one switch
 * expression: each listed city has its own arm and literal string, and each string begins with a
 * bracketed integer. Any value without an arm falls to the discard arm and throws
 * NotImplementedForCityException instead of returning a default message.
 */
using System.Text.RegularExpressions;


namespace Match

{
	public static partial class CityExtensions

	{

		/// <summary>
		/// Called as an extension, for example city.CityIsNotFinishedBoatMessage(), and resolved by
		/// matching the value against constant patterns. The order of the arms does not affect the
		/// result because each pattern matches exactly one value. For example, City.Tokyo selects
		/// its own arm and returns "[901]The boat is built! You'll need to unlock San Francisco
		/// before you can start shipping your resources!". The City.Mexico City arm and every later
		/// arm use the shorter wording "before shipping". A City value with no arm reaches the
		/// discard and throws, so a new city needs its own arm here. The compiler rejects a second
		/// arm for a city that is already handled.
		/// </summary>
		public static string CityIsNotFinishedBoatMessage(this City city) =>

			city switch

			{

				City.Sydney				=> "[900]The boat is built! You'll need to unlock Tokyo before you can start shipping your resources!",

				City.Tokyo				=> "[901]The boat is built! You'll need to unlock San Francisco before you can start shipping your resources!",

				City.SanFrancisco		=> "[902]The boat is built! You'll need to unlock New York before you can start shipping your resources!",

				City.NewYork			=> "[1088]The boat is built! You'll need to unlock Paris before you can start shipping your resources!",

				City.Paris				=> "[1129]The boat is built! You'll need to unlock London before you can start shipping your resources!",

				City.London				=> "[1306]The boat is built! You'll need to unlock Rome before you can start shipping your resources!",

				City.Rome				=> "[1496]The boat is built! You'll need to unlock Berlin before you can start shipping your resources!",

				City.Berlin				=> "[1839]The boat is built! You'll need to unlock New Orleans before you can start shipping your resources!",

				City.NewOrleans			=> "[2047]The boat is built! You'll need to unlock Barcelona before you can start shipping your resources!",

				City.Barcelona			=> "[1667]The boat is built! You'll need to unlock Shanghai before you can start shipping your resources!",

				City.Shanghai			=> "[2377]The boat is built! You'll need to unlock Los Angeles before you can start shipping your resources!",

				City.LosAngeles			=> "[2440]The boat is built! You'll need to unlock Seoul before you can start shipping your resources!",

				City.Seoul				=> "[2775]The boat is built! You'll need to unlock Havana before you can start shipping your resources!",

				City.Havana				=> "[2811]The boat is built! You'll need to unlock Rio De Janeiro before you can start shipping your resources!",

				City.RioDeJaneiro		=> "[2993]The boat is built! You'll need to unlock Saint-Petersburg before you can start shipping your resources!",

				City.SaintPetersburg	=> "[3338]The boat is built! You'll need to unlock Mexico City before you can start shipping your resources!",

				City.MexicoCity			=> "[3497]The boat is built! You'll need to unlock Cape Town before shipping your resources!",

				City.CapeTown			=> "[3532]The boat is built! You'll need to unlock Budapest before shipping your resources!",

				City.Budapest			=> "[3877]The boat is built! You'll need to unlock Tahiti before shipping your resources!",

				City.Tahiti				=> "[4085]The boat is built! You'll need to unlock Cairo before shipping your resources!",

				City.Cairo				=> "[4479]The boat is built! You'll need to unlock Dubai before shipping your resources!",

				City.Dubai				=> "[4538]The boat is built! You'll need to unlock Marrakech before shipping your resources!",

				City.Marrakech			=> "[4539]The boat is built! You'll need to unlock Bangkok before shipping your resources!",

				City.Bangkok			=> "[4879]The boat is built! You'll need to unlock Istanbul before shipping your resources!",

				City.Istanbul			=> "[5058]The boat is built! You'll need to unlock Athens before shipping your resources!",

				City.Athens				=> "[5236]The boat is built! You'll need to unlock Amsterdam before shipping your resources!",

				City.Amsterdam			=> "[5415]The boat is built! You'll need to unlock Hawaii before shipping your resources!",

				City.Hawaii				=> "[5605]The boat is built! You'll need to unlock Hong Kong before shipping your resources!",

				City.HongKong			=> "[5788]The boat is built! You'll need to unlock Singapore before shipping your resources!",

				City.Singapore			=> "[5960]The boat is built! You'll need to unlock New Delhi before shipping your resources!",

				City.NewDelhi			=> "[6148]The boat is built! You'll need to unlock Prague before shipping your resources!",

				City.Prague				=> "[6329]The boat is built! You'll need to unlock Venice before shipping your resources!",

				City.Venice				=> "[6521]The boat is built! You'll need to unlock Moscow before shipping your resources!",

				City.Moscow 			=> "[6900]The boat is built! You'll need to unlock Monaco before shipping your resources!",

				City.Monaco				=> "[6710]The boat is built! You'll need to unlock Queenstown before shipping your resources!",

				City.Queenstown			=> "[7078]The boat is built! You'll need to unlock Manila before shipping your resources!",

				City.Manila				=> "[7257]The boat is built! You'll need to unlock Montreal before shipping your resources!",

				City.Montreal			=> "[7439]The boat is built! You'll need to unlock Edinburgh before shipping your resources!",

				City.Edinburgh			=> "[7740]The boat is built! You'll need to unlock Maldives before shipping your resources!",

				City.Maldives			=> "[7923]The boat is built! You'll need to unlock Vienna before shipping your resources!",

				City.Vienna				=> "[8279]The boat is built! You'll need to unlock Kathmandu before shipping your resources!",

				City.Kathmandu			=> "[8457]The boat is built! You'll need to unlock Munich before shipping your resources!",

				City.Munich				=> "[8639]The boat is built! You'll need to unlock Kuala Lumpur before shipping your resources!",

				City.KualaLumpur		=> "[8818]The boat is built! You'll need to unlock Siem Reap before shipping your resources!",

				City.SiemReap			=> "[9023]The boat is built! You'll need to unlock Hanoi before shipping your resources!",

				City.Hanoi				=> "[9024]The boat is built! You'll need to unlock Lisbon before shipping your resources!",

				City.Lisbon				=> "[9363]The boat is built! You'll need to unlock Stockholm before shipping your resources!",

				City.Stockholm			=> "[9616]The boat is built! You'll need to unlock Dublin before shipping your resources!",

				City.Dublin				=> "[9812]The boat is built! You'll need to unlock Casablanca before shipping your resources!",

				City.Casablanca			=> "[10047]The boat is built! You'll need to unlock Amman before shipping your resources!",

				City.Amman				=> "[10231]The boat is built! You'll need to unlock Bogota before shipping your resources!",

				City.Bogota				=> "[10474]The boat is built! You'll need to unlock Cannes before shipping your resources!",

				City.Cannes				=> "[10651]The boat is built! You'll need to unlock Vancouver before shipping your resources!",

				City.Vancouver			=> "[10960]The boat is built! You'll need to unlock Boston before shipping your resources!",

				City.Boston				=> "[11260]The boat is built! You'll need to unlock Lima before shipping your resources!",

				City.Lima 				=> "[11497]The boat is built! You'll need to unlock Vladivostok before shipping your resources!",

				City.Vladivostok		=> "[11686]The boat is built! You'll need to unlock Santa Fe before shipping your resources!",

				City.SantaFe			=> "[12195]The boat is built! You'll need to unlock Abu Dhabi before shipping your resources!",

				City.AbuDhabi			=> "[12223]The boat is built! You'll need to unlock Copenhagen before shipping your resources!",

				City.Copenhagen			=> "[12411]The boat is built! You'll need to unlock Melbourne before shipping your resources!",

				City.Melbourne			=> "[12690]The boat is built! You'll need to unlock Toronto before shipping your resources!",

				City.Toronto			=> "[12981]The boat is built! You'll need to unlock Miami before shipping your resources!",

				City.Miami 				=> "[13008]The boat is built! You'll need to unlock Beijing before shipping your resources!",

				City.Beijing			=> "[13203]The boat is built! You'll need to unlock Milan before shipping your resources!",

				City.Milan 				=> "[13395]The boat is built! You'll need to unlock Buenos Aires before shipping your resources!",

				City.BuenosAires		=> "[13591]The boat is built! You'll need to unlock Kyoto before shipping your resources!",

				City.Kyoto 				=> "[13734]The boat is built! You'll need to unlock Johannesburg before shipping your resources!",

				City.Johannesburg		=> "[13933]The boat is built! You'll need to unlock Macau before shipping your resources!",

				City.Macau 				=> "[14077]The boat is built! You'll need to unlock Dubrovnik before shipping your resources!",

				City.Dubrovnik			=> "[14280]The boat is built! You'll need to unlock Nashville before shipping your resources!",

				City.Nashville			=> "[14460]The boat is built! You'll need to unlock Florence before shipping your resources!",

				City.Florence			=> "[14613]The boat is built! You'll need to unlock Seattle before shipping your resources!",

				City.Seattle 			=> "[14779]The boat is built! You'll need to unlock Sao Paolo before shipping your resources!",

				City.SaoPaulo			=> "[14898]The boat is built! You'll need to unlock Reykjavik before shipping your resources!",

				City.Reykjavik			=> "[15055]The boat is built! You'll need to unlock Ulaanbaatar before shipping your resources!",

				City.Ulaanbaatar		=> "[15253]The boat is built! You'll need to unlock Chicago before shipping your resources!",

				City.Chicago			=> "[15402]The boat is built! You'll need to unlock Minsk before shipping your resources!",

				City.Minsk				=> "[15745]The boat is built! You'll need to unlock Mumbai before shipping your resources!",

				City.Mumbai				=> "[15868]The boat is built! You'll need to unlock Luxembourg before shipping your resources!",

				City.Luxembourg			=> "[15900]The boat is built! You'll need to unlock Phnom Penh before shipping your resources!",

				City.PhnomPenh			=> "[16063]The boat is built! You'll need to unlock Chengdu before shipping your resources!",

				City.Chengdu			=> "[16201]The boat is built! You'll need to unlock Austin before shipping your resources!",

				City.Austin				=> "[16356]The boat is built! You'll need to unlock Novosibirsk before shipping your resources!",

				City.Novosibirsk		=> "[16508]The boat is built! You'll need to unlock Merida before shipping your resources!",

				City.Merida				=> "[16745]The boat is built! You'll need to unlock Brisbane before shipping your resources!",

				City.Brisbane			=> "[16889]The boat is built! You'll need to unlock Philadelphia before shipping your resources!",

				City.Philadelphia		=> "[17014]The boat is built! You'll need to unlock Tashkent before shipping your resources!",

				City.Tashkent			=> "[17226]The boat is built! You'll need to unlock Nairobi before shipping your resources!",

				City.Nairobi			=> "[17352]The boat is built! You'll need to unlock Hyderabad before shipping your resources!",

				City.Hyderabad			=> "[17497]The boat is built! You'll need to unlock Panama City before shipping your resources!",

				City.PanamaCity			=> "[17661]The boat is built! You'll need to unlock Quebec before shipping your resources!",

				City.Quebec				=> "[17818]The boat is built! You'll need to unlock Wellington before shipping your resources!",

				City.Wellington			=> "[17971]The boat is built! You'll need to unlock Quito before shipping your resources!",

				City.Quito				=> "[18145]The boat is built! You'll need to unlock York before shipping your resources!",

				City.York				=> "[18261]The boat is built! You'll need to unlock Anchorage before shipping your resources!",

				City.Anchorage			=> "[18439]The boat is built! You'll need to unlock Tallinn before shipping your resources!",

				City.Tallinn			=> "[18440]The boat is built! You'll need to unlock Alexandria before shipping your resources!",

				City.Alexandria			=> "[18751]The boat is built! You'll need to unlock Madrid before shipping your resources!",

				City.Madrid				=> "[18924]The boat is built! You'll need to unlock Key West before shipping your resources!",

				City.KeyWest			=> "[19113]The boat is built! You'll need to unlock Kyiv before shipping your resources!",

				City.Kyiv				=> "[19233]The boat is built! You'll need to unlock Antananarivo before shipping your resources!",

				City.Antananarivo		=> "[19430]The boat is built! You'll need to unlock St Louis before shipping your resources!",

				City.StLouis			=> "[19579]The boat is built! You'll need to unlock Valletta before shipping your resources!",

				City.Valletta			=> "[19777]The boat is built! You'll need to unlock Jakarta before shipping your resources!",

				City.Jakarta			=> "[19919]The boat is built! You'll need to unlock Santiago before shipping your resources!",

				City.Santiago			=> "[20045]The boat is built! You'll need to unlock Atlanta before shipping your resources!",

				City.Atlanta			=> "[20204]The boat is built! You'll need to unlock Oslo before shipping your resources!",

				City.Oslo				=> "[20354]The boat is built! You'll need to unlock Kazan before shipping your resources!",

				City.Kazan				=> "[20510]The boat is built! You'll need to unlock Salvador before shipping your resources!",

				City.Salvador			=> "[20656]The boat is built! You'll need to unlock Cardiff before shipping your resources!",

				City.Cardiff			=> "[20879]The boat is built! You'll need to unlock Nizhny Novgorod before shipping your resources!",

				City.NizhnyNovgorod		=> "[21037]The boat is built! You'll need to unlock Minneapolis before shipping your resources!",

				City.Minneapolis		=> "[21247]The boat is built! You'll need to unlock Port Louis before shipping your resources!",

				City.PortLouis			=> "[21360]The boat is built! You'll need to unlock Chiang Mai before shipping your resources!",

				City.ChiangMai			=> "[21480]The boat is built! You'll need to unlock Edmonton before shipping your resources!",

				City.Edmonton			=> "[21628]The boat is built! You'll need to unlock Denver before shipping your resources!",

				City.Denver				=> "[21744]The boat is built! You'll need to unlock Pretoria before shipping your resources!",

				City.Pretoria			=> "[21924]The boat is built! You'll need to unlock Vilnius before shipping your resources!",

				City.Vilnius			=> "[22045]The boat is built! You'll need to unlock Brasilia before shipping your resources!",

				City.Brasilia			=> "[22163]The boat is built! You'll need to unlock Dar Es Salaam before shipping your resources!",

				City.DarEsSalaam		=> "[22290]The boat is built! You'll need to unlock Bucharest before shipping your resources!",

				City.Bucharest			=> "[22406]The boat is built! You'll need to unlock Durban before shipping your resources!",

				City.Durban 			=> "[22583]The boat is built! You'll need to unlock La Paz before shipping your resources!",

				City.LaPaz				=> "[22738]The boat is built! You'll need to unlock Dallas before shipping your resources!",

				City.Dallas				=> "[22969]The boat is built! You'll need to unlock Kampala before shipping your resources!",

				City.Kampala			=> "[23132]The boat is built! You'll need to unlock Perth before shipping your resources!",

				City.Perth				=> "[23266]The boat is built! You'll need to unlock Warsaw before shipping your resources!",

				City.Warsaw				=> "[23435]The boat is built! You'll need to unlock Houston before shipping your resources!",

				City.Houston			=> "[23587]The boat is built! You'll need to unlock Montevideo before shipping your resources!",

				City.Montevideo			=> "[23709]The boat is built! You'll need to unlock Calgary before shipping your resources!",

				City.Calgary			=> "[23822]The boat is built! You'll need to unlock Zurich before shipping your resources!",

				City.Zurich				=> "[24061]The boat is built! You'll need to unlock Monterrey before shipping your resources!",

				City.Monterrey			=> "[24213]The boat is built! You'll need to unlock Detroit before shipping your resources!",

				City.Detroit			=> "[24366]The boat is built! You'll need to unlock Gqeberha before shipping your resources!",
						
				City.GqeberhaFormerPortElizabeth => "[24485]The boat is built! You'll need to unlock Bratislava before shipping your resources!",
				
				City.Bratislava 		=> "[24710]The boat is built! You'll need to unlock Cartagena before shipping your resources!",
				
				City.Cartagena			=> "[24879]The boat is built! You'll need to unlock Osaka before shipping your resources!",

				City.Osaka				=> "[25057]The boat is built! You'll need to unlock Albuquerque before shipping your resources!",

				City.Albuquerque		=> "[25179]The boat is built! You'll need to unlock Brussels before shipping your resources!",

				City.Brussels			=> "[25326]The boat is built! You'll need to unlock Cusco before shipping your resources!",

				City.Cusco				=> "[25439]The boat is built! You'll need to unlock Ljubljana before shipping your resources!",

				City.Ljubljana			=> "[24864]The boat is built! You'll need to unlock Portland before shipping your resources!",

				City.Portland			=> "[25943]The boat is built! You'll need to unlock Windhoek before shipping your resources!",

				City.Washington			=> "[26202]The boat is built! You'll need to unlock Glasgow before shipping your resources!",
			
				City.Glasgow 			=> "[26325]The boat is built! You'll need to unlock Yerevan before shipping your resources!",
			
				City.Yerevan 			=> "[26460]The boat is built! You'll need to unlock Sapporo before shipping your resources!",

				City.Sapporo 			=> "[26920]The boat is built! You'll need to unlock Nantes before shipping your resources!",

				City.Nantes 			=> "[27202]The boat is built! You'll need to unlock Dakar before shipping your resources!",
				
				City.Dakar 				=> "[27410]The boat is built! You'll need to unlock San Jose before shipping your resources!",
				
				City.SanJose 			=> "[27648]The boat is built! You'll need to unlock Winnipeg before shipping your resources!",
				
				City.Winnipeg			=> "[27980]The boat is built! You'll need to unlock Port Of Spain before shipping your resources!",

				City.PortOfSpain 		=> "[28110]The boat is built! You'll need to unlock Phoenix before shipping your resources!",
			
				City.Phoenix 			=> "[28396]The boat is built! You'll need to unlock Sacramento before shipping your resources!",
				
				City.Sacramento 		=> "[28684]The boat is built! You'll need to unlock Lagos before shipping your resources!",
				
				City.Lagos 				=> "[28939]The boat is built! You'll need to unlock Naples before shipping your resources!",
				
				City.Naples 			=> "[27404]The boat is built! You'll need to unlock Marseille before shipping your resources!",
				
				City.Marseille 			=> "[29194]The boat is built! You'll need to unlock Addis Ababa before shipping your resources!",

				City.AddisAbaba 		=> "[29409]The boat is built! You'll need to unlock Memphis before shipping your resources!",

				City.Memphis			=> "[29567]The boat is built! You'll need to unlock Carson before shipping your resources!",

				City.Carson 			=> "[29869]The boat is built! You'll need to unlock Taipei before shipping your resources!",

				City.Taipei 			=> "[30156]The boat is built! You'll need to unlock Manaus before shipping your resources!",

				City.Manaus 			=> "[30351]The boat is built! You'll need to unlock Nassau before shipping your resources!",

				City.Nassau 			=> "[30498]The boat is built! You'll need to unlock Frankfurt before shipping your resources!",

				City.Frankfurt 			=> "[30719]The boat is built! You'll need to unlock Islamabad before shipping your resources!",

				City.Islamabad			=> "[30961]The boat is built! You'll need to unlock Hiroshima before shipping your resources!",

				City.Hiroshima 			=> "[31248]The boat is built! You'll need to unlock Bern before shipping your resources!",

				City.Bern 				=> "[31385]The boat is built! You'll need to unlock Hamilton before shipping your resources!",

				City.Hamilton 			=> "[31532]The boat is built! You'll need to unlock Zagreb before shipping your resources!",

				City.Zagreb 			=> "[31697]The boat is built! You'll need to unlock Belem before shipping your resources!",

				City.Belem 				=> "[31877]The boat is built! You'll need to unlock Santo Domingo before shipping your resources!",

				City.SantoDomingo 		=> "[32067]The boat is built! You'll need to unlock Bengaluru before shipping your resources!",

				City.Bengaluru 			=> "[32247]The boat is built! You'll need to unlock Helsinki before shipping your resources!",

				City.Helsinki 			=> "[32501]The boat is built! You'll need to unlock Ottawa before shipping your resources!",

				City.Ottawa 			=> "[32627]The boat is built! You'll need to unlock Geneva before shipping your resources!",

				City.Geneva 			=> "[32780]The boat is built! You'll need to unlock Asuncion before shipping your resources!",

				City.Asuncion 			=> "[32924]The boat is built! You'll need to unlock Valencia before shipping your resources!",

				_						=> throw new NotImplementedForCityException(city)

			};

	}

}
