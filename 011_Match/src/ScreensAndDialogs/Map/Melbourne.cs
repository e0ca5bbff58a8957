/*
 * Configures the Melbourne map: the arrival path and ten collectible quests. Each quest names a
 * generic LevelN-Collectible widget, a dialog marker, and two text strings. The dialog markers are
 * numbered 1 to 10 in the same order that CreateCollectibles builds the quests. The first quest is
 * an ExtendedCollectible that defers its character intro until the map is topmost and the camera
 * is idle, remembering success in a static flag. The other nine appear after fixed key building
 * ids, and this class defines no events or reward overrides.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Melbourne : Map
	{
		/// <summary>
		/// The start point is at (2, 7) with zero tangent angle and weight. The end point keeps its
		/// position and gets tangent angle 0.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(2f, 7f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// Construction order lines up with the dialog marker numbers: TapeMeasure is
		/// MelbourneCollectible1 and Pens is MelbourneCollectible10.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MelbourneTapeMeasure(this);
			new MelbournePureover(this);
			new MelbourneAustralianAborigines(this);
			new MelbourneTennisCap(this);
			new MelbourneRollOfFabrique(this);
			new MelbourneTennisBalls(this);
			new MelbourneShoes(this);
			new MelbourneBooksOfPoetry(this);
			new MelbourneColoredMarkers(this);
			new MelbournePens(this);
		}

		private class MelbourneTapeMeasure : ExtendedCollectible
		{
			/// <summary>
			/// This is static per class and per process. Once set, it stays true for every later
			/// MelbourneTapeMeasure, even across map reopenings.
			/// </summary>
			private static bool characterIntroduced;

			/// <summary>
			/// Widget names here encode only the level, while marker names carry a separate index
			/// from 1 to 10.
			/// </summary>
			protected override string GetCharacterRootWidgetName() => "Level1-Collectible";

			/// <summary>
			/// This override is public, unlike the protected name and string getters, so code
			/// outside the collectible can read the marker.
			/// </summary>
			public override string GetDialogMarkerName() => "MelbourneCollectible1";

			protected override string GetInitialString() => "[12696]Melbourne: Fashion Designer asks for Tape measure at level 1";
			protected override string GetGoalString() => "[12697]Melbourne: Collect all Tape measure";

			/// <summary>
			/// Passes true when the city has any levels or the intro already finished in this run.
			/// It passes false only for a fresh city whose intro has not completed.
			/// </summary>
			public MelbourneTapeMeasure(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// When status is Introduce, the intro is queued on the map root's tasks instead of
				// running inside the constructor.
				if (status == CollectibleContentManager.Status.Introduce) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The do-while means there is at least one 1.0f wait before the first check. The loop
			/// keeps going while any other dialog sits above the map or the camera has a target
			/// widget.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// Closing during the wait skips both steps, so characterIntroduced stays false and
				// a later open queues the intro again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class MelbournePureover : AfterBuildingCollectible
		{
			/// <summary>
			/// Ids 0, 1, 2, 4, 5, 6, 8, 9 and 10 line up with levels 11 to 111 in the widget names.
			/// Ids 3 and 7 have no quest, matching the gaps from level 31 to 51 and from 71 to 91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible2";

			protected override string GetInitialString() => "[12698]Melbourne: Coffee house woman asks for Pureover at level 11";
			protected override string GetGoalString() => "[12699]Melbourne: Collect all Pureover";

			public MelbournePureover(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneAustralianAborigines : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible3";

			protected override string GetInitialString() => "[12700]Melbourne: Australian aborigines asks for Australian aborigines at level 21";
			protected override string GetGoalString() => "[12701]Melbourne: Collect all Australian aborigines";

			public MelbourneAustralianAborigines(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneTennisCap : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible4";

			protected override string GetInitialString() => "[12702]Melbourne: Tennis player asks for Tennis Cap at level 31";
			protected override string GetGoalString() => "[12703]Melbourne: Collect all Tennis Cap";

			public MelbourneTennisCap(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneRollOfFabrique : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible5";

			protected override string GetInitialString() => "[12704]Melbourne: Fashion Designer asks for Roll of fabrique at level 51";
			protected override string GetGoalString() => "[12705]Melbourne: Collect all Roll of fabrique";

			public MelbourneRollOfFabrique(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneTennisBalls : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible6";

			protected override string GetInitialString() => "[12706]Melbourne: Tennis player asks for Tennis balls at level 61";
			protected override string GetGoalString() => "[12707]Melbourne: Collect all Tennis balls";

			public MelbourneTennisBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneShoes : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible7";

			protected override string GetInitialString() => "[12708]Melbourne: Australian aborigines asks for shoes at level 71";
			protected override string GetGoalString() => "[12709]Melbourne: Collect all shoes";

			public MelbourneShoes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneBooksOfPoetry : AfterBuildingCollectible
		{
			/// <summary>
			/// This id follows 6 directly, and no quest in this map uses id 7.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible8";

			protected override string GetInitialString() => "[12710]Melbourne: Poet asks for books of poetry at level 91";
			protected override string GetGoalString() => "[12711]Melbourne: Collect all books of poetry";

			public MelbourneBooksOfPoetry(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbourneColoredMarkers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible9";

			protected override string GetInitialString() => "[12712]Melbourne: Fashion Designer asks for Colored markers at level 101";
			protected override string GetGoalString() => "[12713]Melbourne: Collect all Colored markers";

			public MelbourneColoredMarkers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MelbournePens : AfterBuildingCollectible
		{
			/// <summary>
			/// This quest has the highest id and the last marker, MelbourneCollectible10.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-Collectible";

			public override string GetDialogMarkerName() => "MelbourneCollectible10";

			protected override string GetInitialString() => "[12714]Melbourne: Poet asks for pens at level 111";
			protected override string GetGoalString() => "[12715]Melbourne: Collect all pens";

			public MelbournePens(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
