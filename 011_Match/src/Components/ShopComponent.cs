/*
 * Drives the shop button's badges from player progress, remote config and ad readiness. The
 * constructor looks up the child widgets once and sets the starting state. Update is then called
 * repeatedly: it computes which deals are active, shows or hides the deal tag and the
 * infinite-lives/video icon group, picks the page the shop should open on, and refreshes the
 * trade-center request counter. Two fields carry state between calls. The last ad readiness lets
 * the video icon's show animation play once when the ad becomes ready, and the last shown count
 * lets the counter widgets be rewritten only when the number changes.
 */
using System.Linq;
using Lime;
using Match.Advertisement;

namespace Match.Components
{
    public class ShopComponent
    {
        private readonly Widget dealTag;
        private readonly Widget iconsWidget;
        private readonly Widget rewardedVideoIcon;
        private readonly Widget counterGroup;
        private readonly SimpleText counter;
        private readonly City? city;
        /// <summary>
        /// Starts at -1, so in UpdateCounter's first comparison a computed count of zero or more
        /// differs from it and the label and visibility get written.
        /// </summary>
        private int displayedRequestsOnExchangeButton;
        /// <summary>
        /// Whether the rewarded-video ad was ready at the previous Update. Update uses it to play
        /// the icon's show animation only on the call where the ad becomes ready, not on every
        /// call.
        /// </summary>
        private bool rewardedVideoIconWasVisible;

        /// <summary>
        /// Shop page to open on, recomputed by every Update. It is None when no deal or tag selects
        /// a page.
        /// </summary>
        public ShopPages OpeningPage;

        public ShopComponent(Widget root, City? city)
        {
            this.city = city;
            dealTag = root["DealTag"];
            iconsWidget = root["Icons"];
            rewardedVideoIcon = root["VideoIcon"];
            counterGroup = root["CounterGroup"];
            counter = counterGroup.Find<SimpleText>("Counter");
            OpeningPage = ShopPages.None;

            displayedRequestsOnExchangeButton = -1;
            // The counter starts visible only in a city that allows the trade center.
            // UpdateCounter later hides it when the count drops to zero.
            counterGroup.Visible = city.HasValue && city.Value.IsTradeCenterAllowed();
            // Seeded with the current readiness, so an ad that is already ready at construction
            // does not replay the show animation on the first Update.
            rewardedVideoIconWasVisible = The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ShopAdCoinPayout);
            rewardedVideoIcon.RunAnimation("Start");
        }

        public void Update()
        {
            var haveLifeLifter = The.Progress.IsLifeLifterPurchased();
            var haveTradeCenter = The.Progress.IsPurchased("AbilityResourceExchange") || The.Progress.IsResourceExchangeBuildingConstructed();

            var showInfiniteLivesTag = ShouldShowInfiniteLivesTag(haveLifeLifter, haveTradeCenter);
            var coinsBoostPackDealIsActive = CoinsBoostPackDealIsActive();
            var boosterPackDealIsActive = BoosterPackDealIsActive();
            var coinPackDealIsActive = CoinPackDealIsActive();
            var voucherPackDealIsActive = VoucherPackDealIsActive();
            var rewardedVideoAvailable = The.AdvertisementManager.IsAdvertisementReady(AdvertisementLocation.ShopAdCoinPayout);

            // && binds tighter than ||, so the life and exchange ability deals count only while
            // that ability is not yet owned. Pack deals count regardless of ownership.
            var showDealTag = !haveLifeLifter && The.Config.AbilityLifeDeal.IsActive() ||
                              !haveTradeCenter && The.Config.AbilityResourceExchangeDeal.IsActive() ||
                              boosterPackDealIsActive ||
                              voucherPackDealIsActive ||
                              coinPackDealIsActive ||
                              coinsBoostPackDealIsActive;
            
            dealTag.Visible = showDealTag;
            // When both are false the group is hidden and its animation is left as it was.
            iconsWidget.Visible = showInfiniteLivesTag || rewardedVideoAvailable;
            
            // Example: the tag is showing and the ad becomes ready this call. The group switches
            // to "Both" and, because the previous call had no ad, "ShowWithInfLives" plays once.
            if (showInfiniteLivesTag && rewardedVideoAvailable) {
                iconsWidget.SwitchAnimation("Both");
                if (!rewardedVideoIconWasVisible) {
                    rewardedVideoIcon.RunAnimation("ShowWithInfLives");                 
                }
            } else if (showInfiniteLivesTag) {
                iconsWidget.SwitchAnimation("InfLives");
            } else if (rewardedVideoAvailable) {
                iconsWidget.SwitchAnimation("Ads");
                if (!rewardedVideoIconWasVisible) {
                    rewardedVideoIcon.RunAnimation("Show");
                }
            }

            // Coins wins over Vouchers, which wins over Upgrades, and the infinite-lives tag also
            // points to Coins. Example: voucher and booster deals are active with no coin deal or
            // tag, giving Vouchers. Coins-boost deals light the deal tag but never choose a page.
            if (showInfiniteLivesTag || coinPackDealIsActive) {
                OpeningPage = ShopPages.Coins;
            } else if (voucherPackDealIsActive) {
                OpeningPage = ShopPages.Vouchers;
            } else if (boosterPackDealIsActive) {
                OpeningPage = ShopPages.Upgrades;
            } else {
                OpeningPage = ShopPages.None;
            }
            
            UpdateCounter();
            // Stored after the animation checks above, so those checks compare against the
            // previous call's readiness.
            rewardedVideoIconWasVisible = rewardedVideoAvailable;
        }

