/*
 * Drives the resources shop page. It reacts to queued UI events by buying resource packs with
 * gold, selling city resources for gold through daily offers, turning city resources into a green
 * gem, raising the daily offer count, and scrolling to slots. It also shows a tutorial once.
 * Purchases made here change The.Progress and save The.ApplicationData first, then fire tracking
 * events, and only then play slot and flying-object animations. Events it does not recognise fall
 * through to PageController.HandleEvent.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;
using Yuzu;
using Match.BuildYourIsland.IslandMap;
using Match.FlyingObjectAnimation;
using Match.Shop.Resources;
using TravelMatch.Types.Sam;
using Match.Components;
using static Match.DataTracking;

namespace Match.Shop.Controllers
{
    public class ResourcesPageController : PageController
    {
        public override ShopPages PageType => ShopPages.Resources;
        /// <summary>
        /// The cast throws if the page registered for ShopPages.Resources is not a ResourcesPage.
        /// </summary>
        public new ResourcesPage ThisPage => (ResourcesPage)base.ThisPage;

        public ResourcesPageController(RootController rootController) : base(rootController) { }

        public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
        {
            // Only the default branch clears this; the check at the end then passes the event to
            // the base handler.
            wasHandled.Value = true;

            switch (@event)
            {
                case ScrollToResourceRequest e:
                    // Only gems and the three city resources can be scrolled to; other types are
                    // consumed without scrolling, and a missing slot is skipped.
                    switch (e.ResourceType)
                    {
                        case ResourceType.Gems:
                            var greenGemSlot = ThisPage.Slots.OfType<GreenGemSlot>().FirstOrDefault();
                            if (greenGemSlot is not null) yield return ThisPage.ScrollTo(greenGemSlot, e.Instantly);
                            break;

                        case ResourceType.Tech:
                        case ResourceType.Science:
                        case ResourceType.Art:
                            var slot = ThisPage.Slots.OfType<ResourcesSlot>().Where(s => s.Resource == e.ResourceType).FirstOrDefault();
                            if (slot is not null) yield return ThisPage.ScrollTo(slot, e.Instantly);
                            break;
                    }
                    break;
                // Buys a resource pack with gold. The animation runs only when
                // PurchaseResourceTask reports success, including success after coins were bought
                // mid-flow.
                case SlotClicked<ResourcesSlot> { Value: var slot }:
                    {
                        TaskResult<bool> isSucced = new();
                        yield return PurchaseResourceTask(slot, isSucced);
                        if (!isSucced.Value) break;

                        slot.RunPurchaseAnimation();
                        shopDialog.ResourceBar.UpdateComponent(ResourceType.Coins, false);
                        // The icon count is twice the multiplier, clamped to 1..8: multiplier 3
                        // gives 6 icons, 5 gives 10 which becomes 8, and 0 gives 1.
                        var animation = flyingObjectAnimationDirector.GetAnimation(slot.Resource, slot.Root["Icon"], Mathf.Clamp(slot.Multiplier * 2, 1, 8));
                        yield return animation.RunWithLockingFrame();
                    }
                    break;
                // The multiplier buttons only change the slot descriptor; nothing is charged until
                // the slot itself is clicked.
                case MultiplierIncreaseClicked { Value: var descriptor }:
                    descriptor.IncreaseMultiplier();
                    break;
                case MultiplierDecreaseClicked { Value: var descriptor }:
                    descriptor.DecreaseMultiplier();
                    break;
                case SlotClicked<TradeCenterSlot> { Value: var slot }:
                    TaskResult<bool> isSuccess = new();
                    yield return ProcessHardPurchaseTask(slot.ProductId, isSuccess);
                    if (!isSuccess.Value) break;

                    yield return ThisPage.RemoveSlotTask(slot);
                    yield return ThisPage.PopulateTradeCenterSlotsTask();

                    // After the slot removal and rebuild, one frame passes and one queued
                    // DailyOffersRegenerated is dropped, if present, so the case below does not
                    // rebuild the daily offer slots as well.
                    yield return null;
                    eventQueue.TryDequeue(out DailyOffersRegenerated _);
                    break;
                case SlotClicked<DailyOffersInfoSlot> { Value: var slot }:
                    slot.ChangeTip(false);
                    break;
                case SlotClicked<DailyOfferSlot> { Value: var slot }:
                    // Sells a city resource for gold when HasEnoughResources allows it; otherwise
                    // the lack animations play and nothing is sold.
                    if (ExchangeDialog.HasEnoughResources(ThisPage.City, slot.Offer.ResourceType, slot.Price))
                    {
                        // Progress is changed and saved before any animation, so the sale stands
                        // even if the animation is cut short.
                        PurchaseDailyOffer(slot);
                        slot.RunPurchaseAnimation();

                        WaitPredicate awaiter = null;
                        // The coin count is half the offered gold, clamped to 1..15: 40 gold gives
                        // 20, which becomes 15, and 1 gold gives 0, which becomes 1. The callback
                        // starts the Buy animation and stores its waiter for RunAnimationTask.
                        var animation = flyingObjectAnimationDirector.GetCustomCoinsAnimation(ResourceType.Coins,
                            slot.Root["Coins"], Mathf.Clamp(slot.Offer.OffersGold / 2, 1, 15),
                            () => awaiter = Task.WaitForAnimation(slot.Root.RunAnimation("Buy", "ActionOffers")));

                        // The animation runs as a task on the shop dialog root, not inside this
                        // handler. It is advanced once by the current frame delta so it starts
                        // this frame.
                        var task = shopDialog.Root.Tasks.Add(RunAnimationTask(animation, slot));
                        task.Advance(Task.Current.Delta);

                        // The handler returns once the animation task ends or an
                        // IOfferRemovalSkipper event arrives, so the queue can move on while the
                        // slot removal may still be playing.
                        yield return TaskExtensions.WaitAny(eventQueue.WaitEvent<IOfferRemovalSkipper>(), task.WaitTask());

                        // Coins fly first. It then waits until the callback has set awaiter, waits
                        // for the Buy animation, resets the info slot counter and removes the sold
                        // slot.
                        IEnumerator<object> RunAnimationTask(FlyingObjectAnimation.FlyingObjectAnimation animation, DailyOfferSlot slot)
                        {
                            yield return animation.Run();
                            yield return Task.WaitWhile(() => awaiter is null);
                            yield return awaiter;
                            ThisPage.Slots.OfType<DailyOffersInfoSlot>().First().ResetCount(false);
                            yield return ThisPage.RemoveSlotTask(slot);
                        }
                    }
                    else
                    {
                        yield return ShowResourcesLack(slot);
                    }

                    break;
                case DailyOffersRegenerated e:
                    // Removes all shown daily offer slots in parallel, then rebuilds them from the
                    // saved offers; a null SellOffers passes null to PopulateDailyOffersSlotsTask.
                    yield return TaskExtensions.RunParallel(ThisPage.Slots.OfType<DailyOfferSlot>().Select(s => ThisPage.RemoveSlotTask(s, 0.0875f)));
                    yield return ThisPage.PopulateDailyOffersSlotsTask(The.Progress.SellOffers?.Offers);
                    ThisPage.Slots.OfType<DailyOffersInfoSlot>().First().ResetCount(false);
                    break;
                case SlotClicked<DailyOffersUpgradeSlot> { Value: var slot }:
                    {
                        // TryPurchaseOffersUpgrade is passed as the dialog's purchase callback,
                        // and the rest of this case runs only when the dialog reports IsPurchased.
                        var dialog = new BuyOffersUpgradeDialog(
                            TryPurchaseOffersUpgrade,
                            The.Config.UpgradeOffersCountPrice,
                            The.Config.ExchangeSellOffersCountMin,
                            The.Config.ExchangeSellOffersCountMax,
                            PurchaseLocation.None,
                            true,
                            "tc_upgraded");

                        yield return dialog.WaitTillClosed();
                        if (!dialog.IsPurchased) break;

                        shopDialog.ResourceBar.Update(false);
                        yield return ThisPage.RemoveSlotTask(
                            slot: slot,
                            duration: 0.0875f);

                        // Only offers not already shown get new slots. With 3 slots shown and 5
                        // offers after the refill, 2 are added; Except also drops duplicate
                        // offers.
                        var offers = The.Progress.SellOffers.Offers.Except(ThisPage.Slots.OfType<DailyOfferSlot>().Select(s => s.Offer)).ToArray();
                        yield return ThisPage.PopulateDailyOffersSlotsTask(offers);

                        // The counter is reset at once here, while the sale and regeneration paths
                        // animate the reset.
                        ThisPage.Slots.OfType<DailyOffersInfoSlot>().First().ResetCount(immediate: true);
                    }
                    break;
                case SlotClicked<GreenGemSlot> { Value: var slot }:
                    // ProduceGreenGem subtracts the costs without checking them itself, so this
                    // check must stay in front of it.
                    if (slot.IsEnoughResourcesToProduce())
                    {
                        ProduceGreenGem(slot);
                        // The gem flies to the Gems icon on the resource bar, and the bar
                        // refreshes when the GoalReached marker fires, not at purchase time.
                        var greenGemFlyingAnimation = flyingObjectAnimationDirector.GetBuilderPreset()
                            .EndPoint(shopDialog.ResourceBar.GetWidget(ResourceType.Gems)["Icon"])
                            .AnimationName("StartFlight")
                            .MarkerCustomAction(new MarkerCustomActionConfiguration("GoalReached", () => { shopDialog.ResourceBar.Update(false); }));
                        // The LockingFrame on The.World lasts for the whole flight and is disposed
                        // once the animation task finishes.
                        using (new LockingFrame(The.World))
                            yield return slot.RunPurchaseAnimationTask(greenGemFlyingAnimation);
                    }
                    else
                    {
                        yield return ShowResourcesLack(slot);
                    }
                    break;
                case GreenGemToggleClicked { Value: var toggler }:
                    yield return toggler.ToggleTip();
                    break;
                default:
                    wasHandled.Value = false;
                    break;
            }

            if (!wasHandled.Value)
                yield return base.HandleEvent(@event, wasHandled);
        }

        /// <summary>
        /// Shows at most one tutorial per profile, and none when tutorials are off. The trade
        /// center slot is preferred when the page has one; otherwise the daily offers slot is used.
        /// </summary>
        protected override IEnumerator<object> RunStartupTasks()
        {
            if (The.Progress.ResourcesShopTutorialShown || !The.ApplicationData.ShowTutorials)
                yield break;

            var tradeSlot = ThisPage.Slots.OfType<TradeCenterSlot>().FirstOrDefault();
            if (tradeSlot is not null)
                yield return ShowTradeCenterTutorial();
            else
                yield return ShowDailyOffersTutorial();
        }

        /// <summary>
        /// Purchase callback for the upgrade dialog. Gold equal to the price is enough: with 500
        /// gold and a price of 200, gold drops to 300 and the upgrade is set and saved. Less gold
        /// returns false and changes nothing.
        /// </summary>
        private bool TryPurchaseOffersUpgrade()
        {
            if (The.Progress.Gold >= The.Config.UpgradeOffersCountPrice)
            {
                The.Progress.Gold -= The.Config.UpgradeOffersCountPrice;
                The.Progress.UpgradeSellOffersCount = true;
                The.Progress.SellOffers = ExchangeDialog.RefillOffers(The.Progress.SellOffers);
                The.ApplicationData.Save();
                DataTracking.FireEventSpendGold(The.Config.UpgradeOffersCountPrice, "tc_upgraded", ThisPage.City);
                EconomyTracker.NewEvent(
                    "tc_upgraded",
                    EconomyTracker.EconomyEventType.CustomEvent,
                    new Match.Resources { Gold = -The.Config.UpgradeOffersCountPrice },
                    ThisPage.City,
                    The.Progress);
                return true;
            }
            return false;
        }

        private IEnumerator<object> ShowTradeCenterTutorial()
        {
            // RunStartupTasks calls this only after it has found a TradeCenterSlot.
            var tradeCenterSlot = ThisPage.Slots.OfType<TradeCenterSlot>().First();
            yield return ShowResourcesSlotTutorial(
                "[11845]Earn resources on levels to build monuments in each city or purchase them here if you need.",
                tradeCenterSlot);
        }

        private IEnumerator<object> ShowDailyOffersTutorial()
        {
            // First throws when the page has no DailyOffersInfoSlot.
            var dailyOffersSlot = ThisPage.Slots.OfType<DailyOffersInfoSlot>().First();
            yield return ShowResourcesSlotTutorial(
                "[11854]You can purchase additional resources here, or use the Daily Offers to trade resources for coins.",
                dailyOffersSlot);
        }

        private IEnumerator<object> ShowResourcesSlotTutorial(string text, BasicSlot slot)
        {
            // The mask and size are lambdas, recomputed from the slot's current world-space center
            // and bounds whenever they are called.
            var tutorialInfo = new TutorialInfo
            {
                Text = text,
                Highlight = TutorialHighlight.None,
                CalcCellMask = () => new[] { slot.Root.CalcCenterInSpaceOf(The.World) },
                CalcCellSize = () => slot.Root.CalcAABBInSpaceOf(The.World).Size,
                CloseMode = TutorialCloseMode.ClickThrough,
                Accent = TutorialAccent.Fade,
                SamAnimation = SamAnimation.Talk1,
                ForcePlacement = TutorialPlacement.Auto,
                DimMode = TutorialBackgroundDim.Dark,
                PositionMode = PositionMode.TopCenter,
                UpdateHighlightEveryFrame = true,
            };
            // The slot is scrolled into view before the scene is built, so the highlight is
            // measured where the slot ends up.
            yield return ThisPage.ScrollTo(slot, false);
            TutorialScene scene = shopDialog.ShowTutorialScene(tutorialInfo, ThisPage.City);
            // The slot sits on the Options layer only while the scene waits. The shown flag is
            // saved before waiting, so leaving mid-tutorial still counts as shown.
            using (slot.Root.PushToLayer(Layer.Options))
            {
                The.Progress.ResourcesShopTutorialShown = true;
                The.ApplicationData.Save();
                yield return scene.WaitClickThrough();
            }
        }

        /// <summary>
        /// Without enough gold, the lack animations play and, if context-sensitive coin offers are
        /// allowed, a compact coins shop opens. After a successful coin purchase the method calls
        /// itself again and re-checks gold. successResult is set true only on the paid path.
        /// </summary>
        private IEnumerator<object> PurchaseResourceTask(ResourcesSlot slot, TaskResult<bool> successResult)
        {
            if (The.Progress.Gold >= slot.Price)
            {
                The.Progress.Gold -= slot.Price;
                yield return CompletePurchaseResource(slot.Resource, slot.TotalAmount, slot.Price);
                successResult.Value = true;
                yield break;
            }

            yield return ShowResourcesLack(slot);

            if (Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
            {
                bool? success = null;
                CompactShopBuilder.ShowCoinsOrDefault(
                    rootController.City.Value,
                    slot.Price,
                    (_, s) => success = s,
                    $"resources_{slot.Resource}_{slot.TotalAmount}");
                // The shop callback fills in success, and the wait ends once it is non-null.
                yield return Task.WaitWhile(() => success == null);

                if (success.Value)
                {
                    shopDialog.ResourceBar.UpdateComponent(ResourceType.Coins, true);
                    yield return PurchaseResourceTask(slot, successResult);
                }
            }
        }

        /// <summary>
        /// Adds the bought amount to the current city's art, science or tech stock. Any other type
        /// is reported, shown as an alert in QA environments, and refunded the price that
        /// PurchaseResourceTask already took. Progress is saved in every case.
        /// </summary>
        private IEnumerator<object> CompletePurchaseResource(ResourceType resourceType, int amount, int price)
        {
            switch (resourceType)
            {
                case ResourceType.Art:
                    The.Progress.GetCityData(rootController.City.Value).ArtResources += amount;
                    break;
                case ResourceType.Science:
                    The.Progress.GetCityData(rootController.City.Value).ScienceResources += amount;
                    break;
                case ResourceType.Tech:
                    The.Progress.GetCityData(rootController.City.Value).TechResources += amount;
                    break;
                default:
                    string info = $"Attempt to buy incorrect resources: {resourceType}";
                    if (Toolbox.QAEnvironment())
                        yield return new AlertDialog(info, Layer.Alert).WaitForDisappear();
                    Crashlytics.RecordException(new System.ArgumentException(info));
                    The.Progress.Gold += price;
                    break;
            }
            The.ApplicationData.Save();

            // Runs only when its config switch is nonzero. The amount lands only in the field for
            // the bought type: 50 tech for 100 gold reports 50 tech, 0 art, 0 science and gold
            // -100.
            if (The.Config.BoughtResourcesKontagentEventEnabled != 0)
            {
                DataTracking.FireEventResourceTransaction(
                    price, 0, 0, 0, 0, 0, 0, 0, 0, 0,
                    resourceType == ResourceType.Art ? amount : 0,
                    resourceType == ResourceType.Tech ? amount : 0,
                    resourceType == ResourceType.Science ? amount : 0,
                    _purchase_reason: "trade_center",
                    _purchase_location_city: rootController.City);

                EconomyTracker.NewEvent(
                    "trade_center_buy_resources",
                    EconomyTracker.EconomyEventType.CustomEvent,
                    new Match.Resources { Gold = -price, Art = resourceType == ResourceType.Art ? amount : 0, Tech = resourceType == ResourceType.Tech ? amount : 0, Science = resourceType == ResourceType.Science ? amount : 0 },
                    rootController.City.Value,
                    The.Progress);
            }
        }

        /// <summary>
        /// The offer leaves the saved list, its price comes out of the city's matching resource
        /// through a negative AddResources, and its gold is added before saving.
        /// </summary>
        private void PurchaseDailyOffer(DailyOfferSlot slot)
        {
            The.Progress.SellOffers.Offers.Remove(slot.Offer);
            ExchangeDialog.AddResources(ThisPage.City, slot.Offer.ResourceType, -slot.Price);
            The.Progress.Gold += slot.Offer.OffersGold;
            The.ApplicationData.Save();

            // The economy event mirrors the sale with the resource values negated, gated by a
            // separate config switch.
            if (The.Config.TradeCenterCoinsBoughtKontagentEventEnabled != 0)
            {
                DataTracking.FireEventResourceTransaction(
                    tc_money: slot.Offer.OffersGold,
                    tc_arti: slot.Offer.ResourceType == ExchangeDialog.Resource.Art ? slot.Price : 0,
                    tc_tech: slot.Offer.ResourceType == ExchangeDialog.Resource.Tech ? slot.Price : 0,
                    tc_scie: slot.Offer.ResourceType == ExchangeDialog.Resource.Science ? slot.Price : 0,
                    _purchase_reason: "trade_center",
                    _purchase_location_city: ThisPage.City);

                EconomyTracker.NewEvent(
                    "trade_center_cell_resources",
                    EconomyTracker.EconomyEventType.CustomEvent,
                    new Match.Resources { Gold = slot.Offer.OffersGold, Art = -(slot.Offer.ResourceType == ExchangeDialog.Resource.Art ? slot.Price : 0), Tech = -(slot.Offer.ResourceType == ExchangeDialog.Resource.Tech ? slot.Price : 0), Science = -(slot.Offer.ResourceType == ExchangeDialog.Resource.Science ? slot.Price : 0) },
                    ThisPage.City,
                    The.Progress);
            }
        }

        /// <summary>
        /// Subtracts each cost from the current city's stock, adds one green gem and saves, then
        /// prepares the city's next gem offer before tracking the spend.
        /// </summary>
        private void ProduceGreenGem(GreenGemSlot slot)
        {
            var data = The.Progress.GetCityData(ThisPage.City);
            data.TechResources -= slot.TechCost;
            data.ScienceResources -= slot.ScienceCost;
            data.ArtResources -= slot.ArtCost;
            The.Progress.GemsResources += 1;
            The.ApplicationData.Save();
            The.Progress.PrepareGreenGemOffer(ThisPage.City, true);
            DataTracking.FireEventResourceTransaction(
                tc_arti: slot.ArtCost,
                tc_tech: slot.TechCost,
                tc_scie: slot.ScienceCost,
                tc_drill: 1,
                _purchase_reason: "trade_center",
                _purchase_location_city: ThisPage.City);
            EconomyTracker.NewEvent(
                "trade_center_drill",
                EconomyTracker.EconomyEventType.CustomEvent,
                new Match.Resources { Art = -slot.ArtCost, Tech = -slot.TechCost, Science = -slot.ScienceCost, GreenGem = 1 },
                ThisPage.City,
                The.Progress);
        }
    }
}
