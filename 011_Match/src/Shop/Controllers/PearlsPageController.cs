/*
 * Runs the shop's pearls page, handling clicks on pearl pack slots. A click starts a hard-currency
 * purchase and waits for any wheel of fortune, and a successful purchase then flies pearl icons
 * from the pack and may close the shop. Any other event goes on to the base controller.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.FlyingObjectAnimation;
using Match.Shop.Pearls;

namespace Match.Shop.Controllers
{
	public class PearlsPageController : PageController
	{
		public override ShopPages PageType => ShopPages.Pearls;

		public PearlsPageController(RootController rootController) : base(rootController)
		{
		}

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			// Marked handled up front and reset to false for unmatched events, so only those reach
			// the base handler.
			wasHandled.Value = true;
			if (@event is SlotClicked<PearlsPackSlot> slotClicked1) {
				var slot = slotClicked1.Value;
				TaskResult<bool> isSucced = new TaskResult<bool>();
				{
					shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
					yield return ProcessHardPurchaseTask(slot.ProductId, isSucced);
					yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);
					if (isSucced.Value) {
						// Icon count is 10 plus 5 per pack number, capped at 20: pack 0 gives 10,
						// pack 1 gives 15, pack 3 gives 25, clamped to 20.
						var count = Math.Min(10 + slot.PackNumber * 5, 20);
						var pearlsAnimation = flyingObjectAnimationDirector.GetAnimation(Match.Components.ResourceType.Pearls, slot.Root["IcoGroup"], count);
						// The delay scales inversely with count, so the whole stream spans about
						// one unit of time: 20 icons at 0.05 each.
						pearlsAnimation.DelayBetweenObjects = 1f / count;
						yield return pearlsAnimation.RunWithLockingFrame();
						yield return PostProcessPearlsPurchaseTask();
					}
				}
			} else {
				wasHandled.Value = false;
			}
			if (!wasHandled.Value) {
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		private IEnumerator<object> PostProcessPearlsPurchaseTask()
		{
			// Closes only when a required pearl amount was set and the balance has reached it. It
			// yields 1f and sets automaticClose before ExitLoop.
			if (rootController.requiredPearls != null && The.EventManager.BuildYourIsland.EconomyManager.Pearls >= rootController.requiredPearls.GetValueOrDefault()) {
				yield return 1f;
				rootController.automaticClose = true;
				ExitLoop();
			}
		}
	}
}
