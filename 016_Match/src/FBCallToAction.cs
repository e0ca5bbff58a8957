/*
 * Holds two dialogs. FBCallToAction passes whether the Facebook life reward is already achieved on
 * to another constructor overload, and closes on the Android back button. BuyUpgradeOffers sells
 * the sell-offers-count upgrade for gold. With enough gold it charges and saves at once; otherwise
 * it opens the compact shop and completes the purchase from the shop's callback once the balance
 * covers the price. Both paths end in Close(bool), which fires analytics events and reports the
 * result through Closed.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	using Match;

	public partial class FBCallToAction : Dialog
	{
		private bool closing;

		public FBCallToAction(string place)
			: this(place, The.Progress.IsFacebookRewardLifeAchieved)
		{
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}
	}

	public class BuyUpgradeOffers : Dialog
	{
		private City city;
		private ScoreUpdater goldCounter;
		public Action<bool> Closed;

		public BuyUpgradeOffers(City city)
			: base("Shell/BuyUpgradeOffers", "Show", Layer.Dialog, true, City.Sydney, false)
		{
			this.city = city;
			goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
			Root["Price"].Text = string.Format("<coins> </coins>{0}", The.Config.UpgradeOffersCountPrice.Localize());
			Root["BtnOk"].Clicked = BtnOkClick;
			Root["BtnCancel"].Clicked = BtnCancelClick;
			goldCounter.Set(The.Progress.Gold);
			Root.Tasks.Add(CheatMenuTask());
		}

		void OpenShop(bool autoBuy)
		{
			Shop.Prepare(() => {
				// The shop receives the price as the amount to cover only when autoBuy is set,
				// otherwise 0.
				ShopCompact.ShowOrDefault(
					city,
					autoBuy ? The.Config.UpgradeOffersCountPrice : 0,
					(sender, auto) => {
						goldCounter.Set(The.Progress.Gold);
						// Unlike the direct path in BtnOkClick, this one also restores lives
						// before saving.
						if (auto && The.Progress.Gold >= The.Config.UpgradeOffersCountPrice) {
							The.Progress.Gold -= The.Config.UpgradeOffersCountPrice;
							The.Progress.UpgradeSellOffersCount = true;
							The.Progress.SellOffers = ExchangeDialog.RefillOffers(The.Progress.SellOffers);
							The.Progress.RestoreLives();
							The.ApplicationData.Save();
							Close(true);
						}
					},
					true,
					true);
			});
		}

		void BtnOkClick()
		{
			if (The.Progress.Gold < The.Config.UpgradeOffersCountPrice) {
				OpenShop(autoBuy: true);
			} else {
				The.Progress.Gold -= The.Config.UpgradeOffersCountPrice;
				The.Progress.UpgradeSellOffersCount = true;
				The.Progress.SellOffers = ExchangeDialog.RefillOffers(The.Progress.SellOffers);
				The.ApplicationData.Save();
				Close(true);
			}
		}

		void BtnCancelClick()
		{
			Close(false);
		}

		void Close(bool success)
		{
			if (success) {
				Kontagent.FireEvent("tc_upgraded", The.Config.UpgradeOffersCountPrice, 0, "economy", "soft_currency_spend", CityExtensions.KontagentName(city), null, null, false);
				DataTracking.FireEventSpendGold(The.Config.UpgradeOffersCountPrice, "tc_upgraded", city, "", 0);
			} else {
				Kontagent.FireEvent("tc_upgrade_close", 0, 0, "tradecenter", CityExtensions.KontagentName(city), "", null, null, false);
			}
			// Listeners are told the outcome before the dialog itself closes.
			Closed.SafeInvoke(success);
			Close();
		}

		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance/Coins"];
			return new GoldBar {
				Icon = goldGroup,
				AmountUpdater = amount => {
					goldCounter.Set(amount, animate: false);
				},
				ItemDeliveryHandler = () => {
					// Collected plays only when the coins group is idle, so rapid deliveries do
					// not restart it.
					if (goldGroup.IsStopped) {
						goldGroup.RunAnimation("Collected");
					}
				}
			};
		}

		IEnumerator<object> CheatMenuTask()
		{
			// Polls the hot spot once per frame for the dialog's lifetime; a click opens the debug
			// info menu.
			while (true) {
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu();
				}
				yield return null;
			}
		}

		private void ShowCheatsMenu()
		{
			var menu = new RainbowDash.Menu(The.World, 31);
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}
	}
}
