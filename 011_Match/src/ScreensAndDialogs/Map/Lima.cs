/*
 * Sets up the Lima map: where the arrival spline starts, ten collectible quests, and four
 * key-building upgrade widgets tied to chosen secondary levels. During SetupControlsAsync the
 * llama inside the rig widget starts its "Start" animation whatever the progress. That method then
 * plays "Shown" on as many upgrades as there are activated listed secondary levels. After a card
 * activation, a queued task handles listed levels. It picks the upgrade matching the new count,
 * waits two seconds and until popups are allowed with the camera free, flies to the upgrade and
 * plays "Show". The first quest introduces its character once through a static flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
	public class Lima : Map
	{
		/// <summary>
		/// Indexes into cityData.SecondaryLevels, one per upgrade widget in kbUpgrades; the two
		/// arrays must stay the same length, four here.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = {
			1,
			6,
			9,
			18,
		};

		/// <summary>
		/// Ordered by unlock count: the first activated listed level reveals element 0, the second
		/// reveals element 1, whichever ids they are.
		/// </summary>
		Widget[] kbUpgrades;

		/// <summary>
		/// Only the start point's position and its tangent angle and weight are set here, plus the
		/// end point's tangent angle; the end point's position stays as the caller gave it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-1f, -2f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// Ten collectibles are constructed in quest order with this map as owner; none of the
		/// instances is kept in a field here.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new LimaGoldPlates(this);
			new LimaHats(this);
			new LimaFrames(this);
			new LimaSkeinsOfWool(this);
			new LimaPendants(this);
			new LimaWoodenBowls(this);
			new LimaButtons(this);
			new LimaPieces(this);
			new LimaStones(this);
			new LimaBowls(this);
		}

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup finishes first so Root can resolve the named widgets.
			yield return base.SetupControlsAsync();
			kbUpgrades = new[] {
				Root["1_Shelter"],
				Root["2_Food"],
				Root["3_Llama"],
				Root["4_Rig"],
			};
			// Played on every setup, whether or not the rig upgrade itself is unlocked.
			Root["4_Rig/Llama"].RunAnimation("Start");
			// Already unlocked upgrades jump to "Shown" with no camera flight; with levels 1 and 9
			// activated, num is 2 and elements 0 and 1 are shown.
			var num = CalcNumberOfUpgrades();
			for (var i = 0; i < num; ++i)
			{
				kbUpgrades[i].RunAnimation("Shown");
			}
		}

		/// <summary>
		/// Counts listed ids that exist in cityData.SecondaryLevels and are Activated; with 10
		/// secondary levels, id 18 is skipped, so the result is at most 3.
		/// </summary>
		int CalcNumberOfUpgrades()
		{
			var num = 0;
			foreach (var id in secondaryLevelsForKBUpgrades)
			{
				if (id < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[id].Status == SecondaryLevelStatus.Activated)
				{
					++num;
				}
			}
			return num;
		}

		/// <summary>
		/// Every card activation queues the task; only the id is used to decide, and isFree is
		/// ignored.
		/// </summary>
		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Cards not in the upgrade list end the task immediately.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
			{
				yield break;
			}
			// Picked before the waits, from a count that already includes this activation;
			// activating level 18 first still reveals "1_Shelter", because the count is 1.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Wait 2 seconds after closing the secondary level dialog
			yield return 2f;
			// Checks every update until popups are allowed and any earlier camera flight has
			// ended.
			while (!CanShowPopups() || IsCameraFlyingToViewTarget)
			{
				yield return null;
			}
			// Animate KB upgrade appearance
			ZoomAndFlyTo(
				upgrade.CalcPositionInSpaceOf(map["Map"])
			);
			// "Show" starts only once the camera has arrived, so the reveal plays while the
			// upgrade is on screen.
			while (IsCameraFlyingToViewTarget)
			{
				yield return null;
			}
			upgrade.RunAnimation("Show");
		}

		#region Collectibles

		class LimaGoldPlates : ExtendedCollectible
		{
			/// <summary>
			/// Static, so all instances share it; after one introduction, new instances pass true
			/// to the base even when cityData.Levels is empty.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			/// <summary>
			/// Dialog marker names are numbered 1 to 10 in quest order.
			/// </summary>
			public override string GetDialogMarkerName() => "LimaCollectible1";

			protected override string GetInitialString() => "[11503]Lima: Incas Princess asks for gold plates at level 1";

			protected override string GetGoalString() => "[11504]Lima: Collect all gold plates";

			/// <summary>
			/// The base gets true when cityData.Levels has any entry or the character was
			/// introduced; the task is queued only if status is Introducing after the base
			/// constructor runs.
			/// </summary>
			public LimaGoldPlates(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Introducing)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Checks once per second, since each float yield waits that many seconds, until the
			/// map is the top dialog and the camera has no target widget; if the map is closing by
			/// then, it ends without setting the flag.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				if (m.closing)
				{
					yield break;
				}
				// Set before IntroduceCharacter, so instances constructed later queue no
				// introduction.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class LimaHats : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base constructor, which decides when the quest appears; ids on this
			/// map are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible2";

			protected override string GetInitialString() => "[11505]Lima: Older Peruvian gentleman asks for hats at level 11";

			protected override string GetGoalString() => "[11506]Lima: Collect all hats";

			public LimaHats(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaFrames : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible3";

			protected override string GetInitialString() => "[11507]Lima: Museum director asks for frames at level 21";

			protected override string GetGoalString() => "[11508]Lima: Collect all frames";

			public LimaFrames(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaSkeinsOfWool : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible4";

			protected override string GetInitialString() => "[11509]Lima: Indian Boy asks for skeins of wool at level 31";

			protected override string GetGoalString() => "[11510]Lima: Collect all skeins of wool";

			public LimaSkeinsOfWool(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaPendants : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 2 to 4; key building 3 has no quest on this map.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible5";

			protected override string GetInitialString() => "[11511]Lima: Incas Princess asks for pendants at level 51";

			protected override string GetGoalString() => "[11512]Lima: Collect all pendants";

			public LimaPendants(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaWoodenBowls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible6";

			protected override string GetInitialString() => "[11513]Lima: Older Peruvian gentleman asks for wooden bowls at level 61";

			protected override string GetGoalString() => "[11514]Lima: Collect all wooden bowls";

			public LimaWoodenBowls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaButtons : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible7";

			protected override string GetInitialString() => "[11515]Lima: Indian Boy asks for buttons at level 71";

			protected override string GetGoalString() => "[11516]Lima: Collect all buttons";

			public LimaButtons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaPieces : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 6 to 8; key building 7 has no quest on this map.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible8";

			protected override string GetInitialString() => "[11517]Lima: Museum director asks for pieces at level 91";

			protected override string GetGoalString() => "[11518]Lima: Collect all pieces";

			public LimaPieces(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaStones : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible9";

			protected override string GetInitialString() => "[11519]Lima: Indian Boy asks for stones at level 101";

			protected override string GetGoalString() => "[11520]Lima: Collect all stones";

			public LimaStones(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class LimaBowls : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest key building id on this map, for the tenth quest.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "LimaCollectible10";

			protected override string GetInitialString() => "[11521]Lima: Older Peruvian gentleman asks for bowls at level 111";

			protected override string GetGoalString() => "[11522]Lima: Collect all bowls";

			public LimaBowls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		#endregion
	}
}
