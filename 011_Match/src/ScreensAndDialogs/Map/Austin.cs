/*
 * Sets up one city map: the start point of the arrival spline, two public static tables of
 * key-building and story-objective strings, and ten nested collectible classes that
 * CreateCollectibles constructs with this map as owner. One collectible derives from
 * ExtendedCollectible and can queue a polling task on the root that introduces its character once
 * a condition holds. The other nine derive from AfterBuildingCollectible and each pass a fixed
 * key-building id to their base. All ten supply their widget name, dialog marker, icon path and
 * text strings through overrides that follow one numbering scheme.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch;

namespace Match.ScreensAndDialogs.Map
{
	public class Austin : Map
	{
		/// <summary>
		/// Only the start point gets a new position. The end point keeps the position it was passed
		/// with; only its tangent angle is set here.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1.0f, -2.9f);
			startPoint.TangentAngle = 0;
			// The start point gets both a zero tangent angle and a zero tangent weight, while the
			// end point only gets the zero angle.
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Twelve entries. The Image paths run from KB_01 to KB_12 in array order, so reordering or
		/// inserting entries changes which image sits at each index.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
		new KeyBuildingConfig {
			// Within each entry, all four fields name the same building. The bracketed numbers run
			// consecutively from 16383 to 16418 across all entries and fields, so no two strings
			// share one.
			Name = "[16383]Austin: Austin Public Library",
			Description = "[16384]Austin: Austin Public Library Description",
			HelperMessage = "[16385]Austin: You can't unlock new levels until you've built the Austin Public Library",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_01"
		},
		new KeyBuildingConfig {
			Name = "[16386]Austin: Austin City Hall",
			Description = "[16387]Austin: Austin City Hall Description",
			HelperMessage = "[16388]Austin: You can't unlock new levels until you've built the Austin City Hall",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_02"
		},
		new KeyBuildingConfig {
			Name = "[16389]Austin: The Driskill Hotel",
			Description = "[16390]Austin: The Driskill Hotel Description",
			HelperMessage = "[16391]Austin: You can't unlock new levels until you've built the The Driskill Hotel",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_03"
		},
		new KeyBuildingConfig {
			Name = "[16392]Austin: Texas State Capitol",
			Description = "[16393]Austin: Texas State Capitol Description",
			HelperMessage = "[16394]Austin: You can't unlock new levels until you've built the Texas State Capitol",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_04"
		},
		new KeyBuildingConfig {
			Name = "[16395]Austin: O. Henry House",
			Description = "[16396]Austin: O. Henry House Description",
			HelperMessage = "[16397]Austin: You can't unlock new levels until you've built the O. Henry House",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_05"
		},
		new KeyBuildingConfig {
			Name = "[16398]Austin: Frost Bank Tower",
			Description = "[16399]Austin: Frost Bank Tower Description",
			HelperMessage = "[16400]Austin: You can't unlock new levels until you've built the Frost Bank Tower",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_06"
		},
		new KeyBuildingConfig {
			Name = "[16401]Austin: Blanton Museum",
			Description = "[16402]Austin: Blanton Museum Description",
			HelperMessage = "[16403]Austin: You can't unlock new levels until you've built the Blanton Museum",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_07"
		},
		new KeyBuildingConfig {
			Name = "[16404]Austin: Mexican American Cultural Center",
			Description = "[16405]Austin: Mexican American Cultural Center Description",
			HelperMessage = "[16406]Austin: You can't unlock new levels until you've built the Mexican American Cultural Center",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_08"
		},
		new KeyBuildingConfig {
			Name = "[16407]Austin: Treaty Oak",
			Description = "[16408]Austin: Treaty Oak Description",
			HelperMessage = "[16409]Austin: You can't unlock new levels until you've built the Treaty Oak",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_09"
		},
		new KeyBuildingConfig {
			Name = "[16410]Austin: Bullock Texas State History Museum",
			Description = "[16411]Austin: Bullock Texas State History Museum Description",
			HelperMessage = "[16412]Austin: You can't unlock new levels until you've built the Bullock Texas State History Museum",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_10"
		},
		new KeyBuildingConfig {
			Name = "[16413]Austin: Lyndon Baines Johnson Library and Museum",
			Description = "[16414]Austin: Lyndon Baines Johnson Library and Museum Description",
			HelperMessage = "[16415]Austin: You can't unlock new levels until you've built the Lyndon Baines Johnson Library and Museum",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_11"
		},
		new KeyBuildingConfig {
			Name = "[16416]Austin: Moon Tower",
			Description = "[16417]Austin: Moon Tower Description",
			HelperMessage = "[16418]Austin: You can't unlock new levels until you've built the Moon Tower",
			Image = "Game/Levels/Austin/Data/KeyBuildings/KB_12"
		}};
		/// <summary>
		/// Twelve entries, titled SO1 to SO12 in array order. CardImage values are numeric strings
		/// that rise from 7 to 118. Character values repeat: for example,
		/// AustinBarbecueEntrepreneur appears for SO1, SO2 and SO8.
		/// </summary>
		public static readonly TravelMatch.Types.Configs.SoConfig[] SoConfigs = new TravelMatch.Types.Configs.SoConfig[] {
		new TravelMatch.Types.Configs.SoConfig {
			// GoalText holds a {0} placeholder for a format argument, and its verb is Drop or Grow
			// per entry. Its bracketed numbers (16467 to 16478) form a separate run from the other
			// fields (16419 to 16454).
			Title = "[16419]Austin SO1 Title",
			Description = "[16420]Austin SO1 Desc",
			Character = "AustinBarbecueEntrepreneur",
			CardName = "[16421]Austin SO1 Card",
			CardImage = "7",
			GoalText = "[16467]Austin: Drop {0} SO1"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16422]Austin SO2 Title",
			Description = "[16423]Austin SO2 Desc",
			Character = "AustinBarbecueEntrepreneur",
			CardName = "[16424]Austin SO2 Card",
			CardImage = "15",
			GoalText = "[16468]Austin: Grow {0} SO2"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16425]Austin SO3 Title",
			Description = "[16426]Austin SO3 Desc",
			Character = "AustinFunnyGuy",
			CardName = "[16427]Austin SO3 Card",
			CardImage = "27",
			GoalText = "[16469]Austin: Grow {0} SO3"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16428]Austin SO4 Title",
			Description = "[16429]Austin SO4 Desc",
			Character = "AustinDerbyGirl",
			CardName = "[16430]Austin SO4 Card",
			CardImage = "35",
			GoalText = "[16470]Austin: Grow {0} SO4"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16431]Austin SO5 Title",
			Description = "[16432]Austin SO5 Desc",
			Character = "AustinDerbyGirl",
			CardName = "[16433]Austin SO5 Card",
			CardImage = "48",
			GoalText = "[16471]Austin: Drop {0} SO5"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16434]Austin SO6 Title",
			Description = "[16435]Austin SO6 Desc",
			Character = "AustinFunnyGuy",
			CardName = "[16436]Austin SO6 Card",
			CardImage = "56",
			GoalText = "[16472]Austin: Drop {0} SO6"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16437]Austin SO7 Title",
			Description = "[16438]Austin SO7 Desc",
			Character = "AustinGameDesigner",
			CardName = "[16439]Austin SO7 Card",
			CardImage = "69",
			GoalText = "[16473]Austin: Drop {0} SO7"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16440]Austin SO8 Title",
			Description = "[16441]Austin SO8 Desc",
			Character = "AustinBarbecueEntrepreneur",
			CardName = "[16442]Austin SO8 Card",
			CardImage = "74",
			GoalText = "[16474]Austin: Drop {0} SO8"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16443]Austin SO9 Title",
			Description = "[16444]Austin SO9 Desc",
			Character = "AustinCountryMusician",
			CardName = "[16445]Austin SO9 Card",
			CardImage = "85",
			GoalText = "[16475]Austin: Drop {0} SO9"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16446]Austin SO10 Title",
			Description = "[16447]Austin SO10 Desc",
			Character = "AustinCountryMusician",
			CardName = "[16448]Austin SO10 Card",
			CardImage = "96",
			GoalText = "[16476]Austin: Drop {0} SO10"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16449]Austin SO11 Title",
			Description = "[16450]Austin SO11 Desc",
			Character = "AustinFunnyGuy",
			CardName = "[16451]Austin SO11 Card",
			CardImage = "108",
			GoalText = "[16477]Austin: Grow {0} SO11"
		},
		new TravelMatch.Types.Configs.SoConfig {
			Title = "[16452]Austin SO12 Title",
			Description = "[16453]Austin SO12 Desc",
			Character = "AustinCountryMusician",
			CardName = "[16454]Austin SO12 Card",
			CardImage = "118",
			GoalText = "[16478]Austin: Drop {0} SO12"
		}};

		/// <summary>
		/// The only collectible in this map built on ExtendedCollectible instead of
		/// AfterBuildingCollectible. It is not tied to a key-building id; instead, its introduction
		/// is decided in the constructor and IntroduceTask.
		/// </summary>
		class AustinHats : ExtendedCollectible
		{
			/// <summary>
			/// Because the field is static, one flag is shared by every AustinHats instance for the
			/// life of the process. Once it is set, a later instance passes true to the base even
			/// when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true if cityData.Levels has any entry or the intro has
			/// already run. For example, a city with zero levels and the flag still false passes
			/// false. The other base arguments are fixed literals.
			/// </summary>
			public AustinHats(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false)
			{
				// The intro task is queued on the root's task list only when status is Absent
				// after the base constructor has run. In any other status, this constructor
				// schedules nothing.
				if (status == CollectibleStatus.Absent) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls until IsTopDialog() returns true and CameraTargetWidget is null, then
			/// introduces the character unless closing is set by then.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// Because this is a do-while, at least one yield of 1f happens before the
				// condition is checked for the first time. As a result, the introduction never
				// runs in the same step in which the task was added.
				do {
					yield return 1f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				// If closing is set when the wait ends, the flag stays false and nothing is
				// introduced. A later AustinHats built while the level list is empty will then
				// queue the task again.
				if (!m.closing) {
					// The flag is set before the call, so it stays true even if IntroduceCharacter
					// throws.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// Widget names follow Level{N}-Collectible, where N is the level quoted in the initial
			/// string. Across the nine building-gated classes, N = 10 × (id + 1) + 1; for example,
			/// id 4 gives Level51.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			/// <summary>
			/// Marker numbers 1 to 10 follow the construction order in CreateCollectibles.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "AustinCollectible1";
			}

			/// <summary>
			/// The SO number in the icon path matches the marker number of the same class.
			/// </summary>
			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[16363]Austin: Country Musician asks for Hats at level 1";
			}

			protected override string GetGoalString()
			{
				return "[16364]Austin: Collect all Hats";
			}
		}

		/// <summary>
		/// Gated by key-building id 0, with the Level11 widget, marker 2 and icon SO2.
		/// </summary>
		class AustinHelmets : AfterBuildingCollectible
		{
			/// <summary>
			/// Across this map's gated classes, the ids used are 0, 1, 2, 4, 5, 6, 8, 9 and 10; no
			/// class here uses 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			public AustinHelmets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[16365]Austin: Derby Girl asks for Helmets at level 11";
			}

			protected override string GetGoalString()
			{
				return "[16366]Austin: Collect all Helmets";
			}
		}

		/// <summary>
		/// Id 1, with the Level21 widget, marker 3 and icon SO3.
		/// </summary>
		class AustinStickers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			public AustinStickers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[16367]Austin: Country Musician asks for Stickers at level 21";
			}

			protected override string GetGoalString()
			{
				return "[16368]Austin: Collect all Stickers";
			}
		}

		/// <summary>
		/// Id 2, with the Level31 widget, marker 4 and icon SO4.
		/// </summary>
		class AustinTablets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			public AustinTablets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[16369]Austin: Game Designer asks for Tablets at level 31";
			}

			protected override string GetGoalString()
			{
				return "[16370]Austin: Collect all Tablets";
			}
		}

		/// <summary>
		/// Id 4, with the Level51 widget. The jump from id 2 to id 4 matches the jump from level 31
		/// to level 51.
		/// </summary>
		class AustinJars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			public AustinJars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[16371]Austin: Barbecue Entrepreneur asks for Jars at level 51";
			}

			protected override string GetGoalString()
			{
				return "[16372]Austin: Collect all Jars";
			}
		}

		/// <summary>
		/// Id 5, with the Level61 widget, marker 6 and icon SO6.
		/// </summary>
		class AustinBatHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			public AustinBatHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[16373]Austin: Funny Guy asks for BatHats at level 61";
			}

			protected override string GetGoalString()
			{
				return "[16374]Austin: Collect all BatHats";
			}
		}

		/// <summary>
		/// Id 6, with the Level71 widget, marker 7 and icon SO7.
		/// </summary>
		class AustinEyeBlackSticks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			public AustinEyeBlackSticks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[16375]Austin: Derby Girl asks for Eye black sticks at level 71";
			}

			protected override string GetGoalString()
			{
				return "[16376]Austin: Collect all Eye black sticks";
			}
		}

		/// <summary>
		/// Id 8, with the Level91 widget. The jump from id 6 to id 8 matches the jump from level 71
		/// to level 91.
		/// </summary>
		class AustinPatches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			public AustinPatches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[16377]Austin: Funny Guy asks for Patches at level 91";
			}

			protected override string GetGoalString()
			{
				return "[16378]Austin: Collect all Patches";
			}
		}

		/// <summary>
		/// Id 9, with the Level101 widget, marker 9 and icon SO9.
		/// </summary>
		class AustinCleavers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			public AustinCleavers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[16379]Austin: Barbecue Entrepreneur asks for Cleavers at level 101";
			}

			protected override string GetGoalString()
			{
				return "[16380]Austin: Collect all Cleavers";
			}
		}

		/// <summary>
		/// Id 10, with the Level111 widget, marker 10 and icon SO10.
		/// </summary>
		class AustinGummies : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			public AustinGummies(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "AustinCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Austin/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[16381]Austin: Game Designer asks for Gummies at level 111";
			}

			protected override string GetGoalString()
			{
				return "[16382]Austin: Collect all Gummies";
			}
		}

		/// <summary>
		/// The new objects are not stored here; each one receives this map as its owner. AustinHats
		/// is constructed first, and it is the only one whose constructor may queue a task.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new AustinHats(this);
			new AustinHelmets(this);
			new AustinStickers(this);
			new AustinTablets(this);
			new AustinJars(this);
			new AustinBatHats(this);
			new AustinEyeBlackSticks(this);
			new AustinPatches(this);
			new AustinCleavers(this);
			new AustinGummies(this);
		}
	}
}
