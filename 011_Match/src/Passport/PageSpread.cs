/*
 * Describes one two-page spread of the passport. Subclasses create its left and right pages, and
 * this base class handles ordering and navigation. To navigate, it finds the spread's node in the
 * controller's linked list and walks forward or backward to the first neighbour whose IsAvailable
 * returns true. IsFirst and IsLast are true when no such neighbour exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.Passport;

public abstract class PageSpread : IComparable<PageSpread>
{
    public PagesGroup Group { get; }
    public bool SkipOnMassPageSwitch { get; }

    public int Index { get; set; }

    public PageSpread(PagesGroup group, bool skipOnMassPageSwitch = false)
    {
        Group = group;
        SkipOnMassPageSwitch = skipOnMassPageSwitch;
    }

    public abstract Page CreateLeftPage(PassportController passport);
    public abstract Page CreateRightPage(PassportController passport);

    public int CompareTo(PageSpread other)
    {
        // A null other sorts before this spread, so the result is 1. Otherwise order follows Index
        // alone, so two spreads with equal indexes compare as 0.
        return other == null ? 1 : Index.CompareTo(other.Index);
    }

    public virtual bool IsAvailable()
    {
        return true;
    }

    public virtual int NotificationsCount()
    {
        return 0;
    }

    public virtual LinkedListNode<PageSpread> GetNextPage(PassportController passport)
    {
        var pageNode = passport.GetPageSpreadNode(this);

        // A spread the controller cannot find has no next page, so IsLast reports true for it.
        if (pageNode == null)
        {
            return null;
        }

        return pageNode
            .EnumerateNext()
            .FirstOrDefault(p => p.Value.IsAvailable());
    }

    public virtual LinkedListNode<PageSpread> GetPrevPage(PassportController passport)
    {
        var pageNode = passport.GetPageSpreadNode(this);
        LinkedListNode<PageSpread> prevPage = pageNode
            ?.EnumeratePrevious()
            .FirstOrDefault(p => p.Value.IsAvailable());

        // Stepping back onto a puzzle collections spread goes instead to the first available
        // spread of the PuzzlesMain group. If none is available, the result is null.
        if (prevPage?.Value is PuzzleCollectionsPageSpread)
        {
            return passport
                .EnumeratePagesByGroup(PagesGroup.PuzzlesMain)
                .FirstOrDefault(p => p.Value.IsAvailable());
        }

        return prevPage;
    }

    public bool IsLast(PassportController passport)
    {
        // This calls the virtual GetNextPage, so a subclass override changes what counts as last.
        return GetNextPage(passport) == null;
    }

    public bool IsFirst(PassportController passport)
    {
        return GetPrevPage(passport) == null;
    }
}
