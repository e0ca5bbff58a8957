/*
 * Event type for a seasonal special offer badge click, with no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class SeasonalSpecialOfferBadgeClicked : BasicEventInstanced<SeasonalSpecialOfferBadgeClicked>
    {
    }
}
