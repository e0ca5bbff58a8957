/*
 * Slot in the unclaimed-rewards scroll view for a single private reward. InitializeTask takes the
 * next free template widget from the shared queue and lets the batch loader set up the reward in
 * its "RewardTemplate" child. It then freezes the size at its current value. Dispose removes and
 * disposes that widget and clears Root; calling it again is harmless.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.UnclaimedRewards {
    public class RewardSlot : IScrollViewSlot, IDisposable {
        private readonly ChestBonus reward;
        
        public Widget Root { get; private set; }
        
        public RewardSlot(ChestBonus reward) {
            this.reward = reward;
        }
        
        public IEnumerator<object> InitializeTask(ConcurrentQueue<Widget> templates, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch) {
            // Blocks until a template is free, since slots share one queue.
            yield return templates.WaitTillDequeue(out var templateResult);
            Root = templateResult.Value;
            yield return chestBonusItemBatch.SetupPlaceholderTask(reward, Root["RewardTemplate"]);
            // Minimum and maximum are both set to the size after setup.
            Root.MinMaxSize = Root.Size;
        }

        public void Dispose() {
            Root?.UnlinkAndDispose();
            Root = null;
        }
    }
}
