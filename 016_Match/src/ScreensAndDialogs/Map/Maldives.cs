/*
 * Sets up the Maldives map's ten collectible quests and the start of its arrival spline.
 * CreateCollectibles builds one object per quest and hands each the map, and each nested class
 * supplies a widget name, an initial string and a goal string through overrides. The fisherman's
 * vests quest is offered through an introduction coroutine that waits until the map is the top
 * dialog. The other nine take a key building id and rely on AfterBuildingCollectible to decide
 * when they appear.
 */
using System.Collections.Generic;
using Lime;
using Font = Lime.Font;

namespace Match.ScreensAndDialogs.Map
{
	internal class Maldives : Map
	{
		/// <summary>
		/// The new objects are not kept here, so any link to the map comes from their base
		/// constructors receiving this. They are built in the same order as the levels named in
		/// their strings.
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

		/// <summary>
		/// Only the start point's position is moved; the end point keeps its incoming position, and
		/// only its tangent angle is reset.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-2.8f, -2.8f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}

		/// <summary>
		/// The only quest here not tied to a key building; it starts with a character introduction
		/// instead.
		/// </summary>
		private class MaldivesLifeSavingVests : ExtendedCollectible
		{
			protected override string GetCharacterRootWidgetName() { return "Level01-FishermanLife-SavingVests"; }
			protected override string GetInitialString() { return "[7929]Maldives: Fisherman asks for Life-saving vests at level 1"; }
			protected override string GetGoalString() { return "[7930]Maldives: Collect all life-saving vests"; }
			/// <summary>
			/// Static, so the flag outlives any single Maldives instance: once set, later
			/// constructions pass true even when the city has no levels.
			/// </summary>
			static bool characterIntroduced;

			/// <summary>
			/// The second base argument is true when the city data holds at least one level or the
			/// character was already introduced.
			/// </summary>
			public MaldivesLifeSavingVests(Map owner)
				: base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced)
			{
				// Any status other than NotStarted means the introduction has happened or is not
				// needed, so no task is queued.
				if (status != Status.NotStarted) {
					return;
				}
				// The introduction is deferred to an iterator run later rather than shown inside
				// the constructor.
				m.tasks.Add(IntroduceTask());
			}

			IEnumerator<object> IntroduceTask()
			{
				// The do-while yields at least once even if the conditions already hold, then
				// keeps yielding 1f until there is no camera and this is the top dialog.
				do {
					yield return 1f;
				} while (!m.IsTopDialog() || m.camera != null);
				// If the map is closing, the flag stays false, so a later construction can still
				// introduce the character.
				if (!m.closing) {
					// Set before IntroduceCharacter so the flag already reads true while the
					// introduction runs.
					characterIntroduced = true;
					IntroduceCharacter();
				}
			}
		}

		private class MaldivesVolleyballBalls : AfterBuildingCollectible
		{
			/// <summary>
			/// The strings give level 10 × id + 11, so id 0 matches level 11 and id 10 matches
			/// level 111.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 0;
			protected override string GetCharacterRootWidgetName() { return "Level11-KidsVolleyballBalls"; }
			protected override string GetInitialString() { return "[7931]Maldives: Kids asks for volleyball balls at level 11"; }
			protected override string GetGoalString() { return "[7932]Maldives: Collect all volleyball balls"; }

			public MaldivesVolleyballBalls(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesPointers : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 1;
			protected override string GetCharacterRootWidgetName() { return "Level21-TeacherPointers"; }
			protected override string GetInitialString() { return "[7933]Maldives: Teacher asks for pointers at level 21"; }
			protected override string GetGoalString() { return "[7934]Maldives: Collect all pointers"; }

			public MaldivesPointers(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesTorches : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 2;
			protected override string GetCharacterRootWidgetName() { return "Level31-JustMarriedTorches"; }
			protected override string GetInitialString() { return "[7935]Maldives: Just married asks for terches at level 31"; }
			protected override string GetGoalString() { return "[7936]Maldives: Collect all torches"; }

			public MaldivesTorches(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesFishingEquipment : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 3 is skipped, so no quest uses level 41.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 4;
			protected override string GetCharacterRootWidgetName() { return "Level51-FishermanFishingEquipment"; }
			protected override string GetInitialString() { return "[7937]Maldives: Fisherman asks for fishing equipment at level 51"; }
			protected override string GetGoalString() { return "[7938]Maldives: Collect all fishing equipment"; }

			public MaldivesFishingEquipment(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesSetsForSandPlay : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 5;
			protected override string GetCharacterRootWidgetName() { return "Level61-KidsSetsForSandPlay"; }
			protected override string GetInitialString() { return "[7939]Maldives: Kids asks for sets for sand play at level 61"; }
			protected override string GetGoalString() { return "[7940]Maldives: Collect all sets for sand play"; }

			public MaldivesSetsForSandPlay(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesTextbooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 6;
			protected override string GetCharacterRootWidgetName() { return "Level71-TeacherTextbooks"; }
			protected override string GetInitialString() { return "[7941]Maldives: Techer asks for textbooks at level 71"; }
			protected override string GetGoalString() { return "[7942]Maldives: Collect all textbooks"; }

			public MaldivesTextbooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesCagesForFish : AfterBuildingCollectible
		{
			/// <summary>
			/// Id 7 is skipped, so no quest uses level 81; this id 8 matches level 91.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 8;
			protected override string GetCharacterRootWidgetName() { return "Level91-FishermanCagesForFish"; }
			protected override string GetInitialString() { return "[7943]Maldives: Fisherman asks for cages for fish at level 91"; }
			protected override string GetGoalString() { return "[7944]Maldives: Collect all cages for fish"; }

			public MaldivesCagesForFish(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesNotebooks : AfterBuildingCollectible
		{
			const int AppearsAfterKeyBuildingId = 9;
			protected override string GetCharacterRootWidgetName() { return "Level101-TeacherNotebooks"; }
			protected override string GetInitialString() { return "[7945]Maldives: Techer asks for notebooks at level 101"; }
			protected override string GetGoalString() { return "[7946]Maldives: Collect all notebooks"; }

			public MaldivesNotebooks(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

		private class MaldivesFlowerWreaths : AfterBuildingCollectible
		{
			/// <summary>
			/// The highest id in this map, matching level 111 in its strings.
			/// </summary>
			const int AppearsAfterKeyBuildingId = 10;
			protected override string GetCharacterRootWidgetName() { return "Level111-JustMarriedFlowerWreaths"; }
			protected override string GetInitialString() { return "[7947]Maldives: Just married asks for flower wreaths at level 111"; }
			protected override string GetGoalString() { return "[7948]Maldives: Collect all flower wreaths"; }

			public MaldivesFlowerWreaths(Map owner)
				: base(owner, AppearsAfterKeyBuildingId)
			{ }
		}

	}
}
