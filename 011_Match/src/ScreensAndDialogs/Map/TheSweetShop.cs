/*
 * Defines the Sweet Shop event map in the same shape as Tashkent: an arrival spline start point,
 * six key-building entries, six story-objective entries and six nested collectible types.
 * CreateCollectibles builds one of each with this map as owner. The first type may queue a
 * coroutine that introduces its character once the map is the top dialog and the camera has no
 * target. Each of the other five passes a consecutive key-building index, from 0 to 4, to its
 * base.
 */
using System.Collections.Generic;
using TravelMatch.Types.Configs;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Each collectible constructor takes a Map and receives this, so EventCityMap must itself
	/// derive from Map.
	/// </summary>
	public class TheSweetShop : EventCityMap
	{
		/// <summary>
		/// The tangent settings match Tashkent's. Only the start y differs (2.5 here against -0.7),
		/// and the end point keeps the position the caller set.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4.5f, 2.5f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// The introducing collectible comes first, then indices 0 through 4 with no gaps. Each
		/// widget name therefore follows Level(10 × (index + 1) + 1); for example, index 3 gives
		/// Level41-Collectible.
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
		/// Six entries, where entry i uses image KB_(i+1). The bracketed prefixes within each entry
		/// are three consecutive numbers.
		/// </summary>
		public static readonly KeyBuildingConfig[] KbConfigs =
		{
			new KeyBuildingConfig  {Name = "[15560]TheSweetShop: Gingerbread Truffles", Description = "[15561]TheSweetShop: Gingerbread Truffles Description", HelperMessage = "[15562]TheSweetShop: You can't unlock new levels until you've built the Gingerbread Truffles", Image= "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_01"},
			new KeyBuildingConfig  {Name = "[15563]TheSweetShop: Chocolate Covered Pretzel", Description = "[15564]TheSweetShop: Chocolate Covered Pretzel Description", HelperMessage = "[15565]TheSweetShop: You can't unlock new levels until you've built the Chocolate Covered Pretzel", Image= "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_02"},
			new KeyBuildingConfig  {Name = "[15566]TheSweetShop: Candy Cane Fudge", Description = "[15567]TheSweetShop: Candy Cane Fudge Description", HelperMessage = "[15568]TheSweetShop: You can't unlock new levels until you've built the Candy Cane Fudge", Image= "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_03"},
			new KeyBuildingConfig  {Name = "[15569]TheSweetShop: Frozen Hot Chocolate Cheesecake", Description = "[15570]TheSweetShop: Frozen Hot Chocolate Cheesecake Description", HelperMessage = "[15571]TheSweetShop: You can't unlock new levels until you've built the Frozen Hot Chocolate Cheesecake", Image= "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_04"},
			new KeyBuildingConfig  {Name = "[15572]TheSweetShop: Cream Cheese Cookies", Description = "[15573]TheSweetShop: Cream Cheese Cookies Description", HelperMessage = "[15574]TheSweetShop: You can't unlock new levels until you've built the Cream Cheese Cookies", Image= "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_05"},
			new KeyBuildingConfig  {Name = "[15575]TheSweetShop: Ribbon Candy Ruffle Cake", Description = "[15576]TheSweetShop: Ribbon Candy Ruffle Cake Description", HelperMessage = "[15577]TheSweetShop: You can't unlock new levels until you've built the Ribbon Candy Ruffle Cake", Image= "Game/Levels/TheSweetShop/Data/KeyBuildings/KB_06"}
		};

		/// <summary>
		/// Unlike Tashkent's table, these entries set no GoalText, so that property keeps whatever
		/// default SoConfig gives it. Each Character appears only once, and the CardImage strings
		/// rise from 9 to 52.
		/// </summary>
		public static readonly SoConfig[] SoConfigs =
		{
			new SoConfig {Title = "[15578]TheSweetShop SO1 Title", Description = "[15579]TheSweetShop SO1 Desc", Character = "SweetShopGingerbread", CardName = "[15580]TheSweetShop SO1 Card", CardImage = "9"},
			new SoConfig {Title = "[15581]TheSweetShop SO2 Title", Description = "[15582]TheSweetShop SO2 Desc", Character = "SweetShopPretzel", CardName = "[15583]TheSweetShop SO2 Card", CardImage = "12"},
			new SoConfig {Title = "[15584]TheSweetShop SO3 Title", Description = "[15585]TheSweetShop SO3 Desc", Character = "SweetShopCandyCane", CardName = "[15586]TheSweetShop SO3 Card", CardImage = "28"},
			new SoConfig {Title = "[15587]TheSweetShop SO4 Title", Description = "[15588]TheSweetShop SO4 Desc", Character = "SweetShopHotChocolate", CardName = "[15589]TheSweetShop SO4 Card", CardImage = "35"},
			new SoConfig {Title = "[15590]TheSweetShop SO5 Title", Description = "[15591]TheSweetShop SO5 Desc", Character = "SweetShopKolaczki", CardName = "[15592]TheSweetShop SO5 Card", CardImage = "47"},
			new SoConfig {Title = "[15593]TheSweetShop SO6 Title", Description = "[15594]TheSweetShop SO6 Desc", Character = "SweetShopRibbonCandy", CardName = "[15595]TheSweetShop SO6 Card", CardImage = "52"}
		};

		private class TheSweetShopCanes : ExtendedCollectible
		{
			/// <summary>
			/// This static field is separate from Tashkent's field of the same name. Introducing
			/// one map's character does not mark the other's as done.
			/// </summary>
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "TheSweetShopCollectible1";
			public override string GetIconTexturePath() => "Game/Levels/TheSweetShop/Data/StoryAni/SO1";
			protected override string GetInitialString() => "[15548]TheSweetShop: Candy Cane asks for Canes at level 1";
			protected override string GetGoalString() => "[15549]TheSweetShop: Collect all Canes";

			/// <summary>
			/// Passes true when the city has any level data or the introduction has already run in
			/// this process, and false otherwise. The status left by the base constructor then
			/// decides whether the coroutine below is queued.
			/// </summary>
			public TheSweetShopCanes(Map owner) : base(owner,
				owner.cityData.Levels.Count > 0 || characterIntroduced,
				0, null, null, null)
			{
				if (status == Status.IntroducingCharacter) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Same wait as Tashkent's: yield 1.0f at least once, and repeat until the map is the
			/// top dialog and the camera target is null. Then introduce only if the map is not
			/// closing.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map is closing, this step is skipped and characterIntroduced stays false.
				// A later construction for a city with no levels then passes false again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class TheSweetShopHairClips : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "TheSweetShopCollectible2";
			public override string GetIconTexturePath() => "Game/Levels/TheSweetShop/Data/StoryAni/SO2";
			protected override string GetInitialString() => "[15550]TheSweetShop: Kolaczki asks for Hair clips at level 11";
			protected override string GetGoalString() => "[15551]TheSweetShop: Collect all Hair clips";

			public TheSweetShopHairClips(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TheSweetShopCups : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "TheSweetShopCollectible3";
			public override string GetIconTexturePath() => "Game/Levels/TheSweetShop/Data/StoryAni/SO3";
			protected override string GetInitialString() => "[15552]TheSweetShop: Hot Chocolate asks for Cups at level 21";
			protected override string GetGoalString() => "[15553]TheSweetShop: Collect all Cups";

			public TheSweetShopCups(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TheSweetShopRuffledScarves : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "TheSweetShopCollectible4";
			public override string GetIconTexturePath() => "Game/Levels/TheSweetShop/Data/StoryAni/SO4";
			protected override string GetInitialString() => "[15554]TheSweetShop: Ribbon Candy asks for Ruffled scarves at level 31";
			protected override string GetGoalString() => "[15555]TheSweetShop: Collect all Ruffled scarves";

			public TheSweetShopRuffledScarves(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TheSweetShopEarings : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 3, which Tashkent's sequence skips, is used here and gives
			/// Level41-Collectible. With no gaps, every marker and icon suffix in this map stays
			/// two above the index.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 3;

			protected override string GetCharacterRootWidgetName() => "Level41-Collectible";
			public override string GetDialogMarkerName() => "TheSweetShopCollectible5";
			public override string GetIconTexturePath() => "Game/Levels/TheSweetShop/Data/StoryAni/SO5";
			protected override string GetInitialString() => "[15556]TheSweetShop: Pretzel asks for Earings at level 41";
			protected override string GetGoalString() => "[15557]TheSweetShop: Collect all Earings";

			public TheSweetShopEarings(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class TheSweetShopGingerbreadMen : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "TheSweetShopCollectible6";
			public override string GetIconTexturePath() => "Game/Levels/TheSweetShop/Data/StoryAni/SO6";
			protected override string GetInitialString() => "[15558]TheSweetShop: Gingerbread asks for Gingerbread Men at level 51";
			protected override string GetGoalString() => "[15559]TheSweetShop: Collect all Gingerbread Men";

			public TheSweetShopGingerbreadMen(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
