/*
 * Builds and runs the travel pass screen. The constructor snapshots the stage data, and a
 * thread-pool job builds one stage slot per regular stage and starts loading their chest bonus
 * rewards as a batch. InitializeAsyncTask waits for that batch, initializes every slot, then
 * assembles the scroll view, progress bar, pass group, end-of-content slot and flying rewards.
 * InitializeTask waits for all of this before starting the timer and MainTask. MainTask plays the
 * first-visit tutorial and the stage completion animations, then handles eventQueue in EventLoop
 * until exit or expiry and closes. Buttons, the timer, tutorials and slots talk to the dialog by
 * enqueueing events into eventQueue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lime;
using Match;
using Match.BuildYourIsland;
using Match.RewardDialogs.New;
using Match.Tutorial;
using RainbowDash;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;
using Branch = Match.Events.TravelPass.TravelPass.BranchSlot;
using ChestBonusItemBatch = Match.RewardDialogs.New.BasicRewardDialog.ChestBonusItemBatchLoader;
using Task = Lime.Task;
using PassGroup = Match.Events.TravelPass.TravelPass.PassGroup;
using ActivateClicked = Match.Events.TravelPass.TravelPass.ActivateClicked;
using BasicSlot = Match.Events.TravelPass.TravelPass.BasicSlot;

namespace Match.Events.TravelPass
{
    public class TravelPassDialog : AsyncDialog
    {
        readonly TravelPassEvent @event;
        /// <summary>
        /// Optional; passed on to tutorial scenes and the offer dialog, and reused when the debug
        /// menu reopens the dialog.
        /// </summary>
        readonly City? city;

        TravelPass.ProgressBar progressBar;
        Bubble rewardsBubble;
        TravelPass.PassGroup passGroup;
        TravelPass.FlyingRewards flyingRewards;
        SlotScrollView<TravelPass.BasicSlot> stageScrollView;
        TravelPass.EoCSlot eocSlot;
        /// <summary>
        /// Written every late frame by a repeating task so AfterOrientationChanged can restore the
        /// scroll position after the layout is rebuilt.
        /// </summary>
        float savedScrollFraction;

        /// <summary>
        /// Shared with the slots, progress bar, pass group and end-of-content slot; EventLoop and
        /// HandleSingleEvent take events from it one at a time.
        /// </summary>
        EventQueue eventQueue = new EventQueue();

        class LoadEntry
        {
            public Widget Widget;
            public IEnumerator<object> Task;
        }

        /// <summary>
        /// Data handed from the constructor and background job to InitializeAsyncTask, which resets
        /// it to default when done so the slot arrays and batch are no longer referenced.
        /// </summary>
        struct LoadContext
        {
            /// <summary>
            /// Volatile because the thread-pool job writes it and InitializeAsyncTask polls it; it
            /// is assigned last, so seeing it non-null also means loadStageSlots is ready.
            /// </summary>
            public volatile ChestBonusItemBatch chestBonusItemBatchLoad;
            public TravelPass.StageSlot[] loadStageSlots;
            public WidgetExtensions.QueueBatch<Widget> stageTemplates;
            public Stage[] stages;
            public Stage[] eocStages;
            public Stage currentStage;
            public bool isPremium;
        }

        LoadContext loadContext;

        /// <summary>
        /// Completion of InitializeAsyncTask; InitializeTask yields on it before starting any
        /// gameplay tasks.
        /// </summary>
        TaskExtensions.FastWaitPredicate asyncTaskPredicate;

        protected override bool DisableBackgroundRendering => true;
        protected override bool DisableBackgroundUpdating => true;

        public TravelPassDialog(TravelPassEvent @event,
                                City? city = null)
                : base(string.Concat(@event.GetFolderPath(), "/TravelPassDialog"),
                    animation: "Show",
                    layer: Layer.Dialog)
        {
            this.@event = @event;
            this.city = city;

            // Stage 0 is forced complete before the snapshots below, so GetCurrentStage and the
            // later claim logic never see it locked.
            if (!this.@event.GetStage(0).IsCompleted())
            {
                this.@event.CompleteStage(this.@event.GetStage(0));
            }

            // Regular stages each get a StageSlot; EoC stages are all shown by the single EoCSlot.
            loadContext.stages = @event.GetStages().Where(s => !s.IsEoC()).ToArray();
            loadContext.eocStages = @event.GetStages().Where(s => s.IsEoC()).ToArray();
            loadContext.currentStage = @event.GetCurrentStage();
            loadContext.isPremium = @event.IsPremium();

            // Loading is kicked off during construction, so slot building runs while the dialog
            // asset is still being prepared.
            StartLoading();
        }
        /// <summary>
        /// Only schedules work when the dialog is not already loaded. The job creates a StageSlot
        /// per regular stage, gathers every branch's rewards into one list and starts a single
        /// batch load for them.
        /// </summary>
        public override AsyncDialog StartLoading()
        {
            base.StartLoading();
            if (!IsLoaded)
            {
                AssetLoader.ThreadPool.EnqueueAssetsSafeWork(
                    () =>
                    {
                        loadContext.loadStageSlots =
                                loadContext.stages.Select(s => new TravelPass.StageSlot(
                                                              s,
                                                              @event)).ToArray();

                        var chestBonusItems = new List<ChestBonus>();
                        foreach (var slot in
                                 loadContext.loadStageSlots.SelectMany(s => s.Branches))
                        {
                            slot.PopulateRewardsToSetup(chestBonusItems);
                        }

                        var batch = new ChestBonusItemBatch(chestBonusItems);
                        batch.BeginLoad();
                        // Must stay the last assignment: InitializeAsyncTask treats a non-null
                        // value as the signal that all job results are ready.
                        loadContext.chestBonusItemBatchLoad = batch;
                    });
            }

            return this;
        }
        /// <summary>
        /// Detaches the StageTemplate widget and starts cloning it once per regular stage; the
        /// resulting batch is consumed by each StageSlot's own init task. The rest of setup then
        /// runs on the thread pool.
        /// </summary>
        protected override void InitializeAsync()
        {
            var slot = Root["StageTemplate"];
            slot.Unlink();

            slot.CreateCloneBatchTask(
                    loadContext.stages.Length,
                    out loadContext.stageTemplates);

            asyncTaskPredicate =
                    AssetLoader.ThreadPool.RunTaskAssetsSafe(InitializeAsyncTask());
        }
        IEnumerator<object> InitializeAsyncTask()
        {
            // Polls once per frame until the background job publishes the batch.
            while (loadContext.chestBonusItemBatchLoad == null)
            {
                yield return null;
            }

            var loadTask = default(TaskExtensions.FastWaitPredicate);

            // Select is lazy, so every slot task is started while WaitAll enumerates it, inside
            // the transaction; finally guarantees EndTransaction runs even if starting a task
            // throws.
            AssetLoader.ThreadPool.BeginTransaction();
            try
            {
                loadTask = loadContext.loadStageSlots.Select(
                                              s =>
                                                      AssetLoader.ThreadPool.RunTaskAssetsSafe(
                                                              s.InitializeAsyncTask(
                                                                      eventQueue,
                                                                      loadContext.stageTemplates,
                                                                      loadContext.chestBonusItemBatchLoad),
                                                              0f,
                                                              false))
                                      .WaitAll();
            }
            finally
            {
                AssetLoader.ThreadPool.EndTransaction();
            }

            yield return loadTask;

            // Slots are added in the order header, regular stages, end-of-content slot; Slots[0]
            // is therefore the header, and GetStageSlots filters out the first and last.
            stageScrollView = new SlotScrollView<TravelPass.BasicSlot>(
                    (Frame)Root["StageSlots"],
                    GetScrollDirection());
            stageScrollView.BounceZoneThickness = 0f;

            var headerWidget = Root["HeaderSlot"];
            var eocWidget = Root["EoCSlot"];

            // Both widgets are unlinked from the layout so the scroll view can own them as slots.
            headerWidget.Unlink();
            eocWidget.Unlink();

            stageScrollView.Add(new TravelPass.BasicSlot(headerWidget));

            foreach (var slot in loadContext.loadStageSlots)
            {
                stageScrollView.Add(slot);
            }

            eocSlot = new TravelPass.EoCSlot(
                eocWidget,
                loadContext.eocStages,
                loadContext.isPremium,
                eventQueue);
            stageScrollView.Add(eocSlot);
            progressBar = new TravelPass.ProgressBar(
                    Root["ProgressBar"],
                    eventQueue);
            rewardsBubble = new Bubble(Root["RewardsBubble"], Root["BubblePlacementLocator"], stageScrollView);
            passGroup = new TravelPass.PassGroup(
                    Root["PassGroup"],
                    eventQueue);
            flyingRewards = new TravelPass.FlyingRewards(Root);

            var currentStage = loadContext.currentStage;
            // Level and goal are set to the current stage immediately, without waiting for
            // CompleteStages.
            progressBar.IncreaseLevel(currentStage.Index, out _, force: true, skipAnimation: false);
            progressBar.GoalAmount = currentStage.Threshold;

            // The bar starts from LastVisiblePoints, not PassPoints, so any gain since the last
            // visit is animated later by CompleteStages. Example: threshold 100 and 140 visible
            // points gives a full bar at 100.
            if (currentStage.IsCompleted() && currentStage.IsLast())
            {
                progressBar.AdvanceProgressTo(currentStage.Threshold, force: true);
            }
            else
            {
                progressBar.AdvanceProgressTo(
                        @event.Progress.LastVisiblePoints.Min(currentStage.Threshold),
                        force: true);
            }

            // Premium shows the premium pass state; otherwise the active, purchasable state.
            passGroup.StateAni.SwitchState(
                    loadContext.isPremium
                            ? PassGroup.State.Premium
                            : PassGroup.State.Active,
                    @immediately: true);

            progressBar.GoalTypeAni.SwitchState(currentStage.IsEoC()
                                                        ? TravelPass.ProgressBar.GoalType.Coins
                                                        : TravelPass.ProgressBar.GoalType.StarCandies,
                    @immediately: true);

            // Opens on the first stage slot that is not completed, or on the end-of-content slot
            // when every regular stage is done.
            var targetSlot =
                    stageScrollView.Slots.OfType<TravelPass.StageSlot>()
                                   .FirstOrDefault(s => !s.Stage.IsCompleted())
                    ?? (BasicSlot)eocSlot;
            // The initial scroll is deferred into a root task instead of happening inline during
            // setup.
            Root.Tasks.Add(Task.Delay(0f, () =>
            {
                ScrollToCenter(targetSlot, instant: true);
            }));
            // Returning true keeps the task repeating every frame.
            Root.LateTasks.Add(Task.Repeat(() =>
            {
                savedScrollFraction = stageScrollView.ScrollFraction;
                return true;
            }));

            Root["BtnExit"].Clicked += () => eventQueue.Enqueue(BasicEventInstanced<TravelPass.ExitClicked>.Instance);
            Root["BtnInfo"].Clicked += () => eventQueue.Enqueue(BasicEventInstanced<TravelPass.InfoClicked>.Instance);

            // All slots have finished their init tasks by now, so the chest bonus batch is
            // released; nothing after this point reads loadContext.
            loadContext.chestBonusItemBatchLoad.Dispose();
            loadContext = default;

            Root.Components.Get<OrientationComponent>().OrientationApplied += AfterOrientationChanged;
        }
        /// <summary>
        /// The timer task is advanced once with zero delta so the countdown text is filled before
        /// the first frame is shown.
        /// </summary>
        protected override IEnumerator<object> InitializeTask()
        {
            yield return asyncTaskPredicate;

            Root.Tasks.Add(UpdateTimeTask).Advance(delta: 0f);
            Root.Tasks.Add(MainTask);
        }
        /// <summary>
        /// Back behaves like the exit button; returning true marks the press as handled.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            eventQueue.Enqueue(BasicEventInstanced<TravelPass.ExitClicked>.Instance);
            return true;
        }
        /// <summary>
        /// Switching direction and forcing a layout pass moves the content, so the fraction
        /// recorded by the late task is reapplied afterwards.
        /// </summary>
        private void AfterOrientationChanged()
        {
            stageScrollView.ScrollDirection = GetScrollDirection();
            The.World.RefreshLayout();
            The.World.LayoutManager.Layout();
            stageScrollView.ScrollFraction = savedScrollFraction;
        }
        /// <summary>
        /// Startup animations run before any queued event is handled; EventLoop only returns on
        /// exit or expiry, after which the pending-completion flag is cleared and the dialog
        /// closes.
        /// </summary>
        IEnumerator<object> MainTask()
        {
            yield return RunStartupTasks();
            yield return EventLoop();

            @event.EventCompletedPending = false;

            Close();
        }
        /// <summary>
        /// Handles one event per iteration and awaits any dialog or animation it starts, so events
        /// queued meanwhile wait their turn. When isWaitingEvent is given it is set false on each
        /// dequeue and true whenever the queue is empty, which lets HandleSingleEvent stop after
        /// the queue drains.
        /// </summary>
        IEnumerator<object> EventLoop(TaskResult<bool> isWaitingEvent = null)
        {
            while (true)
            {
                if (eventQueue.TryDequeue(out var ev))
                {
                    if (isWaitingEvent != null)
                    {
                        isWaitingEvent.Value = false;
                    }

                    switch (ev)
                    {
                        // Both end the loop; in MainTask that leads to Close.
                        case TravelPass.EventExpired:
                        case TravelPass.ExitClicked:
                            yield break;

                        case TravelPass.InfoClicked:
                            yield return new InfographicsDialog(
                                    @event)
                                    .WaitForDisappear();
                            break;

                        case TravelPass.ActivateClicked:
                            yield return ShowOfferDialog();
                            break;

                        case TravelPass.ClaimClicked claim:
                        {
                            var branch = claim.Value.Branch;

                            // A rejected claim skips the reward flight and state change and moves
                            // on to the next event.
                            if (!@event.TryClaimBranch(branch))
                            {
                                continue;
                            }

                            flyingRewards.FlyRewards(claim.Value);
                            claim.Value.StateAni.SwitchState(TravelPass.BranchSlot.State.Claimed);
                            break;
                        }
                        // Shows the reward bubble for the tapped reward and waits until it is
                        // dismissed.
                        case TravelPass.RewardClicked bonus:
                            yield return HandleBubbleEvent(bonus.Target, bonus.Slot);
                            break;

                        case TravelPass.LockClicked lockClick:
                            // Only a locked premium branch opens the offer, and only while the
                            // pass is not yet premium.
                            if (!lockClick.IsPremium)
                            {
                                continue;
                            }

                            if (@event.IsPremium())
                            {
                                continue;
                            }

                            yield return ShowOfferDialog();
                            break;

                        default:
                            EventQueue.HandleUnknownEvent(ev, this);
                            break;
                    }
                }
                else
                {
                    if (isWaitingEvent != null)
                    {
                        isWaitingEvent.Value = true;
                    }
                    yield return null;
                }
            }
        }
        /// <summary>
        /// Runs EventLoop as a separate root task and advances it at once with the current delta,
        /// so an already-queued event is handled this frame. It waits until the loop reports an
        /// empty queue or ends, then stops it. Example: after the claim tutorial tap, ClaimClicked
        /// is dequeued (flag false), the claim is handled, the next iteration finds the queue empty
        /// (flag true) and the wait ends.
        /// </summary>
        IEnumerator<object> HandleSingleEvent()
        {
            var isWaitingEvent = new TaskResult<bool>();
            var task = Root.Tasks.Add(EventLoop(isWaitingEvent));
            task.Advance(Task.Current.Delta);
            yield return Task.WaitWhile(() => !isWaitingEvent.Value
                                           && !task.Completed);

            if (!task.Completed)
            {
                Root.Tasks.StopTask(task);
            }
        }
        IEnumerator<object> RunStartupTasks()
        {
            yield return Root;

            yield return WelcomeTutorial();
            yield return CompleteStages();
        }

        /// <summary>
        /// The tutorial is marked shown before its steps run, so closing the dialog partway through
        /// does not replay it.
        /// </summary>
        IEnumerator<object> WelcomeTutorial()
        {
            if (Match.Tutorial.TutorialType.TravelPassWelcomeTutorial.IsShown())
            {
                yield break;
            }

            TutorialType.TravelPassWelcomeTutorial.SetAsShown();

            yield return ClaimTutorial();
            yield return InfographicsTutorial();
            yield return PremiumBranchTutorial();
        }
        /// <summary>
        /// Targets the first completed stage whose free reward is unclaimed; with none there is
        /// nothing to show. The scroll runs under Root.Lock so the player cannot scroll away first.
        /// </summary>
        IEnumerator<object> ClaimTutorial()
        {
            var target =
                    GetStageSlots().FirstOrDefault(s => s.Stage.IsCompleted()
                                                   && !s.FreeBranch.Branch.IsClaimed);
            if (target == null)
            {
                yield break;
            }

            using (Root.Lock())
            {
                yield return ScrollToCenter(target);
            }

            // The same layer is used for the highlight and for the pushed target widget so the
            // target draws above the dim.
            var layer = Layer.Options;

            var tutorialInfo = new TutorialInfo
            {
                            Text = "[33510]"
                                   + "Welcome to the Travel pass! Here is your first reward!",
                            Highlight = TutorialHighlight.FingerTap,
                            CustomHighlightSetup = w =>
                                    TutorialScene.CommonSetupCustomHighlight(w, layer),
                            Accent = TutorialAccent.Fade,
                            DimMode = TutorialBackgroundDim.ExtraDark,
                            SamAnimation = SamAnimation.Idle,
                            CloseMode = TutorialCloseMode.ClickThrough,
                            CalcTargetPoint = () => target.FreeBranch.ClaimButton.GlobalCenter,
                            CalcHighlightRotationAngle = () => The.Application.IsPortraitOrientation
                                                                       ? 180f
                                                                       : 140f,
                            UpdateHighlightEveryFrame = true
                    };

            // Events queued before the tutorial are dropped so HandleSingleEvent only processes
            // what the tutorial tap produces.
            eventQueue.Clear();
            var tutorialScene = ShowTutorialScene(tutorialInfo, city);

            // The branch is lifted above the dim and input is limited to its claim button until
            // the tutorial scene disappears.
            using (target.FreeBranch.Root.PushToLayer(layer))
                using (target.FreeBranch.ClaimButton.RestrictInputScopeForTutorialClick(tutorialScene))
                    yield return tutorialScene.WaitForDisappear();

            yield return HandleSingleEvent();

            // Input stays locked until every task tagged for flying rewards has finished.
            using (Root.Lock())
            {
                yield return Task.WaitWhile(
                        () => Root.Tasks.AnyTagged(
                                TravelPass.FlyingRewards.TaskTag));
            }
        }

        /// <summary>
        /// Runs without a target check; it highlights the progress bar, restricts input to its
        /// infographics button, and whatever that tap enqueues is handled by HandleSingleEvent.
        /// </summary>
        IEnumerator<object> InfographicsTutorial()
        {
            var layer = Layer.Options;

            var tutorialInfo = new TutorialInfo
            {
                            Text = "[33511]"
                                   + "Beat levels and earn season points to unlock rewards. "
                                   + "Tap to learn more!”",
                            Highlight = TutorialHighlight.FingerTap,
                            CustomHighlightSetup = w =>
                                    TutorialScene.CommonSetupCustomHighlight(w, layer),
                            Accent = TutorialAccent.Fade,
                            DimMode = TutorialBackgroundDim.ExtraDark,
                            SamAnimation = SamAnimation.Idle,
                            CloseMode = TutorialCloseMode.ClickThrough,
                            CalcTargetPoint = () => progressBar.Root.GlobalCenter,
                            UpdateHighlightEveryFrame = true
                    };

            eventQueue.Clear();
            var tutorialScene = ShowTutorialScene(tutorialInfo, city);

            using (progressBar.Root.PushToLayer(layer))
                using (progressBar.InfographicsButton.RestrictInputScopeForTutorialClick(tutorialScene))
                    yield return tutorialScene.WaitForDisappear();

            yield return HandleSingleEvent();
        }

        /// <summary>
        /// Skipped when the pass is already premium or no stage is completed; it highlights the
        /// premium branch of the first completed stage.
        /// </summary>
        IEnumerator<object> PremiumBranchTutorial()
        {
            if (@event.IsPremium())
            {
                yield break;
            }

            var target = GetStageSlots().FirstOrDefault(s => s.Stage.IsCompleted());

            if (target == null)
            {
                yield break;
            }

            using (Root.Lock())
            {
                yield return ScrollToCenter(target);
            }

            var layer = Layer.Options;

            var tutorialInfo = new TutorialInfo
            {
                            Text = "[33512]"
                                   + "Purchasing the Travel pass will give you access to special rewards!",
                            Highlight = TutorialHighlight.FingerTap,
                            CustomHighlightSetup = w =>
                                    TutorialScene.CommonSetupCustomHighlight(w, layer),
                            Accent = TutorialAccent.Fade,
                            DimMode = TutorialBackgroundDim.ExtraDark,
                            SamAnimation = SamAnimation.Idle,
                            CloseMode = TutorialCloseMode.ClickThrough,
                            CalcTargetPoint = () => target.PremiumBranch.Root.GlobalCenter,
                            UpdateHighlightEveryFrame = true
                    };

            eventQueue.Clear();
            var tutorialScene = ShowTutorialScene(tutorialInfo, city);

            using (target.PremiumBranch.Root.PushToLayer(layer))
            {
                var btn = target.PremiumBranch.Root["BtnTutorial"];
                // The tutorial button is only visible for this tutorial and is the only clickable
                // widget until the scene disappears, then hidden again.
                btn.Visible = true;

                using (btn.RestrictInputScopeForTutorialClick(tutorialScene))
                {
                    yield return tutorialScene.WaitForDisappear();
                    btn.Visible = false;
                }
            }

            // Simulates a lock tap so HandleSingleEvent takes the same path as a real one, opening
            // the offer when the branch is premium.
            eventQueue.Enqueue(new TravelPass.LockClicked(target.PremiumBranch.Branch.IsPremium));

            yield return HandleSingleEvent();
        }

        /// <summary>
        /// Does nothing more unless the offer was purchased. On purchase the pass group,
        /// end-of-content slot and stage 0 premium branch switch state at once; the instant scrolls
        /// happen after the reward dialog closes but before it has disappeared, and CompleteStages
        /// runs at the end.
        /// </summary>
        IEnumerator<object> ShowOfferDialog()
        {
            var offerDialog = new OfferDialog(@event, this.city);
            yield return offerDialog.WaitTillClosed();

            if (!offerDialog.IsPurchased)
            {
                yield break;
            }

            passGroup.StateAni.SwitchState(PassGroup.State.Activation, immediately: true);
            eocSlot.PremiumStateAni.SwitchState(TravelPass.EoCSlot.PremiumState.Premium);
            GetSlot(0).PremiumBranch.StateAni.SwitchState(Branch.State.Unlocked, immediately: true);

            // Collected before waiting on the reward dialog: completed stages whose premium reward
            // is still unclaimed, which become claimable below.
            var validSlots = stageScrollView.Slots
                                            .OfType<TravelPass.StageSlot>()
                                            .Where(s => s.Stage.IsCompleted()
                                                   && !s.Stage.PremiumBranch.IsClaimed)
                                            .ToArray();

            var rewardDialog = offerDialog.RewardDialog;
            yield return rewardDialog.WaitTillClosed();

            using (Root.Lock())
            {
                // Either branch ends with every slot in validSlots in the Claim state; this one
                // animates the transition, the other applies it instantly.
                if (@event.Progress.PassLevel == PassLevel.Premium
                    || eocSlot.StateAni.State != TravelPass.EoCSlot.State.Locked)
                {
                    if (eocSlot.StateAni.State != TravelPass.EoCSlot.State.Locked)
                    {
                        ScrollToCenter(eocSlot, instant: true);
                    }
                    else
                    {
                        // Slots[0] is the header slot.
                        ScrollToCenter(stageScrollView.Slots[0], instant: true);
                    }

                    yield return rewardDialog.WaitForDisappear();

                    yield return passGroup.StateAni.SwitchState(PassGroup.State.Active);

                    // Stage 0 is the one the constructor forces complete.
                    yield return GetSlot(0).PremiumBranch.StateAni.SwitchState(Branch.State.Claimed);

                    // Unlocks are awaited one after another; slots whose lock widget is off screen
                    // switch instantly, so only visible ones cost time.
                    foreach (var slot in validSlots)
                    {
                        var isOnScreen = stageScrollView.IsWidgetOnScreen(slot.Root["LockGroup"]);
                        yield return slot.PremiumBranch.StateAni.SwitchState(Branch.State.Unlocked,
                                immediately: !isOnScreen);
                    }

                    yield return 0.1f;

                    // Not awaited, so all visible claim animations start together.
                    foreach (var slot in validSlots)
                    {
                        var isOnScreen = stageScrollView.IsSlotOnScreen(slot);
                        slot.PremiumBranch.StateAni.SwitchState(Branch.State.Claim, immediately: !isOnScreen);
                    }

                    if (eocSlot.StateAni.State != TravelPass.EoCSlot.State.Locked)
                    {
                        yield return eocSlot.LockAni.Unlock();
                    }
                }
                else
                {
                    foreach (var slot in validSlots)
                    {
                        slot.PremiumBranch.StateAni.SwitchState(Branch.State.Claim, immediately: true);
                    }

                    var currentStage = @event.GetCurrentStage();

                    // Scrolls to the end-of-content slot when it is already unlocked or the stage
                    // after the current one is an EoC stage.
                    if (eocSlot.StateAni.State != TravelPass.EoCSlot.State.Locked
                        || (@event.TryGetNexStage(currentStage.Index, out var nextStage)
                            && nextStage.IsEoC()))
                    {
                        ScrollToCenter(eocSlot, instant: true);
                    }

                    yield return rewardDialog.WaitForDisappear();
                    yield return passGroup.StateAni.SwitchState(PassGroup.State.Active);

                    if (eocSlot.StateAni.State != TravelPass.EoCSlot.State.Locked)
                    {
                        yield return eocSlot.LockAni.Unlock();
                    }
                }
            }

            // After the bonus dialog was displayed
            yield return CompleteStages();
        }

        /// <summary>
        /// Completes stages one by one while TryCompleteStage succeeds, then animates the bar and
        /// slots for each completed stage under an input lock. More than one completed stage
        /// switches to a tenfold speed multiplier and the fast level-up. Example: points crossing
        /// three thresholds give three entries, multiplier 10 and IncreaseLevelFast.
        /// </summary>
        IEnumerator<object> CompleteStages()
        {
            var completedStages = new List<Stage>();

            var currentStage = @event.GetCurrentStage();
            while (@event.TryCompleteStage(currentStage))
            {
                completedStages.Add(currentStage);
                currentStage = @event.GetCurrentStage();
            }

            // Visible points are saved before the animations, so a dialog closed midway opens next
            // time from the new value.
            if (@event.Progress.LastVisiblePoints != @event.PassPoints)
            {
                @event.Progress.LastVisiblePoints = @event.PassPoints;
                The.ApplicationData.SaveOnNextFrame();
            }

            using (Root.Lock())
            {
                var multiplier = completedStages.Count > 1 ? 10f : 1f;

                foreach (var stage in completedStages)
                {
                    // Complete level
                    yield return progressBar.AdvanceProgressTo(
                            stage.Threshold,
                            force: false,
                            multiplier: multiplier);

                    var isLast = stage.IsLast();

                    // Switches the goal icon to coins before the bar moves on to an EoC stage.
                    if (!isLast)
                    {
                        if (@event.GetStage(stage.Index + 1).IsEoC())
                        {
                            yield return progressBar.GoalTypeAni.SwitchState(TravelPass.ProgressBar.GoalType.Coins);
                        }
                    }

                    // Level increase
                    var nextLevel = isLast ? stage.Index : stage.Index + 1;
                    // For the last stage the level stays at its own index and the level-up
                    // animation is skipped.
                    TaskExtensions.FastWaitPredicate waitLevelIncrease;
                    var waitTask = default(TaskExtensions.FastWaitPredicate);

                    using (progressBar.Root.PushToLayer(Layer.ShopCoinEffect))
                    {
                        if (multiplier == 1f)
                        {
                            waitLevelIncrease = progressBar.IncreaseLevel(
                                    nextLevel,
                                    out waitTask,
                                    force: false,
                                    skipAnimation: isLast);
                        }
                        else
                        {
                            waitLevelIncrease = progressBar.IncreaseLevelFast(
                                    nextLevel,
                                    out waitTask,
                                    force: false,
                                    skipAnimation: isLast);
                        }
                    }

                    // The bar is reset to the next threshold once the first part of the level-up
                    // has played, before the whole level-up finishes.
                    yield return waitTask;

                    if (!isLast)
                    {
                        progressBar.Reset(@event.GetStage(stage.Index + 1).Threshold);
                    }

                    yield return waitLevelIncrease;
                }

                // Fills the bar for the first stage that could not be completed, capped at its
                // threshold. Example: threshold 200 and 150 points gives 150.
                if (!currentStage.IsCompleted())
                {
                    yield return progressBar.AdvanceProgressTo(
                            @event.PassPoints.Min(@event.GetCurrentStage().Threshold),
                            force: false,
                            multiplier: multiplier);
                }

                if (completedStages.Any())
                {
                    // The first completedNonEocCount entries are treated as the regular stages,
                    // which holds when completed EoC stages follow them in completion order.
                    var completedNonEocCount = completedStages.Where(s => !s.IsEoC()).Count();
                    var eocStages = completedStages.Where(s => s.IsEoC()).ToArray();

                    if (completedNonEocCount > 0)
                    {
                        var firstSlot = GetSlot(completedStages.First());

                        var stage = completedStages[completedNonEocCount - 1];
                        var targetSlot = GetSlot(stage);
                        // When an EoC stage was also reached, the scroll runs on past the last
                        // regular slot to the end-of-content slot.
                        var scrollTarget = eocStages.Any()
                                ? (BasicSlot)eocSlot
                                : targetSlot;

                        // Skips the pre-scroll only when heading to the end-of-content slot and
                        // the first completed slot is already fully visible.
                        if (scrollTarget != eocSlot
                            || !stageScrollView.IsSlotFullyOnScreen(firstSlot))
                        {
                            yield return ScrollToCenter(firstSlot);
                        }

                        yield return firstSlot.LockShowHideAni.Hide();

                        // Scroll speed is tuned so one slot length takes the fast completion time
                        // divided by 0.7. Example: slot length 400 along the axis and a 0.5 s fast
                        // completion give velocity 560, about 0.71 s per slot; the large max time
                        // stops the scroll from being cut short. Both values are restored after.
                        var savedVelocity = stageScrollView.ScrollToItemVelocity;
                        var savedMaxTime = stageScrollView.MaxScrollToItemTime;
                        stageScrollView.ScrollToItemVelocity =
                                stageScrollView.ProjectToScrollAxis(targetSlot.Root.Size)
                                / targetSlot.StateAni.CalcCompleteFastDuration() * 0.7f;
                        stageScrollView.MaxScrollToItemTime = 1000f;

                        var scrollCompleted = ScrollToCenter(scrollTarget);
                        var slotsCompleted = TaskExtensions.CompletedPredicate;

                        // One stage plays the full completion animation; several chain their fast
                        // completions one after another starting from an already-completed
                        // predicate.
                        if (completedNonEocCount == 1)
                        {
                            slotsCompleted = targetSlot.StateAni.Complete();
                        }
                        else
                        {
                            foreach (var completedStage in completedStages.Take(completedNonEocCount))
                            {
                                var completedSlot = GetSlot(completedStage);
                                slotsCompleted = slotsCompleted.ContinueWith(
                                        completedSlot.StateAni.CompleteFast);
                            }
                        }

                        // The scroll and slot animations run in parallel and both must finish.
                        yield return TaskExtensions.WaitAll(scrollCompleted, slotsCompleted);

                        stageScrollView.ScrollToItemVelocity = savedVelocity;
                        stageScrollView.MaxScrollToItemTime = savedMaxTime;

                        // Expects a stage after the last completed regular one; a regular next
                        // stage gets its lock shown again.
                        var nextStage = @event.GetStage(stage.Index + 1);
                        if (!nextStage.IsEoC())
                        {
                            yield return GetSlot(nextStage).LockShowHideAni.Show();
                        }

                        var claimSlots = completedStages
                                         .Take(completedNonEocCount)
                                         .Select(GetSlot)
                                         .ToArray();

                        // All but the first claim slot are muted so the simultaneous claim
                        // animations play their sound once; muting is removed after.
                        foreach (var slot in claimSlots.Skip(1))
                        {
                            slot.FreeBranch.Root.Components.Add<AudioMuterComponent>();
                            slot.PremiumBranch.Root.Components.Add<AudioMuterComponent>();
                        }

                        yield return claimSlots
                                     .Select(s => s.ShowClaimOnBranches())
                                     .WaitAll();

                        foreach (var slot in claimSlots.Skip(1))
                        {
                            slot.FreeBranch.Root.Components.Remove<AudioMuterComponent>();
                            slot.PremiumBranch.Root.Components.Remove<AudioMuterComponent>();
                        }

                        // Reaching an EoC stage unlocks the end-of-content lock for premium passes
                        // and marks that slot current.
                        if (nextStage.IsEoC())
                        {
                            if (@event.IsPremium())
                            {
                                yield return eocSlot.LockAni.Unlock();
                            }

                            yield return eocSlot.StateAni
                                                .SwitchState(TravelPass.EoCSlot.State.Current);
                        }
                    }

                    if (eocStages.Any())
                    {
                        yield return ScrollToCenter(eocSlot);

                        // Coins fly from the progress bar along the spline while the level
                        // increase label appears. The end-of-content bar then grows by the coin
                        // rewards of all completed EoC stages. Example: two stages worth 50 each
                        // and a current value of 30 end at 130.
                        yield return TaskExtensions.WaitAll(
                                progressBar.StartSplineAnimation(eocSlot.SplineTarget),
                                eocSlot.LevelIncreaseAni.Show());

                        yield return eocSlot.ProgressBar.AdvanceProgressTo(
                                eocSlot.ProgressBar.CurrentValue
                                + eocStages.Sum(s => s.PremiumBranch.EoCCoinsReward));

                        yield return eocSlot.LevelIncreaseAni.Hide();

                        // The end-of-content slot is only marked completed when the final
                        // completed EoC stage is the last stage.
                        if (eocStages.Last().IsLast())
                        {
                            yield return eocSlot.StateAni.SwitchState(
                                    TravelPass.EoCSlot.State.Completed);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Scrolls the slot fully into view, shows the bubble and keeps it until any touch or wheel
        /// scroll, then waits for release plus one frame. If the next queued event is a tap on the
        /// same reward, it is dropped so the tap that closed the bubble does not reopen it.
        /// </summary>
        IEnumerator<object> HandleBubbleEvent(Bubble.BindTarget target, Widget slot)
        {
            yield return ScrollToViewFully(slot);

            rewardsBubble.BindTo(target);

            yield return TaskExtensions.FastWaitPredicate.WaitWhile(
                    () => !The.Window.Input.WasTouchBegan()
                          && !The.Window.Input.WasKeyPressed(Key.MouseWheelUp)
                          && !The.Window.Input.WasKeyPressed(Key.MouseWheelDown));

            rewardsBubble.Unbind();

            yield return Task.WaitWhile(() => The.Window.Input.IsTouching());

            yield return null;

            if (eventQueue.TryPeek<TravelPass.RewardClicked>(out var next)
                && target == next.Target)
            {
                eventQueue.Dequeue();
            }
        }

        /// <summary>
        /// Refreshes the countdown every frame; at zero or below it shows zero, enqueues
        /// EventExpired once and stops.
        /// </summary>
        IEnumerator<object> UpdateTimeTask()
        {
            var timer = (IText)Root["TimerText"];

            while (true)
            {
                var timeLeft = @event.GetTimeLeft();

                if (timeLeft <= TimeSpan.Zero)
                {
                    timer.Text = Toolbox.GetFormattedTime(TimeSpan.Zero, true, false, false);
                    eventQueue.Enqueue(BasicEventInstanced<TravelPass.EventExpired>.Instance);
                    yield break;
                }

                timer.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);

                yield return null;
            }
        }
        public IEnumerable<TravelPass.StageSlot> GetStageSlots()
        {
            return stageScrollView.Slots.OfType<TravelPass.StageSlot>();
        }
        /// <summary>
        /// Enumerable.First throws when no stage slot has that index, for example for an EoC stage,
        /// which has no StageSlot.
        /// </summary>
        public TravelPass.StageSlot GetSlot(int index)
        {
            return GetStageSlots().First(s => s.Stage.Index == index);
        }
        public TravelPass.StageSlot GetSlot(Stage stage)
        {
            return GetSlot(stage.Index);
        }

        /// <summary>
        /// Callers yield the returned predicate to wait for the scroll or ignore it for instant
        /// jumps.
        /// </summary>
        WaitPredicate ScrollToCenter(TravelPass.BasicSlot slot, bool instant = false)
        {
            return stageScrollView.ScrollTo(
                    stageScrollView.PositionToViewInCenter(slot),
                    instant);
        }
        /// <summary>
        /// Keeps a margin of 100 on both sides around the widget.
        /// </summary>
        WaitPredicate ScrollToViewFully(Widget widget, bool instant = false)
        {
            var position = stageScrollView.PositionToViewFully(widget, 100f, 100f);
            return stageScrollView.ScrollTo(position, instant);
        }

        public override void FillDebugMenuItems(Menu menu)
        {
            // The cheat callback closes this dialog and opens a new one for the same event and
            // city so cheat changes show up; the constructor starts loading by itself.
            @event.AddCheats(menu.Section("Main"),
                    () =>
                    {
                        Close();
                        new TravelPassDialog(@event, city);
                    });

            base.FillDebugMenuItems(menu);
        }

        /// <summary>
        /// Portrait scrolls vertically, landscape horizontally; read at setup and on each
        /// orientation change.
        /// </summary>
        static ScrollDirection GetScrollDirection()
        {
            if (The.Application.IsPortraitOrientation)
            {
                return ScrollDirection.Vertical;
            }

            return ScrollDirection.Horizontal;
        }
    }
}
