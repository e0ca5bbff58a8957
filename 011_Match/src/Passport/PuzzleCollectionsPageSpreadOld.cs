/*
 * Spread for the puzzles group holding one flat list of puzzle events. The left page shows
 * aggregate puzzle statistics and the right page gets the list. HasEvent checks the list by event
 * name.
 */
using System.Collections.Generic;
using System.Linq;
using Match.PuzzleEvent;

namespace Match.Passport
{
    public class PuzzleCollectionsPageSpreadOld : PageSpread
    {
        private readonly List<PuzzleInfo> puzzleEvents;

        public PuzzleCollectionsPageSpreadOld(List<PuzzleInfo> puzzleEvents) : base(PagesGroup.Puzzles)
        {
            this.puzzleEvents = puzzleEvents;
        }

        public bool HasEvent(string eventName) => puzzleEvents.Any(e => e.EventName == eventName);

        public override Page CreateLeftPage(PassportController passport) => new PuzzleCollectionsLeftPageOld(passport);

        public override Page CreateRightPage(PassportController passport) => new PuzzleCollectionsRightPageOld(passport, puzzleEvents);
    }
}
