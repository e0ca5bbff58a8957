/*
 * Defines the NorthPole2 map, which derives from EventCityMap rather than Map. It sets the start
 * of the arrival spline and builds six nested collectibles. The first derives from
 * ExtendedCollectible and may schedule a one-time character introduction. The remaining five
 * derive from AfterBuildingCollectible with key-building ids 0 to 4, and every collectible here
 * overrides GetDialogMarkerName.
 */
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class NorthPole2 : EventCityMap
	{
		/// <summary>
		/// The start position is set to (0.5, 0.55), and both tangent angles are zeroed. endPoint
		/// keeps its position and TangentWeight.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.5f, 0.55f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;
			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// The collectibles are constructed in rising id order. Unlike in the other two maps, the
		/// ids 0–4 are contiguous, one per level step from Level11 to Level51.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new NorthPole2CoverSlut(this);
			new NorthPole2Letters(this);
			new NorthPole2CandyCanes(this);
			new NorthPole2Hats(this);
			new NorthPole2PastryBags(this);
			new NorthPole2Buttons(this);
		}

		class NorthPole2CoverSlut : ExtendedCollectible
		{
			/// <summary>
			/// The flag is static and shared by every instance of this class. It is set only by
			/// IntroduceTask.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Mrs.Clauscover-slut";

			public override string GetDialogMarkerName() => "NorthPole2Collectible1";

			protected override string GetInitialString() => "[12583]NorthPole2: Mrs. Santa asks for cover-slut at level 1";

			protected override string GetGoalString() => "[12584]NorthPole2: Collect all cover-slut";

			/// <summary>
			/// The base receives true once the city has any level entry or the introduction has
			/// run. On a first visit with no levels, it receives false.
			/// </summary>
			public NorthPole2CoverSlut(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10, false, null)
			{
				// The introduction is scheduled only while status still equals default(Status).
				if (status == default(Status)) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The task yields 1f per pass until m.IsTopDialog() is true and
			/// m.Camera.CameraTargetWidget is null.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If m.closing is set when the wait ends, nothing is introduced and the flag stays
				// false.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The id follows (level − 11) / 10 for the level in the widget name: Level11 gives 0.
		/// </summary>
		class NorthPole2Letters : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0 ;

			protected override string GetCharacterRootWidgetName() => "Level11-ElfGirl_letters";

			public override string GetDialogMarkerName() => "NorthPole2Collectible2";

			protected override string GetInitialString() => "[12585]NorthPole2: Girl Elf asks for letters at level 11";

			protected override string GetGoalString() => "[12586]NorthPole2: Collect all letters";

			public NorthPole2Letters(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NorthPole2CandyCanes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1 ;

			protected override string GetCharacterRootWidgetName() => "Level21-ElfBoy_candy canes";

			public override string GetDialogMarkerName() => "NorthPole2Collectible3";

			protected override string GetInitialString() => "[12587]NorthPole2: Elf asks for candy canes at level 21";

			protected override string GetGoalString() => "[12588]NorthPole2: Collect all candy canes";

			public NorthPole2CandyCanes(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NorthPole2Hats : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2 ;

			protected override string GetCharacterRootWidgetName() => "Level31-Snowman_Hats";

			public override string GetDialogMarkerName() => "NorthPole2Collectible4";

			protected override string GetInitialString() => "[12589]NorthPole2: Snowman asks for hats at level 31";

			protected override string GetGoalString() => "[12590]NorthPole2: Collect all hats";

			public NorthPole2Hats(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NorthPole2PastryBags : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 3 is used in this map (Level41), whereas the other two maps skip it.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 3 ;

			protected override string GetCharacterRootWidgetName() => "Level41-Baker_Pastry bags";

			public override string GetDialogMarkerName() => "NorthPole2Collectible5";

			protected override string GetInitialString() => "[12591]NorthPole2: Baker asks for pastry bags at level 41";

			protected override string GetGoalString() => "[12592]NorthPole2: Collect all pastry bags";

			public NorthPole2PastryBags(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}

		class NorthPole2Buttons : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the last id here: (51 − 11) / 10 = 4.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4 ;

			protected override string GetCharacterRootWidgetName() => "Level51-ToyMaker_Buttons";

			public override string GetDialogMarkerName() => "NorthPole2Collectible6";

			protected override string GetInitialString() => "[12593]NorthPole2: Toy Maker asks for buttons at level 51";

			protected override string GetGoalString() => "[12594]NorthPole2: Collect all buttons";

			public NorthPole2Buttons(Map owner) : base(owner, AppearsAfterKeyBuildingId, null, null, null, 10, false, null)
			{
			}
		}
	}
}
