/*
 * Creates a stamps page for a city, passing RightPage12 and 12 to StampsPage.
 */
namespace Match.Passport
{
	class StampsPage12 : StampsPage
	{
		public StampsPage12(City city, PassportController passport)
			: base(city, passport, "RightPage12", 12)
		{}
	}
}
