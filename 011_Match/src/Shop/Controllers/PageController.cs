/*
 * Base for the shop's per-page controllers. Each one runs on the root controller's shared event
 * queue, finds its page in the root's page list by PageType, and reaches the shop dialog and
 * flying-object director through the root. HandleEvent covers events common to all pages and
 * reports any it does not take through wasHandled, so subclasses can try their own cases first. A
 * page switch first lets the root finish changing pages, then exits the current loop with a
 * controller made for the new page type.
 */
using System.Linq;
using System.Collections.Generic;
using Lime;
using Match.Components;
using static Match.DataTracking;

namespace Match.Shop.Controllers
{
    public abstract class PageController : SwitchController
    {
        public abstract ShopPages PageType { get; }

        /// <summary>
        /// Looked up again on every access; First throws when no page in rootController.pages has
        /// this controller's PageType.
        /// </summary>
        public Page ThisPage => rootController.pages.First(p => p.PageType == PageType);

        protected RootController rootController;

        protected ShopDialog shopDialog => rootController.shopDialog;

        protected ShopFlyingObjectAnimationDirector flyingObjectAnimationDirector => rootController.flyingObjectAnimationDirector;

        public PageController(RootController rootController) : base(rootController.eventQueue)
        {
            this.rootController = rootController;
        }

        public override IEnumerator<object> HandleEvent(object @event, TaskResult<bool> wasHandled)
        {
            // Assumed handled up front; the branches that leave an event unconsumed set it back to
            // false.
            wasHandled.Value = true;

            switch (@event)
            {
                case CloseShopRequest _:
                    ExitLoop();
                    yield break;
                case PageChangeRequest changePageRequest:
                    yield return ChangePageTask(changePageRequest.Value);
                    yield break;
                case OddsRequest _:
                    yield return new OddsInfoDialog(rootController.CurrentPage.Odds).WaitForDisappear();
                    yield break;
                case ResourceClicked ev:
                    // Only voucher clicks are consumed here; clicks on any other resource are
                    // reported as unhandled.
                    if (ev.Value == ResourceType.Vouchers)
                    {
                        yield return CompactShopBuilder.ShowVouchersOrDefault(City.BuildYourIsland, 1, null, ev.ToString()).WaitForDisappear();
                        shopDialog.ResourceBar.Update(false);
                        yield break;
                    }
                    wasHandled.Value = false;
                    break;
                default:
                    wasHandled.Value = false;
                    break;
            }
        }

        protected IEnumerator<object> ProcessHardPurchaseTask(string productId, TaskResult<bool> successResult)
        {
            yield return Purchases.MakePurchaseTask(productId, shopDialog.City, successResult);
        }

        /// <summary>
        /// The root must complete its page change before the loop is exited with the controller for
        /// the new page.
        /// </summary>
        protected IEnumerator<object> ChangePageTask(Match.Shop.Page nextPage)
        {
            yield return rootController.ChangePageTask(nextPage);
            ExitLoop(MakeControllerForPage(nextPage.PageType, rootController));
        }

        public WaitPredicate ShowResourcesLack(ILackIndicatorSlot slot)
        {
            // Plays the not-enough animation on the resource bar component of each lacking type
            // and on the slot itself, then waits for all of them; types with no bar component
            // contribute null.
            return TaskExtensions.WaitAll(
                slot
                    .GetLackResourceTypes()
                    .Select(t => shopDialog.ResourceBar.Components.TryGetValue(t, out var component) ? component.RunNotEnoughAni() : null)
                    .Append(slot.RunNotEnoughAni()));
        }

        public static PageController MakeControllerForPage(ShopPages page, RootController rootController)
        {
            // Six page types are mapped; any other value throws NotImplementedException with the
            // page name.
            return page switch
            {
                ShopPages.Coins => new CoinsPageController(rootController),
                ShopPages.Upgrades => new UpgradesPageController(rootController),
                ShopPages.Resources => new ResourcesPageController(rootController),
                ShopPages.Vouchers => new VouchersPageController(rootController),
                ShopPages.Tickets => new TicketsPageController(rootController),
                ShopPages.Pearls => new PearlsPageController(rootController),
                _ => throw new System.NotImplementedException(page.ToString()),
            };
        }
    }
}
