/*
 * Sets up the Ski Valley event map with an arrival spline start at (-3, -3) and four collectibles.
 * Ski lift tickets start through a character introduction that is queued while the status is
 * NotStarted. First-aid kits, action cameras and the snowboard appear after key buildings 0, 1 and
 * 2.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class SkiValley : EventCityMap
	{
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Fixed arrival start with zero tangent angle and weight. Only the end point's tangent
			// angle is overwritten.
			startPoint.Position = new Vector2(-3, -3);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			new SkiValleyTickets(this);
			new SkiValleyFirstAidKits(this);
			new SkiValleyActionCameras(this);
			new SkiValleySnowboard(this);
		}

		class SkiValleyTickets : ExtendedCollectible
		{
			/// <summary>
			/// Static flag shared by every instance, so after one introduction a new map passes
			/// true to the base even without levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "SkiValleyCollectible1";
			protected override string GetInitialString() => "[13330]SkiValley: Ski Lift Operator asks for tickets at level 1";
			protected override string GetGoalString() => "[13331]SkiValley: Collect all tickets";

			/// <summary>
			/// True is passed when the city has any level data or the character was introduced
			/// before.
			/// </summary>
			public SkiValleyTickets(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.NotStarted)
					m.tasks.Add(IntroduceTask());
			}

			private IEnumerator<object> IntroduceTask()
			{
				// Waits one second, then keeps polling every second while another dialog is on top
				// or a camera is set.
				do yield return 1f; while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the flag stays false so a later map can run the
				// introduction again.
				if (!m.closing)
				{
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class SkiValleyFirstAidKits : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "SkiValleyCollectible2";
			protected override string GetInitialString() => "[13332]SkiValley: Dog asks for first-aid kits at level 11";
			protected override string GetGoalString() => "[13333]SkiValley: Collect all first-aid kits";

			/// <summary>
			/// Key building id given to the base; first-aid kits follow building 0.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			public SkiValleyFirstAidKits(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SkiValleyActionCameras : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "SkiValleyCollectible3";
			protected override string GetInitialString() => "[13334]SkiValley: Adventure Skier asks for action cameras at level 21";
			protected override string GetGoalString() => "[13335]SkiValley: Collect all action cameras";

			private const int AppearsAfterKeyBuildingId = 1;

			public SkiValleyActionCameras(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class SkiValleySnowboard : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "SkiValleyCollectible4";
			protected override string GetInitialString() => "[13336]SkiValley: Snowboarder asks for snowboard at level 31";
			protected override string GetGoalString() => "[13337]SkiValley: Collect all snowboard";

			private const int AppearsAfterKeyBuildingId = 2;

			public SkiValleySnowboard(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
