/*
 * Event type for an exit click; it declares no members.
 */
namespace Match.BuildYourIsland.IslandMap.ChargeMonument
{
    public class ExitClicked : BasicEventInstanced<ExitClicked>
    {
    }
}
