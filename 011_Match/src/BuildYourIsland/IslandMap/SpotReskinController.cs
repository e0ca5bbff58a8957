/*
 * Drives the reskin menu for one spot. It previews skins on the spot as slots are clicked, buys
 * locked skins with pearls, and either confirms the chosen skin or reverts it. On startup the spot
 * glows and a tutorial runs: a one-time hint if the selection tutorial was never shown, otherwise
 * a guided free-purchase tutorial when the spot needs it. HandleEvent consumes menu events and
 * passes unhandled ones to the base controller. isConfirmed is set true on OK and false on exit.
 * isInSkinPurchaseTutorial suppresses some animations while the guided tutorial runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.ReskinMenu;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using SpotSkinSlot = Match.BuildYourIsland.IslandMap.Interface.ReskinMenu.SpotSkinSlot;
using BasicSkinSlot = Match.BuildYourIsland.IslandMap.Interface.ReskinMenu.BasicSkinSlot;

namespace Match.BuildYourIsland.IslandMap
{
    public class SpotReskinController : BasicReskinController
    {
        private Spot controlledSpot => (Spot)controlledReskinable;
        /// <summary>
        /// The initial skin is the base class's jar cast to SpotSkin. Exit and PrepareToSwap
        /// reapply it to undo previews.
        /// </summary>
        private SpotSkin initialSkin => (SpotSkin)jar;

        /// <summary>
        /// The spot's built state goes to the base class. Exit restores the initial skin only when
        /// wasInitialyBuilt is true.
        /// </summary>
        public SpotReskinController(ReskinMenuController parentController, IslandMapDialog map,
            Spot spot, TaskResult<bool> isConfirmed) : base(parentController, map, spot, isConfirmed, spot.Model.IsBuilt)
        {
        }

        protected override IEnumerator<object> RunStartupTasks()
        {
            controlledSpot.GlowAni.Enable();
            // On the first visit, the tutorial is marked shown at once, arrows point at every spot
            // skin slot, and the anti-stuck hint may follow. Later visits try the purchase
            // tutorial instead.
            if (!TutorialType.BuildYourIslandSpotSkinSelection.IsShown())
            {
                TutorialType.BuildYourIslandSpotSkinSelection.SetAsShown();
                foreach (var slot in reskinMenu.SlotsGroup.Slots.OfType<SpotSkinSlot>())
                {
                    slot.TutorialArrowAni.Show();
                }
                yield return AntiStuckTutorial();
            }
            else
            {
                yield return SkinPurchaseSelectTutorial();
            }
        }

        public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
        {
            // Events are assumed handled. Only the default case clears this, and only then does
            // the base controller receive the event.
            wasHandled.Value = true;

            switch (@event)
            {
                case BackButtonPressed:
                    // Back is ignored while the exit button is disabled, for example while
                    // TryPurchaseSpotSkin has disabled it during the reward sequence.
                    if (!reskinMenu.ExitButton.Enabled)
                    {
                        break;
                    }
                    yield return Exit();
                    break;
                case ExitClicked:
                    yield return Exit();
                    break;
                case OkClicked:
                    // Confirm keeps the currently applied skin, hides the menu and reports true.
                    controlledSpot.GlowAni.Disable();
                    yield return reskinMenu.ShowHideAni.Hide();
                    ui.ReskinMenu.SkinPurchaseOffer.Unbind();
                    if (isConfirmed != null)
                    {
                        isConfirmed.Value = true;
                    }
                    ExitLoop();
                    break;
                case DisabledOkClicked:
                    // OK is disabled while a locked skin is selected. Clicking it pulses the offer
                    // and scrolls back to the selected slot.
                    reskinMenu.SkinPurchaseOffer.RunAttractionAni();
                    reskinMenu.SlotsGroup.ScrollToSelectedSkin(GetCurrentSlot());
                    break;
                case PurchaseClicked:
                    // The purchase button does nothing for an already unlocked skin.
                    if (controlledSpot.CurrentSkin.Model.IsUnlocked)
                    {
                        break;
                    }
                    yield return TryPurchaseSpotSkin();
                    break;
                case Interface.PearlCounter.PearlCounterClicked:
                    yield return CommonFunctional.OpenShopDialog(map, ShopPages.Pearls);
                    break;
                case SkinClicked<SpotSkinSlot> slot:
                    // Clicks on slots with no skin, or with another spot's skin, are ignored but
                    // still count as handled.
                    if (slot.Value.Skin?.Spot != controlledSpot)
                    {
                        break;
                    }
                    yield return HandleSlotSelection(slot.Value);
                    break;
                default:
                    wasHandled.Value = false;
                    break;
            }
            if (!wasHandled.Value)
            {
                yield return base.HandleEvent(@event, wasHandled);
            }
        }

        private IEnumerator<object> Exit()
        {
            // Hides the menu while, for a spot built when the menu opened, the initial skin is
            // restored. For an unbuilt spot, null takes the place of that wait.
            yield return TaskExtensions.WaitAll<WaitPredicate>(
                reskinMenu.ShowHideAni.Hide(),
                wasInitialyBuilt ? controlledSpot.ApplySkin(initialSkin) : null);
            controlledSpot.GlowAni.Disable();
            ui.ReskinMenu.SkinPurchaseOffer.Unbind();
            if (isConfirmed != null)
            {
                isConfirmed.Value = false;
            }
            // Fully re-enables OK, in case a locked preview left it disabled.
            reskinMenu.OkButton.SetEnabledFull(true);
            ExitLoop();
        }

        private SpotSkinSlot GetCurrentSlot()
        {
            // Finds the slot holding the skin the spot currently shows; First throws if no slot
            // holds it.
            return reskinMenu.SlotsGroup.Slots.First(s => s.Skin == controlledSpot.CurrentSkin) as SpotSkinSlot;
        }

        private IEnumerator<object> TryPurchaseSpotSkin()
        {
            // The price is read before purchasing, for the counter countdown and the shop dialog.
            var price = controlledSpot.CurrentSkin.Model.PurchasePrice;
            if (map.EconomyManager.TryPurchaseSpotSkin(controlledSpot.CurrentSkin.Model))
            {
                // Dragging stays locked and the camera stays on the spot for the whole reward
                // sequence. Both are released when the using block ends.
                using (map.LockDragging())
                using (map.LockFocusOn(controlledSpot))
                {
                    var slot = GetCurrentSlot();
                    reskinMenu.ExitButton.SetEnabled(false, 1);
                    reskinMenu.SkinPurchaseOffer.Unbind(false);
                    // The offer's hide starts now but is awaited after the pearl countdown, so
                    // both animate together.
                    WaitPredicate p = reskinMenu.SkinPurchaseOffer.ShowHideAni.Hide();
                    // A free skin (price 0) skips the countdown.
                    if (price > 0)
                    {
                        yield return ui.PearlCounter.Substract(price);
                    }
                    yield return p;
                    yield return ui.ProgressBar.ShowHideAni.Show();
                    // The purchase and fame-hide animations start together. purchaseAni alone is
                    // awaited first, so fame flies and thresholds complete before the rest of p is
                    // awaited.
                    p = TaskExtensions.WaitAll<WaitPredicate>(
                        slot.RunPurchaseAni(out var purchaseAni),
                        slot.FameShowHide.Hide());
                    yield return purchaseAni;
                    yield return CommonFunctional.FlyResources(map, slot.FameSpawnTarget, slot.Skin.Model.FameReward);
                    yield return CommonFunctional.CompleteThresholds(map);
                    yield return p;
                    yield return ui.ProgressBar.ShowHideAni.Hide();
                    reskinMenu.ExitButton.SetEnabled(true, 1);
                    // During the guided tutorial, the exit and OK attention animations are skipped
                    // here; the tutorial runs them at its end.
                    if (!isInSkinPurchaseTutorial)
                    {
                        yield return reskinMenu.ExitButton.RunSkinPurchaseAni();
                    }
                    reskinMenu.OkButton.SetEnabled(true);
                    if (!isInSkinPurchaseTutorial)
                    {
                        reskinMenu.OkButton.RunSkinPurchaseAni();
                    }
                }
            }
            else
            {
                // When there are not enough pearls, the counter and offer shake and the compact
                // pearl shop opens. Events queued meanwhile are then dropped.
                yield return TaskExtensions.WaitAll(
                    ui.PearlCounter.NotEnoughAni.Run(),
                    reskinMenu.SkinPurchaseOffer.NotEnoughAni.Run());
                yield return CommonFunctional.OpenPearlsCompactShopDialog(map, price, controlledSpot.CurrentSkin.Model.DataTrackingId);
                eventQueue.Clear();
                // A retry happens only when the shop visit left enough pearls, after a 0.5 s
                // pause; otherwise the purchase attempt ends.
                if (map.EconomyManager.CanPurchaseSpotSkin(controlledSpot.CurrentSkin.Model))
                {
                    yield return 0.5f;
                    yield return TryPurchaseSpotSkin();
                }
            }
        }

        private IEnumerator<object> HandleSlotSelection(SpotSkinSlot slot)
        {
            var currentSlot = GetCurrentSlot();
            WaitPredicate slotPanelPredicates = null;
            // Clicking the already selected slot only rescrolls and refocuses the camera.
            if (currentSlot != slot)
            {
                slotPanelPredicates = TaskExtensions.WaitAll<WaitPredicate>(slot.IndicationAni.Disable(),
                    slot.NewLabelAni.Disable(), currentSlot.FameShowHide.Hide(),
                    currentSlot.StateAni.SwitchState(BasicSkinSlot.SkinState.Unselected),
                    slot.StateAni.SwitchState(BasicSkinSlot.SkinState.Selected));

                // An unlocked skin, or a player without pearl access, can confirm at once: the
                // counter hides, the offer unbinds and OK is enabled. Otherwise the offer binds to
                // the slot, its fame shows, and OK stays disabled until purchase. The counter does
                // not appear during the guided tutorial.
                if (slot.Skin.Model.IsUnlocked || !map.EconomyManager.CanAccessPearls())
                {
                    slotPanelPredicates = TaskExtensions.WaitAll<WaitPredicate>(slotPanelPredicates,
                        ui.PearlCounter.ShowHideAni.Hide());
                    reskinMenu.SkinPurchaseOffer.Unbind(false);
                    reskinMenu.OkButton.SetEnabled(true);
                }
                else
                {
                    slotPanelPredicates = TaskExtensions.WaitAll<WaitPredicate>(slotPanelPredicates,
                        isInSkinPurchaseTutorial ? null : ui.PearlCounter.ShowHideAni.Show(), slot.FameShowHide.Show());
                    reskinMenu.SkinPurchaseOffer.BindTo(slot);
                    reskinMenu.OkButton.SetEnabled(false);
                }
            }

            reskinMenu.SlotsGroup.ScrollToSelectedSkin(slot);
            yield return map.ZoomAndFlyTo(controlledSpot, false, false);
            if (currentSlot != slot)
            {
                var skin = slot.Skin;
                var wasSeen = skin.WasSeen;
                // Waits until either the slot animations and skin application finish, or an
                // interrupting event arrives that is not another click on this same slot. This
                // lets a new choice cut the preview short. The skin is marked seen in both cases.
                yield return TaskExtensions.WaitAny<WaitPredicate>(
                    ui.EventQueue.WaitEvent<IReskinInterruptor>(
                        e => e is not SkinClicked<SpotSkinSlot> r || r.Value != slot),
                    TaskExtensions.WaitAll<WaitPredicate>(
                            slotPanelPredicates,
                            controlledSpot.GlowAni.Disable(),
                            controlledSpot.ApplySkin(skin))
                        .ContinueWith(() => controlledSpot.GlowAni.Enable()));
                map.EconomyManager.MakeSpotSkinSeen(skin.Model);
                // wasSeen was read before MakeSpotSkinSeen, so the seen trigger fires only on the
                // skin's first view.
                if (!wasSeen)
                {
                    yield return map.EventSystem.RaiseTrigger(new SpotSkinSeenTrigger
                    {
                        Skin = skin
                    });
                }
            }
        }

        /// <summary>
        /// Resets OK and restores the initial skin without glow, returning the combined wait for
        /// the base class.
        /// </summary>
        protected override WaitPredicate PrepareToSwap()
        {
            reskinMenu.OkButton.SetEnabledFull(true);
            return TaskExtensions.WaitAll<WaitPredicate>(
                controlledSpot.GlowAni.Disable(),
                controlledSpot.ApplySkin(initialSkin));
        }

        /// <summary>
        /// True while SkinPurchaseSelectTutorial runs. It keeps the pearl counter hidden and skips
        /// the button attention animations in TryPurchaseSpotSkin.
        /// </summary>
        bool isInSkinPurchaseTutorial;
        private IEnumerator<object> AntiStuckTutorial()
        {
            // Waits up to 5 seconds for any event. If the player acted, no hint is needed;
            // otherwise the hint stays until a mouse press or a queued event.
            yield return TaskExtensions.WaitAny<WaitPredicate>(
                eventQueue.WaitEvent(),
                TaskExtensions.Delay(5)
                );
            if (eventQueue.Any())
            {
                yield break;
            }
            yield return reskinMenu.AntiStuckShowHideAni.Show();
            yield return Task.WaitWhile(() => !The.Window.Input.WasMousePressed() && !eventQueue.Any());
            yield return reskinMenu.AntiStuckShowHideAni.Hide();
        }

        private IEnumerator<object> SkinPurchaseSelectTutorial()
        {
            if (!controlledSpot.NeedShowSkinPurchaseTutorial())
            {
                yield break;
            }
            isInSkinPurchaseTutorial = true;

            // This is a deferred LINQ query, so each Contains or foreach re-reads the skins'
            // current unlock state.
            var targetSlots = reskinMenu.SlotsGroup.Slots.OfType<SpotSkinSlot>().Where(s => !s.Skin.IsUnlocked);
            foreach (var slot in targetSlots)
            {
                slot.TutorialArrowAni.Show();
            }

            // Disables every slot except the locked ones and the current one.
            foreach (var slot in reskinMenu.SlotsGroup.Slots.Except(targetSlots.Append(GetCurrentSlot())))
            {
                slot.Root.Enabled = false;
            }

            var tutorialInfo = new TutorialInfo
            {
                Text = "[29856]These are new designs for your spot! Check them out!",
                SamAnimation = SamAnimation.Cheer,
                ForcePlacement = TutorialPlacement.Top,
                CloseMode = TutorialCloseMode.ManualNonBlocking
            };
            var tutorialScene = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);

            var skinClickEvent = new TaskResult<SkinClicked<SpotSkinSlot>>();
            // Discards all events until a click on a locked slot arrives.
            while (true)
            {
                yield return ui.EventQueue.WaitAndDiscardAllExceptTask(skinClickEvent);
                if (targetSlots.Contains(skinClickEvent.Value.Value))
                {
                    break;
                }
            }
            using (new LockingFrame(nameof(SkinPurchaseSelectTutorial), 292))
            {
                foreach (var slot in targetSlots)
                {
                    slot.TutorialArrowAni.Hide();
                }

                tutorialScene.Close();
                // The current slot is now disabled too, leaving only the locked slots enabled.
                foreach (var slot in reskinMenu.SlotsGroup.Slots.Except(targetSlots))
                {
                    slot.Root.Enabled = false;
                }

                tutorialInfo = new TutorialInfo
                {
                    Text = "[29857]Here’s a free Island design to get this time!",
                    SamAnimation = SamAnimation.Cheer,
                    ForcePlacement = TutorialPlacement.Top,
                    CloseMode = TutorialCloseMode.ManualNonBlocking
                };
                // Selects the clicked locked slot through the normal handler, which binds the
                // offer to it and disables OK.
                yield return HandleEvent(skinClickEvent.Value, new());
                yield return reskinMenu.SkinPurchaseOffer.RunTutorialFreeAni();
            }
            tutorialScene = map.ShowTutorialScene(tutorialInfo, City.BuildYourIsland);
            var eventResult = new TaskResult<IDontSkipOnTutorial>();
            // In the second step, clicks on locked slots and on the disabled OK are handled
            // normally. Any other event received by this wait ends the loop and is handled after
            // the gift setup below.
            while (true)
            {
                yield return ui.EventQueue.WaitAndDiscardAllExceptTask(eventResult);
                if (eventResult.Value is SkinClicked<SpotSkinSlot> s)
                {
                    if (targetSlots.Contains(s.Value))
                    {
                        yield return HandleEvent(eventResult.Value, new());
                    }
                }
                else if (eventResult.Value is DisabledOkClicked)
                {
                    yield return HandleEvent(eventResult.Value, new());
                }
                else
                {
                    break;
                }
            }
            tutorialScene.Close();
            // The selected skin is made free and the gift is granted and tracked before the ending
            // event is handled. If that event is a purchase, it therefore costs nothing and skips
            // the countdown.
            GetCurrentSlot().Skin.Model.PurchasePrice = 0;
            map.EconomyManager.IncreasePearls(map.Event.Config.PearlsTutorialGift);
            DataTracking.FireEvent("economy", "premium", "pearls_tutorial_free", "collect", 0,
                new DataTracking.StatGroup[]
                {
                    new DataTracking.StandardStats(),
                    new DataTracking.EventStats(Array.Empty<Event>()),
                    new DataTracking.UserStats(),
                    new DataTracking.ABTestStats(),
                    new DataTracking.BalanceStats(default(City?)),
                    new DataTracking.FlagStats(),
                    new DataTracking.CollectStats(new DataTracking.CollectData
                    {
                        Pearls = map.Event.Config.PearlsTutorialGift
                    })
                });
            // Both skin tutorials are marked shown without saving here.
            TutorialType.BuildYourIslandSkinOfferIntroductionTutorial.SetAsShown(save: false);
            TutorialType.BuildYourIslandSkinPurchaseTutorial.SetAsShown(save: false);
            yield return HandleEvent(eventResult.Value, new());
            // The pearl counter is lifted to the shop effect layer, with its plus button hidden,
            // while the gift dialog is open.
            using (ui.PearlCounter.Root.PushToLayer(Layer.ShopCoinEffect))
            {
                ui.PearlCounter.PlusShowHideAni.Hide(true);
                yield return new PearlsGiftDialog(map).WaitTillClosed();
                ui.PearlCounter.ShowHideAni.Hide();
            }
            yield return 0.8f; // animation
            foreach (var slot in reskinMenu.SlotsGroup.Slots)
            {
                slot.Root.Enabled = true;
            }
            reskinMenu.SkinPurchaseOffer.ResetTutorialAni();
            ui.PearlCounter.PlusShowHideAni.Show(true);
            // Runs the button states and attention animations that were deferred during the
            // tutorial, then clears the flag.
            reskinMenu.ExitButton.SetEnabled(true, 0);
            yield return reskinMenu.ExitButton.RunSkinPurchaseAni();
            reskinMenu.OkButton.SetEnabled(true, 1);
            reskinMenu.OkButton.RunSkinPurchaseAni();
            isInSkinPurchaseTutorial = false;
        }
    }
}
