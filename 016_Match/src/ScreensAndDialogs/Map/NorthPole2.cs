/*
 * Builds the NorthPole2 event map: it sets where the arrival spline starts and registers six
 * collectible quests. Unlike the city maps, it has no upgrade widgets. The first collectible
 * waits, polling once per second, to introduce its character. The other five appear after key
 * buildings 0 to 4 in turn.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class NorthPole2 : EventCityMap
	{
		/// <summary>
		/// Only the start point's position is set. The end point keeps its position and only its
		/// tangent angle is zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.5f, 0.55f);
			startPoint.TangentAngle = 0f;
			startPoint.TangentWeight = 0f;

			endPoint.TangentAngle = 0f;
		}

		/// <summary>
		/// Five of these follow key buildings 0 to 4 in order; the first is not tied to a key
		/// building.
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
			/// Static, so the introduction is remembered for every NorthPole2CoverSlut instance
			/// made later in the process.
			/// </summary>
			static bool characterIntroduced;
			protected override string GetCharacterRootWidgetName() => "Level1-Mrs.Clauscover-slut";
			public override string GetDialogMarkerName() => "NorthPole2Collectible1";
			protected override string GetInitialString() => "[12583]NorthPole2: Mrs. Santa asks for cover-slut at level 1";
			protected override string GetGoalString() => "[12584]NorthPole2: Collect all cover-slut";
			/// <summary>
			/// Passes true when the city already has levels or the character was introduced
			/// earlier. The task is queued only when the resulting status is NewPending.
			/// </summary>
			public NorthPole2CoverSlut(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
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
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		/// <summary>
		/// The remaining classes differ only in widget, marker, strings and the key building id
		/// passed to the base.
		/// </summary>
		class NorthPole2Letters : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-ElfGirl_letters";
			public override string GetDialogMarkerName() => "NorthPole2Collectible2";
			protected override string GetInitialString() => "[12585]NorthPole2: Girl Elf asks for letters at level 11";
			protected override string GetGoalString() => "[12586]NorthPole2: Collect all letters";
			public NorthPole2Letters(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class NorthPole2CandyCanes : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-ElfBoy_candy canes";
			public override string GetDialogMarkerName() => "NorthPole2Collectible3";
			protected override string GetInitialString() => "[12587]NorthPole2: Elf asks for candy canes at level 21";
			protected override string GetGoalString() => "[12588]NorthPole2: Collect all candy canes";
			public NorthPole2CandyCanes(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class NorthPole2Hats : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Snowman_Hats";
			public override string GetDialogMarkerName() => "NorthPole2Collectible4";
			protected override string GetInitialString() => "[12589]NorthPole2: Snowman asks for hats at level 31";
			protected override string GetGoalString() => "[12590]NorthPole2: Collect all hats";
			public NorthPole2Hats(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class NorthPole2PastryBags : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 3;
			protected override string GetCharacterRootWidgetName() => "Level41-Baker_Pastry bags";
			public override string GetDialogMarkerName() => "NorthPole2Collectible5";
			protected override string GetInitialString() => "[12591]NorthPole2: Baker asks for pastry bags at level 41";
			protected override string GetGoalString() => "[12592]NorthPole2: Collect all pastry bags";
			public NorthPole2PastryBags(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}

		class NorthPole2Buttons : AfterBuildingCollectible
		{
			private const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-ToyMaker_Buttons";
			public override string GetDialogMarkerName() => "NorthPole2Collectible6";
			protected override string GetInitialString() => "[12593]NorthPole2: Toy Maker asks for buttons at level 51";
			protected override string GetGoalString() => "[12594]NorthPole2: Collect all buttons";
			public NorthPole2Buttons(Map owner) : base(owner, AppearsAfterKeyBuildingId) {
			}
		}
	}
}
