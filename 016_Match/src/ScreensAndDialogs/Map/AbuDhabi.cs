/*
 * Builds the Abu Dhabi map screen, which shows up to three kbUpgrades widgets and sets up ten
 * collectible quests. The number of upgrades shown is the number of secondary levels 2, 4 and 19
 * that are activated. On setup, sync or async, the upgrades already earned jump straight to their
 * "Shown" state. A later card activation starts a task that waits for popups and camera moves to
 * settle, flies the camera to the newest upgrade and plays "Show". The collectible classes differ
 * only in widget names, dialog markers, strings and the key building they follow, except the
 * first, which waits to introduce its character.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class AbuDhabi : Map
	{
		/// <summary>
		/// Secondary level indices whose activation each earns one upgrade; their order doesn't
		/// matter, only how many are activated.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new int[] { 2, 4, 19 };
		/// <summary>
		/// Upgrade widgets in reveal order; index n is shown once n+1 of the listed secondary
		/// levels are activated.
		/// </summary>
		private Widget[] kbUpgrades;

		/// <summary>
		/// Looks the widgets up after the base setup, then puts every earned upgrade in its final
		/// "Shown" state without playing the reveal.
		/// </summary>
		protected override void SetupControls()
		{
			base.SetupControls();
			kbUpgrades = new Widget[] {
				Root["KB_1_Upgrades_1"],
				Root["KB_1_Upgrades_2"],
				Root["KB_1_Upgrades_3"]
			};

			var count = CalcNumberOfUpgrades();
			for (var i = 0; i < count; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Same work as SetupControls, run as a task; the nested base enumerator finishes before
		/// the widgets are looked up.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			yield return base.SetupControlsAsync();
			kbUpgrades = new Widget[] {
				Root["KB_1_Upgrades_1"],
				Root["KB_1_Upgrades_2"],
				Root["KB_1_Upgrades_3"]
			};
			var count = CalcNumberOfUpgrades();
			for (var i = 0; i < count; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts activated secondary levels from the list, not their positions, so with only level
		/// 4 activated the count is 1 and kbUpgrades[0] is shown.
		/// </summary>
		int CalcNumberOfUpgrades()
		{
			int count = 0;
			foreach (var sublevelId in secondaryLevelsForKBUpgrades) {
				// The bounds check skips indices past the city's data: with 5 secondary levels,
				// index 19 is ignored, and if levels 2 and 4 are activated the result is 2.
				if (sublevelId < cityData.SecondaryLevels.Count &&
					cityData.SecondaryLevels[sublevelId].Status == SecondaryLevelStatus.Activated) {
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Returns at once; the camera move and animation run later as a task on Root.
		/// </summary>
		protected override void OnCardActivated(int id, int level)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		/// <summary>
		/// Ignores cards that aren't in the list. Otherwise it reveals the upgrade matching the
		/// current count.
		/// </summary>
		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}

			// The index is taken before any waiting, so activating level 4 while level 2 is
			// already active picks kbUpgrades[1].
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];

			// Waits about two seconds before trying to move the camera.
			yield return 2.0f;

			// Polls each frame until popups are allowed and no other fly-to is running, so this
			// move doesn't interrupt another.
			while (!CanShowPopups() || flyingToViewTarget) {
				yield return null;
			}

			// The widget position is converted into the "Map" widget's space so the fly-to target
			// is in map coordinates.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));

			while (flyingToViewTarget) {
				yield return null;
			}

			// Runs only once flyingToViewTarget clears, so the reveal plays after the camera
			// arrives.
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Only the start point gets a new position; the end point keeps its position and only gets
		/// a zero tangent angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0f, 6.5f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Each constructor receives this map; no reference is kept here. None of these
		/// collectibles uses key building ids 3 or 7.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new AbuDhabiHelmets(this);
			new AbuDhabiCarWheels(this);
			new AbuDhabiSigns(this);
			new AbuDhabiCompasses(this);
			new AbuDhabiRaceControlWheels(this);
			new AbuDhabiStartFlags(this);
			new AbuDhabiWheelGuns(this);
			new AbuDhabiFashionablePurses(this);
			new AbuDhabiShipWheels(this);
			new AbuDhabiEveningDressesForTheGrandPrix(this);
		}

		/// <summary>
		/// The first collectible is not tied to a key building and introduces its character through
		/// a delayed task.
		/// </summary>
		class AbuDhabiHelmets : ExtendedCollectible
		{
			/// <summary>
			/// Static, so once set it holds for every later AbuDhabiHelmets created in the same
			/// process.
			/// </summary>
			static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible1";
			protected override string GetInitialString() => "[12229]AbuDhabi: Racer asks for helmets at level 1";
			protected override string GetGoalString() => "[12230]AbuDhabi: Collect all helmets";
			/// <summary>
			/// Passes true when the city already has levels or the character was introduced earlier
			/// in this process.
			/// </summary>
			public AbuDhabiHelmets(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
				if (status == RecourceStatus.NewPending) {
					m.tasks.Add(IntroduceTask());
				}
			}

			/// <summary>
			/// Checks once per second until the map is the top dialog and m.camera is null, then
			/// introduces the character unless the map is closing.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map closed while waiting, the flag stays false, so a later map instance
				// can try the introduction again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The rest follow one pattern: the id passed to the base names the key building after
		/// which the character appears.
		/// </summary>
		class AbuDhabiCarWheels : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible2";
			protected override string GetInitialString() => "[12231]AbuDhabi: Formula1 girl asks for car wheels at level 11";
			protected override string GetGoalString() => "[12232]AbuDhabi: Collect all car wheels";
			public AbuDhabiCarWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiSigns : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible3";
			protected override string GetInitialString() => "[12233]AbuDhabi: Pit stop technician asks for Signs at level 21";
			protected override string GetGoalString() => "[12234]AbuDhabi: Collect all Signs";
			public AbuDhabiSigns(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiCompasses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible4";
			protected override string GetInitialString() => "[12235]AbuDhabi: Water Taxi Driver asks for compasses at level 31";
			protected override string GetGoalString() => "[12236]AbuDhabi: Collect all compasses";
			public AbuDhabiCompasses(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiRaceControlWheels : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible5";
			protected override string GetInitialString() => "[12237]AbuDhabi: Racer asks for race control wheels at level 51";
			protected override string GetGoalString() => "[12238]AbuDhabi: Collect all race control wheels";
			public AbuDhabiRaceControlWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiStartFlags : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible6";
			protected override string GetInitialString() => "[12239]AbuDhabi: Pit stop technician asks for Start flags at level 61";
			protected override string GetGoalString() => "[12240]AbuDhabi: Collect all Start flags";
			public AbuDhabiStartFlags(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiWheelGuns : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible7";
			protected override string GetInitialString() => "[12241]AbuDhabi: Formula1 girl asks for Wheel guns at level 71";
			protected override string GetGoalString() => "[12242]AbuDhabi: Collect all Wheel guns";
			public AbuDhabiWheelGuns(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiFashionablePurses : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible8";
			protected override string GetInitialString() => "[12243]AbuDhabi: Girl asks for fashionable purses at level 91";
			protected override string GetGoalString() => "[12244]AbuDhabi: Collect all fashionable purses";
			public AbuDhabiFashionablePurses(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiShipWheels : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible9";
			protected override string GetInitialString() => "[12245]AbuDhabi: Water Taxi Driver asks for ship wheels at level 101";
			protected override string GetGoalString() => "[12246]AbuDhabi: Collect all ship wheels";
			public AbuDhabiShipWheels(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class AbuDhabiEveningDressesForTheGrandPrix : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "AbuDhabiCollectible10";
			protected override string GetInitialString() => "[12247]AbuDhabi: Girl asks for evening dresses for the Grand Prix at level 111";
			protected override string GetGoalString() => "[12248]AbuDhabi: Collect all evening dresses for the Grand Prix";
			public AbuDhabiEveningDressesForTheGrandPrix(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}
	}
}
