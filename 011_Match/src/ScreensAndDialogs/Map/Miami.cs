/*
 * Sets up the Miami city map. On top of the shared map behavior, it reveals up to four
 * key-building upgrade widgets, one per activated secondary level from a fixed index list, and
 * creates ten collectible characters. SetupControlsAsync switches upgrades that are already earned
 * straight to their shown state. OnCardActivated queues a task that waits for popups and the
 * camera, flies to the newest upgrade and animates it. Both paths pick widgets by the count from
 * CalcNumberOfUpgrades, so the index list and the widget array must stay in step.
 */
using System;
using Lime;
using System.Collections.Generic;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{
	public class Miami : Match.ScreensAndDialogs.Map.Map
	{
		/// <summary>
		/// Indices into cityData.SecondaryLevels whose activation earns an upgrade. How many of
		/// them are activated, not which ones, decides how many widgets in kbUpgrades are shown, so
		/// this list may not hold more entries than kbUpgrades has widgets.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = { 1, 4, 7, 10 };
		/// <summary>
		/// Upgrade widgets in reveal order. This stays null until SetupControlsAsync fills it, so
		/// AfterCardActivatedTask depends on setup having run.
		/// </summary>
		private Widget[] kbUpgrades;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Runs the base map setup to completion before the upgrade widgets are looked up under
			// Root.
			yield return base.SetupControlsAsync();
			kbUpgrades = new Widget[]
			{
				Root["Upgrade_1"],
				Root["Upgrade_2"],
				Root["Upgrade_3"],
				Root["Upgrade_4"],
			};
			// Earned upgrades go straight to Shown with no camera move; for example, two activated
			// levels show Upgrade_1 and Upgrade_2 only.
			var max = CalcNumberOfUpgrades();
			for (var i = 0; i < max; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts listed indices that exist in SecondaryLevels and are Activated; out-of-range
		/// indices are skipped instead of throwing. With 8 secondary levels where 1 and 4 are
		/// activated, index 10 is ignored and the result is 2; the range is 0 to 4.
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
			// The reveal runs as a task on Root, so waiting and animation happen over later frames
			// without blocking this callback.
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Only card ids in the upgrade list lead to a reveal; any other id ends the task at
			// once.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// Picks the newest upgrade by the current count, which relies on this card's level
			// already counting as Activated: a third activation gives 3 and selects kbUpgrades[2].
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// A two-second pause, then one check per frame until popups may be shown and no camera
			// flight is running.
			yield return 2f;
			while (!CanShowPopups() || IsCameraFlyingToViewTarget) {
				yield return null;
			}
			// The camera target is the upgrade's position converted into the space of the Map
			// widget. Show plays only after that flight ends.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (IsCameraFlyingToViewTarget) {
				yield return null;
			}
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Only the start point gets a position, zero tangent angle and zero weight; the end point
		/// keeps its position and gets a zero angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1.2f, -0.4f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Each collectible gets this map as owner; the created objects are not stored here.
			new MiamiCanvases(this);
			new MiamiWakeboards(this);
			new MiamiSunscreenTubes(this);
			new MiamiEvaluationKit(this);
			new MiamiMakeupKit(this);
			new Miami10Sails(this);
			new MiamiBeachCocktails(this);
			new MiamiCubanLinkBracelets(this);
			new MiamiAmericanRedCross(this);
			new MiamiPairsOfClutches(this);
		}

		/// <summary>
		/// The first collectible is tied to level 1 rather than to a key building, and it may queue
		/// its own introduction from the constructor.
		/// </summary>
		class MiamiCanvases : ExtendedCollectible
		{
			/// <summary>
			/// Static, so shared by every instance of this class. Once set, later constructions
			/// pass true to the base even if the city has no levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible1";
			protected override string GetInitialString() => "[13014]Miami: Art Expert asks for canvases at level 1";
			protected override string GetGoalString() => "[13015]Miami: Collect all canvases";

			/// <summary>
			/// The base receives true when the city already has levels or the character was
			/// introduced before. The intro task is queued only if the resulting status is
			/// ReadyForIntroduction.
			/// </summary>
			public MiamiCanvases(Match.ScreensAndDialogs.Map.Map owner) : base(
				owner, owner.cityData.Levels.Count > 0 || characterIntroduced
			)
			{
				if (status == Status.ReadyForIntroduction) {
					m.Root.Tasks.Add(new Func<IEnumerator<object>>(IntroduceTask));
				}
			}

			/// <summary>
			/// Waits at least one second, then rechecks each second until the map is the top dialog
			/// and the camera has no target widget. A closing map skips the introduction and leaves
			/// the flag false.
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
		/// The remaining collectibles differ only in the key-building id passed to the base, the
		/// Level widget name, the marker and the strings; their ids are 0, 1, 2, 4, 5, 6, 8, 9 and
		/// 10.
		/// </summary>
		class MiamiWakeboards : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible2";
			protected override string GetInitialString() => "[13016]Miami: Kite surfer asks for wakeboards at level 11";
			protected override string GetGoalString() => "[13017]Miami: Collect all wakeboards";
			public MiamiWakeboards(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiSunscreenTubes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible3";
			protected override string GetInitialString() => "[13018]Miami: Beachgoer asks for sunscreen tubes at level 21";
			protected override string GetGoalString() => "[13019]Miami: Collect all sunscreen tubes";
			public MiamiSunscreenTubes(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiEvaluationKit : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible4";
			protected override string GetInitialString() => "[13020]Miami: Art Expert asks for Evaluation kit at level 31";
			protected override string GetGoalString() => "[13021]Miami: Collect all Evaluation kit";
			public MiamiEvaluationKit(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiMakeupKit : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible5";
			protected override string GetInitialString() => "[13022]Miami: South Beach Party goer asks for makeup kit at level 51";
			protected override string GetGoalString() => "[13023]Miami: Collect all makeup kit";
			public MiamiMakeupKit(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class Miami10Sails : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible6";
			protected override string GetInitialString() => "[13024]Miami: Kite surfer asks for 10 sails at level 61";
			protected override string GetGoalString() => "[13025]Miami: Collect all 10 sails";
			public Miami10Sails(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiBeachCocktails : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible7";
			protected override string GetInitialString() => "[13026]Miami: Beachgoer asks for beach cocktails at level 71";
			protected override string GetGoalString() => "[13027]Miami: Collect all beach cocktails";
			public MiamiBeachCocktails(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiCubanLinkBracelets : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible8";
			protected override string GetInitialString() => "[13028]Miami: South Beach Party goer asks for cuban link bracelets at level 91";
			protected override string GetGoalString() => "[13029]Miami: Collect all cuban link bracelets";
			public MiamiCubanLinkBracelets(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiAmericanRedCross : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible9";
			protected override string GetInitialString() => "[13030]Miami: Lifeguard asks for american red cross at level 101";
			protected override string GetGoalString() => "[13031]Miami: Collect all american red cross";
			public MiamiAmericanRedCross(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MiamiPairsOfClutches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
			public override string GetDialogMarkerName() => "MiamiCollectible10";
			protected override string GetInitialString() => "[13032]Miami: South Beach Party goer asks for pairs of clutches at level 111";
			protected override string GetGoalString() => "[13033]Miami: Collect all pairs of clutches";
			public MiamiPairsOfClutches(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
