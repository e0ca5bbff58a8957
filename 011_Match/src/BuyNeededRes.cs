/*
 * Shows the player which of a key building's tech, science and art costs the city cannot yet
 * cover, plus green gems once the gem factory is built, and offers to buy every shortfall for a
 * single gold price. Setup fills the shortfall fields, and both CalculatePrice and TryBuy read
 * them. For that reason Setup runs on construction and again whenever a shop visit ends without a
 * purchase. On OK, TryBuy spends the gold and adds the resources. If gold is short, the compact
 * coin shop opens, and its callback either retries the purchase or refreshes the dialog.
 */
using System;
using Lime;

namespace Match
{
    public class BuyNeededRes : Dialog
    {
        private readonly City city;
        private readonly KeyBuildingDesc desc;
        /// <summary>
        /// Shortfall amounts written by Setup. A value stays zero when the city already has enough,
        /// so it adds nothing to the price or to the purchase.
        /// </summary>
        private int givesTech;
        private int givesScience;
        private int givesArt;
        private int givesGems;

        /// <summary>
        /// Raised by Close just before the base dialog closes.
        /// </summary>
        public Action Closed;
        /// <summary>
        /// Receives false after a completed purchase and true when the coin shop returns without
        /// one.
        /// </summary>
        public Action<bool> RefreshMoneyAndResources;

        public BuyNeededRes(City city, KeyBuildingDesc desc) : base("Shell/BuyNeededRes", "Show", Layer.Dialog)
        {
            this.city = city;
            this.desc = desc;

            Setup();
            Root["BtnOk"].Clicked = BtnOkClick;
            Root["BtnCancel"].Clicked = Close;
        }

        private void Setup()
        {
            var cityData = The.Progress.GetCityData(city);
            // Reset first, because Setup runs again after a shop visit and an old shortfall must
            // not survive a recount.
            givesTech = 0;
            givesScience = 0;
            givesArt = 0;
            givesGems = 0;

            // n counts the slots filled so far, so slots pack without gaps. If only science and
            // art fall short, science goes to Res1, art goes to Res2, and ResGroup runs
            // "Need2Res".
            int n = 0;
            if (cityData.TechResources < desc.CostTech)
            {
                n++;
                givesTech = desc.CostTech - cityData.TechResources;
                SetupResourceSlot(n, "Tech", givesTech);
            }
            if (cityData.ScienceResources < desc.CostScience)
            {
                n++;
                givesScience = desc.CostScience - cityData.ScienceResources;
                SetupResourceSlot(n, "Science", givesScience);
            }
            if (cityData.ArtResources < desc.CostArt)
            {
                n++;
                givesArt = desc.CostArt - cityData.ArtResources;
                SetupResourceSlot(n, "Art", givesArt);
            }
            // Gems count only when the green gem factory exists. Otherwise givesGems stays zero
            // and is neither priced nor bought.
            if (The.Progress.GemsResources < desc.CostGems && The.Progress.IsGreenGemFactoryConstructed())
            {
                n++;
                givesGems = desc.CostGems - The.Progress.GemsResources;
                SetupResourceSlot(n, "GreenGem", givesGems);
            }

            if (n > 0)
            {
                Root["ResGroup"].Visible = true;
                Root["ResGroup"].RunAnimation("Need" + n + "Res", null);
            }
            else
            {
                Root["ResGroup"].Visible = false;
            }

            var price = CalculatePrice();
            Root["Price"].Text = price.Localize("N0");
            // Shows the "NotEnoughCoins" state when the price exceeds the current gold.
            Root["Win"].RunAnimation(price > The.Progress.Gold ? "NotEnoughCoins" : "Def");
        }

        private void SetupResourceSlot(int id, string res, int value)
        {
            var slot = Root["Res" + id];
            slot["IconGroup"].RunAnimation(res);
            slot["Score"].Text = value.Localize("N0");
        }

        private int CalculatePrice()
        {
            // Every city except Sydney uses TokyoResourceMultiplier, and Sydney also uses it once
            // it is completed. An unfinished Sydney uses 1, so a larger multiplier makes its
            // resources cheaper there.
            var mul = (city != City.Sydney || The.Progress.GetCityData(City.Sydney).IsCityCompleted())
                ? The.Config.TokyoResourceMultiplier : 1;
            // Each term multiplies before dividing, so integer truncation happens once per term.
            // For example, 10 tech with 100 transaction coins, a buy rate of 20 and multiplier 1
            // costs 10*100/20 = 50. Gems cost the integer midpoint of the min and max offer coins:
            // 3 and 6 give 4 each.
            return givesTech * The.Config.ExchangeTransactionCoins / (The.Config.ExchangeTechBuyRate * mul)
                + givesScience * The.Config.ExchangeTransactionCoins / (The.Config.ExchangeScienceBuyRate * mul)
                + givesArt * The.Config.ExchangeTransactionCoins / (The.Config.ExchangeArtBuyRate * mul)
                + givesGems * ((The.Config.GreenGemOfferMinCoins + The.Config.GreenGemOfferMaxCoins) / 2);
        }

        public override void Close()
        {
            Closed.SafeInvoke();
            base.Close();
        }

        private bool TryBuy()
        {
            // The price is recomputed from the current shortfall fields. Progress is saved only
            // when the gold covers it.
            var price = CalculatePrice();
            if (The.Progress.Gold >= price)
            {
                The.Progress.Gold -= price;
                The.Progress.GemsResources += givesGems;
                The.Progress.GetCityData(city).TechResources += givesTech;
                The.Progress.GetCityData(city).ScienceResources += givesScience;
                The.Progress.GetCityData(city).ArtResources += givesArt;
                The.ApplicationData.Save();
                return true;
            }
            return false;
        }

        private void BtnOkClick()
        {
            if (TryBuy())
            {
                RefreshMoneyAndResources.SafeInvoke(false);
                Close();
            }
            else
            {
                // Short of gold, so the coin shop opens with the full price. When its callback
                // reports auto and a retried TryBuy succeeds, the dialog closes. Otherwise Setup
                // recounts the shortfalls and the price against the new gold.
                ShopBuilder.CheckIfReadyAndContinue(() =>
                    CompactShopBuilder.ShowCoinsOrDefault(city, CalculatePrice(), (sender, auto) =>
                    {
                        if (auto && TryBuy())
                        {
                            RefreshMoneyAndResources.SafeInvoke(false);
                            Close();
                        }
                        else
                        {
                            RefreshMoneyAndResources.SafeInvoke(true);
                            Setup();
                        }
                    }, "needed_resources", true));
            }
        }
    }
}
