/*
 * Defines the ChiangMai map: the ten collectible quests it creates, plus two static tables of
 * twelve SoConfig entries and twelve KeyBuildingConfig entries made of tagged text keys, character
 * names and asset paths. CreateCollectibles builds one instance of each nested collectible class,
 * with the map as owner. Every collectible overrides the same five getters: dialog marker, icon
 * path, initial text, goal text and root widget name. The first derives from ExtendedCollectible
 * and introduces its character through a deferred task, while the other nine derive from
 * AfterBuildingCollectible, passing a key-building id and an item count of 10.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;
	using Match;
	using Toolbox = Match.Toolbox;
	using TravelMatch.Types.Configs;

	/// <summary>
	/// Map subclass whose only overridden behavior here is CreateCollectibles; the two config
	/// arrays are static readonly, so they are built once per process and shared by every ChiangMai
	/// instance.
	/// </summary>
	public class ChiangMai : Map
	{
		/// <summary>
		/// Builds the ten collectibles in a fixed order, Clip first and Hat last. The new objects
		/// are not kept in any variable here, so any link to this map is made by their
		/// constructors, which all receive this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// ChiangMaiClip reads this map's cityData.Levels.Count and its class-wide
			// characterIntroduced flag at construction, so its base arguments reflect the state at
			// the moment CreateCollectibles runs.
			new ChiangMaiClip(this);
			new ChiangMaiJug(this);
			new ChiangMaiChefSHat(this);
			new ChiangMaiGloves(this);
			new ChiangMaiBandana(this);
			new ChiangMaiHeadphones(this);
			new ChiangMaiCarbine(this);
			new ChiangMaiOil(this);
			new ChiangMaiDish(this);
			new ChiangMaiHat(this);
		}

		/// <summary>
		/// Twelve SoConfig entries, marked 0 to 11. Each text field is a bracketed numeric tag
		/// followed by a key, and the tags run consecutively, four per entry, from 21543 to 21590.
		/// CardImage is held as a string, not a number. The same Character can appear in several
		/// entries, e.g. ChiangMaiITstudent in entries 1 to 3. The array length also feeds the
		/// ChiangMaiClip constructor, so adding or removing entries changes the value passed there.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new []{
			// 0
			new SoConfig {
				// Every GoalText keeps a {0} slot in the composite-format style; the value that
				// fills it comes from whichever code formats this text.
				Title       = "[21543]ChiangMai SO1 Title",
				Description = "[21544]ChiangMai SO1 Desc",
				Character   = "ChiangMaiCulinaryArtsTeacher",
				CardName    = "[21545]ChiangMai SO1 Card",
				CardImage   = "2",
				GoalText    = "[21546]ChiangMai: Drop {0} SO1"
			},

			// 1
			new SoConfig {
				Title       = "[21547]ChiangMai SO2 Title",
				Description = "[21548]ChiangMai SO2 Desc",
				Character   = "ChiangMaiITstudent",
				CardName    = "[21549]ChiangMai SO2 Card",
				CardImage   = "16",
				GoalText    = "[21550]ChiangMai: Drop {0} SO2"
			},

			// 2
			new SoConfig {
				Title       = "[21551]ChiangMai SO3 Title",
				Description = "[21552]ChiangMai SO3 Desc",
				Character   = "ChiangMaiITstudent",
				CardName    = "[21553]ChiangMai SO3 Card",
				CardImage   = "25",
				GoalText    = "[21554]ChiangMai: Drop {0} SO3"
			},

			// 3
			new SoConfig {
				Title       = "[21555]ChiangMai SO4 Title",
				Description = "[21556]ChiangMai SO4 Desc",
				Character   = "ChiangMaiITstudent",
				CardName    = "[21557]ChiangMai SO4 Card",
				CardImage   = "38",
				GoalText    = "[21558]ChiangMai: Drop {0} SO4"
			},

			// 4
			new SoConfig {
				Title       = "[21559]ChiangMai SO5 Title",
				Description = "[21560]ChiangMai SO5 Desc",
				Character   = "ChiangMaiClimber",
				CardName    = "[21561]ChiangMai SO5 Card",
				CardImage   = "45",
				GoalText    = "[21562]ChiangMai: Drop {0} SO5"
			},

			// 5
			new SoConfig {
				Title       = "[21563]ChiangMai SO6 Title",
				Description = "[21564]ChiangMai SO6 Desc",
				Character   = "ChiangMaiMasseuse",
				CardName    = "[21565]ChiangMai SO6 Card",
				CardImage   = "52",
				GoalText    = "[21566]ChiangMai: Drop {0} SO6"
			},

			// 6
			new SoConfig {
				Title       = "[21567]ChiangMai SO7 Title",
				Description = "[21568]ChiangMai SO7 Desc",
				Character   = "ChiangMaiCulinaryArtsTeacher",
				CardName    = "[21569]ChiangMai SO7 Card",
				CardImage   = "66",
				GoalText    = "[21570]ChiangMai: Drop {0} SO7"
			},

			// 7
			new SoConfig {
				Title       = "[21571]ChiangMai SO8 Title",
				Description = "[21572]ChiangMai SO8 Desc",
				Character   = "ChiangMaiMasseuse",
				CardName    = "[21573]ChiangMai SO8 Card",
				CardImage   = "73",
				GoalText    = "[21574]ChiangMai: Drop {0} SO8"
			},

			// 8
			new SoConfig {
				Title       = "[21575]ChiangMai SO9 Title",
				Description = "[21576]ChiangMai SO9 Desc",
				Character   = "ChiangMaiBarista",
				CardName    = "[21577]ChiangMai SO9 Card",
				CardImage   = "82",
				GoalText    = "[21578]ChiangMai: Drop {0} SO9"
			},

			// 9
			new SoConfig {
				Title       = "[21579]ChiangMai SO10 Title",
				Description = "[21580]ChiangMai SO10 Desc",
				Character   = "ChiangMaiBarista",
				CardName    = "[21581]ChiangMai SO10 Card",
				CardImage   = "95",
				GoalText    = "[21582]ChiangMai: Drop {0} SO10"
			},

			// 10
			new SoConfig {
				Title       = "[21583]ChiangMai SO11 Title",
				Description = "[21584]ChiangMai SO11 Desc",
				Character   = "ChiangMaiClimber",
				CardName    = "[21585]ChiangMai SO11 Card",
				CardImage   = "108",
				GoalText    = "[21586]ChiangMai: Drop {0} SO11"
			},

			// 11
			new SoConfig {
				Title       = "[21587]ChiangMai SO12 Title",
				Description = "[21588]ChiangMai SO12 Desc",
				Character   = "ChiangMaiClimber",
				CardName    = "[21589]ChiangMai SO12 Card",
				CardImage   = "116",
				GoalText    = "[21590]ChiangMai: Drop {0} SO12"
			},
		};

		/// <summary>
		/// Twelve KeyBuildingConfig entries, marked 1 to 12, unlike the 0-based markers of
		/// SoConfigs. Image paths run KB_01 to KB_12 in array order, and the text tags run 21507 to
		/// 21542, three per entry.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[]{
			// 1
			new KeyBuildingConfig
			{
				// Each HelperMessage spells out its building's name inside its own text, so
				// renaming a building means changing both Name and HelperMessage of that entry.
				Name = "[21507]ChiangMai: One nimman",
				Description = "[21508]ChiangMai: One nimman Description",
				HelperMessage = "[21509]ChiangMai: You can't unlock new levels until you've built the One nimman",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_01",
			},

			// 2
			new KeyBuildingConfig
			{
				Name = "[21510]ChiangMai: Wat Sri Suphan",
				Description = "[21511]ChiangMai: Wat Sri Suphan Description",
				HelperMessage = "[21512]ChiangMai: You can't unlock new levels until you've built the Wat Sri Suphan",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_02",
			},

			// 3
			new KeyBuildingConfig
			{
				Name = "[21513]ChiangMai: Wat Chedi Luang",
				Description = "[21514]ChiangMai: Wat Chedi Luang Description",
				HelperMessage = "[21515]ChiangMai: You can't unlock new levels until you've built the Wat Chedi Luang",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_03",
			},

			// 4
			new KeyBuildingConfig
			{
				Name = "[21516]ChiangMai: Wat Phra Singh",
				Description = "[21517]ChiangMai: Wat Phra Singh Description",
				HelperMessage = "[21518]ChiangMai: You can't unlock new levels until you've built the Wat Phra Singh",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_04",
			},

			// 5
			new KeyBuildingConfig
			{
				Name = "[21519]ChiangMai: Tha Pae Gate",
				Description = "[21520]ChiangMai: Tha Pae Gate Description",
				HelperMessage = "[21521]ChiangMai: You can't unlock new levels until you've built the Tha Pae Gate",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_05",
			},

			// 6
			new KeyBuildingConfig
			{
				Name = "[21522]ChiangMai: Lanna Architecture Center",
				Description = "[21523]ChiangMai: Lanna Architecture Center Description",
				HelperMessage = "[21524]ChiangMai: You can't unlock new levels until you've built the Lanna Architecture Center",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_06",
			},

			// 7
			new KeyBuildingConfig
			{
				Name = "[21525]ChiangMai: Lanna Folklife Museum",
				Description = "[21526]ChiangMai: Lanna Folklife Museum Description",
				HelperMessage = "[21527]ChiangMai: You can't unlock new levels until you've built the Lanna Folklife Museum",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_07",
			},

			// 8
			new KeyBuildingConfig
			{
				Name = "[21528]ChiangMai: Chiang Mai City Arts & Cultural Centre",
				Description = "[21529]ChiangMai: Chiang Mai City Arts & Cultural Centre Description",
				HelperMessage = "[21530]ChiangMai: You can't unlock new levels until you've built the Chiang Mai City Arts & Cultural Centre",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_08",
			},

			// 9
			new KeyBuildingConfig
			{
				Name = "[21531]ChiangMai: Wat Chiang Man",
				Description = "[21532]ChiangMai: Wat Chiang Man Description",
				HelperMessage = "[21533]ChiangMai: You can't unlock new levels until you've built the Wat Chiang Man",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_09",
			},

			// 10
			new KeyBuildingConfig
			{
				Name = "[21534]ChiangMai: Wat Chet Yot",
				Description = "[21535]ChiangMai: Wat Chet Yot Description",
				HelperMessage = "[21536]ChiangMai: You can't unlock new levels until you've built the Wat Chet Yot",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_10",
			},

			// 11
			new KeyBuildingConfig
			{
				Name = "[21537]ChiangMai: Chiang Mai National Museum",
				Description = "[21538]ChiangMai: Chiang Mai National Museum Description",
				HelperMessage = "[21539]ChiangMai: You can't unlock new levels until you've built the Chiang Mai National Museum",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_11",
			},

			// 12
			new KeyBuildingConfig
			{
				Name = "[21540]ChiangMai: 700th Anniversary Stadium",
				Description = "[21541]ChiangMai: 700th Anniversary Stadium Description",
				HelperMessage = "[21542]ChiangMai: You can't unlock new levels until you've built the 700th Anniversary Stadium",
				Image = "Game/Levels/ChiangMai/Data/KeyBuildings/KB_12",
			},
		};

		// (1) Masseuse / Level 1
		// Collectible 1: clip
		class ChiangMaiClip : ExtendedCollectible
		{
            /// <summary>
            /// Static, so a single value is shared by every ChiangMaiClip instance for the life of
            /// the process and outlives any one map. It starts false and is set to true only in
            /// IntroduceTask; nothing here resets it.
            /// </summary>
            private static bool characterIntroduced;

            /// <summary>
            /// The getters follow the numbering shared by all ten classes: collectible N uses
            /// marker ChiangMaiCollectibleN and icon StoryAni/SON, and its root widget name carries
            /// its level, here Level1.
            /// </summary>
            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible1";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO1";
            }

            protected override string GetInitialString()
            {
                // The bracketed number is part of the returned string; each class returns its own
                // tag, running 21487 to 21506 across the ten classes.
                return "[21487]ChiangMai: Masseuse asks for clip at level 1";
            }

            protected override string GetGoalString()
            {
                return "[21488]ChiangMai: Collect all clip";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level1-Collectible";
            }

            /// <summary>
            /// The second base argument is true when cityData already has at least one level or the
            /// character was introduced earlier in this process. The third uses integer division:
            /// SoConfigs.Length is 12, so 12 / 2 - 6 = 0; 13 entries would also give 0, 14 would
            /// give 1. The last argument is null.
            /// </summary>
            public ChiangMaiClip(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, SoConfigs.Length / 2 - 6, null)
            {
                // In the Reward status the introduction is not run inside the constructor but
                // queued as a task on m.Root, so it starts only when that task list advances.
                if (status == Status.Reward)
                {
                    m.Root.Tasks.Add(IntroduceTask());
                }
            }

            /// <summary>
            /// Defers the introduction. The do-while yields 1f at least once even when the
            /// conditions already hold, then keeps yielding until m.IsTopDialog() is true and
            /// m.Camera has no target widget, so nothing plays while another dialog is on top or a
            /// camera target is set.
            /// </summary>
            private IEnumerator<object> IntroduceTask()
            {
                do {
                    yield return 1f;
                }
                while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null) ;

                // If m.closing became true during the wait, the task ends without touching the
                // flag, so a ChiangMaiClip built later still passes the earlier value to its base.
                if (!m.closing)
                {
                    // The flag is set before IntroduceCharacter runs, so a ChiangMaiClip
                    // constructed after this point passes true to its base even when cityData
                    // still has no levels.
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

		// (2) Level 11 / Collectible 2: jug
		class ChiangMaiJug : AfterBuildingCollectible
		{
			/// <summary>
			/// Key-building id passed to AfterBuildingCollectible. Across the nine subclasses the
			/// ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10, each used once, and they rise in the same
			/// order as the collectibles are created.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

            /// <summary>
            /// Marker ChiangMaiCollectible2 and icon SO2 pair with the Level11 widget name below,
            /// following the same numbering as the first collectible.
            /// </summary>
            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible2";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO2";
            }

            protected override string GetInitialString()
            {
                return "[21489]ChiangMai: Barista asks for jug at level 11";
            }

            protected override string GetGoalString()
            {
                return "[21490]ChiangMai: Collect all jug";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level11-Collectible";
            }

            /// <summary>
            /// Every AfterBuildingCollectible here passes itemsCount 10 by name; only the owner and
            /// the key-building id change between classes.
            /// </summary>
            public ChiangMaiJug(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
                // Only in the Reward status, Toolbox.AttachSimpleAnimationBlender is applied to
                // the Root child named Barista, read through AsWidget, with the argument 5 used by
                // every class that does this.
                if (status == Status.Reward)
                {
					Toolbox.AttachSimpleAnimationBlender(Root["Barista"].AsWidget, 5);
                }
            }
        }

		// (3) Level 21 / Collectible 3: chef’s hat
		class ChiangMaiChefSHat : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1, the next after the jug's 0; the initial text names level 21.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 1;

			public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible3";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO3";
            }

            protected override string GetInitialString()
            {
                return "[21491]ChiangMai: CulinaryArtsTeacher asks for chef’s hat at level 21";
            }

            protected override string GetGoalString()
            {
                return "[21492]ChiangMai: Collect all chef’s hat";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level21-Collectible";
            }

            /// <summary>
            /// Same base call as the jug apart from the id; the Reward check below differs only in
            /// the widget it targets.
            /// </summary>
            public ChiangMaiChefSHat(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
                if (status == Status.Reward)
                {
					// The blender goes on the CulinaryArtsTeacher child, the character named in
					// this class's initial text.
					Toolbox.AttachSimpleAnimationBlender(Root["CulinaryArtsTeacher"].AsWidget, 5);
                }
            }
        }

		// (4) Level 31 / Collectible 4: Gloves
		class ChiangMaiGloves : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2; the initial text names level 31.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 2;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible4";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO4";
            }

            protected override string GetInitialString()
            {
                return "[21493]ChiangMai: Climber asks for Gloves at level 31";
            }

            protected override string GetGoalString()
            {
                return "[21494]ChiangMai: Collect all Gloves";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level31-Collectible";
            }

            /// <summary>
            /// Same base call pattern, with id 2 and 10 items.
            /// </summary>
            public ChiangMaiGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
                if (status == Status.Reward)
                {
					// In the Reward status the blender targets the Climber child, matching the
					// character this class's initial text names.
					Toolbox.AttachSimpleAnimationBlender(Root["Climber"].AsWidget, 5);
                }
            }
        }

		// (5) Level 51 / Collectible 5: bandana
		class ChiangMaiBandana : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows the gloves' 2 with no class using 3, and the initial text names level
			/// 51, skipping the 41 a ten-level step would give.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible5";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO5";
            }
            protected override string GetInitialString()
            {
                return "[21495]ChiangMai: Barista asks for bandana at level 51";
            }

            protected override string GetGoalString()
            {
                return "[21496]ChiangMai: Collect all bandana";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level51-Collectible";
            }

            /// <summary>
            /// Same base call pattern, with id 4.
            /// </summary>
            public ChiangMaiBandana(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
                if (status == Status.Reward)
                {
					// The blender targets the Barista child, the same widget name the jug uses, as
					// both initial texts name the Barista.
					Toolbox.AttachSimpleAnimationBlender(Root["Barista"].AsWidget, 5);
                }
            }
        }

		// (6) Level 61 / Collectible 6: headphones
		class ChiangMaiHeadphones : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5; the initial text names level 61.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 5;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible6";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO6";
            }

            protected override string GetInitialString()
            {
                return "[21497]ChiangMai: ITstudent asks for headphones at level 61";
            }

            protected override string GetGoalString()
            {
                return "[21498]ChiangMai: Collect all headphones";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level61-Collectible";
            }

            /// <summary>
            /// No Reward-status step here, so no animation blender is attached; ChiangMaiOil and
            /// ChiangMaiHat are built the same way.
            /// </summary>
            public ChiangMaiHeadphones(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {

            }

        }

		// (7) Level 71 / Collectible 7: Carbine
		class ChiangMaiCarbine : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6; the initial text names level 71.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 6;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible7";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO7";
            }

            protected override string GetInitialString()
            {
                return "[21499]ChiangMai: Climber asks for Carbine at level 71";
            }

            protected override string GetGoalString()
            {
                return "[21500]ChiangMai: Collect all Carbine";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level71-Collectible";
            }

            /// <summary>
            /// Same base call pattern, with id 6.
            /// </summary>
            public ChiangMaiCarbine(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
                if (status == Status.Reward)
                {
					// The blender targets the Climber child, as in ChiangMaiGloves.
					Toolbox.AttachSimpleAnimationBlender(Root["Climber"].AsWidget, 5);
                }
            }

        }

		// (8) Level 91 / Collectible 8: oil
		class ChiangMaiOil : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows the carbine's 6 with no class using 7, and the initial text names level
			/// 91, skipping 81.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible8";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO8";
            }

            protected override string GetInitialString()
            {
                return "[21501]ChiangMai: Masseuse asks for oil at level 91";
            }

            protected override string GetGoalString()
            {
                return "[21502]ChiangMai: Collect all oil";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level91-Collectible";
            }

            /// <summary>
            /// Empty body, so beyond the base constructor nothing happens, whatever the status.
            /// </summary>
            public ChiangMaiOil(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
            }
        }

		// (9) Level 101 / Collectible 9: dish
		class ChiangMaiDish : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9; the initial text names level 101.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 9;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible9";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO9";
            }

            protected override string GetInitialString()
            {
                return "[21503]ChiangMai: CulinaryArtsTeacher asks for dish at level 101";
            }

            protected override string GetGoalString()
            {
                return "[21504]ChiangMai: Collect all dish";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level101-Collectible";
            }

            /// <summary>
            /// Same base call pattern, with id 9.
            /// </summary>
            public ChiangMaiDish(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
                if (status == Status.Reward)
                {
					// The blender targets the CulinaryArtsTeacher child, as in ChiangMaiChefSHat.
					Toolbox.AttachSimpleAnimationBlender(Root["CulinaryArtsTeacher"].AsWidget, 5);
                }
            }
        }

		// (10) Level 111 / Collectible 10: Hat
		class ChiangMaiHat : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10, the highest id any collectible here uses; the initial text names level 111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

            public override string GetDialogMarkerName()
            {
                return "ChiangMaiCollectible10";
            }

            public override string GetIconTexturePath()
            {
                return "Game/Levels/ChiangMai/Data/StoryAni/SO10";
            }

            protected override string GetInitialString()
            {
                return "[21505]ChiangMai: ITstudent asks for Hat at level 111";
            }

            protected override string GetGoalString()
            {
                return "[21506]ChiangMai: Collect all Hat";
            }

            protected override string GetCharacterRootWidgetName()
            {
                return "Level111-Collectible";
            }

            /// <summary>
            /// Empty body like ChiangMaiOil, so this last collectible attaches nothing on Reward.
            /// </summary>
            public ChiangMaiHat(Map owner) : base(owner, AppearsAfterKeyBuildingId, itemsCount: 10)
            {
            }
        }
	}
}
