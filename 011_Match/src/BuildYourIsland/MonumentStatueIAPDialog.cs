/*
 * Shows a paid offer for a monument statue and routes all of its behaviour through one event
 * queue. Button clicks, the Android back button and offer expiry only enqueue events, and the main
 * task handles them one at a time, so an odds dialog or a purchase finishes before the next event
 * is read. Two per-frame tasks run beside it: one watches the store price and the other counts
 * down to the end of the unlock window. Network state and the known price together choose the
 * price animation. Closing removes the static event handlers and stops every root task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.BuildYourIsland.IslandMap;
using Match.BuildYourIsland.MonumentStatueIAP;
using Lime;

namespace Match.BuildYourIsland
{
    public class MonumentStatueIAPDialog : AsyncDialog
    {
        public bool IsPurchased { get; private set; }
        private MonumentStatueIAP.MonumentStatueIAP @event;
        private EventQueue eventQueue = new EventQueue();
        private Widget priceGroup;
        private string currentPrice;
        private bool isNetworkAvailiable;
        private string productId;

        public MonumentStatueIAPDialog(MonumentStatueIAP.MonumentStatueIAP @event):base(
            $"{@event.GetFolderPath()}/Promo", "Show", Layer.Dialog)
        {
            this.@event = @event;
            // The product is the first id whose ShortId ends with the lowercased StatueId; First
            // throws if no id matches, so the constructor fails in that case.
            productId = Purchases.MonumentStatueProductIds.First(p => p.ShortId.EndsWith(@event.StatueId.ToLower()));
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            // StatueModel is read only after model storage finishes building.
            yield return @event.IslandEvent.ModelStorage.WaitBuildingTask();
            var model = @event.StatueModel;
            Root["BtnBuy"].Clicked = () => eventQueue.Enqueue(PurchaseClicked.Instance);
            Root["BtnClose"].Clicked = () => eventQueue.Enqueue(CloseClicked.Instance);
            if (Root.TryFind("BtnOdds", out Widget oddButton))
            {
                oddButton.Clicked = () => eventQueue.Enqueue(OddsClicked.Instance);
            }

            priceGroup = Root["PriceGroup"];
            model.SetupBonusDescription(@event.IslandEvent.EconomyManager, Root["BonusNameGroup"]);
            // Seeds the network flag before subscribing, so the price group shows a valid state
            // from the start.
            NetworkChanged(NetworkMonitor.Instance.IsAvailable);
            Root.Tasks.Add(MainTask);
            // Advance runs the first step right away, so the price and timer are filled in before
            // the first frame passes.
            Root.Tasks.Add(PriceWatcher).Advance();
            Root.Tasks.Add(UpdateTimeTask).Advance();
            // Both subscriptions are removed in Close.
            NetworkMonitor.NetworkStatusChanged += NetworkChanged;
            The.SocialManager.ProgressLoaded += OnProgressLoaded;
        }

        public override void Close()
        {
            NetworkMonitor.NetworkStatusChanged -= NetworkChanged;
            The.SocialManager.ProgressLoaded -= OnProgressLoaded;
            Root.Tasks.Stop();
            base.Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            eventQueue.Enqueue(CloseClicked.Instance);
            return base.HandleAndroidBackButton();
        }

        private void OnProgressLoaded(bool a)
        {
            // Any progress load closes the dialog, whatever the flag's value.
            Close();
        }

        private IEnumerator<object> MainTask()
        {
            yield return EventLoop();
            // EventLoop returns on close, on expiry or after a successful purchase.
            Close();
        }

        private IEnumerator<object> EventLoop()
        {
            while(true)
            {
                // At most one event is handled per frame; an empty queue just waits a frame.
                if (eventQueue.TryDequeue(out var ev))
                {
                    switch (ev)
                    {
                        case OfferExpired _:
                        case CloseClicked _:
                            yield break;
                        case OddsClicked _:
                            // The loop is blocked until the odds dialog disappears; clicks made
                            // meanwhile stay queued and are handled afterwards.
                            yield return new MonumentOddsDialog(@event.IslandEvent, @event.StatueModel.Config.RandomGiftTable).WaitForDisappear();
                            break;
                        case PurchaseClicked _:
                            yield return PurchaseTask();
                            // A failed or cancelled purchase leaves the dialog open for another
                            // try.
                            if (IsPurchased)
                                yield break;
                            break;
                        default:
                            EventQueue.HandleUnknownEvent(ev, this);
                            break;
                    }
                }
                else
                    yield return null;
            }
        }

        private IEnumerator<object> UpdateTimeTask()
        {
            var timer = (IText)Root["TimeLeftToGet"];
            while (true)
            {
                DateTime now = TimeServer.GetTime();
                // With the window ending at 18:00 and the time 17:30, thirty minutes are shown; at
                // 18:00:01 the span is negative, so OfferExpired is queued and this task ends.
                var timeLeft = @event.StatueModel.Config.IapUnlockRange.End - now;
                if (timeLeft >= TimeSpan.Zero) 
                    timer.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft, true));
                else
                {
                    eventQueue.Enqueue(OfferExpired.Instance);
                    yield break;
                }
                yield return null;
            }
        }

        private IEnumerator<object> PurchaseTask()
        {
            var purchaseResult = new TaskResult<bool>();
            yield return Purchases.MakePurchaseTask(productId, null, purchaseResult);
            if (!purchaseResult.Value)
                yield break;
            // The wheel of fortune is awaited before the flag is set and the statue unlocked.
            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded();
            IsPurchased = true;
            @event.IslandEvent.EconomyManager.UnlockMonumentStatue(@event.StatueModel);
            yield return Root.RunAnimation("Run", "PurchaseAni");
        }

        private void UpdatePrice()
        {
            // No network wins over a known price; with a network but no price yet, the connecting
            // state is shown.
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
                var newPrice = Purchases.GetPrice(productId);
                // Blank prices count as missing, and a missing price never replaces one already
                // shown, so the last known price stays.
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
        /// Single-instance event types that EventLoop tells apart by type.
        /// </summary>
        private class OfferExpired : BasicEventInstanced<OfferExpired> { }

        private class CloseClicked : BasicEventInstanced<CloseClicked>
        {
        }

        private class OddsClicked : BasicEventInstanced<OddsClicked>
        {
        }

        private class PurchaseClicked : BasicEventInstanced<PurchaseClicked>
        {
        }
    }
}
