/*
 * Defines four city maps, each of which sets up its arrival path and creates its story
 * collectibles. Each map overrides SetupArrivalSplinePoints to place the path's start point, and
 * CreateCollectibles to build one nested collectible per quest with itself as the owner. The first
 * collectible of each map derives from ExtendedCollectible and, when its status is None, queues an
 * introduction task on the map's root widget. The other collectibles derive from
 * AfterBuildingCollectible and are each tied to a key building index by a constant. The two
 * Sweetheart maps also start a ribbon animation once the base controls are set up, and
 * SweetheartIsland2 exposes static key building and story configs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Lime;
using Yuzu;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Stockholm derives from Map rather than EventCityMap and has ten collectibles: one introduced
	/// at the start and nine tied to key building indexes from 0 to 10, with 3 and 7 not used.
	/// </summary>
	public class Stockholm : Map
	{
		/// <summary>
		/// Only the start point gets a position. The end point keeps the position it already has,
		/// and only its tangent angle is reset. The start point's angle and weight and the end
		/// point's angle are all zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3, 3);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The new objects are not stored here, and each receives this map as its owner. The
		/// constructor calls run in the order listed, so the ExtendedCollectible is built first.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new StockholmMountainSkiing(this);
			new StockholmWingHeadedBolts(this);
			new StockholmPiecesOfSteel(this);
			new StockholmSkiPoles(this);
			new StockholmBarrels(this);
			new StockholmLeadWeights(this);
			new StockholmSpears(this);
			new StockholmUnderwaterCameras(this);
			new StockholmPalings(this);
			new StockholmRunes(this);
		}

		/// <summary>
		/// Opening collectible of the city. Instead of waiting for a key building, it can queue its
		/// own introduction once the map is idle.
		/// </summary>
		class StockholmMountainSkiing : ExtendedCollectible
		{
			/// <summary>
			/// The field is static, so it is shared by every instance of this class for the life of
			/// the process. Once set, later instances pass true to the base constructor even when
			/// the city has no level records.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			
			public override string GetDialogMarkerName() => "StockholmCollectible1";

			protected override string GetInitialString() => "[9623]Stockholm: Skier asks for mountain skiing at level 1";
			protected override string GetGoalString() => "[9624]Stockholm: Collect all mountain skiing";

			/// <summary>
			/// The flag passed to the base is true when the city has at least one level record or
			/// the character was already introduced. Example: on a fresh city with zero levels and
			/// the flag unset, it is false. If the base then leaves status at None, IntroduceTask
			/// is queued on the map root.
			/// </summary>
			public StockholmMountainSkiing(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.None) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Polls until the map is the top dialog and the camera has no target widget. Only then
			/// does it introduce the character, so the introduction cannot overlap another dialog
			/// or a camera move.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				// The do-while yields 1f before the first check, so the condition is never tested
				// in the same frame as construction.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map is closing, nothing is shown and the static flag stays false. A later
				// instance on a city with no levels therefore queues the introduction again.
				if (!m.closing) {
					// The flag is set before IntroduceCharacter is called, so it is already true
					// for any collectible constructed during or after the introduction.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Stockholm's collectibles from here on all follow one pattern: a key building index
		/// constant that is passed to the base, plus the widget, marker and text names.
		/// </summary>
		class StockholmWingHeadedBolts : AfterBuildingCollectible
		{
			/// <summary>
			/// In this map, index n pairs with widget "Level" + ((n + 1) * 10 + 1): index 0 uses
			/// Level11 and index 10 uses Level111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			
			public override string GetDialogMarkerName() => "StockholmCollectible2";

			protected override string GetInitialString() => "[9625]Stockholm: Diver asks for wing-headed bolts at level 11";
			protected override string GetGoalString() => "[9626]Stockholm: Collect all wing-headed bolts";

			public StockholmWingHeadedBolts(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmPiecesOfSteel : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			
			public override string GetDialogMarkerName() => "StockholmCollectible3";

			protected override string GetInitialString() => "[9627]Stockholm: Valkirie asks for Pieces of Steel at level 21";
			protected override string GetGoalString() => "[9628]Stockholm: Collect all Pieces of Steel";

			public StockholmPiecesOfSteel(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmSkiPoles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible4";

			protected override string GetInitialString() => "[9629]Stockholm: Skier asks for Ski Poles at level 31";
			protected override string GetGoalString() => "[9630]Stockholm: Collect all Ski Poles";

			public StockholmSkiPoles(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmBarrels : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 3 is skipped, so there is no Level41 collectible. Index 4 pairs with Level51
			/// under the same (n + 1) * 10 + 1 pattern.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible5";

			protected override string GetInitialString() => "[9631]Stockholm: Viking asks for Barrels at level 51";
			protected override string GetGoalString() => "[9632]Stockholm: Collect all Barrels";

			public StockholmBarrels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmLeadWeights : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible6";

			protected override string GetInitialString() => "[9633]Stockholm: Diver asks for Lead Weights at level 61";
			protected override string GetGoalString() => "[9634]Stockholm: Collect all Lead Weights";

			public StockholmLeadWeights(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmSpears : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible7";

			protected override string GetInitialString() => "[9635]Stockholm: Valkirie asks for Spears at level 71";
			protected override string GetGoalString() => "[9636]Stockholm: Collect all Spears";

			public StockholmSpears(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmUnderwaterCameras : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 7 is skipped as well. Index 8 pairs with Level91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible8";

			protected override string GetInitialString() => "[9637]Stockholm: Diver asks for Underwater Cameras at level 91";
			protected override string GetGoalString() => "[9638]Stockholm: Collect all Underwater Cameras";

			public StockholmUnderwaterCameras(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmPalings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible9";

			protected override string GetInitialString() => "[9639]Stockholm: Viking asks for Palings at level 101";
			protected override string GetGoalString() => "[9640]Stockholm: Collect all Palings";

			public StockholmPalings(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmRunes : AfterBuildingCollectible
		{
			/// <summary>
			/// Last index used in Stockholm: 10 gives (10 + 1) * 10 + 1 = 111, which matches
			/// Level111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "StockholmCollectible10";

			protected override string GetInitialString() => "[9641]Stockholm: Valkyrie asks for Runes at level 111";
			protected override string GetGoalString() => "[9642]Stockholm: Collect all Runes";

			public StockholmRunes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}

	/// <summary>
	/// SummerCamp is an event map with four collectibles: one introduced at the start and three
	/// tied to key building indexes 0 to 2.
	/// </summary>
	public class SummerCamp : EventCityMap
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Same spline handling as Stockholm, differing only in the start position. The end
			// point's position is left untouched.
			startPoint.Position = new Vector2(4.5f, 1.65f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new SummerCampTools(this);
			new SummerCampHotChocolate(this);
			new SummerCampArrows(this);
			new SummerCampOars(this);
		}

		/// <summary>
		/// Same pattern as the Stockholm opener. Its static flag is separate, so introducing one
		/// city's character does not mark any other city's character as introduced.
		/// </summary>
		class SummerCampTools : ExtendedCollectible
		{
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "SummerCampCollectible1";

			protected override string GetInitialString() => "[11433]SummerCamp: Local 1 asks for tools at level 1";
			protected override string GetGoalString() => "[11434]SummerCamp: Collect all tools";

			/// <summary>
			/// The base flag is true if the event city already has level records or this character
			/// was introduced earlier in the process. Otherwise, a None status queues
			/// IntroduceTask.
			/// </summary>
			public SummerCampTools(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.None) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Waits in 1f steps until the map is the top dialog and no camera target is set, then
			/// introduces the character unless the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Index 0 pairs with Level11. Indexes 1 and 2 below pair with Level21 and Level31.
		/// </summary>
		class SummerCampHotChocolate : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "SummerCampCollectible2";

			protected override string GetInitialString() => "[11435]SummerCamp: Local 2 asks for hot chocolate at level 11";
			protected override string GetGoalString() => "[11436]SummerCamp: Collect all hot chocolate";

			public SummerCampHotChocolate(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SummerCampArrows : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			
			public override string GetDialogMarkerName() => "SummerCampCollectible3";

			protected override string GetInitialString() => "[11437]SummerCamp: Local 3 asks for arrows at level 21";
			protected override string GetGoalString() => "[11438]SummerCamp: Collect all arrows";

			public SummerCampArrows(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SummerCampOars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "SummerCampCollectible4";

			protected override string GetInitialString() => "[11439]SummerCamp: Local 4 asks for oars at level 31";
			protected override string GetGoalString() => "[11440]SummerCamp: Collect all oars";

			public SummerCampOars(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
	
	/// <summary>
	/// Event map with four collectibles, plus public static arrays holding key building configs and
	/// story configs. Its collectibles also supply icon texture paths.
	/// </summary>
	public class SweetheartIsland2 : EventCityMap
	{
		/// <summary>
		/// The four key building entries, each with localized name, description and helper-message
		/// keys and an image path numbered KB_01 to KB_04. The field is readonly, so the array
		/// reference cannot be reassigned, but the config objects inside it can still be changed.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig
			{
				Name = "[13122]SweetheartIsland2: Perfume Shop",
				Description = "[13137]SweetheartIsland2: Perfume Shop Description",
				HelperMessage= "[13126]SweetheartIsland2: You can't unlock new levels until you've built the Perfume Shop",
				Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_01"
			},
			new KeyBuildingConfig
			{
				Name = "[13123]SweetheartIsland2: Chocolate Shop",
				Description = "[13138]SweetheartIsland2: Chocolate Shop Description",
				HelperMessage= "[13127]SweetheartIsland2: You can't unlock new levels until you've built the Chocolate Shop",
				Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_02"
			},
			new KeyBuildingConfig
			{
				Name = "[13124]SweetheartIsland2: Rose Garden",
				Description = "[13139]SweetheartIsland2: Rose Garden Description",
				HelperMessage= "[13128]SweetheartIsland2: You can't unlock new levels until you've built the Rose Garden",
				Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_03"
			},
			new KeyBuildingConfig
			{
				Name = "[13125]SweetheartIsland2: Jewelry Store",
				Description = "[13140]SweetheartIsland2: Jewelry Store Description",
				HelperMessage= "[13129]SweetheartIsland2: You can't unlock new levels until you've built the Jewelry Store",
				Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_04"
			},
		};

		/// <summary>
		/// The four story configs, each naming a character and card image. GoalText holds a {0}
		/// placeholder that is meant to be filled in when the text is formatted. CardImage is
		/// stored as a string.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig
			{
				Title = "[13158]SweetheartIsland2 SO1 Title",
				Description = "[13162]SweetheartIsland2 SO1 Desc",
				Character = "SweetHeartIslandRoseGardener",
				CardName = "[13154]SweetheartIsland2 SO1 Card",
				CardImage = "5",
				GoalText = "[13167]SweetheartIsland2: Drop {0} SO1"
			},
			new SoConfig
			{
				Title = "[13159]SweetheartIsland2 SO2 Title",
				Description = "[13163]SweetheartIsland2 SO2 Desc",
				Character = "SweetHeartIslandGlamorousJeweler",
				CardName = "[13155]SweetheartIsland2 SO2 Card",
				CardImage = "12",
				GoalText = "[13169]SweetheartIsland2: Drop {0} SO2"
			},
			new SoConfig
			{
				Title = "[13160]SweetheartIsland2 SO3 Title",
				Description = "[13164]SweetheartIsland2 SO3 Desc",
				Character = "SweetHeartIslandPerfumeMaker",
				CardName = "[13156]SweetheartIsland2 SO3 Card",
				CardImage = "24",
				GoalText = "[13171]SweetheartIsland2: Drop {0} SO3"
			},
			new SoConfig
			{
				Title = "[13161]SweetheartIsland2 SO4 Title",
				Description = "[13165]SweetheartIsland2 SO4 Desc",
				Character = "SweetHeartIslandChocolateMaker",
				CardName = "[13157]SweetheartIsland2 SO4 Card",
				CardImage = "34",
				GoalText = "[13173]SweetheartIsland2: Drop {0} SO4"
			},
		};

		/// <summary>
		/// The base setup is yielded first, so it runs to completion before the ribbon animation
		/// starts. This order matters because the "RibbonsOnSigns" widget is looked up on Root only
		/// after the base has set up the controls.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			// Looks up the child widget "RibbonsOnSigns" by id and runs its "Start" animation.
			Root["RibbonsOnSigns"].RunAnimation("Start");
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start position (4, -0.5) is the same as in SweetheartIsland. As in the other
			// maps, the end point keeps its own position.
			startPoint.Position = new Vector2(4f, -0.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Builds four collectibles in order: the introduced Flowers first, then the three tied to
		/// key building indexes 0, 1 and 2.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SweetheartIsland2Flowers(this);
			new SweetheartIsland2CocoaBeans(this);
			new SweetheartIsland2Gloves(this);
			new SweetheartIsland2Diamonds(this);
		}

		/// <summary>
		/// Opening collectible for this city. Unlike SweetheartIsland's version, it also returns an
		/// icon texture path.
		/// </summary>
		class SweetheartIsland2Flowers : ExtendedCollectible
		{
			/// <summary>
			/// Its own static flag, separate from SweetheartIslandFlowers, so progress in one city
			/// does not mark the other city's character as introduced.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIsland2Collectible1";
			/// <summary>
			/// Icons SO1 to SO4 follow the order of the collectibles, from Flowers through
			/// Diamonds.
			/// </summary>
			public override string GetIconTexturePath() => "Game/Levels/SweetheartIsland2/Data/StoryAni/SO1";

			protected override string GetInitialString() => "[13137]SweetheartIsland2: Perfume Maker asks for Flowers at level 1";
			protected override string GetGoalString() => "[13138]SweetheartIsland2: Collect all Flowers";

			/// <summary>
			/// Passes true to the base when the city has level records or the introduction already
			/// ran. A None status queues IntroduceTask on the map root.
			/// </summary>
			public SweetheartIsland2Flowers(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.None) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Checks every 1f until this map is the top dialog and the camera has no target. If
			/// the map is closing, it does nothing and leaves the flag unset.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Index 0 pairs with Level11 and icon SO2. The next two use indexes 1 and 2 with Level21
		/// and Level31.
		/// </summary>
		class SweetheartIsland2CocoaBeans : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIsland2Collectible2";
			public override string GetIconTexturePath() => "Game/Levels/SweetheartIsland2/Data/StoryAni/SO2";

			protected override string GetInitialString() => "[13139]SweetheartIsland2: Chocolate Maker asks for Cocoa beans at level 11";
			protected override string GetGoalString() => "[13140]SweetheartIsland2: Collect all Cocoa beans";

			public SweetheartIsland2CocoaBeans(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SweetheartIsland2Gloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIsland2Collectible3";
			public override string GetIconTexturePath() => "Game/Levels/SweetheartIsland2/Data/StoryAni/SO3";

			protected override string GetInitialString() => "[13141]SweetheartIsland2: Rose Gardener asks for Gloves at level 21";
			protected override string GetGoalString() => "[13142]SweetheartIsland2: Collect all Gloves";

			public SweetheartIsland2Gloves(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SweetheartIsland2Diamonds : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIsland2Collectible4";
			public override string GetIconTexturePath() => "Game/Levels/SweetheartIsland2/Data/StoryAni/SO4";

			protected override string GetInitialString() => "[13143]SweetheartIsland2: Glamorous Jeweler asks for Diamonds at level 31";
			protected override string GetGoalString() => "[13144]SweetheartIsland2: Collect all Diamonds";

			public SweetheartIsland2Diamonds(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}

	/// <summary>
	/// Event map with the same spline start, ribbon animation and collectible layout as
	/// SweetheartIsland2, but with no static configs or icon overrides.
	/// </summary>
	public class SweetheartIsland : EventCityMap
	{
		/// <summary>
		/// The base coroutine is yielded to completion first, and then the "Start" animation runs
		/// on the "RibbonsOnSigns" child widget.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			Root["RibbonsOnSigns"].RunAnimation("Start");
		}

		/// <summary>
		/// The start point is set to (4, -0.5) with its tangent angle and weight zeroed. Only the
		/// end point's tangent angle is reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4f, -0.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Construction order puts the ExtendedCollectible first, followed by the three
		/// collectibles tied to key building indexes 0 to 2.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SweetheartIslandFlowers(this);
			new SweetheartIslandCocoaBeans(this);
			new SweetheartIslandGloves(this);
			new SweetheartIslandDiamonds(this);
		}

		/// <summary>
		/// Opening collectible. Its static flag is shared only among instances of this class and
		/// lasts for the life of the process.
		/// </summary>
		class SweetheartIslandFlowers : ExtendedCollectible
		{
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIslandCollectible1";

			protected override string GetInitialString() => "[13137]SweetheartIsland: Perfume Maker asks for Flowers at level 1";
			protected override string GetGoalString() => "[13138]SweetheartIsland: Collect all Flowers";

			/// <summary>
			/// The base flag is true when level records exist or the flag is already set. Example:
			/// with zero levels and the flag unset, false is passed, and a None status queues the
			/// task.
			/// </summary>
			public SweetheartIslandFlowers(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.None) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Yields 1f per pass until the map is the top dialog with no camera target. Then it
			/// sets the flag and introduces the character, unless the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Index 0 pairs with Level11, and the last two pair indexes 1 and 2 with Level21 and
		/// Level31.
		/// </summary>
		class SweetheartIslandCocoaBeans : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIslandCollectible2";

			protected override string GetInitialString() => "[13139]SweetheartIsland: Chocolate Maker asks for Cocoa beans at level 11";
			protected override string GetGoalString() => "[13140]SweetheartIsland: Collect all Cocoa beans";

			public SweetheartIslandCocoaBeans(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SweetheartIslandGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIslandCollectible3";

			protected override string GetInitialString() => "[13141]SweetheartIsland: Rose Gardener asks for Gloves at level 21";
			protected override string GetGoalString() => "[13142]SweetheartIsland: Collect all Gloves";

			public SweetheartIslandGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		/// <summary>
		/// Last collectible in this city. Index 2 and Level31 follow the same (n + 1) * 10 + 1
		/// pairing as the other maps.
		/// </summary>
		class SweetheartIslandDiamonds : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "SweetheartIslandCollectible4";

			protected override string GetInitialString() => "[13143]SweetheartIsland: Glamorous Jeweler asks for Diamonds at level 31";
			protected override string GetGoalString() => "[13144]SweetheartIsland: Collect all Diamonds";

			public SweetheartIslandDiamonds(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
