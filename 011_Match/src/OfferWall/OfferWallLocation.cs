/*
 * Three offer wall locations with implicit values 0 to 2.
 */
namespace Match.OfferWall
{
	public enum OfferWallLocation
	{
		DebugWindow,
		Shop,
		CityMap
	}
}
