/*
 * Drives the Johannesburg city map on top of the shared map behavior. It reveals two upgrade
 * widgets tied to secondary levels 1 and 8, shapes the arrival spline and creates ten city
 * collectibles. Both setup paths, synchronous and coroutine, look up the upgrade widgets and mark
 * as already shown as many of them as there are activated secondary levels among those ids. When a
 * card for one of those ids is activated, a task queued on Root waits until popups may show, flies
 * the camera to the next upgrade and plays its reveal. The nested collectible classes differ only
 * in widget, marker, text and unlock rule.
 */
using Lime;
using System.Linq;
using System;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class Johannesburg : Map
	{
		/// <summary>
		/// Secondary level ids whose activation unlocks an upgrade; how many of these are
		/// activated, not which ones, decides how many entries of kbUpgrades are shown.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = new int[] {1, 8};
		/// <summary>
		/// Filled by either setup method; AfterCardActivatedTask indexes into it, so setup must
		/// have run before any card activation task starts.
		/// </summary>
		Widget[] kbUpgrades;
		/// <summary>
		/// Caps zoom below the base map's limit; for example, a base maximum of 3.2 becomes 2.0.
		/// </summary>
		public override float MapScaleMax => base.MapScaleMax / 1.6f;
		protected override void SetupControls()
		{
			base.SetupControls();
			kbUpgrades = new Widget[] {
				Root["Upgrade_1_Paint"],
				Root["Upgrade_2_Gummy_Gumper"],
			};
			// Upgrades are revealed as a prefix of the array: if only level 8 is activated, n is 1
			// and "Upgrade_1_Paint" is the one shown.
			int n = CalcNumberOfUpgrades();
			for (int i = 0; i < n; i++)
				kbUpgrades[i].RunAnimation("Shown");
		}
		/// <summary>
		/// Does the same lookup and reveal as SetupControls, but only after the base coroutine
		/// finishes; keep the two in step when changing either.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			kbUpgrades = new Widget[] {
				Root["Upgrade_1_Paint"],
				Root["Upgrade_2_Gummy_Gumper"],
			};
			int n = CalcNumberOfUpgrades();
			for (int i = 0; i < n; i++)
				kbUpgrades[i].RunAnimation("Shown");
		}
		/// <summary>
		/// Counts ids that exist in cityData.SecondaryLevels and have status Activated; ids at or
		/// beyond the list's Count are skipped rather than indexed, so the result is 0, 1 or 2.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var n = 0;
			foreach(var secondaryLevelId in secondaryLevelsForKBUpgrades)
				if (secondaryLevelId < cityData.SecondaryLevels.Count &&
					cityData.SecondaryLevels[secondaryLevelId].Status == SecondaryLevelStatus.Activated)
					n++;
			return n;
		}
		/// <summary>
		/// Runs the reveal as a task on Root so the waits below span frames instead of blocking the
		/// activation call.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}
		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Cards for any other id leave the upgrades untouched.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
				yield break;
			// The count is taken after the card is already active, so it includes this card: the
			// first activation gives 1 and picks index 0, the second gives 2 and picks index 1.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// In Lime tasks a yielded float is a wait in seconds, so the camera flight starts no
			// sooner than two seconds after activation.
			yield return 2f;
			// Yielding null resumes on the next update; this holds off until popups may show and
			// any earlier camera flight has ended.
			while (!CanShowPopups() || flyingToViewTarget)
				yield return null;
			// The upgrade's position is expressed in the space of the "Map" widget before the
			// camera flies there; the next loop waits for that flight to finish.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (flyingToViewTarget)
				yield return null;
			// "Show" plays the reveal here, while setup uses "Shown" for upgrades that were
			// unlocked earlier.
			upgrade.RunAnimation("Show");
		}
		/// <summary>
		/// Fixes the start of the arrival path at (-2, 4) with a flat, zero-weight tangent; the end
		/// point keeps its position and only gets a zero tangent angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2, 4);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		/// <summary>
		/// The instances are not kept here; each constructor receives this map as its owner.
		/// </summary>
		protected override void CreateCollectibles()
		{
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

		/// <summary>
		/// The first collectible, based on ExtendedCollectible rather than an unlock building,
		/// introduces its character once through a delayed task.
		/// </summary>
		class JohannesburgBasketHats : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible1";
			/// <summary>
			/// Static, so once the introduction has played it stays set for every later
			/// Johannesburg map in the same process.
			/// </summary>
			static bool characterIntroduced;
			protected override string GetInitialString() => "[13939]Johannesburg: Traditional girl asks for basket hats at level 1";
			protected override string GetGoalString() => "[13940]Johannesburg: Collect all basket hats";
			/// <summary>
			/// The base flag is true when the city already has any levels or the character was
			/// introduced before.
			/// </summary>
			public JohannesburgBasketHats(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Only an unbuilt collectible schedules the introduction.
				if (status == T_Status.NotBuilded)
					m.tasks.Add(IntroduceTask());
			}
			private IEnumerator<object> IntroduceTask()
			{
				// The do-while forces at least one 1-second wait, then keeps waiting until
				// m.IsTopDialog() is true and m.camera is null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If m.closing is set by then, the flag stays false, so the introduction can still
				// run on a later visit.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// Each of these collectibles differs only in its widget, marker, strings and the key
		/// building id after which it appears.
		/// </summary>
		class JohannesburgGlobes : AfterBuildingCollectible
		{
			/// <summary>
			/// The key building ids used by these collectibles are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible2";
			protected override string GetInitialString() => "[13941]Johannesburg: University teacher asks for globes at level 11";
			protected override string GetGoalString() => "[13942]Johannesburg: Collect all globes";
			public JohannesburgGlobes(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgHeadlamps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible3";
			protected override string GetInitialString() => "[13943]Johannesburg: Lion Park worker asks for headlamps at level 21";
			protected override string GetGoalString() => "[13944]Johannesburg: Collect all headlamps";
			public JohannesburgHeadlamps(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgSoccerBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible4";
			protected override string GetInitialString() => "[13945]Johannesburg: Male soccer player asks for soccer balls at level 31";
			protected override string GetGoalString() => "[13946]Johannesburg: Collect all soccer balls";
			public JohannesburgSoccerBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgBeadsToMakeEarrings : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible5";
			protected override string GetInitialString() => "[13947]Johannesburg: Traditional girl asks for beads to make earrings at level 51";
			protected override string GetGoalString() => "[13948]Johannesburg: Collect all beads to make earrings";
			public JohannesburgBeadsToMakeEarrings(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgExercisesTrainingCourse : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible6";
			protected override string GetInitialString() => "[13949]Johannesburg: University teacher asks for exercises training course at level 61";
			protected override string GetGoalString() => "[13950]Johannesburg: Collect all exercises training course";
			public JohannesburgExercisesTrainingCourse(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgPortableRadio : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible7";
			protected override string GetInitialString() => "[13951]Johannesburg: Lion Park worker asks for portable radio at level 71";
			protected override string GetGoalString() => "[13952]Johannesburg: Collect all portable radio";
			public JohannesburgPortableRadio(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgFluorescentColors : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible8";
			protected override string GetInitialString() => "[13953]Johannesburg: Traditional girl asks for fluorescent colors at level 91";
			protected override string GetGoalString() => "[13954]Johannesburg: Collect all fluorescent colors";
			public JohannesburgFluorescentColors(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class Johannesburg10BabyBottles : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible9";
			protected override string GetInitialString() => "[13955]Johannesburg: Lion Park worker asks for 10 baby bottles at level 101";
			protected override string GetGoalString() => "[13956]Johannesburg: Collect all 10 baby bottles";
			public Johannesburg10BabyBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}

		class JohannesburgGoalkeeperGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "JohannesburgCollectible10";
			protected override string GetInitialString() => "[13957]Johannesburg: Male soccer player asks for goalkeeper gloves at level 111";
			protected override string GetGoalString() => "[13958]Johannesburg: Collect all goalkeeper gloves";
			public JohannesburgGoalkeeperGloves(Map owner) : base(owner, AppearsAfterKeyBuildingId) {}
		}
	}
}
