/*
 * Configures one city map: two public static arrays hold localized text keys and asset paths for
 * twelve story entries and twelve key buildings, and an override builds ten collectible objects.
 * Each collectible is a nested class that returns fixed widget names, dialog marker names, icon
 * paths and localized strings to its base class. The first one decides from the city's level count
 * and a static flag whether its character counts as introduced. If not, it queues a task that
 * waits for the map to settle before introducing that character. The other nine only pass an
 * integer key-building id to their base constructor.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Everything specific to this map lives in static data and nested types, so adding a
	/// collectible means adding a nested class and a constructor call in CreateCollectibles.
	/// </summary>
	public class NizhnyNovgorod : Map
	{
		/// <summary>
		/// Story entries in order SO1 to SO12. Each text field starts with a bracketed number
		/// before an English key, and the numbers rise by one through the fields of consecutive
		/// entries, 21100 to 21147 (twelve entries times four fields). That keeps them apart from
		/// the key-building numbers 21064 to 21099 and the collectible strings 21044 to 21063.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = {
			new SoConfig {
				// GoalText contains a {0} format placeholder, so code that formats it has to
				// supply at least one argument. CardImage is a string such as "6", not a number.
				// Character names repeat across entries; for example, BalletDancer appears at SO1,
				// SO6 and SO8.
				Title = "[21100]NizhnyNovgorod SO1 Title",
				Description = "[21101]NizhnyNovgorod SO1 Desc",
				Character = "NizhnyNovgorodBalletDancer",
				CardName = "[21102]NizhnyNovgorod SO1 Card",
				CardImage = "6",
				GoalText = "[21103]NizhnyNovgorod: Drop {0} SO1",
			},
			new SoConfig {
				Title = "[21104]NizhnyNovgorod SO2 Title",
				Description = "[21105]NizhnyNovgorod SO2 Desc",
				Character = "NizhnyNovgorodRestorer",
				CardName = "[21106]NizhnyNovgorod SO2 Card",
				CardImage = "12",
				GoalText = "[21107]NizhnyNovgorod: Drop {0} SO2",
			},
			new SoConfig {
				Title = "[21108]NizhnyNovgorod SO3 Title",
				Description = "[21109]NizhnyNovgorod SO3 Desc",
				Character = "NizhnyNovgorodAdmin",
				CardName = "[21110]NizhnyNovgorod SO3 Card",
				CardImage = "26",
				GoalText = "[21111]NizhnyNovgorod: Drop {0} SO3",
			},
			new SoConfig {
				Title = "[21112]NizhnyNovgorod SO4 Title",
				Description = "[21113]NizhnyNovgorod SO4 Desc",
				Character = "NizhnyNovgorodRestorer",
				CardName = "[21114]NizhnyNovgorod SO4 Card",
				CardImage = "33",
				GoalText = "[21115]NizhnyNovgorod: Drop {0} SO4",
			},
			new SoConfig {
				Title = "[21116]NizhnyNovgorod SO5 Title",
				Description = "[21117]NizhnyNovgorod SO5 Desc",
				Character = "NizhnyNovgorodTourGide",
				CardName = "[21118]NizhnyNovgorod SO5 Card",
				CardImage = "48",
				GoalText = "[21119]NizhnyNovgorod: Drop {0} SO5",
			},
			new SoConfig {
				Title = "[21120]NizhnyNovgorod SO6 Title",
				Description = "[21121]NizhnyNovgorod SO6 Desc",
				Character = "NizhnyNovgorodBalletDancer",
				CardName = "[21122]NizhnyNovgorod SO6 Card",
				CardImage = "53",
				GoalText = "[21123]NizhnyNovgorod: Drop {0} SO6",
			},
			new SoConfig {
				Title = "[21124]NizhnyNovgorod SO7 Title",
				Description = "[21125]NizhnyNovgorod SO7 Desc",
				Character = "NizhnyNovgorodTourGide",
				CardName = "[21126]NizhnyNovgorod SO7 Card",
				CardImage = "62",
				GoalText = "[21127]NizhnyNovgorod: Drop {0} SO7",
			},
			new SoConfig {
				Title = "[21128]NizhnyNovgorod SO8 Title",
				Description = "[21129]NizhnyNovgorod SO8 Desc",
				Character = "NizhnyNovgorodBalletDancer",
				CardName = "[21130]NizhnyNovgorod SO8 Card",
				CardImage = "74",
				GoalText = "[21131]NizhnyNovgorod: Drop {0} SO8",
			},
			new SoConfig {
				Title = "[21132]NizhnyNovgorod SO9 Title",
				Description = "[21133]NizhnyNovgorod SO9 Desc",
				Character = "NizhnyNovgorodMechanic",
				CardName = "[21134]NizhnyNovgorod SO9 Card",
				CardImage = "84",
				GoalText = "[21135]NizhnyNovgorod: Drop {0} SO9",
			},
			new SoConfig {
				Title = "[21136]NizhnyNovgorod SO10 Title",
				Description = "[21137]NizhnyNovgorod SO10 Desc",
				Character = "NizhnyNovgorodRestorer",
				CardName = "[21138]NizhnyNovgorod SO10 Card",
				CardImage = "95",
				GoalText = "[21139]NizhnyNovgorod: Drop {0} SO10",
			},
			new SoConfig {
				Title = "[21140]NizhnyNovgorod SO11 Title",
				Description = "[21141]NizhnyNovgorod SO11 Desc",
				Character = "NizhnyNovgorodTourGide",
				CardName = "[21142]NizhnyNovgorod SO11 Card",
				CardImage = "106",
				GoalText = "[21143]NizhnyNovgorod: Drop {0} SO11",
			},
			new SoConfig {
				Title = "[21144]NizhnyNovgorod SO12 Title",
				Description = "[21145]NizhnyNovgorod SO12 Desc",
				Character = "NizhnyNovgorodMechanic",
				CardName = "[21146]NizhnyNovgorod SO12 Card",
				CardImage = "116",
				GoalText = "[21147]NizhnyNovgorod: Drop {0} SO12",
			},
		};

		/// <summary>
		/// Key-building entries KB_01 to KB_12, using three text numbers per entry. Image holds a
		/// path without a file extension, under the same Game/Levels/NizhnyNovgorod/Data prefix as
		/// the collectible icon paths below.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = {
			new KeyBuildingConfig {
				// Name, Description and HelperMessage take consecutive numbers, so the entry at
				// index k uses 21064 + 3k to 21066 + 3k. For example, KB_05 at index 4 uses 21076
				// to 21078.
				Name = "[21064]NizhnyNovgorod: Planetarium",
				Description = "[21065]NizhnyNovgorod: Planetarium Description",
				HelperMessage = "[21066]NizhnyNovgorod: You can't unlock new levels until you've built the Planetarium",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[21067]NizhnyNovgorod: Nizhny Novgorod Fair",
				Description = "[21068]NizhnyNovgorod: Nizhny Novgorod Fair Description",
				HelperMessage = "[21069]NizhnyNovgorod: You can't unlock new levels until you've built the Nizhny Novgorod Fair",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[21070]NizhnyNovgorod: Nizhny Novgorod Stadium",
				Description = "[21071]NizhnyNovgorod: Nizhny Novgorod Stadium Description",
				HelperMessage = "[21072]NizhnyNovgorod: You can't unlock new levels until you've built the Nizhny Novgorod Stadium",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[21073]NizhnyNovgorod: Stroganov Church",
				Description = "[21074]NizhnyNovgorod: Stroganov Church Description",
				HelperMessage = "[21075]NizhnyNovgorod: You can't unlock new levels until you've built the Stroganov Church",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[21076]NizhnyNovgorod: Ryabinina mansion",
				Description = "[21077]NizhnyNovgorod: Ryabinina mansion Description",
				HelperMessage = "[21078]NizhnyNovgorod: You can't unlock new levels until you've built the Ryabinina mansion",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[21079]NizhnyNovgorod: House of Peter I",
				Description = "[21080]NizhnyNovgorod: House of Peter I Description",
				HelperMessage = "[21081]NizhnyNovgorod: You can't unlock new levels until you've built the House of Peter I",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[21082]NizhnyNovgorod: Nizhny Novgorod State Art Museum",
				Description = "[21083]NizhnyNovgorod: Nizhny Novgorod State Art Museum Description",
				HelperMessage = "[21084]NizhnyNovgorod: You can't unlock new levels until you've built the Nizhny Novgorod State Art Museum",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[21085]NizhnyNovgorod: Dmitrovskaya Tower",
				Description = "[21086]NizhnyNovgorod: Dmitrovskaya Tower Description",
				HelperMessage = "[21087]NizhnyNovgorod: You can't unlock new levels until you've built the Dmitrovskaya Tower",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[21088]NizhnyNovgorod: State Bank",
				Description = "[21089]NizhnyNovgorod: State Bank Description",
				HelperMessage = "[21090]NizhnyNovgorod: You can't unlock new levels until you've built the State Bank",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[21091]NizhnyNovgorod: Arsenal/National Centre of Contemporary Art",
				Description = "[21092]NizhnyNovgorod: Arsenal/National Centre of Contemporary Art Description",
				HelperMessage = "[21093]NizhnyNovgorod: You can't unlock new levels until you've built the Arsenal/National Centre of Contemporary Art",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[21094]NizhnyNovgorod: Rukavishnikov's Mansion",
				Description = "[21095]NizhnyNovgorod: Rukavishnikov's Mansion Description",
				HelperMessage = "[21096]NizhnyNovgorod: You can't unlock new levels until you've built the Rukavishnikov's Mansion",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[21097]NizhnyNovgorod: Chkalov Stairs",
				Description = "[21098]NizhnyNovgorod: Chkalov Stairs Description",
				HelperMessage = "[21099]NizhnyNovgorod: You can't unlock new levels until you've built the Chkalov Stairs",
				Image = "Game/Levels/NizhnyNovgorod/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// Builds the map's ten collectibles. The new objects are neither stored nor returned here,
		/// so any link between this map and a collectible is made through the owner argument passed
		/// to its constructor.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// The clipboard is the only one built on ExtendedCollectible with its own introduction
			// logic. The other nine pass AppearsAfterKeyBuildingId values of 0, 1, 2, 4, 5, 6, 8,
			// 9 and 10, in this call order.
			new NizhnyNovgorodClipboard(this);
			new NizhnyNovgorodCupWithCoffee(this);
			new NizhnyNovgorodGlasses(this);
			new NizhnyNovgorodDiadem(this);
			new NizhnyNovgorodMicrophones(this);
			new NizhnyNovgorodTire(this);
			new NizhnyNovgorodLaptopBags(this);
			new NizhnyNovgorodFlower(this);
			new NizhnyNovgorodToolBelt(this);
			new NizhnyNovgorodBrush(this);
		}

		/// <summary>
		/// Level-1 collectible. Unlike the others it takes no key-building id; its base receives a
		/// flag computed from the city's levels and characterIntroduced, plus the fixed arguments
		/// 0, null, null, null and 10.
		/// </summary>
		private class NizhnyNovgorodClipboard : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every clipboard instance for the life of the process.
			/// Once one instance has run its introduction, later instances pass true to the base
			/// even while cityData.Levels is still empty.
			/// </summary>
			private static bool characterIntroduced = false;

			/// <summary>
			/// The widget name matches the level number in the initial string, Level1 here; the
			/// other collectibles follow the same LevelN pattern.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			/// <summary>
			/// Marker names are numbered 1 to 10 across the collectibles, in the order
			/// CreateCollectibles builds them.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible1";
			}

			/// <summary>
			/// Icon paths end in SO plus the marker number, so this one is SO1.
			/// </summary>
			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO1";
			}

			/// <summary>
			/// Text numbers 21044 and 21045 open the two-per-collectible range, which ends at 21063
			/// with the brush.
			/// </summary>
			protected override string GetInitialString()
			{
				return "[21044]NizhnyNovgorod: TourGide asks for Clipboard at level 1";
			}

			protected override string GetGoalString()
			{
				return "[21045]NizhnyNovgorod: Collect all Clipboard";
			}

			/// <summary>
			/// Example for the second base argument: with no levels in cityData and
			/// characterIntroduced false, 0 &gt; 0 || false gives false. One level, or an earlier
			/// introduction, gives true.
			/// </summary>
			public NizhnyNovgorodClipboard(Map owner)
				: base(owner,
						owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10
					)
			{
				// status is read after the base constructor has run, so the base decides the
				// locked state from the arguments above. Only a locked clipboard schedules the
				// introduction.
				if (status == Status.Locked)
				{
					// The task is queued rather than run inline, so the constructor returns at
					// once and the introduction happens later through the root's task list.
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Runs as a task iterator: each yielded value hands control back to the task runner,
			/// and execution resumes at the loop condition on the next step.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// The do-while yields at least once before its first check, so the introduction
				// never runs in the step that queued it. It keeps yielding 1f until IsTopDialog is
				// true and the camera has no target widget.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Checked only after the wait, because closing may become true while the loop is
				// waiting. In that case the task ends without setting the flag, and a later
				// clipboard can queue the introduction again.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter is called, so even if that call
					// throws, later instances treat the character as introduced.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Built on key building id 0. It is the first of nine collectibles based on
		/// AfterBuildingCollectible, which differ only in their constant and in the strings their
		/// overrides return.
		/// </summary>
		private class NizhnyNovgorodCupWithCoffee : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed unchanged to the base constructor. Across the nine classes the ids are 0, 1,
			/// 2, 4, 5, 6, 8, 9 and 10, and their widgets are Level11, Level21, Level31, Level51,
			/// Level61, Level71, Level91, Level101 and Level111.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[21046]NizhnyNovgorod: Admin asks for Cup with coffee at level 11";
			}

			protected override string GetGoalString()
			{
				return "[21047]NizhnyNovgorod: Collect all Cup with coffee";
			}

			/// <summary>
			/// Takes only the owner; all per-collectible behaviour comes from the constant and the
			/// overrides above.
			/// </summary>
			public NizhnyNovgorodCupWithCoffee(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodGlasses : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 1 goes with Level21 and the SO3 icon; the icon number follows the collectible
			/// marker, not the id.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[21048]NizhnyNovgorod: Restorer asks for glasses at level 21";
			}

			protected override string GetGoalString()
			{
				return "[21049]NizhnyNovgorod: Collect all glasses";
			}

			public NizhnyNovgorodGlasses(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodDiadem : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 2: the widget is Level31 and the text numbers are 21050 and 21051.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[21050]NizhnyNovgorod: BalletDancer asks for Diadem at level 31";
			}

			protected override string GetGoalString()
			{
				return "[21051]NizhnyNovgorod: Collect all Diadem";
			}

			public NizhnyNovgorodDiadem(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodMicrophones : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows id 2 directly, with Level51 as its widget; no class in this file uses
			/// id 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[21052]NizhnyNovgorod: TourGide asks for microphones at level 51";
			}

			protected override string GetGoalString()
			{
				return "[21053]NizhnyNovgorod: Collect all microphones";
			}

			public NizhnyNovgorodMicrophones(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodTire : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 5, with widget Level61 and marker NizhnyNovgorodCollectible6.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[21054]NizhnyNovgorod: Mechanic asks for tire at level 61";
			}

			protected override string GetGoalString()
			{
				return "[21055]NizhnyNovgorod: Collect all tire";
			}

			public NizhnyNovgorodTire(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodLaptopBags : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 6, with widget Level71. The next class jumps to id 8, and no class here uses id
			/// 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[21056]NizhnyNovgorod: Admin asks for laptop bags at level 71";
			}

			protected override string GetGoalString()
			{
				return "[21057]NizhnyNovgorod: Collect all laptop bags";
			}

			public NizhnyNovgorodLaptopBags(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodFlower : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8, with widget Level91 and icon SO8.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[21058]NizhnyNovgorod: BalletDancer asks for Flower at level 91";
			}

			protected override string GetGoalString()
			{
				return "[21059]NizhnyNovgorod: Collect all Flower";
			}

			public NizhnyNovgorodFlower(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodToolBelt : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 9, with widget Level101 and text numbers 21060 and 21061.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[21060]NizhnyNovgorod: Mechanic asks for tool belt at level 101";
			}

			protected override string GetGoalString()
			{
				return "[21061]NizhnyNovgorod: Collect all tool belt";
			}

			public NizhnyNovgorodToolBelt(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class NizhnyNovgorodBrush : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 10 is the highest id any collectible here uses. Its text numbers, 21062 and
			/// 21063, close the collectible range.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "NizhnyNovgorodCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/NizhnyNovgorod/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[21062]NizhnyNovgorod: Restorer asks for brush at level 111";
			}

			protected override string GetGoalString()
			{
				return "[21063]NizhnyNovgorod: Collect all brush";
			}

			public NizhnyNovgorodBrush(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
