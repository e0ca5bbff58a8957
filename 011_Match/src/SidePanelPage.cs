/*
 * Internal enum for city and boat list pages, separate from the island SidePanelPage.
 */
namespace Match
{
	enum SidePanelPage
	{
		CityList,
		BoatList
	}
}
