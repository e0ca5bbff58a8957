/*
 * Declares an event type with no members that derives from BasicEventInstanced of itself.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.UnclaimedRewards {
    public class ClaimClicked : BasicEventInstanced<ClaimClicked> {}
}
