/*
 * Binds one purchasable pass product and its reward list to an offer widget. InitializeTask fills
 * the numbered reward placeholders in parallel and then wires the buy button. The button enqueues
 * ActivateClicked carrying this slot and shows the product price. If the widget has a TimedRewards
 * node, a task rewrites its timer text with the event's remaining time on every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass.Offer;

public class PassSlot
{
    public Product Product { get; private init; }
    public IReadOnlyList<ChestBonus> Rewards { get; private init; }

    private readonly TravelPassEvent @event;
    private Widget root;
    private Widget buyButton;

    public PassSlot(TravelPassEvent @event, IReadOnlyList<ChestBonus> rewards, Product product)
    {
        this.@event = @event;
        Rewards = rewards;
        Product = product;
    }

    public IEnumerator<object> InitializeTask(Widget root, EventQueue eventQueue, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch)
    {
        this.root = root;

        // Placeholders are numbered from one. Three rewards fill "Rewards/Reward1" to
        // "Rewards/Reward3", so the widget must hold one per reward.
        yield return TaskExtensions.RunParallel(Enumerable.Range(0, Rewards.Count).Select(i => SetupRewardTask(i, chestBonusItemBatch)));

        // The button is wired only after every reward placeholder is set up.
        buyButton = this.root["BtnBuy"];
        buyButton.Clicked += () => eventQueue.Enqueue(new ActivateClicked { Value = this });
        buyButton.Components.Add(new PriceComponent(Product, "PriceState"));

        if (this.root.TryFind<Node>("TimedRewards", out _))
        {
            // Advance(0) runs the task's first step at once, so the timer text is filled before
            // the next frame.
            this.root.Tasks.Add(TimedRewardsGroupUpdateTask, null).Advance(0);
        }
    }

    private IEnumerator<object> SetupRewardTask(int index, BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatch)
    {
        var reward = Rewards[index];
        var placeholder = root[$"Rewards/Reward{index + 1}"];
        yield return chestBonusItemBatch.SetupPlaceholderTask(reward, placeholder);
        // The timed-avatar group is removed from each placeholder after setup.
        BasicRewardDialog.ChestBonusItem.RemoveAvatarTimedGroup(reward, placeholder);
    }

    private IEnumerator<object> TimedRewardsGroupUpdateTask()
    {
        var timerText = root["TimedRewards/TimerText"];
        // The loop has no exit of its own; it ends only when its task is stopped.
        while (true)
        {
            timerText.Text = Toolbox.GetFormattedTime(@event.GetTimeLeft(),true);
            yield return null;
        }
    }
}
