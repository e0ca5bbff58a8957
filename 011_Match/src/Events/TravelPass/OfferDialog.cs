/*
 * Sells either the premium or the elite travel pass from two offer slots and, after a purchase,
 * shows the matching rewards. Loading builds both slots and a shared batch loader for all their
 * rewards. Initialization sets up the slots in parallel, frees the loader, and starts a countdown
 * task and the main task. Buttons and the countdown feed a private event queue, which EventLoop
 * polls until exit, expiry or a successful purchase; MainTask then closes the dialog.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland;
using Match.Events.TravelPass.Offer;
using Match.RewardDialogs.New;

namespace Match.Events.TravelPass;

public class OfferDialog : AsyncDialog
{
    private readonly TravelPassEvent @event;
    private readonly City? city;
    private readonly EventQueue eventQueue = new();

    private PassSlot? premiumSlot;
    private PassSlot? eliteSlot;
    private BasicRewardDialog.ChestBonusItemBatchLoader? chestBonusItemBatchLoad;

    protected override bool DisableBackgroundRendering => true;
    protected override bool DisableBackgroundUpdating => true;

    public bool IsPurchased { get; private set; }
    public Dialog? RewardDialog { get; private set; }

    public OfferDialog(TravelPassEvent @event, City? city) : base($"{@event.GetFolderPath()}/TravelPassOfferDialog", "Show")
    {
        this.@event = @event;
        this.city = city;
        StartLoading();
    }

    public override AsyncDialog StartLoading()
    {
        base.StartLoading();
        // Skipped once the dialog is loaded, so the slots and the loader are not rebuilt.
        if (!IsLoaded)
        {
            premiumSlot = new PassSlot(@event, @event.GetStage(0).PremiumBranch.Rewards!, Purchases.TravelPassPremium);
            eliteSlot = new PassSlot(@event, @event.GetElitePassRewards(false), Purchases.TravelPassElite);

            chestBonusItemBatchLoad =
                new BasicRewardDialog.ChestBonusItemBatchLoader(premiumSlot.Rewards.Concat(eliteSlot.Rewards));
            chestBonusItemBatchLoad.BeginLoad();
        }
        return this;
    }

    protected override IEnumerator<object> InitializeTask()
    {
        yield return new[]
        {
            premiumSlot!.InitializeTask(Root!["PremiumOffer"], eventQueue, chestBonusItemBatchLoad!),
            eliteSlot!.InitializeTask(Root!["EliteOffer"], eventQueue, chestBonusItemBatchLoad!),
        }.RunParallel();
        // Both slots have finished initializing here, so the shared loader is no longer needed.
        chestBonusItemBatchLoad!.Dispose();
        chestBonusItemBatchLoad = null;

        Root!["BtnExit"].Clicked += () => eventQueue.Enqueue(ExitClicked.Instance);
        // Stepped once with zero time so the timer text is set at once.
        Root!.Tasks.Add(UpdateTimeTask).Advance(0);
        Root!.Tasks.Add(MainTask);
    }

    protected override bool HandleAndroidBackButton()
    {
        eventQueue.Enqueue(ExitClicked.Instance);
        return true;
    }

    private IEnumerator<object> MainTask()
    {
        yield return Root!;
        yield return EventLoop();
        Close();
    }

    private IEnumerator<object> EventLoop()
    {
        while (true)
        {
            // Handles queued events without waiting and yields a frame only when the queue is
            // empty.
            if (eventQueue.TryDequeue(out var ev))
            {
                switch (ev)
                {
                    case EventExpired:
                    case ExitClicked:
                        yield break;
                    case ActivateClicked activateClicked:
                        var isPurchased = new TaskResult<bool>();
                        yield return Purchases.MakePurchaseTask(activateClicked.Value.Product, city, isPurchased);
                        if (isPurchased.Value)
                        {
                            // Waits for the wheel of fortune when needed, before the purchase is
                            // recorded and the reward dialog opens.
                            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
                            IsPurchased = true;

                            // Any slot other than premiumSlot is treated as elite and gets
                            // GetElitePassRewards(true); the premium slot gets the stage 0 premium
                            // rewards.
                            var rewards = activateClicked.Value != premiumSlot
                                ? @event.GetElitePassRewards(true)
                                : @event.GetStage(0).PremiumBranch.Rewards;
                            RewardDialog = new PremiumRewardDialog(@event, rewards);
                            yield return RewardDialog.WaitTillShown();
                            yield break;
                        }
                        // A failed purchase keeps the loop running, so later events are still
                        // handled.
                        break;
                    default:
                        EventQueue.HandleUnknownEvent(ev, this);
                        break;
                }
            }
            else
            {
                yield return null;
            }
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
                eventQueue.Enqueue(EventExpired.Instance);
                yield break;
            }

            timer.Text = Toolbox.GetFormattedTime(time);
            yield return null;
        }
        // ReSharper disable once IteratorNeverReturns
    }
}
