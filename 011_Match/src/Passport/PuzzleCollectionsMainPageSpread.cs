/*
 * A spread for the main puzzle collections page, in the PuzzlesMain group, available only after
 * the puzzle event bookmark tutorial has been shown. Its navigation jumps over the grouped puzzle
 * spreads: next is the node after the last Puzzles spread, and previous is the node before the
 * first PuzzlesMain spread. Neither target is checked with IsAvailable.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;

namespace Match.Passport;

public class PuzzleCollectionsMainPageSpread : PageSpread
{
    public PuzzleCollectionsMainPageSpread() : base(PagesGroup.PuzzlesMain)
    {
    }

    public override Page CreateLeftPage(PassportController passport)
    {
        return new PuzzleCollectionsMainLeftPage(passport);
    }

    public override Page CreateRightPage(PassportController passport)
    {
        return new PuzzleCollectionsMainRightPage(passport);
    }

    public override bool IsAvailable()
    {
        return TutorialType.PuzzleEventBookmarkTutorial.IsShown();
    }

    public override LinkedListNode<PageSpread> GetNextPage(PassportController passport)
    {
        return passport.EnumeratePagesByGroup(PagesGroup.Puzzles)
            .LastOrDefault()
            .EnumerateNext()
            .FirstOrDefault();
    }

    public override LinkedListNode<PageSpread> GetPrevPage(PassportController passport)
    {
        // Starting from the group's first node, not from this spread, makes every PuzzlesMain
        // spread step back to the same neighbour.
        return passport.EnumeratePagesByGroup(PagesGroup.PuzzlesMain)
            .FirstOrDefault()
            .EnumeratePrevious()
            .FirstOrDefault();
    }
}