        /// <summary>
        /// Touches the counter only in a city where the trade center is allowed. Elsewhere the
        /// visibility set in the constructor is kept.
        /// </summary>
        private void UpdateCounter()
        {
            if (city.HasValue && city.Value.IsTradeCenterAllowed())
            {
                var numRequests = 0;
                // The count stays 0 until the exchange is owned, either through the purchased
                // ability or the constructed building.
                if (The.Progress.IsResourceExchangeBuildingConstructed() || The.Progress.IsPurchased("AbilityResourceExchange"))
                {
                    // Default count used when there is no fresh offer list: the config maximum
                    // with the upgrade, the minimum without it.
                    numRequests = The.Progress.UpgradeSellOffersCount ? 
                        The.Config.ExchangeSellOffersCountMax : The.Config.ExchangeSellOffersCountMin;

                    if (The.Progress.SellOffers != null) {
                        // Offers count as current only if they were generated less than a full day
                        // ago. Example: offers generated 30 hours ago give 1.25 days, so the
                        // configured default is shown instead of the list's size. A null list
                        // counts as 0.
                        if ((TimeServer.GetTime() - The.Progress.SellOffers.GeneratedTimeStamp).TotalDays < 1) {
                            numRequests = The.Progress.SellOffers.Offers?.Count ?? 0;
                        }
                    }
                }

                // Widgets are written only when the count changes, so repeated Updates with the
                // same count do no UI work.
                if (displayedRequestsOnExchangeButton != numRequests)
                {
                    displayedRequestsOnExchangeButton = numRequests;

                    if (numRequests > 0)
                    {
                        counterGroup.Visible = true;
                        counter.Text = numRequests.ToString();
                    }
                    else
                    {
                        counterGroup.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// True only while the infinite-lives promo is enabled and some item grants infinite lives
        /// with a positive duration. That item can be the life lifter or the exchange ability while
        /// not yet owned, or any of the four voucher packs or six coin packs.
        /// </summary>
        private bool ShouldShowInfiniteLivesTag(bool haveLifeLifter, bool haveTradeCenter)
        {
            if (Toolbox.InfiniteLivesPromoEnabled())
            {
                if (!haveLifeLifter && The.Config.InfiniteLivesDurationForLifeLifter > 0)
                {
                    return true;
                }

                if (!haveTradeCenter && The.Config.InfiniteLivesDurationForResourceExchange > 0)
                {
                    return true;
                }

                if (The.Config.InfiniteLivesDurationForVoucherPack1 > 0 ||
                    The.Config.InfiniteLivesDurationForVoucherPack2 > 0 ||
                    The.Config.InfiniteLivesDurationForVoucherPack3 > 0 ||
                    The.Config.InfiniteLivesDurationForVoucherPack4 > 0)
                {
                    return true;
                }

                if (The.Config.InfiniteLivesDurationForCoinPack1 > 0 ||
                    The.Config.InfiniteLivesDurationForCoinPack2 > 0 ||
                    The.Config.InfiniteLivesDurationForCoinPack3 > 0 ||
                    The.Config.InfiniteLivesDurationForCoinPack4 > 0 ||
                    The.Config.InfiniteLivesDurationForCoinPack5 > 0 ||
                    The.Config.InfiniteLivesDurationForCoinPack6 > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A CoinsBoostPacksEnabled of zero turns the check off. Otherwise, each index from 0 to 5
        /// counts only if its reward list is non-empty and its deal is active.
        /// </summary>
        private bool CoinsBoostPackDealIsActive()
        {
            if (The.Config.CoinsBoostPacksEnabled == 0)
            {
                return false;
            }

            for (int i = 0; i < 6; i++)
            {
                if (The.Config.GetCoinsBoostPackReward(i).Any())
                {
                    if (The.Config.GetCoinsBoostPackDeal(i).IsActive())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checks special booster packs 0 to 2. A pack counts only when its unlock is effective for
        /// the current server time and player progress and its deal is active.
        /// </summary>
        private bool BoosterPackDealIsActive()
        {
            for (int i = 0; i < 3; i++)
            {
                if (The.Config.GetSpecialBoosterPackUnlock(i).IsEffective(TimeServer.GetTime(), The.Progress))
                {
                    if (The.Config.GetSpecialBoosterPackDeal(i).IsActive())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool CoinPackDealIsActive()
        {
            // KingPackAvailable also counts as a coin deal, so it lights the deal tag and selects
            // the Coins page.
            return The.Config.CoinPackDeal1.IsActive() ||
                   The.Config.CoinPackDeal2.IsActive() ||
                   The.Config.CoinPackDeal3.IsActive() ||
                   The.Config.CoinPackDeal4.IsActive() ||
                   The.Config.CoinPackDeal5.IsActive() ||
                   The.Config.CoinPackDeal6.IsActive() ||
                   The.Config.KingPackAvailable();
        }

        private bool VoucherPackDealIsActive()
        {
            return The.Config.VoucherPackDeal1.IsActive() ||
                   The.Config.VoucherPackDeal2.IsActive() ||
                   The.Config.VoucherPackDeal3.IsActive() ||
                   The.Config.VoucherPackDeal4.IsActive();
        }
    }
}
