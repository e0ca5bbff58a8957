/*
 * Event type for a monuments badge click; it declares no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class MonumentsSeparateBadgeClicked : BasicEventInstanced<MonumentsSeparateBadgeClicked>
    {
    }
}
