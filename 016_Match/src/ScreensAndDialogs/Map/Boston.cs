/*
 * Sets up the Boston map by restoring and revealing key-building upgrade widgets, setting the
 * start of the arrival path and creating the city's ten collectible characters. How far the
 * upgrades go depends on how many of the listed secondary levels are activated. SetupControls or
 * SetupControlsAsync fills kbUpgrades and shows the first N widgets, where N comes from
 * CalcNumberOfUpgrades. OnCardActivated later queues a task that uses the same count to pick the
 * newest widget, flies the camera to it and plays its reveal, so one of the setup methods must
 * have run first. Each nested class gives its base a character widget, dialog marker and text.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Boston : Map
	{
		/// <summary>
		/// Upgrade widgets in reveal order: index i is shown once i+1 of the listed secondary
		/// levels are activated. It has the same length as secondaryLevelsForKBUpgrades, so the
		/// count can never index past its end.
		/// </summary>
		Widget[] kbUpgrades;

		protected override void SetupControls()
		{
			base.SetupControls();

			// Looked up only after base setup has run; the order here decides which widget belongs
			// to the first, second, third and fourth activation.
			kbUpgrades = new Widget[] {
				Root["Green_Wall"],
				Root["Seats"],
				Root["Fans"],
				Root["Game_On"],
			};

			var cnt = CalcNumberOfUpgrades();

			// Only the first cnt widgets are touched; the rest keep the state the scene loaded
			// them in.
			for (var i = 0; i < cnt; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Waits for the base coroutine to finish before looking up widgets, then repeats the
			// synchronous setup's steps.
			yield return base.SetupControlsAsync();

			kbUpgrades = new Widget[] {
				Root["Green_Wall"],
				Root["Seats"],
				Root["Fans"],
				Root["Game_On"],
			};

			var cnt = CalcNumberOfUpgrades();

			for (var i = 0; i < cnt; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}


		/// <summary>
		/// Counts matches rather than positions. With levels 2 and 7 activated but 4 not, the
		/// result is 2, so Green_Wall and Seats are shown. Indices past the end of SecondaryLevels
		/// are skipped instead of read, so a shorter list gives a smaller count.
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

		/// <summary>
		/// Only the start position, the start tangent and the end tangent angle are set; the end
		/// position stays as the caller passed it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2.5f, 4);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Created in level order 1, 11, 21 up to 111; the instances are not kept in this class.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new BostonTransitMaps(this);
			new BostonGradedStudentPapers(this);
			new BostonFishHooks(this);
			new BostonNumbers(this);
			new BostonSoftSeatCushions(this);
			new BostonDiplomas(this);
			new BostonPairsOfGloves(this);
			new BostonBusTransfers(this);
			new BostonLobsterTraps(this);
			new BostonMarathonCompletionMedals(this);
		}

		protected override void OnCardActivated(int id, int level)
		{
			// Handed to a task on Root so the reveal can wait for popups and the camera without
			// holding up the caller.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Cards for secondary levels outside the list end the task at once with no animation.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}

			// Chosen before any waiting, as the count minus one. With levels 2 and 4 activated the
			// count is 2, so Seats is picked. This reads kbUpgrades, so setup must already have
			// filled it.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];

			// Waits two seconds, then checks every frame until popups are allowed and no earlier
			// camera flight is running.
			yield return 2f;

			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}

			// The target is the widget's position converted into the space of the Map child of
			// map, so the camera can aim at it however deeply it is nested.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));

			while (flyingToViewTarget) {
				yield return null;
			}

			// Played only after the flight has ended, so the reveal happens while the widget is in
			// view.
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Secondary level indices whose activation unlocks the next upgrade. Membership and the
		/// number activated matter, not which entry matched.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = { 2, 4, 7, 12 };

		class BostonTransitMaps : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once it is set it stays true for every later instance in the process, and
			/// the base gets true even before any level has an entry.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible1";
			}

			protected override string GetInitialString()
			{
				// Returned as-is with its bracketed prefix; each subclass follows the same pattern
				// with its own prefix.
				return "[11266]Boston: MPTA Driver asks for transit maps at level 1";
			}

			protected override string GetGoalString()
			{
				return "[11267]Boston: Collect all transit maps";
			}

			/// <summary>
			/// The second base argument is true if the city already has level entries or the
			/// character was introduced earlier. The introduction is queued only when the base
			/// leaves status Inactive.
			/// </summary>
			public BostonTransitMaps(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
			{
				if (status == CollectibleStatus.Inactive) {
					m.tasks.Add(IntroduceTask());
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// The do-while always waits at least one second, then checks once a second until
				// the map is the top dialog and m.camera is null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);

				// When the map is closing, the flag stays false and IntroduceCharacter is skipped,
				// so the introduction is tried again on a later visit.
				if (m.closing) {
					yield break;
				}

				characterIntroduced = true;

				IntroduceCharacter();
			}
		}

		class BostonGradedStudentPapers : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building index handed to the base; here the character tied to level 11 uses
			/// index 0.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible2";
			}

			protected override string GetInitialString()
			{
				return "[11268]Boston: Older woman asks for graded student papers at level 11";
			}

			protected override string GetGoalString()
			{
				return "[11269]Boston: Collect all graded student papers";
			}

			public BostonGradedStudentPapers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonFishHooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible3";
			}

			protected override string GetInitialString()
			{
				return "[11270]Boston: Boston Fisherman asks for fish hooks at level 21";
			}

			protected override string GetGoalString()
			{
				return "[11271]Boston: Collect all fish hooks";
			}

			public BostonFishHooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonNumbers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible4";
			}

			protected override string GetInitialString()
			{
				return "[11272]Boston: Boston marathon participant asks for numbers at level 31";
			}

			protected override string GetGoalString()
			{
				return "[11273]Boston: Collect all numbers";
			}

			public BostonNumbers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonSoftSeatCushions : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 3 is not used by any collectible in this map, so this one goes from 2 straight
			/// to 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible5";
			}

			protected override string GetInitialString()
			{
				return "[11274]Boston: MPTA Driver asks for soft seat cushions at level 51";
			}

			protected override string GetGoalString()
			{
				return "[11275]Boston: Collect all soft seat cushions";
			}

			public BostonSoftSeatCushions(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonDiplomas : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible6";
			}

			protected override string GetInitialString()
			{
				return "[11276]Boston: Older woman asks for diplomas at level 61";
			}

			protected override string GetGoalString()
			{
				return "[11277]Boston: Collect all diplomas";
			}

			public BostonDiplomas(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonPairsOfGloves : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible7";
			}

			protected override string GetInitialString()
			{
				return "[11278]Boston: Boston Fisherman asks for pairs of gloves at level 71";
			}

			protected override string GetGoalString()
			{
				return "[11279]Boston: Collect all pairs of gloves";
			}

			public BostonPairsOfGloves(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonBusTransfers : AfterBuildingCollectible
		{
			/// <summary>
			/// Index 7 is skipped as well, so the level 91 character uses 8.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible8";
			}

			protected override string GetInitialString()
			{
				return "[11280]Boston: MPTA Driver asks for bus transfers at level 91";
			}

			protected override string GetGoalString()
			{
				return "[11281]Boston: Collect all bus transfers";
			}

			public BostonBusTransfers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonLobsterTraps : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible9";
			}

			protected override string GetInitialString()
			{
				return "[11282]Boston: Boston Fisherman asks for lobster traps at level 101";
			}

			protected override string GetGoalString()
			{
				return "[11283]Boston: Collect all lobster traps";
			}

			public BostonLobsterTraps(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class BostonMarathonCompletionMedals : AfterBuildingCollectible
		{
			/// <summary>
			/// Highest key building index used here, paired with the Level111-Collectible root.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName()
			{
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName()
			{
				return "BostonCollectible10";
			}

			protected override string GetInitialString()
			{
				return "[11284]Boston: Boston marathon participant asks for marathon completion medals at level 111";
			}

			protected override string GetGoalString()
			{
				return "[11285]Boston: Collect all marathon completion medals";
			}

			public BostonMarathonCompletionMedals(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
