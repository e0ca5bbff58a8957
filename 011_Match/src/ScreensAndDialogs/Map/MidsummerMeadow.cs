/*
 * Sets up the Midsummer Meadow event map: it sets the start of the arrival path and creates six
 * collectible characters. The first one queues its own introduction from its constructor and shows
 * it once the map is the top dialog and the camera is free. The other five are tied to key
 * buildings 0 through 4 through their base class.
 */
using System;
using Lime;
using System.Collections.Generic;

namespace Match.ScreensAndDialogs.Map
{
	public class MidsummerMeadow : Match.ScreensAndDialogs.Map.EventCityMap
	{
		/// <summary>
		/// Only the start point's position and tangents are set; the end point keeps its position
		/// and gets a zero tangent angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(0.51f, 0.58f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		protected override void CreateCollectibles()
		{
			// Each is created with this map as owner; the objects are not kept here.
			new MidsummerMeadowPipes(this);
			new MidsummerMeadowHulaHoops(this);
			new MidsummerMeadowFruit(this);
			new MidsummerMeadowStones(this);
			new MidsummerMeadowBalls(this);
			new MidsummerMeadowCostumes(this);
		}

		class MidsummerMeadowPipes : ExtendedCollectible
		{
			/// <summary>
			/// Static and shared by all instances of this class, so once an introduction completes,
			/// later constructions pass true to the base.
			/// </summary>
			static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
			public override string GetDialogMarkerName() => "MidsummerMeadowCollectible1";
			protected override string GetInitialString() => "[10876]MidsummerMeadow: Panpipes Player asks for pipes at level 1";
			protected override string GetGoalString() => "[10877]MidsummerMeadow: Collect all pipes";

			/// <summary>
			/// True is passed when the city already has levels or the intro ran before. Only a
			/// ReadyForIntroduction status queues IntroduceTask on the map's Root.
			/// </summary>
			public MidsummerMeadowPipes(Match.ScreensAndDialogs.Map.Map owner) : base(
				owner, owner.cityData.Levels.Count > 0 || characterIntroduced
			)
			{
				if (status == Status.ReadyForIntroduction) {
					m.Root.Tasks.Add(new Func<IEnumerator<object>>(IntroduceTask));
				}
			}

			IEnumerator<object> IntroduceTask()
			{
				// Checks once per second, at least once, until the map is the top dialog and no
				// camera target is set. A closing map skips the introduction and leaves the flag
				// unset.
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
		/// Each of these passes its key-building id to the base; they differ only in that id, the
		/// Level widget name, the dialog marker and the strings.
		/// </summary>
		class MidsummerMeadowHulaHoops : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
			public override string GetDialogMarkerName() => "MidsummerMeadowCollectible2";
			protected override string GetInitialString() => "[10878]MidsummerMeadow: Acrobat asks for hula hoops at level 11";
			protected override string GetGoalString() => "[10879]MidsummerMeadow: Collect all hula hoops";
			public MidsummerMeadowHulaHoops(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MidsummerMeadowFruit : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
			public override string GetDialogMarkerName() => "MidsummerMeadowCollectible3";
			protected override string GetInitialString() => "[10880]MidsummerMeadow: Ttania asks for fruit at level 21";
			protected override string GetGoalString() => "[10881]MidsummerMeadow: Collect all fruit";
			public MidsummerMeadowFruit(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MidsummerMeadowStones : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
			public override string GetDialogMarkerName() => "MidsummerMeadowCollectible4";
			protected override string GetInitialString() => "[10882]MidsummerMeadow: Druid asks for stones at level 31";
			protected override string GetGoalString() => "[10883]MidsummerMeadow: Collect all stones";
			public MidsummerMeadowStones(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MidsummerMeadowBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 3;
			protected override string GetCharacterRootWidgetName() => "Level41-Collectible";
			public override string GetDialogMarkerName() => "MidsummerMeadowCollectible5";
			protected override string GetInitialString() => "[10884]MidsummerMeadow: Jongleur asks for balls at level 41";
			protected override string GetGoalString() => "[10885]MidsummerMeadow: Collect all balls";
			public MidsummerMeadowBalls(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}

		class MidsummerMeadowCostumes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
			public override string GetDialogMarkerName() => "MidsummerMeadowCollectible6";
			protected override string GetInitialString() => "[10886]MidsummerMeadow: Summer Festival participants asks for costumes at level 51";
			protected override string GetGoalString() => "[10887]MidsummerMeadow: Collect all costumes";
			public MidsummerMeadowCostumes(Match.ScreensAndDialogs.Map.Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
		}
	}
}
