/*
 * Drives the ticket shop page: it reacts to slot clicks and offer-list events by running purchase
 * flows, rewarded ads, offer regeneration and slot removal as coroutine tasks, and it plays two
 * one-time tutorials at startup. HandleEvent dispatches on the event's type and passes anything it
 * does not match to the base controller. Purchases go through the island event's economy manager
 * and ticket mania objects. When resources are short, the flows open a compact shop and retry the
 * same purchase recursively if that shop reports success. After slots are removed or repopulated,
 * the bookmark badge is reset to the current BasicOfferSlot count.
 */
using System;
using System.Linq;
using Match.BuildYourIsland;
using System.Collections.Generic;
using Match.Advertisement;
using Match.Components;
using Match.FlyingObjectAnimation;
using Match.Shop.Tickets;
using Match.Shop.Vouchers;
using Match.Tutorial;
using TravelMatch.Types.Sam;
using Lime;
using PurchaseLocation = Match.DataTracking.PurchaseLocation;

namespace Match.Shop.Controllers
{
	public class TicketsPageController : PageController
	{
		public override ShopPages PageType => ShopPages.Tickets;
		/// <summary>
		/// Narrows the base page to TicketsPage, so this controller must only be attached to a
		/// TicketsPage.
		/// </summary>
		public TicketsPage ThisPage => (TicketsPage)base.ThisPage;
		/// <summary>
		/// Set once GoldenOfferTutorialTask has marked the free golden offer. From then on, every
		/// golden-offer purchase from either slot type passes it on.
		/// </summary>
		private bool isGoldenOfferTutorial;
		/// <summary>
		/// Captured when the controller is constructed and reused by every handler below.
		/// </summary>
		private readonly Match.BuildYourIsland.BuildYourIsland Event = The.EventManager.BuildYourIsland;

		public TicketsPageController(RootController rootController) : base(rootController)
		{
		}

		/// <summary>
		/// Starts with wasHandled true, and only the default branch clears it. Unmatched events are
		/// then forwarded to the base controller after the switch.
		/// </summary>
		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			wasHandled.Value = true;
			switch (@event) {
				case SlotClicked<GoldenOfferIAPSlot> _event: {
					var slot = _event.Value;
					var isSucced = new TaskResult<bool>();

					yield return Event.TicketMania.TryPurchaseGoldenOfferTask(shopDialog.City, isSucced, isGoldenOfferTutorial);

					if (!isSucced.Value) {
						break;
					}

					// Runs only after a successful purchase and lets a pending free wheel of
					// fortune finish before the purchase animation plays.
					yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
					yield return GoldenOfferPurchasedTask(slot);
					break;
				}
				case SlotClicked<GoldenOfferPearlsSlot> _event: {
					var slot = _event.Value;
					yield return TryPurchasePearlsGoldenOffer(slot);
					break;
				}
				case SlotClicked<DailyOffersInfoSlot> _event: {
					var slot = _event.Value;

					// Toggles the tooltip: a click while it is shown hides it, and any other click
					// shows it.
					if (slot.TooltipShowHideAni.IsShown) {
						yield return slot.TooltipShowHideAni.Hide(false);
					} else {
						yield return slot.TooltipShowHideAni.Show(false);
					}

					break;
				}
				case SlotClicked<BasicOfferSlot> _event: {
					var slot = _event.Value;
					yield return TryPurchaseOfferTask(slot);
					break;
				}
				case SlotClicked<DailyOffersUpgradeSlot> _event: {
					var slot = _event.Value;

					// The lambda is the purchase action the dialog runs. IsPurchased afterwards
					// tells whether it went through.
					var dialog = new BuyOffersUpgradeDialog(() => Event.EconomyManager.TryPurchaseDailyOffersIncreasement(Event.Model),
					Event.Config.DailyOffersIncreaseGoldCost, 3, 5, PurchaseLocation.BuildYourIsland, true, "extra_gb_offers");

					yield return dialog.WaitTillClosed();

					if (!dialog.IsPurchased) {
						break;
					}

					// The slot is removed and the daily offers are rebuilt with zero-length
					// removals, so the page changes at once.
					shopDialog.ResourceBar.Update(false);
					yield return ThisPage.RemoveSlotTask(slot, 0f);
					yield return RegenerateDailyOffersTask(0f);
					yield return null;
					// After one frame, drops a pending DailyOffersRegenerated event if there is
					// one. This keeps the DailyOffersRegenerated branch from rebuilding the offers
					// again right after this rebuild.
					eventQueue.TryDequeue(out DailyOffersRegenerated _);
					break;
				}
				case AdMonOffersRegenerated _event:
					yield return RegenerateAdMonOffersTask();
					break;
				case DailyOffersRegenerated _event:
					yield return RegenerateDailyOffersTask();
					break;
				case SpecialOfferExpired _event: {
					// Matches by offer Id. An expiry for an offer that has no slot is ignored.
					var slotToRemove = ThisPage.Slots.OfType<SpecialVouchersOfferSlot>().FirstOrDefault(s => s.Offer.Id == _event.Value.Id);

					if (slotToRemove == null) {
						break;
					}

					yield return ThisPage.RemoveSlotTask(slotToRemove);
					break;
				}
				case SpecialOfferAvailable _event: {
					// Skips offers that already have a slot, so a repeated availability event does
					// not add a second one.
					var ticketOfferSlot = ThisPage.Slots.OfType<SpecialVouchersOfferSlot>().FirstOrDefault(s => s.Offer.Id == _event.Value.Id);
					
					if (ticketOfferSlot != null) {
						break;
					}

					yield return ThisPage.PopulateSpecialOffersSlotsTask(new[] { _event.Value });
					break;
				}
				default:
					wasHandled.Value = false;
					break;
			}

