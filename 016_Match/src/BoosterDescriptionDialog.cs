/*
 * Shows a booster or power-up offer and sells its first quantity for its first price in gold. When
 * the player has enough gold, OK deducts the price, reports the purchase through onPurchase and
 * closes. When gold is short, the player is sent to a shop. If that top-up brings gold up to the
 * price, the purchase completes automatically. The fields keep the constructor arguments so the
 * cheat menu can reopen the dialog with the same setup.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Localization;
using RainbowDash;

namespace Match
{
	public class BoosterDescriptionDialog : Dialog
	{
		readonly City city;
		readonly BoosterOrPowerUpItemInfo info;
		readonly Action shopHandler;
		readonly BuyPacks.OnPurchaseHandler onPurchase;
		readonly Action<Dialog, string> tryButtonClicked;
		readonly ScoreUpdater goldCounter;

		public BoosterDescriptionDialog(City city, BoosterOrPowerUpItemInfo info,
		                                BuyPacks.OnPurchaseHandler onPurchase,
		                                Action shopHandler = null,
		                                Action<Dialog, string> tryButtonClicked = null,
		                                bool allowMinimalCoinPack = true) :
			base("Shell/BoosterDescriptionPlus", "Show")
		{
			this.city = city;
			this.onPurchase = onPurchase;
			this.info = info;
			this.tryButtonClicked = tryButtonClicked;
			this.shopHandler = shopHandler;
			var type = info.Type;
			// Only the first entry of Quantities and Prices is offered, so both lists must hold at
			// least one entry.
			var quantity = info.Quantities[0];
			var price = info.Prices[0];
			((IText)Root ["TitleGroup/Name"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)Root ["RewardDescription/Text"]).OverflowMode = TextOverflowMode.Ellipsis;
			Root ["TitleGroup"].RunAnimation (type);

			Root ["Bonus/BtnBonus"].HitTestMethod = HitTestMethod.Rounded;
			Root ["BtnBonus/IcoGroup"].RunAnimation(type);
			Root ["RewardDescription"].RunAnimation(type);

			Root ["CounterGroup/Counter"].Text = quantity.ToString ();
			Root ["Price"].Text = String.Format ("<coins> </coins>{0}", price.Localize());

			Root ["BtnCancel"].Clicked = () => Close ();

			Root ["BtnOk"].Clicked = () => {
				// With too little gold there are two routes. If a shopHandler was given and
				// context-sensitive coin IAPs are disabled, this dialog closes and the caller's
				// shop takes over. Otherwise the compact shop opens over this dialog with auto-buy
				// on.
				if (The.Progress.Gold < price) {
					
					if (shopHandler != null && !Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
						Close();
						shopHandler();
					} else {
						OpenShop (price, quantity, true, allowMinimalCoinPack);
					}
				} else {
					// The gold is deducted before onPurchase runs, so the callback already sees
					// the reduced balance.
					The.Progress.Gold -= price;
					if (onPurchase != null)
						onPurchase (quantity, price);
					Close ();
				}
			};

			Root ["BtnTry"].Clicked = () => {
				if (tryButtonClicked != null)
					tryButtonClicked(this, type);
			};

			goldCounter = new ScoreUpdater (Root ["OurCoins"], 0);
			goldCounter.Set (The.Progress.Gold, true);

			PowerUpType powerUpType;
			// The Try button, its title and the ribbon stay visible only when bonus levels are
			// shown in the store, the type parses as a PowerUpType, and PowerUpLevels has a level
			// for it.
			if (!Toolbox.ShowBonusLevelsInStore ||
			   !Toolbox.TryParseEnum(type, out powerUpType) ||
			   PowerUpLevels.GetLevelFor(powerUpType) == null) {
				Root ["TitleTry"].Visible = false;
				Root ["BtnTry"].Visible = false;
				Root ["RibbonGreen"].Visible = false;
			}
			Root.Tasks.Add(CheatMenuTask());
		}

		void OpenShop (int price, int quantity, bool autoBuy, bool allowMinimalCoinPack = true)
		{
			Shop.Prepare (() => {
				// The target price is passed only for auto-buy (0 otherwise). After the shop
				// closes, the balance display is refreshed and Enough or NotEnough plays. On an
				// auto close, the booster is bought if gold now covers the price, for example 30
				// gold plus a 100-coin pack gives 130, which covers 50. The dialog closes either
				// way.
				ShopCompact.ShowOrDefault (city, autoBuy ? price : 0, (sender, auto) => {
					goldCounter.Set (The.Progress.Gold, true);
					Root ["CoinsGroup"].RunAnimation (The.Progress.Gold >= price ? "Enough" : "NotEnough");
					if (auto) {
						if (The.Progress.Gold >= price) {
							The.Progress.Gold -= price;
							if (onPurchase != null)
								onPurchase (quantity, price);
						}
						Close ();
					}
				}, true, allowMinimalCoinPack);
			});
		}
	
		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		public override GoldBar GetGoldBar ()
		{
			Widget goldGroup = Root ["CoinsBalance/Coins"];
			return new GoldBar {
				Icon = goldGroup,
				AmountUpdater = (amount) => goldCounter.Set (amount),
				ItemDeliveryHandler = () => {
					// The Collected animation is started only when the coin icon is idle, so a
					// delivery never restarts it midway.
					if (goldGroup.IsStopped) {
						goldGroup.RunAnimation ("Collected");
					}
				}
			};
		}

		IEnumerator<object> CheatMenuTask()
		{
			// Polls the cheat hot spot once per frame for as long as the dialog's task runs.
			while (true) {
				if (WasCheatsHotSpotClicked()) {
					ShowCheatsMenu ();
				}
				yield return null;
			}
		}

		void ShowCheatsMenu()
		{
			var menu = new Menu(The.World, 31);
			BoosterOrPowerUpItemInfo.AddCheatsForShowPurchaseDialog(menu.Section("Reopen with"), this.city, this.onPurchase, this.shopHandler, this.tryButtonClicked, this, this.info);
			Toolbox.AddDebugInfoMenu(menu);
			menu.Show();
		}
	}
}
