/*
 * Handles clicks on the shop's coins page. A chain of type tests matches each clicked slot type
 * and runs it through its own coroutine, usually a hard-currency purchase followed by flying-coin
 * or reward animations and removal of the slot. Purchase branches stop early when the purchase
 * task reports failure through a TaskResult flag. Several branches set flags on the shared
 * rootController (coinPackPurchased, automaticClose) and call ExitLoop to close the shop. Events
 * that no branch recognizes fall through to the base PageController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.Events;
using Match.Events.VIPAccount;
using Match.Events.VIPAccount.IAP;
using Match.Events.VIPAccount.Shop;
using Match.FlyingObjectAnimation;
using Match.Shop.Coins;
using TravelMatch.Types.Components;

namespace Match.Shop.Controllers;

/// <summary>
/// Page controller bound to ShopPages.Coins through PageType.
/// </summary>
public class CoinsPageController : PageController
{
    public override ShopPages PageType
    {
        get
        {
            return ShopPages.Coins;
        }
    }

    public CoinsPageController(RootController rootController)
        : base(rootController)
    {
    }

    /// <summary>
    /// wasHandled starts true and is set false only by the final else, so the base handler at the
    /// end runs only for event types this page does not recognize.
    /// </summary>
    public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
    {
        wasHandled.Value = true;
        if (@event is SlotClicked<VIPAccountShopSlot> vIPAccountClicked)
        {
            VIPAccountEvent vIPAccount = The.EventManager.VIPAccount;
            // Read once before any dialog opens; the same value picks the dialog and later decides
            // whether the shop closes after the slot is removed.
            bool isSpinTheWheel = vIPAccount.SpinTheWheelEvent.IsActive();
            VIPAccountShopSlot slot = vIPAccountClicked.Value;
            Match.Events.VIPAccount.IAP.Event iapEvent = vIPAccount.IAPEvent;
            // An active spin-the-wheel event gets its repurchase dialog; otherwise the IAP event
            // dialog is built with the most recently listed visible dialog that implements
            // IMapInternals.
            Dialog dialog = ((!isSpinTheWheel) ? ((Dialog)new Match.Events.VIPAccount.IAP.EventDialog(iapEvent, Dialog.VisibleDialogs.OfType<IMapInternals>().Last())) : ((Dialog)new Match.Events.VIPAccount.SpinTheWheelEvent.RepurchaseDialog(vIPAccount.SpinTheWheelEvent)));
            shopDialog?.ShopOffersDataTracker.OnSomeOfferClicked();
            yield return dialog.WaitTillClosed();
            // Once the dialog has closed, the slot is removed only if
            // VIPAccountShopSlot.ShouldShow now returns false; otherwise the page stays as it was.
            if (!VIPAccountShopSlot.ShouldShow())
            {
                // The locking frame on the shop root lasts for the removal and the optional close,
                // and is released when the using block ends.
                using (new LockingFrame(shopDialog.Root, "HandleEvent", 37))
                {
                    yield return ThisPage.RemoveSlotTask(slot, 0.0875f);
                    if (!isSpinTheWheel)
                    {
                        yield return 0.4f;
                        // Only outside spin-the-wheel does a short pause follow the removal, after
                        // which the shop is flagged as closed automatically and the page loop
                        // exits.
                        rootController.automaticClose = true;
                        ExitLoop();
                    }
                }
            }
        }
        else if (@event is SlotClicked<ConversionOfferShopSlot> conversionOfferClicked)
        {
            ConversionOfferShopSlot slot2 = conversionOfferClicked.Value;
            ConversionOfferSlotComponent conversionOffer = slot2.ConversionOfferSlotComponent;
            // ProcessHardPurchaseTask fills this flag; if it is false the branch ends with no
            // animation and no slot removal.
            TaskResult<bool> conversionWasHandled = new TaskResult<bool>();
            shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
            yield return ProcessHardPurchaseTask(conversionOffer.Model.Product, conversionWasHandled);
            if (!conversionWasHandled.Value)
            {
                yield break;
            }
            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
            List<IEnumerator<object>> animationList = new List<IEnumerator<object>>();
            Widget boosterBarRoot = shopDialog.Root["BoosterBar"];
            // Rewards are walked in reverse order and their tasks are only collected here: coin
            // rewards get a flying-coins task, while other rewards are moved onto the booster bar
            // and flown along a spline. All of them run together further down.
            foreach (Match.Events.ConversionOfferRewardGroup reward in Enumerable.Reverse(conversionOffer.Rewards))
            {
                if (reward.Reward.Type == ChestBonusType.Coins)
                {
                    animationList.Add(FlyCoinsRewardTask(slot2, reward));
                    continue;
                }
                // Bounds and position are measured in booster bar space before Unlink, because
                // reparenting changes the transform chain. Scale is the measured size divided by
                // the node's own size, so a 100-wide node drawn 50 wide gets scale 0.5 and keeps
                // its look.
                Lime.Rectangle aabb = reward.Root.CalcAABBInSpaceOf(boosterBarRoot);
                Vector2 size = aabb.Size;
                Vector2 position = reward.Root.CalcPositionInSpaceOf(boosterBarRoot);
                reward.Root.Unlink();
                boosterBarRoot.PushNode(reward.Root);
                reward.Root.Position = position;
                reward.Root.Scale = size / reward.Root.Size;
                // The homing component starts from the reward's own SplineTarget and ends at the
                // booster bar's Boosts widget.
                SplineHomingComponent splineHomingComponent = reward.Root.Find<Spline>("Spline").Components.GetOrAdd<SplineHomingComponent>();
                splineHomingComponent.StartingPosition = reward.Root["SplineTarget"];
                splineHomingComponent.Target = boosterBarRoot["Boosts"];
                animationList.Add(reward.FlyRewardTask());
            }
            // The booster bar's Start animation runs first, and the reward flights are launched in
            // parallel only after its Spline marker has passed.
            Animation rewardTrayRemovalAnimation = boosterBarRoot.RunAnimation("Start");
            yield return Toolbox.WaitMarkerPass(rewardTrayRemovalAnimation, "Spline");
            yield return animationList.RunParallel();
            yield return 1;
            // The sold-out animation plays before the slot is removed from the page.
            yield return conversionOffer.RunSoldOutAnimation();
            yield return 0.7f;
            yield return ThisPage.RemoveSlotTask(conversionOfferClicked.Value);
        }
        else if (@event is SlotClicked<CoinsPackSlot> coinsPackClicked)
        {
            CoinsPackSlot slot3 = coinsPackClicked.Value;
            TaskResult<bool> taskResult = new TaskResult<bool>();
            shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
            yield return ProcessHardPurchaseTask(slot3.ProductId, taskResult);
            if (!taskResult.Value)
            {
                yield break;
            }
            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
            // The number of flying coins is 10 + PackNumber * 5, capped at 20. For example, pack 0
            // gives 10, pack 1 gives 15, and pack 2 or higher gives 20.
            FlyingObjectAnimation.FlyingObjectAnimation coinsAnimation = flyingObjectAnimationDirector.GetCustomCoinsAnimation(Components.ResourceType.Coins, slot3.Root["IcoGroup"], Math.Min(10 + slot3.PackNumber * 5, 20));
            yield return coinsAnimation.RunWithLockingFrame();
            // Among coin packs, only a KingPackSlot is removed after purchase; other packs stay on
            // the page.
            if (slot3 is KingPackSlot kingPackSlot)
            {
                yield return ThisPage.RemoveSlotTask(kingPackSlot);
            }
            yield return PostProcessCoinsPurchaseTask();
        }
        else if (@event is SlotClicked<CoinsBoostPackSlot> coinsBoostPackClicked)
        {
            CoinsBoostPackSlot slot4 = coinsBoostPackClicked.Value;
            TaskResult<bool> taskResult2 = new TaskResult<bool>();
            shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
            yield return ProcessHardPurchaseTask(slot4.ProductId, taskResult2);
            if (!taskResult2.Value)
            {
                yield break;
            }
            // The flag is set before the wheel wait, and PostProcessCoinsPurchaseTask sets it
            // again.
            rootController.coinPackPurchased = true;
            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
            FlyingObjectAnimation.FlyingObjectAnimation secondChanceCoinsAnimation = flyingObjectAnimationDirector.GetCustomCoinsAnimation(Components.ResourceType.Coins, slot4.Root["IcoGroup"], Math.Min(10 + slot4.PackNumber * 5, 20));
            yield return secondChanceCoinsAnimation.RunWithLockingFrame();
            yield return PostProcessCoinsPurchaseTask();
        }
        else if (@event is SlotClicked<CoinsBoostPackExperimentalSlot> secondChanceCoinsBoostPackExperimentalForgivenessClicked)
        {
            // Same flow as the coins boost pack: purchase, purchase flag, wheel wait, coin flight,
            // then the post-purchase close check.
            CoinsBoostPackExperimentalSlot slot5 = secondChanceCoinsBoostPackExperimentalForgivenessClicked.Value;
            TaskResult<bool> taskResult3 = new TaskResult<bool>();
            shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
            yield return ProcessHardPurchaseTask(slot5.ProductId, taskResult3);
            if (!taskResult3.Value)
            {
                yield break;
            }
            rootController.coinPackPurchased = true;
            yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
            FlyingObjectAnimation.FlyingObjectAnimation secondChanceCoinsAnimation2 = flyingObjectAnimationDirector.GetCustomCoinsAnimation(Components.ResourceType.Coins, slot5.Root["IcoGroup"], Math.Min(10 + slot5.PackNumber * 5, 20));
            yield return secondChanceCoinsAnimation2.RunWithLockingFrame();
            yield return PostProcessCoinsPurchaseTask();
        }
        else if (@event is SlotClicked<LifeLifterSlot> lifeLifterClicked)
        {
            LifeLifterSlot slot6 = lifeLifterClicked.Value;
            TaskResult<bool> taskResult4 = new TaskResult<bool>();
            // Availability is read before the purchase, and on success that earlier value is
            // stored as PurchaseHandleRequested.
            bool isAnnualOffer = The.EventManager.TrialLifeLifter.IsOfferAvailable();
            shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
            yield return ProcessHardPurchaseTask(slot6.ProductId, taskResult4);
            if (!taskResult4.Value)
            {
                yield break;
            }
            The.EventManager.TrialLifeLifter.Progress.PurchaseHandleRequested = isAnnualOffer;
            yield return ThisPage.RemoveSlotTask(slot6);
        }
        else if (@event is SlotClicked<RewardedVideoSlot> rewardVideoClicked)
        {
            RewardedVideoSlot slot7 = rewardVideoClicked.Value;
            TaskResult<AdvertisementPendingResult> result = new TaskResult<AdvertisementPendingResult>();
            yield return The.AdvertisementManager.ShowAdvertisementTask(result, AdvertisementLocation.ShopAdCoinPayout, locationStats: new DataTracking.LocationStats(rootController.City));
            if (result.Value.Rewarded)
            {
                GameProgress progress = The.Progress;
                // Gold is credited directly to progress, and saving the application data is queued
                // on the main thread.
                progress.Gold += slot7.RewardAmount;
                Application.InvokeOnMainThread(delegate
                {
                    The.ApplicationData.Save();
                });
                DataTracking.FireEventCollectGold(slot7.RewardAmount, "rewarded_video_shop", rootController.City, "");
                // animationsWaiting starts null and is merged through WaitAll with each widget's
                // finish predicate, so the later wait covers every flight. Each iteration declares
                // its own isAnimationFinished, so each closure watches only its own flight.
                WaitPredicate animationsWaiting = null;
                Widget[] animatedWidgets = slot7.GetAnimatedWidgets();
                for (int i = 0; i < animatedWidgets.Length; i++)
                {
                    Widget currentAnimatedWidget = animatedWidgets[i];
                    bool isAnimationFinished = false;
                    // A clone of the widget flies from the widget to the coin icon on the resource
                    // bar. Its GoalReached marker updates the resource bar, so the shown total
                    // changes when the coin arrives.
                    FlyingObjectAnimationBuilder builder = flyingObjectAnimationDirector.GetBuilderPreset().Prototype(currentAnimatedWidget).StartPoint(currentAnimatedWidget)
                        .EndPoint(shopDialog.ResourceBar.GetWidget(Components.ResourceType.Coins)["Icon"])
                        .MarkerCustomAction(new MarkerCustomActionConfiguration("GoalReached", delegate
                        {
                            shopDialog.ResourceBar.Update();
                        }, "CoinAni"))
                        .AnimationName("StartFlight", "CoinAni")
                        .ClonePreparation(delegate(Widget w)
                        {
                            w.Visible = true;
                        })
                        .OnFinish(delegate
                        {
                            isAnimationFinished = true;
                        });
                    animationsWaiting = TaskExtensions.WaitAll(new WaitPredicate[]
                    {
                        animationsWaiting,
                        Lime.Task.WaitWhile(() => !isAnimationFinished)
                    });
                    yield return builder.Build().Run();
                    // The source widget is hidden after its flight has been launched; the clone,
                    // made visible in ClonePreparation, carries the animation.
                    currentAnimatedWidget.Visible = false;
                }
                yield return animationsWaiting;
                // If another ad is ready at the same location, the widgets reappear with their
                // Refresh animation and a proposal tracking event fires; otherwise the slot is
                // removed.
                if (The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ShopAdCoinPayout))
                {
                    Widget[] array = slot7.GetAnimatedWidgets();
                    foreach (Widget widget in array)
                    {
                        widget.Visible = true;
                        yield return widget.RunAnimation("Refresh", "CoinAni");
                    }
                    The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.ShopAdCoinPayout);
                }
                else
                {
                    yield return ThisPage.RemoveSlotTask(slot7);
                }
            }
        }
        else if (@event is SlotClicked<OfferWallSlot>)
        {
            The.OfferWallManager.TryShowOfferWall(Match.OfferWall.OfferWallLocation.Shop);
        }
        else
        {
            // Unrecognized event types clear the flag so the base controller can handle them.
            wasHandled.Value = false;
        }
        if (!wasHandled.Value)
        {
            yield return base.HandleEvent(@event, wasHandled);
        }
    }

    /// <summary>
    /// Starts an 11-coin flight from the slot's Coins/SplineTarget and pauses. It then starts the
    /// reward's removal animation with 0.6 without waiting on it, and finally waits for the coin
    /// flight.
    /// </summary>
    private IEnumerator<object> FlyCoinsRewardTask(ConversionOfferShopSlot slot, Match.Events.ConversionOfferRewardGroup reward)
    {
        FlyingObjectAnimation.FlyingObjectAnimation coinsAnimation = flyingObjectAnimationDirector.GetCustomCoinsAnimation(Components.ResourceType.Coins, slot.Root["Coins/SplineTarget"], 11);
        WaitPredicate coinsAnimationWaiting = coinsAnimation.RunWithLockingFrame();
        yield return 1f;
        reward.RunRemoveAni(0.6f);
        yield return coinsAnimationWaiting;
    }

    /// <summary>
    /// Marks a coin purchase, then closes the shop only when a required coin amount is set and gold
    /// now meets it. For example, with 500 required, 520 gold closes the shop after a short pause,
    /// 480 gold keeps it open, and no requirement never closes it.
    /// </summary>
    private IEnumerator<object> PostProcessCoinsPurchaseTask()
    {
        rootController.coinPackPurchased = true;
        if (rootController.requiredCoins.HasValue && The.Progress.Gold >= rootController.requiredCoins.GetValueOrDefault())
        {
            yield return 0.3f;
            rootController.automaticClose = true;
            ExitLoop();
        }
    }
}
