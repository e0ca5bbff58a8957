/*
 * An event-city map that sets its arrival spline start, creates four collectibles and delays the
 * move to the next town until a closing animation has played. StartNextTownTransition goes through
 * FinishTask. FinishTask waits for a free moment, flies the camera to Building_4Ani under a
 * LockingFrame and runs the Gold node. Only then does it hand over to the base transition. One
 * collectible is introduced at map start and three are tied to key-building indexes 0 to 2.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class EmeraldGrove : EventCityMap
	{
		/// <summary>
		/// Start at (0.48, 0.56) with a flat tangent; only the end tangent angle is changed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.48f, 0.56f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new EmeraldGroveWaterLilyFlowers(this);
			new EmeraldGroveBunchesOfHerbs(this);
			new EmeraldGroveSilverBells(this);
			new EmeraldGroveGreenSprouts(this);
		}

		protected override IEnumerator<object> StartNextTownTransition()
		{
			yield return FinishTask();
		}

		/// <summary>
		/// Waits frame by frame until dragging is unlocked and the map is the top dialog, so it
		/// does not start inside another locked sequence or under a dialog. The LockingFrame covers
		/// the flight and the Gold animation, and the using block releases it before the base
		/// transition begins.
		/// </summary>
		private IEnumerator<object> FinishTask()
		{
			while (Camera.IsDraggingLocked || !IsTopDialog())
				yield return null;
			using (new LockingFrame(Root, RootLayer))
			{
				ZoomAndFlyTo(map["Building_4Ani"]!, MapScaleMin);
				while (IsCameraFlyingToViewTarget)
					yield return null;
				(map["Gold"]!).RunAnimation("Start");
				// Yielding the node rather than null lets the task runner hold the sequence on the
				// Gold animation before the lock is released.
				yield return map["Gold"];
			}

			yield return base.StartNextTownTransition();
		}

		/// <summary>
		/// The base argument is true when the city has level data or the character was introduced
		/// earlier in this process. IntroduceTask waits until the map is on top and the camera has
		/// no target, then skips the introduction if the map is closing.
		/// </summary>
		private class EmeraldGroveWaterLilyFlowers : ExtendedCollectible
		{
			private static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EmeraldGroveCollectible1";
			}
			protected override string GetInitialString()
			{
				return "[9975]EmeraldGrove: Mermaid asks for water-lily flowers at level 1";
			}
			protected override string GetGoalString()
			{
				return "[9976]EmeraldGrove: Collect all water-lily flowers";
			}

			public EmeraldGroveWaterLilyFlowers(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.Unintroduced)
					m.Root.Tasks.Add(IntroduceTask);
			}

			private IEnumerator<object> IntroduceTask()
			{
				do { yield return 1f; } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (m.closing) yield break;
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		private class EmeraldGroveBunchesOfHerbs : AfterBuildingCollectible
		{
			/// <summary>
			/// Index passed to the base; the three later collectibles use 0, 1 and 2.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EmeraldGroveCollectible2";
			}
			protected override string GetInitialString()
			{
				return "[9977]EmeraldGrove: Flying horse asks for bunches of herbs at level 11";
			}
			protected override string GetGoalString()
			{
				return "[9978]EmeraldGrove: Collect all bunches of herbs";
			}

			public EmeraldGroveBunchesOfHerbs(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		private class EmeraldGroveSilverBells : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EmeraldGroveCollectible3";
			}
			protected override string GetInitialString()
			{
				return "[9979]EmeraldGrove: Sprite asks for silver bells at level 21";
			}
			protected override string GetGoalString()
			{
				return "[9980]EmeraldGrove: Collect all silver bells";
			}

			public EmeraldGroveSilverBells(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}

		private class EmeraldGroveGreenSprouts : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}
			public override string GetDialogMarkerName()
			{
				return "EmeraldGroveCollectible4";
			}
			protected override string GetInitialString()
			{
				return "[9981]EmeraldGrove: Dryad asks for green sprouts at level 31";
			}
			protected override string GetGoalString()
			{
				return "[9982]EmeraldGrove: Collect all green sprouts";
			}

			public EmeraldGroveGreenSprouts(Match.ScreensAndDialogs.Map.Map owner) :
				base(owner, AppearsAfterKeyBuildingId, null)
			{
			}
		}
	}
}
