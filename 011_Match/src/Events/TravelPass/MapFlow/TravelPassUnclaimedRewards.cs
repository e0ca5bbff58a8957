/*
 * Map-flow step that hands out TravelPass rewards which were completed but never claimed.
 * ShouldShow first ticks the event, then passes only when the event is enabled, its assets are
 * available and at least one reward is pending. PlayEventTask applies the rewards, empties the
 * pending list, saves, reports tracking and waits for the dialog to close.
 */
using Lime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Match.Events.TravelPass.MapFlow
{
    public class TravelPassUnclaimedRewards<T> : MapFlowEvent<T> where T : IMapInternals
    {

        /// <summary>
        /// Not a one-time step, so it can pass again whenever new rewards pile up.
        /// </summary>
        public override bool ShowOnce => false;

        private TravelPassEvent @event => The.EventManager.TravelPass;

        public override IEnumerator<object> PlayEventTask(T map)
        {
            // The rewards are applied while the list is still in progress; the progress argument
            // is passed as null.
            Toolbox.Apply(@event.Progress.CompletedRewardsToClaim, (GameProgress)null);

            // Keeps the applied list so tracking and the dialog can still read it after progress
            // gets a fresh empty list, which the save then persists.
            var bonuses = @event.Progress.CompletedRewardsToClaim;
            @event.Progress.CompletedRewardsToClaim = new();
            The.ApplicationData.SaveOnNextFrame();

            DataTracking.FireEventCollectChestBonus(bonuses, "tp_unclaimed_rewards");

            yield return new UnclaimedRewardsDialog(@event, bonuses).WaitForDisappear();
        }

        public override bool ShouldShow(T map)
        {
            // Ticks first so the enabled check and the pending list reflect the current event
            // state.
            @event.TickEvent();
            return @event.IsEnabled() && @event.IsAssetsAvailable() && @event.Progress.CompletedRewardsToClaim.Any();
        }

    }
}
