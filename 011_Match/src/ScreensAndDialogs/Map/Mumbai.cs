/*
 * Defines the Mumbai map as a subclass of Map. It holds two public static tables of twelve
 * key-building entries and twelve SO entries, an upgrade list, the start point of the arrival
 * spline, and ten nested collectible types. CreateCollectibles constructs the ten collectibles in
 * a fixed order and passes the map to each as owner. The first collectible derives from
 * ExtendedCollectible and decides at construction whether to queue an introduction task. The other
 * nine derive from AfterBuildingCollectible and each pass a fixed key-building id. The only
 * mutable state is the static characterIntroduced flag of the first collectible, which every
 * Mumbai map instance in the process shares.
 */
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{


	public class Mumbai : Map
	{

#pragma warning disable 0169, 0414
		/// <summary>
		/// Twelve entries, kept in order. The image path of the entry at index i ends in KB_
		/// followed by i + 1 as two digits, so index 0 gives KB_01 and index 11 gives KB_12.
		/// Warnings 0169 and 0414 are disabled only around the two tables and restored after
		/// SoConfigs.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				// Name, Description and HelperMessage are stored exactly as written, bracketed
				// prefix included. Each HelperMessage repeats the building named in Name.
				Name = "[15770]Mumbai: Gateway of India",
				Description = "[15771]Mumbai: Gateway of India Description",
				HelperMessage = "[15772]Mumbai: You can't unlock new levels until you've built the Gateway of India",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[15773]Mumbai: Bombay Municipal Corporation",
				Description = "[15774]Mumbai: Bombay Municipal Corporation Description",
				HelperMessage = "[15775]Mumbai: You can't unlock new levels until you've built the Bombay Municipal Corporation",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[15776]Mumbai: Flora Fountain",
				Description = "[15777]Mumbai: Flora Fountain Description",
				HelperMessage = "[15778]Mumbai: You can't unlock new levels until you've built the Flora Fountain",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[15779]Mumbai: University of Mumbai and Rajabai Clock Tower",
				Description = "[15780]Mumbai: University of Mumbai and	Rajabai Clock Tower Description",
				HelperMessage = "[15781]Mumbai: You can't unlock new levels until you've built the University of Mumbai and 	Rajabai Clock Tower",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[15782]Mumbai: Haji Ali Dargah",
				Description = "[15783]Mumbai: Haji Ali Dargah Description",
				HelperMessage = "[15784]Mumbai: You can't unlock new levels until you've built the Haji Ali Dargah",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[15785]Mumbai: Taraporevala Aquarium",
				Description = "[15786]Mumbai: Taraporevala Aquarium Description",
				HelperMessage = "[15787]Mumbai: You can't unlock new levels until you've built the Taraporevala Aquarium",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[15788]Mumbai: Bombay Stock Exchange",
				Description = "[15789]Mumbai: Bombay Stock Exchange Description",
				HelperMessage = "[15790]Mumbai: You can't unlock new levels until you've built the Bombay Stock Exchange",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[15791]Mumbai: Bombay High Court",
				Description = "[15792]Mumbai: Bombay High Court Description",
				HelperMessage = "[15793]Mumbai: You can't unlock new levels until you've built the Bombay High Court",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[15794]Mumbai: Global Vipassana Pagoda",
				Description = "[15795]Mumbai: Global Vipassana Pagoda Description",
				HelperMessage = "[15796]Mumbai: You can't unlock new levels until you've built the Global Vipassana Pagoda",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[15797]Mumbai: KanheriCaves",
				Description = "[15798]Mumbai: KanheriCaves Description",
				HelperMessage = "[15799]Mumbai: You can't unlock new levels until you've built the KanheriCaves",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[15800]Mumbai: Antilia",
				Description = "[15801]Mumbai: Antilia Description",
				HelperMessage = "[15802]Mumbai: You can't unlock new levels until you've built the Antilia",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[15803]Mumbai: Chhatrapati Shivaji Terminus",
				Description = "[15804]Mumbai: Chhatrapati Shivaji Terminus Description",
				HelperMessage = "[15805]Mumbai: You can't unlock new levels until you've built the Chhatrapati Shivaji Terminus",
				Image = "Game/Levels/Mumbai/Data/KeyBuildings/KB_12",
			},
		};
		/// <summary>
		/// Twelve entries; the Title, Description, CardName and GoalText of the Nth entry all
		/// mention SO plus N. Characters repeat across entries: MumbaiAstrologer appears at SO1 and
		/// SO8, MumbaiEngineer at SO2 and SO10, MumbaiDirector at SO5 and SO11, and
		/// MumbaiLandscapedesigner at SO3, SO7 and SO12.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				// CardImage is a numeric string rather than an int, and it rises from entry to
				// entry (5, 14, 27 up to 112). GoalText contains the composite format item {0}, so
				// formatting it needs one argument. Only SO4 says Grow where the others say Drop.
				Title = "[15806]Mumbai SO1 Title",
				Description = "[15807]Mumbai SO1 Desc",
				Character = "MumbaiAstrologer",
				CardName = "[15808]Mumbai SO1 Card",
				CardImage = "5",
				GoalText = "[15809]Mumbai: Drop {0} SO1",
			},
			new SoConfig {
				Title = "[15810]Mumbai SO2 Title",
				Description = "[15811]Mumbai SO2 Desc",
				Character = "MumbaiEngineer",
				CardName = "[15812]Mumbai SO2 Card",
				CardImage = "14",
				GoalText = "[15813]Mumbai: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[15814]Mumbai SO3 Title",
				Description = "[15815]Mumbai SO3 Desc",
				Character = "MumbaiLandscapedesigner",
				CardName = "[15816]Mumbai SO3 Card",
				CardImage = "27",
				GoalText = "[15817]Mumbai: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[15818]Mumbai SO4 Title",
				Description = "[15819]Mumbai SO4 Desc",
				Character = "MumbaiStartupper",
				CardName = "[15820]Mumbai SO4 Card",
				CardImage = "36",
				GoalText = "[15821]Mumbai: Grow {0} SO4",
			},
			new SoConfig {
				Title = "[15822]Mumbai SO5 Title",
				Description = "[15823]Mumbai SO5 Desc",
				Character = "MumbaiDirector",
				CardName = "[15824]Mumbai SO5 Card",
				CardImage = "42",
				GoalText = "[15825]Mumbai: Drop {0} SO5",
			},
			new SoConfig {
				Title = "[15826]Mumbai SO6 Title",
				Description = "[15827]Mumbai SO6 Desc",
				Character = "MumbaiCricketPlayer",
				CardName = "[15828]Mumbai SO6 Card",
				CardImage = "53",
				GoalText = "[15829]Mumbai: Drop {0} SO6",
			},
			new SoConfig {
				Title = "[15830]Mumbai SO7 Title",
				Description = "[15831]Mumbai SO7 Desc",
				Character = "MumbaiLandscapedesigner",
				CardName = "[15832]Mumbai SO7 Card",
				CardImage = "64",
				GoalText = "[15833]Mumbai: Drop {0} SO7",
			},
			new SoConfig {
				Title = "[15834]Mumbai SO8 Title",
				Description = "[15835]Mumbai SO8 Desc",
				Character = "MumbaiAstrologer",
				CardName = "[15836]Mumbai SO8 Card",
				CardImage = "75",
				GoalText = "[15837]Mumbai: Drop {0} SO8",
			},
			new SoConfig {
				Title = "[15838]Mumbai SO9 Title",
				Description = "[15839]Mumbai SO9 Desc",
				Character = "MumbaiBollywoodStar",
				CardName = "[15840]Mumbai SO9 Card",
				CardImage = "84",
				GoalText = "[15841]Mumbai: Drop {0} SO9",
			},
			new SoConfig {
				Title = "[15842]Mumbai SO10 Title",
				Description = "[15843]Mumbai SO10 Desc",
				Character = "MumbaiEngineer",
				CardName = "[15844]Mumbai SO10 Card",
				CardImage = "97",
				GoalText = "[15845]Mumbai: Drop {0} SO10",
			},
			new SoConfig {
				Title = "[15846]Mumbai SO11 Title",
				Description = "[15847]Mumbai SO11 Desc",
				Character = "MumbaiDirector",
				CardName = "[15848]Mumbai SO11 Card",
				CardImage = "107",
				GoalText = "[15849]Mumbai: Drop {0} SO11",
			},
			new SoConfig {
				Title = "[15850]Mumbai SO12 Title",
				Description = "[15851]Mumbai SO12 Desc",
				Character = "MumbaiLandscapedesigner",
				CardName = "[15852]Mumbai SO12 Card",
				CardImage = "112",
				GoalText = "[15853]Mumbai: Drop {0} SO12",
			},
		};
