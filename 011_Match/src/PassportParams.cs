/*
 * Options for opening the passport: a page selection strategy and a close callback.
 */
using System;
using Match.Passport;

namespace Match
{
	public struct PassportParams
	{
		public IPageSelectionStrategy PageSelectionStrategy;
		public Action OnClose;
	}
}
