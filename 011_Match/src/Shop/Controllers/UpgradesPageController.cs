/*
 * Handles events on the shop's upgrades page: buying a single booster or power-up, buying a
 * booster pack, buying extra lives, and removing booster pack slots that have expired. HandleEvent
 * is a coroutine that marks the event as handled, picks a branch by the event's type, and passes
 * any other event to the base controller. Each purchase helper opens a dialog and waits until it
 * closes. Success is reported through a TaskResult flag that only the dialog's purchase callback
 * sets, and the resource bar is refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ExtraLives;
using Match.Shop.Upgrades;
using Yuzu;

namespace Match.Shop.Controllers
{
	public class UpgradesPageController : PageController
	{
		public override ShopPages PageType => ShopPages.Upgrades;

		public UpgradesPageController(RootController rootController) : base(rootController)
		{
		}

		public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
		{
			wasHandled.Value = true;
			switch (@event) {
			case SlotClicked<BoosterSlot> slotClicked: {
				var slot = slotClicked.Value;
				var purchaseSucced = new TaskResult<bool>();
				// The count is read before buying so the animation can show the amount gained. For
				// example, a count of 3 before and 8 after gives a bonus of 5.
				var prevCount = slot.Info.GetCount();
				shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
				yield return TryPurchaseBoosterTask(slot.Info, purchaseSucced);
				if (purchaseSucced.Value) {
					var chestBonus = TryGetChestBonus(slot.Info, slot.Info.GetCount() - prevCount);
					if (chestBonus == null) {
						// This is reached when no ChestBonusType maps to the item's type. The
						// purchase has already been saved at this point; only the animation is
						// skipped.
						Logger.Error($"Failed to create chest bonus from given info {slot.Info.Type}");
						yield break;
					}
					using (new TapToSkipLock(shopDialog.TapToSkip)) {
						yield return shopDialog.RunBoosterPurchasedAniTask(chestBonus);
					}
				}

				break;
			}
			case SlotClicked<BoosterPackSlot> boosterPackSlotClicked: {
				var slot = boosterPackSlotClicked.Value;
				var purchaseSucced = new TaskResult<bool>();
				shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
				yield return TryPurchaseBoosterPackTask(slot, purchaseSucced);
				break;
			}
			case SlotClicked<ExtraLivesSlot> extraLivesSlotClicked: {
				var slot = extraLivesSlotClicked.Value;
				shopDialog.ShopOffersDataTracker?.OnSomeOfferClicked();
				// After a purchase, the shop is asked to reopen unless the city is EoCTournament.
				// The root controller is then set to close automatically, and the event loop
				// exits.
				yield return new StoreScreenDialog(slot.Event, rootController.City, true) { OnPurchased = () => {
					if (rootController.City != City.EoCTournament)
					{
						slot.Event.RequestShopReopen();
					}
					rootController.automaticClose = true;
					ExitLoop();
                }, DataTrackingLocation="boost_pack_extra_lives" }.WaitTillClosed();
				break;
			}
			case BoosterPackSlotExpired boosterPackSlotExpired: {
				var expiredSlot = boosterPackSlotExpired.Value;
				// Removal runs only when the expired slot is still on this page.
				if (ThisPage.Slots.Contains(expiredSlot)) {
					yield return ThisPage.RemoveSlotTask(expiredSlot);
				}
				break;
			}
			default: {
				// Resetting the flag makes the check below hand the event to the base controller.
				wasHandled.Value = false;
				break;
			}
			}

			if (!wasHandled.Value) {
				yield return base.HandleEvent(@event, wasHandled);
			}
		}

		IEnumerator<object> TryPurchaseBoosterTask(BoosterOrPowerUpItemInfo info, TaskResult<bool> purchaseSucced)
		{
			// The flag starts as false, so closing the dialog without buying reports failure.
			purchaseSucced.Value = false;
			yield return BoosterOrPowerUpItemInfo.ShowPurchaseDialog(
				rootController.City.GetValueOrDefault(), info, (quantity, price) => {
					info.SetCount(info.GetCount() + quantity);
					The.ApplicationData.Save();
					DataTracking.FireEventBuyPowerup(price, info.GetDataTrackingName(), quantity, "buy_powerups",
						rootController.City);
					purchaseSucced.Value = true;
				}).WaitTillClosed();
			shopDialog.ResourceBar.Update();
		}

		IEnumerator<object> TryPurchaseBoosterPackTask(BoosterPackSlot slot, TaskResult<bool> purchaseSucced)
		{
			purchaseSucced.Value = false;
			yield return new BuyPacksSpecial(
				rootController.City.GetValueOrDefault(), slot.PackNumber, slot.Pack.Boosters, slot.Pack.UnlockRange, slot.Deal,
				slot.Price, () => {
					// Entries are keyed by tracking name, so a later bonus with the same name
					// overwrites the earlier amount. Bonuses that map to neither type are still
					// applied but are not tracked.
					var purchasedBoosters = new Dictionary<string, int>();
					foreach (var chestBonus in slot.Pack.Boosters) {
						chestBonus.Apply(The.Progress);
						if (ChestBonus.TryGetBoosterType(chestBonus.Type, out var boosterType)) {
							purchasedBoosters[Boosters.GetDataTrackingName(boosterType)] = chestBonus.Amount;
						}
						else if (ChestBonus.TryGetPowerUpType(chestBonus.Type, out var powerUpType)) {
							purchasedBoosters[PowerUps.GetDataTrackingName(powerUpType)] = chestBonus.Amount;
						}
					}
					DataTracking.FireEventBuyPowerups(slot.Price, purchasedBoosters,
						$"boost_pack_{slot.PackNumber + 1}", rootController.City);
					The.ApplicationData.Save();
					purchaseSucced.Value = true;
				}, null, $"boost_pack_{slot.PackNumber + 1}").WaitTillClosed();
			shopDialog.ResourceBar.Update();
		}

		/// <summary>
		/// Scans every ChestBonusType and returns a bonus for the first one that maps to the item's
		/// booster or power-up, or null if none does.
		/// </summary>
		ChestBonus TryGetChestBonus(BoosterOrPowerUpItemInfo info, int count)
		{
			ChestBonus chestBonus = null;
			if (info.IsBooster) {
				foreach (var chestBonusType in Toolbox.GetEnumValues<ChestBonusType>()) {
					if (ChestBonus.TryGetBoosterType(chestBonusType, out var boosterType) &&
					    info.Booster == boosterType) {
						chestBonus = new ChestBonus(chestBonusType, count);
						break;
					}
				}
			}
			else {
				foreach (var chestBonusType in Toolbox.GetEnumValues<ChestBonusType>()) {
					if (ChestBonus.TryGetPowerUpType(chestBonusType, out var powerUpType) &&
					    info.PowerUp == powerUpType) {
						chestBonus = new ChestBonus(chestBonusType, count);
						break;
					}
				}
			}
			return chestBonus;
		}
	}
}
