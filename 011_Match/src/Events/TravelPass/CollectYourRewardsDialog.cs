/*
 * Offers the premium travel pass as a last-chance purchase. The inherited slot list shows the
 * rewards from stage 1 up to the target stage, and the first stage's premium rewards get their own
 * numbered groups. The constructor builds both lists for the base, and the batch loader receives
 * their union so every item shown is preloaded. A countdown task queues EventExpired when time
 * runs out. HandleEvent ends the event loop on that event or on a successful claim purchase, and
 * other events fall through to LastChanceDialog.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Lime;
using Match.Events.TravelPass.CommonRewardList;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass;

public class CollectYourRewardsDialog : LastChanceDialog
{
    /// <summary>
    /// Premium rewards of stage 0, shown in the FirstStageRewards groups and handed to
    /// PremiumRewardDialog after a purchase.
    /// </summary>
    private readonly IReadOnlyList<ChestBonus> firstStageRewards;
    private readonly TravelPassEvent @event;

    public CollectYourRewardsDialog(TravelPassEvent @event, Stage targetStage, City? city) : base(
        $"{@event.GetFolderPath()}/CollectYourRewardsDialog",
        GetLoaderRewards(@event, targetStage), GetSlotRewards(@event, targetStage), city)
    {
        this.@event = @event;
        firstStageRewards = @event.GetStage(0).PremiumBranch.Rewards;
    }

    public Dialog? RewardDialog { get; private set; }

    private static List<ChestBonus> GetSlotRewards(TravelPassEvent @event, Stage targetStage)
    {
        // Skips stage 0 and takes targetStage.Index stages, so for an Index of 3 it collects the
        // premium rewards of the stages at positions 1, 2 and 3.
        return TravelPassEvent.CombineRewards(@event.GetStages().Skip(1).Take(targetStage.Index)
            .SelectMany(s => s.PremiumBranch.Rewards)
            .ToArray());
    }

    private static List<ChestBonus> GetLoaderRewards(TravelPassEvent @event, Stage targetStage)
    {
        var rewards = GetSlotRewards(@event, targetStage);
        rewards.AddRange(@event.GetStage(0).PremiumBranch.Rewards);
        return rewards;
    }

    protected override IEnumerator<object> InitializeTask()
    {
        var firstStageRewardsGroup = Root!["FirstStageRewards"];
        for (var index = 0; index < firstStageRewards.Count; index++)
        {
            // Groups are named from 1, so for N first-stage rewards the scene needs children named
            // 1 through N.
            var group = firstStageRewardsGroup[(index + 1).ToString()];
            var placeholder = group["RewardTemplate"];
            var slot = new RewardSlot(firstStageRewards[index]);
            yield return slot.InitializeTask(group, placeholder, loadContext.chestBonusItemBatchLoad);
            BasicRewardDialog.ChestBonusItem.RemoveAvatarTimedGroup(firstStageRewards[index], placeholder);
            placeholder.TryRunAnimation("TravelPassOffer");
            group.Clicked += () => eventQueue!.Enqueue(new RewardClicked {Value = slot});
        }

        // ReSharper disable once RedundantToStringCall
        Root.RunAnimation(firstStageRewards.Count.ToString(), "TopRewardCount");

        yield return base.InitializeTask();
        Root.Tasks.Add(UpdateTimeTask).Advance(0);
    }

    public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
    {
        wasHandled.Value = true;
        switch (@event)
        {
            case EventExpired:
                breakLoop = true;
                break;
            case ClaimClicked:
                {
                    var isPurchased = new TaskResult<bool>();
                    // If the purchase does not succeed the dialog stays open; on success only the
                    // first-stage rewards go to the reward dialog.
                    yield return Purchases.MakePurchaseTask(Product, city, isPurchased);
                    if (isPurchased.Value)
                    {
                        IsPurchased = true;
                        breakLoop = true;
                        RewardDialog = new PremiumRewardDialog(this.@event, firstStageRewards);
                        yield return RewardDialog.WaitTillShown();
                    }

                    break;
                }
            default:
                wasHandled.Value = false;
                break;
        }

        if (!wasHandled.Value)
        {
            yield return base.HandleEvent(@event, wasHandled);
        }
    }

    private IEnumerator<object> UpdateTimeTask()
    {
        var timer = (IText)Root!["TimerText"];
        while (true)
        {
            var time = @event.GetTimeLeft();
            if (time <= TimeSpan.Zero)
            {
                timer.Text = Toolbox.GetFormattedTime(TimeSpan.Zero);
                // Queued once and the task then stops, so HandleEvent receives a single
                // EventExpired.
                eventQueue!.Enqueue(EventExpired.Instance);
                yield break;
            }

            timer.Text = Toolbox.GetFormattedTime(time);
            yield return null;
        }
        // ReSharper disable once IteratorNeverReturns
    }
}
