/*
 * Event type for a ticket mania badge click, with no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class TicketManiaBadgeClicked : BasicEventInstanced<TicketManiaBadgeClicked>
    {
    }
}
