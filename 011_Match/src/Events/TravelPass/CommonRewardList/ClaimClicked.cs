/*
 * Empty event class derived from BasicEventInstanced; it adds no members.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.CommonRewardList;

public class ClaimClicked : BasicEventInstanced<ClaimClicked>
{
}
