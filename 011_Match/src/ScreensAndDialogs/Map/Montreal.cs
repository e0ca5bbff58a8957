/*
 * Sets up the Montreal city map: it declares ten collectibles, adds a snowball on the map that is
 * shown or hidden depending on progress, and sets the arrival path. Each nested collectible class
 * only supplies a widget name, two localized string keys and, for the gated ones, a key-building
 * id and an item count of 10. `CreateCollectibles` builds one of each with the map as owner.
 * `SetupControlsAsync` sets the snowball's starting animation and hooks the gold reward event.
 * That event schedules `SetSnowballVisibilityTask`, which flies the camera to the snowball,
 * animates it and may show a tutorial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match;
using TravelMatch;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map;
using TravelMatch.Types.Configs;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs.Map
{
	public class Montreal: Map
	{
		/// <summary>
		/// The only collectible here built on `DefaultIntroduceCollectible`; its constructor passes
		/// just the owner, with no key-building id or item count.
		/// </summary>
		class MontrealMasks : DefaultIntroduceCollectible
		{
			protected override string GetCharacterRootWidgetName () => "Level01-HockeyGoalkeeperMasks";

			protected override string GetInitialString () => "[7458]Montreal: Collectible at level 1 initial text";

			protected override string GetGoalString () => "[7459]Montreal: Collectible at level 1 goal";

			public MontrealMasks (Map owner) : base (owner)
			{
			}
		}

		/// <summary>
		/// In each `AfterBuildingCollectible` subclass, the level in the widget name follows 10 ×
		/// (id + 1) + 1. For example, id 0 gives Level11, id 4 gives Level51 and id 10 gives
		/// Level111. No collectible in this file uses ids 3 or 7.
		/// </summary>
		class MontrealPaints : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName () => "Level11-IndianWomanPaints";

			protected override string GetInitialString () => "[7460]Montreal: Collectible at level 11 initial text";

			protected override string GetGoalString () => "[7461]Montreal: Collectible at level 11 goal";

			public MontrealPaints (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		class MontrealButtons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName () => "Level21-HorsePoliceButtons";

			protected override string GetInitialString () => "[7462]Montreal: Collectible at level 21 initial text";

			protected override string GetGoalString () => "[7463]Montreal: Collectible at level 21 goal";

			public MontrealButtons (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		class MontrealSharpingStones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName () => "Level31-ForestWorkerSharpingStones";

			protected override string GetInitialString () => "[7464]Montreal: Collectible at level 31 initial text";

			protected override string GetGoalString () => "[7465]Montreal: Collectible at level 31 goal";

			public MontrealSharpingStones (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10)
			{
			}
		}

		class MontrealPuckTraps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName () => "Level51-HockeyGoalkeeperPuckTraps";

			protected override string GetInitialString () => "[7466]Montreal: Collectible at level 51 initial text";

			protected override string GetGoalString () => "[7467]Montreal: Collectible at level 51 goal";

			public MontrealPuckTraps (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MontrealLogAtHim : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName () => "Level61-ForestWalkerLogAtHim";

			protected override string GetInitialString () => "[7468]Montreal: Collectible at level 61 initial text";

			protected override string GetGoalString () => "[7469]Montreal: Collectible at level 61 goal";

			public MontrealLogAtHim (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MontrealHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName () => "Level71-HorsePoliceHats";

			protected override string GetInitialString () => "[7470]Montreal: Collectible at level 71 initial text";

			protected override string GetGoalString () => "[7471]Montreal: Collectible at level 71 goal";

			public MontrealHats (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MontrealAxes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName () => "Level91-IndianWomanAxes";

			protected override string GetInitialString () => "[7472]Montreal: Collectible at level 91 initial text";

			protected override string GetGoalString () => "[7473]Montreal: Collectible at level 91 goal";

			public MontrealAxes (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MontrealGoals : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName () => "Level101-HockeyGoalkeeperGoals";

			protected override string GetInitialString () => "[7474]Montreal: Collectible at level 101 initial text";

			protected override string GetGoalString () => "[7475]Montreal: Collectible at level 101 goal";

			public MontrealGoals (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		class MontrealSwordKnots : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName () => "Level111-HorsePoliceSwordKnots";

			protected override string GetInitialString () => "[7476]Montreal: Collectible at level 111 initial text";

			protected override string GetGoalString () => "[7477]Montreal: Collectible at level 111 goal";

			public MontrealSwordKnots (Map owner) : base (owner, AppearsAfterKeyBuildingId, itemsCount: 10) { }
		}

		protected override IEnumerator<object> SetupControlsAsync ()
		{
			// Checks the level count when a gold reward is granted. With branch -1, a reward at 3
			// levels starts the show sequence and a reward at 4 levels starts the hide sequence.
			// Any other count, or a branch other than -1, leaves the snowball alone.
			OnAfterGoldReward += () => {
				if (cityData.Levels.Count == 3 && progressAdvancedBranch == -1) {
					Root.Tasks.Add (SetSnowballVisibilityTask (true));
				}
				else if (cityData.Levels.Count == 4 && progressAdvancedBranch == -1) {
					Root.Tasks.Add (SetSnowballVisibilityTask (false));
				}
			};
			yield return base.SetupControlsAsync ();
			// Picks the starting animation after base setup. With 3 levels and branch -1 it falls
			// through to "Normal" and waits for the reward to play "Show". With 3 levels and
			// another branch, or 4 levels and branch -1, it gets "Shown". With 0–2 levels it gets
			// "Normal". With 4 levels and another branch, or 5 or more levels, it gets "Hidden".
			if (cityData.Levels.Count == 3 && progressAdvancedBranch != -1 || cityData.Levels.Count == 4 && progressAdvancedBranch == -1) {
				map["Snowball"].RunAnimation ("Shown");
			}
			else if (cityData.Levels.Count <= 3) {
				map["Snowball"].RunAnimation ("Normal");
			}
			else {
				map["Snowball"].RunAnimation ("Hidden");
			}
		}

		/// <summary>
		/// Runs as a task on `Root.Tasks`, started from the reward handler; map dragging stays
		/// locked from the camera flight until the end.
		/// </summary>
		IEnumerator<object> SetSnowballVisibilityTask (bool visible)
		{
			// Waits until popups may be shown and no camera flight is running, so this flight
			// doesn't start over another one.
			while (!CanShowPopups () || IsCameraFlyingToViewTarget) {
				yield return 0;
			}
			Camera.LockDragging ();
			var snowball = map["Snowball"];
			ZoomAndFlyTo (snowball);
			while (IsCameraFlyingToViewTarget) {
				yield return 0;
			}
			snowball.RunAnimation (visible ? "Show" : "Hide");
			// Yields the snowball widget to the task runner before moving on, so the tutorial
			// comes after the Show/Hide step.
			yield return snowball;
			if (visible) {
				const TutorialHighlight highlight = TutorialHighlight.Arrow;
				const SamAnimation samAnimation = SamAnimation.Win;
				const TutorialAccent accent = TutorialAccent.Circle;
				TutorialCloseMode closeMode = TutorialCloseMode.TapAnywhere;
				// Only runs when showing the snowball. The arrow targets `BulletsController[3]`,
				// and `CalcTargetPoint` recomputes its world-space centre every frame, so the
				// highlight follows the button if it moves. Tapping anywhere closes it.
				var dialog = ShowTutorialScene (new TutorialInfo {
					Text = "[7594]Play montreal level 4 with ice bomb",
					Highlight = highlight,
					CalcTargetPoint = () => BulletsController [3].Button.CalcCenterInSpaceOf (The.World),
					SamAnimation = samAnimation,
					Accent = accent,
					UpdateHighlightEveryFrame = true,
					CloseMode = closeMode,
				}, city);
				yield return dialog.Dialog.WaitForDisappear ();
			}
			// Reached on both paths and pairs with `LockDragging` above. Because it follows the
			// dialog wait, the map cannot be dragged while the tutorial is open.
			Camera.UnlockDragging ();
		}

		/// <summary>
		/// Places the start point at (5, 3) with zero tangent angle and weight. The end point only
		/// has its angle reset, and its position stays as passed in.
		/// </summary>
		protected override void SetupArrivalSplinePoints (SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2 (5.0f, 3.0f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Builds one instance of each of the ten collectibles, each given this map as owner; the
		/// created objects are not stored here.
		/// </summary>
		protected override void CreateCollectibles ()
		{
			new MontrealMasks (this);
			new MontrealPaints (this);
			new MontrealButtons (this);
			new MontrealSharpingStones (this);
			new MontrealPuckTraps (this);
			new MontrealLogAtHim (this);
			new MontrealHats (this);
			new MontrealAxes (this);
			new MontrealGoals (this);
			new MontrealSwordKnots (this);
		}
	}
}
