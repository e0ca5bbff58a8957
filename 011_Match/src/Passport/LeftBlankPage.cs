/*
 * Blank left passport page cloned from its template and shown immediately.
 */
using Lime;

namespace Match.Passport
{
	public class LeftBlankPage : Page
	{
		public LeftBlankPage(PassportController passport) : base(passport, "LeftBlankPage")
		{
			Root.RunAnimation("Shown");
		}
	}
}
