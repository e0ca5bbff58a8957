/*
 * Defines the Mumbai city map: the shared tables of SO and key-building configs, the arrival
 * spline start, and ten collectible types, each a nested class that supplies strings and asset
 * paths to a base collectible class. CreateCollectibles builds one instance of each type, passing
 * this map as owner. The first type, MumbaiCricketBall, derives from ExtendedCollectible and
 * queues a coroutine on m.tasks to introduce its character once conditions allow. The other nine
 * derive from AfterBuildingCollectible and differ only in their strings and the key-building id
 * they pass to the base constructor. A static flag on MumbaiCricketBall records that the
 * introduction has run, and later constructions read it.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Mumbai : Map
	{
		/// <summary>
		/// Being a public const, this string is copied into the IL of any code that reads it at
		/// compile time, so changing it needs those callers rebuilt.
		/// </summary>
		public const string BuildingInfoTitle = "[15749]Mumbai Building Info Title";

		/// <summary>
		/// Each get builds a new array with two tuples, ("Upgrade_1", 1) and ("Upgrade_2", 3), so
		/// callers can change the result without touching later reads.
		/// </summary>
		protected override Tuple<string, int>[] KBUpgrades
		{
			get
			{
				return new[] {
					Tuple.Create("Upgrade_1", 1),
					Tuple.Create("Upgrade_2", 3)
				};
			}
		}

		/// <summary>
		/// Twelve entries in SO1 to SO12 order; each GoalText has a single {0} format item, filled
		/// in by whoever formats it, and Character values repeat (MumbaiLandscapedesigner appears
		/// three times), so a character name does not identify one entry.
		/// </summary>
		public static readonly Map.SoConfig[] SoConfigs = new Map.SoConfig[] {
			new Map.SoConfig { Title = "[15806]Mumbai SO1 Title",  Description = "[15807]Mumbai SO1 Desc",  Character = "MumbaiAstrologer", CardName = "[15808]Mumbai SO1 Card", CardImage = "5", GoalText = "[15809]Mumbai: Drop {0} SO1" },
			new Map.SoConfig { Title = "[15810]Mumbai SO2 Title",  Description = "[15811]Mumbai SO2 Desc",  Character = "MumbaiEngineer", CardName = "[15812]Mumbai SO2 Card", CardImage = "14", GoalText = "[15813]Mumbai: Drop {0} SO2" },
			new Map.SoConfig { Title = "[15814]Mumbai SO3 Title",  Description = "[15815]Mumbai SO3 Desc",  Character = "MumbaiLandscapedesigner", CardName = "[15816]Mumbai SO3 Card", CardImage = "27", GoalText = "[15817]Mumbai: Drop {0} SO3" },
			new Map.SoConfig { Title = "[15818]Mumbai SO4 Title",  Description = "[15819]Mumbai SO4 Desc",  Character = "MumbaiStartupper", CardName = "[15820]Mumbai SO4 Card", CardImage = "36", GoalText = "[15821]Mumbai: Grow {0} SO4" },
			new Map.SoConfig { Title = "[15822]Mumbai SO5 Title",  Description = "[15823]Mumbai SO5 Desc",  Character = "MumbaiDirector", CardName = "[15824]Mumbai SO5 Card", CardImage = "42", GoalText = "[15825]Mumbai: Drop {0} SO5" },
			new Map.SoConfig { Title = "[15826]Mumbai SO6 Title",  Description = "[15827]Mumbai SO6 Desc",  Character = "MumbaiCricketPlayer", CardName = "[15828]Mumbai SO6 Card", CardImage = "53", GoalText = "[15829]Mumbai: Drop {0} SO6" },
			new Map.SoConfig { Title = "[15830]Mumbai SO7 Title",  Description = "[15831]Mumbai SO7 Desc",  Character = "MumbaiLandscapedesigner", CardName = "[15832]Mumbai SO7 Card", CardImage = "64", GoalText = "[15833]Mumbai: Drop {0} SO7" },
			new Map.SoConfig { Title = "[15834]Mumbai SO8 Title",  Description = "[15835]Mumbai SO8 Desc",  Character = "MumbaiAstrologer", CardName = "[15836]Mumbai SO8 Card", CardImage = "75", GoalText = "[15837]Mumbai: Drop {0} SO8" },
			new Map.SoConfig { Title = "[15838]Mumbai SO9 Title",  Description = "[15839]Mumbai SO9 Desc",  Character = "MumbaiBollywoodStar", CardName = "[15840]Mumbai SO9 Card", CardImage = "84", GoalText = "[15841]Mumbai: Drop {0} SO9" },
			new Map.SoConfig { Title = "[15842]Mumbai SO10 Title", Description = "[15843]Mumbai SO10 Desc", Character = "MumbaiEngineer", CardName = "[15844]Mumbai SO10 Card", CardImage = "97", GoalText = "[15845]Mumbai: Drop {0} SO10" },
			new Map.SoConfig { Title = "[15846]Mumbai SO11 Title", Description = "[15847]Mumbai SO11 Desc", Character = "MumbaiDirector", CardName = "[15848]Mumbai SO11 Card", CardImage = "107", GoalText = "[15849]Mumbai: Drop {0} SO11" },
			new Map.SoConfig { Title = "[15850]Mumbai SO12 Title", Description = "[15851]Mumbai SO12 Desc", Character = "MumbaiLandscapedesigner", CardName = "[15852]Mumbai SO12 Card", CardImage = "112", GoalText = "[15853]Mumbai: Drop {0} SO12" }
		};

		/// <summary>
		/// Twelve entries whose Image paths run KB_01 to KB_12 in array order, so the entry at
		/// index i uses image KB_(i+1); every AppearsAfterKeyBuildingId used below (0 to 10) lies
		/// within this array's bounds.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig { Name = "[15770]Mumbai: Gateway of India",                            Description ="[15771]Mumbai: Gateway of India Description",HelperMessage = "[15772]Mumbai: You can't unlock new levels until you've built the Gateway of India",                              Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_01" },
			new KeyBuildingConfig { Name = "[15773]Mumbai: Bombay Municipal Corporation",                Description ="[15774]Mumbai: Bombay Municipal Corporation Description",HelperMessage = "[15775]Mumbai: You can't unlock new levels until you've built the Bombay Municipal Corporation", Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_02" },
			new KeyBuildingConfig { Name = "[15776]Mumbai: Flora Fountain",                               Description ="[15777]Mumbai: Flora Fountain Description",HelperMessage = "[15778]Mumbai: You can't unlock new levels until you've built the Flora Fountain",                                Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_03" },
			new KeyBuildingConfig { Name = "[15779]Mumbai: University of Mumbai and Rajabai Clock Tower",Description ="[15780]Mumbai: University of Mumbai and\tRajabai Clock Tower Description",HelperMessage = "[15781]Mumbai: You can't unlock new levels until you've built the University of Mumbai and \tRajabai Clock Tower", Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_04" },
			new KeyBuildingConfig { Name = "[15782]Mumbai: Haji Ali Dargah",                             Description ="[15783]Mumbai: Haji Ali Dargah Description",HelperMessage = "[15784]Mumbai: You can't unlock new levels until you've built the Haji Ali Dargah",                              Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_05" },
			new KeyBuildingConfig { Name = "[15785]Mumbai: Taraporevala Aquarium",                       Description ="[15786]Mumbai: Taraporevala Aquarium Description",HelperMessage = "[15787]Mumbai: You can't unlock new levels until you've built the Taraporevala Aquarium",                          Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_06" },
			new KeyBuildingConfig { Name = "[15788]Mumbai: Bombay Stock Exchange",                       Description ="[15789]Mumbai: Bombay Stock Exchange Description",HelperMessage = "[15790]Mumbai: You can't unlock new levels until you've built the Bombay Stock Exchange",                        Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_07" },
			new KeyBuildingConfig { Name = "[15791]Mumbai: Bombay High Court",                           Description ="[15792]Mumbai: Bombay High Court Description",HelperMessage = "[15793]Mumbai: You can't unlock new levels until you've built the Bombay High Court",                            Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_08" },
			new KeyBuildingConfig { Name = "[15794]Mumbai: Global Vipassana Pagoda",                     Description ="[15795]Mumbai: Global Vipassana Pagoda Description",HelperMessage = "[15796]Mumbai: You can't unlock new levels until you've built the Global Vipassana Pagoda",                    Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_09" },
			new KeyBuildingConfig { Name = "[15797]Mumbai: KanheriCaves",                                Description ="[15798]Mumbai: KanheriCaves Description",HelperMessage = "[15799]Mumbai: You can't unlock new levels until you've built the KanheriCaves",                                        Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_10" },
			new KeyBuildingConfig { Name = "[15800]Mumbai: Antilia",                                     Description ="[15801]Mumbai: Antilia Description",HelperMessage = "[15802]Mumbai: You can't unlock new levels until you've built the Antilia",                                                    Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_11" },
			new KeyBuildingConfig { Name = "[15803]Mumbai: Chhatrapati Shivaji Terminus",                Description ="[15804]Mumbai: Chhatrapati Shivaji Terminus Description",HelperMessage = "[15805]Mumbai: You can't unlock new levels until you've built the Chhatrapati Shivaji Terminus",               Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_12" },
		};

		/// <summary>
		/// Only the start point's position is set; the end point keeps whatever position it already
		/// has, and only its tangent angle is forced.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Arrival starts from (6.5, -1.1) in the spline's coordinate space.
			startPoint.Position = new Vector2(6.5f, -1.1f);
			startPoint.TangentAngle = 0;
			// With zero weight as well as zero angle, the start point adds no tangent pull, so the
			// curve leaves it without a bend.
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Instances are constructed in this order and not stored here; each receives this map as
		/// owner, so anything it does with the map happens inside its own constructor.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MumbaiCricketBall(this);
			new MumbaiScarf(this);
			new MumbaiTie(this);
			new MumbaiBattingGloves(this);
			new MumbaiMedalion(this);
			new MumbaiWatch(this);
			new MumbaiSafetyJacket(this);
			new MumbaiBracelets(this);
			new MumbaiBook(this);
			new MumbaiBluetoothHeadset(this);
		}

		/// <summary>
		/// The only collectible here derived from ExtendedCollectible, and the only one with its
		/// own introduction coroutine; its strings place it at level 1.
		/// </summary>
		class MumbaiCricketBall : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every MumbaiCricketBall instance for the life of
			/// the process; once set to true it stays true, even when a new Mumbai map is built.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[15750]Mumbai: Cricket Player asks for Cricket Ball at level 1";
			}

			protected override string GetGoalString()
			{
				return "[15751]Mumbai: Collect all Cricket Ball";
			}

			/// <summary>
			/// The second base argument is true when the city already has at least one level or the
			/// character was introduced earlier; for example, Levels.Count of 0 with the flag still
			/// false passes false, and Levels.Count of 3 passes true whatever the flag is.
			/// </summary>
			public MumbaiCricketBall(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced
				)
			{
				// The coroutine is queued only when the base class has left status at
				// StatusUnlocked; for any other status nothing is scheduled and the flag is not
				// touched.
				if (status == CollectibleConfig.StatusUnlocked)
				{
					this.m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Polls until this map can show the introduction, then runs it once, unless the map
			/// started closing while the coroutine waited.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// A do-while yields at least once before the first check, so the introduction
				// never runs inside the constructor that queued the coroutine.
				do
				{
					// Yields 1f on each pass, so the condition is checked again each time the task
					// runner resumes the coroutine.
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.camera != null);
				// Leaves the flag false when the map is closing, so a later construction still
				// sees no introduction and can queue it again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter is called, so it is already true
					// if anything in that call constructs another MumbaiCricketBall.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class MumbaiScarf : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base constructor as the key-building id; 0 is the lowest id used here.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[15752]Mumbai: Bollywood Star asks for Scarf at level 11";
			}

			protected override string GetGoalString()
			{
				return "[15753]Mumbai: Collect all Scarf";
			}

			/// <summary>
			/// Each AfterBuildingCollectible constructor only forwards owner and its own constant;
			/// all behaviour beyond the overridden strings comes from the base class.
			/// </summary>
			public MumbaiScarf(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiTie : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1; ids rise by one for the first three after-building collectibles (0, 1, 2).
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[15754]Mumbai: Startupper asks for Tie at level 21";
			}

			protected override string GetGoalString()
			{
				return "[15755]Mumbai: Collect all Tie";
			}

			public MumbaiTie(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiBattingGloves : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2, the last of the consecutive run before the gap at 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[15756]Mumbai: Cricket Player asks for Batting Gloves at level 31";
			}

			protected override string GetGoalString()
			{
				return "[15757]Mumbai: Collect all Batting Gloves";
			}

			public MumbaiBattingGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiMedalion : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4; no collectible in this map uses key-building id 3.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[15758]Mumbai: Astrologer asks for Medalion at level 51";
			}

			protected override string GetGoalString()
			{
				return "[15759]Mumbai: Collect all Medalion";
			}

			public MumbaiMedalion(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiWatch : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[15760]Mumbai: Bollywood Star asks for Watch at level 61";
			}

			protected override string GetGoalString()
			{
				return "[15761]Mumbai: Collect all Watch";
			}

			public MumbaiWatch(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiSafetyJacket : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6; the next type jumps to 8, so id 7 is also unused here.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[15762]Mumbai: Engineer asks for Safety Jacket at level 71";
			}

			protected override string GetGoalString()
			{
				return "[15763]Mumbai: Collect all Safety Jacket";
			}

			public MumbaiSafetyJacket(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiBracelets : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[15764]Mumbai: Astrologer asks for Bracelets at level 91";
			}

			protected override string GetGoalString()
			{
				return "[15765]Mumbai: Collect all Bracelets";
			}

			public MumbaiBracelets(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiBook : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[15766]Mumbai: Astrologer asks for Book at level 101";
			}

			protected override string GetGoalString()
			{
				return "[15767]Mumbai: Collect all Book";
			}

			public MumbaiBook(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MumbaiBluetoothHeadset : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10, the highest id used, so KbConfigs index 11 (KB_12) has no collectible after
			/// it.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "MumbaiCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Mumbai/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[15768]Mumbai: Startupper asks for Bluetooth Headset at level 111";
			}

			protected override string GetGoalString()
			{
				return "[15769]Mumbai: Collect all Bluetooth Headset";
			}

			public MumbaiBluetoothHeadset(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
