/*
 * Sets up the Milan city map. Besides the shared map behavior, it reveals up to three key-building
 * upgrade widgets, one per activated secondary level in a fixed index list, and creates ten
 * collectible characters. Setup puts already earned upgrades straight into their shown state. A
 * card activation whose id is in the list queues a task that waits for popups and the camera,
 * flies there and animates the newest upgrade. Both paths choose widgets by the count from
 * CalcNumberOfUpgrades.
 */
using System;
using Lime;
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{
	public class Milan : Match.ScreensAndDialogs.Map.Map
	{
		/// <summary>
		/// Secondary-level indices that earn upgrades. The number activated, not which ones,
		/// decides how many kbUpgrades widgets show, so this list must not outgrow that array.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = { 1, 4, 8 };
		/// <summary>
		/// Upgrade widgets in reveal order, filled only in SetupControlsAsync and null before it.
		/// </summary>
		private Widget[] kbUpgrades;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup finishes first; the upgrade widgets are looked up under Root only
			// afterwards.
			yield return base.SetupControlsAsync();
			kbUpgrades = new Widget[]
			{
				Root["KB_1_Upgrades_1"],
				Root["KB_1_Upgrades_2"],
				Root["KB_1_Upgrades_3"],
			};
			// Already earned upgrades jump to Shown without a camera move; for example, one
			// activated level shows KB_1_Upgrades_1 alone.
			var max = CalcNumberOfUpgrades();
			for (var i = 0; i < max; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts listed indices that exist in SecondaryLevels and are Activated, skipping any
		/// index past the end. With 5 secondary levels where 1 and 4 are activated, index 8 is
		/// ignored and the result is 2; the range is 0 to 3.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var ret = 0;
			foreach (var sa in secondaryLevelsForKBUpgrades) {
				if (sa < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[sa].Status == SecondaryLevelStatus.Activated) {
					ret++;
				}
			}
			return ret;
		}

		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			// Queued as a task on Root so the waits and the camera flight run over later frames.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Any card id outside the upgrade list ends the task with no reveal.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// Relies on this card's level already being Activated, so the count includes it: a
			// second activation gives 2 and selects kbUpgrades[1].
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// A two-second pause, then per-frame checks until popups are allowed and no camera
			// flight is under way.
			yield return 2f;
			while (!CanShowPopups() || IsCameraFlyingToViewTarget) {
				yield return null;
			}
			// Flies to the upgrade's position expressed in the Map widget's space, then waits for
			// the flight to end before playing Show.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (IsCameraFlyingToViewTarget) {
				yield return null;
			}
			upgrade.RunAnimation("Show");
		}

		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// The start point gets a position and zero tangent angle and weight; the end point
			// only has its tangent angle zeroed.
			startPoint.Position = new Vector2(-12, -2);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Each collectible is constructed with this map as owner; no reference is kept here.
			new MilanFabricBolts(this);
			new MilanVariants(this);
			new MilanShoeLasts(this);
			new MilanDesignSketches(this);
			new MilanBunchesOfFlowers(this);
			new MilanFashionShoes(this);
			new MilanGlasses(this);
			new MilanHairClips(this);
			new MilanToolKits(this);
			new MilanShoppingBags(this);
		}

		/// <summary>
		/// The first collectible is tied to level 1 instead of a key building and may queue its own
		/// introduction from the constructor.
		/// </summary>
		class MilanFabricBolts : ExtendedCollectible
		{
			/// <summary>
			/// Static, so shared across all instances; once it is true, later constructions pass
			/// true to the base.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible1";
			protected override string GetInitialString() => "[13401]Milan: Clothes Designer asks for fabric bolts at level 1";
			protected override string GetGoalString() => "[13402]Milan: Collect all fabric bolts";

			/// <summary>
			/// The base receives true if the city has any levels or the intro already ran.
			/// IntroduceTask is queued only when the status comes out as ReadyForIntroduction.
			/// </summary>
			public MilanFabricBolts(Match.ScreensAndDialogs.Map.Map owner) : base(
				owner, owner.cityData.Levels.Count > 0 || characterIntroduced
			)
			{
				if (status == Status.ReadyForIntroduction) {
					m.Root.Tasks.Add(new Func<IEnumerator<object>>(IntroduceTask));
				}
			}

			/// <summary>
			/// Waits at least one second, then rechecks each second until the map is the top dialog
			/// with no camera target. If the map is closing, the flag stays false and nothing is
			/// introduced.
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

		/// <summary>
		/// The remaining collectibles differ only in the key-building id given to the base, the
		/// Level widget name, the marker and the strings; their ids are 0, 1, 2, 4, 5, 6, 8, 9 and
		/// 10.
		/// </summary>
		class MilanVariants : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible2";
			protected override string GetInitialString() => "[13403]Milan: Shopaholic asks for variants at level 11";
			protected override string GetGoalString() => "[13404]Milan: Collect all variants";
			public MilanVariants(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanShoeLasts : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible3";
			protected override string GetInitialString() => "[13405]Milan: Cordwainer asks for shoe lasts at level 21";
			protected override string GetGoalString() => "[13406]Milan: Collect all shoe lasts";
			public MilanShoeLasts(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanBunchesOfFlowers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible4";
			protected override string GetInitialString() => "[13407]Milan: Clothes Designer asks for design sketches at level 31";
			protected override string GetGoalString() => "[13408]Milan: Collect all design sketches";
			public MilanBunchesOfFlowers(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanDesignSketches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible5";
			protected override string GetInitialString() => "[13409]Milan: Opera diva asks for bunches of flowers at level 51";
			protected override string GetGoalString() => "[13410]Milan: Collect all bunches of flowers";
			public MilanDesignSketches(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanFashionShoes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible6";
			protected override string GetInitialString() => "[13411]Milan: Shopaholic asks for fashion shoes at level 61";
			protected override string GetGoalString() => "[13412]Milan: Collect all fashion shoes";
			public MilanFashionShoes(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanGlasses : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible7";
			protected override string GetInitialString() => "[13413]Milan: Cordwainer asks for glasses at level 71";
			protected override string GetGoalString() => "[13414]Milan: Collect all glasses";
			public MilanGlasses(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanHairClips : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible8";
			protected override string GetInitialString() => "[13415]Milan: Opera diva asks for hair clips at level 91";
			protected override string GetGoalString() => "[13416]Milan: Collect all hair clips";
			public MilanHairClips(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanToolKits : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible9";
			protected override string GetInitialString() => "[13417]Milan: Cordwainer asks for tool kits at level 101";
			protected override string GetGoalString() => "[13418]Milan: Collect all tool kits";
			public MilanToolKits(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MilanShoppingBags : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "MilanCollectible10";
			protected override string GetInitialString() => "[13419]Milan: Shopaholic asks for shopping bags at level 111";
			protected override string GetGoalString() => "[13420]Milan: Collect all shopping bags";
			public MilanShoppingBags(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
