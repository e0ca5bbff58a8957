/*
 * Sets up the Santa Fe city map: where the arrival path starts, ten collectibles, and four upgrade
 * widgets (counters, carpets, billboards, people) revealed as secondary levels 0, 1, 2 and 7
 * become Activated. SetupControls or SetupControlsAsync fills kbUpgrades and shows the upgrades
 * already earned in their final state. OnCardActivated later starts a task that waits for the map
 * to be idle, flies the camera to the newest upgrade and plays its reveal. CalcNumberOfUpgrades
 * decides how many widgets count as earned, and the card task relies on kbUpgrades having been
 * filled by one of the setup paths.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
 
namespace Match.ScreensAndDialogs.Map
{
	public class SantaFe : Map
	{
		/// <summary>
		/// Adds nothing of its own; the map's content is set up through the overrides below.
		/// </summary>
		public SantaFe()
		{
		}
		
		/// <summary>
		/// Ordered as the reveal sequence; position i pairs with the i-th entry of
		/// secondaryLevelsForKBUpgrades.
		/// </summary>
		Widget[] kbUpgrades;
		
		protected override void SetupControls()
		{
			base.SetupControls();
			
			// Assigned before the count is used as the loop bound, since the loop indexes this
			// array.
			kbUpgrades = new[] { Root["1_Counters"], Root["2_Carpets"], Root["3_Billboards"], Root["4_People"] };
			
			var numUpgrades = CalcNumberOfUpgrades();
			// The earned count is at most 4, which matches the array length.
			for (int i = 0; i < numUpgrades; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Mirrors SetupControls but runs after the base coroutine completes, so Root's children
		/// are looked up only once the base setup is done.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			kbUpgrades = new[] { Root["1_Counters"], Root["2_Carpets"], Root["3_Billboards"], Root["4_People"] };
			
			var numUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numUpgrades; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// The first three upgrades come from the first three secondary levels and the fourth from
		/// index 7.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = new[] { 0, 1, 2, 7 };
		
		/// <summary>
		/// Example: with 5 secondary levels where 0 and 2 are Activated and 1 is not, the result is
		/// 2; index 7 is skipped because 7 &gt;= 5.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			int n = 0;
			foreach (var lvl in secondaryLevelsForKBUpgrades) {
				// Short-circuit order keeps the list lookup from running for an out-of-range
				// index.
				if (lvl < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[lvl].Status == SecondaryLevelStatus.Activated) {
					n++;
				}
			}
			return n;
		}

		/// <summary>
		/// Queued on Root.Tasks rather than run inline, so the callback does not block while
		/// waiting for popups and camera movement.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}
		
		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Cards outside the tracked list end the task without any camera movement.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// Taken before the delay, from the count of tracked levels activated right now; with
			// all four activated this is 4_People.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// A 2f yield, then a per-frame wait until CanShowPopups allows it and any running
			// flight has ended, so the flight does not start over another popup or camera move.
			yield return 2f;
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}
			// Converts the upgrade's position into map["Map"] space and starts the camera flight
			// there.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (flyingToViewTarget) {
				yield return null;
			}
			// Plays only once flyingToViewTarget has cleared.
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Starts the arrival path at (3, 4) with a flat, weightless start tangent, and sets the
		/// end tangent angle to 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(3f, 4f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}
		
		/// <summary>
		/// Builds the ten collectibles in reveal order; the instances are not kept here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SantaFeCollectFlyers(this);
			new SantaFeYogaMats(this);
			new SantaFeCollectAdobeBricks(this);
			new SantaFeDrawingEasels(this);
			new SantaFeCollectSplintBasket(this);
			new SantaFeTowels(this);
			new SantaFeCollectTrowels(this);
			new SantaFeCollectPendants(this);
			new SantaFePaintBrushes(this);
			new SantaFeCollectCanvas(this);
		}

		/// <summary>
		/// The opening collectible, with its own introduction logic instead of a key-building
		/// dependency.
		/// </summary>
		private class SantaFeCollectFlyers : ExtendedCollectible
		{
			public override string GetDialogMarkerName() { return "SantaFeCollectible1"; }
			
			protected override string GetInitialString()
			{
				return "[12049]SantaFe: Indian Pueblo artist asks for Collect flyers at level 1";
			}
			
			protected override string GetGoalString()
			{
				return "[12050]SantaFe: Collect all Collect flyers";
			}
			
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
 
			/// <summary>
			/// One flag per class, shared across instances and across reopenings of the map; it
			/// records that IntroduceCharacter has already run.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// A non-empty cityData.Levels or a prior introduction makes the base flag true; the
			/// intro task is added only while the status is still New.
			/// </summary>
			public SantaFeCollectFlyers(Map owner) : base(owner, (owner.cityData.Levels.Count > 0 || characterIntroduced), 0) { if (status == CollectibleStatus.New) m.tasks.Add(IntroduceTask()); }
 
			IEnumerator<object> IntroduceTask()
			{
				// Polls every 1f until this map is the top dialog and its camera field is null; at
				// least one wait always happens.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// A closing map skips the introduction and leaves the flag unset.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Tied to key building 0; the later collectibles use ids 1, 2, 4, 5, 6, 8, 9 and 10, in
		/// that order.
		/// </summary>
		private class SantaFeYogaMats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible2"; }
			
			protected override string GetInitialString()
			{
				return "[12051]SantaFe: Yoga Enthusiast asks for yoga mats at level 11";
			}
			
			protected override string GetGoalString()
			{
				return "[12052]SantaFe: Collect all yoga mats";
			}
			
			public SantaFeYogaMats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
		}

		private class SantaFeCollectAdobeBricks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible3"; }
			
			protected override string GetInitialString()
			{
				return "[12053]SantaFe: Adobe builder asks for Collect adobe bricks at level 21";
			}
			
			protected override string GetGoalString()
			{
				return "[12054]SantaFe: Collect all Collect adobe bricks";
			}
			
			public SantaFeCollectAdobeBricks(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
		}

		private class SantaFeDrawingEasels : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible4"; }
			
			protected override string GetInitialString()
			{
				return "[12055]SantaFe: Southwestern landscape painter asks for drawing easels at level 31";
			}
			
			protected override string GetGoalString()
			{
				return "[12056]SantaFe: Collect all drawing easels";
			}
			
			public SantaFeDrawingEasels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
		}

		private class SantaFeCollectSplintBasket : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible5"; }
			
			protected override string GetInitialString()
			{
				return "[12057]SantaFe: Indian Pueblo artist asks for Collect splint basket at level 51";
			}
			
			protected override string GetGoalString()
			{
				return "[12058]SantaFe: Collect all Collect splint basket";
			}
			
			public SantaFeCollectSplintBasket(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
		}

		private class SantaFeTowels : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible6"; }
			
			protected override string GetInitialString()
			{
				return "[12059]SantaFe: Yoga Enthusiast asks for towels at level 61";
			}
			
			protected override string GetGoalString()
			{
				return "[12060]SantaFe: Collect all towels";
			}
			
			public SantaFeTowels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
		}

		private class SantaFeCollectTrowels : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible7"; }
			
			protected override string GetInitialString()
			{
				return "[12061]SantaFe: Adobe builder asks for Collect trowels at level 71";
			}
			
			protected override string GetGoalString()
			{
				return "[12062]SantaFe: Collect all Collect trowels";
			}
			
			public SantaFeCollectTrowels(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
		}

		private class SantaFeCollectPendants : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible8"; }
			
			protected override string GetInitialString()
			{
				return "[12063]SantaFe: Indian Pueblo artist asks for Collect pendants at level 91";
			}
			
			protected override string GetGoalString()
			{
				return "[12064]SantaFe: Collect all Collect pendants";
			}
			
			public SantaFeCollectPendants(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
		}

		private class SantaFePaintBrushes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible9"; }
			
			protected override string GetInitialString()
			{
				return "[12065]SantaFe: Southwestern landscape painter asks for paint brushes at level 101";
			}
			
			protected override string GetGoalString()
			{
				return "[12066]SantaFe: Collect all paint brushes";
			}
			
			public SantaFePaintBrushes(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
		}

		/// <summary>
		/// Uses the highest key building id on this map, 10.
		/// </summary>
		private class SantaFeCollectCanvas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			public override string GetDialogMarkerName() { return "SantaFeCollectible10"; }
			
			protected override string GetInitialString()
			{
				return "[12067]SantaFe: Southwestern landscape painter asks for Collect canvas at level 111";
			}
			
			protected override string GetGoalString()
			{
				return "[12068]SantaFe: Collect all Collect canvas";
			}
			
			public SantaFeCollectCanvas(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
		}
	}
}
