/*
 * Two enums naming character animations and character skins.
 */
using Lime;
using Yuzu;

namespace TravelMatch.Types.Sam
{
	public enum SamAnimation
	{
		/// <summary>
		/// Values follow declaration order from 0, so inserting or reordering members renumbers
		/// every later one.
		/// </summary>
		Def,
		Idle01,
		IdleSmiling,
		Waving01,
		Waving02,
		Happy01,
		Happy02,
		Confus,
		Camera,
		Tabletina,
		TabletFast,
		Gift,
		HardTrans,
		HardGoals01,
		HardGoals02,
		HardGoals03,
		HardWin01,
		HardLose01,
		FromConfusedToIdle,
		ConfusLoop,
		TapAnywhere,
		Tap,
		Talk,
		Talk1,
		Bye,
		Idle,
		FalingFromBox,
		Stand,
		OpenClose,
		Normal,
		Explaining,
		Win,
		Typewrite,
		Skewers,
		Indicate,
		Happiness,
		Handshake,
		Dances,
		Attention,
		Hint,
		Joy,
		ThinkingAndMove,
		AllAnxious,
		Hug,
		Lose,
		Talking,
		PointRightTapAnywhere,
		Speak,
		Thinking1,
		Celebrate,
		Idle04,
		Theta,
		Will,
		WelcomeBack,
		Happy,
		Welcome,
		Intro,
		MapMenu,
		Confused,
		Left,
		Speech,
		Occasional,
		TappingWithFriendly,
		Cheer,
		BonusSelectionIntro,
		Angry,
		Workout,
		Urgent1,
		Tremor,
		Thinking,
		Starting,
		Speak05,
		Loop,
		JustBegin,
		Invalid,
		Hi,
		Hand,
		Dribbling,
		ClickLeft,
		AngryHard,
		A,
		Wrap,
		Event1Share
	}

	public enum SamSkin
	{
		/// <summary>
		/// Values 1 and 12 are unused; 0, 2 and 3 are special.
		/// </summary>
		None,
		Auto = 2,
		Default = 3,

		/// <summary>
		/// Variants of a base value n are numbered n*1000+k, e.g. Default 3 with 3001 to 3006, and
		/// Everest 4 with 4001 and 4002.
		/// </summary>
		Intro = 3001,
		ComicCon = 3002,

		StarterPack = 3003,
		HardLevel = 3004,
		Backpack = 3005,
		BackToSchool2021 = 3006,

		Everest = 4,
		EverestHard = 4001,
		SkiValley = 4002,

		Tiger = 5,
		Cat = 5001,

		Marathon = 6,

		Transilvania = 7,

		Mexico = 8,

		Christmas = 9,

		SweetHeart = 10,

		Warrior = 11,

		Reef = 13,

		MotherDay = 14,

		BBQ = 15,

		SpaceCamp = 16,

		Birthday = 17,

		Transilvania02 = 18,

		BuildingRush = 19,

		NewYearParty = 20,

		CommunityGoal = 21,

		EoCTournament = 22,

		Nutcracker = 23,

		BuildYourIsland = 24,
		BuildYourIslandNoHat = 25,

		AlicesAdventures = 26,

		Aquarium = 27,

		/// <summary>
		/// With no initializer this follows Aquarium (27), so it is 28 and each later member counts
		/// up to Scientist = 79, clear of all explicit values.
		/// </summary>
		Halloween,
		IntroHalloween,
		Easter_2022,
		GodMode,
		VestWithPlans,
		Jack,
		Cells,
		TicketMania,
		TravelMatch_Pirat_HardNight,
		Fall,
		Mountainer,
		MountainerHardMode,
		SummerCamp,
		PetMonth,
		OrientExpress,
		SweetheartIsland,
		BackToSchool,
		Sweetshop,
		GummyOlympic,
		GummyOlympics,
		Aquaventure,
		ShamrockBeach,
		Safari,
		Space,
		Halloween2020,
		NewYearsEve,
		Birhdayz,
		StorybookRetreat,
		FestivalOfTHeAncestors,
		Samsaurus,
		Ringo,
		Chibi,
		MINIMUM,
		MINIMUM_BALD,
		MINIMUM_BALD_L,
		MINIMUM_CAP,
		MINIMUM_FULL_L,
		MINIMUM_LUCK,
		Angry,
		YellowTow,
		Map,
		Event1,
		Theater,
		QuestionMark,
		Regular,
		Confused,
		MiniGame,
		Business,
		Available,
		BabySundrop,
		Party,
		Scientist,
		/// <summary>
		/// Alias for Default, value 3.
		/// </summary>
		DEFAULT = Default,
		Invalid = -1
	}
}
