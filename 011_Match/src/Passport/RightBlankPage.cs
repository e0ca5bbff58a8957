/*
 * Blank right passport page cloned from its template and shown immediately.
 */
using Lime;

namespace Match.Passport
{
	internal class RightBlankPage : Page
	{
		public RightBlankPage(PassportController passport) : base(passport, "RightBlankPage")
		{
			Root.RunAnimation("Shown");
		}
	}
}
