/*
 * Fluent builder that collects shop settings on a RootController and turns them into a ShopDialog.
 * Setters return the builder, so they can be chained in any order before Build. Build supplies a
 * default page list when SetRequiredPages was not called. The static helpers check connectivity
 * and whether every required store price is known, and request product info when it is not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Components;
using Match.Shop.Controllers;

namespace Match
{
    public class ShopBuilder
    {
        private RootController controller;
        /// <summary>
        /// Records whether SetRequiredPages ran, so Build knows whether to supply default pages.
        /// </summary>
        private bool pagesSet = false;
        private Action afterShowAction;

        public ShopBuilder()
        {
            controller = new RootController();
        }

        public ShopBuilder SetCity(City? city)
        {
            controller.City = city;
            return this;
        }

        public ShopBuilder SetRequiredPages(IEnumerable<ShopPages> requiredPages)
        {
            controller.PageTypes = new List<ShopPages>(requiredPages);
            // Every page starts as not visited; ToDictionary throws if requiredPages holds the
            // same page twice.
            controller.VisitedPages = controller.PageTypes.ToDictionary(
                pageType => pageType,
                _ => false);
            pagesSet = true;
            return this;
        }

        public ShopBuilder SetRequestedPage(ShopPages page)
        {
            controller.RequestedPage = page;
            return this;
        }

        public ShopBuilder SetLackingCoinsMode(int requiredCoins)
        {
            // Zero or negative values are ignored, leaving any value set earlier in place.
            if (requiredCoins > 0)
                controller.requiredCoins = requiredCoins;

            return this;
        }

        public ShopBuilder SetLackingPearlsMode(int requiredPearls)
        {
            if (requiredPearls > 0)
                controller.requiredPearls = requiredPearls;

            return this;
        }

        public ShopBuilder SetOnExitAction(Action<Dialog, bool> action)
        {
            controller.OnExitAction = action;
            return this;
        }

        public ShopBuilder SetOnExitTask(Func<Dialog, bool, IEnumerator<object>> task)
        {
            controller.OnExitTask = task;
            return this;
        }

        public ShopBuilder SetAfterShowAction(Action action)
        {
            afterShowAction = action;
            return this;
        }

        public ShopBuilder RequestScrollToResources(ResourceType resourceType, bool instantly)
        {
            controller.RequestScrollToResources(resourceType, instantly);
            return this;
        }

        public ShopDialog Build(ShopType shopType = ShopType.Unknown)
        {
            // The default pages are Coins and Upgrades, plus Resources only when a city was set
            // and that city allows the trade center.
            if (!pagesSet)
            {
                controller.PageTypes = new List<ShopPages>();
                controller.PageTypes.AddRange(new[] { ShopPages.Coins, ShopPages.Upgrades });
                if (controller.City.HasValue && controller.City.Value.IsTradeCenterAllowed())
                    controller.PageTypes.Add(ShopPages.Resources);

                controller.VisitedPages = controller.PageTypes.ToDictionary(
                    pageType => pageType,
                    _ => false);
            }

            // The builder's single controller is passed on, so a second Build shares that state
            // with the first dialog.
            var result = new ShopDialog(controller.PageTypes, controller, shopType);
            result.OnAfterShow += afterShowAction;
            return result;
        }

        /**
         * Verification that Shop could be built and launched
         */
        public static bool CanBeOpened()
        {
            bool isOnline = Toolbox.IsNetworkAvailable();
            bool isPricesReceived = AreAllRequiredPricesReceived();

            // When online but prices are missing, product info is requested so a later check can
            // pass; this call still returns false.
            if (isOnline && !isPricesReceived)
                BFGPurchaseManager.RequestProductsInfo();

            return isOnline && isPricesReceived;
        }

        public static void CheckIfReadyAndContinue(Action onContinue)
        {
            // The result is discarded: the call is made only for its product-info request, and
            // onContinue is invoked either way.
            CanBeOpened();
            onContinue.SafeInvoke();
        }

        public static bool AreAllRequiredPricesReceived()
        {
            // A null or empty price for any required product (the three single products, or any
            // entry in the coin and voucher pack lists) means the store data is incomplete.
            if (string.IsNullOrEmpty(Purchases.GetPrice(Purchases.AbilityLifeProductId)))
                return false;

            if (string.IsNullOrEmpty(Purchases.GetPrice(Purchases.AbilityResourceExchangeProductId)))
                return false;

            if (string.IsNullOrEmpty(Purchases.GetPrice(Purchases.StarterPackProductId)))
                return false;

            for (int index = 0; index < Purchases.CoinPacksProductIds.Length; index++)
            {
                if (string.IsNullOrEmpty(Purchases.GetPrice(Purchases.CoinPacksProductIds[index])))
                    return false;
            }

            for (int index = 0; index < Purchases.VoucherPacksProductIds.Length; index++)
            {
                if (string.IsNullOrEmpty(Purchases.GetPrice(Purchases.VoucherPacksProductIds[index])))
                    return false;
            }

            return true;
        }
    }
}
