/*
 * Selection strategy that opens the first spread of the player-info group. It reports failure when
 * the passport has no such spread.
 */
using System.Collections.Generic;

namespace Match.Passport
{
    public class OpenFirstPageStrategy : IPageSelectionStrategy
    {
        public bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page)
        {
            page = passport.GetFirstGroupPageNode(PagesGroup.PlayerInfo);
            return page != null;
        }
    }
}
