/*
 * A strategy returns a bool and, through an out parameter, a page-spread list node.
 */
using System.Collections.Generic;

namespace Match.Passport
{
	public interface IPageSelectionStrategy
	{
		bool TryGetPageToOpen(PassportController passport, out LinkedListNode<PageSpread> page);
	}
}
