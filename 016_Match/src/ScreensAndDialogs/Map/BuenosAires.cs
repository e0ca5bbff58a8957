/*
 * Sets up the Buenos Aires map by restoring and revealing key-building upgrades, setting the
 * arrival path's start and creating ten collectible characters. Upgrades are kept as groups of
 * widgets, and one group can hold more than one widget that appears at the same time.
 * SetupControls or SetupControlsAsync builds the groups and marks the first N as Shown, where N is
 * how many listed secondary levels are activated. OnCardActivated queues a task that uses the same
 * count to pick the newest group, flies the camera to its first widget and plays Show on every
 * widget in it.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class BuenosAires : Map
	{
		/// <summary>
		/// Upgrade groups in reveal order. The third group holds two widgets that always change
		/// together. Its length of 3 equals secondaryLevelsForKBUpgrades, so the count never
		/// indexes past the end.
		/// </summary>
		Widget[][] kbUpgrades;

		protected override void SetupControls()
		{
			base.SetupControls();

			// Rows belong to the first, second and third counted activation, whichever listed
			// level it was.
			kbUpgrades = new Widget[][] {
				new Widget[] {
					Root["KB_1_Upgrades_1"],
				},
				new Widget[] {
					Root["KB_1_Upgrades_2"],
				},
				new Widget[] {
					Root["KB_1_Upgrades_3_1"],
					Root["KB_1_Upgrades_3_2"],
				},
			};

			var cnt = CalcNumberOfUpgrades();

			// With a count of 2, both single-widget groups are marked Shown and the two-widget
			// group keeps the state it loaded with.
			for (var i = 0; i < cnt; i++) {
				foreach (var widget in kbUpgrades[i]) {
					widget.RunAnimation("Shown");
				}
			}
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Runs the base coroutine to completion first, then builds the same groups as the
			// synchronous path.
			yield return base.SetupControlsAsync();

			kbUpgrades = new Widget[][] {
				new Widget[] {
					Root["KB_1_Upgrades_1"],
				},
				new Widget[] {
					Root["KB_1_Upgrades_2"],
				},
				new Widget[] {
					Root["KB_1_Upgrades_3_1"],
					Root["KB_1_Upgrades_3_2"],
				},
			};

			var cnt = CalcNumberOfUpgrades();

			for (var i = 0; i < cnt; i++) {
				foreach (var widget in kbUpgrades[i]) {
					widget.RunAnimation("Shown");
				}
			}
		}

		/// <summary>
		/// With list {2, 3, 6}, if levels 2 and 6 are activated but 3 is not, the result is 2. A
		/// city with fewer than seven secondary levels cannot count index 6, because out-of-range
		/// indices are skipped.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var cnt = 0;

			foreach (var idx in secondaryLevelsForKBUpgrades) {
				if (idx < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[idx].Status == SecondaryLevelStatus.Activated) {
					cnt++;
				}
			}

			return cnt;
		}

		protected override void OnCardActivated(int id, int level)
		{
			// Queued on Root so the camera flight and reveal can wait across frames.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Activations of levels outside the list add no upgrade, so the task stops here.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}

			// The whole group is taken before any wait. With levels 2, 3 and 6 activated the count
			// is 3, which gives row 2: the pair KB_1_Upgrades_3_1 and KB_1_Upgrades_3_2.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];

			// Two-second pause, then a per-frame wait until popups are allowed and no earlier
			// flight is running.
			yield return 2f;

			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}

			// Only the first widget sets the camera target, so for the pair the camera aims at
			// KB_1_Upgrades_3_1.
			ZoomAndFlyTo(upgrade[0].CalcPositionInSpaceOf(map["Map"]));

			// The reveal waits for the flight to finish so it plays in view.
			while (flyingToViewTarget) {
				yield return null;
			}

			// Every widget in the group plays Show, so a two-widget upgrade appears as one step.
			foreach (var widget in upgrade) {
				widget.RunAnimation("Show");
			}
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// Same pattern as other maps: only the start point's position and tangent, plus the
			// end tangent angle, are set here.
			startPoint.Position = new Vector2(2, -2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Ten characters, created in order of their levels 1 through 111.
			new BuenosAiresRoses(this);
			new BuenosAiresGuitarPics(this);
			new BuenosAiresCelloBow(this);
			new BuenosAiresButtons(this);
			new BuenosAiresPieces(this);
			new BuenosAiresHat(this);
			new BuenosAiresRedLipstick(this);
			new BuenosAiresBowStrings(this);
			new BuenosAiresHairGel(this);
			new BuenosAiresBlackButtons(this);
		}

		/// <summary>
		/// Secondary level indices that each unlock the next group; only membership and the number
		/// activated are used.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = { 2, 3, 6 };

		class BuenosAiresRoses : ExtendedCollectible
		{
			/// <summary>
			/// Shared by all instances for the life of the process, so an introduction finished on
			/// one visit counts for later ones.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible1";
			}

			protected override string GetInitialString()
			{
				return "[13597]BuenosAires: Stage director asks for roses at level 1";
			}

			protected override string GetGoalString()
			{
				return "[13598]BuenosAires: Collect all roses";
			}

			/// <summary>
			/// The base gets true if any level entry exists or the character was already
			/// introduced; only a status of Inactive afterwards queues the introduction.
			/// </summary>
			public BuenosAiresRoses(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.Inactive) {
					m.tasks.Add(IntroduceTask());
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Polls once a second, starting after the first second, until the map is the top
				// dialog and has no active camera.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);

				// Closing cancels the introduction without setting the flag, so a later visit
				// tries again.
				if (m.closing) {
					yield break;
				}

				characterIntroduced = true;

				IntroduceCharacter();
			}
		}

		class BuenosAiresGuitarPics : AfterBuildingCollectible
		{
			/// <summary>
			/// First key building index, paired with the level 11 character.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[13599]BuenosAires: Guitarist asks for guitar pics at level 11";
			}

			protected override string GetGoalString()
			{
				return "[13600]BuenosAires: Collect all guitar pics";
			}

			public BuenosAiresGuitarPics(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresCelloBow : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[13601]BuenosAires: Cello player asks for cello bow at level 21";
			}

			protected override string GetGoalString()
			{
				return "[13602]BuenosAires: Collect all cello bow";
			}

			public BuenosAiresCelloBow(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresButtons : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[13603]BuenosAires: Bandoneon player asks for buttons at level 31";
			}

			protected override string GetGoalString()
			{
				return "[13604]BuenosAires: Collect all buttons";
			}

			public BuenosAiresButtons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresPieces : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 3 is unused in this map, as in Boston, so this one goes from 2 to 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[13605]BuenosAires: Stage director asks for pieces at level 51";
			}

			protected override string GetGoalString()
			{
				return "[13606]BuenosAires: Collect all pieces";
			}

			public BuenosAiresPieces(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresHat : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[13607]BuenosAires: Guitarist asks for hat at level 61";
			}

			protected override string GetGoalString()
			{
				return "[13608]BuenosAires: Collect all hat";
			}

			public BuenosAiresHat(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresRedLipstick : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[13609]BuenosAires: Stage director asks for red lipstick at level 71";
			}

			protected override string GetGoalString()
			{
				return "[13610]BuenosAires: Collect all red lipstick";
			}

			public BuenosAiresRedLipstick(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresBowStrings : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 7 is skipped too, so the level 91 character uses 8.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[13611]BuenosAires: Cello player asks for bow strings at level 91";
			}

			protected override string GetGoalString()
			{
				return "[13612]BuenosAires: Collect all bow strings";
			}

			public BuenosAiresBowStrings(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresHairGel : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[13613]BuenosAires: Stage director asks for hair gel at level 101";
			}

			protected override string GetGoalString()
			{
				return "[13614]BuenosAires: Collect all hair gel";
			}

			public BuenosAiresHairGel(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BuenosAiresBlackButtons : AfterBuildingCollectible
		{
			/// <summary>
			/// Last and highest key building index here, paired with Level111-Collectible.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BuenosAiresCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[13615]BuenosAires: Bandoneon player asks for black buttons at level 111";
			}

			protected override string GetGoalString()
			{
				return "[13616]BuenosAires: Collect all black buttons";
			}

			public BuenosAiresBlackButtons(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
