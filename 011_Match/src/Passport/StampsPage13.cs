/*
 * Creates a stamps page for a city, passing RightPage13 and 13 to StampsPage.
 */
namespace Match.Passport
{
	class StampsPage13 : StampsPage
	{
		public StampsPage13(City city, PassportController passport)
			: base(city, passport, "RightPage13", 13)
		{}
	}
}
