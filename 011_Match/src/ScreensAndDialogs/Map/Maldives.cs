/*
 * Sets up the Maldives map: where the arrival path starts and which ten collectible quests it
 * owns. Map calls the two overrides, and CreateCollectibles builds each quest object against this
 * map without keeping a reference to it. The first quest derives from ExtendedCollectible. When
 * its status is Introduce, it queues a task that waits until the map is idle, then introduces its
 * character and records that in a static flag. The other nine derive from AfterBuildingCollectible
 * and differ only in their key building id, widget name and two text strings.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	class Maldives : Map
	{
		/// <summary>
		/// Only the start point's position and both tangent angles are set here. The end point's
		/// position and tangent weight keep whatever values Map gave them.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.8f, -2.8f);
			startPoint.TangentAngle = 0.0f;
			startPoint.TangentWeight = 0.0f;
			endPoint.TangentAngle = 0.0f;
		}

		/// <summary>
		/// This call sets the order in which the quests are constructed. Nothing here stores the
		/// instances in a local or a field.
		/// </summary>
		protected override void CreateCollectibles()
		{
			new MaldivesLifeSavingVests(this);
			new MaldivesVolleyballBalls(this);
			new MaldivesPointers(this);
			new MaldivesTorches(this);
			new MaldivesFishingEquipment(this);
			new MaldivesSetsForSandPlay(this);
			new MaldivesTextbooks(this);
			new MaldivesCagesForFish(this);
			new MaldivesNotebooks(this);
			new MaldivesFlowerWreaths(this);
		}

		private class MaldivesLifeSavingVests : ExtendedCollectible
		{
			/// <summary>
			/// Because this is static, every instance of this class shares it for the life of the
			/// process, and it survives closing and reopening the map. It is set only when
			/// IntroduceCharacter is actually reached.
			/// </summary>
			private static bool characterIntroduced;

			protected override string GetCharacterRootWidgetName() => "Level01-FishermanLife-SavingVests";

			protected override string GetInitialString() => "[7929]Maldives: Fisherman asks for Life-saving vests at level 1";
			protected override string GetGoalString() => "[7930]Maldives: Collect all life-saving vests";

			/// <summary>
			/// The bool passed to the base is true once the city has any level entry, or once the
			/// character was already introduced in this run. It is false only for a fresh city with
			/// zero levels whose intro has not completed.
			/// </summary>
			public MaldivesLifeSavingVests(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// The intro is not shown from the constructor. It is queued on the map root's task
				// list so that it can wait for the map to settle.
				if (status == CollectibleContentManager.Status.Introduce) {
					m.Root.Tasks.Add(IntroduceTask);
				}
			}

			/// <summary>
			/// The do-while waits one 1.0f step before its first check. It then keeps waiting while
			/// another dialog is on top of this map or the camera still has a target widget.
			/// </summary>
			IEnumerator<object> IntroduceTask()
			{
				do {
					yield return 1.0f;
				} while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
				// If the map began closing during the wait, the task ends without setting the
				// flag, so the next construction of this class queues the intro again.
				if (!m.closing) {
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class MaldivesVolleyballBalls : AfterBuildingCollectible
		{
			/// <summary>
			/// The nine quests use key building ids 0, 1, 2, 4, 5, 6, 8, 9 and 10. Ids 3 and 7 are
			/// skipped, matching the gaps in the widget names from level 31 to 51 and from 71 to
			/// 91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;

			protected override string GetCharacterRootWidgetName() => "Level11-KidsVolleyballBalls";

			protected override string GetInitialString() => "[7931]Maldives: Kids asks for volleyball balls at level 11";
			protected override string GetGoalString() => "[7932]Maldives: Collect all volleyball balls";

			public MaldivesVolleyballBalls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesPointers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;

			protected override string GetCharacterRootWidgetName() => "Level21-TeacherPointers";

			protected override string GetInitialString() => "[7933]Maldives: Teacher asks for pointers at level 21";
			protected override string GetGoalString() => "[7934]Maldives: Collect all pointers";

			public MaldivesPointers(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesTorches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;

			protected override string GetCharacterRootWidgetName() => "Level31-JustMarriedTorches";

			protected override string GetInitialString() => "[7935]Maldives: Just married asks for terches at level 31";
			protected override string GetGoalString() => "[7936]Maldives: Collect all torches";

			public MaldivesTorches(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesFishingEquipment : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 4;

			protected override string GetCharacterRootWidgetName() => "Level51-FishermanFishingEquipment";

			protected override string GetInitialString() => "[7937]Maldives: Fisherman asks for fishing equipment at level 51";
			protected override string GetGoalString() => "[7938]Maldives: Collect all fishing equipment";

			public MaldivesFishingEquipment(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesSetsForSandPlay : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;

			protected override string GetCharacterRootWidgetName() => "Level61-KidsSetsForSandPlay";

			protected override string GetInitialString() => "[7939]Maldives: Kids asks for sets for sand play at level 61";
			protected override string GetGoalString() => "[7940]Maldives: Collect all sets for sand play";

			public MaldivesSetsForSandPlay(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesTextbooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;

			protected override string GetCharacterRootWidgetName() => "Level71-TeacherTextbooks";

			protected override string GetInitialString() => "[7941]Maldives: Techer asks for textbooks at level 71";
			protected override string GetGoalString() => "[7942]Maldives: Collect all textbooks";

			public MaldivesTextbooks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesCagesForFish : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 8;

			protected override string GetCharacterRootWidgetName() => "Level91-FishermanCagesForFish";

			protected override string GetInitialString() => "[7943]Maldives: Fisherman asks for cages for fish at level 91";
			protected override string GetGoalString() => "[7944]Maldives: Collect all cages for fish";

			public MaldivesCagesForFish(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesNotebooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;

			protected override string GetCharacterRootWidgetName() => "Level101-TeacherNotebooks";

			protected override string GetInitialString() => "[7945]Maldives: Techer asks for notebooks at level 101";
			protected override string GetGoalString() => "[7946]Maldives: Collect all notebooks";

			public MaldivesNotebooks(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}

		private class MaldivesFlowerWreaths : AfterBuildingCollectible
		{
			/// <summary>
			/// This is the highest key building id in this map, and each id here is used by exactly
			/// one quest.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;

			protected override string GetCharacterRootWidgetName() => "Level111-JustMarriedFlowerWreaths";

			protected override string GetInitialString() => "[7947]Maldives: Just married asks for flower wreaths at level 111";
			protected override string GetGoalString() => "[7948]Maldives: Collect all flower wreaths";

			public MaldivesFlowerWreaths(Map owner) : base(owner, AppearsAfterKeyBuildingId)
			{
			}
		}
	}
}
