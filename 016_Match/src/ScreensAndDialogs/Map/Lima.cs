/*
 * Configures the Lima city map. It sets where the arrival spline starts, builds ten collectibles
 * and drives four key-building upgrade widgets from the city's secondary-level progress. Both
 * setup paths fill kbUpgrades, then play "Shown" on as many widgets as CalcNumberOfUpgrades
 * counts, so a reopened map shows upgrades already earned in their final state. When a card is
 * activated, a task waits until the map is free, flies the camera to the newest upgrade and plays
 * its "Show" animation. Every collectible after the first passes a key building index to its base
 * class.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
 
namespace Match.ScreensAndDialogs.Map
{
	public class Lima : Map
	{
		/// <summary>
		/// Places the arrival path's start at (-1, -2) with zero tangent angle and weight, and sets
		/// the end tangent angle to 0; the end position is left as the caller set it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1f, -2f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The created objects are not stored here, so building them in this order is the method's
		/// whole effect.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new LimaGoldPlates(this);
			new LimaHats(this);
			new LimaFrames(this);
			new LimaSkeinsOfWool(this);
			new LimaPendants(this);
			new LimaWoodenBowls(this);
			new LimaButtons(this);
			new LimaPieces(this);
			new LimaStones(this);
			new LimaBowls(this);
		}

		/// <summary>
		/// Upgrade widgets in reveal order: index i is shown once i+1 of the tracked secondary
		/// levels are activated.
		/// </summary>
		Widget[] kbUpgrades;

		protected override void SetupControls()
		{
			base.SetupControls();

			// Filled before counting, because the loop below and AfterCardActivatedTask both index
			// into this array.
			kbUpgrades = new[] { Root["1_Shelter"], Root["2_Food"], Root["3_Llama"], Root["4_Rig"] };
			Root["4_Rig/Llama"].RunAnimation("Start");

			// The count can reach at most 4, the length of both arrays, so the loop stays in
			// bounds.
			var numUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numUpgrades; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Does the same work as SetupControls, but only after the base async setup has finished,
		/// so kbUpgrades is filled whichever setup path the base map uses.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();

			kbUpgrades = new[] { Root["1_Shelter"], Root["2_Food"], Root["3_Llama"], Root["4_Rig"] };
			Root["4_Rig/Llama"].RunAnimation("Start");

			var numUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numUpgrades; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Secondary level indices whose activation unlocks one upgrade each, in the same order as
		/// kbUpgrades.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = new[] { 1, 6, 9, 18 };

		/// <summary>
		/// Counts tracked levels that exist and are Activated. Example: with 10 secondary levels
		/// where 1 and 6 are activated, 9 is not, and 18 is out of range, the result is 2, so
		/// 1_Shelter and 2_Food are shown.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			int n = 0;
			foreach (var lvl in secondaryLevelsForKBUpgrades) {
				// The bound check comes first, so an index beyond the city's list is skipped
				// instead of throwing.
				if (lvl < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[lvl].Status == SecondaryLevelStatus.Activated) {
					n++;
				}
			}
			return n;
		}

		/// <summary>
		/// Runs the reaction as a task on Root, so this callback returns at once and the camera
		/// work spreads over later frames.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Only the four tracked secondary levels lead to an upgrade; any other card id ends
			// the task.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// Picks the upgrade from the count at the moment the task starts; for example, a count
			// of 3 selects 3_Llama.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Yields 2f first, then polls each frame (yield null) until popups are allowed and no
			// camera flight is in progress.
			yield return 2f;
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}
			// The upgrade's position is converted into the coordinate space of map["Map"] before
			// the camera flies there.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			// The flight flag is polled again, so "Show" plays only after the camera has arrived.
			while (flyingToViewTarget) {
				yield return null;
			}
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// The opening collectible: it does not derive from AfterBuildingCollectible, and a new one
		/// schedules a one-time character introduction.
		/// </summary>
		private class LimaGoldPlates : ExtendedCollectible
		{
			public override string GetDialogMarkerName() { return "LimaCollectible1"; }
			
			protected override string GetInitialString()
			{
				return "[11503]Lima: Incas Princess asks for gold plates at level 1";
			}
			
			protected override string GetGoalString()
			{
				return "[11504]Lima: Collect all gold plates";
			}
			
			protected override string GetCharacterRootWidgetName() { return "Level1-Collectible"; }
 
			/// <summary>
			/// Static, so it is shared by all instances and outlives this map; once set, later
			/// constructions pass true to the base even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;
			
			/// <summary>
			/// The bool given to the base is true when the city already has level entries or the
			/// character was introduced before; IntroduceTask is queued on the map's task list only
			/// while the status is New.
			/// </summary>
			public LimaGoldPlates(Map owner) : base(owner, (owner.cityData.Levels.Count > 0 || characterIntroduced), 0) { if (status == CollectibleStatus.New) m.tasks.Add(IntroduceTask()); }
 
			IEnumerator<object> IntroduceTask()
			{
				// Waits at least one 1f step, then keeps waiting while another dialog is on top or
				// the map's camera field is non-null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the flag stays false, so the introduction can run the
				// next time the map builds this collectible.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each AfterBuildingCollectible passes its AppearsAfterKeyBuildingId to the base. Across
		/// this map the ids are 0, 1, 2, 4, 5, 6, 8, 9 and 10, so 3 and 7 have no collectible.
		/// </summary>
		private class LimaHats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			
			public override string GetDialogMarkerName() { return "LimaCollectible2"; }
			
			protected override string GetInitialString()
			{
				return "[11505]Lima: Older Peruvian gentleman asks for hats at level 11";
			}
			
			protected override string GetGoalString()
			{
				return "[11506]Lima: Collect all hats";
			}
			
			public LimaHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level11-Collectible"; }
		}

		private class LimaFrames : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			
			public override string GetDialogMarkerName() { return "LimaCollectible3"; }
			
			protected override string GetInitialString()
			{
				return "[11507]Lima: Museum director asks for frames at level 21";
			}
			
			protected override string GetGoalString()
			{
				return "[11508]Lima: Collect all frames";
			}
			
			public LimaFrames(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level21-Collectible"; }
		}

		private class LimaSkeinsOfWool : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			
			public override string GetDialogMarkerName() { return "LimaCollectible4"; }
			
			protected override string GetInitialString()
			{
				return "[11509]Lima: Indian Boy asks for skeins of wool at level 31";
			}
			
			protected override string GetGoalString()
			{
				return "[11510]Lima: Collect all skeins of wool";
			}
			
			public LimaSkeinsOfWool(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level31-Collectible"; }
		}

		private class LimaPendants : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			
			public override string GetDialogMarkerName() { return "LimaCollectible5"; }
			
			protected override string GetInitialString()
			{
				return "[11511]Lima: Incas Princess asks for pendants at level 51";
			}
			
			protected override string GetGoalString()
			{
				return "[11512]Lima: Collect all pendants";
			}
			
			public LimaPendants(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level51-Collectible"; }
		}

		private class LimaWoodenBowls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			
			public override string GetDialogMarkerName() { return "LimaCollectible6"; }
			
			protected override string GetInitialString()
			{
				return "[11513]Lima: Older Peruvian gentleman asks for wooden bowls at level 61";
			}
			
			protected override string GetGoalString()
			{
				return "[11514]Lima: Collect all wooden bowls";
			}
			
			public LimaWoodenBowls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level61-Collectible"; }
		}

		private class LimaButtons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			
			public override string GetDialogMarkerName() { return "LimaCollectible7"; }
			
			protected override string GetInitialString()
			{
				return "[11515]Lima: Indian Boy asks for buttons at level 71";
			}
			
			protected override string GetGoalString()
			{
				return "[11516]Lima: Collect all buttons";
			}
			
			public LimaButtons(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level71-Collectible"; }
		}

		private class LimaPieces : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			
			public override string GetDialogMarkerName() { return "LimaCollectible8"; }
			
			protected override string GetInitialString()
			{
				return "[11517]Lima: Museum director asks for pieces at level 91";
			}
			
			protected override string GetGoalString()
			{
				return "[11518]Lima: Collect all pieces";
			}
			
			public LimaPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level91-Collectible"; }
		}

		private class LimaStones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			
			public override string GetDialogMarkerName() { return "LimaCollectible9"; }
			
			protected override string GetInitialString()
			{
				return "[11519]Lima: Indian Boy asks for stones at level 101";
			}
			
			protected override string GetGoalString()
			{
				return "[11520]Lima: Collect all stones";
			}
			
			public LimaStones(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level101-Collectible"; }
		}

		/// <summary>
		/// The last collectible, tied to key building 10, the highest id used on this map.
		/// </summary>
		private class LimaBowls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			
			public override string GetDialogMarkerName() { return "LimaCollectible10"; }
			
			protected override string GetInitialString()
			{
				return "[11521]Lima: Older Peruvian gentleman asks for bowls at level 111";
			}
			
			protected override string GetGoalString()
			{
				return "[11522]Lima: Collect all bowls";
			}
			
			public LimaBowls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
			
			protected override string GetCharacterRootWidgetName() { return "Level111-Collectible"; }
		}
	}
}
