/*
 * Shows the given rewards in the event's UnclaimedRewardsDialog scene, with null for the slot
 * list.
 */
using System.Collections.Generic;
namespace Match.Events.TravelPass;

public class UnclaimedRewardsDialog : CommonRewardListDialog
{
    public UnclaimedRewardsDialog(TravelPassEvent @event, IReadOnlyCollection<ChestBonus> rewards) : base(
        $"{@event.GetFolderPath()}/UnclaimedRewardsDialog", rewards, null) { }
}
