/*
 * Offers a fixed pack of boosters for one gold price. It shows each booster's count or duration, a
 * deal tag and, while an unlock range is in effect, a countdown. Buying goes through
 * TryPurchaseTask. With enough gold, Purchased deducts the price and calls purchaseHandler.
 * Otherwise the task animates and then shows a no-connection dialog, hands over to shopHandler, or
 * opens the compact coin shop, whose callback can finish the purchase. An Updating handler
 * refreshes the deal tag and timer every frame until the dialog closes.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
    public class BuyPacksSpecial : Dialog
    {
        private readonly string packDataTrackingId;
        private ScoreUpdater goldCounter;
        private ShopDeal deal;
        public BuyPacksSpecial(City city, int pack, List<ChestBonus> boosters, CityUnlockRange unlock, ShopDeal deal, int price, Action purchaseHandler,
			Action shopHandler = null, string packpackDataTrackingId = null) : base("Shell/BuyPacksSpecial", "Show")
		{
            this.deal = deal;
            packDataTrackingId = packpackDataTrackingId;

			(Root["RewardDescription/Text"] as IText).OverflowMode = TextOverflowMode.Minify;
			(Root["Name"] as IText).OverflowMode = TextOverflowMode.Minify;
			goldCounter = new ScoreUpdater(Root["OurCoins"]);
			goldCounter.Set(The.Progress.Gold, true);
			
			for (int i = 0; i < boosters.Count; i++)
				SetupBooster(i, boosters[i]);

			// pack counts from 0, so pack 0 runs the "Pack01" animation.
			Root["NameGroup"].RunAnimation($"Pack0{pack + 1}");
			Root["BtnCancel"].Clicked = Close;
            // The animation is named by the booster count; three boosters run "3".
            Root["Boosts"].RunAnimation(boosters.Count.ToString());
			Root["Price"].Text = "<coins> </coins>" + price.Localize("N0");
			Root["BtnBuy"].Clicked = () => 
            {
                // Once the dialog has closed, a late click queues no further purchase task.
                if (IsClosed)
                    return;
                
                Root.Tasks.Add(TryPurchaseTask(city, price, purchaseHandler, shopHandler)).Advance(0);
            };

            var discountGroup = Root["DiscountGroup"];
            (discountGroup["Discount"] as IText).OverflowMode = TextOverflowMode.Minify;

            Root.Updating += (d) => {
                if (IsClosed)
                    return;
                UpdateSlotDealTag(discountGroup);
                // The countdown text changes only while the unlock range is effective and
                // otherwise keeps its last value.
                if (unlock.IsEffective(TimeServer.GetTime(), The.Progress))
                {
                    // The cast to long drops fractional seconds.
                    var secs = (long)unlock.TimeRemaining(TimeServer.GetTime()).TotalSeconds;
                    Root["TimeLeftToGet"].Text = "[8171]Time left: {0}".Localize(Toolbox.GetFormattedTime(secs, true, false, false));
                }
            };

			// Runs the Updating handler once so the deal tag and timer are filled before the first
			// frame.
			Root.Update(0);
		}

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return true;
        }

        private IEnumerator<object> TryPurchaseTask(City city, int price, Action purchaseHandler, Action shopHandler)
		{
			if (The.Progress.Gold < price)
			{
                using (new LockingFrame(The.World, "TryPurchaseTask", 77))
                    yield return Root.RunAnimation("NotEnoughAni", "NotEnoughAni");

                if (!ShopBuilder.CanBeOpened())
                {
                    if (!Toolbox.IsNetworkAvailable())
                        yield return new NoInternetConnectionDialog().WaitForDisappear();
                }
                else if (shopHandler != null && !Toolbox.AllowContextSensitiveIAPs(Toolbox.CSIAPType.Coins))
                {
                    Close();
					shopHandler?.Invoke();
                }
                else if (!CompactShopBuilder.ShowCoinsOrDefault(
					city,
					price,
					(sender, auto) => 
					{
						goldCounter.Set(The.Progress.Gold, true);
						// The pack is bought only on auto with enough gold, but the dialog closes
						// on any auto result.
						if (auto && The.Progress.Gold >= price)
						{
							Purchased(purchaseHandler, price);
						}
						if (auto)
							Close();
					},
                    packDataTrackingId, false)) {
                    shopHandler?.Invoke();
                    Close();
                }
			}
			else
			{
				Purchased(purchaseHandler, price);
				Close();
			}
		}

		private void Purchased(Action purchaseHandler, int price)
		{
			Root.RunAnimation("Run", "PurchaseAni");
			// The gold is deducted here, so purchaseHandler receives no price and must not charge
			// again.
			The.Progress.Gold -= price;
			purchaseHandler?.Invoke();
		}

        void UpdateSlotDealTag(Widget dealTag)
        {
            // The text is refreshed only while the deal is active, and the tag hides as soon as it
            // is not.
            bool shouldBeVisible = deal.IsActive();
            if (shouldBeVisible)
                dealTag["Discount"].Text = deal.GetLocalizedString();
            dealTag.Visible = shouldBeVisible;
        }

		private void SetupBooster(int i, ChestBonus b)
		{
			// The doubled braces leave the literal pattern Ico{0:00} in the string, which goes to
			// the indexer together with i + 1.
			var booster = Root[$"Ico{{0:00}}", i + 1];
			booster.RunAnimation(b.Type.ToString(), "Template");
			booster.RunAnimation("Def");
			// For a timed bonus, Amount is formatted as a duration and also becomes the
			// description's argument. With several timed boosters, the last one set wins.
			if (b.IsTimedBonus)
			{
				var timeStr = Toolbox.GetFormattedTime(b.Amount, false, true, true);
				booster["TimerGroup/TimeLeftToGeta"].Text = timeStr;
				((IText)Root["RewardDescription/Text"]).SetLocalizeArguments(timeStr);
			}
			else
			{
				booster["CounterGroup"].Components.Get<TravelMatch.Types.Components.CounterComponent>().SetCount(b.Amount);
			}
			// Tapping a booster switches the reward description to that booster's type.
			booster["BtnBonus"].Clicked = () => Root["RewardDescription"].RunAnimation(b.Type.ToString());
		}

		public override GoldBar GetGoldBar()
		{
			var goldGroup = Root["CoinsBalance/Coins"];

			return new GoldBar
			{
				Icon = goldGroup,
				AmountUpdater = amount => goldCounter.Set(amount),
				ItemDeliveryHandler = () =>
				{
					if (!goldGroup.DefaultAnimation.IsRunning)
						goldGroup.RunAnimation("Collected");
				}
			};
		}
	}
}
