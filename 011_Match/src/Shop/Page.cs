/*
 * Base class for a shop page. It builds the page's slots, loads them, moves them into a scroll
 * view, and refreshes them every frame. The required order is Initialize, then optionally
 * PreloadTask, then LoadAsyncTask. Slots exposes the pending list until the load finishes and the
 * scroll view's list afterwards. RemoveSlotTask animates a slot out together with a neighbouring
 * separator when the removal would leave separators badly placed. removingSlots keeps overlapping
 * removals from choosing the same separator. An orientation change switches the scroll direction
 * and stops removals still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.Shop.Tickets;
using RainbowDash;
using TravelMatch.Types;

namespace Match.Shop
{
    public abstract class Page
    {
        /// <summary>
        /// Default duration for the insert and remove animations.
        /// </summary>
        private const float CodeSlotAnimationTime = 0.0875f;
        /// <summary>
        /// Tag on removal tasks in Root.LateTasks, so OnOrientationChange can stop all of them at
        /// once.
        /// </summary>
        private static readonly object slotRemovingTaskTag = new object();
        public Frame Root;
        protected ShopDialog shopDialog;
        protected EventQueue eventQueue;
        protected SlotScrollView<BasicSlot> slotScrollView;
        private Task updateTask;
        private List<BasicSlot> loadingSlots;
        private bool isPreloaded;

        public abstract ShopPages PageType { get; }
        public abstract IEnumerable<Components.ResourceType> ResourceTypes { get; }
        protected abstract IEnumerable<BasicSlot> CreateSlots();

        /// <summary>
        /// Returns the pending list while loadingSlots is set. LoadAsyncTask nulls it, which
        /// switches this to the scroll view's slots.
        /// </summary>
        public IReadOnlyList<BasicSlot> Slots => loadingSlots as IReadOnlyList<BasicSlot> ?? slotScrollView.Slots;

        public Bookmark Bookmark => shopDialog.Bookmarks[PageType];

        /// <summary>
        /// Holds the ProductInfo of each hard-purchase slot on the page. LoadAsyncTask fills it,
        /// and RemoveSlotAndHardPurchaseData removes entries from it.
        /// </summary>
        public readonly List<OddsInfoDialog.ProductInfo> Odds = new List<OddsInfoDialog.ProductInfo>();

        protected readonly List<ShopOfferDataTrackingInfo> infoAboutIAPs = new List<ShopOfferDataTrackingInfo>();
        protected readonly List<ShopOfferDataTrackingInfo> infoAboutBoosters = new List<ShopOfferDataTrackingInfo>();
        protected readonly List<string> coinPackWithInfiniteLivesIds = new List<string>();
        /// <summary>
        /// Slots whose removal animation is running. They are skipped when looking for a separator
        /// to remove.
        /// </summary>
        private HashSet<BasicSlot> removingSlots = new HashSet<BasicSlot>();

        public Page(ShopDialog shop, EventQueue eventQueue)
        {
            shopDialog = shop;
            this.eventQueue = eventQueue;
        }

        protected virtual void Update()
        {
        }

        public virtual void Setup()
        {
        }

        public virtual void AddCheats(Section pageSection, Action cheatReopen)
        {
        }

        public void Initialize()
        {
            var shopSlots = CreateSlots().ToList();

            // The first InfinityLivesPromoSlot is dropped when the promo is off or no
            // hard-purchase slot offers a promo duration. A separator right after it is dropped
            // too, so [Promo, Separator, Coins] becomes [Coins]. If the promo slot is last, only
            // the promo slot is removed.
            if (!Toolbox.InfiniteLivesPromoEnabled() 
                || !shopSlots.OfType<HardPurchaseSlot>().Any(s => s.InfiniteLivesPromoDurationForPurchase > 0))
            {
                var infLivesPromoSlotIdx = shopSlots.FindIndex(s => s is InfinityLivesPromoSlot);
                if (infLivesPromoSlotIdx != -1)
                {
                    shopSlots.RemoveAt(infLivesPromoSlotIdx);
                    if (shopSlots.Count > infLivesPromoSlotIdx && shopSlots[infLivesPromoSlotIdx] is SeparatorSlot)
                    {
                        shopSlots.RemoveAt(infLivesPromoSlotIdx);
                    }
                }
            }

            loadingSlots = shopSlots;
        }

        public IEnumerator<object> PreloadTask()
        {
            // Preloading runs only once, so an earlier PreloadTask call makes the one inside
            // LoadAsyncTask finish right away.
            if (isPreloaded)
            {
                yield break;
            }

            yield return BasicSlot.LoadBatchAsyncTask(loadingSlots);
            isPreloaded = true;
        }

        public IEnumerator<object> LoadAsyncTask()
        {
            yield return PreloadTask();
            
            // CreateScrollView must come before the adds, because it creates both Root and
            // slotScrollView.
            shopDialog.OrientationChanged += OnOrientationChange;
            CreateScrollView();


            foreach (var slot in loadingSlots)
            {
                slotScrollView.Add(slot);
            }

            // Must come after the adds, so Slots and the Odds loop below read from the scroll
            // view.
            loadingSlots = null;

            foreach (var slot in Slots.OfType<HardPurchaseSlot>())
            {
                Odds.Add(slot.ProductInfo);
            }

            // The update task is advanced by zero time so its first pass sets visuals and deal
            // tags now instead of waiting for the next frame.
            updateTask.Advance(0);
        }

        public WaitPredicate ScrollTo(BasicSlot slot, bool instant = false)
        {
            return slotScrollView.ScrollTo(slot, instant);
        }

        /// <summary>
        /// The slot is hidden instantly before insertion and shown afterwards. A duration of zero
        /// or less shows it instantly without waiting.
        /// </summary>
        public IEnumerator<object> InsertSlotTask(int index, BasicSlot slot, float duration = CodeSlotAnimationTime)
        {
            var showableSlot = slot as IShowHideSlot;
            showableSlot?.ShowHideAni?.Hide(true);
            yield return slotScrollView.InsertSlotTask(index, slot, duration);

            if (showableSlot != null)
            {
                var predicate = showableSlot.ShowHideAni.Show(duration <= 0);

                if (duration > 0)
                {
                    yield return predicate;
                }
            }
        }

        public IEnumerator<object> RemoveSlotTask(BasicSlot slot, float duration = CodeSlotAnimationTime)
        {
            // Both directions are searched, and a separator after the slot is preferred. For [A,
            // Sep, X, Sep, B], removing X also removes the Sep after it, which leaves [A, Sep, B].
            var slotIdx = slotScrollView.IndexOf(slot);
            var prevSeparatorSlot = TryLocateSeparatorSlotForRemove(slotIdx, -1);
            var nextSeparatorSlot = TryLocateSeparatorSlotForRemove(slotIdx, +1);

            if (nextSeparatorSlot != null)
            {
                yield return TaskExtensions.RunParallel(
                    RemoveSlotAndHardPurchaseData(slot, duration),
                    RemoveSlotInternalTask(nextSeparatorSlot, duration)
                );
            }
            else if (prevSeparatorSlot != null)
            {
                yield return TaskExtensions.RunParallel(
                    RemoveSlotAndHardPurchaseData(slot, duration),
                    RemoveSlotInternalTask(prevSeparatorSlot, duration)
                );
            }
            else
            {
                yield return RemoveSlotAndHardPurchaseData(slot, duration);
            }
        }

        /// <summary>
        /// Returns the separator on the incrementDirection side only when the nearest slot on the
        /// opposite side, skipping slots being removed, is a separator or the list edge. For
        /// example, removing X from [X, Sep, B] with +1 returns that Sep, and the result is [B].
        /// Removing X from [Sep, X, C] returns null in both directions.
        /// </summary>
        private SeparatorSlot TryLocateSeparatorSlotForRemove(int slotIdx, int incrementDirection)
        {
            // Skip all removing slots.
            for (var i = slotIdx - incrementDirection; i >= 0 && i < Slots.Count; i -= incrementDirection)
            {
                var slot = Slots[i];
                if (!IsSlotRemoving(slot))
                {
                    if (slot is SeparatorSlot)
                    {
                        break;
                    }

                    return null;
                }
            }
            
            // Skip all removing slots and if we found remaining slot that is also a separator, then we return this separator.
            for (var i = slotIdx + incrementDirection; i >= 0 && i < Slots.Count; i += incrementDirection)
            {
                var slot = Slots[i];
                if (!IsSlotRemoving(slot))
                {
                    if (slot is SeparatorSlot sepSlot)
                    {
                        return sepSlot;
                    }
                    break;
                }
                
                // A separator that is already being removed ends the search, so a second removal
                // never takes it.
                if (slot is SeparatorSlot)
                {
                    break;
                }
            }

            return null;
        }

        private bool IsSlotRemoving(BasicSlot slot)
        {
            return removingSlots.Contains(slot);
        }

        /// <summary>
        /// Removing a hard-purchase slot also removes its odds entry. When the last odds entry goes
        /// and a promo slot remains, the promo slot is removed in parallel.
        /// </summary>
        private IEnumerator<object> RemoveSlotAndHardPurchaseData(BasicSlot slot, float duration)
        {
            if (slot is HardPurchaseSlot hardPurchaseSlot)
            {
                Odds.Remove(hardPurchaseSlot.ProductInfo);
                shopDialog.WheelOfFortuneBanner?.ChangePage(PageType);

                if (!Odds.Any() && Slots.OfType<InfinityLivesPromoSlot>().Any())
                {
                    yield return TaskExtensions.RunParallel(
                        RemoveSlotInternalTask(slot, duration),
                        RemoveSlotInternalTask(Slots.OfType<InfinityLivesPromoSlot>().First(), duration)
                    );

                    yield break;
                }
            }

            yield return RemoveSlotInternalTask(slot, duration);
        }

        private IEnumerator<object> RemoveSlotInternalTask(BasicSlot slot, float duration)
        {
            // The slot is marked first so separator searches started during its animation skip it.
            removingSlots.Add(slot);
            if (slot is IShowHideSlot showableSlot)
            {
                var predicate = showableSlot.ShowHideAni.Hide(duration <= 0);
                if (duration > 0)
                {
                    yield return predicate;
                }
            }

            // Note, Root-node must outlive its animations.
            var removeTask = Root.LateTasks.Add(slotScrollView.RemoveSlotTask(slot, duration), slotRemovingTaskTag);
            // Advanced by the current frame's delta so the removal starts in this frame.
            removeTask.Advance(Task.Current.Delta);

            while (!removeTask.Completed)
            {
                yield return null;
            }

            // The slot is disposed only after the scroll view removal has finished. It is then
            // unmarked.
            slot.Dispose();
            removingSlots.Remove(slot);
        }

        /// <summary>
        /// Runs every frame on Root.Tasks for the page's lifetime. It calls the subclass Update,
        /// refreshes updatable slots, and syncs each deal slot's DealTag. The discount text is
        /// written only while the deal is active.
        /// </summary>
        private IEnumerator<object> UpdateTask()
        {
            while (true)
            {
                Update();

                foreach (IUpdatableSlot s in Slots.OfType<IUpdatableSlot>())
                    s.UpdateVisuals();

                foreach (var slot in Slots.OfType<IShopDealSlot>())
                {
                    var isActiveDeal = slot.Deal.IsActive();

                    var dealTag = slot.Root["DealTag"];
                    if (isActiveDeal)
                    {
                        dealTag["Discount"].Text = slot.Deal.GetLocalizedString();
                    }

                    dealTag.Visible = isActiveDeal;
                }

                yield return null;
            }
        }

        private void OnOrientationChange()
        {
            slotScrollView.ScrollDirection = GetScrollDirection();
            // Removals still in progress are stopped by tag, because the layout changes direction.
            Root.LateTasks.StopByTag(slotRemovingTaskTag);
            updateTask.Advance(0);
        }

        private void CreateScrollView()
        {
            Root = shopDialog.MakeNewPageFrame(PageType);
            slotScrollView = new SlotScrollView<BasicSlot>(Root, GetScrollDirection());
            ((LinearLayout)slotScrollView.Content.Layout).Spacing = 7.0f;
            slotScrollView.CopyAnimatorsToContent(shopDialog.Root["FakeContentAnimator"]);
            updateTask = Root.Tasks.Add(UpdateTask);
        }

        private static ScrollDirection GetScrollDirection()
        {
            // Landscape scrolls horizontally and portrait scrolls vertically.
            return !The.Application.IsPortraitOrientation ? ScrollDirection.Horizontal : ScrollDirection.Vertical;
        }

        /// <summary>
        /// A null tracker is ignored. The three lists are protected and are only read here, not
        /// filled.
        /// </summary>
        public void TrackInfoAboutShopOffers(ShopOffersDataTracker dataTracker)
        {
            if (dataTracker == null)
            {
                return;
            }

            foreach (var info in infoAboutIAPs)
            {
                dataTracker.AddInfoAboutIAP(info);
            }
            
            foreach (var info in infoAboutBoosters)
            {
                dataTracker.AddInfoAboutBooster(info);
            }

            foreach (var coinPackWithInfiniteLivesId in coinPackWithInfiniteLivesIds)
            {
                dataTracker.AddInfoAboutCoinPackWithInfiniteLives(coinPackWithInfiniteLivesId);
            }
        }
    }
}
