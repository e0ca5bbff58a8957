/*
 * A click event whose value is the BranchSlot whose claim button was pressed.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass;

public class ClaimClicked : BasicEvent<BranchSlot>
{
}