#pragma warning restore 0169, 0414

		/// <summary>
		/// The getter builds a new array on every read, so a caller that changes the result does
		/// not affect later reads. It pairs Upgrade_1 with 1 and Upgrade_2 with 3.
		/// </summary>
		protected override System.Tuple<string, int>[] KBUpgrades { get { return new[] { new System.Tuple<string, int>("Upgrade_1", 1), new System.Tuple<string, int>("Upgrade_2", 3) }; } }

		/// <summary>
		/// The start point goes to (6.5, -1.1) with zero tangent angle and weight. Only the end
		/// point's tangent angle is set, so its position and tangent weight keep whatever values
		/// they had when passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints(Lime.SplinePoint startPoint, Lime.SplinePoint endPoint)
		{
			startPoint.Position = new Lime.Vector2(6.5f, -1.1f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Constructs the ten collectibles in the order their widget level numbers rise (1, 11, 21
		/// up to 111). Nothing here keeps the references, and each constructor receives this map as
		/// owner.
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
		/// The level 1 collectible, the only one here not given a key-building id.
		/// characterIntroduced is static, so once IntroduceTask sets it, it stays true for every
		/// later MumbaiCricketBall in the process, including those built for new Mumbai map
		/// instances.
		/// </summary>
		class MumbaiCricketBall : ExtendedCollectible
		{
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible1"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO1"; }

			protected override string GetInitialString() { return "[15750]Mumbai: Cricket Player asks for Cricket Ball at level 1"; }
			protected override string GetGoalString() { return "[15751]Mumbai: Collect all Cricket Ball"; }

			/// <summary>
			/// The second base argument is true when the city already has at least one level or the
			/// character was introduced earlier. When Count &gt; 0, the short-circuit || never
			/// reads the static flag. Example: a city with zero levels and no earlier introduction
			/// passes false.
			/// </summary>
			public MumbaiCricketBall(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, itemsCount: 10)
			{
				// IntroduceTask is queued only when status is Active after the base constructor
				// runs; any other status skips the introduction entirely.
				if (status == CollectibleStatus.Active) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				// The do-while yields 1f at least once, even if the conditions already hold. It
				// keeps yielding until m.IsTopDialog() returns true and
				// m.Camera.CameraTargetWidget is null.
				do yield return 1f; while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is true once the wait ends, the task stops without setting the
				// flag, so a later construction can still queue the introduction. The flag is set
				// before IntroduceCharacter runs.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

		}

		/// <summary>
		/// Key-building ids in this file are 0, 1, 2, 4, 5, 6, 8, 9 and 10. The level number in
		/// each widget name equals 10 × id + 11, so id 0 gives Level11 and id 10 gives Level111. No
		/// class uses ids 3 or 7, which would be levels 41 and 81.
		/// </summary>
		class MumbaiScarf : AfterBuildingCollectible
		{
			protected const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			/// <summary>
			/// The marker and icon numbers follow the position in CreateCollectibles: this is
			/// second, hence MumbaiCollectible2 and SO2.
			/// </summary>
			public override string GetDialogMarkerName() { return "MumbaiCollectible2"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO2"; }

			protected override string GetInitialString() { return "[15752]Mumbai: Bollywood Star asks for Scarf at level 11"; }
			protected override string GetGoalString() { return "[15753]Mumbai: Collect all Scarf"; }

			/// <summary>
			/// Passes the key-building id and itemsCount 10, as every collectible in this file
			/// does; the constructor body adds nothing.
			/// </summary>
			public MumbaiScarf(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiTie : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 gives Level21, since 10 × 1 + 11 = 21.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible3"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO3"; }

			protected override string GetInitialString() { return "[15754]Mumbai: Startupper asks for Tie at level 21"; }
			protected override string GetGoalString() { return "[15755]Mumbai: Collect all Tie"; }

			public MumbaiTie(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiBattingGloves : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2 gives Level31; the next class jumps to id 4.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible4"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO4"; }

			protected override string GetInitialString() { return "[15756]Mumbai: Cricket Player asks for Batting Gloves at level 31"; }
			protected override string GetGoalString() { return "[15757]Mumbai: Collect all Batting Gloves"; }

			public MumbaiBattingGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiMedalion : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows id 2 with no class for id 3, and Level51 still equals 10 × 4 + 11.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible5"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO5"; }

			protected override string GetInitialString() { return "[15758]Mumbai: Astrologer asks for Medalion at level 51"; }
			protected override string GetGoalString() { return "[15759]Mumbai: Collect all Medalion"; }

			public MumbaiMedalion(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiWatch : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5 gives Level61.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible6"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO6"; }

			protected override string GetInitialString() { return "[15760]Mumbai: Bollywood Star asks for Watch at level 61"; }
			protected override string GetGoalString() { return "[15761]Mumbai: Collect all Watch"; }

			public MumbaiWatch(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiSafetyJacket : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6 gives Level71; the next class jumps to id 8.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible7"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO7"; }

			protected override string GetInitialString() { return "[15762]Mumbai: Engineer asks for Safety Jacket at level 71"; }
			protected override string GetGoalString() { return "[15763]Mumbai: Collect all Safety Jacket"; }

			public MumbaiSafetyJacket(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiBracelets : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows id 6 with no class for id 7, and Level91 equals 10 × 8 + 11.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible8"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO8"; }

			protected override string GetInitialString() { return "[15764]Mumbai: Astrologer asks for Bracelets at level 91"; }
			protected override string GetGoalString() { return "[15765]Mumbai: Collect all Bracelets"; }

			public MumbaiBracelets(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiBook : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9 gives Level101.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible9"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO9"; }

			protected override string GetInitialString() { return "[15766]Mumbai: Astrologer asks for Book at level 101"; }
			protected override string GetGoalString() { return "[15767]Mumbai: Collect all Book"; }

			public MumbaiBook(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

		class MumbaiBluetoothHeadset : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id in this file; Level111 equals 10 × 10 + 11.
			/// </summary>
			protected const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "MumbaiCollectible10"; }
			public override string GetIconTexturePath() { return "Game/Levels/Mumbai/Data/StoryAni/SO10"; }

			protected override string GetInitialString() { return "[15768]Mumbai: Startupper asks for Bluetooth Headset at level 111"; }
			protected override string GetGoalString() { return "[15769]Mumbai: Collect all Bluetooth Headset"; }

			public MumbaiBluetoothHeadset(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}

		}

	}

}
