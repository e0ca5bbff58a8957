/*
 * Offers to open a city's time gate early for gold or vouchers. A per-frame timer task counts down
 * to the unlock time, updates the timer, title and price text, and closes the dialog when the loop
 * ends. It calls the offline callback first when the device is not on server time. Pressing OK
 * starts a purchase task. With enough currency it buys at once. Otherwise it plays a not-enough
 * animation with the world locked and opens a compact shop, whose callback buys only when auto is
 * set. currentPrice is written by the timer task and read by every purchase path.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.Source.ScreensAndDialogs
{
    public class TimeGatesDialog : Dialog
    {
        private enum Currency
        {
            Gold,
            Vouchers,
        }

        private DateTime unlockTime;
        private bool bought;
        private int currentPrice;
        private string titleText;
        private City city;
        private Action onBuy;
        private Action onOutOfTimeOffline;
        private ScoreUpdater voucherCounter;
        private Currency currency;

        public TimeGatesDialog(DateTime unlockTime, bool spendVouchers, City city, Action onBuy, Action onOutOfTimeOffline) :
            base("Shell/UIScenes/TimeGates", "Show")
        {
            this.unlockTime = unlockTime;
            this.city = city;
            this.onBuy = onBuy;
            this.onOutOfTimeOffline = onOutOfTimeOffline;
            // Chooses the currency once; the "Currency" animation, the price icon, the shop
            // offered and the tracking event all follow it.
            currency = spendVouchers ? Currency.Vouchers : Currency.Gold;
            SetupControls();
        }

        private void SetupControls()
        {
            Root["BtnBack"].Clicked = Close;
            // Each OK click adds a new purchase task to the root's task list.
            Root["BtnOk"].Clicked = () => Root.Tasks.Add(TryPurchaseTask).Advance();
            titleText = Root["Title"].Text;
            Root.Tasks.Add(WatchTimerTask);
            Root.RunAnimation(currency.ToString(), "Currency");
            voucherCounter = new ScoreUpdater(Root["TravelVouchersAmount"], 0);
            // Shows the voucher balance at once. The shop callback below sets it again after any
            // voucher purchase.
            voucherCounter.Set(The.Progress.Vouchers, true);
            Root["VoucherCounter/Btn"].Clicked += () =>
            {
                CompactShopBuilder.ShowVouchersOrDefault(
                    city,
                    currentPrice,
                    (sender, auto) => { voucherCounter.Set(The.Progress.Vouchers, true); },
                    $"time_gate_{currency}");
            };
            Root["GG_Promo"].RunAnimation(city.Id());
        }

        private IEnumerator<object> WatchTimerTask()
        {
            DateTime currTime = TimeServer.GetTime();
            // The loop ends at unlock time or when bought is set, and the dialog closes either
            // way.
            while (currTime < unlockTime && !bought)
            {
                var timeLeft = unlockTime - currTime;
                currentPrice = GetPriceByTimeLeft(timeLeft);
                var timeString = Toolbox.GetFormattedTime(timeLeft);
                Root["Timer"].Text = timeString;
                ((IText)Root["Title"]).SetLocalizeArguments(timeString);
                // A cast value of 0 is Gold, the first enum member, so gold shows the first icon
                // markup and vouchers the second.
                var textAndIcon = (int) currency == 0 ? "<G></G>" : "<V></V>";
                Root["PayMoneyTxt"].Text = $"{textAndIcon}   <def>{currentPrice}</def>";
                yield return null;
                currTime = TimeServer.GetTime();
            }

            if (!TimeServer.IsUsingServerTime())
            {
                onOutOfTimeOffline.SafeInvoke();
            }

            Close();
        }

        private int GetPriceByTimeLeft(TimeSpan timeLeft)
        {
            // The price drops in steps as time runs out: 13 or more hours, 7 to under 13, 4 to
            // under 7, and anything less. For example, 12.5 hours left uses the 7 to 12 price and
            // 3.5 hours uses the 1 to 3 price.
            if (timeLeft.TotalHours >= 13)
            {
                return The.Config.WeekendGetaway13to24ThresholdPrice;
            }

            if (timeLeft.TotalHours >= 7)
            {
                return The.Config.WeekendGetaway7to12ThresholdPrice;
            }

            if (timeLeft.TotalHours >= 4)
            {
                return The.Config.WeekendGetaway4to6ThresholdPrice;
            }

            return The.Config.WeekendGetaway1to3ThresholdPrice;
        }

        private void OpenShop()
        {
            // Shows the compact shop for the dialog's currency at the current price. Its callback
            // buys only when auto is true.
            ShopBuilder.CheckIfReadyAndContinue(() =>
            {
                if (currency == Currency.Vouchers)
                {
                    CompactShopBuilder.ShowVouchersOrDefault(
                        city,
                        currentPrice,
                        (sender, auto) =>
                        {
                            if (auto)
                            {
                                Buy();
                            }
                        },
                        $"time_gate_{currency}");
                }
                else
                {
                    CompactShopBuilder.ShowCoinsOrDefault(
                        city,
                        currentPrice,
                        (sender, auto) =>
                        {
                            if (auto)
                            {
                                Buy();
                            }
                        },
                        $"time_gate_{currency}");
                }
            });
        }

        private void Buy()
        {
            // Balances are checked again here, so a call without enough currency returns with no
            // deduction, animation, callback or save.
            if (currency == Currency.Vouchers && The.Progress.Vouchers >= currentPrice)
            {
                The.Progress.Vouchers -= currentPrice;
                FireBuyTimeGatePassEvent(currency, currentPrice);
            }
            else if (The.Progress.Gold >= currentPrice)
            {
                The.Progress.Gold -= currentPrice;
                FireBuyTimeGatePassEvent(currency, currentPrice);
            }
            else
            {
                return;
            }

            // Runs only after a deduction. The animation, onBuy, a save of application data and
            // Close then follow in that order.
            Root.RunAnimation("Run", "PurchaseAni");
            onBuy.SafeInvoke();
            The.ApplicationData.Save();
            Close();
        }

        private IEnumerator<object> TryPurchaseTask()
        {
            // Not enough currency: the world is locked while the not-enough animation plays, and
            // the shop opens after it ends.
            if ((currency == Currency.Vouchers && The.Progress.Vouchers < currentPrice) ||
                ((int) currency == 0 && The.Progress.Gold < currentPrice))
            {
                using (new LockingFrame(The.World))
                {
                    yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");
                }

                OpenShop();
            }
            else
            {
                Buy();
            }
        }

        private void FireBuyTimeGatePassEvent(Currency currency, int price)
        {
			// Voucher spending fires only the voucher tracking event. Gold spending also records a
			// negative gold change with the economy tracker.
			if (currency == Currency.Vouchers)
            {
                DataTracking.FireEventSpendVouchers(price, "time_gate", city);
            }
            else
            {
                DataTracking.FireEventSpendGold(price, "time_gate", city);
                EconomyTracker.NewEvent("time_gate", EconomyTracker.EconomyEventType.CustomEvent, new Resources {Gold = -price}, city, The.Progress);
            }
        }
    }
}
