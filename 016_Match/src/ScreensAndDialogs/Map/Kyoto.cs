/*
 * Kyoto map: it reveals upgrade widgets as certain secondary levels become activated, sets the
 * start of the arrival spline and registers ten collectibles. Both setup paths fill kbUpgrades
 * from Root, count the activated levels with CalcNumberOfUpgrades and snap that many groups to
 * "Shown". When a listed card is activated, OnCardActivated queues a task on Root.Tasks. That task
 * waits for popups to be allowed, flies the camera to the newest group and plays "Show". The
 * nested collectible classes differ only in widget names, text and the key building index they
 * pass to their base.
 */
using Lime;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Match.ScreensAndDialogs.Map
{
	public class Kyoto : Map
	{		
		/// <summary>
		/// Group i is visible once i+1 of the listed secondary levels are activated; each group
		/// holds a single widget, and element 0 is the camera target.
		/// </summary>
		private Widget[][] kbUpgrades;
		/// <summary>
		/// Secondary level indices that unlock upgrades; only how many of them are activated
		/// matters, so if only level 5 is activated the count is 1 and group 0 is shown.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = new int[] { 2, 5 };

		#region setup
		protected override void SetupControls() {
			base.SetupControls();
			// The array must exist before the count below is used; the count is at most 2, the
			// array length, so indexing stays in bounds.
			kbUpgrades = new Widget[2][];
			kbUpgrades[0] = new[] { Root["KB_1_Upgrades_1"]};
			kbUpgrades[1] = new[] { Root["KB_1_Upgrades_2"] };

			// Example: levels 2 and 5 both activated gives 2, so groups 0 and 1 jump straight to
			// "Shown" with no camera flight.
			var numOfUpgrades = CalcNumberOfUpgrades();
			for (int i = 0; i < numOfUpgrades; i++ )
			 foreach (var upgrade in kbUpgrades[i]) upgrade.RunAnimation("Shown");
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup finishes before the Root lookups below; the rest repeats
			// SetupControls.
			yield return base.SetupControlsAsync();
			kbUpgrades = new Widget[2][];
			kbUpgrades[0] = new[] { Root["KB_1_Upgrades_1"] };
			kbUpgrades[1] = new[] { Root["KB_1_Upgrades_2"] };

			var numOfUpgrades = CalcNumberOfUpgrades(); 
			for (int i = 0; i < numOfUpgrades; i++)
				foreach (var upgrade in kbUpgrades[i]) upgrade.RunAnimation("Shown");
		}

		/// <summary>
		/// Counts listed indices that exist in cityData.SecondaryLevels and have Activated status;
		/// out-of-range indices are skipped, so the result is 0 to 2.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var ans = 0;
			foreach (var id in secondaryLevelsForKBUpgrades)
				if (id < cityData.SecondaryLevels.Count &&
					cityData.SecondaryLevels[id].Status == SecondaryLevelStatus.Activated)
					ans++;
			return ans;
		}
		#endregion

		#region events
		/// <summary>
		/// Queued as a task so the reveal can wait across frames without blocking the caller.
		/// </summary>
		protected override void OnCardActivated(int id, int level) {
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Only activation of a listed secondary level triggers a reveal.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) yield break;
			// Chosen before any waiting: the newly activated level is already counted, so count-1
			// is its group, e.g. activating 5 after 2 gives count 2 and group 1.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Waits two seconds first.
			yield return 2f;
			// Polls every frame until popups may show and no other camera flight is running.
			while (!CanShowPopups() || flyingToViewTarget) 
				yield return null;	
			// Converted into the space of map["Map"], which ZoomAndFlyTo takes.
			var pos = upgrade[0].CalcPositionInSpaceOf(map["Map"]);
			ZoomAndFlyTo(pos, -1.0f);
			while (flyingToViewTarget) yield return null;	
			// Setup snaps earlier groups with "Shown"; here the newly unlocked group plays "Show".
			foreach (var u in upgrade) u.RunAnimation("Show");
		}
		#endregion

		#region arrival
		/// <summary>
		/// Fixes the start position and flattens the tangents; the end point's position is left as
		/// the base set it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint) {
			startPoint.Position = new Lime.Vector2(-4.5f, 1.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}
		#endregion

		#region collectibles
		/// <summary>
		/// The instances are not kept here; each constructor is given this map as owner.
		/// </summary>
		protected override void CreateCollectibles() {
			new KyotoCookingHats(this);
			new KyotoHatThatched(this);
			new KyotoHairpins(this);
			new KyotoJapaneseMaples(this);
			new KyotoAprons(this);
			new KyotoRakusu(this);
			new KyotoCherryBranches(this);
			new KyotoChopsticks(this);
			new KyotoLotusFlowers(this);
			new KyotoUmbrellas(this);
		}

		/// <summary>
		/// The only collectible here based on ExtendedCollectible rather than a key building.
		/// </summary>
		class KyotoCookingHats : ExtendedCollectible {
			/// <summary>
			/// Static, so the flag is shared across instances and outlives a single map object.
			/// </summary>
			static bool characterIntroduced = false;

			protected override string GetCharacterRootWidgetName() {
				return "Level1-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible1";
			}

			protected override string GetInitialString() {
				return "[13740]Kyoto: Ramen Chef asks for cooking hats at level 1";
			}

			protected override string GetGoalString() {
				return "[13741]Kyoto: Collect all cooking hats";
			}

			/// <summary>
			/// The base gets true when the city already has levels or the character was introduced
			/// before; if the status is still Initial, the intro task is queued.
			/// </summary>
			public KyotoCookingHats(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
				if (status == CallbacksState.Initial) {
					m.tasks.Add(IntroduceTask());
				}
			}

			IEnumerator<object> IntroduceTask() {
				// Checks once per second, after an initial one-second wait, until this map is the
				// top dialog and m.camera is null.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the flag stays false, so the next construction can queue
				// the intro again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		class KyotoHatThatched : AfterBuildingCollectible {
			/// <summary>
			/// Key building indices used by these classes are 0, 1, 2, 4, 5, 6, 8, 9 and 10; 3 and
			/// 7 are not used.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() {
				return "Level11-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible2";
			}

			protected override string GetInitialString() {
				return "[13742]Kyoto: Zen Monk asks for Hat thatched at level 11";
			}

			protected override string GetGoalString() {
				return "[13743]Kyoto: Collect all Hat thatched";
			}

			/// <summary>
			/// Everything else, including when it appears, is left to AfterBuildingCollectible.
			/// </summary>
			public KyotoHatThatched(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoHairpins : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() {
				return "Level21-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible3";
			}

			protected override string GetInitialString() {
				return "[13744]Kyoto: Girl with a cherry twig asks for hairpins at level 21";
			}

			protected override string GetGoalString() {
				return "[13745]Kyoto: Collect all hairpins";
			}

			public KyotoHairpins(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoJapaneseMaples : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() {
				return "Level31-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible4";
			}

			protected override string GetInitialString() {
				return "[13746]Kyoto: Gardener asks for Japanese Maples at level 31";
			}

			protected override string GetGoalString() {
				return "[13747]Kyoto: Collect all Japanese Maples";
			}

			public KyotoJapaneseMaples(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoAprons : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() {
				return "Level51-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible5";
			}

			protected override string GetInitialString() {
				return "[13748]Kyoto: Ramen Chef asks for Aprons at level 51";
			}

			protected override string GetGoalString() {
				return "[13749]Kyoto: Collect all Aprons";
			}

			public KyotoAprons(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoRakusu : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() {
				return "Level61-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible6";
			}

			protected override string GetInitialString() {
				return "[13750]Kyoto: Zen Monk asks for Rakusu at level 61";
			}

			protected override string GetGoalString() {
				return "[13751]Kyoto: Collect all Rakusu";
			}

			public KyotoRakusu(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoCherryBranches : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() {
				return "Level71-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible7";
			}

			protected override string GetInitialString() {
				return "[13752]Kyoto: Girl with a cherry twig asks for cherry branches at level 71";
			}

			protected override string GetGoalString() {
				return "[13753]Kyoto: Collect all cherry branches";
			}

			public KyotoCherryBranches(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoChopsticks : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() {
				return "Level91-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible8";
			}

			protected override string GetInitialString() {
				return "[13754]Kyoto: Ramen Chef asks for chopsticks at level 91";
			}

			protected override string GetGoalString() {
				return "[13755]Kyoto: Collect all chopsticks";
			}

			public KyotoChopsticks(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoLotusFlowers : AfterBuildingCollectible {
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() {
				return "Level101-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible9";
			}

			protected override string GetInitialString() {
				return "[13756]Kyoto: Gardener asks for lotus flowers at level 101";
			}

			protected override string GetGoalString() {
				return "[13757]Kyoto: Collect all lotus flowers";
			}

			public KyotoLotusFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class KyotoUmbrellas : AfterBuildingCollectible {
			/// <summary>
			/// Highest key building index among these collectibles.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() {
				return "Level111-Collectible";
			}

			public override string GetDialogMarkerName() {
				return "KyotoCollectible10";
			}

			protected override string GetInitialString() {
				return "[13758]Kyoto: Girl with a cherry twig asks for umbrellas at level 111";
			}

			protected override string GetGoalString() {
				return "[13759]Kyoto: Collect all umbrellas";
			}

			public KyotoUmbrellas(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		#endregion
	}
}
