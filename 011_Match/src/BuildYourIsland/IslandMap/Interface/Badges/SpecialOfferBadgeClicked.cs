/*
 * Event type for a special offer badge click, with no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class SpecialOfferBadgeClicked : BasicEventInstanced<SpecialOfferBadgeClicked>
    {
    }
}
