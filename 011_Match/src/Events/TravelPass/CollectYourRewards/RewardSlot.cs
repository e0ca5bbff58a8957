/*
 * Scroll-view slot that shows a single reward. InitializeTask must run before Root is used: it
 * waits for a template widget from a shared queue, fills that template's "RewardTemplate" child
 * through the batch loader, and then locks the size. Dispose unlinks and disposes the widget and
 * clears Root, so a second call does nothing.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.CollectYourRewards {
    public class RewardSlot : IScrollViewSlot, IDisposable {
        public Widget Root { get; private set; }
        public readonly ChestBonus Reward;
        
        public RewardSlot(ChestBonus reward) {
            Reward = reward;
        }
        
        public IEnumerator<object> InitializeTask(ConcurrentQueue<Widget> templates, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch) {
            // Several slots can draw from the same queue, so each one waits until it gets its own
            // template.
            yield return templates.WaitTillDequeue(out var templateResult);
            Root = templateResult.Value;
            yield return chestBonusItemBatch.SetupPlaceholderTask(Reward, Root["RewardTemplate"]);
            // Pins both the minimum and maximum size to the size reached after setup.
            Root.MinMaxSize = Root.Size;
        }

        public void Dispose() {
            Root?.UnlinkAndDispose();
            Root = null;
        }
    }
}
