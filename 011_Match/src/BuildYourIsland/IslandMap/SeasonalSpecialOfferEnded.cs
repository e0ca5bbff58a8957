/*
 * Event type with no members, derived from BasicEventInstanced over itself.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public class SeasonalSpecialOfferEnded : BasicEventInstanced<SeasonalSpecialOfferEnded>
	{
	}
}
