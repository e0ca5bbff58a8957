/*
 * Wraps one ChestBonus reward as a scroll-view slot whose widget is set up asynchronously. Each
 * InitializeTask overload assigns Root, waits for the batch loader to fill a placeholder, and then
 * pins Root's minimum and maximum size to its resulting size. Dispose detaches and releases Root.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.CommonRewardList;

public class RewardSlot : IScrollViewSlot, IDisposable
{
	public Widget Root { get; private set; }

	public readonly ChestBonus Reward;
	
	public RewardSlot(ChestBonus reward)
	{
		Reward = reward;
	}

	public IEnumerator<object> InitializeTask(WidgetExtensions.QueueBatch<Widget> templates, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch)
	{
		// Suspends until a template widget is taken from the shared queue; its placeholder child
		// is "RewardTemplate".
		yield return templates.WaitTillDequeue(out var templateResult);
		Root = templateResult.Value;
		yield return chestBonusItemBatch.SetupPlaceholderTask(Reward, Root["RewardTemplate"]);
		// Size is pinned only after the reward content is in place, so the slot keeps the size it
		// had once filled.
		Root.MinMaxSize = Root.Size;
	}
	
	public IEnumerator<object> InitializeTask(Widget root, Widget placeholder, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch)
	{
		Root = root;
		yield return chestBonusItemBatch.SetupPlaceholderTask(Reward, placeholder);
		Root.MinMaxSize = Root.Size;
	}

	public void Dispose()
	{
		Root?.UnlinkAndDispose();
		// Clearing Root makes a second Dispose call a no-op.
		Root = null;
	}
}
