/*
 * Shows the info screen for one placed monument statue and returns the player's choice through
 * ResultAction. InitializeTask builds the widgets, sets each state animation from the economy
 * data, loads the preview and badge scenes, and starts background tasks that tick every frame.
 * MainTask runs the one-time tutorials first, then EventLoop. EventLoop takes button clicks from a
 * shared event queue one at a time and passes each to HandleEvent. Claiming a bonus starts a
 * tagged reward task that runs alongside the loop, and SkipAllClaimAnimations can stop it and snap
 * every animation to its final state.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Lime;
using Yuzu;
using Match.RewardDialogs.New;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.MonumentInfo;
using Match.Tutorial;


namespace Match.BuildYourIsland.IslandMap
{
    public class MonumentInfoDialog : AsyncDialog
    {
        /// <summary>
        /// The monument and its statue are fixed at construction; the statue is read from
        /// CurrentSkin once, so a reskin made elsewhere does not change what this dialog shows.
        /// </summary>
        readonly Monument monument;
        readonly MonumentStatue monumentStatue;

        TicketCounterGroup ticketCounter;
        BonusClaimGroup bonusClaimGroup;
        SimpleStateAnimation<MonumentStatueBonusType> bonusTypeAni;
        TransitionStateAnimation<TimedBonusState> timedBonusStateAni;
        TransitionStateAnimation<MonumentStatueChargeState> chargeStateAni;
        ShowHide tooltipShowHideAni;
        IndicationCount indicationAni;
        /// <summary>
        /// Created only for periodical-reward statues whose UseCountForReward is not 1, so it stays
        /// null otherwise; every use goes through a null-conditional call.
        /// </summary>
        TransitionStateAnimation<int> usesUntilRewardAni;
        ShowHide chargeTutorialShowHideAni;
        ShowHide buttonsShowHideAni;
        Widget btnClose;

        /// <summary>
        /// True while ChargeTutorialTask drives the charge flow; it makes the ChargeClicked handler
        /// leave the buttons hidden so the tutorial can show them itself.
        /// </summary>
        bool isChargeTutorial;
        /// <summary>
        /// Stops PassiveChargeTrackerTask from switching the charge state or writing the timer
        /// while the charge dialog is open; UpdateRemainCharges or a cancelled purchase clears it.
        /// </summary>
        bool isChargeTrackerPaused;
        /// <summary>
        /// Set when a claim starts and cleared when ProcessRewards ends; invoking it ends the
        /// running claim animations at once.
        /// </summary>
        Action skipClaimAnimationAction;

        /// <summary>
        /// Only Summary and Reskin assign this, so a plain exit leaves it at its default value.
        /// </summary>
        public MonumentDialogResult ResultAction { get; private set; }
        EconomyManager economyManager => monument.Area.MapDialog.EconomyManager;
        BuildYourIsland Event => monument.Area.MapDialog.Event;

        /// <summary>
        /// Buttons and the Android back key only enqueue events here; the events are handled in
        /// order by EventLoop, so a click made while another event is being handled waits its turn.
        /// </summary>
        EventQueue eventQueue = new EventQueue();
        /// <summary>
        /// Tags the ProcessRewards task so SkipAllClaimAnimations can stop it with StopByTag
        /// without touching the other root tasks.
        /// </summary>
        readonly object claimRewardTaskTag = new object();

        public MonumentInfoDialog(Monument monument) : base(
            monument.Area.Event.GetFolderPath() + "/MonumentInfo",
            "Show",
            Layer.Dialog,
            true
        )
        {
            // A monument with no statue placed has nothing to show, so construction fails here
            // before any field is set.
            if (monument.CurrentSkin == null)
            {
                throw new InvalidOperationException(
                    "Unable to show monument screen for monument " + monument.Id + " because it doesn't have statue placed");
            }

            this.monument = monument;
            monumentStatue = monument.CurrentSkin;
            // The monument and statue fields are assigned before StartLoading is called.
            StartLoading();
        }

        /// <summary>
        /// Back is routed through the same queue as the close button, and returning true marks the
        /// key as handled.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            eventQueue.Enqueue(BasicEventInstanced<ExitClicked>.Instance);

            return true;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            ticketCounter = new TicketCounterGroup(Root["TicketCounter"]);
            bonusClaimGroup = new BonusClaimGroup(Root["BonusClaimGroup"]);
            // The ticket counter starts at the current ticket total; a fly animation later counts
            // up from this value.
            ticketCounter.Set(economyManager.Tickets, true);

            bonusTypeAni = new SimpleStateAnimation<MonumentStatueBonusType>(Root.Animations.Find("BonusType"));
            timedBonusStateAni = new TransitionStateAnimation<TimedBonusState>(Root.Animations.Find("TimeBonusState"));
            chargeStateAni = new TransitionStateAnimation<MonumentStatueChargeState>(Root.Animations.Find("ChargeState"));
            tooltipShowHideAni = new ShowHide(Root.Animations.Find("TooltipShowHide"));
            indicationAni = new IndicationCount(Root);
            chargeTutorialShowHideAni = new ShowHide(Root.Animations.Find("ChargeTutorial"));
            buttonsShowHideAni = new ShowHide(Root.Animations.Find("ButtonsShowHide"));
            // The remaining-uses display is only needed when a reward takes more than one use;
            // with UseCountForReward of 1 the count would always be the same.
            if (monumentStatue.Model.BonusType.IsPeriodicalReward() && monumentStatue.Model.Config.UseCountForReward != 1)
            {
                usesUntilRewardAni = new TransitionStateAnimation<int>(Root.Animations.Find("UsesUntilReward"));

                usesUntilRewardAni.SwitchState(economyManager.GetUsesUntilReward(monumentStatue.Model), true);
            }

            btnClose = Root["BtnClose"];

            Root["TitleGroup/Title"].Text = monumentStatue.Data.Name;
            Root["TooltipGroup/Title"].Text = monumentStatue.Data.Name;
            Root["TooltipGroup/Description"].Text = monumentStatue.Data.Description;

            btnClose.Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<ExitClicked>.Instance); };
            Root["BtnReskin"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<ReskinClicked>.Instance); };
            Root["BtnSummary"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<SummaryClicked>.Instance); };
            Root["BtnInfo"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<InfoClicked>.Instance); };
            Root["BtnClaim"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<ClaimClicked>.Instance); };
            Root["BtnOdds"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<OddsClicked>.Instance); };
            Root["BtnCharge"].Clicked += () => { eventQueue.Enqueue(BasicEventInstanced<ChargeClicked>.Instance); };

            NodeAssetLoader<Widget> previewLoader = monumentStatue.GetInfoPreviewSceneLoader();
            NodeAssetLoader<Widget> badgeLoader = monumentStatue.GetInfoBadgeSceneLoader();
            // The preview and badge scenes load in parallel, and the code below needs both assets,
            // so it resumes only when both are done.
            yield return TaskExtensions.RunParallel(previewLoader.LoadAsyncTask(), badgeLoader.LoadAsyncTask());

            Root["StatuePlaceholder"].ReplaceContentSafe(previewLoader.Asset);
            previewLoader.Asset.Dispose();
            Widget statueInfoBadgePlaceholder = Root["StatueInfoBadgePlaceholder"];
            statueInfoBadgePlaceholder.ReplaceContentSafe(badgeLoader.Asset);
            badgeLoader.Asset.Dispose();
            ((IText)statueInfoBadgePlaceholder["ObtainText"]).SetLocalizeArguments(monumentStatue.FormatObtainedText());

            bonusTypeAni.SwitchState(monumentStatue.Model.BonusType);

            tooltipShowHideAni.Hide(true);

            chargeTutorialShowHideAni.Hide(true);
            buttonsShowHideAni.Show(true);
            // Charge widgets are shown when charging is available or when the charge tutorial may
            // run, so the tutorial has a live charge state to point at.
            if (economyManager.CanAccessMonumentCharge() || CanShowChargeTutorial())
            {
                chargeStateAni.SwitchState(
                    monumentStatue.Model.GetChargeState(economyManager, TimeServer.GetTime()), true);
                UpdateRemainCharges();
                if (!monumentStatue.Model.BonusType.IsPeriodicalReward())
                {
                    // Only non-periodical statues count down a charge timer; periodical ones show
                    // the remaining uses instead.
                    Root.Tasks.Add(PassiveChargeTrackerTask).Advance();
                }
            }
            else
            {
                chargeStateAni.SwitchState(MonumentStatueChargeState.Disabled, true);
            }

            // Random-gift statues fill the "_tree" variants of the effect nodes; every other bonus
            // type fills the plain nodes.
            if (monumentStatue.Model.BonusType == MonumentStatueBonusType.RandomGift)
            {
                monumentStatue.Model.BonusType.SetupBonusDescription(monumentStatue.Model.Config.InitialEffect, Root["InitialEffect_tree"]);
                monumentStatue.Model.BonusType.SetupBonusDescription(monumentStatue.Model.Config.ChargedEffect, Root["ChargedEffect_tree"]);
            }
            else
            {
                monumentStatue.Model.BonusType.SetupBonusDescription(monumentStatue.Model.Config.InitialEffect, Root["InitialEffect"]);
                monumentStatue.Model.BonusType.SetupBonusDescription(monumentStatue.Model.Config.ChargedEffect, Root["ChargedEffect"]);
            }

            // The starting state is chosen at once with no transition: Ready if the monument is
            // active now, else Cooldown. CooldownTrackerTask then moves it back to Ready when the
            // cooldown ends.
            TimedBonusState timedBonusState = economyManager.IsMonumentActive(monument.Model, TimeServer.GetTime()) ? TimedBonusState.Ready : TimedBonusState.Cooldown;
            timedBonusStateAni.SwitchState(timedBonusState, true);
            Root.Tasks.Add(CooldownTrackerTask).Advance();

            indicationAni.AdjustForCount(economyManager.GetUnseenActivityCount(monument.Model, true), true);

            // MainTask is added without Advance, unlike the tracker tasks, so its first step runs
            // with the normal task update.
            Root.Tasks.Add(MainTask);
        }

        /// <summary>
        /// The tutorials run before the event loop. The charge tutorial throws away queued clicks
        /// other than Charge, while the bonus-info tutorial leaves the queue alone, so clicks made
        /// during it are handled afterwards.
        /// </summary>
        IEnumerator<object> MainTask()
        {
            yield return ChargeTutorialTask();
            if (monumentStatue.Model.BonusType.IsPeriodicalReward())
            {
                yield return BonusInfoTutorialTask();
            }

            yield return EventLoop();
            // The dialog closes only after EventLoop ends, which happens when a handler sets
            // shouldExit.
            Close();
        }

        IEnumerator<object> EventLoop()
        {
            // One shared result object lets any handler ask the loop to stop; the loop checks it
            // after each handled event.
            TaskResult<bool> shouldExit = new TaskResult<bool>();
            while (true)
            {
                if (eventQueue.TryDequeue(out BasicEvent @event))
                {
                    // Each event is handled to the end, including any dialogs or animations it
                    // waits on, before the next one is dequeued.
                    yield return HandleEvent(@event, shouldExit);
                    if (shouldExit.Value)
                    {
                        yield break;
                    }
                }
                else
                {
                    // With an empty queue the loop waits one frame and polls again.
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Handles one event by type and yields until its work is finished. Exit, Summary and
        /// Reskin end the dialog; the others return to the loop. Any other event type goes to
        /// EventQueue.HandleUnknownEvent.
        /// </summary>
        IEnumerator<object> HandleEvent(BasicEvent @event, TaskResult<bool> shouldExit)
        {
            if (@event is ExitClicked)
            {
                shouldExit.Value = true;
                yield break;
            }

            if (@event is SummaryClicked)
            {
                ResultAction = MonumentDialogResult.Summary;
                shouldExit.Value = true;
                yield break;
            }

            if (@event is ReskinClicked)
            {
                ResultAction = MonumentDialogResult.Reskin;
                shouldExit.Value = true;
                yield break;
            }

            if (@event is InfoClicked)
            {
                // The tooltip stays up until the next mouse press anywhere. Input is limited
                // through btnClose's scope while waiting, and then the tooltip hides with its
                // animation.
                yield return tooltipShowHideAni.Show(false);

                using (WidgetExtensions.InputRestrictor _ = btnClose.RestrictInputScope())
                {
                    yield return Task.WaitWhile(() => !The.Window.Input.WasMousePressed());
                }

                tooltipShowHideAni.Hide(false);

                yield break;
            }

            if (@event is ClaimClicked)
            {
                yield return TryClaimMonumentBonus();
                yield break;
            }

            if (@event is OddsClicked)
            {
                // The odds dialog gets the statue's random gift table, and this handler waits
                // until that dialog has disappeared.
                MonumentOddsDialog monumentOddsDialog = new MonumentOddsDialog(Event, monumentStatue.Model.Config.RandomGiftTable);
                yield return monumentOddsDialog.WaitForDisappear();
                yield break;
            }

            if (@event is ChargeClicked)
            {
                // The passive tracker is paused while the charge dialog is open, so it cannot
                // switch the charge state under the dialog.
                isChargeTrackerPaused = true;

                ChargeMonumentDialog dialog = new ChargeMonumentDialog(Event, monument);

                yield return dialog.WaitTillShown();

                // if user will wait any animation, skip it immediately
                skipClaimAnimationAction?.Invoke();
                skipClaimAnimationAction = null;

                yield return dialog.WaitTillClosed();

                // On a purchase the remaining-uses count is reset at once with no transition, then
                // the charge visuals follow one of two paths.
                if (dialog.IsPurchased)
                {
                    usesUntilRewardAni?.SwitchState(economyManager.GetUsesUntilReward(monumentStatue.Model), true);

                    // A statue that is already charged plays the overcharge animation once the
                    // dialog is gone. That animation is started as a separate root task, so the
                    // handler returns without waiting for it.
                    if (chargeStateAni.State == MonumentStatueChargeState.Charged)
                    {
                        yield return dialog.WaitForDisappear();
                        Root.Tasks.Add(OverchargeAniTask).Advance(Lime.Task.Current.Delta);
                    }
                    else
                    {
                        // For a first charge the buttons hide at once and the charge transition
                        // plays under a LockingFrame; UpdateRemainCharges also clears the tracker
                        // pause.
                        buttonsShowHideAni.Hide(true);

                        UpdateRemainCharges();

                        using (new LockingFrame())
                        {
                            yield return chargeStateAni.SwitchState(MonumentStatueChargeState.Charged);
                        }

                        // During the charge tutorial the buttons stay hidden, and
                        // ChargeTutorialTask shows them after its own closing step.
                        if (isChargeTutorial)
                        {
                            yield break;
                        }

                        yield return buttonsShowHideAni.Show(false);
                    }
                }
                else
                {
                    // Without a purchase nothing changed, so the tracker only resumes.
                    isChargeTrackerPaused = false;
                }

                yield break;
            }

            EventQueue.HandleUnknownEvent(@event, this);
        }

        /// <summary>
        /// Runs every frame for the life of the dialog. Once the cooldown end time has passed it
        /// switches to Ready a single time; before that it writes the formatted remaining time. It
        /// never switches to Cooldown itself, which ProcessRewards and SkipAllClaimAnimations do.
        /// </summary>
        IEnumerator<object> CooldownTrackerTask()
        {
            IText timer = (IText)Root["TimerText"];
            while (true)
            {
                DateTime now = TimeServer.GetTime();
                TimeSpan remainTime = monument.Model.GetCooldownEndTime() - now;

                if (remainTime <= TimeSpan.Zero)
                {
                    if (timedBonusStateAni.State != TimedBonusState.Ready)
                    {
                        timedBonusStateAni.SwitchState(TimedBonusState.Ready);
                    }
                }
                else
                {
                    timer.SetLocalizeArguments(remainTime.GetFormattedTime());
                }

                yield return null;
            }
        }

        /// <summary>
        /// Works like CooldownTrackerTask but against ChargedUntil. When that time passes it moves
        /// the charge state to Discharged once; until then it writes the time left into the
        /// ChargeRemain text.
        /// </summary>
        IEnumerator<object> PassiveChargeTrackerTask()
        {
            IText timer = (IText)Root["ChargeRemain"];

            while (true)
            {
                if (isChargeTrackerPaused)
                {
                    yield return null;
                    continue;
                }

                DateTime now = TimeServer.GetTime();
                TimeSpan remainTime = monumentStatue.Model.ChargedUntil - now;

                if (remainTime <= TimeSpan.Zero)
                {
                    if (chargeStateAni.State != MonumentStatueChargeState.Discharged)
                    {
                        chargeStateAni.SwitchState(MonumentStatueChargeState.Discharged);
                    }
                }
                else
                {
                    timer.SetLocalizeArguments(remainTime.GetFormattedTime());
                }

                yield return null;
            }
        }

        /// <summary>
        /// Claims the monument bonus and starts the reward animations as a tagged background task,
        /// returning once that task is started. isSuccess is set to true only when the claim goes
        /// ahead; a caller that passes no result object still gets a local one.
        /// </summary>
        public IEnumerator<object> TryClaimMonumentBonus(TaskResult<bool> isSuccess = null)
        {
            isSuccess ??= new TaskResult<bool>();
            DateTime now = TimeServer.GetTime();
            // A claim the economy rejects is logged and ends here without setting isSuccess, so a
            // caller sees no success.
            if (!economyManager.CanClaimMonumentBonus(monument.Model, now))
            {
                Logger.Error("Can't claim monument '{0}' bonus", monument);
                yield break;
            }

            // A lives refill only goes ahead if lives are finite and below the maximum. For
            // example, with max 5 and 3 lives it succeeds; with 5 of 5 the player gets the
            // full-lives alert and nothing is claimed.
            if (monument.Model.CurrentStatue.BonusType == MonumentStatueBonusType.RefillLives)
            {
                if (!The.Progress.InfiniteLives() && The.Progress.GetMaxLives() > The.Progress.Lives)
                    isSuccess.Value = true;
                else
                    yield return ShowTooManyLivesDialog();
            }
            else
                isSuccess.Value = true;

            if (isSuccess.Value)
            {
                IslandMapDialog mapDialog = (IslandMapDialog)monument.Area.MapDialog;

                economyManager.ClaimMonumentBonus(monument.Model, now, out List<ChestBonus> rewards);
                // The claim is saved before any animation, so skipping or stopping the animations
                // cannot lose it.
                The.ApplicationData.Save();

                LockingFrame lockingFrame = null;
                Dictionary<Button, bool> buttonData = null;

                // Only a random gift that yields rewards locks the screen. All root buttons are
                // disabled, since an empty exception set is passed, and a LockingFrame is taken
                // until the reward dialog is on screen.
                if (rewards.Any() && monumentStatue.Model.BonusType == MonumentStatueBonusType.RandomGift)
                {
                    buttonData = Toolbox.DisableAllButtonsExcept(Root, new HashSet<Button>());
                    lockingFrame = new LockingFrame();
                    // The skip action releases the lock and re-enables the buttons before jumping
                    // to the final states, so an early skip does not leave the dialog locked.
                    skipClaimAnimationAction = () =>
                    {
                        lockingFrame?.Dispose();
                        if (buttonData != null)
                        {
                            Toolbox.SetEnabledStateBackForButtons(buttonData, false);
                        }
                        SkipAllClaimAnimations();
                    };
                }
                else
                {
                    skipClaimAnimationAction = SkipAllClaimAnimations;
                }

                // Advancing by the current frame delta starts the reward task in this frame rather
                // than the next.
                Root.Tasks.Add(ProcessRewards(rewards, lockingFrame, buttonData), claimRewardTaskTag).Advance(Lime.Task.Current.Delta);
            }
        }

        /// <summary>
        /// Plays the claim sequence: the Claim transition, then the reward display by bonus type,
        /// then the move to cooldown and the charge update. It clears skipClaimAnimationAction at
        /// the end so a later Charge click does not skip anything.
        /// </summary>
        IEnumerator<object> ProcessRewards(List<ChestBonus> rewards, LockingFrame lockingFrame, Dictionary<Button, bool> buttonData)
        {
            // usesUntilRewardAni may be null here. When rewards came out, the counter animates to
            // 0 first and is set to the fresh count afterwards; otherwise it goes straight to the
            // new count.
            yield return TaskExtensions.WaitAll(
                timedBonusStateAni.SwitchState(TimedBonusState.Claim),
                usesUntilRewardAni?.SwitchState(rewards.Any() ? 0 : economyManager.GetUsesUntilReward(monumentStatue.Model))
            );
            if (rewards.Any())
            {
                if (monumentStatue.Model.BonusType == MonumentStatueBonusType.RandomGift)
                {
                    UniversalRewardDialog rewardDialog = new UniversalRewardDialog(
                        monumentStatue.GetAssetsDirectory() + "/GiftBoxTier0",
                        "Shell/UiScenes/CoolShadeLess",
                        rewards,
                        true
                    )
                    {
                        Description = "[30322]Tap to open your reward!"
                    };
                    // The lock taken at claim time is released once the reward dialog is shown,
                    // since that dialog now takes input; the buttons are restored the same way.
                    yield return rewardDialog.WaitTillShown();
                    lockingFrame?.Dispose();
                    if (buttonData != null)
                    {
                        Toolbox.SetEnabledStateBackForButtons(buttonData, false);
                    }
                    yield return rewardDialog.WaitTillClosed();
                }
                else
                {
                    // Other bonus types fly only tickets and lives. Amounts of the same type are
                    // summed into one animation, so two ticket bonuses of 2 and 3 fly as 5.
                    IEnumerable<ChestBonus> ticketBonuses = rewards.Where(r => r.Type == ChestBonusType.BuildYourIslandTickets);
                    if (ticketBonuses.Any())
                    {
                        yield return FlyTicketsTask(ticketBonuses.Sum(r => r.Amount));
                    }

                    IEnumerable<ChestBonus> lifeBonuses = rewards.Where(r => r.Type == ChestBonusType.Lives);
                    if (lifeBonuses.Any())
                    {
                        yield return FlyBonusTask(lifeBonuses.Sum(r => r.Amount));
                    }
                }

                usesUntilRewardAni?.SwitchState(economyManager.GetUsesUntilReward(monumentStatue.Model), true);
            }

            // The move to cooldown and the charge-use animation run under a LockingFrame so the
            // player cannot interrupt them halfway.
            using (LockingFrame _ = new LockingFrame())
            {
                yield return timedBonusStateAni.SwitchState(TimedBonusState.Cooldown);

                if (economyManager.CanAccessMonumentCharge())
                {
                    // If the statue still has a charge, the use-charge animation updates the count
                    // on screen; otherwise the state moves to Discharged.
                    if (!economyManager.IsMonumentStatueCharged(monumentStatue.Model))
                    {
                        yield return chargeStateAni.SwitchState(MonumentStatueChargeState.Discharged);
                    }
                    else
                    {
                        yield return UseChargeAniTask();
                    }
                }
            }

            // After the animations, a resource tip may be shown for the current city with the same
            // rewards.
            yield return TaskExtensions.WaitTask(PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), rewards));
            skipClaimAnimationAction = null;
        }

        /// <summary>
        /// Writes the current ChargedUses into the ChargeRemain text and resumes the passive
        /// tracker. Each charge change ends here, so the pause set by the Charge handler is lifted.
        /// </summary>
        void UpdateRemainCharges()
        {
            ((IText)Root["ChargeRemain"]).SetLocalizeArguments(monumentStatue.Model.ChargedUses.ToString());
            isChargeTrackerPaused = false;
        }

        /// <summary>
        /// The remaining-charges text updates when the animation passes its ChangeText marker, so
        /// the number changes mid-animation; the task then waits for the animation to finish.
        /// </summary>
        IEnumerator<object> OverchargeAniTask()
        {
            Animation ani = Root.Animations.Find("Overcharge");
            ani.Run("Run");
            yield return Toolbox.WaitMarkerPass(ani, "ChangeText");
            UpdateRemainCharges();
            yield return ani;
        }

        IEnumerator<object> UseChargeAniTask()
        {
            Animation ani = Root.Animations.Find("UseCharge");
            ani.Run("Run");
            yield return Toolbox.WaitMarkerPass(ani, "ChangeText");
            UpdateRemainCharges();
            yield return ani;
        }

        /// <summary>
        /// Stops the tagged reward task, hides and resets both fly animations, and forces the
        /// cooldown, remaining-uses and charge displays to the values the claim sequence would have
        /// reached. Each switch here is immediate, with no transition.
        /// </summary>
        void SkipAllClaimAnimations()
        {
            // if we click close before all animation shown
            // move all states in their final position
            Root.Tasks.StopByTag(claimRewardTaskTag);

            ticketCounter.ShowHideAni.Hide(true);
            ticketCounter.FlyTicketsAni.Reset();

            bonusClaimGroup.ShowHideAni.Hide(true);
            bonusClaimGroup.FlyBonusAni.Reset();

            timedBonusStateAni.SwitchState(TimedBonusState.Cooldown, true);
            // ForceState is used here rather than SwitchState, with the count read fresh from the
            // economy manager.
            usesUntilRewardAni?.ForceState(economyManager.GetUsesUntilReward(monumentStatue.Model));

            if (economyManager.CanAccessMonumentCharge())
            {
                if (!economyManager.IsMonumentStatueCharged(monumentStatue.Model))
                {
                    chargeStateAni.SwitchState(MonumentStatueChargeState.Discharged, true);
                }
                else
                {
                    UpdateRemainCharges();
                }
            }
        }

        /// <summary>
        /// The counter starts when the fly animation signals counterStart and counts up over the
        /// reported duration. For example, from 10 with 4 tickets it runs to 14 over that time. The
        /// task then waits for the fly and the counter to finish before hiding and resetting.
        /// </summary>
        IEnumerator<object> FlyTicketsTask(int tickets)
        {
            yield return ticketCounter.FlyTicketsAni.Show(tickets);
            yield return ticketCounter.ShowHideAni.Show(false);

            WaitPredicate flyPredicate = ticketCounter.FlyTicketsAni.Fly(out WaitPredicate counterStart, out float duration);
            yield return counterStart;
            yield return ticketCounter.Set(ticketCounter.CurrentValue + tickets, duration);
            yield return flyPredicate;

            yield return ticketCounter.FlyTicketsAni.WaitCounter();
            yield return ticketCounter.ShowHideAni.Hide(false);
            ticketCounter.FlyTicketsAni.Reset();
        }

        /// <summary>
        /// Same sequence as FlyTicketsTask, but with no counter to drive, so both values from Fly
        /// are ignored and only the fly itself is awaited.
        /// </summary>
        IEnumerator<object> FlyBonusTask(int count)
        {
            yield return bonusClaimGroup.FlyBonusAni.Show(count);
            yield return bonusClaimGroup.ShowHideAni.Show(false);

            yield return bonusClaimGroup.FlyBonusAni.Fly(out WaitPredicate _, out float _);

            yield return bonusClaimGroup.FlyBonusAni.WaitCounter();
            yield return bonusClaimGroup.ShowHideAni.Hide(false);
            bonusClaimGroup.FlyBonusAni.Reset();
        }

        IEnumerator<object> ShowTooManyLivesDialog()
        {
            AlertDialog alertDialog = new AlertDialog("[28802]Bonus could not be claimed. Your lives are full.", Layer.Alert);
            yield return alertDialog.WaitForDisappear();
        }

        /// <summary>
        /// Runs once per player: the tutorial is marked as shown before the silent scene loads, so
        /// a close during loading still counts as shown. It points a finger at ClaimGroup and waits
        /// for a click-through.
        /// </summary>
        IEnumerator<object> BonusInfoTutorialTask()
        {
            if (TutorialType.BuildYourIslandMonumentBonusInfo.IsShown())
            {
                yield break;
            }
            TutorialType.BuildYourIslandMonumentBonusInfo.SetAsShown();

            NodeAssetLoader<Frame> silentLoader =
                new NodeAssetLoader<Frame>(Event.TutorialSilentScenePath, out NodeAssetLoader<Frame>.AssetResult silentScene);
            yield return silentLoader.LoadAsyncTask();

            using (silentScene.Asset)
            {
                TutorialScene tutorialScene = ShowTutorialScene(new TutorialInfo
                {
                    Highlight = TutorialHighlight.FingerTap,
                    CloseMode = TutorialCloseMode.ClickThrough,
                    CalcTargetPoint = () => Root["ClaimGroup"].GlobalCenter
                }, City.BuildYourIsland, null, silentScene.Asset);

                // A short locked delay stops a tap meant for something else from dismissing the
                // tutorial at once.
                using (new LockingFrame())
                {
                    yield return Task.WaitDelay(0.4f);
                }
                yield return tutorialScene.WaitClickThrough();
            }
        }

        /// <summary>
        /// The charge tutorial only makes sense while the monument is active, since charging
        /// follows a claimable bonus.
        /// </summary>
        bool CanShowChargeTutorial()
        {
            return economyManager.CanAccessMonumentCharge(false) && economyManager.IsMonumentActive(monument.Model, TimeServer.GetTime());
        }

        /// <summary>
        /// Walks the player through a first charge. It highlights BtnCharge on a raised layer,
        /// throws away every queued event except ChargeClicked, then replays that click through
        /// HandleEvent as its own task. When the charge dialog closes it shows a dim scene until
        /// the charge handling ends, then restores the buttons.
        /// </summary>
        IEnumerator<object> ChargeTutorialTask()
        {
            if (!CanShowChargeTutorial() || TutorialType.BuildYourIslandMonumentCharge.IsShown())
            {
                yield break;
            }

            TutorialType.BuildYourIslandMonumentCharge.SetAsShown();

            isChargeTutorial = true;

            NodeAssetLoader<Frame> silentLoader =
                new NodeAssetLoader<Frame>(Event.TutorialSilentScenePath, out NodeAssetLoader<Frame>.AssetResult silentScene);
            // The silent scene loads in the background while the first tutorial step plays; it is
            // awaited only before the second step.
            WaitPredicate silentLoaderWait = silentLoader.LoadAsync();

            buttonsShowHideAni.Hide(false);
            yield return chargeTutorialShowHideAni.Show(false);

            Layer layer = Layer.Options;
            TutorialInfo tutorialInfo = new TutorialInfo
            {
                Text = "[30626]This monument has awesome bonus effect, but we can make it even better by charging!",
                Accent = TutorialAccent.Fade,
                DimMode = TutorialBackgroundDim.ExtraDark,
                SamAnimation = TravelMatch.Types.Sam.SamAnimation.ClickLeft,
                CloseMode = TutorialCloseMode.ManualNonBlocking,
                Highlight = TutorialHighlight.FingerTap,
                CalcTargetPoint = () => Root["BtnCharge"].GlobalCenter,
                CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, layer)
            };

            TaskResult<ChargeClicked> chargeClick = new TaskResult<ChargeClicked>();
            TutorialScene tutorialScene = ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
            using (WidgetExtensions.LayerPusher _ = Root["BonusGroup"].PushToLayer(layer))
            using (WidgetExtensions.TutorialClickInputRestrictor __ = Root["BtnCharge"].RestrictInputScopeForTutorialClick(tutorialScene))
            {
                using (new LockingFrame())
                {
                    yield return Task.WaitDelay(0.4f);
                }
                // Clicks on anything but Charge are dropped rather than kept for the event loop;
                // the Charge click is kept in chargeClick.
                yield return eventQueue.WaitAndDiscardAllExceptTask(chargeClick);

                tutorialScene.Close(false);
                yield return tutorialScene.WaitForDisappear();
            }

            yield return silentLoaderWait;

            // The click is handled outside EventLoop with a throwaway exit result, since EventLoop
            // has not started yet and Charge never requests an exit.
            Task chargeTask = Root.Tasks.Add(HandleEvent(chargeClick.Value, new TaskResult<bool>()));
            // The charge dialog is found by polling until it is the top dialog, since HandleEvent
            // keeps its reference local.
            yield return Task.WaitWhile(() => !(Dialog.Top is ChargeMonumentDialog));

            ChargeMonumentDialog chargeMonumentDialog = (ChargeMonumentDialog)Dialog.Top;
            yield return chargeMonumentDialog.WaitTillClosed();
            chargeMonumentDialog.RootLayer = 27;

            using (Frame _ = silentScene.Asset)
            {
                tutorialInfo = new TutorialInfo
                {
                    Accent = TutorialAccent.Fade,
                    DimMode = TutorialBackgroundDim.ExtraDark,
                    CloseMode = TutorialCloseMode.ManualNonBlocking
                };

                tutorialScene = ShowTutorialScene(tutorialInfo, City.BuildYourIsland, null, silentScene.Asset);
                using (WidgetExtensions.LayerPusher __ = Root["BonusGroup"].PushToLayer(Layer.Options))
                {
                    using (new LockingFrame())
                    {
                        yield return TaskExtensions.WaitTask(chargeTask);
                        yield return Task.WaitDelay(0.5f);

                        tutorialScene.Close(false);
                    }

                    yield return tutorialScene.WaitForDisappear();
                }

                yield return chargeTutorialShowHideAni.Hide(false);
                yield return buttonsShowHideAni.Show(false);

                isChargeTutorial = false;
            }
        }

        /// <summary>
        /// Ready means the bonus can be claimed, Claim plays while the reward is being taken, and
        /// Cooldown lasts until CooldownTrackerTask sees the end time pass.
        /// </summary>
        enum TimedBonusState
        {
            Ready,
            Claim,
            Cooldown
        }
    }
}
