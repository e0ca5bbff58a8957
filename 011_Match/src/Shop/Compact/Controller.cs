/*
 * Base compact-shop controller that owns the slot list, the odds list and the purchase loop for
 * one dialog. PreloadTask must run first: it binds the dialog, creates and loads the slots once,
 * and gathers odds and tracking info. InitializeTask then turns the counter red, attaches the slot
 * roots and updates them. Run polls the dialog's event queue until the shop is closed or one
 * purchase succeeds, then fires the tracking event. ResetForReopen clears the guard and the odds
 * so the next preload rebuilds them.
 */
using Lime;
using Match.BuildYourIsland;
using System.Collections.Generic;
using System.Linq;

namespace Match.Shop.Compact
{
    public abstract class Controller
    {
        public IReadOnlyList<BasicSlot> Slots;
        public bool IsPurchased { get; private set; }

        public readonly List<OddsInfoDialog.ProductInfo> Odds = new List<OddsInfoDialog.ProductInfo>();

        protected CompactShopDialog dialog;

        protected City city;

        private bool isPreloaded;
        private Color4 initialColor;

        protected CompactShopOffersDataTracker dataTracker;

        /// <summary>
        /// This is valid only after PreloadTask sets dialog; CreateSlots runs after that, so the
        /// slots get the dialog's queue.
        /// </summary>
        protected EventQueue eventQueue => dialog.EventQueue;

        protected abstract IEnumerable<BasicSlot> CreateSlots();
        protected abstract IEnumerator<object> FlyResourcesAni(HardPurchaseSlot slot);

        public Controller(City city, string attemptedPurchaseItemId)
        {
            this.city = city;
            // The tracker exists only when tracking is enabled, and every use of it goes through a
            // null check.
            if (The.Config.TrackingShopOffersEnabled)
            {
                var stat = new ShopOffersDataTracking.LocationStatData
                {
                    City = city
                };
                dataTracker = new CompactShopOffersDataTracker(stat, attemptedPurchaseItemId);
            }

        }

        public IEnumerator<object> Run()
        {
            yield return RunInternal();
            // Fires after the loop ends, whether the shop was closed or a purchase completed.
            dataTracker?.FireShopOffersDataTrackingEvent();
        }

        private IEnumerator<object> RunInternal()
        {
            while (true)
            {
                // Handles one event per frame; when the queue is empty, it yields null and polls
                // again.
                if (eventQueue.TryDequeue(out var clickEvent))
                {
                    if (clickEvent is CloseShopRequest)
                    {
                        yield break;
                    }
                    else if (clickEvent is OddsRequest)
                    {
                        yield return new OddsInfoDialog(Odds).WaitForDisappear();
                    }
                    else if (clickEvent is ISlotClicked slotClicked)
                    {
                        dataTracker?.OnSomeOfferClicked();
                        var slot = (HardPurchaseSlot)slotClicked.Slot;
                        var isSucceed = new TaskResult<bool>();
                        bool stopDelay = false;
                        // During the purchase, this predicate holds the wheel of fortune back
                        // until stopDelay is set after the purchase animation.
                        WheelOfFortuneFree.WheelDelayWaitPredicate = Task.WaitWhile(() => stopDelay == false);
                        yield return Purchases.MakePurchaseTask(slot.ProductId, city, isSucceed);
                        // On success the loop ends after the purchase animation, the wheel, the
                        // colour restore and the resource roll. On failure the wheel predicate is
                        // cleared and the loop waits for more clicks.
                        if (isSucceed.Value)
                        {
                            IsPurchased = true;
                            if (slot is ICompactShopSlot compactSlot)
                            {
                                yield return compactSlot.RunPurchaseAni();
                            }
                            stopDelay = true;
                            WheelOfFortuneFree.WheelDelayWaitPredicate = null;
                            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
                            dialog.ScoreUpdater.GetWidget().Color = initialColor;
                            yield return FlyResourcesAni(slot);
                            yield break;
                        }
                        WheelOfFortuneFree.WheelDelayWaitPredicate = null;
                    }
                    else
                        Logger.Warn($"Unable to handle event '{clickEvent}' by '{this}'");
                }
                else
                    yield return null;
            }
        }

        public virtual void Update()
        {
            foreach (var slot in Slots.OfType<IUpdatableSlot>())
            {
                slot.UpdateVisuals();
            }
        }

        public IEnumerator<object> PreloadTask(CompactShopDialog dialog)
        {
            // Repeated preloads do nothing until ResetForReopen clears this guard.
            if (isPreloaded)
                yield break;
            isPreloaded = true;
            this.dialog = dialog;
            Slots = CreateSlots().ToArray();
            yield return BasicSlot.LoadBatchAsyncTask(Slots);
            // Only purchase slots add odds entries and tracking info.
            foreach (var slot in Slots.OfType<HardPurchaseSlot>())
            {
                Odds.Add(slot.ProductInfo);
                UpdateDataTrackingInfoAboutOfferPack(slot.ProductId);
            }
        }

        public virtual IEnumerator<object> InitializeTask()
        {
            initialColor = dialog.ScoreUpdater.GetWidget().Color;
            // The counter stays red while the shop is open; it gets its saved colour back only
            // after a successful purchase.
            dialog.ScoreUpdater.GetWidget().Color = Color4.Red;
            var allSlotsContainer = dialog.Root["Slots"];
            foreach (var slot in Slots)
            {
                allSlotsContainer.AddNode(slot.Root);
            }
            // Runs one visual update so the badges are correct before the first frame.
            Update();
            yield break;
        }

        public virtual void ResetForReopen()
        {
            isPreloaded = false;
            Odds.Clear();
        }

        private void UpdateDataTrackingInfoAboutOfferPack(string packIAPId)
        {
            if (dataTracker == null)
            {
                return;
            }

            // Records the short id and price of each offered product for the tracking event.
            var offer = new ShopOfferDataTrackingInfo(Purchases.GetShortId(packIAPId), Purchases.GetPrice(packIAPId));
            dataTracker.AddInfoAboutIAP(offer);
        }
    }
}
