/*
 * Shows a seasonal special offer and lets the player buy it, preview the island or view odds.
 * Initialization waits for the island model, picks which reward sections to show, then starts
 * coroutines on the root widget: a price watcher, a countdown and the main event loop. Button
 * clicks, the Android back button and offer expiry all enqueue events into one queue that the loop
 * drains in order. The price display is driven by two shared fields, network availability and the
 * last known price. The loop ends on exit, expiry or a successful purchase, and closing
 * unsubscribes from network changes.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using NetworkMonitor = Match.NetworkMonitor;

namespace Match.BuildYourIsland
{
    public class SeasonalSpecialOfferDialog : AsyncDialog
    {
        /// <summary>
        /// Invoked during a preview, after the preview dialog is opened and event data loading has
        /// started, before the transition runs.
        /// </summary>
        public System.Action IslandPreviewTransit;
        /// <summary>
        /// Invoked once the preview dialog has disappeared.
        /// </summary>
        public System.Action IslandPreviewExit;
        SeasonalSpecialOffer.SeasonalSpecialOffer @event;
        /// <summary>
        /// Click handlers, back button and timer only enqueue here, so every action is handled in
        /// sequence by EventLoop.
        /// </summary>
        EventQueue uiEventQueue = new EventQueue();
        private Widget buttonsGroup;
        /// <summary>
        /// Null means no price is known yet; it is only ever set to a non-blank string.
        /// </summary>
        private string currentPrice;
        private bool isNetworkAvailiable;
        private string productId => @event.ProductId;
        private bool isOnIsland;

        public SeasonalSpecialOfferDialog(SeasonalSpecialOffer.SeasonalSpecialOffer @event, bool isOnIsland) : base(
            @event.GetFolderPath() + "/PromoDialog")
        {
            this.@event = @event;
            this.isOnIsland = isOnIsland;
            // The badge tutorial flag is cleared as soon as the dialog is constructed, even if it
            // is never shown.
            @event.Progress.NeedShowBadgeTutorial = false;
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            yield return @event.IslandEvent.ModelStorage.WaitBuildingTask();
            // Built as bit flags whose name selects the "RewardTypes" animation marker; for
            // example, upgrade, effect and skin rewards give 1|2|4 = 7, which prints as
            // "UpgradeEffectSkins", and no rewards gives "None".
            RewardTypes hasRewards = RewardTypes.None;
            if (@event.Rewards.Any(r => r.Type == ChestBonusType.BuildYourIslandUpgrade))
                hasRewards |= RewardTypes.Upgrade;
            if (@event.Rewards.Any(r => r.Type == ChestBonusType.BuildYourIslandEffect))
                hasRewards |= RewardTypes.Effect;
            // A skin reward counts only if it names a skin.
            if (@event.Rewards.Any(r => r.Type == ChestBonusType.BuildYourIslandSpotSkin && r.SkinId != null))
                hasRewards |= RewardTypes.Skins;
            if (@event.Rewards.Any(r => !r.IsBuildYourIsland)) hasRewards |= RewardTypes.Rewards;
            ((Widget) Root).Animations.Find("RewardsType").Run(hasRewards.ToString());
            ((Widget) Root).ApplyAnimationImmediately();

            // The animation hides unused reward widgets; those are removed. ToArray takes a copy
            // because unlinking changes the node list.
            foreach (var item in ((Widget) Root)["Rewards"].Nodes.ToArray())
            {
                if (!item.AsWidget.Visible)
                {
                    item.UnlinkAndDispose();
                }
            }


            // Groups are created only for flags that are set, always in upgrade, effect, skins
            // order, and are exposed through Groups.
            if (hasRewards.HasFlag(RewardTypes.Upgrade))
                groups.Add(new SeasonalSpecialOffer.UpgradeGroup(((Widget) Root)["UpgradeReward"], @event.Rewards,
                    @event.IslandEvent.Model));

            if (hasRewards.HasFlag(RewardTypes.Effect))
                groups.Add(new SeasonalSpecialOffer.EffectGroup(((Widget) Root)["EffectReward"], @event.Rewards, @event.IslandEvent.Model));

            if (hasRewards.HasFlag(RewardTypes.Skins))
                groups.Add(new SeasonalSpecialOffer.SkinsGroup(((Widget) Root)["SkinsReward"], @event.Rewards, @event.IslandEvent.Model));

            // All groups finish initializing before the buttons are wired, so no click can be
            // queued earlier.
            yield return TaskExtensions.RunParallel(groups.Select(g => g.InitializeTask()));

            ((Widget) Root)["BtnBuy"].Clicked = () => uiEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOffer.PurchaseClicked>.Instance);
            ((Widget) Root)["BtnPreview"].Clicked = () => uiEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOffer.PreviewClicked>.Instance);
            ((Widget) Root)["BtnClose"].Clicked = () => uiEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOffer.ExitClicked>.Instance);
            ((Widget) Root)["BtnOddsTip"].Clicked = () => uiEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOffer.OddsClicked>.Instance);

            // Must be assigned before NetworkChanged, which calls UpdatePrice and uses this
            // widget.
            buttonsGroup = ((Widget) Root)["ButtonsGroup"];
            // Seeds the network state; the watcher and timer are advanced by zero so they run
            // their first step right away.
            NetworkChanged(NetworkMonitor.Instance.IsAvailable);
            ((Widget) Root).Tasks.Add(PriceWatcher, null).Advance(0);
            UpdatePrice();
            ((Widget) Root).Tasks.Add(UpdateTimeTask, null).Advance(0);
            // Subscribed after the initial state is set; removed again in Close.
            NetworkMonitor.NetworkStatusChanged += NetworkChanged;
            ((Widget) Root).Tasks.Add(MainTask);
        }

        public override void Close()
        {
            NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
            base.Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            // Treated as a close click, so the loop ends and closes the dialog.
            uiEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOffer.ExitClicked>.Instance);
            return base.HandleAndroidBackButton();
        }

        /// <summary>
        /// Becomes true only after a successful purchase and any wheel-of-fortune wait.
        /// </summary>
        public bool IsPurchased { get; private set; }

        public IReadOnlyList<SeasonalSpecialOffer.BasicGroup> Groups => groups;

        readonly List<SeasonalSpecialOffer.BasicGroup> groups = new List<SeasonalSpecialOffer.BasicGroup>();

        IEnumerator<object> MainTask()
        {
            yield return EventLoop();
            // Runs whichever way the loop ended.
            Close();
        }

        /// <summary>
        /// Handles at most one event per frame and yields a frame when the queue is empty. Events
        /// that arrive while a purchase, preview or odds dialog is running wait in the queue.
        /// </summary>
        IEnumerator<object> EventLoop()
        {
            while (true)
            {
                BasicEvent uiEvent;
                if (uiEventQueue.TryDequeue(out uiEvent))
                {
                    // Expiry and close end the loop immediately, without the purchase animation.
                    if (uiEvent is SeasonalSpecialOffer.OfferExpired || uiEvent is SeasonalSpecialOffer.ExitClicked)
                        break;
                    if (uiEvent is SeasonalSpecialOffer.PurchaseClicked)
                    {
                        yield return TryPurchaseTask();
                        // A failed purchase leaves the loop running, so the player can try again.
                        if (IsPurchased)
                        {
                            yield return ((Widget) Root).RunAnimation("Purchased", "State");
                            break;
                        }
                    }
                    else if (uiEvent is SeasonalSpecialOffer.PreviewClicked)
                        yield return PreviewTask();
                    else if (uiEvent is SeasonalSpecialOffer.OddsClicked)
                        yield return new OddsInfoDialog(new[]
                            {
                                new OddsInfoDialog.ProductInfo(productId, "[30308]Seasonal Special Offer",
                                    "SeasonalSpecialOffer")
                            })
                            .WaitForDisappear();
                    else
                        EventQueue.HandleUnknownEvent(uiEvent, this);
                }
                else
                    yield return null;
            }
        }

        IEnumerator<object> TryPurchaseTask()
        {
            var purchaseResult = new TaskResult<bool>();
            yield return Purchases.MakePurchaseTask(productId, null, purchaseResult);
            // On failure IsPurchased stays false and the wheel of fortune is not awaited.
            if (!purchaseResult.Value)
                yield break;
            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
            IsPurchased = true;
        }

        IEnumerator<object> PreviewTask()
        {
            AssetLoader<SeasonalSpecialOffer.SeasonalSpecialOffer.EventPersistentConfig>.AssetResult eventData;
            var dialogResult = new TaskResult<IslandMap.PreviewIslandMapDialog>();
            // The frame is locked only while the preview opens and the transition runs; waiting
            // for the preview to close happens after the lock is released.
            using (new LockingFrame())
            {
                yield return @event.OpenPreviewDialog(dialogResult, true, !isOnIsland);
                var task = @event.GetEventDataLoader().LoadAsync(out eventData);
                IslandPreviewTransit?.Invoke();
                yield return task;
                // The cross-fade covers loading; the preview is shown and given its message only
                // once it has loaded.
                yield return TransitionScreen.Transit(@event.IslandEvent.GetFolderPath() + "/CrossFadeIn",
                    dialogResult.Value.WaitTillLoaded().ContinueWith(() => {
                        dialogResult.Value.Show();
                        dialogResult.Value.SetupSeasonalOffer(eventData.Asset.PreviewMessage);
                    }));
            }
            yield return dialogResult.Value.WaitForDisappear();
            IslandPreviewExit?.Invoke();
        }

        /// <summary>
        /// Updates the countdown every frame. Only a negative remaining time counts as expiry, so
        /// exactly zero is still displayed. Expiry is queued once and then the task ends.
        /// </summary>
        IEnumerator<object> UpdateTimeTask()
        {
            var timer = (IText) ((Widget) Root)["TimerText"];
            while (true)
            {
                var timeLeft = @event.GetTimeLeft();
                if (timeLeft < System.TimeSpan.Zero)
                {
                    uiEventQueue.Enqueue(BasicEventInstanced<SeasonalSpecialOffer.OfferExpired>.Instance);
                    yield break;
                }
                timer.SetLocalizeArguments(
                    new string[1] {Toolbox.GetFormattedTime(timeLeft, show0Hours: true, showDays: false)});
                yield return null;
            }
        }

        /// <summary>
        /// Three display states: no network gives "NotConnected"; network but no price gives
        /// "TryToConnect"; otherwise "Connected" with the price text.
        /// </summary>
        void UpdatePrice()
        {
            if (!isNetworkAvailiable)
            {
                buttonsGroup.SwitchAnimation("NotConnected", "PriceState");
                return;
            }

            if (currentPrice == null)
            {
                buttonsGroup.SwitchAnimation("TryToConnect", "PriceState");
                return;
            }

            buttonsGroup.SwitchAnimation("Connected", "PriceState");
            buttonsGroup["Price"].Text = currentPrice;
        }

        void NetworkChanged(bool isAwailiable)
        {
            isNetworkAvailiable = isAwailiable;
            UpdatePrice();
        }

        /// <summary>
        /// Polls every frame. A blank price is treated as null and never replaces a known price, so
        /// a price that was once fetched stays shown.
        /// </summary>
        IEnumerator<object> PriceWatcher()
        {
            while (true)
            {
                var newPrice = Purchases.GetPrice(productId);
                newPrice = newPrice.IsNullOrWhiteSpace() ? null : newPrice;
                if (newPrice != null && newPrice != currentPrice)
                {
                    currentPrice = newPrice;
                    UpdatePrice();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Each member is a separate bit, so any mix of reward types can be combined;
        /// UpgradeEffectSkins names the combination of the first three.
        /// </summary>
        [System.Flags]
        enum RewardTypes
        {
            None = 0,
            Upgrade = 1,
            Effect = 2,
            Skins = 4,
            Rewards = 8,
            UpgradeEffectSkins = Upgrade | Effect | Skins
        }
    }
}
