/*
 * Manages one tab widget of the shop dialog for a Page. It forwards the tab button's click as the
 * Clicked event and shows or hides tags on the tab according to the page's current slots.
 * UpdateIcons reads Page.Slots again on every call, and nothing here reacts to slot changes, so
 * callers must call it to refresh the tab. ResourcesPageBookmark adds a counter of DailyOfferSlot
 * entries. TicketsPageBookmark adds an animated count of BasicOfferSlot entries and turns off the
 * video icon.
 */
using System;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Animations = Match.BuildYourIsland.Animations;
using Match.Events;
using Match.Shop.Resources;
using Match.Shop.Tickets;
using TravelMatch.Types.Components;

namespace Match.Shop
{
    public class Bookmark
    {
        public readonly Page Page;
        protected readonly Widget widget;
        protected readonly Button button;
        private readonly Widget rewardedVideoIcon;
        private readonly Widget infiniteLivesTag;
        private readonly Widget dealTag;
        /// <summary>
        /// Read once in the constructor, so a later change in Toolbox.InfiniteLivesPromoEnabled is
        /// not seen by an existing bookmark.
        /// </summary>
        private readonly bool isInfLivesPromoEnabled;
        public event Action Clicked;

        public Bookmark(Page page, Widget widget)
        {
            Page = page;
            this.widget = widget;
            button = widget.Find<Button>("BtnBookmark");
            // The null-conditional invoke makes a click with no subscribers do nothing.
            button.Clicked = () => Clicked?.Invoke();
            // The icon animation is chosen by the text of the page's PageType enum value, so the
            // scene needs an animation with that exact name.
            button["Icon"].RunAnimation(Page.PageType.ToString());
            rewardedVideoIcon = widget["BtnBookmark/Tags/VideoIcon"];
            infiniteLivesTag = widget["BtnBookmark/Tags/InfiniteLivesTag"];
            dealTag = widget["BtnBookmark/Tags/DealTag"];
            isInfLivesPromoEnabled = Toolbox.InfiniteLivesPromoEnabled();
        }

        public virtual void UpdateIcons()
        {
            UpdateRewardedVideoIcon();
            UpdateInfiniteLivesTag();
            UpdateDealTag();
            // The IconShift marker is set to "On" only when both the deal tag and the video icon
            // should show. Both conditions are checked again here, after the three updates above.
            button.RunAnimation(ShouldShowDealTag() && ShouldShowRewardedVideoIcon() ? "On" : "Off", "IconShift");
        }

        private void UpdateRewardedVideoIcon()
        {
            // Visible is set to true only on the show branch. Hiding is left to the "Hide"
            // animation, so Visible is never reset to false here.
            if (ShouldShowRewardedVideoIcon())
            {
                rewardedVideoIcon.Visible = true;
                rewardedVideoIcon.SwitchAnimation("Idle");
            }
            else
            {
                rewardedVideoIcon.SwitchAnimation("Hide");
            }
        }

        private void UpdateInfiniteLivesTag()
        {
            infiniteLivesTag.Visible = ShouldInfiniteLivesTag();
        }

        private void UpdateDealTag()
        {
            dealTag.Visible = ShouldShowDealTag();
        }

        /// <summary>
        /// True when any advertisement slot on the page has an ad ready for its location. A page
        /// with no such slots gives false.
        /// </summary>
        protected virtual bool ShouldShowRewardedVideoIcon()
        {
            return Page.Slots.OfType<IAdvertisementSlot>().Any(s => The.AdvertisementManager.IsAdvertisementReady(s.AdvertisementLocation));
        }

        private bool ShouldInfiniteLivesTag()
        {
            // Both conditions are needed: the promo flag cached at construction, and at least one
            // hard-purchase slot with a promo duration above zero.
            return isInfLivesPromoEnabled && Page.Slots.OfType<HardPurchaseSlot>().Any(s => s.InfiniteLivesPromoDurationForPurchase > 0);
        }

        private bool ShouldShowDealTag()
        {
            return Page.Slots.OfType<IShopDealSlot>().Any(s =>
                s.Deal.IsActive());
        }

        /// <summary>
        /// Mapping of the Tags animation: enabled and wasPreviousPage gives "Disable", enabled
        /// alone gives "Def", and disabled gives "Release", whatever wasPreviousPage is.
        /// </summary>
        public void ChangeClickability(bool enabled, bool wasPreviousPage)
        {
            widget["BtnBookmark"].Enabled = enabled;
            widget["BtnBookmark/Tags"].RunAnimation(enabled ? wasPreviousPage ? "Disable" : "Def" : "Release");
        }
    }
    
    public class ResourcesPageBookmark : Bookmark
    {
        private readonly Widget tradeCenterCounter;

        public ResourcesPageBookmark(Page page, Widget widget) : base(page, widget)
        {
            tradeCenterCounter = widget["CounterGroup"];
        }

        /// <summary>
        /// The base tags are refreshed first, then the trade-center counter.
        /// </summary>
        public override void UpdateIcons()
        {
            base.UpdateIcons();
            UpdateTradeCenterCounter();
        }

        private int GetTradeCenterCounterCount()
        {
            return Page.Slots.OfType<DailyOfferSlot>().Count();
        }

        /// <summary>
        /// For example, three DailyOfferSlot entries show the counter with 3, and zero entries hide
        /// it. When the count is zero, the count value is left unchanged.
        /// </summary>
        private void UpdateTradeCenterCounter()
        {
            var tradeCenterCounterCount = GetTradeCenterCounterCount();
            tradeCenterCounter.Visible = tradeCenterCounterCount > 0;
            if (tradeCenterCounterCount > 0)
            {
                // GetOrAdd attaches the CounterComponent the first time a positive count appears.
                tradeCenterCounter.Components.GetOrAdd<CounterComponent>().SetCount(tradeCenterCounterCount);
            }
        }
    }
    
    public class TicketsPageBookmark : Bookmark
    {
        private Animations.ShowHide offersCountShowHide;
        private CounterComponent offersCounter;

        /// <summary>
        /// The offers counter must already exist as a component on OffersCounterGroup, because Get
        /// is used here and not GetOrAdd.
        /// </summary>
        public TicketsPageBookmark(Page page, Widget widget) : base(page, widget)
        {
            var ticketsIconGroup = widget["TicketsIconGroup"];

            offersCountShowHide = new Animations.ShowHide(ticketsIconGroup.Animations.Find("OffersCountShowHide"));

            offersCounter = ticketsIconGroup["OffersCounterGroup"].Components.Get<CounterComponent>();

            // The first count is applied instantly, so no show or hide animation plays when the
            // bookmark is built.
            SetOffersCount(GetOffersCount(), true);
        }

        public override void UpdateIcons()
        {
            base.UpdateIcons();
            SetOffersCount(GetOffersCount());
        }

        /// <summary>
        /// With this override, the IconShift marker in the base UpdateIcons is always "Off" for
        /// this bookmark, because it needs both the deal tag and the video icon.
        /// </summary>
        protected override bool ShouldShowRewardedVideoIcon()
        {
            return false;
        }

        /// <summary>
        /// Returns the show or hide WaitPredicate so callers can wait for the animation to finish.
        /// When hiding, the counter keeps its last value.
        /// </summary>
        public WaitPredicate SetOffersCount(int count, bool instant = false)
        {
            if (count > 0)
            {
                offersCounter.SetCount(count);
                return offersCountShowHide.Show(instant);
            }

            return offersCountShowHide.Hide(instant);
        }

        private int GetOffersCount()
        {
            return Page.Slots.OfType<BasicOfferSlot>().Count();
        }
    }
}
