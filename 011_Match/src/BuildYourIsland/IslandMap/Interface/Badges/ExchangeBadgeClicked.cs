/*
 * Event type for an exchange badge click; it declares no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class ExchangeBadgeClicked : BasicEventInstanced<ExchangeBadgeClicked>
    {
    }
}
