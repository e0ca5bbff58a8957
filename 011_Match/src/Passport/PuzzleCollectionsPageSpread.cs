/*
 * Spread for one page of a puzzle collection, placed in the puzzles group with its puzzles and its
 * index in the collection. It is available only once the puzzle-event bookmark tutorial has been
 * shown. Navigation asks the passport for the collection page at the neighbouring index.
 */
using System.Collections.Generic;
using System.Linq;
using Match.PuzzleEvent;
using Match.Tutorial;

namespace Match.Passport
{
    public class PuzzleCollectionsPageSpread : PageSpread
    {
        public string Collection { get; }
        private readonly List<PuzzleInfo> puzzles;
        public int IndexInCollection { get; }

        public PuzzleCollectionsPageSpread(string collection, List<PuzzleInfo> puzzles, int index) : base(PagesGroup.Puzzles, true)
        {
            this.puzzles = puzzles;
            Collection = collection;
            IndexInCollection = index;
        }

        public override bool IsAvailable() => TutorialTypeExtensions.IsShown(TutorialType.PuzzleEventBookmarkTutorial);

        public override Page CreateLeftPage(PassportController passport) => new PuzzleCollectionsLeftPage(passport, Collection);

        public override Page CreateRightPage(PassportController passport) => new PuzzleCollectionsRightPage(passport, Collection, puzzles);

        public override LinkedListNode<PageSpread> GetNextPage(PassportController passport) => passport.GetPuzzleCollectionPageAtIndex(Collection, IndexInCollection + 1);

        /// <summary>
        /// Index 0 steps back to the first spread of the puzzles main group. Higher indices go to
        /// the previous collection page, and a negative index returns null.
        /// </summary>
        public override LinkedListNode<PageSpread> GetPrevPage(PassportController passport)
        {
            if (IndexInCollection == 0)
            {
                return passport.EnumeratePagesByGroup(PagesGroup.PuzzlesMain).FirstOrDefault();
            }

            return IndexInCollection > 0 ? passport.GetPuzzleCollectionPageAtIndex(Collection, IndexInCollection - 1) : null;
        }

        public bool HasEvent(string eventName) => puzzles.FirstOrDefault(p => p.EventName == eventName) != null;
    }
}
