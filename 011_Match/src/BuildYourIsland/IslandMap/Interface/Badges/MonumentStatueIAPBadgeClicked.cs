/*
 * Badge click event type parameterized by MonumentStatueIAP; it adds no members.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.Badges
{
    public class MonumentStatueIAPBadgeClicked : BasicEvent<MonumentStatueIAP.MonumentStatueIAP>
    {
    }
}
