/*
 * Base dialog that lists ChestBonus rewards in a horizontal scroll view, where tapping a reward
 * shows a bubble about it and the claim button ends the dialog. The constructor starts
 * batch-loading reward items and makes one slot per reward. InitializeAsync clones one template
 * per slot, and InitializeTask initializes the slots, wires their clicks and releases the load
 * state. Clicks are queued in eventQueue and handled one at a time by EventLoop. Subclasses extend
 * HandleEvent and can set breakLoop to close the dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.RewardDialogs.New;
using TravelMatch.Types.Components;
using static Match.WidgetExtensions;

namespace Match.Events.TravelPass;

public abstract class CommonRewardListDialog : FlowLayoutFixDialog
{
    /// <summary>
    /// Data needed only while loading. It is reset to default once the slots are built, so it must
    /// not be read after InitializeTask.
    /// </summary>
    protected struct LoadContext
    {
        public BasicRewardDialog.ChestBonusItemBatchLoader chestBonusItemBatchLoad;
        public CommonRewardList.RewardSlot[] loadRewardSlots;
        public QueueBatch<Widget> rewardTemplates;
    }

    private SlotScrollView<CommonRewardList.RewardSlot> slotScrollView;
    private Bubble rewardsBubble;
    protected bool breakLoop;
    protected LoadContext loadContext;
    protected EventQueue eventQueue = new EventQueue();

    public CommonRewardListDialog(string scenePath, IReadOnlyCollection<ChestBonus> batchLoadRewards, IEnumerable<ChestBonus> slotRewards = null) : base(scenePath, "Show")
    {
        loadContext.chestBonusItemBatchLoad = new BasicRewardDialog.ChestBonusItemBatchLoader(batchLoadRewards);
        // Without slotRewards, the batch-load list also supplies the slots.
        loadContext.loadRewardSlots = (slotRewards ?? batchLoadRewards).Select(r => new CommonRewardList.RewardSlot(r)).ToArray();

        StartLoading();
    }

    public override AsyncDialog StartLoading()
    {
        base.StartLoading();
        // Batch loading starts only when the base call left the dialog unloaded.
        if (!IsLoaded)
        {
            loadContext.chestBonusItemBatchLoad.BeginLoad();
        }
        return this;
    }

    protected override ISlotScrollView GetScrollView()
    {
        return slotScrollView;
    }

    protected override void InitializeAsync()
    {
        var templateGroup = Root["RewardTemplateGroup"];
        // The template group is removed from the scene and used only as the source for one clone
        // per slot.
        templateGroup.Unlink();
        templateGroup.CreateCloneBatchTask(loadContext.loadRewardSlots.Length, out loadContext.rewardTemplates);
    }

    protected override IEnumerator<object> InitializeTask()
    {
        var scrollGroup = Root["ScrollGroup"];

        var slotContent = (Frame)scrollGroup["Slots"];
        var layout = slotContent.Layout;
        // The frame's layout is held aside while the scroll view is built around the frame, then
        // given to the scroll view's content.
        slotContent.Layout = null;
        ScrollView scrollView;
        // More than 10 slots get a slider. With 10 or fewer the slider widget is disposed and
        // bouncing is turned off. Example: 12 rewards keep the slider, 8 do not.
        if (loadContext.loadRewardSlots.Length > 10)
        {
            scrollView = new ScrollViewWithSlider(slotContent, scrollGroup["Slider"], ScrollDirection.Horizontal, false);
        }
        else
        {
            scrollGroup["Slider"].UnlinkAndDispose();
            scrollView = new ScrollView(slotContent, ScrollDirection.Horizontal, false) { BounceZoneThickness = 0 };
        }
        scrollView.Content.Layout = layout;

        slotScrollView = new SlotScrollView<CommonRewardList.RewardSlot>(scrollView)
        {
            CenterWhenContentFits = true,
        };

        Root.Find<ImageCombiner>("ImageCombiner").CustomMaterial = ImageCombinerWithTransparentRenderTextureMaterital.Instance;
        rewardsBubble = new Bubble(Root["RewardsBubble"], Root["BubblePlacementLocator"]);

        // Waits until every slot has finished initializing from its cloned template and the loaded
        // items.
        yield return TaskExtensions.RunParallel(loadContext.loadRewardSlots.Select(s => s.InitializeTask(loadContext.rewardTemplates, loadContext.chestBonusItemBatchLoad)));

        foreach (var slot in loadContext.loadRewardSlots)
        {
            var slotRoot = slot.Root;
            // The foreach variable is fresh on each pass, so every click queues its own slot.
            slotRoot.Clicked += () => eventQueue.Enqueue(new CommonRewardList.RewardClicked { Value = slot });
            slotScrollView.Add(slot);
        }

        if (Root.Animations.TryFind("RewardsCount", out var ani))
        {
            new BuildYourIsland.Animations.CountAnimation(ani).Set(loadContext.loadRewardSlots.Length);
        }

        loadContext.chestBonusItemBatchLoad.Dispose();
        loadContext = default;

        var claimButton = Root["BtnClaim"];
        claimButton.Clicked += () => eventQueue.Enqueue(BasicEventInstanced<CommonRewardList.ClaimClicked>.Instance);

        Root.Tasks.Add(MainTask());

        // Must run after slotScrollView is set, because the base class starts reading the scroll
        // view every frame.
        yield return base.InitializeTask();
    }

    private IEnumerator<object> MainTask()
    {
        yield return Root;

        yield return EventLoop();

        Close();
    }

    private IEnumerator<object> EventLoop()
    {
        // One result object is reused for every event and reset to false before each handler runs.
        var wasHandled = new TaskResult<bool>();

        while (!breakLoop)
        {
            while (!breakLoop && eventQueue.TryDequeue(out var @event))
            {
                wasHandled.Value = false;
                yield return HandleEvent(@event, wasHandled);
                if (wasHandled.Value) continue;

                EventQueue.HandleUnknownEvent(@event, this);
            }
            // When the queue is empty, waits a frame before checking again.
            yield return null;
        }
    }

    public virtual IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
    {
        // Stays true when a case below matches and is set to false only when none does, so
        // overrides can call this and check the result.
        wasHandled.Value = true; // optimistic when in default
        switch (@event)
        {
            case CommonRewardList.ClaimClicked:
            {
                breakLoop = true;
                yield break;
            }

            case CommonRewardList.RewardClicked click:
            {
                yield return HandleBubbleEvent(click.Value);
                yield break;
            }
        }

        wasHandled.Value = false;
    }

    private IEnumerator<object> HandleBubbleEvent(CommonRewardList.RewardSlot target)
    {
        yield return slotScrollView.ScrollTo(target, false);
        rewardsBubble.BindTo(new Bubble.RewardTarget(target.Reward, target.Root["RewardTemplate"]));
        yield return TaskExtensions.FastWaitPredicate.WaitWhile(() => !The.Window.Input.WasTouchBegan() && !The.Window.Input.WasKeyPressed(Key.MouseWheelUp) && !The.Window.Input.WasKeyPressed(Key.MouseWheelDown));
        rewardsBubble.Unbind(false);
        // wait for touch release
        yield return Task.WaitWhile(() => The.Window.Input.IsTouching());
        yield return null;
        // Drops a queued click on the same slot, so the tap that closed the bubble does not open
        // it again.
        if (eventQueue.TryPeek<CommonRewardList.RewardClicked>(out var clicked) && clicked.Value == target)
        {
            eventQueue.Dequeue();
        }
    }
}
