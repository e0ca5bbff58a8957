/*
 * Sets up the Chicago map as a Map subclass. It holds static tables of SoConfig and
 * KeyBuildingConfig entries and a building-info title, sets up the arrival spline, and declares
 * ten nested collectible classes that CreateCollectibles builds. ChicagoJars derives from
 * ExtendedCollectible. If its status is Status.New after base construction, it queues an iterator
 * on m.tasks that waits on m and then calls IntroduceCharacter, recording the call in a static
 * flag. The other nine derive from AfterBuildingCollectible and differ only in their returned
 * strings and the key building id passed to the base constructor.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// The city data sits in public static readonly arrays and a const, so it can be read without a
	/// Chicago instance; only the overrides further down act on an instance.
	/// </summary>
	public class Chicago : Map
	{
		/// <summary>
		/// Twelve entries in fixed array order, with Character drawn from a repeated set of four
		/// names. Readonly fixes only the array reference, so any code reaching this field can
		/// still replace elements or change their properties.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[] {
			new SoConfig {
				Title = "[15434]Chicago SO1 Title",
				Description = "[15435]Chicago SO1 Desc",
				Character = "ChicagoRestaurantWorker",
				CardName = "[15436]Chicago SO1 Card",
				CardImage = "5",
			},
			new SoConfig {
				Title = "[15437]Chicago SO2 Title",
				Description = "[15438]Chicago SO2 Desc",
				Character = "ChicagoSportsFan",
				CardName = "[15439]Chicago SO2 Card",
				CardImage = "15",
			},
			new SoConfig {
				Title = "[15440]Chicago SO3 Title",
				Description = "[15441]Chicago SO3 Desc",
				Character = "ChicagoRestaurantWorker",
				CardName = "[15442]Chicago SO3 Card",
				CardImage = "26",
			},
			new SoConfig {
				Title = "[15443]Chicago SO4 Title",
				Description = "[15444]Chicago SO4 Desc",
				Character = "ChicagoRestaurantWorker",
				CardName = "[15445]Chicago SO4 Card",
				CardImage = "37",
			},
			new SoConfig {
				Title = "[15446]Chicago SO5 Title",
				Description = "[15447]Chicago SO5 Desc",
				Character = "ChicagoComedian",
				CardName = "[15448]Chicago SO5 Card",
				CardImage = "44",
			},
			new SoConfig {
				Title = "[15449]Chicago SO6 Title",
				Description = "[15450]Chicago SO6 Desc",
				Character = "ChicagoComedian",
				CardName = "[15451]Chicago SO6 Card",
				CardImage = "54",
			},
			new SoConfig {
				Title = "[15452]Chicago SO7 Title",
				Description = "[15453]Chicago SO7 Desc",
				Character = "ChicagoArtist",
				CardName = "[15454]Chicago SO7 Card",
				CardImage = "66",
			},
			new SoConfig {
				Title = "[15455]Chicago SO8 Title",
				Description = "[15456]Chicago SO8 Desc",
				Character = "ChicagoSportsFan",
				CardName = "[15457]Chicago SO8 Card",
				CardImage = "75",
			},
			new SoConfig {
				Title = "[15458]Chicago SO9 Title",
				Description = "[15459]Chicago SO9 Desc",
				Character = "ChicagoRestaurantWorker",
				CardName = "[15460]Chicago SO9 Card",
				CardImage = "85",
			},
			new SoConfig {
				Title = "[15461]Chicago SO10 Title",
				Description = "[15462]Chicago SO10 Desc",
				Character = "ChicagoSportsFan",
				CardName = "[15463]Chicago SO10 Card",
				CardImage = "94",
			},
			new SoConfig {
				Title = "[15464]Chicago SO11 Title",
				Description = "[15465]Chicago SO11 Desc",
				Character = "ChicagoArtist",
				CardName = "[15466]Chicago SO11 Card",
				CardImage = "104",
			},
			new SoConfig {
				Title = "[15467]Chicago SO12 Title",
				Description = "[15468]Chicago SO12 Desc",
				Character = "ChicagoArtist",
				CardName = "[15469]Chicago SO12 Card",
				CardImage = "112",
			},
		};

		/// <summary>
		/// Twelve key-building entries whose Image paths run KB_01 to KB_12 in array order; as with
		/// SoConfigs, readonly protects the reference and not the contents.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig {
				// Each HelperMessage carries a label for the same building as its Name, so the two
				// strings have to be edited together when an entry changes.
				Name = "[15431]Chicago: kb1",
				Description = "[15432]Chicago: KB1 Description",
				HelperMessage = "[15433]Chicago: You can't unlock new levels until you've built the KB1",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_01",
			},
			new KeyBuildingConfig {
				Name = "[15494]Chicago: KB2 ",
				Description = "[15495]Chicago:  Description KB2",
				HelperMessage = "[15496]Chicago: You can't unlock new levels until you've built the 2 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_02",
			},
			new KeyBuildingConfig {
				Name = "[15497]Chicago: 3 ",
				Description = "[15498]Chicago:  Description 3",
				HelperMessage = "[15499]Chicago: You can't unlock new levels until you've built the 3 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_03",
			},
			new KeyBuildingConfig {
				Name = "[15500]Chicago: 4 ",
				Description = "[15501]Chicago:  Description 4",
				HelperMessage = "[15502]Chicago: You can't unlock new levels until you've built the 4",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_04",
			},
			new KeyBuildingConfig {
				Name = "[15503]Chicago: 5 ",
				Description = "[15504]Chicago:  Description 5",
				HelperMessage = "[15505]Chicago: You can't unlock new levels until you've built the 5",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_05",
			},
			new KeyBuildingConfig {
				Name = "[15506]Chicago: 6",
				Description = "[15507]Chicago:  Description 6",
				HelperMessage = "[15508]Chicago: You can't unlock new levels until you've built the 6",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_06",
			},
			new KeyBuildingConfig {
				Name = "[15509]Chicago: 7 ",
				Description = "[15510]Chicago:  Description 7",
				HelperMessage = "[15511]Chicago: You can't unlock new levels until you've built the 7",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_07",
			},
			new KeyBuildingConfig {
				Name = "[15512]Chicago: 8 ",
				Description = "[15513]Chicago:  Description 8",
				HelperMessage = "[15514]Chicago: You can't unlock new levels until you've built the 8 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_08",
			},
			new KeyBuildingConfig {
				Name = "[15515]Chicago: 9 ",
				Description = "[15516]Chicago:  Description 9",
				HelperMessage = "[15517]Chicago: You can't unlock new levels until you've built the 9 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_09",
			},
			new KeyBuildingConfig {
				Name = "[15518]Chicago: 10",
				Description = "[15519]Chicago:  Description 10",
				HelperMessage = "[15520]Chicago: You can't unlock new levels until you've built the 10 ",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_10",
			},
			new KeyBuildingConfig {
				Name = "[15521]Chicago: 11 ",
				Description = "[15522]Chicago:  Description 11",
				HelperMessage = "[15523]Chicago: You can't unlock new levels until you've built the 11",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_11",
			},
			new KeyBuildingConfig {
				Name = "[15524]Chicago: 12",
				Description = "[15525]Chicago:  Description 12",
				HelperMessage = "[15526]Chicago: You can't unlock new levels until you've built the 12",
				Image = "Game/Levels/Chicago/Data/KeyBuildings/KB_12",
			},
		};

		/// <summary>
		/// A const is copied into each caller at compile time, so code in another assembly that
		/// reads it keeps the old text until that assembly is rebuilt.
		/// </summary>
		public const string BuildingInfoTitle = "[15410]Chicago Building Info Title";

		/// <summary>
		/// The only collectible here not tied to a key building id; on top of ExtendedCollectible
		/// it adds a deferred character introduction driven by IntroduceTask.
		/// </summary>
		private class ChicagoJars : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every ChicagoJars object for the life of the
			/// process; it is private to this nested class and only ever set to true, so once set
			/// it stays true for every ChicagoJars built afterwards.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The numbering in the widget name (Level1), the dialog marker (ChicagoCollectible1)
			/// and the icon path (SO1) all refer to the same first slot, so these returned values
			/// change together.
			/// </summary>
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible1"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO1"; }
			protected override string GetInitialString() { return "[15411]Chicago: Artist asks for Jars at level 1"; }
			protected override string GetGoalString() { return "[15412]Chicago: Collect all Jars"; }

			/// <summary>
			/// The second base argument is true if cityData already lists at least one level or if
			/// an earlier introduction ran in this process. For example, Levels.Count == 0 with the
			/// flag still false passes false. The status test runs after the base constructor, so
			/// it sees whatever status that constructor left.
			/// </summary>
			public ChicagoJars(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
				if (status == Status.New) {
					// Calling IntroduceTask() only creates the iterator and runs none of its body,
					// so nothing can reach IntroduceCharacter while the object is still being
					// constructed.
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Checks state on each step rather than acting at once: it keeps going until
			/// m.IsTopDialog() returns true and m.camera is null, then introduces the character
			/// unless m.closing is set.
			/// </summary>
			IEnumerator<object> IntroduceTask() {
				// The do-while yields 1.0f before the first check, so the condition is never
				// tested on the step in which the task was added; any pass that finds
				// IsTopDialog() false or camera non-null yields again.
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If closing is set when the wait ends, nothing is introduced and the flag stays
				// false, so a later ChicagoJars built with no levels passes false to the base
				// again.
				if (!m.closing) {
					// The flag is written before IntroduceCharacter, so it is already true even if
					// that call does not return normally.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Like the other eight AfterBuildingCollectible subclasses, this one gives its base
		/// constructor only a key building id; everything else about it is the five string
		/// overrides.
		/// </summary>
		private class ChicagoSunglasses : AfterBuildingCollectible
		{
			/// <summary>
			/// The ids used in this file are 0, 1, 2, 4, 5, 6, 8, 9 and 10, so no collectible
			/// passes 3, 7 or 11, and the widget names skip Level41 and Level81 to match.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// For these subclasses the widget level is 10 × (id + 1) + 1. Id 0 gives Level11, and
			/// the initial string names the same level 11.
			/// </summary>
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible2"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO2"; }
			protected override string GetInitialString() { return "[15413]Chicago: Blues Musician asks for Sunglasses at level 11"; }
			protected override string GetGoalString() { return "[15414]Chicago: Collect all Sunglasses"; }

			public ChicagoSunglasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// With id 1, 10 × (1 + 1) + 1 = 21, which matches Level21-Collectible and the level 21
		/// text.
		/// </summary>
		private class ChicagoPrograms : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible3"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO3"; }
			protected override string GetInitialString() { return "[15415]Chicago: Theater Usher asks for Programs at level 21"; }
			protected override string GetGoalString() { return "[15416]Chicago: Collect all Programs"; }

			public ChicagoPrograms(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// With id 2 the same rule gives 31, matching Level31-Collectible.
		/// </summary>
		private class ChicagoFanHands : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible4"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO4"; }
			protected override string GetInitialString() { return "[15417]Chicago: Sports Fan asks for Fan hands at level 31"; }
			protected override string GetGoalString() { return "[15418]Chicago: Collect all Fan hands"; }

			public ChicagoFanHands(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// The id jumps from 2 to 4 here, and 10 × (4 + 1) + 1 = 51 gives Level51. The marker and
		/// icon numbering stays consecutive at 5.
		/// </summary>
		private class ChicagoHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible5"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO5"; }
			protected override string GetInitialString() { return "[15419]Chicago: Theater Usher asks for Hats at level 51"; }
			protected override string GetGoalString() { return "[15420]Chicago: Collect all Hats"; }

			public ChicagoHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 5 gives Level61, while marker and icon move on to 6.
		/// </summary>
		private class ChicagoMicrophones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible6"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO6"; }
			protected override string GetInitialString() { return "[15421]Chicago: Comedian asks for Microphones at level 61"; }
			protected override string GetGoalString() { return "[15422]Chicago: Collect all Microphones"; }

			public ChicagoMicrophones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 6 gives Level71 and the seventh marker and icon.
		/// </summary>
		private class ChicagoBottles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible7"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO7"; }
			protected override string GetInitialString() { return "[15423]Chicago: Restaurant Worker asks for Bottles at level 71"; }
			protected override string GetGoalString() { return "[15424]Chicago: Collect all Bottles"; }

			public ChicagoBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 7 is skipped: id 8 gives 10 × 9 + 1 = 91 and Level91, while marker and icon go on to
		/// 8.
		/// </summary>
		private class ChicagoCanvases : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible8"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO8"; }
			protected override string GetInitialString() { return "[15425]Chicago: Artist asks for Canvases at level 91"; }
			protected override string GetGoalString() { return "[15426]Chicago: Collect all Canvases"; }

			public ChicagoCanvases(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Id 9 gives Level101, marker 9 and icon SO9.
		/// </summary>
		private class ChicagoAprons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible9"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO9"; }
			protected override string GetInitialString() { return "[15427]Chicago: Restaurant Worker asks for Aprons at level 101"; }
			protected override string GetGoalString() { return "[15428]Chicago: Collect all Aprons"; }

			public ChicagoAprons(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// The last and highest id, 10, gives 10 × 11 + 1 = 111, matching Level111-Collectible and
		/// the level 111 text.
		/// </summary>
		private class ChicagoTies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
			public override string GetDialogMarkerName() { return "ChicagoCollectible10"; }
			public override string GetIconTexturePath() { return "Game/Levels/Chicago/Data/StoryAni/SO10"; }
			protected override string GetInitialString() { return "[15429]Chicago: Blues Musician asks for Ties at level 111"; }
			protected override string GetGoalString() { return "[15430]Chicago: Collect all Ties"; }

			public ChicagoTies(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Only the start point gets a position, (-0.5, -2.0), with zero tangent angle and weight.
		/// The end point keeps the position and tangent weight it came in with and only has its
		/// angle set to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-0.5f, -2.0f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// The new objects are not stored here, so whatever keeps them reachable has to happen
		/// inside their constructors, as ChicagoJars does by adding its iterator to m.tasks.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// ChicagoJars is built first; the nine after it follow in rising key building id
			// order, 0 through 10.
			new ChicagoJars(this);
			new ChicagoSunglasses(this);
			new ChicagoPrograms(this);
			new ChicagoFanHands(this);
			new ChicagoHats(this);
			new ChicagoMicrophones(this);
			new ChicagoBottles(this);
			new ChicagoCanvases(this);
			new ChicagoAprons(this);
			new ChicagoTies(this);
		}
	}
}
