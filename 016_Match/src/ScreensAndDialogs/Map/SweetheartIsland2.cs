/*
 * Defines the SweetheartIsland2 event city map: four SoConfig and four key-building entries, a
 * ribbon animation started after control setup, the arrival spline start, and four collectibles.
 * CreateCollectibles builds SweetheartIsland2Flowers, which queues a one-time character
 * introduction while its status is Default, then three AfterBuildingCollectibles tied to
 * key-building indexes 0, 1 and 2. Both the synchronous and the asynchronous control setup run the
 * base step first and then start the "Start" animation on the RibbonsOnSigns child of Root.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;

	/// <summary>
	/// Event city variant; setup order and collectible handling come from EventCityMap, with this
	/// class adding the ribbon animation.
	/// </summary>
	public class SweetheartIsland2 : EventCityMap
	{
		/// <summary>
		/// Four entries, SO1 to SO4 in order; GoalText holds a {0} format slot filled when the text
		/// is formatted.
		/// </summary>
		public static readonly SoConfig[] SoConfigs = new[] {
			new SoConfig { Title = "[13158]SweetheartIsland2 SO1 Title", Description = "[13162]SweetheartIsland2 SO1 Desc", Character = "SweetHeartIslandRoseGardener", CardName = "[13154]SweetheartIsland2 SO1 Card", CardImage = "5", GoalText = "[13167]SweetheartIsland2: Drop {0} SO1" },
			new SoConfig { Title = "[13159]SweetheartIsland2 SO2 Title", Description = "[13163]SweetheartIsland2 SO2 Desc", Character = "SweetHeartIslandGlamorousJeweler", CardName = "[13155]SweetheartIsland2 SO2 Card", CardImage = "12", GoalText = "[13169]SweetheartIsland2: Drop {0} SO2" },
			new SoConfig { Title = "[13160]SweetheartIsland2 SO3 Title", Description = "[13164]SweetheartIsland2 SO3 Desc", Character = "SweetHeartIslandPerfumeMaker", CardName = "[13156]SweetheartIsland2 SO3 Card", CardImage = "24", GoalText = "[13171]SweetheartIsland2: Drop {0} SO3" },
			new SoConfig { Title = "[13161]SweetheartIsland2 SO4 Title", Description = "[13165]SweetheartIsland2 SO4 Desc", Character = "SweetHeartIslandChocolateMaker", CardName = "[13157]SweetheartIsland2 SO4 Card", CardImage = "34", GoalText = "[13173]SweetheartIsland2: Drop {0} SO4" }
		};
		public const string BuildingInfoTitle = "[]SweetheartIsland2 Building Info Title";
		/// <summary>
		/// Entry i uses image KB_(i+1); index 3 is the Jewelry Store, which no collectible below
		/// follows.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new[] {
			new KeyBuildingConfig { Name = "[13122]SweetheartIsland2: Perfume Shop", Description = "[13137]SweetheartIsland2: Perfume Shop Description", HelperMessage = "[13126]SweetheartIsland2: You can't unlock new levels until you've built the Perfume Shop", Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_01" },
			new KeyBuildingConfig { Name = "[13123]SweetheartIsland2: Chocolate Shop", Description = "[13138]SweetheartIsland2: Chocolate Shop Description", HelperMessage = "[13127]SweetheartIsland2: You can't unlock new levels until you've built the Chocolate Shop", Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_02" },
			new KeyBuildingConfig { Name = "[13124]SweetheartIsland2: Rose Garden", Description = "[13139]SweetheartIsland2: Rose Garden Description", HelperMessage = "[13128]SweetheartIsland2: You can't unlock new levels until you've built the Rose Garden", Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_03" },
			new KeyBuildingConfig { Name = "[13125]SweetheartIsland2: Jewelry Store", Description = "[13140]SweetheartIsland2: Jewelry Store Description", HelperMessage = "[13129]SweetheartIsland2: You can't unlock new levels until you've built the Jewelry Store", Image = "Game/Levels/SweetheartIsland2/Data/KeyBuildings/KB_04" }
		};

		/// <summary>
		/// Base setup runs before RibbonsOnSigns is looked up by name; the same call is repeated in
		/// SetupControlsAsync so that whichever setup path runs, the ribbons start.
		/// </summary>
		protected override void SetupControls()
		{
			base.SetupControls();
			((Widget)Root)["RibbonsOnSigns"].RunAnimation("Start");
		}

		/// <summary>
		/// The base enumerator is yielded before the animation line, so the animation starts only
		/// after the base step in this sequence.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			((Widget)Root)["RibbonsOnSigns"].RunAnimation("Start");
		}

		/// <summary>
		/// Start at (4, -0.5) with zero tangent angle and weight; the end point keeps its position
		/// and only has its angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4, -0.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// One collectible per SoConfig entry; only the first introduces a character, the rest
		/// follow key-building indexes 0 to 2.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SweetheartIsland2Flowers(this);
			new SweetheartIsland2CocoaBeans(this);
			new SweetheartIsland2Gloves(this);
			new SweetheartIsland2Diamonds(this);
		}

		class SweetheartIsland2Flowers : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once the intro has run in this process, later constructions pass true to
			/// the base even with no level data.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SweetheartIsland2Collectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SweetheartIsland2/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[13137]SweetheartIsland2: Perfume Maker asks for Flowers at level 1";
			}
			protected override string GetGoalString()
			{
				return "[13138]SweetheartIsland2: Collect all Flowers";
			}

			/// <summary>
			/// Flag is true if the city has any levels or the intro has already run; with
			/// Levels.Count 0 and no earlier intro it is false.
			/// </summary>
			public SweetheartIsland2Flowers(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.Default)
				{
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Waits at least one yield, then until the dialog is on top and camera is null; if
			/// closing is set then, the flag stays false and the intro can be queued again later.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		class SweetheartIsland2CocoaBeans : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 0, first key building; 10×(0+1)+1 gives Level11.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SweetheartIsland2Collectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SweetheartIsland2/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[13139]SweetheartIsland2: Chocolate Maker asks for Cocoa beans at level 11";
			}
			protected override string GetGoalString()
			{
				return "[13140]SweetheartIsland2: Collect all Cocoa beans";
			}

			public SweetheartIsland2CocoaBeans(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class SweetheartIsland2Gloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SweetheartIsland2Collectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SweetheartIsland2/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[13141]SweetheartIsland2: Rose Gardener asks for Gloves at level 21";
			}
			protected override string GetGoalString()
			{
				return "[13142]SweetheartIsland2: Collect all Gloves";
			}

			public SweetheartIsland2Gloves(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
		class SweetheartIsland2Diamonds : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 2 gives Level31; it is the highest index used, so Jewelry Store at index 3
			/// unlocks no collectible here.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "SweetheartIsland2Collectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/SweetheartIsland2/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[13143]SweetheartIsland2: Glamorous Jeweler asks for Diamonds at level 31";
			}
			protected override string GetGoalString()
			{
				return "[13144]SweetheartIsland2: Collect all Diamonds";
			}

			public SweetheartIsland2Diamonds(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{}
		}
	}
}
