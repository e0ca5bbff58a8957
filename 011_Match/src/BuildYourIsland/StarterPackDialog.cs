/*
 * Shows a starter-pack purchase dialog. The close button, the buy button, the Android back key and
 * the reward buttons all feed one event queue, and a single coroutine handles those events one at
 * a time, in arrival order. InitializeTask wires up the inputs and loads the rewards. It then
 * starts three tasks: the event loop, a price poller and a countdown refresher. Two pieces of
 * state decide what the price area shows: network availability, pushed by NetworkMonitor events,
 * and the last non-blank store price, polled every frame. The dialog closes as soon as the event
 * loop ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.StarterPack;
using Match.RewardDialogs.New;

namespace Match.BuildYourIsland
{
    public class StarterPackDialog : AsyncDialog
    {
        private string productId => Purchases.IslandStarterPackProductId;
        /// <summary>
        /// This is set only in the purchase branch of EventLoop, just before the loop ends and the
        /// dialog closes.
        /// </summary>
        public bool IsPurchased { get; private set; } = false;
        private readonly EventQueue uiEventQueue = new EventQueue();
        private readonly StarterPack.StarterPack starterPack;
        private readonly List<RewardGroup> rewards = new List<RewardGroup>();
        private Widget priceGroup;
        private Widget closeBtn;
        /// <summary>
        /// A null value means no usable price has arrived yet, so UpdatePrice shows "TryToConnect".
        /// </summary>
        private string currentPrice = null;
        private bool isNetworkAvailiable = false;
        
        public StarterPackDialog(StarterPack.StarterPack starterPack, bool showManually = false) : base(starterPack.GetFolderPath() + "/StarterPack", "Show", showManually: showManually)
        {
            this.starterPack = starterPack;
            // The promo is marked as shown at construction, before loading finishes or the player
            // does anything.
            starterPack.Progress.StarterPackPromoFirstTimeShown = true;
            this.StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            closeBtn = Root["BtnClose"];
            // Clicks only enqueue an event. A click made while a purchase is pending waits in the
            // queue until the current event has been handled.
            closeBtn.Clicked += () => uiEventQueue.Enqueue(ExitClicked.Instance);
            Root["BtnBuy"].Clicked += () => uiEventQueue.Enqueue(PurchaseClicked.Instance);
            
            NetworkMonitor.NetworkStatusChanged += NetworkChanged;
            // The status is seeded from the current network state, so the first UpdatePrice is
            // correct before any change event arrives. The handler subscribed above is removed in
            // Close.
            isNetworkAvailiable = NetworkMonitor.Instance.IsAvailable;

            var rewards = starterPack.GetRewards().Select(r => new BasicRewardDialog.ChestBonusItem(r)).ToArray();
            // All reward loaders run in parallel, and the reward groups are built only after every
            // loader has finished.
            yield return rewards.Select(r => r.Loader.LoadAsyncTask()).RunParallel();
            for (int i = 0; i < rewards.Length; i++)
            {
                // Widget names use the 1-based index with a "0" prefix, so the third reward binds
                // to "RewardGroup03".
                var btn = Root["RewardGroup0" + (i + 1)];
                this.rewards.Add(new RewardGroup(btn, rewards[i], uiEventQueue));
            }
            // The animation name carries the reward count, for example "Get3" for three rewards.
            Root["Rewards"].RunAnimation("Get" + rewards.Length);

            priceGroup = Root["PriceGroup"];
            var timer = (IText)Root["TimeLeftToGet"];
            UpdatePrice();
            Root.Tasks.Add(MainTask);
            // Advance(0) steps the new task once right away, so the first price check happens
            // during initialization.
            Root.Tasks.Add(PriceWatcher).Advance(0);
            Root.Tasks.Add(Task.Repeat(() =>
            {
                // The lambda always returns true, so the countdown text is refreshed every frame
                // for as long as the dialog lives.
                timer.SetLocalizeArguments(new[] {starterPack.GetTimeLeft().GetFormattedTime(true, false)});
                return true;
            })).Advance(0);
        }

        public override void Close()
        {
            NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
            base.Close();
        }
        
        protected override bool HandleAndroidBackButton()
        {
            uiEventQueue.Enqueue(ExitClicked.Instance);
            return true;
        }

        private IEnumerator<object> MainTask()
        {
            yield return EventLoop();
            Close();
        }
        
        private IEnumerator<object> EventLoop()
        {
            while (true)
            {
                // Every queued event is drained before the loop yields a frame.
                while (uiEventQueue.TryDequeue(out var @event))
                {
                    switch (@event)
                    {

                        case ExitClicked _:
                            yield break;
                        case PurchaseClicked _:
                        {
                            (bool success, bool handled) state = default;
                            // The callback records a result only for this product id and ignores
                            // other purchases. The handler is disposed when the using block is
                            // left, including through the early break below.
                            using (ProductPurchaseHandlerLock.Create((success, id, txId, restoring) =>
                            {
                                if (id == productId)
                                {
                                    state.handled = true;
                                    state.success = success;
                                }
                            }))
                            {
                                // If the purchase cannot start, break leaves the switch, and the
                                // dialog stays open for further events.
                                if (!Purchases.StartPurchase(productId)) break;
                                while (!state.handled) yield return null;
                            }

                            // This wait runs for both outcomes, before success is checked.
                            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
                            if (!state.success) break;
                            IsPurchased = true;
                            yield break;
                        }
                        case RewardClicked reward_ when reward_ is { } reward:
                        {
                            // Show starts the tooltip animation. Its task is kept and awaited
                            // after the mouse is released, so the show finishes before the hide
                            // begins.
                            var predicate = reward.Value.TooltipShowHideAni.Show(false);
                            using (closeBtn.RestrictInputScope())
                            {
                                yield return Task.WaitWhile(() => !The.Window.Input.WasMouseReleased());
                            }
                            yield return predicate;
                            yield return reward.Value.TooltipShowHideAni.Hide(false);
                            break;
                        }
                        default:
                            EventQueue.HandleUnknownEvent(@event, this);
                            break;
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Offline status wins over everything else. When online with no price yet, "TryToConnect"
        /// is shown; otherwise the stored price is shown.
        /// </summary>
        private void UpdatePrice()
        {
            if (!isNetworkAvailiable)
            {
                priceGroup.SwitchAnimation("NotConnected");
                return;
            }

            if (currentPrice == null)
            {
                priceGroup.SwitchAnimation("TryToConnect");
                return;
            }
            
            priceGroup.SwitchAnimation("Connected");
            priceGroup["Price"].Text = currentPrice;
        }

        private void NetworkChanged(bool isAwailiable)
        {
            isNetworkAvailiable = isAwailiable;
            UpdatePrice();
        }

        private IEnumerator<object> PriceWatcher()
        {
            while (true)
            {
                var price = Purchases.GetPrice(productId);
                // A blank price becomes null and is ignored, so a known price is never replaced by
                // an empty one.
                price = price.IsNullOrWhiteSpace() ? null : price;
                if (price != null && price != currentPrice)
                {
                    currentPrice = price;
                    UpdatePrice();
                }
                yield return null;
            }
        }
    }
}
