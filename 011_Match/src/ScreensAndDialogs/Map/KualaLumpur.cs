/*
 * Sets up the KualaLumpur map: where the arrival spline starts and the ten collectible quests the
 * map creates. The first quest derives from ExtendedCollectible. When its status comes out as
 * Introducing, it queues a task that checks once per second until the map is the top dialog and
 * the camera has no target widget. It then introduces the character, and a static flag keeps that
 * from happening again. The other nine derive from AfterBuildingCollectible and differ only in
 * widget name, text strings and the key building id passed to the base constructor.
 */
using System.Collections.Generic;
using Lime;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{

	public class KualaLumpur : Map
	{
		/// <summary>
		/// Only the start point's position and its tangent angle and weight are set here, plus the
		/// end point's tangent angle; the end point's position stays whatever the caller gave it.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-0.7f, 0.1f);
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
			new KualaLumpurHumanSkulls(this);
			new KualaLumpurGoldenStars(this);
			new KualaLumpurMetalFoilRolls(this);
			new KualaLumpurRackets(this);
			new KualaLumpurSnakeSkins(this);
			new KualaLumpurPearls(this);
			new KualaLumpurWires(this);
			new KualaLumpurShuttlecocks(this);
			new KualaLumpurBatteries(this);
			new KualaLumpurBottles(this);
		}

		#region Collectibles

		class KualaLumpurHumanSkulls : ExtendedCollectible
		{
			/// <summary>
			/// Static, so one value is shared by every instance of this class; once an introduction
			/// has run, later instances pass true to the base constructor even when cityData.Levels
			/// is empty.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level01-ShamanHumanSkulls";

			protected override string GetInitialString() => "[8824]KualaLumpur: Shaman asks for sets of human skulls at level 1";

			protected override string GetGoalString() => "[8825]KualaLumpur: collect all sets of human skulls";

			/// <summary>
			/// The base gets true when cityData.Levels has any entry or the character was already
			/// introduced; the introduce task is queued only if status is Introducing after the
			/// base constructor runs.
			/// </summary>
			public KualaLumpurHumanSkulls(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				if (status == CollectibleStatus.Introducing)
				{
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// Each float yield waits that many seconds, so the loop checks once per second and
			/// waits at least one second even if the map is already the top dialog with no camera
			/// target.
			/// </summary>
			private IEnumerator<object> IntroduceTask()
			{
				do
				{
					yield return 1f;
				} while (!(m.IsTopDialog() && m.Camera.CameraTargetWidget == null));
				// A close that begins while waiting ends the task without introducing, and the
				// static flag stays false so a later instance can try again.
				if (m.closing)
				{
					yield break;
				}
				// Set before IntroduceCharacter runs, so any instance constructed afterwards
				// passes true to the base and queues no introduction.
				characterIntroduced = true;
				IntroduceCharacter();
			}
		}

		/// <summary>
		/// Supplies only the widget name and strings; the key building id is handed to the base
		/// constructor, which decides when the quest appears.
		/// </summary>
		class KualaLumpurGoldenStars : AfterBuildingCollectible
		{
			/// <summary>
			/// Key building ids run 0, 1, 2, 4, 5, 6, 8, 9, 10 across the nine quests below, so ids
			/// 3 and 7 have no collectible on this map.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-BeautyGoldenStars";

			protected override string GetInitialString() => "[8826]KualaLumpur: Beauty asks for golden stars at level 11";

			protected override string GetGoalString() => "[8827]KualaLumpur: collect all golden stars";

			public KualaLumpurGoldenStars(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurMetalFoilRolls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-InventorMetalFoilRolls";

			protected override string GetInitialString() => "[8828]KualaLumpur: Inventor asks for metal foil rolls at level 21";

			protected override string GetGoalString() => "[8829]KualaLumpur: Collect all metal foil rolls";

			public KualaLumpurMetalFoilRolls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurRackets : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-BadmintonPlayerRackets";

			protected override string GetInitialString() => "[8830]KualaLumpur: Badminton player asks for rackets at level 31";

			protected override string GetGoalString() => "[8831]KualaLumpur: Collect all rackets";

			public KualaLumpurRackets(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurSnakeSkins : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 2 to 4; no quest on this map uses key building 3.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-ShamanSnakeSkins";

			protected override string GetInitialString() => "[8832]KualaLumpur: Shaman asks for snake skins at level 51";

			protected override string GetGoalString() => "[8833]KualaLumpur: Collect all snake skins";

			public KualaLumpurSnakeSkins(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurPearls : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-BeautyPearls";

			protected override string GetInitialString() => "[8834]KualaLumpur: Beauty asks for pearls at level 61";

			protected override string GetGoalString() => "[8835]KualaLumpur: Collect all pearls";

			public KualaLumpurPearls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurWires : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-InventorWires";

			protected override string GetInitialString() => "[8836]KualaLumpur: Inventor asks for wires at level 71";

			protected override string GetGoalString() => "[8837]KualaLumpur: Collect all wires";

			public KualaLumpurWires(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurShuttlecocks : AfterBuildingCollectible
		{
			/// <summary>
			/// Jumps from 6 to 8; no quest on this map uses key building 7.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-BadmintonPlayerShuttlecocks";

			protected override string GetInitialString() => "[8838]KualaLumpur: Badminton player asks for shuttlecocks at level 91";

			protected override string GetGoalString() => "[8839]KualaLumpur: Collect all shuttlecocks";

			public KualaLumpurShuttlecocks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurBatteries : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-InventorBatteries";

			protected override string GetInitialString() => "[8840]KualaLumpur: Inventor asks for batteries at level 101";

			protected override string GetGoalString() => "[8841]KualaLumpur: Collect all batteries";

			public KualaLumpurBatteries(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		class KualaLumpurBottles : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest key building id on this map, for the last of the ten quests.
			/// </summary>
			private const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-BadmintonPlayerBottles";

			protected override string GetInitialString() => "[8842]KualaLumpur: Badminton player asks for bottles at level 111";

			protected override string GetGoalString() => "[8843]KualaLumpur: Collect all bottles";

			public KualaLumpurBottles(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		#endregion
	}
}
