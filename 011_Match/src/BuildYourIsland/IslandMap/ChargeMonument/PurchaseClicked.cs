/*
 * Purchase-click event type parameterized by ChargePackSlot; it adds no members.
 */
namespace Match.BuildYourIsland.IslandMap.ChargeMonument
{
    public class PurchaseClicked : BasicEvent<ChargePackSlot>
    {
    }
}
