/*
 * Declares an event type, SlotClicked, derived from BasicEvent of BranchSlot.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass
{
    public class SlotClicked : BasicEvent<BranchSlot>
    { }
}
