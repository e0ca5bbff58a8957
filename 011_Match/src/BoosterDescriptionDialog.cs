/*
 * Describes a booster or power-up and sells its first quantity and price pair for coins. OK starts
 * TryPurchaseTask. With enough gold, it deducts the price, calls onPurchase(quantity, price) and
 * closes. Otherwise it plays "NotEnoughAni" under a LockingFrame and then either closes and calls
 * shopHandler or opens the compact coin shop. When the shop reports an auto purchase, it checks
 * the gold again and completes the sale. goldCounter shows the balance and is also driven through
 * GetGoldBar.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
    public class BoosterDescriptionDialog : Dialog
    {
        readonly City city;
        readonly BoosterOrPowerUpItemInfo info;
        readonly Action shopHandler;
        readonly BuyPacks.OnPurchaseHandler onPurchase;
        readonly ScoreUpdater goldCounter;

        public BoosterDescriptionDialog(City city, BoosterOrPowerUpItemInfo info, BuyPacks.OnPurchaseHandler onPurchase, Action shopHandler = null, bool allowMinimalCoinPack = true) : base("Shell/BoosterDescriptionPlus", "Show")
        {
			this.city = city;
			this.onPurchase = onPurchase;
			this.info = info;
			this.shopHandler = shopHandler;

            var type = info.Type;
            // Only the first entry of Quantities and of Prices is offered by this dialog.
            var quantity = info.Quantities[0];
            var price = info.Prices[0];

			((IText)Root["TitleGroup/Name"]).OverflowMode = TextOverflowMode.ShrinkToFit;
			((IText)Root["RewardDescription/Text"]).OverflowMode = TextOverflowMode.ShrinkToFit;
			// The type string is used as the animation name that selects the title, icon and
			// description visuals.
			Root["TitleGroup"].RunAnimation(type);
			Root["Bonus/BtnBonus"].HitTestMethod = HitTestMethod.None;
			Root["BtnBonus/IcoGroup"].RunAnimation(type);
            Root["RewardDescription"].RunAnimation(type);
            Root["CounterGroup/Counter"].Text = quantity.ToString();
            Root["Price"].Text = $"<coins> </coins>{price.Localize("N0")}";
			Root["BtnCancel"].Clicked = (System.Action)(() => Close());
			Root["BtnOk"].Clicked = (System.Action)(() => {
                // The purchase runs as a task on Root so it can wait for the not-enough animation;
                // Advance steps it once right away.
                Root.Tasks.Add(TryPurchaseTask(price, quantity, allowMinimalCoinPack)).Advance();
			});

            goldCounter = new ScoreUpdater(Root["OurCoins"]);
            // The balance is set immediately, so it does not roll up from zero when the dialog
            // opens.
            goldCounter.Set(The.Progress.Gold, true);

            PowerUpType puType;
            // The Try button, its title and its ribbon stay visible only if bonus levels are shown
            // in the store, the type parses as a PowerUpType and a level exists for it.
            if (!Toolbox.ShowBonusLevelsInStore || !Toolbox.TryParseEnum(type, out puType) || PowerUpLevels.GetLevelFor(puType) == null) {
                Root["TitleTry"].Visible = false;
                Root["BtnTry"].Visible = false;
                Root["RibbonGreen"].Visible = false;
            }
        }

        IEnumerator<object> TryPurchaseTask(int price, int quantity, bool allowMinimalCoinPack)
        {
            if (The.Progress.Gold < price) {
                // The LockingFrame is held only while "NotEnoughAni" plays and is released by the
                // using block.
                using (new LockingFrame(The.World, nameof(TryPurchaseTask), 80)) {
                    yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
                }
                // The external shopHandler is used only when one was passed and context-sensitive
                // coin IAPs are not allowed. Otherwise the in-place shop opens with autoBuy on.
                if (shopHandler != null && !Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
                    base.Close();
                    shopHandler();
                } else {
                    OpenShop(price, quantity, true, allowMinimalCoinPack);
                }
            } else {
                // Gold is deducted before onPurchase runs, so the callback sees the new balance.
                The.Progress.Gold -= price;
                onPurchase?.Invoke(quantity, price);
                Close();
            }
        }

        void OpenShop(int price, int quantity, bool autoBuy, bool allowMinimalCoinPack = true)
        {
            ShopBuilder.CheckIfReadyAndContinue(() => {
                // With autoBuy the price is passed as the amount needed, otherwise 0. Every
                // callback refreshes the counter. On an auto purchase, gold is checked again and
                // the dialog closes whether or not the sale went through.
                CompactShopBuilder.ShowCoinsOrDefault(city, autoBuy ? price : 0, (sender, auto) => {
                    goldCounter.Set(The.Progress.Gold, true);
                    if (auto) {
                        if (The.Progress.Gold >= price) {
                            The.Progress.Gold -= price;
                            onPurchase?.Invoke(quantity, price);
                        }
                        Close();
                    }
                }, info.GetShopOffersDataTrackingBoosterLineByIndex(0), true, allowMinimalCoinPack);
            });
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return true;
        }

        /// <summary>
        /// AmountUpdater rolls the counter instead of jumping. ItemDeliveryHandler plays
        /// "Collected" only when the coin group's default animation is idle, so a delivery does not
        /// restart it halfway.
        /// </summary>
        public override GoldBar GetGoldBar()
        {
            var goldGroup = Root["CoinsBalance/Coins"];
            return new GoldBar {
                Icon = goldGroup,
                AmountUpdater = amount => {
                    goldCounter.Set(amount, false);
                },
                ItemDeliveryHandler = () => {
                    if (!goldGroup.DefaultAnimation.IsRunning)
                        goldGroup.RunAnimation("Collected");
                }
            };
        }

        /// <summary>
        /// Adds debug entries that reopen this purchase dialog with the same city, handlers and
        /// item info.
        /// </summary>
        public override void FillDebugMenuItems(RainbowDash.Menu menu)
        {
            BoosterOrPowerUpItemInfo.AddCheatsForShowPurchaseDialog(menu.Section("Reopen with"), city, onPurchase, shopHandler, this, info);
            base.FillDebugMenuItems(menu);
        }

    }
}
