/*
 * Sets up the Summer Camp event map: it fixes where the arrival spline begins and builds four
 * collectibles. The first runs a one-time character introduction once the map is the top dialog
 * with no active camera. The other three are tied to key buildings 0, 1 and 2 through
 * AfterBuildingCollectible.
 */
using System.Collections.Generic;
using Lime;
 
namespace Match.ScreensAndDialogs.Map
{
	public class SummerCamp : EventCityMap
	{
		/// <summary>
		/// Start point at (4.5, 1.65) with zero tangent angle and weight; at the end point only the
		/// tangent angle is changed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(4.5f, 1.65f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}
		
		/// <summary>
		/// Constructed in order and not stored here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SummerCampTools(this);
			new SummerCampHotChocolate(this);
			new SummerCampArrows(this);
			new SummerCampOars(this);
		}

		private class SummerCampTools : ExtendedCollectible
		{
			public override string GetDialogMarkerName() { return "SummerCampCollectible1"; }
			
			protected override string GetInitialString()
			{
				return "[11433]SummerCamp: Local 1 asks for tools at level 1";
			}
			
			protected override string GetGoalString()
			{
				return "[11434]SummerCamp: Collect all tools";
			}
			
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
 
			/// <summary>
			/// Static, so an introduction done once also covers later SummerCampTools instances,
			/// even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// Queues IntroduceTask only for a collectible whose status is New.
			/// </summary>
			public SummerCampTools(Map owner) : base(owner, (owner.cityData.Levels.Count > 0 || characterIntroduced), 0) { if (status == CollectibleStatus.New) m.tasks.Add(IntroduceTask()); }
 
			IEnumerator<object> IntroduceTask()
			{
				// Checks every 1f, at least once, until the map is the top dialog and its camera
				// is null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// Skipped while the map is closing, leaving the flag false so a later attempt can
				// run.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Appears after key building 0; Arrows and Oars follow with 1 and 2.
		/// </summary>
		private class SummerCampHotChocolate : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			public override string GetDialogMarkerName() { return "SummerCampCollectible2"; }
			
			protected override string GetInitialString()
			{
				return "[11435]SummerCamp: Local 2 asks for hot chocolate at level 11";
			}
			
			protected override string GetGoalString()
			{
				return "[11436]SummerCamp: Collect all hot chocolate";
			}
			
			public SummerCampHotChocolate(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
		}

		private class SummerCampArrows : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			public override string GetDialogMarkerName() { return "SummerCampCollectible3"; }
			
			protected override string GetInitialString()
			{
				return "[11437]SummerCamp: Local 3 asks for arrows at level 21";
			}
			
			protected override string GetGoalString()
			{
				return "[11438]SummerCamp: Collect all arrows";
			}
			
			public SummerCampArrows(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
		}

		private class SummerCampOars : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			public override string GetDialogMarkerName() { return "SummerCampCollectible4"; }
			
			protected override string GetInitialString()
			{
				return "[11439]SummerCamp: Local 4 asks for oars at level 31";
			}
			
			protected override string GetGoalString()
			{
				return "[11440]SummerCamp: Collect all oars";
			}
			
			public SummerCampOars(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
		}
	}
}
