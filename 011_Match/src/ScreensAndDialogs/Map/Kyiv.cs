/*
 * Defines two city maps: Kyiv and the EggHunt2020 event map. Kyiv sets where the arrival path
 * starts and builds its ten story collectibles in CreateCollectibles. It also publishes static
 * tables of special-object and key-building settings. The feather pen collectible either starts
 * active or schedules a task that waits until m's dialog is on top and the camera has no target,
 * then introduces its character and records that in a static flag. Every other collectible is
 * given a fixed key-building index through AfterBuildingCollectible. EggHunt2020 derives from
 * TimedGatesCityMap, raises the minimum map scale, lists eight key buildings and creates no
 * collectibles.
 */
using System;
using System.Collections.Generic;
using Lime;
using SerializationTask = System.Tuple<System.Action, System.Func<bool>>;
using ActionAndTime = System.Tuple<System.Action, float>;
using TravelMatch.Types.Configs;
using TravelMatch.Types;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// City map for Kyiv: arrival spline setup, the ten collectible quest types, and the static
	/// config tables for special objects and key buildings.
	/// </summary>
	public class Kyiv : Map
	{
		/// <summary>
		/// Only the start point gets a position; the end point keeps whatever position it already
		/// has and only its tangent angle is reset to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Start is placed at (6.7, 6.7) in the map's own coordinates.
			startPoint.Position = new Vector2(6.7f, 6.7f);
			startPoint.TangentAngle = 0;
			// With a zero tangent weight, the start tangent has no length, so the angle set just
			// above has no effect on the curve's shape there.
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// First collectible of the city; unlike the others it is not tied to a key building and
		/// may need a one-time character introduction.
		/// </summary>
		class KyivFeatherPen : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[19240]Kyiv: Poetess asks for Feather pen at level 1";
			}

			protected override string GetGoalString()
			{
				return "[19241]Kyiv: Collect all Feather pen";
			}

			/// <summary>
			/// Static, so it is shared by every KyivFeatherPen created while the process runs; once
			/// true, later constructions pass true to the base even when cityData has no levels.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true when the city already has at least one level
			/// (Levels.Count &gt; 0) or the character was introduced earlier, e.g. a new city with
			/// Levels.Count == 0 and the flag false passes false.
			/// </summary>
			public KyivFeatherPen(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Only an Inactive status schedules the introduction, so a collectible that the
				// base has already moved past Inactive never queues the task again.
				if (status == Status.Inactive)
				{
					m.Root.Tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Coroutine run from m.Root.Tasks; it polls until the screen is free, then shows the
			/// character introduction at most once per run.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				// The do-while always yields at least once before the first check, so the
				// introduction never runs in the same step as construction.
				do
				{
					// Keeps yielding 1f while m is not the top dialog or a camera target widget is
					// still set.
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				// If m is closing, nothing runs and the flag stays false, so the next construction
				// with no levels schedules the introduction again.
				if (!m.closing)
				{
					// The flag is set before IntroduceCharacter, so it is already true while that
					// call runs.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Collectible tied to key-building index 0; the base receives the index, and the overrides
		/// supply the widget, marker, icon and text keys.
		/// </summary>
		class KyivFigurinePoetTarasShevchenko : AfterBuildingCollectible
		{
			/// <summary>
			/// Across these classes the indices are 0, 1, 2, 4, 5, 6, 8, 9 and 10, so no
			/// collectible here uses index 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			/// <summary>
			/// The widget name's level number (11) matches the level named in GetInitialString; the
			/// other classes keep the same pairing.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			/// <summary>
			/// Marker names run KyivCollectible1 to KyivCollectible10 in the order the classes are
			/// created in CreateCollectibles.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "KyivCollectible2";
			}

			/// <summary>
			/// Icon paths follow the same SO1 to SO10 numbering as the marker names.
			/// </summary>
			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[19242]Kyiv: Sculptress asks for Figurine poet Taras Shevchenko at level 11";
			}

			protected override string GetGoalString()
			{
				return "[19243]Kyiv: Collect all Figurine poet Taras Shevchenko";
			}

			public KyivFigurinePoetTarasShevchenko(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Same pattern as the classes above, with key-building index 1 and level 21.
		/// </summary>
		class KyivBelt : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[19244]Kyiv: Cossack asks for Belt at level 21";
			}

			protected override string GetGoalString()
			{
				return "[19245]Kyiv: Collect all Belt";
			}

			public KyivBelt(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Key-building index 2 and level 31.
		/// </summary>
		class KyivWateringCan : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[19246]Kyiv: Botanist asks for Watering can at level 31";
			}

			protected override string GetGoalString()
			{
				return "[19247]Kyiv: Collect all Watering can";
			}

			public KyivWateringCan(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Index jumps from 2 to 4 here, while the level moves from 31 to 51.
		/// </summary>
		class KyivWalkieTalkie : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[19248]Kyiv: Captain asks for Walkie talkie at level 51";
			}

			protected override string GetGoalString()
			{
				return "[19249]Kyiv: Collect all Walkie talkie";
			}

			public KyivWalkieTalkie(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Key-building index 5 and level 61.
		/// </summary>
		class KyivFigurineFalcon : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[19250]Kyiv: Sculptress asks for Figurine falcon at level 61";
			}

			protected override string GetGoalString()
			{
				return "[19251]Kyiv: Collect all Figurine falcon";
			}

			public KyivFigurineFalcon(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Key-building index 6 and level 71.
		/// </summary>
		class KyivNecklace : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible7";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO7";
			}

			protected override string GetInitialString()
			{
				return "[19252]Kyiv: Poetess asks for Necklace at level 71";
			}

			protected override string GetGoalString()
			{
				return "[19253]Kyiv: Collect all Necklace";
			}

			public KyivNecklace(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Index jumps from 6 to 8, while the level moves from 71 to 91.
		/// </summary>
		class KyivEpaulettes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible8";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO8";
			}

			protected override string GetInitialString()
			{
				return "[19254]Kyiv: Captain asks for Epaulettes at level 91";
			}

			protected override string GetGoalString()
			{
				return "[19255]Kyiv: Collect all Epaulettes";
			}

			public KyivEpaulettes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Key-building index 9 and level 101.
		/// </summary>
		class KyivProtectiveGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible9";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO9";
			}

			protected override string GetInitialString()
			{
				return "[19256]Kyiv: Botanist asks for Protective glasses at level 101";
			}

			protected override string GetGoalString()
			{
				return "[19257]Kyiv: Collect all Protective glasses";
			}

			public KyivProtectiveGlasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Last collectible: key-building index 10 and level 111.
		/// </summary>
		class KyivPapakha : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "KyivCollectible10";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/Kyiv/Data/StoryAni/SO10";
			}

			protected override string GetInitialString()
			{
				return "[19258]Kyiv: Cossack asks for Papakha at level 111";
			}

			protected override string GetGoalString()
			{
				return "[19259]Kyiv: Collect all Papakha";
			}

			public KyivPapakha(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Creates all ten collectibles in story order, passing this map as owner; no references
		/// are kept here, so each instance is reached only through what its constructor does with
		/// owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			// Constructed first, so its introduction task, when needed, is queued before the other
			// collectibles exist.
			new KyivFeatherPen(this);
			new KyivFigurinePoetTarasShevchenko(this);
			new KyivBelt(this);
			new KyivWateringCan(this);
			new KyivWalkieTalkie(this);
			new KyivFigurineFalcon(this);
			new KyivNecklace(this);
			new KyivEpaulettes(this);
			new KyivProtectiveGlasses(this);
			new KyivPapakha(this);
		}

		/// <summary>
		/// Twelve special-object entries, SO1 to SO12 in array order. Each carries title,
		/// description, card name and goal text keys, a character name and a card image string.
		/// GoalText holds a {0} placeholder for a value formatted in by its user.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new SoConfig[]
		{
			new SoConfig
			{
				// Each key string starts with a bracketed number, and these rise by one across
				// fields and entries, e.g. SO1 uses 19296 to 19299 and SO2 starts at 19300.
				Title = "[19296]Kyiv SO1 Title",
				Description = "[19297]Kyiv SO1 Desc",
				Character = "KyivCossack",
				CardName = "[19298]Kyiv SO1 Card",
				CardImage = "6",
				GoalText = "[19299]Kyiv: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[19300]Kyiv SO2 Title",
				Description = "[19301]Kyiv SO2 Desc",
				Character = "KyivPoetess",
				CardName = "[19302]Kyiv SO2 Card",
				CardImage = "13",
				GoalText = "[19303]Kyiv: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[19304]Kyiv SO3 Title",
				Description = "[19305]Kyiv SO3 Desc",
				Character = "KyivCaptain",
				CardName = "[19306]Kyiv SO3 Card",
				CardImage = "27",
				GoalText = "[19307]Kyiv: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[19308]Kyiv SO4 Title",
				Description = "[19309]Kyiv SO4 Desc",
				Character = "KyivBotanist",
				CardName = "[19310]Kyiv SO4 Card",
				CardImage = "38",
				GoalText = "[19311]Kyiv: Drop {0} SO4"
			},
			new SoConfig
			{
				Title = "[19312]Kyiv SO5 Title",
				Description = "[19313]Kyiv SO5 Desc",
				Character = "KyivSculptress",
				CardName = "[19314]Kyiv SO5 Card",
				CardImage = "44",
				GoalText = "[19315]Kyiv: Drop {0} SO5"
			},
			new SoConfig
			{
				Title = "[19316]Kyiv SO6 Title",
				Description = "[19317]Kyiv SO6 Desc",
				Character = "KyivPoetess",
				CardName = "[19318]Kyiv SO6 Card",
				CardImage = "57",
				GoalText = "[19319]Kyiv: Drop {0} SO6"
			},
			new SoConfig
			{
				Title = "[19320]Kyiv SO7 Title",
				Description = "[19321]Kyiv SO7 Desc",
				Character = "KyivBotanist",
				CardName = "[19322]Kyiv SO7 Card",
				CardImage = "68",
				GoalText = "[19323]Kyiv: Drop {0} SO7"
			},
			new SoConfig
			{
				Title = "[19324]Kyiv SO8 Title",
				Description = "[19325]Kyiv SO8 Desc",
				Character = "KyivCossack",
				CardName = "[19326]Kyiv SO8 Card",
				CardImage = "76",
				GoalText = "[19327]Kyiv: Drop {0} SO8"
			},
			new SoConfig
			{
				Title = "[19328]Kyiv SO9 Title",
				Description = "[19329]Kyiv SO9 Desc",
				Character = "KyivSculptress",
				CardName = "[19330]Kyiv SO9 Card",
				CardImage = "85",
				GoalText = "[19331]Kyiv: Drop {0} SO9"
			},
			new SoConfig
			{
				Title = "[19332]Kyiv SO10 Title",
				Description = "[19333]Kyiv SO10 Desc",
				Character = "KyivCossack",
				CardName = "[19334]Kyiv SO10 Card",
				CardImage = "98",
				GoalText = "[19335]Kyiv: Drop {0} SO10"
			},
			new SoConfig
			{
				Title = "[19336]Kyiv SO11 Title",
				Description = "[19337]Kyiv SO11 Desc",
				Character = "KyivCaptain",
				CardName = "[19338]Kyiv SO11 Card",
				CardImage = "108",
				GoalText = "[19339]Kyiv: Drop {0} SO11"
			},
			new SoConfig
			{
				Title = "[19340]Kyiv SO12 Title",
				Description = "[19341]Kyiv SO12 Desc",
				Character = "KyivPoetess",
				CardName = "[19342]Kyiv SO12 Card",
				CardImage = "116",
				GoalText = "[19343]Kyiv: Drop {0} SO12"
			},
		};

		/// <summary>
		/// Twelve key buildings; the position in the array matches the number in the image path,
		/// e.g. index 0 uses KB_01 and index 11 uses KB_12.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig {
				// Each HelperMessage names the same building as its Name, so renaming a building
				// means editing both strings.
				Name = "[19260]Kyiv: New Darnytskyi Bridge",
				Description = "[19261]Kyiv: New Darnytskyi Bridge Description",
				HelperMessage = "[19262]Kyiv: You can't unlock new levels until you've built the New Darnytskyi Bridge",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[19263]Kyiv: Mariyinsky Palace",
				Description = "[19264]Kyiv: Mariyinsky Palace Description",
				HelperMessage = "[19265]Kyiv: You can't unlock new levels until you've built the Mariyinsky Palace",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[19266]Kyiv: Verkhovna Rada",
				Description = "[19267]Kyiv: Verkhovna Rada Description",
				HelperMessage = "[19268]Kyiv: You can't unlock new levels until you've built the Verkhovna Rada",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[19269]Kyiv: Petro Tchaikovsky National Music Academy of Ukraine",
				Description = "[19270]Kyiv: Petro Tchaikovsky National Music Academy of Ukraine Description",
				HelperMessage = "[19271]Kyiv: You can't unlock new levels until you've built the Petro Tchaikovsky National Music Academy of Ukraine",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[19272]Kyiv: Kiev Academic Puppet Theatre",
				Description = "[19273]Kyiv: Kiev Academic Puppet Theatre Description",
				HelperMessage = "[19274]Kyiv: You can't unlock new levels until you've built the Kiev Academic Puppet Theatre",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[19275]Kyiv: Ministry of Foreign Affairs",
				Description = "[19276]Kyiv: Ministry of Foreign Affairs Description",
				HelperMessage = "[19277]Kyiv: You can't unlock new levels until you've built the Ministry of Foreign Affairs",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[19278]Kyiv: National Museum of the History of Ukraine",
				Description = "[19279]Kyiv: National Museum of the History of Ukraine Description",
				HelperMessage = "[19280]Kyiv: You can't unlock new levels until you've built the National Museum of the History of Ukraine",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[19281]Kyiv: Golden Gate",
				Description = "[19282]Kyiv: Golden Gate Description",
				HelperMessage = "[19283]Kyiv: You can't unlock new levels until you've built the Golden Gate",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_08"
			},
			new KeyBuildingConfig {
				Name = "[19284]Kyiv: National Opera of Ukraine",
				Description = "[19285]Kyiv: National Opera of Ukraine Description",
				HelperMessage = "[19286]Kyiv: You can't unlock new levels until you've built the National Opera of Ukraine",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_09"
			},
			new KeyBuildingConfig {
				Name = "[19287]Kyiv: Taras Shevchenko National University of Kyiv",
				Description = "[19288]Kyiv: Taras Shevchenko National University of Kyiv Description",
				HelperMessage = "[19289]Kyiv: You can't unlock new levels until you've built the Taras Shevchenko National University of Kyiv",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_10"
			},
			new KeyBuildingConfig {
				Name = "[19290]Kyiv: House with Chimaeras",
				Description = "[19291]Kyiv: House with Chimaeras Description",
				HelperMessage = "[19292]Kyiv: You can't unlock new levels until you've built the House with Chimaeras",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_11"
			},
			new KeyBuildingConfig {
				Name = "[19293]Kyiv: Presidential Administration of Ukraine",
				Description = "[19294]Kyiv: Presidential Administration of Ukraine Description",
				HelperMessage = "[19295]Kyiv: You can't unlock new levels until you've built the Presidential Administration of Ukraine",
				Image = "Game/Levels/Kyiv/Data/KeyBuildings/KB_12"
			},
		};
	}

	/// <summary>
	/// Event map on the timed-gates base, with its own arrival point, a larger minimum zoom, eight
	/// key buildings and no collectibles.
	/// </summary>
	public class EggHunt2020 : TimedGatesCityMap
	{
		/// <summary>
		/// Same arrival setup as Kyiv, differing only in the start position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Start at (5.7, -4.5); the end point's position is left unchanged.
			startPoint.Position = new Vector2(5.7f, -4.5f);
			startPoint.TangentAngle = 0;
			// A zero weight gives the start tangent no length, just as in Kyiv.
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Scales the inherited minimum instead of replacing it, so a change to the base value
		/// carries through here.
		/// </summary>
		public override float MapScaleMin
		{
			// Worked example: a base minimum of 0.4 gives 0.4 * 1.5 = 0.6, so this map cannot be
			// zoomed out as far as the base allows.
			get { return base.MapScaleMin * 1.5f; }
		}

		/// <summary>
		/// Eight entries, KB_01 to KB_08 in array order.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[]
		{
			new KeyBuildingConfig {
				// Only the first entry has a full helper sentence; the other seven use
				// placeholder-style keys such as "kb 2 helper message".
				Name = "[19365]EggHunt2020: kb 1 name",
				Description = "[19366]EggHunt2020: kb 1 desc",
				HelperMessage = "[19367]Welcome to 5 years anniversary party! Get the prizes all over the way!",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig {
				Name = "[19368]EggHunt2020: kb 2 name",
				Description = "[19369]EggHunt2020: kb 2 desc",
				HelperMessage = "[19370]EggHunt2020: kb 2 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig {
				Name = "[19371]EggHunt2020: kb 3 name",
				Description = "[19372]EggHunt2020: kb 3 desc",
				HelperMessage = "[19373]EggHunt2020: kb 3 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig {
				Name = "[19374]EggHunt2020: kb 4 name",
				Description = "[19375]EggHunt2020: kb 4 desc",
				HelperMessage = "[19376]EggHunt2020: kb 4 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_04"
			},
			new KeyBuildingConfig {
				Name = "[19377]EggHunt2020: kb 5 name",
				Description = "[19378]EggHunt2020: kb 5 desc",
				HelperMessage = "[19379]EggHunt2020: kb 5 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_05"
			},
			new KeyBuildingConfig {
				Name = "[19380]EggHunt2020: kb 6 name",
				Description = "[19381]EggHunt2020: kb 6 desc",
				HelperMessage = "[19382]EggHunt2020: kb 6 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_06"
			},
			new KeyBuildingConfig {
				Name = "[19383]EggHunt2020: kb 7 name",
				Description = "[19384]EggHunt2020: kb 7 desc",
				HelperMessage = "[19385]EggHunt2020: kb 7 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_07"
			},
			new KeyBuildingConfig {
				Name = "[19386]EggHunt2020: kb 8 name",
				Description = "[19387]EggHunt2020: kb 8 desc",
				HelperMessage = "[19388]EggHunt2020: kb 8 helper message",
				Image = "Game/Levels/EggHunt2020/Data/KeyBuildings/KB_08"
			}
		};

		/// <summary>
		/// The empty body does not call base.CreateCollectibles, so nothing the base would create
		/// there runs for this map.
		/// </summary>
		protected override void CreateCollectibles()
		{
		}
	}
}
