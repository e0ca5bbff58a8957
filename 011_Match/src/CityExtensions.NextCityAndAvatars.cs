/*
 * Extension methods on the City enum that answer fixed per-city questions: which city follows in a
 * set progression, which transition object to build when entering a city, where a city's avatar
 * picture lives, and what unlock or time-remaining text to show. Every method is a pure static
 * lookup with no shared state, so they can be called in any order. They differ in how they treat a
 * city they do not list: NextCity throws NotImplementedForCityException, CreateTransition falls
 * back to a BasicTransition, and GetAvatarPath and CompleteToUnlockAvatarMessage return null. The
 * two reminder messages fill a template with the city's localized name.
 */
using Lime;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Returns the successor of a city in one linear chain. The chain runs from Sydney to
		/// Geneva and ends at Asuncion. Each listed city has exactly one successor, and no
		/// successor repeats, so repeated calls walk forward without looping. For example,
		/// NextCity(Sydney) is Tokyo, and NextCity(NextCity(Sydney)) is SanFrancisco. The chain is
		/// defined by the returned values, not by the order of the case labels. To insert a city,
		/// change its predecessor's return value and add a case for the new city pointing at the
		/// old successor.
		/// </summary>
		public static City NextCity(this City city)
		{
			// Only cities that have a case below get a successor. Cities handled elsewhere in this
			// class but absent here, such as Transilvania, NorthPole, Cancun, RoadTrip, Everest
			// and HardEverest, reach the default branch.
			switch (city) {
				case City.Sydney:
					return City.Tokyo;
				case City.Tokyo:
					return City.SanFrancisco;
				case City.SanFrancisco:
					return City.NewYork;
				case City.NewYork:
					return City.Paris;
				case City.Paris:
					return City.London;
				case City.London:
					return City.Rome;
				case City.Rome:
					return City.Berlin;
				case City.Berlin:
					return City.NewOrleans;
				case City.NewOrleans:
					return City.Barcelona;
				case City.Barcelona:
					return City.Shanghai;
				case City.Shanghai:
					return City.LosAngeles;
				case City.LosAngeles:
					return City.Seoul;
				case City.Seoul:
					return City.Havana;
				case City.Havana:
					return City.RioDeJaneiro;
				case City.RioDeJaneiro:
					return City.SaintPetersburg;
				case City.SaintPetersburg:
					return City.MexicoCity;
				case City.MexicoCity:
					return City.CapeTown;
				case City.CapeTown:
					return City.Budapest;
				case City.Budapest:
					return City.Tahiti;
				case City.Tahiti:
					return City.Cairo;
				case City.Cairo:
					return City.Dubai;
				case City.Dubai:
					return City.Marrakech;
				case City.Marrakech:
					return City.Bangkok;
				case City.Bangkok:
					return City.Istanbul;
				case City.Istanbul:
					return City.Athens;
				case City.Athens:
					return City.Amsterdam;
				case City.Amsterdam:
					return City.Hawaii;
				case City.Hawaii:
					return City.HongKong;
				case City.HongKong:
					return City.Singapore;
				case City.Singapore:
					return City.NewDelhi;
				case City.NewDelhi:
					return City.Prague;
				case City.Prague:
					return City.Venice;
				case City.Venice:
					return City.Moscow;
				case City.Moscow:
					return City.Monaco;
				case City.Monaco:
					return City.Queenstown;
				case City.Queenstown:
					return City.Manila;
				case City.Manila:
					return City.Montreal;
				case City.Montreal:
					return City.Edinburgh;
				case City.Edinburgh:
					return City.Maldives;
				case City.Maldives:
					return City.Vienna;
				case City.Vienna:
					return City.Kathmandu;
				case City.Kathmandu:
					return City.Munich;
				case City.Munich:
					return City.KualaLumpur;
				case City.KualaLumpur:
					return City.SiemReap;
				case City.SiemReap:
					return City.Hanoi;
				case City.Hanoi:
					return City.Lisbon;
				case City.Lisbon:
					return City.Stockholm;
				case City.Stockholm:
					return City.Dublin;
				case City.Dublin:
					return City.Casablanca;
				case City.Casablanca:
					return City.Amman;
				case City.Amman:
					return City.Bogota;
				case City.Bogota:
					return City.Cannes;
				case City.Cannes:
					return City.Vancouver;
				case City.Vancouver:
					return City.Boston;
				case City.Boston:
					return City.Lima;
				case City.Lima:
					return City.Vladivostok;
				case City.Vladivostok:
					return City.SantaFe;
				case City.SantaFe:
					return City.AbuDhabi;
				case City.AbuDhabi:
					return City.Copenhagen;
				case City.Copenhagen:
					return City.Melbourne;
				case City.Melbourne:
					return City.Toronto;
				case City.Toronto:
					return City.Miami;
				case City.Miami:
					return City.Beijing;
				case City.Beijing:
					return City.Milan;
				case City.Milan:
					return City.BuenosAires;
				case City.BuenosAires:
					return City.Kyoto;
				case City.Kyoto:
					return City.Johannesburg;
				case City.Johannesburg:
					return City.Macau;
				case City.Macau:
					return City.Dubrovnik;
				case City.Dubrovnik:
					return City.Nashville;
				case City.Nashville:
					return City.Florence;
				case City.Florence:
					return City.Seattle;
				case City.Seattle:
					return City.SaoPaulo;
				case City.SaoPaulo:
					return City.Reykjavik;
				case City.Reykjavik:
					return City.Ulaanbaatar;
				case City.Ulaanbaatar:
					return City.Chicago;
				case City.Chicago:
					return City.Minsk;
				case City.Minsk:
					return City.Mumbai;
				case City.Mumbai:
					return City.Luxembourg;
				case City.Luxembourg:
					return City.PhnomPenh;
				case City.PhnomPenh:
					return City.Chengdu;
				case City.Chengdu:
					return City.Austin;
				case City.Austin:
					return City.Novosibirsk;
				case City.Novosibirsk:
					return City.Merida;
				case City.Merida:
					return City.Brisbane;
				case City.Brisbane:
					return City.Philadelphia;
				case City.Philadelphia:
					return City.Tashkent;
				case City.Tashkent:
					return City.Nairobi;
				case City.Nairobi:
					return City.Hyderabad;
				case City.Hyderabad:
					return City.PanamaCity;
				case City.PanamaCity:
					return City.Quebec;
				case City.Quebec:
					return City.Wellington;
				case City.Wellington:
					return City.Quito;
				case City.Quito:
					return City.York;
				case City.York:
					return City.Anchorage;
				case City.Anchorage:
					return City.Tallinn;
				case City.Tallinn:
					return City.Alexandria;
				case City.Alexandria:
					return City.Madrid;
				case City.Madrid:
					return City.KeyWest;
				case City.KeyWest:
					return City.Kyiv;
				case City.Kyiv:
					return City.Antananarivo;
				case City.Antananarivo:
					return City.StLouis;
				case City.StLouis:
					return City.Valletta;
				case City.Valletta:
					return City.Jakarta;
				case City.Jakarta:
					return City.Santiago;
				case City.Santiago:
					return City.Atlanta;
				case City.Atlanta:
					return City.Oslo;
				case City.Oslo:
					return City.Kazan;
				case City.Kazan:
					return City.Salvador;
				case City.Salvador:
					return City.Cardiff;
				case City.Cardiff:
					return City.NizhnyNovgorod;
				case City.NizhnyNovgorod:
					return City.Minneapolis;
				case City.Minneapolis:
					return City.PortLouis;
				case City.PortLouis:
					return City.ChiangMai;
				case City.ChiangMai:
					return City.Edmonton;
				case City.Edmonton:
					return City.Denver;
				case City.Denver:
					return City.Pretoria;
				case City.Pretoria:
					return City.Vilnius;
				case City.Vilnius:
					return City.Brasilia;
				case City.Brasilia:
					return City.DarEsSalaam;
				case City.DarEsSalaam:
					return City.Bucharest;
				case City.Bucharest:
					return City.Durban;
				case City.Durban:
					return City.LaPaz;
				case City.LaPaz:
					return City.Dallas;
				case City.Dallas:
					return City.Kampala;
				case City.Kampala:
					return City.Perth;
				case City.Perth:
					return City.Warsaw;
				case City.Warsaw:
					return City.Houston;
				case City.Houston:
					return City.Montevideo;
				case City.Montevideo:
					return City.Calgary;
				case City.Calgary:
					return City.Zurich;
				case City.Zurich:
					return City.Monterrey;
				case City.Monterrey:
					return City.Detroit;
				// The enum member name is used as it stands; it is one step of the chain like any
				// other.
				case City.Detroit:
					return City.GqeberhaFormerPortElizabeth;
				case City.GqeberhaFormerPortElizabeth:
					return City.Bratislava;
				case City.Bratislava:
					return City.Cartagena;
				case City.Cartagena:
					return City.Osaka;
				case City.Osaka:
					return City.Albuquerque;
				case City.Albuquerque:
					return City.Brussels;
				case City.Brussels:
					return City.Cusco;
				case City.Cusco:
					return City.Ljubljana;
				case City.Ljubljana:
					return City.Portland;
				case City.Portland:
					return City.Washington;
				case City.Washington:
					return City.Glasgow;
				case City.Glasgow:
					return City.Yerevan;
				case City.Yerevan:
					return City.Sapporo;
				case City.Sapporo:
					return City.Nantes;
				case City.Nantes:
					return City.Dakar;
				case City.Dakar:
					return City.SanJose;
				case City.SanJose:
					return City.Winnipeg;
				case City.Winnipeg:
					return City.PortOfSpain;
				case City.PortOfSpain:
					return City.Phoenix;
				case City.Phoenix:
					return City.Sacramento;
				case City.Sacramento:
					return City.Lagos;
				case City.Lagos:
					return City.Naples;
				case City.Naples:
					return City.Marseille;
				case City.Marseille:
					return City.AddisAbaba;
				case City.AddisAbaba:
					return City.Memphis;
				case City.Memphis:
					return City.Carson;
				case City.Carson:
					return City.Taipei;
				case City.Taipei:
					return City.Manaus;
				case City.Manaus:
					return City.Nassau;
				case City.Nassau:
					return City.Frankfurt;
				case City.Frankfurt:
					return City.Islamabad;
				case City.Islamabad:
					return City.Hiroshima;
				case City.Hiroshima:
					return City.Bern;
				case City.Bern:
					return City.Hamilton;
				case City.Hamilton:
					return City.Zagreb;
				case City.Zagreb:
					return City.Belem;
				case City.Belem:
					return City.SantoDomingo;
				case City.SantoDomingo:
					return City.Bengaluru;
				case City.Bengaluru:
					return City.Helsinki;
				case City.Helsinki:
					return City.Ottawa;
				case City.Ottawa:
					return City.Geneva;
				// Geneva is the last case, so Asuncion is the final city that can be returned.
				// Asuncion has no case of its own, so calling NextCity on it goes to the default
				// branch and throws.
				case City.Geneva:
					return City.Asuncion;
				// An exception is thrown rather than a fallback value, so a caller that walks the
				// chain must stop before the last city or catch NotImplementedForCityException.
				default:
					throw new NotImplementedForCityException(city);
			}
		}
		
		/// <summary>
		/// Builds the Transition used to move from previousScreen into the given city. Every branch
		/// passes previousScreen and globalMapInitializationTask to the new object unchanged, and
		/// this method never advances the enumerator itself. Any city without a dedicated branch
		/// still gets a transition, so this method never throws for an unknown city.
		/// </summary>
		public static Transition CreateTransition(this City city, Frame previousScreen, System.Collections.Generic.IEnumerator<object> globalMapInitializationTask)
		{
			// This check runs before the switch, so a city that counts as a puzzle event city gets
			// a PuzzleTransition even if it also has a case below. Moving the check after the
			// switch would change which transition such a city receives.
			if (city.IsPuzzleEventCity()) {
				return new PuzzleTransition(previousScreen, globalMapInitializationTask);
			}
			switch (city) {
				// Only some cities have a dedicated transition class. For example, Barcelona,
				// CapeTown and Budapest have no case here and drop to BasicTransition at the
				// bottom.
				case City.Sydney: {
						return new PlaneTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Tokyo: {
						return new TokyoNewTransition(previousScreen, globalMapInitializationTask);
					}
				case City.SanFrancisco: {
						return new VanTransition(previousScreen, globalMapInitializationTask);
					}
				case City.NewYork: {
						return new ShipTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Paris: {
						return new TrainTransition(previousScreen, globalMapInitializationTask);
					}
				case City.London: {
						return new SubmarineTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Rome: {
						return new ChariotTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Berlin: {
						return new BaloonTransition(previousScreen, globalMapInitializationTask);
					}
				case City.NewOrleans: {
						return new ShipNewOrleansTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Shanghai: {
						return new ChinaBoatTransition(previousScreen, globalMapInitializationTask);
					}
				case City.LosAngeles: {
						return new LAShipTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Seoul: {
						return new SeoulAirshipTransition(previousScreen, globalMapInitializationTask);
					}
				case City.Havana: {
						return new HavanaShipTransition(previousScreen, globalMapInitializationTask);
					}
				case City.RioDeJaneiro: {
						return new RioTransition(previousScreen, globalMapInitializationTask);
					}
				case City.SaintPetersburg: {
						return new SaintPetersburgTransition(previousScreen, globalMapInitializationTask);
					}
				case City.MexicoCity: {
						return new MexicoCityTransition(previousScreen, globalMapInitializationTask);
					}
				// KualaLumpur has its own case even though the cities listed between it and
				// MexicoCity in the progression do not, so those intermediate cities use the
				// default.
				case City.KualaLumpur: {
						return new KualaLumpurTransition(previousScreen, globalMapInitializationTask);
					}
				// RoadTrip uses the base Transition class, built from a scene path string plus
				// "CenteredGroup" and false, instead of a dedicated subclass. Those extra
				// arguments are read by the Transition constructor.
				case City.RoadTrip: {
						return new Transition("Game/Levels/Road Trip/Transition", previousScreen, globalMapInitializationTask, "CenteredGroup", false);
					}
				// Everest and HardEverest share one EverestTransition: the empty Everest label
				// falls through to the HardEverest branch.
				case City.Everest:
				case City.HardEverest: {
						return new EverestTransition(previousScreen, globalMapInitializationTask);
					}
				// The fallback is the only branch that also passes the city itself, so
				// BasicTransition can vary its content by city.
				default: {
						return new BasicTransition(city, previousScreen, globalMapInitializationTask);
					}
			}
		}

		/// <summary>
		/// The city argument is not read. Every city gets the same text.
		/// </summary>
		public static string CompletePreviousCityToUnlockMessage(this City city)
		{
			return "[3951]Complete all earlier cities to unlock this city!";
		}

		/// <summary>
		/// Builds an avatar path by appending a per-city name to a fixed folder. For example, Tokyo
		/// gives "Shell/Ui/Social/Avatars/City/Tokyo". Only the cities listed here have a path, and
		/// every other city returns null, so callers must handle a null result. The list is not the
		/// same set as NextCity: it includes Transilvania, NorthPole and Cancun, and it leaves out
		/// every city from Dublin onward in the progression.
		/// </summary>
		public static string GetAvatarPath(this City city)
		{
			const string avatarFolder = "Shell/Ui/Social/Avatars/City/";
			// Case order has no effect here. Edinburgh, Montreal and Manila appear in a different
			// order than in NextCity, and the results are the same.
			switch (city) {
				case City.Sydney:
					return avatarFolder + "Sydney";
				case City.Tokyo:
					return avatarFolder + "Tokyo";
				case City.SanFrancisco:
					return avatarFolder + "SanFrancisco";
				case City.NewYork:
					return avatarFolder + "NewYork";
				case City.Paris:
					return avatarFolder + "Paris";
				case City.London:
					return avatarFolder + "London";
				case City.Rome:
					return avatarFolder + "Rome";
				case City.Berlin:
					return avatarFolder + "Berlin";
				case City.NewOrleans:
					return avatarFolder + "NewOrleans";
				case City.Barcelona:
					return avatarFolder + "Barcelona";
				case City.Shanghai:
					return avatarFolder + "Shanghai";
				case City.LosAngeles:
					return avatarFolder + "LosAngeles";
				case City.Seoul:
					return avatarFolder + "Seoul";
				case City.Havana:
					return avatarFolder + "Havana";
				case City.RioDeJaneiro:
					return avatarFolder + "RioDeJaneiro";
				case City.SaintPetersburg:
					return avatarFolder + "SaintPetersburg";
				case City.MexicoCity:
					return avatarFolder + "MexicoCity";
				case City.CapeTown:
					return avatarFolder + "CapeTown";
				case City.Budapest:
					return avatarFolder + "Budapest";
				case City.Tahiti:
					return avatarFolder + "Tahiti";
				case City.Cairo:
					return avatarFolder + "Cairo";
				case City.Dubai:
					return avatarFolder + "Dubai";
				case City.Marrakech:
					return avatarFolder + "Marrakech";
				case City.Bangkok:
					return avatarFolder + "Bangkok";
				case City.Istanbul:
					return avatarFolder + "Istanbul";
				case City.Athens:
					return avatarFolder + "Athens";
				case City.Amsterdam:
					return avatarFolder + "Amsterdam";
				case City.Hawaii:
					return avatarFolder + "Hawaii";
				case City.HongKong:
					return avatarFolder + "HongKong";
				case City.Singapore:
					return avatarFolder + "Singapore";
				case City.NewDelhi:
					// This suffix contains a space, unlike the enum name NewDelhi. Paths therefore
					// cannot be produced with city.ToString(), and each suffix must be kept as
					// written.
					return avatarFolder + "New Delhi";
				case City.Prague:
					return avatarFolder + "Prague";
				case City.Venice:
					return avatarFolder + "Venice";
				case City.Moscow:
					return avatarFolder + "Moscow";
				case City.Monaco:
					return avatarFolder + "Monaco";
				case City.Queenstown:
					return avatarFolder + "Queenstown";
				case City.Edinburgh:
					return avatarFolder + "Edinburgh";
				case City.Montreal:
					return avatarFolder + "Montreal";
				case City.Manila:
					return avatarFolder + "Manila";
				case City.Maldives:
					return avatarFolder + "Maldives";
				case City.Vienna:
					return avatarFolder + "Vienna";
				case City.Transilvania:
					return avatarFolder + "Transilvania";
				case City.NorthPole:
					return avatarFolder + "NorthPole";
				case City.Kathmandu:
					return avatarFolder + "Kathmandu";
				case City.Munich:
					return avatarFolder + "Munich";
				case City.KualaLumpur:
					return avatarFolder + "KualaLumpur";
				case City.SiemReap:
					return avatarFolder + "SiemReap";
				case City.Hanoi:
					return avatarFolder + "Hanoi";
				case City.Lisbon:
					return avatarFolder + "Lisbon";
				case City.Cancun:
					return avatarFolder + "Cancun";
				case City.Stockholm:
					return avatarFolder + "Stockholm";
				// A null result means the city has no avatar in this table. It is not an error.
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns the hint telling the player which city unlocks the avatar. The set of cities is
		/// close to, but not the same as, GetAvatarPath's set. Transilvania, NorthPole and Cancun
		/// have a path there but reach the default here, so they return null. Display names are
		/// spelled out with spaces, for example "San Francisco", rather than taken from the enum
		/// member names.
		/// </summary>
		public static string CompleteToUnlockAvatarMessage(this City city)
		{
			switch (city) {
				case City.Sydney:
					return "[4041]Complete Sydney to unlock this avatar";
				case City.Tokyo:
					return "[4042]Complete Tokyo to unlock this avatar";
				case City.SanFrancisco:
					return "[4043]Complete San Francisco to unlock this avatar";
				case City.NewYork:
					return "[4044]Complete New York to unlock this avatar";
				case City.Paris:
					return "[4045]Complete Paris to unlock this avatar";
				case City.London:
					return "[4046]Complete London to unlock this avatar";
				case City.Rome:
					return "[4047]Complete Rome to unlock this avatar";
				case City.Berlin:
					return "[4048]Complete Berlin to unlock this avatar";
				case City.NewOrleans:
					return "[4049]Complete New Orleans to unlock this avatar";
				case City.Barcelona:
					return "[4050]Complete Barcelona to unlock this avatar";
				case City.Shanghai:
					return "[4051]Complete Shanghai to unlock this avatar";
				case City.LosAngeles:
					return "[4052]Complete Los Angeles to unlock this avatar";
				case City.Seoul:
					return "[4053]Complete Seoul to unlock this avatar";
				case City.Havana:
					return "[4054]Complete Havana to unlock this avatar";
				case City.RioDeJaneiro:
					return "[4055]Complete Rio De Janeiro to unlock this avatar";
				case City.SaintPetersburg:
					return "[4056]Complete Saint Petersburg to unlock this avatar";
				case City.MexicoCity:
					return "[4057]Complete Mexico City to unlock this avatar";
				case City.CapeTown:
					return "[4058]Complete Cape Town to unlock this avatar";
				case City.Budapest:
					return "[4059]Complete Budapest to unlock this avatar";
				case City.Tahiti:
					// The bracketed numbers before the text are not consecutive from here on. Each
					// string is kept exactly as written, prefix included.
					return "[4093]Complete Tahiti to unlock this avatar";
				case City.Cairo:
					return "[4275]Complete Cairo to unlock this avatar";
				case City.Dubai:
					return "[4548]Complete Dubai to unlock this avatar";
				case City.Marrakech:
					return "[4549]Complete Marrakech to unlock this avatar";
				case City.Bangkok:
					return "[4884]Complete Bangkok to unlock this avatar";
				// From Istanbul onward the strings have no bracketed prefix. They are plain text,
				// unlike the entries above.
				case City.Istanbul:
					return "Complete Istanbul to unlock this avatar";
				case City.Athens:
					return "Complete Athens to unlock this avatar";
				case City.Amsterdam:
					return "Complete Amsterdam to unlock this avatar";
				case City.Hawaii:
					return "Complete Hawaii to unlock this avatar";
				case City.HongKong:
					return "Complete Hong Kong to unlock this avatar";
				case City.Singapore:
					return "Complete Singapore to unlock this avatar";
				case City.NewDelhi:
					return "Complete New Delhi to unlock this avatar";
				case City.Prague:
					return "Complete Prague to unlock this avatar";
				case City.Venice:
					return "Complete Venice to unlock this avatar";
				case City.Moscow:
					return "Complete Moscow to unlock this avatar";
				case City.Monaco:
					return "Complete Monaco to unlock this avatar";
				case City.Queenstown:
					return "Complete Queenstown to unlock this avatar";
				case City.Edinburgh:
					return "Complete Edinburgh to unlock this avatar";
				case City.Montreal:
					return "Complete Montreal to unlock this avatar";
				case City.Manila:
					return "Complete Manila to unlock this avatar";
				case City.Maldives:
					return "Complete Maldives to unlock this avatar";
				case City.Vienna:
					return "Complete Vienna to unlock this avatar";
				case City.Kathmandu:
					return "Complete Kathmandu to unlock this avatar";
				case City.Munich:
					return "Complete Munich to unlock this avatar";
				case City.KualaLumpur:
					return "Complete Kuala Lumpur to unlock this avatar";
				case City.SiemReap:
					return "Complete Siem Reap to unlock this avatar";
				case City.Hanoi:
					return "Complete Hanoi to unlock this avatar";
				case City.Lisbon:
					return "Complete Lisbon to unlock this avatar";
				case City.Stockholm:
					return "Complete Stockholm to unlock this avatar";
				// Any city not listed, including those after Stockholm in the progression, gets
				// null. Callers must check for it before displaying the result.
				default:
					return null;
			}
		}

		/// <summary>
		/// Builds the reminder by passing the template to Localize, with the city's localized name
		/// as the argument for {0}. The name comes from GetLocalizationName with the argument "P",
		/// used as it stands. For example, for Paris the {0} slot is replaced by whatever
		/// GetLocalizationName("P") returns for Paris.
		/// </summary>
		public static string OneDayRemainingMessage(this City city)
		{
			return "[4411]You have one day left in {0}, come back for more sightseeing!".Localize(city.GetLocalizationName("P"));
		}

		/// <summary>
		/// Follows the same pattern as OneDayRemainingMessage: the same "P" name lookup supplies
		/// the single {0} placeholder, and only the template text differs.
		/// </summary>
		public static string TwoHoursRemainingMessage(this City city)
		{
			return "[4432]Just two hours left in {0}! Come back now to play or extend your stay!".Localize(city.GetLocalizationName("P"));
		}
	}
}
