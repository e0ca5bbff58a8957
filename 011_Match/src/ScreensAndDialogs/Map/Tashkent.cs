/*
 * Defines the Tashkent city map: where the arrival spline starts, two fixed tables of text keys
 * and image paths for key buildings and story objectives, and ten nested collectible types.
 * CreateCollectibles builds one instance of each type and passes the map as owner. The first type,
 * TashkentVests, may queue a coroutine on the map root. That coroutine waits until the map is the
 * top dialog and the camera has no target widget, then introduces the character. Each of the other
 * nine passes a fixed key-building index to its base. Apart from that coroutine, the nested types
 * only return widget names, texture paths and text keys through overrides.
 */
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The hooks below are protected overrides, so Map's own code decides when they run and in what
	/// order.
	/// </summary>
	public class Tashkent : Map
	{
		/// <summary>
		/// Only the start point gets a position. The end point keeps the position the caller gave
		/// it and has only its tangent angle set to zero.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start is at x 4.5, y -0.7. TheSweetShop uses the same x and differs only in y
			// (2.5 there).
			startPoint.Position = new Vector2(4.5f, -0.7f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// The new objects are not stored here; each constructor only receives this map as owner.
		/// The introducing type comes first, then the others in ascending key-building index: 0, 1,
		/// 2, 4, 5, 6, 8, 9, 10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new TashkentVests(this);
			new TashkentBelts(this);
			new TashkentPlates(this);
			new TashkentMedals(this);
			new TashkentHeadbands(this);
			new TashkentPuppets(this);
			new TashkentWatermelonSlices(this);
			new TashkentTubeteikas(this);
			new TashkentWoolHats(this);
			new TashkentChessBoards(this);
		}

		/// <summary>
		/// Twelve entries, where entry i uses image KB_(i+1), so entry 0 uses KB_01 and entry 11
		/// uses KB_12. Within one entry, the bracketed prefixes of Name, Description and
		/// HelperMessage are three consecutive numbers.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig  {Name = "[17253]Tashkent: Ensemble Hazrati Imam", Description = "[17254]Tashkent: Ensemble Hazrati Imam Description", HelperMessage = "[17255]Tashkent: You can't unlock new levels until you've built the Ensemble Hazrati Imam", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_01"},
			new KeyBuildingConfig  {Name = "[17256]Tashkent: Chorsu Bazaar", Description = "[17257]Tashkent: Chorsu Bazaar Description", HelperMessage = "[17258]Tashkent: You can't unlock new levels until you've built the Chorsu Bazaar", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_02"},
			new KeyBuildingConfig  {Name = "[17259]Tashkent: Kukeldash Madrasah", Description = "[17260]Tashkent: Kukeldash Madrasah Description", HelperMessage = "[17261]Tashkent: You can't unlock new levels until you've built the Kukeldash Madrasah", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_03"},
			new KeyBuildingConfig  {Name = "[17262]Tashkent: City Circus in Tashkent", Description = "[17263]Tashkent: City Circus in Tashkent Description", HelperMessage = "[17264]Tashkent: You can't unlock new levels until you've built the City Circus in Tashkent", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_04"},
			new KeyBuildingConfig  {Name = "[17265]Tashkent: Tashkent Tower", Description = "[17266]Tashkent: Tashkent Tower Description", HelperMessage = "[17267]Tashkent: You can't unlock new levels until you've built the Tashkent Tower", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_05"},
			new KeyBuildingConfig  {Name = "[17268]Tashkent: Minor Mosque", Description = "[17269]Tashkent: Minor Mosque Description", HelperMessage = "[17270]Tashkent: You can't unlock new levels until you've built the Minor Mosque", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_06"},
			new KeyBuildingConfig  {Name = "[17271]Tashkent: Museum of Olympic Glory", Description = "[17272]Tashkent: Museum of Olympic Glory Description", HelperMessage = "[17273]Tashkent: You can't unlock new levels until you've built the Museum of Olympic Glory", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_07"},
			new KeyBuildingConfig  {Name = "[17274]Tashkent: Art Gallery of Uzbekistan", Description = "[17275]Tashkent: Art Gallery of Uzbekistan Description", HelperMessage = "[17276]Tashkent: You can't unlock new levels until you've built the Art Gallery of Uzbekistan", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_08"},
			new KeyBuildingConfig  {Name = "[17277]Tashkent: State Museum of History of Uzbekistan", Description = "[17278]Tashkent: State Museum of History of Uzbekistan Description", HelperMessage = "[17279]Tashkent: You can't unlock new levels until you've built the State Museum of History of Uzbekistan", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_09"},
			new KeyBuildingConfig  {Name = "[17280]Tashkent: Palace of International Forums", Description = "[17281]Tashkent: Palace of International Forums Description", HelperMessage = "[17282]Tashkent: You can't unlock new levels until you've built the Palace of International Forums", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_10"},
			new KeyBuildingConfig  {Name = "[17283]Tashkent: Hotel Uzbekistan", Description = "[17284]Tashkent: Hotel Uzbekistan Description", HelperMessage = "[17285]Tashkent: You can't unlock new levels until you've built the Hotel Uzbekistan", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_11"},
			new KeyBuildingConfig  {Name = "[17286]Tashkent: Cathedral of the Assumption of the Virgin", Description = "[17287]Tashkent: Cathedral of the Assumption of the Virgin Description", HelperMessage = "[17288]Tashkent: You can't unlock new levels until you've built the Cathedral of the Assumption of the Virgin", Image= "Game/Levels/Tashkent/Data/KeyBuildings/KB_12"}
		};

		/// <summary>
		/// Twelve story-objective entries. Every GoalText holds a {0} placeholder for string
		/// formatting, and all of them read Drop except SO9, which reads Grow. CardImage strings
		/// rise along the array from 6 to 112. Characters repeat; for example, TashkentKurashMaster
		/// serves SO7, SO9 and SO10.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig {Title = "[17289]Tashkent SO1 Title", Description = "[17290]Tashkent SO1 Desc", Character = "TashkentPranksterKid", CardName = "[17291]Tashkent SO1 Card", CardImage = "6", GoalText = "[17292]Tashkent: Drop {0} SO1"},
			new SoConfig {Title = "[17293]Tashkent SO2 Title", Description = "[17294]Tashkent SO2 Desc", Character = "TashkentDancer", CardName = "[17295]Tashkent SO2 Card", CardImage = "14", GoalText = "[17296]Tashkent: Drop {0} SO2"},
			new SoConfig {Title = "[17297]Tashkent SO3 Title", Description = "[17298]Tashkent SO3 Desc", Character = "TashkentPranksterKid", CardName = "[17299]Tashkent SO3 Card", CardImage = "25", GoalText = "[17300]Tashkent: Drop {0} SO3"},
			new SoConfig {Title = "[17301]Tashkent SO4 Title", Description = "[17302]Tashkent SO4 Desc", Character = "TashkentChessPlayer", CardName = "[17303]Tashkent SO4 Card", CardImage = "35", GoalText = "[17304]Tashkent: Drop {0} SO4"},
			new SoConfig {Title = "[17305]Tashkent SO5 Title", Description = "[17306]Tashkent SO5 Desc", Character = "TashkentSouvenirMaker", CardName = "[17307]Tashkent SO5 Card", CardImage = "49", GoalText = "[17308]Tashkent: Drop {0} SO5"},
			new SoConfig {Title = "[17309]Tashkent SO6 Title", Description = "[17310]Tashkent SO6 Desc", Character = "TashkentDancer", CardName = "[17311]Tashkent SO6 Card", CardImage = "55", GoalText = "[17312]Tashkent: Drop {0} SO6"},
			new SoConfig {Title = "[17313]Tashkent SO7 Title", Description = "[17314]Tashkent SO7 Desc", Character = "TashkentKurashMaster", CardName = "[17315]Tashkent SO7 Card", CardImage = "65", GoalText = "[17316]Tashkent: Drop {0} SO7"},
			new SoConfig {Title = "[17317]Tashkent SO8 Title", Description = "[17318]Tashkent SO8 Desc", Character = "TashkentSouvenirMaker", CardName = "[17319]Tashkent SO8 Card", CardImage = "76", GoalText = "[17320]Tashkent: Drop {0} SO8"},
			new SoConfig {Title = "[17321]Tashkent SO9 Title", Description = "[17322]Tashkent SO9 Desc", Character = "TashkentKurashMaster", CardName = "[17323]Tashkent SO9 Card", CardImage = "83", GoalText = "[17324]Tashkent: Grow {0} SO9"},
			new SoConfig {Title = "[17325]Tashkent SO10 Title", Description = "[17326]Tashkent SO10 Desc", Character = "TashkentKurashMaster", CardName = "[17327]Tashkent SO10 Card", CardImage = "96", GoalText = "[17328]Tashkent: Drop {0} SO10"},
			new SoConfig {Title = "[17329]Tashkent SO11 Title", Description = "[17330]Tashkent SO11 Desc", Character = "TashkentDancer", CardName = "[17331]Tashkent SO11 Card", CardImage = "104", GoalText = "[17332]Tashkent: Drop {0} SO11"},
			new SoConfig {Title = "[17333]Tashkent SO12 Title", Description = "[17334]Tashkent SO12 Desc", Character = "TashkentSouvenirMaker", CardName = "[17335]Tashkent SO12 Card", CardImage = "112", GoalText = "[17336]Tashkent: Drop {0} SO12"}
		};

		/// <summary>
		/// Unlike the other nine types, this one takes no key-building index and may start an
		/// introduction coroutine from its own constructor.
		/// </summary>
		private class TashkentVests : ExtendedCollectible
		{
			/// <summary>
			/// The field is static, so every TashkentVests instance shares it and it keeps its
			/// value when the map is rebuilt, for the life of the process. It becomes true only
			/// when the introduction actually runs.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible1";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO1";
			protected override string GetInitialString() => "[17233]Tashkent: Dancer asks for Vests at level 1";
			protected override string GetGoalString() => "[17234]Tashkent: Collect all Vests";

			/// <summary>
			/// The second base argument is true when the city already has any level data or when
			/// this type has already introduced its character. For example, a city with zero levels
			/// on its first visit passes false. The remaining arguments are fixed at 0 and three
			/// nulls.
			/// </summary>
			public TashkentVests(Map owner) : base(owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				0, null, null, null)
			{
				// status is read after the base constructor has run, and its value decides whether
				// the coroutine is added to the map root's task list. Nothing else is scheduled
				// otherwise.
				if (status == Status.IntroducingCharacter) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Runs as a task on the map root. The do-while yields 1.0f at least once before
			/// checking anything. It keeps yielding while another dialog is above the map or the
			/// camera still has a target widget. Both conditions must clear in the same check
			/// before it moves on.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map started closing during the wait, nothing happens and
				// characterIntroduced stays false. A later TashkentVests built for a city with no
				// levels then passes false to its base again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each AfterBuildingCollectible type here passes only its constant to the base and returns
		/// names. The widget level follows 10 × (index + 1) + 1, so index 0 gives
		/// Level11-Collectible and index 10 gives Level111-Collectible.
		/// </summary>
		private class TashkentBelts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible2";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO2";
			protected override string GetInitialString() => "[17235]Tashkent: Kurash master asks for Belts at level 11";
			protected override string GetGoalString() => "[17236]Tashkent: Collect all Belts";

			public TashkentBelts(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TashkentPlates : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible3";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO3";
			protected override string GetInitialString() => "[17237]Tashkent: Souvenir maker asks for Plates at level 21";
			protected override string GetGoalString() => "[17238]Tashkent: Collect all Plates";

			public TashkentPlates(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TashkentMedals : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible4";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO4";
			protected override string GetInitialString() => "[17239]Tashkent: Kurash master asks for Medals at level 31";
			protected override string GetGoalString() => "[17240]Tashkent: Collect all Medals";

			public TashkentMedals(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Index 3 is used by no type in this map, so the sequence goes from 2 (Medals, Level31) to
		/// 4 (Headbands, Level51), and no Level41 widget is named.
		/// </summary>
		private class TashkentHeadbands : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			/// <summary>
			/// The suffix is 5 for index 4, one above the index, whereas Belts through Medals run
			/// two above it. Marker and icon suffixes count the types in creation order, while the
			/// index skips 3.
			/// </summary>
			public override string GetDialogMarkerName() => "TashkentCollectible5";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO5";
			protected override string GetInitialString() => "[17241]Tashkent: Chess player asks for Headbands at level 51";
			protected override string GetGoalString() => "[17242]Tashkent: Collect all Headbands";

			public TashkentHeadbands(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TashkentPuppets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible6";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO6";
			protected override string GetInitialString() => "[17243]Tashkent: Souvenir maker asks for Puppets at level 61";
			protected override string GetGoalString() => "[17244]Tashkent: Collect all Puppets";

			public TashkentPuppets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TashkentWatermelonSlices : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible7";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO7";
			protected override string GetInitialString() => "[17245]Tashkent: Kid in ethnic clothes asks for Watermelon slices at level 71";
			protected override string GetGoalString() => "[17246]Tashkent: Collect all Watermelon slices";

			public TashkentWatermelonSlices(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		/// <summary>
		/// Index 7 is also unused: 6 maps to Level71 and 8 to Level91, and no Level81 widget is
		/// named here.
		/// </summary>
		private class TashkentTubeteikas : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible8";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO8";
			protected override string GetInitialString() => "[17247]Tashkent: Dancer asks for Tubeteikas at level 91";
			protected override string GetGoalString() => "[17248]Tashkent: Collect all Tubeteikas";

			public TashkentTubeteikas(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TashkentWoolHats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "TashkentCollectible9";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO9";
			protected override string GetInitialString() => "[17249]Tashkent: Kid in ethnic clothes asks for Wool hats at level 101";
			protected override string GetGoalString() => "[17250]Tashkent: Collect all Wool hats";

			public TashkentWoolHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TashkentChessBoards : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			/// <summary>
			/// After the second skip at 7, the suffix 10 equals the index. The suffixes still
			/// follow creation order, where this type is the tenth.
			/// </summary>
			public override string GetDialogMarkerName() => "TashkentCollectible10";
			public override string GetIconTexturePath() => "Game/Levels/Tashkent/Data/StoryAni/SO10";
			protected override string GetInitialString() => "[17251]Tashkent: Chess player asks for Chess boards at level 111";
			protected override string GetGoalString() => "[17252]Tashkent: Collect all Chess boards";

			public TashkentChessBoards(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
