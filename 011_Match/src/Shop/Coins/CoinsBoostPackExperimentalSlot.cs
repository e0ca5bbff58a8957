/*
 * Shop slot for one coin boost pack from the experimental set. PackNumber indexes the product ids,
 * the names table and every config lookup. After the base slot loads, InitializeTask shows the
 * summed coin reward, builds widgets for the other rewards and routes clicks on the button or any
 * reward widget into the shared event queue as a SlotClicked. UpdateVisuals refreshes the
 * infinite-lives and best-value/most-popular badges, and the reward layout animation is replayed
 * whenever orientation is applied.
 */
using Lime;
using Match.Advertisement;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Shop.Coins
{
    public class CoinsBoostPackExperimentalSlot : HardPurchaseSlot, IShopDealSlot
    {
        /// <summary>
        /// Indexed by PackNumber alongside Purchases.CoinsBoostPacksExperimentalProductIds, so
        /// entry i names product i; here the list starts with a different entry than the standard
        /// pack table.
        /// </summary>
        public static readonly string[] CoinBoostPacksNames = {
            "[28680]coinBoostPack 7",
            "[16491]coinBoostPack 1",
            "[16492]coinBoostPack 2",
            "[16493]coinBoostPack 3",
            "[16494]coinBoostPack 4",
            "[16495]coinBoostPack 5",
            "[16496]coinBoostPack 6",
            "[28681]coinBoostPack 8",
        };
        public readonly int PackNumber;

        private EventQueue eventQueue;

        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotCoinsPack";

        public override string ProductId => Purchases.CoinsBoostPacksExperimentalProductIds[PackNumber];

        /// <summary>
        /// The art key is capped at 6, so PackNumber 7 still uses "Coins6".
        /// </summary>
        public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, CoinBoostPacksNames[PackNumber], $"Coins{Math.Min(PackNumber + 1, 6)}");

        public override int InfiniteLivesPromoDurationForPurchase => The.Config.GetCoinsBoostPackExperimentalInfiniteLivesDuration(PackNumber);

        public ShopDeal Deal => The.Config.GetCoinsBoostPackExperimentalDeal(PackNumber);

        public int RewardCount { get; private set; }

        public CoinsBoostPackExperimentalSlot(int packNumber, EventQueue eventQueue)
        {
            this.PackNumber = packNumber;
            this.eventQueue = eventQueue;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            yield return base.InitializeTask();
            // The id is zero-padded to two digits; pack 3 becomes "SlotCoinsBoostPack03".
            Root.Id = $"SlotCoinsBoostPack{PackNumber:00}";
            var rewards = The.Config.GetCoinsBoostPackExperimentalReward(PackNumber);
            // Only MinAmount counts, so two coin entries of 500 and 1000 display as 1500.
            var rewAmount = rewards.Where(r => r.Type == ChestBonusType.Coins).Sum(c => c.MinAmount);
            var otherRewards = rewards.Where(r => !(r.Type == ChestBonusType.Coins)).ToList();
            Root["DescriptionText"].Text = rewAmount.ToString();
            Action clicked = () =>
            {
                eventQueue.Enqueue(new SlotClicked<CoinsBoostPackExperimentalSlot> { Value = this });
            };
            Root["Btn"].Clicked += clicked;
            // Each non-coin reward widget forwards its click to the same handler, so tapping a
            // reward acts like tapping the buy button.
            var rewardWidgets = Toolbox.SetupRewards(otherRewards, Root["Rewards"], _ => clicked());
            // The number of widgets built chooses the "GetN" layout animation in SetRewardsCount.
            RewardCount = rewardWidgets.Count;
            SetRewardsCount();
        }

        public override void UpdateVisuals()
        {
            base.UpdateVisuals();
            UpdateAttractionBadges();
        }

        protected virtual void UpdateAttractionBadges()
        {
            Root["InfiniteLivesBadge"].Visible = InfiniteLivesPromoDurationForPurchase > 0;
            Root["InfiniteLivesBadge/EffectTime"].Text = Toolbox.GetFormattedTime(InfiniteLivesPromoDurationForPurchase);
            // Config stores 1-based pack numbers, hence the + 1.
            Root["BestValueGroup"].Visible = PackNumber + 1 == The.Config.CoinsBoostPacksBestValuePack;
            Root["MostPopularGroup"].Visible = PackNumber + 1 == The.Config.CoinsBoostPacksMostPopularPack;
        }

        private void SetRewardsCount()
        {

            // When a pack has no non-coin rewards, no layout animation is run.
            if (RewardCount > 0)
            {
                var orientation = The.Application.IsPortraitOrientation ? "Portrait" : "Landscape";
                Root["Rewards"].RunAnimation($"Get{RewardCount}", orientation);
            }
        }

        protected override void OrientationApplied()
        {
            base.OrientationApplied();
            // Runs again so the reward layout uses the marker for the new orientation.
            SetRewardsCount();
        }
    }
}
