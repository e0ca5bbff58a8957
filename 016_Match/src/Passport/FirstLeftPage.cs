/*
 * Left page of the cover spread; it plays its Shown animation as soon as it is created.
 */
using Lime;
using Tangerine.UI;

namespace Match.Passport
{
	class FirstLeftPage : Page
	{
		public FirstLeftPage(PassportController passport) : base(passport, "1stLeftPage")
		{
			Root.RunAnimation("Shown");
		}
	}
}
