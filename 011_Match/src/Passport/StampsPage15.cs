/*
 * Creates a stamps page for a city, passing RightPage15 and 15 to StampsPage.
 */
namespace Match.Passport
{
	class StampsPage15 : StampsPage
	{
		public StampsPage15(City city, PassportController passport)
			: base(city, passport, "RightPage15", 15)
		{}
	}
}