			if (!wasHandled.Value) {
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		protected override IEnumerator<object> RunStartupTasks()
		{
			yield return OffersTutorialTask();
			yield return GoldenOfferTutorialTask();
		}

		private IEnumerator<object> RegenerateAdMonOffersTask()
		{
			var ticketOffersToRemove = ThisPage.Slots.OfType<AdMonOfferSlot>();

			// Removes all ad offer slots in parallel before repopulating them, then logs that ads
			// were proposed at the exchange-offer location.
			yield return TaskExtensions.RunParallel(ticketOffersToRemove.Select(s => ThisPage.RemoveSlotTask(s)));
			yield return ThisPage.PopulateAdMonOffersSlotsTask();
			The.AdvertisementManager.FireAdvertismentProposedDataTrackingEvent(AdvertisementLocation.IslandDailyExchangeOffers, null, null, null);
			UpdateBookmarkOffersCount();
		}

		private IEnumerator<object> RegenerateDailyOffersTask(float? duration = null)
		{
			// Only slots whose offer is a DailyOfferModel are replaced. Other BasicOfferSlots,
			// such as ad offers, stay.
			var ticketOffersToRemove = ThisPage.Slots
				.OfType<BasicOfferSlot>()
				.Where(s => s.Offer is Match.BuildYourIsland.EconomyManager.DailyOfferModel);

			// Passes the given duration to each removal. With null, RemoveSlotTask uses its own
			// default.
			yield return TaskExtensions.RunParallel(ticketOffersToRemove.Select(s =>  duration.HasValue ? ThisPage.RemoveSlotTask(s, duration.Value) : ThisPage.RemoveSlotTask(s)));
			yield return ThisPage.PopulateDailyOffersSlotsTask();
			UpdateBookmarkOffersCount();
		}

		private void UpdateBookmarkOffersCount()
		{
			var usualOffersCount = ThisPage.Slots.OfType<BasicOfferSlot>().Count();
			ThisPage.Bookmark.SetOffersCount(usualOffersCount);
		}

		/// <summary>
		/// Makes one attempt. On failure it opens the compact pearls shop for the golden offer
		/// price, and if that shop's callback reports success it calls itself again. The retry
		/// repeats as long as each shop visit succeeds and the purchase still fails.
		/// </summary>
		private IEnumerator<object> TryPurchasePearlsGoldenOffer(GoldenOfferPearlsSlot slot)
		{
            var isSucced = new TaskResult<bool>();

			yield return Event.TicketMania.TryPurchaseGoldenOfferTask(shopDialog.City, isSucced, isGoldenOfferTutorial);

			if (isSucced.Value) {
				shopDialog.ResourceBar.Update(false);
				yield return GoldenOfferPurchasedTask(slot);
			}
			else {
                yield return ShowResourcesLack(slot);

                var needRepurchase = false;
                Dialog lackPearlsDialog = CompactShopBuilder.ShowPearlsOrDefault(City.BuildYourIsland, Event.TicketMania.Config.GoldenOfferPrice, (sender, success) => needRepurchase = success, Purchases.TicketManiaGoldenOfferId);
				
                // Refreshes only the pearls counter while the compact shop is open.
                shopDialog.ResourceBar.UpdateComponent(ResourceType.Pearls, false);

                yield return lackPearlsDialog.WaitForDisappear();

				if (needRepurchase) {
					yield return TryPurchasePearlsGoldenOffer(slot);
				}
			}
        }

		private IEnumerator<object> GoldenOfferPurchasedTask(IGoldenOfferSlot slot)
	    	{
			// Waits for both the slot's purchase animation and the dialog fireworks.
			yield return TaskExtensions.WaitAll(new WaitPredicate[] { slot.RunPurchaseAnimation(), shopDialog.RunFireworksAni() });
		
			var infoSlot = ThisPage.Slots.OfType<TicketManiaInfoSlot>().FirstOrDefault();
			// Removes the golden offer slot and the first TicketManiaInfoSlot together. When no
			// info slot exists, a completed enumerator stands in so the parallel run still works.
			yield return TaskExtensions.RunParallel(new IEnumerator<object>[] { ThisPage.RemoveSlotTask((BasicSlot)slot), infoSlot != null ? ThisPage.RemoveSlotTask(infoSlot) : TaskExtensions.CompletedEnumerator });
		}

		private IEnumerator<object> TryPurchaseOfferTask(BasicOfferSlot slot)
		{
			// Offers that cannot be used are ignored silently.
			if (!slot.Offer.CanBeUsed()) {
				yield break;
			}

			var isDailyGoldOffer = slot.Offer is Match.BuildYourIsland.EconomyManager.DailyOfferGoldModel;

			// Ad offers first play their click animation and then need a rewarded ad view. Without
			// the reward the purchase stops here.
			if (slot is AdMonOfferSlot adMonSlot) {
				var result = new TaskResult<bool>();
				yield return adMonSlot.WaitClickAni();
				yield return TryShowAdvertisementTask(result);

				if (!result.Value) {
					yield break;
				}
			}

			if (Event.EconomyManager.TryUseOffer(slot.Offer)) {

				// Saves application data straight after the offer is used.
				The.ApplicationData.Save();

				slot.RunPurchaseAnimation();

				// The number of flying icons is half the offer's resource, clamped to between 1
				// and 15. For example, a resource of 40 gives 20, clamped to 15, and a resource of
				// 1 gives 0, raised to 1.
				var flyingAnimation = flyingObjectAnimationDirector.GetAnimation(ResourceType.Tickets,
					slot.ResourcesFlyStartWidget, Mathf.Clamp(slot.Offer.Resource / 2, 1, 15));
				// The fly animation runs as a task on the dialog root, so it outlives this
				// handler. Advancing it by the current delta starts it in this frame.
				var animationTask = shopDialog.Root.Tasks.Add(() => FlyingObjectAnimation(flyingAnimation, slot));
				animationTask.Advance(Task.Current.Delta);

				// The handler returns as soon as an IOfferRemovalSkipper event arrives or the
				// animation ends. In either case the root task still removes the slot when the
				// animation finishes.
				yield return TaskExtensions.WaitAny(new WaitPredicate[] { eventQueue.WaitEvent<IOfferRemovalSkipper>(), TaskExtensions.WaitTask(animationTask) });

				yield break;
			}
			
			// A failed purchase is handled only for exchange slots. Gold offers lead to the coins
			// shop and all other offers to the vouchers shop.
			if (slot is BasicExchangeOfferSlot exchangeOfferSlot) {
				yield return ShowResourcesLack(exchangeOfferSlot);
				if (isDailyGoldOffer) {
					yield return ProcessGoldOfferPurchaseFailureTask(slot);
				} else {
					yield return ProcessVoucherOfferPurchaseFailureTask(slot);
				}
			}
		}

		private IEnumerator<object> FlyingObjectAnimation(Match.FlyingObjectAnimation.FlyingObjectAnimation animation, BasicOfferSlot slot)
		{
			yield return animation.Run();
			yield return ThisPage.RemoveSlotTask(slot);
			UpdateBookmarkOffersCount();	
		}

		private IEnumerator<object> ProcessVoucherOfferPurchaseFailureTask(BasicOfferSlot offerSlot)
		{
			// Does nothing unless context-sensitive voucher purchases are allowed.
			if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Vouchers)) {
				yield break;
			}

