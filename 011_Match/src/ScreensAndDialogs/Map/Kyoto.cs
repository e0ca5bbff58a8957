/*
 * Sets up the Kyoto map: where the arrival spline starts, ten collectible quests, and key-building
 * upgrade widgets that appear as chosen secondary levels get activated. SetupControlsAsync first
 * counts the activated secondary levels among those listed and plays "Shown" on that many upgrade
 * groups. Later, each card activation queues a task. For a listed level, that task picks the group
 * matching the new count, waits for popups to be allowed and the camera to be free, flies the
 * camera to the group and plays "Show" on it. The first quest can introduce its character once
 * through a static flag; the other nine differ only in names, strings and key building id.
 */
using System;
using System.Collections.Generic;
using Lime;
using Yuzu;
using TravelMatch.Types;
using TravelMatch.Types.Configs;
using System.Linq;

namespace Match.ScreensAndDialogs.Map
{
	public class Kyoto : Map
	{
		/// <summary>
		/// Indexes into cityData.SecondaryLevels; each activated one listed here unlocks one
		/// upgrade group, so this array and kbUpgrades must stay the same length.
		/// </summary>
		int[] secondaryLevelsForKBUpgrades = {
			2,
			5,
		};

		/// <summary>
		/// Each entry is a group of widgets animated together; entries are ordered by unlock count,
		/// not by secondary level id.
		/// </summary>
		Widget[][] kbUpgrades;

		protected override IEnumerator<object> SetupControlsAsync()
		{
			// The base setup runs to completion first, since Root must be ready before the upgrade
			// widgets are looked up.
			yield return base.SetupControlsAsync();
			kbUpgrades = new[] {
				new[] { Root["KB_1_Upgrades_1"] },
				new[] { Root["KB_1_Upgrades_2"] },
			};
			// Groups that are already unlocked play "Shown" without a camera flight; for example,
			// with only level 5 activated num is 1, so the first group is shown.
			var num = CalcNumberOfUpgrades();
			for (var i = 0; i < num; ++i)
			{
				foreach (var node in kbUpgrades[i])
				{
					node.RunAnimation("Shown");
				}
			}
		}

		/// <summary>
		/// Counts listed ids whose secondary level exists and is Activated; ids beyond the list
		/// length are skipped, so with 3 secondary levels id 5 never counts and the result is at
		/// most 1.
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
		/// Runs for every card activation; the task decides whether the id matters, and the level
		/// and isFree values are not used here.
		/// </summary>
		protected override void OnCardActivated(int id, int level, bool isFree)
		{
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Cards outside the upgrade list end the task at once.
			if (!secondaryLevelsForKBUpgrades.Contains(id))
			{
				yield break;
			}
			// Chosen before the waits, from the count that already includes this activation;
			// because the choice is by count, activating level 5 before level 2 still reveals
			// group 0 first.
			var upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
			// Wait 2 seconds after closing the secondary level dialog
			yield return 2f;
			// Checks every update until popups may be shown and no earlier camera flight is still
			// running.
			while (!CanShowPopups() || IsCameraFlyingToViewTarget)
			{
				yield return null;
			}
			// Animate KB upgrade appearance
			ZoomAndFlyTo(
				upgrade[0].CalcPositionInSpaceOf(map["Map"])
			);
			// "Show" starts only after the flight ends, so the reveal plays while the group is in
			// view.
			while (IsCameraFlyingToViewTarget)
			{
				yield return null;
			}
			// Every widget in the group gets the same animation.
			foreach (var node in upgrade)
			{
				node.RunAnimation("Show");
			}
		}

		/// <summary>
		/// Only the start point's position and its tangent angle and weight are set here, plus the
		/// end point's tangent angle; the end point's position stays as the caller gave it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-4.5f, 1.5f);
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

		#region Collectibles

		class KyotoCookingHats : ExtendedCollectible
		{
			/// <summary>
			/// Static, so it is shared by all instances; after one introduction, new instances pass
			/// true to the base even with an empty cityData.Levels.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			/// <summary>
			/// Unlike the KualaLumpur quests, each Kyoto quest also overrides the dialog marker
			/// name, numbered 1 to 10 in quest order.
			/// </summary>
			public override string GetDialogMarkerName() => "KyotoCollectible1";

			protected override string GetInitialString() => "[13740]Kyoto: Ramen Chef asks for cooking hats at level 1";

			protected override string GetGoalString() => "[13741]Kyoto: Collect all cooking hats";

			/// <summary>
			/// The base gets true when cityData.Levels has any entry or the character was
			/// introduced; the task is queued only if status is Introducing afterwards.
			/// </summary>
			public KyotoCookingHats(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Introducing)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Checks once per second, since each float yield waits that many seconds, until the
			/// map is the top dialog and the camera has no target widget; if the map is closing by
			/// then, it stops without setting the flag.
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
				// Set before IntroduceCharacter, so any instance created later skips queuing the
				// task.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		class KyotoHatThatched : AfterBuildingCollectible
		{
			/// <summary>
			/// Passed to the base constructor, which decides when the quest appears; ids on this
			/// map are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible2";

			protected override string GetInitialString() => "[13742]Kyoto: Zen Monk asks for Hat thatched at level 11";

			protected override string GetGoalString() => "[13743]Kyoto: Collect all Hat thatched";

			public KyotoHatThatched(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoHairpins : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible3";

			protected override string GetInitialString() => "[13744]Kyoto: Girl with a cherry twig asks for hairpins at level 21";

			protected override string GetGoalString() => "[13745]Kyoto: Collect all hairpins";

			public KyotoHairpins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoJapaneseMaples : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible4";

			protected override string GetInitialString() => "[13746]Kyoto: Gardener asks for Japanese Maples at level 31";

			protected override string GetGoalString() => "[13747]Kyoto: Collect all Japanese Maples";

			public KyotoJapaneseMaples(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoAprons : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 2 to 4; key building 3 has no quest here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible5";

			protected override string GetInitialString() => "[13748]Kyoto: Ramen Chef asks for Aprons at level 51";

			protected override string GetGoalString() => "[13749]Kyoto: Collect all Aprons";

			public KyotoAprons(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoRakusu : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible6";

			protected override string GetInitialString() => "[13750]Kyoto: Zen Monk asks for Rakusu at level 61";

			protected override string GetGoalString() => "[13751]Kyoto: Collect all Rakusu";

			public KyotoRakusu(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoCherryBranches : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible7";

			protected override string GetInitialString() => "[13752]Kyoto: Girl with a cherry twig asks for cherry branches at level 71";

			protected override string GetGoalString() => "[13753]Kyoto: Collect all cherry branches";

			public KyotoCherryBranches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoChopsticks : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 6 to 8; key building 7 has no quest here.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible8";

			protected override string GetInitialString() => "[13754]Kyoto: Ramen Chef asks for chopsticks at level 91";

			protected override string GetGoalString() => "[13755]Kyoto: Collect all chopsticks";

			public KyotoChopsticks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoLotusFlowers : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible9";

			protected override string GetInitialString() => "[13756]Kyoto: Gardener asks for lotus flowers at level 101";

			protected override string GetGoalString() => "[13757]Kyoto: Collect all lotus flowers";

			public KyotoLotusFlowers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KyotoUmbrellas : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest key building id on this map, for the tenth quest.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "KyotoCollectible10";

			protected override string GetInitialString() => "[13758]Kyoto: Girl with a cherry twig asks for umbrellas at level 111";

			protected override string GetGoalString() => "[13759]Kyoto: Collect all umbrellas";

			public KyotoUmbrellas(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		#endregion
	}
}
