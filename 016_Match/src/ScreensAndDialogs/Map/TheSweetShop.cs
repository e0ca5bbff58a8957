/*
 * Defines the TheSweetShop event map in the same pattern as the other city maps: static SO and
 * key-building config tables, an arrival spline start, and six nested collectible types that
 * supply strings and asset paths to their base classes. CreateCollectibles constructs one of each
 * with this map as owner. TheSweetShopCanes derives from ExtendedCollectible and queues an
 * introduction coroutine on m.tasks, guarded by its own static flag. The other five derive from
 * AfterBuildingCollectible and forward consecutive key-building ids 0 to 4.
 */
using System.Collections.Generic;
using Lime;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Derives from EventCityMap rather than Map directly and does not override KBUpgrades, so it
	/// keeps whatever the base class provides.
	/// </summary>
	public class TheSweetShop : EventCityMap
	{
		public const string BuildingInfoTitle = "[15547]TheSweetShop Building Info Title";

		/// <summary>
		/// Six entries; unlike the Mumbai table, none sets GoalText, so that field keeps its
		/// default in every entry.
		/// </summary>
		public static readonly Map.SoConfig[] SoConfigs = new Map.SoConfig[] {
			new Map.SoConfig { Title = "[15578]TheSweetShop SO1 Title", Description = "[15579]TheSweetShop SO1 Desc",  Character = "SweetShopGingerbread", CardName = "[15580]TheSweetShop SO1 Card", CardImage = "9" },
			new Map.SoConfig { Title = "[15581]TheSweetShop SO2 Title", Description = "[15582]TheSweetShop SO2 Desc",  Character = "SweetShopPretzel", CardName = "[15583]TheSweetShop SO2 Card", CardImage = "12" },
			new Map.SoConfig { Title = "[15584]TheSweetShop SO3 Title", Description = "[15585]TheSweetShop SO3 Desc",  Character = "SweetShopCandyCane", CardName = "[15586]TheSweetShop SO3 Card", CardImage = "28" },
			new Map.SoConfig { Title = "[15587]TheSweetShop SO4 Title", Description = "[15588]TheSweetShop SO4 Desc",  Character = "SweetShopHotChocolate", CardName = "[15589]TheSweetShop SO4 Card", CardImage = "35" },
			new Map.SoConfig { Title = "[15590]TheSweetShop SO5 Title", Description = "[15591]TheSweetShop SO5 Desc",  Character = "SweetShopKolaczki", CardName = "[15592]TheSweetShop SO5 Card", CardImage = "47" },
			new Map.SoConfig { Title = "[15593]TheSweetShop SO6 Title", Description = "[15594]TheSweetShop SO6 Desc",  Character = "SweetShopRibbonCandy", CardName = "[15595]TheSweetShop SO6 Card", CardImage = "52" },
		};

		/// <summary>
		/// Six entries with Image paths KB_01 to KB_06 in array order; the collectible ids 0 to 4
		/// below all fall within these bounds.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs = new KeyBuildingConfig[] {
			new KeyBuildingConfig { Name = "[15560]TheSweetShop: Gingerbread Truffles", Description = "[15561]TheSweetShop: Gingerbread Truffles Description", HelperMessage = "[15562]TheSweetShop: You can't unlock new levels until you've built the Gingerbread Truffles", Image = "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_01" },
			new KeyBuildingConfig { Name = "[15563]TheSweetShop: Chocolate Covered Pretzel", Description = "[15564]TheSweetShop: Chocolate Covered Pretzel Description", HelperMessage = "[15565]TheSweetShop: You can't unlock new levels until you've built the Chocolate Covered Pretzel", Image = "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_02" },
			new KeyBuildingConfig { Name = "[15566]TheSweetShop: Candy Cane Fudge", Description = "[15567]TheSweetShop: Candy Cane Fudge Description", HelperMessage = "[15568]TheSweetShop: You can't unlock new levels until you've built the Candy Cane Fudge", Image = "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_03" },
			new KeyBuildingConfig { Name = "[15569]TheSweetShop: Frozen Hot Chocolate Cheesecake", Description = "[15570]TheSweetShop: Frozen Hot Chocolate Cheesecake Description", HelperMessage = "[15571]TheSweetShop: You can't unlock new levels until you've built the Frozen Hot Chocolate Cheesecake", Image = "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_04" },
			new KeyBuildingConfig { Name = "[15572]TheSweetShop: Cream Cheese Cookies", Description = "[15573]TheSweetShop: Cream Cheese Cookies Description", HelperMessage = "[15574]TheSweetShop: You can't unlock new levels until you've built the Cream Cheese Cookies", Image = "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_05" },
			new KeyBuildingConfig { Name = "[15575]TheSweetShop: Ribbon Candy Ruffle Cake", Description = "[15576]TheSweetShop: Ribbon Candy Ruffle Cake Description", HelperMessage = "[15577]TheSweetShop: You can't unlock new levels until you've built the Ribbon Candy Ruffle Cake", Image = "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_06" },
		};

		/// <summary>
		/// Same shape as the other maps: only the start position (4.5, 2.5) is set, the start
		/// tangent is flattened to zero angle and weight, and the end point keeps its position with
		/// only its angle reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4.5f, 2.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Six instances in this order, none kept here; each receives this map as owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new TheSweetShopCanes(this);
			new TheSweetShopHairClips(this);
			new TheSweetShopCups(this);
			new TheSweetShopRuffledScarves(this);
			new TheSweetShopEarings(this);
			new TheSweetShopGingerbreadMen(this);
		}

		/// <summary>
		/// The level-1 collectible; it is the only type here that queues its own introduction
		/// coroutine.
		/// </summary>
		class TheSweetShopCanes : ExtendedCollectible
		{
			/// <summary>
			/// A separate static from the one in Mumbai, since each nested class has its own; it
			/// stays true for the process once the introduction has run.
			/// </summary>
			static bool characterIntroduced = false;
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TheSweetShopCollectible1";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/TheSweetShop/Data/StoryAni/SO1";
			}

			protected override string GetInitialString()
			{
				return "[15548]TheSweetShop: Candy Cane asks for Canes at level 1";
			}

			protected override string GetGoalString()
			{
				return "[15549]TheSweetShop: Collect all Canes";
			}

			/// <summary>
			/// The base flag is true when the city already has levels or this class has introduced
			/// its character before; a first visit with no levels passes false.
			/// </summary>
			public TheSweetShopCanes(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced
				)
			{
				// Only an unlocked status, as left by the base constructor, schedules the
				// introduction.
				if (status == CollectibleConfig.StatusUnlocked)
				{
					this.m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Yields 1f per pass and loops until m.IsTopDialog() is true and m.camera is null; the
			/// do-while form means at least one yield happens before the first check.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				}
				while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing the flag stays false, so a later construction can schedule
				// the introduction again.
				if (!m.closing)
				{
					// Set before IntroduceCharacter runs, so re-entrant construction already sees
					// it as true.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class TheSweetShopHairClips : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids run 0, 1, 2, 3, 4 with no gaps, one per after-building collectible in
			/// construction order.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TheSweetShopCollectible2";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/TheSweetShop/Data/StoryAni/SO2";
			}

			protected override string GetInitialString()
			{
				return "[15550]TheSweetShop: Kolaczki asks for Hair clips at level 11";
			}

			protected override string GetGoalString()
			{
				return "[15551]TheSweetShop: Collect all Hair clips";
			}

			public TheSweetShopHairClips(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class TheSweetShopCups : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TheSweetShopCollectible3";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/TheSweetShop/Data/StoryAni/SO3";
			}

			protected override string GetInitialString()
			{
				return "[15552]TheSweetShop: Hot Chocolate asks for Cups at level 21";
			}

			protected override string GetGoalString()
			{
				return "[15553]TheSweetShop: Collect all Cups";
			}

			public TheSweetShopCups(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class TheSweetShopRuffledScarves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TheSweetShopCollectible4";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/TheSweetShop/Data/StoryAni/SO4";
			}

			protected override string GetInitialString()
			{
				return "[15554]TheSweetShop: Ribbon Candy asks for Ruffled scarves at level 31";
			}

			protected override string GetGoalString()
			{
				return "[15555]TheSweetShop: Collect all Ruffled scarves";
			}

			public TheSweetShopRuffledScarves(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class TheSweetShopEarings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level41-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TheSweetShopCollectible5";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/TheSweetShop/Data/StoryAni/SO5";
			}

			protected override string GetInitialString()
			{
				return "[15556]TheSweetShop: Pretzel asks for Earings at level 41";
			}

			protected override string GetGoalString()
			{
				return "[15557]TheSweetShop: Collect all Earings";
			}

			public TheSweetShopEarings(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class TheSweetShopGingerbreadMen : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 is the highest used, leaving KbConfigs index 5 (KB_06) with no collectible tied
			/// to it.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "TheSweetShopCollectible6";
			}

			public override string GetIconTexturePath()
			{
				return "Game/Levels/TheSweetShop/Data/StoryAni/SO6";
			}

			protected override string GetInitialString()
			{
				return "[15558]TheSweetShop: Gingerbread asks for Gingerbread Men at level 51";
			}

			protected override string GetGoalString()
			{
				return "[15559]TheSweetShop: Collect all Gingerbread Men";
			}

			public TheSweetShopGingerbreadMen(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
