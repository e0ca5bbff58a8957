/*
 * Holds achievement identifiers: one public string array per city coin set plus three standalone
 * constants. It also exposes static connection, reporting and reset methods whose bodies are
 * empty, so calling them does nothing and needs no setup or call order. The methods read and
 * change no state. Callers that index the arrays depend on element order, since a position is the
 * only link between an entry and its slot.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Widget;

namespace Match
{
	/// <summary>
	/// Static holder, so no instance exists and every member is reached through the class name.
	/// </summary>
	public static class Achievements
	{
		/// <summary>
		/// Empty body: this, Connect and ResetAchievements return at once with no side effects.
		/// </summary>
		public static void Initialize()
		{
		}

		public static void Connect()
		{
		}

		/// <summary>
		/// Empty body, so both arguments are ignored; when omitted, progress defaults to 100.
		/// </summary>
		public static void ReportAchievement(string achievementId, float progress = 100)
		{
		}

		public static void ResetAchievements()
		{
		}

		/// <summary>
		/// Twelve entries sharing one prefix; each trailing comment gives the upper-case form of
		/// that entry's suffix.
		/// </summary>
		public static string [] SydneyCoinAchievementsIds = new string[]
		{
			"worldsagaF2P10_maritimebell", //MARITIME_BELL
			"worldsagaF2P10_chinatown",//CHINATOWN
			"worldsagaF2P10_royal",//ROYAL
			"worldsagaF2P10_flyinghigh", //FLYING_HIGH
			"worldsagaF2P10_regent",//REGENT
			"worldsagaF2P10_codex",//CODEX
			"worldsagaF2P10_goldenwattle",//GOLDEN_WATTLE
			"worldsagaF2P10_officer",//OFFICER
			"worldsagaF2P10_flagkeeper",//FLAGKEEPER
			"worldsagaF2P10_setsails",//SET_SAILS
			"worldsagaF2P10_stargazer",//STAR_GAZER
			"worldsagaF2P10_connectingshores",//CONNECTING_SHORES
		};

		/// <summary>
		/// Also twelve prefixed entries, but without the trailing upper-case comments the other
		/// prefixed lists carry.
		/// </summary>
		public static string [] TokyoCoinAchievementsIds = new string[]
		{
			"worldsagaF2P10_latebloomer",
			"worldsagaF2P10_spiritualseeker",
			"worldsagaF2P10_goodcatch",
			"worldsagaF2P10_blackbelt",
			"worldsagaF2P10_shoptilyoudrop",
			"worldsagaF2P10_fasttracker",
			"worldsagaF2P10_emperorsenvy",
			"worldsagaF2P10_dancedance",
			"worldsagaF2P10_highandmighty",
			"worldsagaF2P10_rainbowbright",
			"worldsagaF2P10_wheelturner",
			"worldsagaF2P10_treetopper"
		};

		public static string[] SanFranciscoCoinAchievementsIds = new string[]
		{
			"worldsagaF2P10_artiste",//ARTISTE
			"worldsagaF2P10_balancer",//BALANCER
			"worldsagaF2P10_peak",//PEAK
			"worldsagaF2P10_spectator",//SPECTATOR
			"worldsagaF2P10_oaklandraver",//OAKLAND_RAVER
			"worldsagaF2P10_crabby",//CRABBY
			"worldsagaF2P10_lostislander",//LOST_ISLANDER
			"worldsagaF2P10_hotchocolate",//HOT_CHOCOLATE
			"worldsagaF2P10_artpatron",//ART_PATRON
			"worldsagaF2P10_ethereal",//ETHEREAL
			"worldsagaF2P10_swimmer",//SWIMMER
			"worldsagaF2P10_tolltaker"//TOLLTAKER
		};

		/// <summary>
		/// Fifteen entries rather than twelve, laid out in five groups of three separated by blank
		/// lines.
		/// </summary>
		public static string[] NewYorkCoinAchievementsIds = new string[]
		{
			"worldsagaF2P10_paradeleader", //PARADE_LEADER
			"worldsagaF2P10_elephantapproved",//ELEPHANT_APPROVED
			"worldsagaF2P10_showstopper",//SHOWSTOPPER

			"worldsagaF2P10_bigattraction",//BIG_ATTRACTION
			"worldsagaF2P10_persistentpatron",//PERSISTENT_PATRON
			"worldsagaF2P10_onemanband",//ONE_MAN_BAND

			"worldsagaF2P10_pressedfortime",//PRESSED_FOR_TIME
			"worldsagaF2P10_lavieboheme",//LA_VIE_BOHEME
			"worldsagaF2P10_trainspotter",//TRAIN_SPOTTER

			"worldsagaF2P10_droppedtheball",//DROPPED_THE_BALL
			"worldsagaF2P10_skyscraperscholar",//SKYSCRAPER_SCHOLAR
			"worldsagaF2P10_decadentdecorator",//DECADENT_DECORATOR

			"worldsagaF2P10_goingonce",//GOING_ONCE
			"worldsagaF2P10_gothicrevivalist",//GOTHIC_REVIVALIST
			"worldsagaF2P10_friendofliberty"//FRIEND_OF_LIBERTY
		};

		/// <summary>
		/// Twelve entries in a different form from the prefixed ones, written without trailing name
		/// comments.
		/// </summary>
		public static string[] ParisCoinAchievementsIds = new string[]
		{
			"CgkIrdqyyu8eEAIQQQ",
			"CgkIrdqyyu8eEAIQQg",
			"CgkIrdqyyu8eEAIQQw",
			"CgkIrdqyyu8eEAIQRA",
			"CgkIrdqyyu8eEAIQRQ",
			"CgkIrdqyyu8eEAIQRg",
			"CgkIrdqyyu8eEAIQRw",
			"CgkIrdqyyu8eEAIQSA",
			"CgkIrdqyyu8eEAIQSQ",
			"CgkIrdqyyu8eEAIQSg",
			"CgkIrdqyyu8eEAIQSw",
			"CgkIrdqyyu8eEAIQTA"
		};

		public static string[] LondonCoinAchievementsIds = new string[]
		{
			"CgkIrdqyyu8eEAIQNA",
			"CgkIrdqyyu8eEAIQNQ",
			"CgkIrdqyyu8eEAIQNg",
			"CgkIrdqyyu8eEAIQNw",
			"CgkIrdqyyu8eEAIQOA",
			"CgkIrdqyyu8eEAIQOQ",
			"CgkIrdqyyu8eEAIQOg",
			"CgkIrdqyyu8eEAIQOw",
			"CgkIrdqyyu8eEAIQPA",
			"CgkIrdqyyu8eEAIQPg",
			"CgkIrdqyyu8eEAIQPw",
			"CgkIrdqyyu8eEAIQQA"
		};

		/// <summary>
		/// The only array marked readonly, which stops the field from being reassigned but leaves
		/// its twelve elements writable.
		/// </summary>
		public static readonly string [] RomeCoinAchievementsIds = new string[]
		{
			"CgkIrdqyyu8eEAIQTQ",
			"CgkIrdqyyu8eEAIQTg",
			"CgkIrdqyyu8eEAIQTw",

			"CgkIrdqyyu8eEAIQUA",
			"CgkIrdqyyu8eEAIQUQ",
			"CgkIrdqyyu8eEAIQUg",

			"CgkIrdqyyu8eEAIQUw",
			"CgkIrdqyyu8eEAIQVA",
			"CgkIrdqyyu8eEAIQVQ",

			"CgkIrdqyyu8eEAIQVg",
			"CgkIrdqyyu8eEAIQVw",
			"CgkIrdqyyu8eEAIQWA",
		};

		/// <summary>
		/// These three identifiers sit outside every per-city array, so code that walks the arrays
		/// never reaches them.
		/// </summary>
		public const string ResourceMagnateAchievementId = "worldsagaF2P10_resourcemagnate";
		public const string BrokerAchievementId = "worldsagaF2P10_broker";
		public const string PrivateJetAchievementId = "worldsagaF2P10_privatejet";

		private const int ResolveRequestCode = 9001;
	}
}
