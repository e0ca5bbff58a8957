/*
 * Sets up the Ski Valley event city map: the start of its arrival path and four collectible
 * quests. CreateCollectibles builds an ExtendedCollectible whose character introduction waits in a
 * polling task, then three AfterBuildingCollectible subclasses on key building ids 0 to 2. Each
 * returns fixed widget, dialog marker and text strings.
 */
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class SkiValley : EventCityMap
	{
		#region Visual Editor Settings

		/// <summary>
		/// The start sits at (-3, -3) with zero tangent angle and weight. The end point keeps its
		/// position and weight; only its tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2 (-3, -3);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		#endregion

		protected override void CreateCollectibles ()
		{
			new SkiValleyTickets (this);
			new SkiValleyFirstAidKits (this);
			new SkiValleyActionCameras (this);
			new SkiValleySnowboard (this);
		}

		class SkiValleyTickets : ExtendedCollectible
		{
			/// <summary>
			/// Shared by all instances for the process lifetime. It turns true only when the
			/// introduction actually starts.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SkiValleyCollectible1";
			}

			protected override string GetInitialString ()
			{
				return "[13330]SkiValley: Ski Lift Operator asks for tickets at level 1";
			}

			protected override string GetGoalString ()
			{
				return "[13331]SkiValley: Collect all tickets";
			}

			/// <summary>
			/// Passes true if the city has any level data or the character was already introduced,
			/// so a first visit with zero levels passes false. The task is added to m.Root.Tasks
			/// only for Neighbors status.
			/// </summary>
			public SkiValleyTickets (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Neighbors) {
					m.Root.Tasks.Add (IntroduceTask);
				}
			}

			/// <summary>
			/// Waits at least once, yielding 1f per check, until m.IsTopDialog() holds and m.Camera
			/// has no target widget. If m.closing is set, the flag stays false and the introduction
			/// is retried on a later construction.
			/// </summary>
			System.Collections.Generic.IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog () || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter ();
				}
			}
		}

		class SkiValleyFirstAidKits : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids 0, 1 and 2 pair with the Level11, Level21 and Level31 widgets.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SkiValleyCollectible2"; 
			}

			protected override string GetInitialString ()
			{
				return "[13332]SkiValley: Dog asks for first-aid kits at level 11";
			}

			protected override string GetGoalString ()
			{
				return "[13333]SkiValley: Collect all first-aid kits";
			}

			public SkiValleyFirstAidKits (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SkiValleyActionCameras : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SkiValleyCollectible3"; 
			}

			protected override string GetInitialString ()
			{
				return "[13334]SkiValley: Adventure Skier asks for action cameras at level 21";
			}

			protected override string GetGoalString ()
			{
				return "[13335]SkiValley: Collect all action cameras";
			}

			public SkiValleyActionCameras (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SkiValleySnowboard : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName ()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName ()
			{
				return "SkiValleyCollectible4"; 
			}

			protected override string GetInitialString ()
			{
				return "[13336]SkiValley: Snowboarder asks for snowboard at level 31";
			}

			protected override string GetGoalString ()
			{
				return "[13337]SkiValley: Collect all snowboard";
			}

			public SkiValleySnowboard (Match.ScreensAndDialogs.Map.Map owner)
			: base (owner, AppearsAfterKeyBuildingId)
			{
			}
		}

	}
}
