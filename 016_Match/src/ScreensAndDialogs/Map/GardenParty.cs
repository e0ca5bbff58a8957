/*
 * Sets up the Garden Party event city map with an arrival spline start point, four collectibles
 * and a carousel animation on built key building 3. Three collectibles, for key building ids 0 to
 * 2, are tied to the upgrade widgets KB_1_Upgrade to KB_3_Upgrade. When one of them gives its
 * reward, GiveReward queues a task that flies the camera to the widget and plays Show. A later
 * construction with the reward already collected plays Shown instead, which restores the upgrade
 * without the fly-in.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;

	public class GardenParty : EventCityMap
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start point is placed at (-3, 4.5); the end point keeps its position.
			startPoint.Position = new Vector2(-3, 4.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new GardenPartyTeaCakes(this);
			new GardenPartyBows(this);
			new GardenPartyPartyGoer(this);
			new GardenPartyStringsOfLights(this);
		}

		/// <summary>
		/// The base handling always runs first. Id 3 also starts its CarouselAni Start animation,
		/// and every other id gets only the base handling.
		/// </summary>
		protected override void HandleBuiltKBInitialization(int id, Widget widget)
		{
			base.HandleBuiltKBInitialization(id, widget);
			if (id == 3) {
				widget["CarouselAni"].RunAnimation("Start");
			}
		}

		private class GardenPartyTeaCakes : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once set it makes later GardenParty maps in the same process pass true to
			/// the base.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "GardenPartyCollectible1";
			protected override string GetInitialString() => "[13848]GardenParty: Young woman asks for tea cakes at level 1";
			protected override string GetGoalString() => "[13849]GardenParty: Collect all tea cakes";

			public GardenPartyTeaCakes(Map owner)
				: base(
					owner,
					owner.cityData.Levels.Count > 0 || characterIntroduced
				)
			{
				if (status == Status.Inactive) {
					m.tasks.Add(IntroduceTask());
				}
			}

			private IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class GardenPartyBows : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "GardenPartyCollectible2";
			protected override string GetInitialString() => "[13850]GardenParty: Kid asks for bows at level 11";
			protected override string GetGoalString() => "[13851]GardenParty: Collect all bows";

			public GardenPartyBows(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				// Restores an upgrade granted earlier by jumping to its Shown animation instead of
				// replaying the flight.
				if (IsRewardCollected()) {
					map["KB_1_Upgrade"].RunAnimation("Shown");
				}
			}

			protected override void GiveReward()
			{
				// The base reward runs first, then the upgrade sequence is queued on m.tasks
				// rather than run inline.
				base.GiveReward();
				m.tasks.Add(StartUpgrade());
			}

			/// <summary>
			/// Dragging stays locked for the whole sequence. The finally block unlocks it even if
			/// the iterator is disposed early, because disposing a C# iterator runs its pending
			/// finally blocks.
			/// </summary>
			private IEnumerator<object> StartUpgrade()
			{
				m.lockDragging = true;
				try {
					// After one yield of 2, it polls with 0 until m.flyingToViewTarget clears, so
					// Show starts only once the camera has arrived.
					yield return 2;
					var ani = map["KB_1_Upgrade"];
					m.ZoomAndFlyTo(ani);
					while (m.flyingToViewTarget) {
						yield return 0;
					}
					ani.RunAnimation("Show");
				} finally {
					m.lockDragging = false;
				}
			}
		}

		private class GardenPartyPartyGoer : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "GardenPartyCollectible3";
			protected override string GetInitialString() => "[13852]GardenParty: Older woman asks for party goer at level 21";
			protected override string GetGoalString() => "[13853]GardenParty: Collect all party goer";

			public GardenPartyPartyGoer(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				if (IsRewardCollected()) {
					map["KB_2_Upgrade"].RunAnimation("Shown");
				}
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.tasks.Add(StartUpgrade());
			}

			/// <summary>
			/// Same sequence as GardenPartyBows, aimed at KB_2_Upgrade.
			/// </summary>
			private IEnumerator<object> StartUpgrade()
			{
				m.lockDragging = true;
				try {
					yield return 2;
					var ani = map["KB_2_Upgrade"];
					m.ZoomAndFlyTo(ani);
					while (m.flyingToViewTarget) {
						yield return 0;
					}
					ani.RunAnimation("Show");
				} finally {
					m.lockDragging = false;
				}
			}
		}

		private class GardenPartyStringsOfLights : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "GardenPartyCollectible4";
			protected override string GetInitialString() => "[13854]GardenParty: Young man asks for strings of lights at level 31";
			protected override string GetGoalString() => "[13855]GardenParty: Collect all strings of lights";

			public GardenPartyStringsOfLights(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
				if (IsRewardCollected()) {
					map["KB_3_Upgrade"].RunAnimation("Shown");
				}
			}

			protected override void GiveReward()
			{
				base.GiveReward();
				m.tasks.Add(StartUpgrade());
			}

			/// <summary>
			/// Same sequence again, aimed at KB_3_Upgrade and queued only after the base reward.
			/// </summary>
			private IEnumerator<object> StartUpgrade()
			{
				m.lockDragging = true;
				try {
					yield return 2;
					var ani = map["KB_3_Upgrade"];
					m.ZoomAndFlyTo(ani);
					while (m.flyingToViewTarget) {
						yield return 0;
					}
					ani.RunAnimation("Show");
				} finally {
					m.lockDragging = false;
				}
			}
		}
	}
}
