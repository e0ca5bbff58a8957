/*
 * Left page for a single puzzle collection. It plays the collection's animation on the
 * "CollectionType" track, shows two statistics slots for that collection, and offers a back button
 * that returns to the puzzles main group. The back button starts hidden, is animated in once the
 * page has opened and out before the page closes. Dispose removes its click handler and disposes
 * the slots.
 */
using System.Collections.Generic;
using Lime;
using Match.Passport.Slots;
using Match.PuzzleEvent;
using Match.Tutorial;

namespace Match.Passport
{
    class PuzzleCollectionsLeftPage : Page
    {
        private readonly string collection;
        private readonly Widget backButtonGroup;
        private readonly Button backButton;
        private readonly PassportSlot[] statisticsSlots;

        public PuzzleCollectionsLeftPage(PassportController passport, string collection) : base(passport, $"PuzzleCollectionsLeftPage")
        {
            Logger.Write("Collection Left Page Opened: " + collection);
            this.collection = collection;
            Root.RunAnimation("Shown");
            // The collection name itself serves as the animation marker, so the scene needs a
            // marker for each collection.
            Root.RunAnimation(this.collection.ToString(), "CollectionType");

            backButtonGroup = Root["BackBtn"];
            // Starts hidden so that OnPageOpened can play the show transition.
            backButtonGroup.RunAnimation("Hidden", "Show/Hide");

            backButton = backButtonGroup["Button"] as Button;
            backButton.Clicked += OnBackButtonPressed;

            statisticsSlots = new PassportSlot[]
            {
                new PuzzleCollectionCompletedSlot(Root["Statistics/1"], passport, collection),
                new PuzzleCollectionPiecesCollectedSlot(Root["Statistics/2"], passport, collection),
            };
        }

        public override IEnumerator<object> BeforePageClosedTask(Page nextPage)
        {
            yield return Root["BackBtn"].RunAnimation("Hide", "Show/Hide");
        }

        public override void OnPageOpened()
        {
            backButtonGroup.RunAnimation("Show", "Show/Hide");
        }

        private void OnBackButtonPressed()
        {
            Passport.OpenPageGroup(PagesGroup.PuzzlesMain);
        }

        public override void Dispose()
        {
            backButton.Clicked -= OnBackButtonPressed;

            foreach (var widget in statisticsSlots)
            {
                widget.Dispose();
            }

            base.Dispose();
        }
    }
}