			var needRepurchase = false;
			// Asks the vouchers shop for the offer's full resource amount. The tracking tag
			// carries the offer's ticket count.
			Dialog lackPearlsDialog = CompactShopBuilder.ShowVouchersOrDefault(City.BuildYourIsland, offerSlot.Offer.Resource, (sender, success) => needRepurchase = success, $"basic_exchange_offer_{offerSlot.Offer.Tickets}");

			yield return lackPearlsDialog.WaitForDisappear();

			if (needRepurchase) {
				yield return TryPurchaseOfferTask(offerSlot);
			}
		}

		private IEnumerator<object> ProcessGoldOfferPurchaseFailureTask(BasicOfferSlot offerSlot)
		{
			if (!Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
				yield break;
			}

			// Asks only for the shortfall. For example, an offer costing 500 gold with 320 owned
			// requests 180.
			int goldToBuy = offerSlot.Offer.Resource - The.Progress.Gold;
            bool shopClosed = false;
			bool repurchase = false;

			CompactShopBuilder.ShowCoinsOrDefault(City.BuildYourIsland, goldToBuy, (sender, auto) =>  {
				shopClosed = true;
				repurchase = auto;
			}, $"basic_exchange_offer_{offerSlot.Offer.Tickets}");

			// Waits until the coins shop calls back. Its second argument decides whether to retry.
			yield return Task.WaitWhile(() => !shopClosed);

			yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);

