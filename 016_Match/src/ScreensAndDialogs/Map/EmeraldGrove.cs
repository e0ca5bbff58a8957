/*
 * Sets up the Emerald Grove event city map with an arrival spline start point, four collectibles
 * and a closing sequence played before moving to the next town. StartNextTownTransition is
 * overridden to start FinishTask. FinishTask waits until the map is free, flies the camera to a
 * building and plays a gold animation, and only then calls the base transition. The first
 * collectible queues a one-time character introduction, and the other three pass key building ids
 * 0 to 2 to their base.
 */
namespace Match.ScreensAndDialogs.Map
{
	using System.Collections.Generic;
	using Lime;

	public class EmeraldGrove : EventCityMap
	{
		/// <summary>
		/// The start point is placed at (0.48, 0.56); the end point keeps its position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.48f, 0.56f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new EmeraldGroveWaterLilyFlowers(this);
			new EmeraldGroveBunchesOfHerbs(this);
			new EmeraldGroveSilverBells(this);
			new EmeraldGroveGreenSprouts(this);
		}

		protected override void StartNextTownTransition()
		{
			// Advance(0f) steps the new task once right away, so FinishTask makes its first checks
			// inside this call.
			Root.Tasks.Add(FinishTask(), null).Advance(0f);
		}

		/// <summary>
		/// The base transition is delayed until this sequence ends. While dragging stays locked or
		/// the map is not the top dialog, the transition never starts.
		/// </summary>
		private IEnumerator<object> FinishTask()
		{
			while (lockDragging || !IsTopDialog()) {
				yield return null;
			}
			// The LockingFrame is disposed when the using block ends, which happens before the
			// base transition runs and also if the iterator is disposed mid-way.
			using (new LockingFrame(Root, RootLayer)) {
				ZoomAndFlyTo(map["Building_4Ani"], MapScaleMin);
				while (flyingToViewTarget) {
					yield return null;
				}
				map["Gold"].RunAnimation("Start");
				// The Gold widget is yielded to the task runner right after its Start animation is
				// begun.
				yield return map["Gold"];
			}
			base.StartNextTownTransition();
		}

		private class EmeraldGroveWaterLilyFlowers : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once an introduction completes, any later EmeraldGrove map in the same
			/// process passes true to the base.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "EmeraldGroveCollectible1";
			protected override string GetInitialString() => "[9975]EmeraldGrove: Mermaid asks for water-lily flowers at level 1";
			protected override string GetGoalString() => "[9976]EmeraldGrove: Collect all water-lily flowers";

			public EmeraldGroveWaterLilyFlowers(Map owner)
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
				// The do-while yields 1f at least once before checking m. It ends when m is the
				// top dialog and m.camera is null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class EmeraldGroveBunchesOfHerbs : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "EmeraldGroveCollectible2";
			protected override string GetInitialString() => "[9977]EmeraldGrove: Flying horse asks for bunches of herbs at level 11";
			protected override string GetGoalString() => "[9978]EmeraldGrove: Collect all bunches of herbs";

			public EmeraldGroveBunchesOfHerbs(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class EmeraldGroveSilverBells : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "EmeraldGroveCollectible3";
			protected override string GetInitialString() => "[9979]EmeraldGrove: Sprite asks for silver bells at level 21";
			protected override string GetGoalString() => "[9980]EmeraldGrove: Collect all silver bells";

			public EmeraldGroveSilverBells(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}

		private class EmeraldGroveGreenSprouts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "EmeraldGroveCollectible4";
			protected override string GetInitialString() => "[9981]EmeraldGrove: Dryad asks for green sprouts at level 31";
			protected override string GetGoalString() => "[9982]EmeraldGrove: Collect all green sprouts";

			public EmeraldGroveGreenSprouts(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{

			}
		}
	}
}
