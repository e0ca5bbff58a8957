/*
 * Builds the Copenhagen map screen, which shows up to three kbUpgrades steps and sets up ten
 * collectible quests. The number of steps shown is how many of secondary levels 2, 5 and 8 are
 * activated. Three parallel arrays are indexed by step number: widget, reveal animation and
 * final-state animation. Steps 2 and 3 share one widget and differ only in which animation runs.
 * On setup, earned steps jump to their final animations. A later card activation waits for popups
 * and camera moves, flies to the widget and plays that step's reveal. The collectibles follow the
 * usual pattern, and the first one introduces its character with a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Copenhagen : Map
	{
		/// <summary>
		/// Secondary level indices that each earn one upgrade step; only how many are activated
		/// matters.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new int[] { 2, 5, 8 };
		private Widget[] kbUpgrades;
		/// <summary>
		/// Parallel to kbUpgrades: kbUpgradeShowAnims holds the animated reveal for each step, and
		/// kbUpgradeShownAnims the state to jump to when the step is already earned.
		/// </summary>
		private string[] kbUpgradeShowAnims;
		private string[] kbUpgradeShownAnims;

		protected override void SetupControls()
		{
			base.SetupControls();
			// Entries 1 and 2 are the same widget, so step index 1 or 2 plays a different
			// animation on Upgrade_2_And_3.
			kbUpgrades = new Widget[] {
				Root["Upgrade_1"],
				Root["Upgrade_2_And_3"],
				Root["Upgrade_2_And_3"]
			};
			kbUpgradeShowAnims = new string[] {
				"Show",
				"Upgrade_1_Show",
				"Upgrade_2_Show"
			};
			kbUpgradeShownAnims = new string[] {
				"Shown",
				"Upgrade_1_Shown",
				"Upgrade_2_Shown"
			};

			// For example, a count of 3 runs "Shown" on Upgrade_1, then "Upgrade_1_Shown" and
			// "Upgrade_2_Shown" on the shared widget, in that order.
			var count = CalcNumberOfUpgrades();
			for (var i = 0; i < count; i++) {
				kbUpgrades[i].RunAnimation(kbUpgradeShownAnims[i]);
			}
		}

		/// <summary>
		/// Same work as SetupControls, run as a task after the nested base enumerator finishes; the
		/// three arrays must be filled before the loop indexes them.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			kbUpgrades = new Widget[] {
				Root["Upgrade_1"],
				Root["Upgrade_2_And_3"],
				Root["Upgrade_2_And_3"]
			};
			kbUpgradeShowAnims = new string[] {
				"Show",
				"Upgrade_1_Show",
				"Upgrade_2_Show"
			};
			kbUpgradeShownAnims = new string[] {
				"Shown",
				"Upgrade_1_Shown",
				"Upgrade_2_Shown"
			};
			var count = CalcNumberOfUpgrades();
			for (var i = 0; i < count; i++) {
				kbUpgrades[i].RunAnimation(kbUpgradeShownAnims[i]);
			}
		}

		/// <summary>
		/// Counts the listed secondary levels that exist in the city data and are Activated. The
		/// bounds check skips any index at or beyond SecondaryLevels.Count.
		/// </summary>
		int CalcNumberOfUpgrades()
		{
			int count = 0;
			foreach (var sublevelId in secondaryLevelsForKBUpgrades) {
				if (sublevelId < cityData.SecondaryLevels.Count &&
					cityData.SecondaryLevels[sublevelId].Status == SecondaryLevelStatus.Activated) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Queues the reveal on Root's task list and returns at once.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		/// <summary>
		/// Returns immediately for cards outside the list. Otherwise it reveals the step matching
		/// the current count.
		/// </summary>
		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}

			// The step index chooses both the widget and the reveal animation. It is read before
			// the waits, so activating level 8 as the third step gives index 2 and plays
			// "Upgrade_2_Show".
			int upgradeId = CalcNumberOfUpgrades() - 1;
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];

			yield return 2.0f;

			// After about two seconds, polls each frame until popups are allowed and no fly-to is
			// already in progress.
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}

			// Converts the widget position into the "Map" widget's space to use as the fly-to
			// target.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));

			while (flyingToViewTarget) {
				yield return null;
			}

			// Uses the animation chosen by upgradeId rather than a fixed name, because steps 2 and
			// 3 share one widget.
			upgrade.RunAnimation(kbUpgradeShowAnims[upgradeId]);
		}

		/// <summary>
		/// Only the start point's position changes; the end point keeps its position and gets a
		/// zero tangent angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1f, -0.2f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Each collectible receives this map in its constructor. None uses key building ids 3 or
		/// 7.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new CopenhagenBooks(this);
			new CopenhagenBags(this);
			new CopenhagenStick(this);
			new CopenhagenOilclothHats(this);
			new CopenhagenRaincoats(this);
			new CopenhagenRollingPins(this);
			new CopenhagenBrush(this);
			new CopenhagenPortraits(this);
			new CopenhagenInvitations(this);
			new CopenhagenMuseumPasses(this);
		}

		/// <summary>
		/// Not tied to a key building; it introduces its character through a delayed task instead.
		/// </summary>
		class CopenhagenBooks : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by every CopenhagenBooks instance for the life of the
			/// process.
			/// </summary>
			static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible1";
			protected override string GetInitialString() => "[12417]Copenhagen: Curator asks for books at level 1";
			protected override string GetGoalString() => "[12418]Copenhagen: Collect all books";
			/// <summary>
			/// The base receives true when the city has any levels or the character was already
			/// introduced in this process.
			/// </summary>
			public CopenhagenBooks(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
				if (status == RecourceStatus.NewPending) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Checks once per second until the map is the top dialog and has no camera set. If the
			/// map is closing by then, nothing is introduced and the flag stays false.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// From here on each class names its widget, marker and strings and passes the key building
		/// id after which it appears.
		/// </summary>
		class CopenhagenBags : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible2";
			protected override string GetInitialString() => "[12419]Copenhagen: Baker asks for bags at level 11";
			protected override string GetGoalString() => "[12420]Copenhagen: Collect all bags";
			public CopenhagenBags(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenStick : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible3";
			protected override string GetInitialString() => "[12421]Copenhagen: Chimney sweep and shepherdess asks for Stick at level 21";
			protected override string GetGoalString() => "[12422]Copenhagen: Collect all Stick";
			public CopenhagenStick(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenOilclothHats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible4";
			protected override string GetInitialString() => "[12423]Copenhagen: Fisherman asks for oilcloth hats at level 31";
			protected override string GetGoalString() => "[12424]Copenhagen: Collect all oilcloth hats";
			public CopenhagenOilclothHats(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenRaincoats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible5";
			protected override string GetInitialString() => "[12425]Copenhagen: Fisherman asks for raincoats at level 51";
			protected override string GetGoalString() => "[12426]Copenhagen: Collect all raincoats";
			public CopenhagenRaincoats(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenRollingPins : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible6";
			protected override string GetInitialString() => "[12427]Copenhagen: Baker asks for rolling pins at level 61";
			protected override string GetGoalString() => "[12428]Copenhagen: Collect all rolling pins";
			public CopenhagenRollingPins(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenBrush : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible7";
			protected override string GetInitialString() => "[12429]Copenhagen: Chimney sweep and shepherdess asks for Brush at level 71";
			protected override string GetGoalString() => "[12430]Copenhagen: Collect all Brush";
			public CopenhagenBrush(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenPortraits : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible8";
			protected override string GetInitialString() => "[12431]Copenhagen: Curator asks for Portraits at level 91";
			protected override string GetGoalString() => "[12432]Copenhagen: Collect all Portraits";
			public CopenhagenPortraits(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenInvitations : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible9";
			protected override string GetInitialString() => "[12433]Copenhagen: Baker asks for invitations at level 101";
			protected override string GetGoalString() => "[12434]Copenhagen: Collect all invitations";
			public CopenhagenInvitations(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class CopenhagenMuseumPasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "CopenhagenCollectible10";
			protected override string GetInitialString() => "[12435]Copenhagen: Curator asks for museum passes at level 111";
			protected override string GetGoalString() => "[12436]Copenhagen: Collect all museum passes";
			public CopenhagenMuseumPasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}
	}
}