			if (repurchase){
				yield return TryPurchaseOfferTask(offerSlot);
			}
		}

		private IEnumerator<object> TryShowAdvertisementTask(TaskResult<bool> showResult)
		{
			// Reset first, so every path that ends without a reward leaves false.
			showResult.Value = false;
			TaskResult<AdvertisementPendingResult> taskResult = new TaskResult<AdvertisementPendingResult>();
			yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult,AdvertisementLocation.IslandDailyExchangeOffers,false, new DataTracking.LocationStats(rootController.City));
			if (taskResult.Value.Rewarded)
			{
				showResult.Value = true;
				DataTracking.FireEvent("app", "ads", "rewarded_video_island_exchange_offer", "watch", 1, new DataTracking.StandardStats(), new DataTracking.UserStats(), new DataTracking.FlagStats(), new DataTracking.ABTestStats(), new DataTracking.EventStats());
			}
		}

		private IEnumerator<object> OffersTutorialTask()
		{
			// Runs once per player, and it is marked as shown before display, so an interrupted
			// run does not repeat.
			if (TutorialType.BuildYourIslandTicketOffers.IsShown()) {
				yield break;
			}

			TutorialType.BuildYourIslandTicketOffers.SetAsShown();

			// Captured once as an array. The rect callback reads these slots each time it is
			// called.
			var targets = ThisPage.Slots
				.OfType<BasicOfferSlot>()
				.Where(s => s.Offer is Match.BuildYourIsland.EconomyManager.DailyOfferModel)
				.ToArray();

			var tutorialInfo = new TutorialInfo {
				Text = "[26854]Choose an offer to exchange your Travel Vouchers for Gold Bars!",
				DimMode = TutorialBackgroundDim.Light,
				Accent = TutorialAccent.Fade,
				SamAnimation = SamAnimation.Tap,
				CloseMode = TutorialCloseMode.ClickThrough,
				CalcTargetRects = () => targets.Select(t => t.Root.CalcAABBInSpaceOf(The.World)).ToArray(),
			};

			if(shopDialog.ShopType == ShopType.Avatars)
				tutorialInfo.ForcePlacement = TutorialPlacement.Top;

			TutorialScene tutor = shopDialog.ShowTutorialScene(tutorialInfo, rootController.City);

			// Lifts every target slot to the Options layer while the tutorial is up. Disposing the
			// array restores them after the click and fade-out.
			using (targets.Select(t => t.Root.PushToLayer(Layer.Options)).ToArray().AsDisposable()) {
				yield return tutor.WaitClickThrough();
				yield return tutor.WaitForDisappear();
			}

			// Follows the offers tutorial with an idle hint.
			yield return AntiStuckTutorialTask();
		}

		private IEnumerator<object> AntiStuckTutorialTask()
		{
			// If no event arrives within 5 seconds, it plays the "AntiStuckTutorial" animation on
			// the dialog and holds a locking frame for one second. It then waits for a mouse press
			// or a queued event and blends back to "Def".
			yield return TaskExtensions.WaitAny(new WaitPredicate[] { eventQueue.WaitEvent(), TaskExtensions.Delay(5.0f) });

			if (eventQueue.Any()) {
				yield break;
			}

			shopDialog.Root.RunAnimation("Run", "AntiStuckTutorial");

			using (new LockingFrame(The.World, nameof(AntiStuckTutorialTask), 349)) {
				yield return 1f;
			}

			yield return Task.WaitWhile(() => !(The.Window.Input.WasMousePressed() || eventQueue.Any()));

			yield return shopDialog.Root.RunBlendedAnimation("Def", blendDuration: 0.15f, animationId: "AntiStuckTutorial", visibleOnly: true);
		}
		
		private IEnumerator<object> GoldenOfferTutorialTask()
		{
			// Shown only after the refuse tutorial and only once. It also needs a golden offer
			// slot on the page.
			if (!TutorialType.TicketManiaGoldenOfferRefuse.IsShown()) {
				yield break;
			}

			if (TutorialType.TicketManiaGoldenOfferFree.IsShown()) {
				yield break;
			}

			var target = ThisPage.Slots.OfType<IGoldenOfferSlot>().FirstOrDefault();

			if (target == null) {
				yield break;
			}

			// Marks the golden offer as purchased, flags the free tutorial as shown, and sets
			// isGoldenOfferTutorial before the player taps.
			Event.TicketMania.GoldenOfferPurchased(true);
			TutorialType.TicketManiaGoldenOfferFree.SetAsShown(null, true);
			isGoldenOfferTutorial = true;

			var layer = Layer.Options;

			var tutorialInfo = new TutorialInfo {
				Text = "[30319]Gold Offer is free for this time! Claim it and collect Gold Bars from the levels!",
				DimMode = TutorialBackgroundDim.Light,
				Accent = TutorialAccent.Fade,
				Highlight = TutorialHighlight.FingerTap,
				CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, layer),
				SamAnimation = SamAnimation.Tap,
				CloseMode = TutorialCloseMode.ManualNonBlocking,
				CalcTargetRect = () => target.Root.CalcAABBInSpaceOf(The.World)
			};

			TutorialScene tutor = shopDialog.ShowTutorialScene(tutorialInfo, rootController.City);

			// Raises the slot above the dim and limits input to its "Btn" child. Both last until
			// the tutorial disappears.
			using (target.Root.PushToLayer(layer))
			using (target.Root["Btn"].RestrictInputScopeForTutorialClick(tutor)) {
				// Input stays locked for the 0.4 s delay and the free-offer animation.
				using (new LockingFrame(nameof(GoldenOfferTutorialTask), 391)) {
					yield return 0.4f;
					yield return target.RunTutorialFreeAnimation();
				}

				yield return tutor.WaitForDisappear();
			}
		}
	}
}
