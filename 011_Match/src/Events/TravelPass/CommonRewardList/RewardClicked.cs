/*
 * Event class whose Value holds a RewardSlot; it adds no members.
 */
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.CommonRewardList;

public class RewardClicked : BasicEvent<RewardSlot>
{
}
