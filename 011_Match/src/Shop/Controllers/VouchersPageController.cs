/*
 * Handles the vouchers shop page. A voucher pack click runs the hard-currency purchase and waits
 * for any free wheel of fortune. On success it flags the purchase on the root controller and flies
 * voucher icons. Other events go to the base controller. At startup it may show a voucher
 * reminder.
 */
using System.Collections.Generic;
using Match.Components;
using Match.FlyingObjectAnimation;
using Match.Shop.Vouchers;
using Lime;
using System;

namespace Match.Shop.Controllers
{
	public class VouchersPageController : PageController
	{
		public override ShopPages PageType => ShopPages.Vouchers;

		public VouchersPageController(RootController rootController) : base(rootController)
		{
		}

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			wasHandled.Value = true;
			switch (@event) {
				case SlotClicked<VouchersSlot> _event: {
					var slot = _event.Value;

					var isSucced = new TaskResult<bool>();
					shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();

					yield return ProcessHardPurchaseTask(slot.ProductId, isSucced);

					yield return WheelOfFortuneFree.WaitWheelOfFortuneIfNeeded(true);

					if (isSucced.Value) {

						rootController.voucherPackPurchased = true;

						// Flies two icons per pack step. For example, PackNumber 0 gives 2 and
						// PackNumber 2 gives 6.
						var animation =  flyingObjectAnimationDirector.GetAnimation(
							ResourceType.Vouchers, slot.Root["IcoGroup"], (slot.PackNumber + 1) * 2);
							
						yield return animation.RunWithLockingFrame();
					}

					break;
				}
				default:
					wasHandled.Value = false;
					break;
			}

			if (!wasHandled.Value)
			{
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		protected override IEnumerator<object> RunStartupTasks()
		{
			// The reminder's callback saves data only if the player has turned the tooltip off by
			// then.
			if (!The.Progress.DontShowVoucherTooltip) {
				var reminder = new VoucherReminder(() => {
					if (The.Progress.DontShowVoucherTooltip) {
						The.ApplicationData.Save();
					}
				});
				
				yield return reminder.WaitForDisappear();
			}

			yield break;
		}
	}
}
