/*
 * Sets up the Johannesburg city map: a lower zoom ceiling, the arrival spline start, ten
 * collectibles, and two upgrade widgets tied to secondary levels 1 and 8. During setup, the number
 * of those levels that are Activated decides how many upgrade widgets are shown at once, in array
 * order. When a card with id 1 or 8 is activated, a task waits for a quiet moment. It then flies
 * the camera to the upgrade at the new count's position and plays that upgrade's Show animation.
 * The collectibles differ only in their key-building id, widget name, marker name and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Johannesburg : Map
	{
		/// <summary>
		/// This is filled in SetupControlsAsync. Index i holds the widget shown once i+1 watched
		/// levels are Activated, whichever levels those are.
		/// </summary>
		Widget[] kbUpgrades;

		/// <summary>
		/// The base maximum is divided by 1.6; for example, a base of 2.0 gives 1.25.
		/// </summary>
		public override float MapScaleMax => base.MapScaleMax / 1.6f;

		/// <summary>
		/// These numbers are used both as indices into cityData.SecondaryLevels and as card ids in
		/// AfterCardActivatedTask, so the two must refer to the same number.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = new int[] { 1, 8 };

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup is awaited first, so the widget lookups and animations below run only
			// after it finishes.
			yield return base.SetupControlsAsync();
			kbUpgrades = new[] { Root["Upgrade_1_Paint"], Root["Upgrade_2_Gummy_Gumper"] };
			// This shows upgrades already earned, with no camera flight. For example, if level 1
			// is Activated and level 8 is not, j is 1 and only Upgrade_1_Paint runs Shown.
			for (int j = CalcNumberOfUpgrades(), i = 0; i < j; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		int CalcNumberOfUpgrades()
		{
			// The method counts watched levels whose status is Activated. Indices at or past
			// SecondaryLevels.Count are skipped rather than read, so with five secondary levels
			// only index 1 can count.
			var numberOfUpgrades = 0;
			foreach (var levelNumber in secondaryLevelsForKBUpgrades) {
				if (levelNumber < cityData.SecondaryLevels.Count &&
					cityData.SecondaryLevels[levelNumber].Status == SecondaryLevelStatus.Activated) {
					numberOfUpgrades++;
				}
			}
			return numberOfUpgrades;
		}

		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			// The reveal is scheduled as a task on Root, so card activation returns without
			// waiting for the camera or the animation.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// A card id outside the watched list ends the task before any delay or camera move.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// The upgrade is chosen by the count taken just after activation, not by which level
			// fired. For example, the second watched level to activate gives a count of 2, index 1
			// and Upgrade_2_Gummy_Gumper, whether that level was 1 or 8.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// After a fixed two-second pause, the loop polls every frame until popups are allowed
			// and no camera flight is running.
			yield return 2f;
			while (!CanShowPopups() || IsCameraFlyingToViewTarget) {
				yield return null;
			}
			// The target is the upgrade's position in the space of the map["Map"] widget. The
			// other arguments are fixed values.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]), -1, false, false, true, false, true);
			// The task waits for this flight to end so that Show plays only once the camera has
			// arrived.
			while (IsCameraFlyingToViewTarget) {
				yield return null;
			}
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// The start point is set to (-2, 4) with zero tangent angle and weight. The end point
		/// keeps its position and only gets a zero angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2f, 4f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// The first collectible is gated by a level-or-intro flag rather than by a
			// key-building id.
			new JohannesburgBasketHats(this);
			new JohannesburgGlobes(this);
			new JohannesburgHeadlamps(this);
			new JohannesburgSoccerBalls(this);
			new JohannesburgBeadsToMakeEarrings(this);
			new JohannesburgExercisesTrainingCourse(this);
			new JohannesburgPortableRadio(this);
			new JohannesburgFluorescentColors(this);
			new Johannesburg10BabyBottles(this);
			new JohannesburgGoalkeeperGloves(this);
		}

		class JohannesburgBasketHats : ExtendedCollectible
		{
			/// <summary>
			/// This is static, so once it is set it applies to every later JohannesburgBasketHats
			/// construction in the process.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// Every widget name below follows Level&lt;N&gt;-Collectible, with N = 10 × (id + 1) +
			/// 1 for the key-building id. For example, id 4 gives Level51, which is the level named
			/// in that collectible's initial text.
			/// </summary>
			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			/// <summary>
			/// Marker names number the collectibles from 1 to 10 in the order CreateCollectibles
			/// builds them.
			/// </summary>
			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[13939]Johannesburg: Traditional girl asks for basket hats at level 1";
			}

			protected override string GetGoalString()
			{
				return "[13940]Johannesburg: Collect all basket hats";
			}

			/// <summary>
			/// The flag is true when the city has any level entries or the intro has already run.
			/// Otherwise it depends on the status check below.
			/// </summary>
			public JohannesburgBasketHats(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.NeedToIntroduceCharacter) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The task re-checks once per 1f yield until m is the top dialog and the camera has no
			/// target widget. It skips the intro, leaving the flag false, if m.closing is set.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class JohannesburgGlobes : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building 0 pairs with Level11. No collectible in this map uses id 3 or 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[13941]Johannesburg: University teacher asks for globes at level 11";
			}

			protected override string GetGoalString()
			{
				return "[13942]Johannesburg: Collect all globes";
			}

			/// <summary>
			/// Only the owner and key-building id are passed, with no metadata config, unlike
			/// Istanbul.
			/// </summary>
			public JohannesburgGlobes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgHeadlamps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[13943]Johannesburg: Lion Park worker asks for headlamps at level 21";
			}

			protected override string GetGoalString()
			{
				return "[13944]Johannesburg: Collect all headlamps";
			}

			public JohannesburgHeadlamps(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgSoccerBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[13945]Johannesburg: Male soccer player asks for soccer balls at level 31";
			}

			protected override string GetGoalString()
			{
				return "[13946]Johannesburg: Collect all soccer balls";
			}

			public JohannesburgSoccerBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgBeadsToMakeEarrings : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 4 follows id 2 directly, so Level41 has no collectible here.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[13947]Johannesburg: Traditional girl asks for beads to make earrings at level 51";
			}

			protected override string GetGoalString()
			{
				return "[13948]Johannesburg: Collect all beads to make earrings";
			}

			public JohannesburgBeadsToMakeEarrings(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgExercisesTrainingCourse : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[13949]Johannesburg: University teacher asks for exercises training course at level 61";
			}

			protected override string GetGoalString()
			{
				return "[13950]Johannesburg: Collect all exercises training course";
			}

			public JohannesburgExercisesTrainingCourse(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgPortableRadio : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[13951]Johannesburg: Lion Park worker asks for portable radio at level 71";
			}

			protected override string GetGoalString()
			{
				return "[13952]Johannesburg: Collect all portable radio";
			}

			public JohannesburgPortableRadio(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgFluorescentColors : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 8 follows id 6, so Level81 is skipped in the same way.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[13953]Johannesburg: Traditional girl asks for fluorescent colors at level 91";
			}

			protected override string GetGoalString()
			{
				return "[13954]Johannesburg: Collect all fluorescent colors";
			}

			public JohannesburgFluorescentColors(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class Johannesburg10BabyBottles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[13955]Johannesburg: Lion Park worker asks for 10 baby bottles at level 101";
			}

			protected override string GetGoalString()
			{
				return "[13956]Johannesburg: Collect all 10 baby bottles";
			}

			public Johannesburg10BabyBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class JohannesburgGoalkeeperGloves : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the highest key-building id in the map, and it pairs with Level111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "JohannesburgCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[13957]Johannesburg: Male soccer player asks for goalkeeper gloves at level 111";
			}

			protected override string GetGoalString()
			{
				return "[13958]Johannesburg: Collect all goalkeeper gloves";
			}

			public JohannesburgGoalkeeperGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
