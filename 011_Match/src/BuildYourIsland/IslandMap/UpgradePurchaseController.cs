/*
 * Drives the upgrade purchase menu as a coroutine that takes one UI event at a time from the map's
 * queue. Counter clicks open the matching shop page and then keep listening. Exit and OK each hide
 * the menu and end the loop after writing the shared result, which the caller reads once Run has
 * finished.
 */
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.PearlCounter;
using Match.BuildYourIsland.IslandMap.Interface.ReskinMenu;
using Match.BuildYourIsland.IslandMap.Interface.TicketCounter;

namespace Match.BuildYourIsland.IslandMap
{
	/// <summary>
	/// Runs the reskin menu of an upgrade until the player leaves or confirms; writes one result. Premium upgrades cost
	/// pearls, the others tickets: when short, the player is offered the shop, and the price is checked again after it.
	/// </summary>
	public class UpgradePurchaseController
	{
		private readonly IslandMapDialog map;
		private readonly Upgrade upgrade;
		private readonly TaskResult<UpgradePurchaseResult> result;

		private ReskinMenuGroup reskinMenu => map.UI.ReskinMenu;

		public UpgradePurchaseController(IslandMapDialog map, Upgrade upgrade, TaskResult<UpgradePurchaseResult> result)
		{
			this.map = map;
			this.upgrade = upgrade;
			this.result = result;
		}

		private bool CanPay => map.EconomyManager.CanPurchaseUpgrade(upgrade.Model, true);

		public IEnumerator<object> Run()
		{
			var ui = map.UI;
			while (true) {
				// Waits a frame when the queue is empty, so the loop does not block other tasks.
				if (!ui.EventQueue.TryDequeue(out var basicEvent)) {
					yield return null;
					continue;
				}
				switch (basicEvent) {
					case PearlCounterClicked _:
						yield return CommonFunctional.OpenShopDialog(map, ShopPages.Pearls);
						continue;
					case TicketsClicked _:
						yield return CommonFunctional.OpenShopDialog(map, ShopPages.Tickets);
						continue;
					case ExitClicked _:
						yield return reskinMenu.ShowHideAni.Hide();
						result.Value = UpgradePurchaseResult.Declined;
						yield break;
					case OkClicked _:
						// The price is checked again after the shop closes, so a purchase made
						// there turns the outcome into Confirmed. Otherwise the menu closes with
						// ForceExit instead of going back to the choice.
						if (!CanPay) {
							yield return reskinMenu.PriceTooltip.NotEnoughAni.Run();
							if (upgrade.Model.IsPremium) {
								yield return CommonFunctional.OpenPearlsCompactShopDialog(map, upgrade.Model.BuildCost, upgrade.Model.ToString().ToLower());
							} else {
								yield return CommonFunctional.NotEnoughTicketsToBuild(map, new TaskResult<bool>());
							}
						}
						result.Value = CanPay ? UpgradePurchaseResult.Confirmed : UpgradePurchaseResult.ForceExit;
						yield return reskinMenu.ShowHideAni.Hide();
						yield break;
					default:
						// Any other event is handed off, and the loop keeps waiting.
						EventQueue.HandleUnknownEvent(basicEvent, this);
						break;
				}
			}
		}
	}
}
