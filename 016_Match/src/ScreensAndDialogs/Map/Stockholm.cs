/*
 * Sets up the Stockholm city map by placing where the arrival spline starts and creating its ten
 * collectible quests. Each quest is a nested class that only supplies a widget name, a dialog
 * marker and two text keys to its base class. The first quest derives from ExtendedCollectible
 * and, while hidden, queues a coroutine on the map's task list that later introduces its
 * character. The other nine derive from AfterBuildingCollectible and differ only in their strings
 * and in the key building id they pass to the base constructor.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Stockholm : Map
	{
		/// <summary>
		/// Only the start point's position is set here. The end point keeps its position, and only
		/// its tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Each map uses its own start coordinates, while the tangent settings below are the
			// same on all three maps.
			startPoint.Position = new Vector2(3, 3);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The created objects are not stored here; each constructor is given this map as its
		/// owner. The creation order follows the marker numbering from 1 to 10.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new StockholmMountainSkiing (this);
			new StockholmWingHeadedBolts (this);
			new StockholmPiecesOfSteel (this);
			new StockholmSkiPoles (this);
			new StockholmBarrels (this);
			new StockholmLeadWeights (this);
			new StockholmSpears (this);
			new StockholmUnderwaterCameras (this);
			new StockholmPalings (this);
			new StockholmRunes (this);
		}

		/// <summary>
		/// This is the first quest of the city, tied to the level 1 widget. Unlike the other quests
		/// it does not wait on a key building and handles its own character introduction.
		/// </summary>
		class StockholmMountainSkiing : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level1-Collectible";
			public override string GetDialogMarkerName () => "StockholmCollectible1";
			protected override string GetInitialString () => "[9623]Stockholm: Skier asks for mountain skiing at level 1";
			protected override string GetGoalString () => "[9624]Stockholm: Collect all mountain skiing";
			
			/// <summary>
			/// The field is static, so one value is shared by every instance of this class and
			/// outlives any single map object. Once the introduction has run, later constructions
			/// pass true to the base even while the city has no level data.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true when the city already has levels or the character
			/// was introduced earlier. Example: on a first visit there are zero levels and the flag
			/// is false, so false is passed, and if the resulting status is Hidden the introduction
			/// task is queued.
			/// </summary>
			public StockholmMountainSkiing (Map owner):
				base (owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == Status.Hidden)
					m.tasks.Add (IntroduceTask ());
			}
			
			/// <summary>
			/// The task loops in 1.0f steps until the map is the top dialog and its camera is null,
			/// so the introduction never starts under another dialog or while a camera is set.
			/// </summary>
			IEnumerator<object> IntroduceTask ()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog () || m.camera != null);
				// If the map is closing by then, the task exits without setting the flag, so the
				// next construction of this quest queues the introduction again.
				if (m.closing) yield break;
				// The flag is set before IntroduceCharacter is called, so it already reads true
				// during and after that call.
				characterIntroduced = true;
				IntroduceCharacter ();
			}
		}

		/// <summary>
		/// This quest becomes available through the key building id passed to its base; the
		/// overrides only name the widget, the marker and the text entries.
		/// </summary>
		class StockholmWingHeadedBolts : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level11-Collectible";
			/// <summary>
			/// Key building ids on this map run 0, 1, 2, 4, 5, 6, 8, 9, 10. Ids 3 and 7 are
			/// skipped, just as the widget names skip Level41 and Level81, so id order follows
			/// widget level order.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			public override string GetDialogMarkerName () => "StockholmCollectible2";
			protected override string GetInitialString () => "[9625]Stockholm: Diver asks for wing-headed bolts at level 11";
			protected override string GetGoalString () => "[9626]Stockholm: Collect all wing-headed bolts";

			public StockholmWingHeadedBolts (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmPiecesOfSteel : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level21-Collectible";
			const int AppearsAfterKeyBuildingId = 1;
			public override string GetDialogMarkerName () => "StockholmCollectible3";
			protected override string GetInitialString () => "[9627]Stockholm: Valkirie asks for Pieces of Steel at level 21";
			protected override string GetGoalString () => "[9628]Stockholm: Collect all Pieces of Steel";

			public StockholmPiecesOfSteel (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
		
		class StockholmSkiPoles : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level31-Collectible";
			const int AppearsAfterKeyBuildingId = 2;
			public override string GetDialogMarkerName () => "StockholmCollectible4";
			protected override string GetInitialString () => "[9629]Stockholm: Skier asks for Ski Poles at level 31";
			protected override string GetGoalString () => "[9630]Stockholm: Collect all Ski Poles";

			public StockholmSkiPoles (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmBarrels : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level51-Collectible";
			/// <summary>
			/// Id 4 directly follows id 2 of the previous quest; the unused id 3 lines up with the
			/// missing Level41 widget.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			public override string GetDialogMarkerName () => "StockholmCollectible5";
			protected override string GetInitialString () => "[9631]Stockholm: Viking asks for Barrels at level 51";
			protected override string GetGoalString () => "[9632]Stockholm: Collect all Barrels";

			public StockholmBarrels (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmLeadWeights : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level61-Collectible";
			const int AppearsAfterKeyBuildingId = 5;
			public override string GetDialogMarkerName () => "StockholmCollectible6";
			protected override string GetInitialString () => "[9633]Stockholm: Diver asks for Lead Weights at level 61";
			protected override string GetGoalString () => "[9634]Stockholm: Collect all Lead Weights";

			public StockholmLeadWeights (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmSpears : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level71-Collectible";
			const int AppearsAfterKeyBuildingId = 6;
			public override string GetDialogMarkerName () => "StockholmCollectible7";
			protected override string GetInitialString () => "[9635]Stockholm: Valkirie asks for Spears at level 71";
			protected override string GetGoalString () => "[9636]Stockholm: Collect all Spears";

			public StockholmSpears (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmUnderwaterCameras : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level91-Collectible";
			/// <summary>
			/// Id 8 follows 6; the unused id 7 matches the missing Level81 widget between Level71
			/// and Level91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
			public override string GetDialogMarkerName () => "StockholmCollectible8";
			protected override string GetInitialString () => "[9637]Stockholm: Diver asks for Underwater Cameras at level 91";
			protected override string GetGoalString () => "[9638]Stockholm: Collect all Underwater Cameras";

			public StockholmUnderwaterCameras (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmPalings : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level101-Collectible";
			const int AppearsAfterKeyBuildingId = 9;
			public override string GetDialogMarkerName () => "StockholmCollectible9";
			protected override string GetInitialString () => "[9639]Stockholm: Viking asks for Palings at level 101";
			protected override string GetGoalString () => "[9640]Stockholm: Collect all Palings";

			public StockholmPalings (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}

		class StockholmRunes : AfterBuildingCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level111-Collectible";
			/// <summary>
			/// This is the highest id on this map, paired with the Level111 widget and the tenth
			/// marker.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			public override string GetDialogMarkerName () => "StockholmCollectible10";
			protected override string GetInitialString () => "[9641]Stockholm: Valkyrie asks for Runes at level 111";
			protected override string GetGoalString () => "[9642]Stockholm: Collect all Runes";

			public StockholmRunes (Map owner) :
				base (owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
