/*
 * Lists up to three packs of a booster or power-up, each a quantity at a gold price from the item
 * info. Each pack's discount label is computed against the first pack. With enough gold, a buy
 * deducts the price here, plays the purchase animation and passes quantity and price to
 * onPurchase. With too little, ProcessNotEnoughGoldTask animates and then opens the compact coin
 * shop, hands off to shopHandler, or waits on a no-connection dialog. The shop callback from the
 * local OpenShop can buy the chosen pack automatically once coins arrive. numPacks is fixed in the
 * constructor and also selects the layout animation on every orientation change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using RainbowDash;

namespace Match
{
    public class BuyPacks : Dialog
    {
        public delegate void OnPurchaseHandler(int quantity, int price);

        protected override float inputActivationDelay => 0.2f;

        private readonly City city;
        private readonly BoosterOrPowerUpItemInfo info;
        private readonly Action shopHandler;
        private readonly OnPurchaseHandler onPurchase;
        private readonly ScoreUpdater goldCounter;
        private readonly int numPacks;

        public BuyPacks(City city, BoosterOrPowerUpItemInfo info, OnPurchaseHandler onPurchase,
            Action shopHandler = null, Action goldChanged = null, bool allowMinimalCoinPack = true) :
            base("Shell/BuyPacksNEWPlus", "Show")
        {
            this.city = city;
            this.onPurchase = onPurchase;
            this.info = info;
            this.shopHandler = shopHandler;

            var type = info.Type;
            var quantity = info.Quantities;
            var price = info.Prices;
            var popularPack = info.PopularPack;

            // Only ProcessNotEnoughGoldTask calls this, and it passes the index of the pack the
            // player tapped.
            void OpenShop(int autoBuyPackId) => ShopBuilder.CheckIfReadyAndContinue(() =>
                CompactShopBuilder.ShowCoinsOrDefault(city, autoBuyPackId >= 0 ? price[autoBuyPackId] : 0, (sender, auto) =>
                {
                    goldCounter.Set(The.Progress.Gold, true);
                    // The pack is bought only when the callback reports auto and the new gold
                    // covers the price. The dialog still closes on auto even if gold stays short.
                    if (auto && The.Progress.Gold >= price[autoBuyPackId])
                    {
                        The.Progress.Gold -= price[autoBuyPackId];
                        goldChanged?.Invoke();
                        Purchased(quantity[autoBuyPackId], price[autoBuyPackId]);
                    }
                    goldChanged?.Invoke();
                    if (auto)
                        Close();
                }, info.GetShopOffersDataTrackingBoosterLineByIndex(autoBuyPackId), true, allowMinimalCoinPack));

			goldCounter = new ScoreUpdater(Root["OurCoins"]);

            (Root["RewardDescription/Text"] as IText).OverflowMode = TextOverflowMode.Minify;
            Root["RewardDescription"].RunAnimation(type);
            Root["TitleGroup"].RunAnimation(type);

            // Taking the shorter array keeps every index valid in both arrays. Only three pack
            // widgets exist, so any pack past the third is never shown.
            numPacks = Math.Min(quantity.Length, price.Length);

            for (var i = 0; i < 3; i++)
            {
                var packRoot = Root["Pack" + (i + 1)];
                if (i < numPacks)
                {
                    var packId = i;
                    (packRoot["Discount"] as IText).OverflowMode = TextOverflowMode.Minify;
                    (packRoot["BtnBonus"] as Button).Enabled = false;
                    packRoot["PlusGroup"].Visible = false;
                    packRoot.Visible = true;
                    packRoot["CounterGroup"]["Counter"].Text = quantity[packId].ToString();
                    // The text is rebuilt on every update so it follows orientation. Portrait puts
                    // a line break between the coin icon and the amount.
                    packRoot.Updated += delta => packRoot["Price"].Text = The.Application.IsPortraitOrientation
                        ? $"<coins> </coins>\n{price[packId].Localize("N0")}"
                        : $"<coins> </coins>{price[packId].Localize("N0")}";
                    // popularPack counts from 1, while packId counts from 0.
                    packRoot["MostPopularGroup"].Visible = (popularPack - 1) == packId;
                    packRoot["IcoGroup"].RunAnimation(type);

                    var discount = 0;
                    if (i > 0)
                        discount = 100 - quantity[0] * price[i] * 100 / (price[0] * quantity[i]);
                    if (The.Config.NewCiapEnabled)
                        discount = (int)(Math.Ceiling(discount / 5.0) * 5);
                    // The label is hidden unless the saving is positive.
                    packRoot["Discount"].Visible = discount > 0;
                    packRoot["Discount"].Text = "[445]Save:\n{0} %".Localize(discount);

                    packRoot["BtnBuy"].Clicked = () =>
                    {
                        if (The.Progress.Gold < price[packId])
                        {
                            // Advance(0) runs the task's first step at once instead of waiting for
                            // the next frame.
                            Root.Tasks.Add(ProcessNotEnoughGoldTask(packRoot, packId, OpenShop)).Advance(0);
                        }
                        else
                        {
                            The.Progress.Gold -= price[packId];
                            goldChanged?.Invoke();
                            Purchased(quantity[packId], price[packId]);
                            Close();
                        }
                    };
                }
                else
                    packRoot.Visible = false;
            }

            goldCounter.Set(The.Progress.Gold, true);
            Root["BtnCancel"].Clicked = Close;

            // The try-level widgets stay only when bonus levels are shown in the store, the type
            // parses as a PowerUpType and that power-up has a level.
            if (!Toolbox.ShowBonusLevelsInStore || !Toolbox.TryParseEnum<PowerUpType>(type, out var powerUpType) || PowerUpLevels.GetLevelFor(powerUpType) == null)
            {
                Root["TitleTry"].Visible = false;
                Root["BtnTry"].Visible = false;
                Root["TryRibbonGreen"].Visible = false;
                Root["RewardDescription"].Visible = true;
            }

            // Called once here so PackGroup starts in the layout for the current orientation.
            OnOrientationChanged();
        }

        private void Purchased(int quantity, int price)
        {
            Root.RunAnimation("Run", "PurchaseAni");
            onPurchase?.Invoke(quantity, price);
        }

        private IEnumerator<object> ProcessNotEnoughGoldTask(Widget packRoot, int packId,  Action<int> openShop)
        {
            using (new LockingFrame(The.World, "ProcessNotEnoughGoldTask", 135))
                yield return TaskExtensions.WaitAll(new[] {
                    Task.WaitForAnimation(Root["CoinsBalance"].RunAnimation("NotEnoughAni", "NotEnoughAni")),
                    Task.WaitForAnimation(packRoot.RunAnimation("NotEnoughAni", "NotEnoughAni")) });

            // The shop is opened in the remaining branch only after ShopBuilder confirms it can
            // open. A failing shop with no network waits on the no-connection dialog instead.
            if (!ShopBuilder.CanBeOpened())
            {
                if (!Toolbox.IsNetworkAvailable())
                    yield return new NoInternetConnectionDialog().WaitForDisappear();
            }
            else if (shopHandler != null && !Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
            {
                // This dialog closes before the handler runs, so the handler's screen replaces it.
                Close();
                shopHandler?.Invoke();
            }
            else
            {
                openShop(packId);
            }
        }

        protected override void OnOrientationChanged()
        {
            base.OnOrientationChanged();
            if (numPacks > 0)
            {
                // Builds names such as "2Portrait" or "3Landscape" from the pack count, capped at
                // 3.
                Root["PackGroup"].RunAnimation($"{Math.Min(numPacks, 3)}{(The.Application.IsPortraitOrientation ? "Portrait" : "Landscape")}");
            }
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return true;
        }

        public override GoldBar GetGoldBar()
        {
            var coinsGroup = Root["CoinsGroup/Coins"];
			return new GoldBar
			{
				Icon = coinsGroup,
				AmountUpdater = amount => goldCounter.Set(amount),
                ItemDeliveryHandler = () =>
                {
                    if (!coinsGroup.DefaultAnimation.IsRunning)
                        coinsGroup.RunAnimation("Collected");
                }
			};
        }

        public override void FillDebugMenuItems(Menu menu)
        {
            // Gives the debug menu this dialog's own inputs so it can reopen the dialog with them.
            BoosterOrPowerUpItemInfo.AddCheatsForShowPurchaseDialog(menu.Section("Reopen with"), city, onPurchase, shopHandler, this, info);
            base.FillDebugMenuItems(menu);
        }
    }
}
