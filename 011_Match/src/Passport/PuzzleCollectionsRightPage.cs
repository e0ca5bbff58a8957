/*
 * Builds the passport page for one puzzle collection. Each puzzle gets a clone of the
 * PuzzleTemplate widget wrapped in a slot type picked by the puzzle's state, then the template
 * itself is removed. The page records the first unfinished puzzle and the just-completed puzzle as
 * tutorial targets. When leaving for a page of a different collection, it clears that collection's
 * indication badges once, and it refreshes indications on the main collections page if that page
 * comes next.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Passport.Slots;
using Match.PuzzleEvent;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs;

namespace Match.Passport
{
	class PuzzleCollectionsRightPage : Page
	{
		private readonly string collection;
		private readonly List<PassportSlot> slots;
		public Widget LastCompletedTutorialTarget { get; private set; }
		public Widget FirstUnfinishedTutorialTarget { get; private set; }

		public PuzzleCollectionsRightPage(PassportController passport, string collection, List<PuzzleInfo> puzzles) : base(passport, PredefinedWidgetNames.PuzzleCollectionsRightPage)
		{
			Logger.Write("Collection Right Page Opened: " + collection);
			this.collection = collection;

			Root.RunAnimation(PredefinedAnimationNames.Shown);
			// Selects the collection's look by running the animation named after the collection
			// under the CollectionType tag.
			Root.RunAnimation(this.collection, AnimationTag.CollectionType);

			var passportPageContent = Root["Events/Content"];
			var puzzleTemplate = passportPageContent[$"{PredefinedWidgetNames.PuzzleTemplate}"];

			slots = new List<PassportSlot>(puzzles.Count);
			foreach (var puzzleEventData in puzzles) {
				var puzzleSlot = CreateStampSlot(puzzleEventData, puzzleTemplate);
				if (puzzleSlot != null) {
					slots.Add(puzzleSlot);
					passportPageContent.AddNode(puzzleSlot.Root);
				}
			}

			// Reset after all slots are built, so the completed-puzzle highlight is offered on
			// this opening only.
			PuzzleEventCity.LastCompletedPuzzleEvent = null;

			puzzleTemplate.UnlinkAndDispose();
			The.World.LayoutManager.Layout();
		}

		public override void BeforePageClosed(Page nextPage)
		{
			if (nextPage is PuzzleCollectionsRightPage nextCollectionPage && nextCollectionPage.collection == this.collection) {
				// Do not perform below logic if passing to another collection stamp page
				return;
			}

			var indicationClears = The.Progress.PuzzleEventData.CollectionPageIndicationShouldBeClear;
			// The per-collection flag gates a one-time clear: every puzzle's badge is switched
			// off, the flag is reset to false, and data is saved on the next frame.
			if (indicationClears.TryGetValue(collection, out var shouldBeCleared) && shouldBeCleared) {
				// Clear specific collection boosters indications
				var puzzlesInCollection = PuzzleEventCollectionsConfig.GetPuzzlesInCollection(collection);
				foreach (var puzzle in puzzlesInCollection) {
					var puzzleProgress = The.Progress.PuzzleEventData.GetPuzzleEventProgress(puzzle.City);
					puzzleProgress.ShouldShowIndicationBadge = false;
				}
				indicationClears[collection] = false;
				The.ApplicationData.SaveOnNextFrame();
			}

			if (nextPage is PuzzleCollectionsMainRightPage collectionsMainRightPage) {
				// Update indications on puzzle stamps page
				collectionsMainRightPage.UpdateIndications();
			}
		}

		private PassportSlot CreateStampSlot(PuzzleInfo puzzleEventData, Widget slotTemplate)
		{
			bool hasTutorialOfferedAnimation = PuzzleEventCity.LastCompletedPuzzleEvent == puzzleEventData.EventName;
			var slot = slotTemplate.Clone<Widget>();
			// States are tested in the order active, coming soon, unfinished, completed; a puzzle
			// matching none yields null and its clone is disposed.
			if (puzzleEventData.IsActivePuzzle()) {
				return new ActivePuzzleSlot(slot, Passport, puzzleEventData);
			} else if (puzzleEventData.IsComingSoonPuzzle()) {
				return new ComingSoonPuzzleSlot(slot, Passport, puzzleEventData);
			} else if (puzzleEventData.IsUnfinishedNonActivePuzzle()) {
				var result = new UnfinishedPuzzleSlot(slot, Passport, puzzleEventData);
				// Only the first unfinished puzzle in list order becomes the tutorial target.
				if (FirstUnfinishedTutorialTarget == null) {
					FirstUnfinishedTutorialTarget = result.Root;
				}
				return result;
			} else if (puzzleEventData.IsCompleted()) {
				var result = new CompletedPuzzleSlot(slot, Passport, puzzleEventData, hasTutorialOfferedAnimation);
				// The marker is cleared as soon as its slot is built, so later puzzles see null.
				if (hasTutorialOfferedAnimation) {
					PuzzleEventCity.LastCompletedPuzzleEvent = null;
					LastCompletedTutorialTarget = result.EventGroup;
				}
				return result;
			} else {
				slot.Dispose();
			}
			return null;
		}

		public override void Dispose()
		{
			foreach (var slot in slots) {
				slot.Dispose();
			}
			base.Dispose();
		}
	}
}
