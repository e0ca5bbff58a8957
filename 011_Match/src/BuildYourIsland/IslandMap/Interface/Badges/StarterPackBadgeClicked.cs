/*
 * Event type for a starter pack badge click, with no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class StarterPackBadgeClicked : BasicEventInstanced<StarterPackBadgeClicked>
    {
    }
}
