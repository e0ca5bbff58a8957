/*
 * Sets up the EasterBunnyIsland event-city map: the start of its arrival spline and four
 * collectibles created in order. The first extends ExtendedCollectible and queues a polling task.
 * That task introduces its character once the map is the top dialog and the camera has no target
 * widget, but not if the map is closing. A static flag records the introduction. The other three
 * extend AfterBuildingCollectible with key-building ids 0, 1 and 2.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class EasterBunnyIsland : EventCityMap
	{
		/// <summary>
		/// Only the start point is placed, at (3, 2), with tangent angle and weight zeroed; the end
		/// point keeps its position and only has its angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3, 2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new EasterBunnyIslandMaps(this);
			new EasterBunnyIslandStraw(this);
			new EasterBunnyIslandFoil(this);
			new EasterBunnyIslandChicks(this);
		}

		class EasterBunnyIslandMaps : ExtendedCollectible
		{
			/// <summary>
			/// Shared by every instance and kept after this map closes, so a later construction can
			/// pass true to the base even when the city has no levels.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "EasterBunnyIslandCollectible1";
			protected override string GetInitialString() => "[10398]EasterBunnyIsland: Rexi rabbit asks for maps at level 1";
			protected override string GetGoalString() => "[10399]EasterBunnyIsland: Collect all maps";
			/// <summary>
			/// The second base argument is true if the city already has a level or the introduction
			/// already ran; a new city with an unset flag passes false.
			/// </summary>
			public EasterBunnyIslandMaps(Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
			{
				if (status == CollectibleStatus.Idle) {
					((Node)m.Root).Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Repeats 1f waits while the map is not the top dialog or the camera has a target
			/// widget. It always waits at least once.
			/// </summary>
			private IEnumerator<object> IntroduceTask() {
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// A map that began closing during the wait is skipped, and the flag stays unset so
				// the introduction can be tried again later.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}
		class EasterBunnyIslandStraw : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "EasterBunnyIslandCollectible2";
			protected override string GetInitialString() => "[10400]EasterBunnyIsland: Basket Weaver asks for straw at level 11";
			protected override string GetGoalString() => "[10401]EasterBunnyIsland: Collect all straw";
			public EasterBunnyIslandStraw(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}
		class EasterBunnyIslandFoil : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "EasterBunnyIslandCollectible3";
			protected override string GetInitialString() => "[10402]EasterBunnyIsland: Chocolate Maker asks for foil at level 21";
			protected override string GetGoalString() => "[10403]EasterBunnyIsland: Collect all foil";
			public EasterBunnyIslandFoil(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}
		/// <summary>
		/// The level in its strings follows 10 × id + 11, so id 2 gives level 31.
		/// </summary>
		class EasterBunnyIslandChicks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "EasterBunnyIslandCollectible4";
			protected override string GetInitialString() => "[10404]EasterBunnyIsland: Mother Hen asks for chicks at level 31";
			protected override string GetGoalString() => "[10405]EasterBunnyIsland: Collect all chicks";
			public EasterBunnyIslandChicks(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}
	}
}
