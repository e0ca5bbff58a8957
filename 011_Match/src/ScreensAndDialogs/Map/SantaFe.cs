/*
 * Describes one city map: ten collectibles, each naming a character widget, a dialog marker and
 * two localized strings, plus four key-building upgrade widgets on the map. An upgrade widget
 * becomes visible for each secondary level that is activated among a fixed set of four.
 * SetupControlsAsync shows the earned upgrades at once when the map loads. When a card from that
 * set is activated later, a task waits for the map to be free, flies the camera to the newest
 * upgrade and plays its show animation. Both paths derive the visible count from
 * CalcNumberOfUpgrades, so they stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using TravelMatch.Types.Configs;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	public class SantaFe : Map
	{
		/// <summary>
		/// Mirrors the first collectible of the other city maps: it is unlocked immediately and
		/// plays a one-time character intro, but it passes no metadata config.
		/// </summary>
		class SantaFeCollectFlyers : ExtendedCollectible
		{
			// Exclude the intro if we played another city previously
			private static bool characterIntroduced = false;

			/// <summary>
			/// Each collectible names its character widget after the level where it asks for items;
			/// the number in the widget name matches the level cited in its strings.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible1";

			protected override string GetInitialString() => "[12049]SantaFe: Indian Pueblo artist asks for Collect flyers at level 1";

			protected override string GetGoalString() => "[12050]SantaFe: Collect all Collect flyers";

			/// <summary>
			/// Waits in one-second steps until this map is the top dialog and the camera has no
			/// target, then introduces the character unless the map is closing.
			/// </summary>
			private System.Collections.Generic.IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);

				if (!m.closing)
				{
					// Static state, shared by every instance in the process, so a later visit to
					// an unplayed city can skip the intro.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}

			/// <summary>
			/// The unlock argument is true when the city already has levels or the intro already
			/// ran; only an unlocked collectible schedules the intro.
			/// </summary>
			public SantaFeCollectFlyers(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// We run task on unlocked map only
				if (status == CollectibleStatus.Unlocked) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}
		}

		/// <summary>
		/// Uses the two-argument base constructor, so unlike the other city's collectibles it
		/// passes no metadata config and relies on the overrides below for its names and strings.
		/// </summary>
		class SantaFeYogaMats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible2";

			protected override string GetInitialString() => "[12051]SantaFe: Yoga Enthusiast asks for yoga mats at level 11";

			protected override string GetGoalString() => "[12052]SantaFe: Collect all yoga mats";

			public SantaFeYogaMats(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class SantaFeCollectAdobeBricks : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible3";

			protected override string GetInitialString() => "[12053]SantaFe: Adobe builder asks for Collect adobe bricks at level 21";

			protected override string GetGoalString() => "[12054]SantaFe: Collect all Collect adobe bricks";

			public SantaFeCollectAdobeBricks(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
					
				)
			{
			}
		}

		class SantaFeDrawingEasels : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible4";

			protected override string GetInitialString() => "[12055]SantaFe: Southwestern landscape painter asks for drawing easels at level 31";

			protected override string GetGoalString() => "[12056]SantaFe: Collect all drawing easels";

			public SantaFeDrawingEasels(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
				)
			{
			}
		}

		class SantaFeCollectSplintBasket : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4; //< pay attention, nonconsecutive number

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible5";

			protected override string GetInitialString() => "[12057]SantaFe: Indian Pueblo artist asks for Collect splint basket at level 51";

			protected override string GetGoalString() => "[12058]SantaFe: Collect all Collect splint basket";

			public SantaFeCollectSplintBasket(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
				)
			{
			}
		}

		class SantaFeTowels : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;
			
			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible6";

			protected override string GetInitialString() => "[12059]SantaFe: Yoga Enthusiast asks for towels at level 61";

			protected override string GetGoalString() => "[12060]SantaFe: Collect all towels";

			public SantaFeTowels(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
				)
			{
			}
		}

		class SantaFeCollectTrowels : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;
			
			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible7";

			protected override string GetInitialString() => "[12061]SantaFe: Adobe builder asks for Collect trowels at level 71";

			protected override string GetGoalString() => "[12062]SantaFe: Collect all Collect trowels";

			public SantaFeCollectTrowels(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
				)
			{
			}
		}

		class SantaFeCollectPendants : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 8; //< pay attention, nonconsecutive number

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible8";

			protected override string GetInitialString() => "[12063]SantaFe: Indian Pueblo artist asks for Collect pendants at level 91";

			protected override string GetGoalString() => "[12064]SantaFe: Collect all Collect pendants";

			public SantaFeCollectPendants(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
					
				)
			{
			}
		}

		class SantaFePaintBrushes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9; 
			
			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible9";

			protected override string GetInitialString() => "[12065]SantaFe: Southwestern landscape painter asks for paint brushes at level 101";

			protected override string GetGoalString() => "[12066]SantaFe: Collect all paint brushes";

			public SantaFePaintBrushes(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
					
				)
			{
			}
		}

		class SantaFeCollectCanvas : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 10; 
			
			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "SantaFeCollectible10";

			protected override string GetInitialString() => "[12067]SantaFe: Southwestern landscape painter asks for Collect canvas at level 111";

			protected override string GetGoalString() => "[12068]SantaFe: Collect all Collect canvas";

			public SantaFeCollectCanvas(Map owner) : base(
					owner, AppearsAfterKeyBuildingId
					
				)
			{
			}
		}

		/// <summary>
		/// Filled in order 1_Counters, 2_Carpets, 3_Billboards, 4_People; its index is the count of
		/// earned upgrades, not the id of the secondary level.
		/// </summary>
		private Widget[] kbUpgrades;
		/// <summary>
		/// Secondary-level ids that grant an upgrade; there are four of them, matching the four
		/// widgets, so the count from CalcNumberOfUpgrades never exceeds the array length.
		/// </summary>
		private int[] secondaryLevelsForKBUpgrades = { 1, 2, 3, 7 };

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// Base setup must finish first because the widget lookups below need Root to be
			// populated.
			yield return base.SetupControlsAsync();
			kbUpgrades = new[] {
				Root["1_Counters"],
				Root["2_Carpets"],
				Root["3_Billboards"],
				Root["4_People"]
			};
			// Plays the static shown state on the first n widgets so upgrades earned earlier
			// appear without fly-to or show animation.
			var n = CalcNumberOfUpgrades();
			for (var i = 0; i < n; i++) {
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts listed ids whose secondary level exists and is activated. For example, if ids 1
		/// and 7 are activated and 2 and 3 are not, it returns 2, so Counters and Carpets show even
		/// though id 7 was earned. Ids at or past SecondaryLevels.Count are skipped instead of
		/// indexing out of range.
		/// </summary>
		private int CalcNumberOfUpgrades()
		{
			var n = 0;
			foreach (int id in secondaryLevelsForKBUpgrades) {
				// The bound check comes first so the list indexer is not reached for a level that
				// is not there.
				if (id < cityData.SecondaryLevels.Count
					&& cityData.SecondaryLevels[id].Status == SecondaryLevelStatus.Activated
				) {
					n++;
				}
			}
			return n;
		}

		/// <summary>
		/// Work is deferred to a task so the camera flight and waits happen over later frames
		/// instead of inside the activation callback.
		/// </summary>
		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Cards outside the upgrade set produce no map change.
			if (!secondaryLevelsForKBUpgrades.Contains(id)) {
				yield break;
			}
			// Assumes the card being activated is already counted as Activated, so the newest
			// upgrade is the last of the counted ones; the widget is chosen before the delay.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// A two-second pause before any camera work starts.
			yield return 2.0f;
			// Waits until popups are allowed and any earlier camera flight is done, so this fly-to
			// does not cut into another one.
			while (!CanShowPopups() || IsCameraFlyingToViewTarget) {
				yield return null;
			}
			// The target position is converted into the Map widget's space, which ZoomAndFlyTo is
			// given as its coordinate input.
			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));
			while (IsCameraFlyingToViewTarget) {
				yield return null;
			}
			// Plays Show, unlike the static Shown used at load, once the camera has reached the
			// widget.
			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Zero tangent angle and weight give the arrival curve no bend at the start; the end point
		/// gets only an angle and keeps its own position.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			// SantaFeAirportPlane
			startPoint.Position = new Vector2(3f, 4f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			// Airport
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Created in the order of their dialog markers, 1 through 10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new SantaFeCollectFlyers(this);
			new SantaFeYogaMats(this);
			new SantaFeCollectAdobeBricks(this);
			new SantaFeDrawingEasels(this);
			new SantaFeCollectSplintBasket(this);
			new SantaFeTowels(this);
			new SantaFeCollectTrowels(this);
			new SantaFeCollectPendants(this);
			new SantaFePaintBrushes(this);
			new SantaFeCollectCanvas(this);
		}
	}
}
