/*
 * Shows a special pack offer dialog that lets the player spend gold on a pack of boosters, with
 * the pack name, booster icons, price and a live gold counter. The Buy button either spends gold
 * and calls purchaseHandler, or, when gold is short, opens a compact shop. That shop's close
 * callback refreshes the counter and, if the shop closed by itself with enough gold, completes the
 * purchase. A per-frame Updating handler keeps the deal tag and time-left text current and closes
 * the dialog once the unlock range stops being effective. goldCounter is shared by the
 * constructor, the shop callback and GetGoldBar.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
    public class BuyPacksSpecial : Dialog
    {
        // Gold counter
        private ScoreUpdater goldCounter;

        /// <summary>
        /// SetupBooster runs once per entry in boosters, so the layout needs a matching Ico node
        /// for each one, and a Boosts animation named after the count, for example "3" for three
        /// boosters.
        /// </summary>
        public BuyPacksSpecial(
            City city,
            int pack,
            List<ChestBonus> boosters,
            CityUnlockRange unlock,
            ShopDeal deal,
            int price,
            Action purchaseHandler,
            Action shopHandler)
            : base("Shell/BuyPacksSpecial", "Show", Layer.Dialog, true, City.Sydney, false)
        {
            Root["RewardDescription/Text"].As<IText>().OverflowMode = TextOverflowMode.Minify;
            Root["Name"].As<IText>().OverflowMode = TextOverflowMode.Minify;

            goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
            goldCounter.Set(The.Progress.Gold, true, -1);

            for (int i = 0; i < boosters.Count; i++) {
                SetupBooster(i, boosters[i]);
            }

            // Handed to ShopCompact.ShowOrDefault, where auto tells whether the shop closed by
            // itself. Example: price 500 and 600 gold after buying coins with auto true takes 500
            // gold, runs purchaseHandler and closes the dialog. With auto false, only the counter
            // and the CoinsGroup animation are refreshed.
            Action<Dialog, bool> onShopClosed = (sender, auto) => {
                goldCounter.Set(The.Progress.Gold, true, -1);
                Root["CoinsGroup"].RunAnimation(The.Progress.Gold < price ? "NotEnough" : "Enough");
                if (auto && The.Progress.Gold >= price) {
                    // buy the pack directly
                    The.Progress.Gold -= price;
                    purchaseHandler?.Invoke();
                }
                if (auto)
                    Close();
            };

            // pack is zero-based, so pack 0 plays Pack01.
            Root["NameGroup"].RunAnimation("Pack0" + (pack + 1));
            Root["BtnCancel"].Clicked = Close;
            Root["Boosts"].RunAnimation(boosters.Count.ToString());
            Root["Price"].Text = "<coins> </coins>" + price.Localize();
            Root["BtnBuy"].Clicked = () => {
                // A click that arrives after the dialog has closed spends no gold and opens no
                // shop.
                if (IsClosed)
                    return;
                if (The.Progress.Gold < price) {
                    // When the shop cannot be prepared, the purchase stops here with the NotEnough
                    // animation, and a no-connection dialog is added if the network is down.
                    if (!Shop.Prepare()) {
                        if (!Toolbox.IsNetworkAvailable()) {
                            new NoInternetConnectionDialog(city == City.LasVegas, Layer.Alert);
                        }
                        Root["CoinsGroup"].RunAnimation("NotEnough");
                        return;
                    }
                    // If a full shop handler exists and context-sensitive coin purchases are not
                    // allowed, this dialog closes before handing over to the full shop.
                    if (shopHandler != null && !Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins)) {
                        Close();
                        shopHandler();
                        return;
                    }
                    // When ShowOrDefault returns false, control falls back to the full shop
                    // handler, if there is one, and this dialog closes.
                    if (!ShopCompact.ShowOrDefault(city, price, onShopClosed, false, true)) {
                        shopHandler?.Invoke();
                        Close();
                    }
                } else {
                    The.Progress.Gold -= price;
                    purchaseHandler?.Invoke();
                    // The analytics event reports the one-based pack number.
                    Kontagent.FireEvent("bought", pack + 1, 0, "store", "booster", "");
                    Close();
                }
            };
            var discountGroup = Root["DiscountGroup"];
            discountGroup["Discount"].As<IText>().OverflowMode = TextOverflowMode.Minify;
            // The deal tag and remaining time are refreshed every frame until the dialog closes.
            // Once the unlock range is no longer effective, the offer closes on its own.
            Root.Updating += (delta) => {
                if (IsClosed) {
                    return;
                }
                Shop.UpdateSlotDealTag(discountGroup, () => deal);

                if (unlock.IsEffective(TimeServer.GetTime(), The.Progress)) {
                    long timeLeft = (long)unlock.TimeRemaining(TimeServer.GetTime()).TotalSeconds;
                    Root["TimeLeftToGet"].Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(timeLeft));
                } else {
                    Close();
                }
            };
            // One update runs at once, so the deal tag and time text are filled before the first
            // frame, and an already expired offer closes immediately.
            Root.Update(0);
            Root.Tasks.Add(CheatMenuTask());
        }

        private void SetupBooster(int i, ChestBonus b)
        {
            // The index is one-based and padded to two digits, so i 0 selects Ico01 and i 11
            // selects Ico12.
            var holder = Root["Ico{0:00}", i + 1];
            var amount = b.Amount.Localize();
            holder.RunAnimation("Def");
            holder["IcoGroup"].RunAnimation(b.Type.ToString());
            holder["Counter"].Text = amount;
            holder["BtnBonus"].Clicked = () => {
                Root["RewardDescription"].RunAnimation(b.Type.ToString());
            };
            // The counter group is sized from the localized amount string, so longer numbers get
            // room.
            Toolbox.AdjustForLength(holder["CounterGroup"], amount);
        }

        /// <summary>
        /// Exposes the coin balance node so gold deliveries can animate into it. AmountUpdater
        /// passes false, unlike the constructor's true, and Collected starts only when the icon's
        /// animation has stopped, so overlapping deliveries do not restart it.
        /// </summary>
        public override GoldBar GetGoldBar()
        {
            var goldGroup = Root["CoinsBalance/Coins"];
            return new GoldBar {
                Icon = goldGroup,
                AmountUpdater = (amount) => goldCounter.Set(amount, false, -1),
                ItemDeliveryHandler = () => {
                    if (goldGroup.IsStopped) {
                        goldGroup.RunAnimation("Collected");
                    }
                }
            };
        }

        /// <summary>
        /// Added as a root task and checked once per frame. The loop never exits by itself.
        /// </summary>
        private IEnumerator<object> CheatMenuTask()
        {
            while (true) {
                if (WasCheatsHotSpotClicked()) {
                    ShowCheatsMenu();
                }
                yield return null;
            }
        }

        private void ShowCheatsMenu()
        {
            var menu = new RainbowDash.Menu(The.World, 0x1F);
            Toolbox.AddDebugInfoMenu(menu, null);
            menu.Show();
        }
    }
}
