/*
 * Passport page bound to the "LeftPage" scene, adding nothing to Page.
 */
using Lime;

namespace Match.Passport
{
	class LeftBlankPage : Page
	{
		public LeftBlankPage(PassportController passport) : base(passport, "LeftPage")
		{
		}
	}
}
