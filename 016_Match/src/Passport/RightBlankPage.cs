/*
 * Passport page built from the plain BlankPage template.
 */
namespace Match.Passport
{
	using Lime;

	class RightBlankPage: Page
	{
		public RightBlankPage(PassportController passport): base(passport, "BlankPage") { }
	}
}
