/*
 * Shop slot for one standard coin boost pack. PackNumber selects its product id, name,
 * infinite-lives duration, deal and rewards. InitializeTask waits for the base slot, writes the
 * summed coin amount, builds widgets for the non-coin rewards and sends a SlotClicked to the event
 * queue on any click. Badge visibility is refreshed with the visuals, and the reward layout
 * follows the current orientation.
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
    public class CoinsBoostPackSlot : HardPurchaseSlot, IShopDealSlot
    {
        /// <summary>
        /// Indexed by PackNumber together with Purchases.CoinsBoostPacksProductIds, so the two
        /// lists must stay in the same order.
        /// </summary>
        public static readonly string[] CoinBoostPacksNames = {
            "[16491]coinBoostPack 1",
            "[16492]coinBoostPack 2",
            "[16493]coinBoostPack 3",
            "[16494]coinBoostPack 4",
            "[16495]coinBoostPack 5",
            "[16496]coinBoostPack 6",
        };
        public readonly int PackNumber;

        private EventQueue eventQueue;

        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotCoinsPack";

        public override string ProductId => Purchases.CoinsBoostPacksProductIds[PackNumber];

        /// <summary>
        /// Packs past the sixth share the "Coins6" art key through the cap.
        /// </summary>
        public override OddsInfoDialog.ProductInfo ProductInfo => new OddsInfoDialog.ProductInfo(ProductId, CoinBoostPacksNames[PackNumber], $"Coins{Math.Min(PackNumber + 1, 6)}");

        public override int InfiniteLivesPromoDurationForPurchase => The.Config.GetCoinsBoostPackInfiniteLivesDuration(PackNumber);

        public ShopDeal Deal => The.Config.GetCoinsBoostPackDeal(PackNumber);

        public int RewardCount { get; private set; }

        public CoinsBoostPackSlot(int packNumber, EventQueue eventQueue)
        {
            this.PackNumber = packNumber;
            this.eventQueue = eventQueue;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            yield return base.InitializeTask();
            Root.Id = $"SlotCoinsBoostPack{PackNumber:00}";
            var rewards = The.Config.GetCoinsBoostPackReward(PackNumber);
            // Coin rewards are summed by MinAmount into one displayed number; for example, 300 and
            // 700 show as 1000.
            var rewAmount = rewards.Where(r => r.Type == ChestBonusType.Coins).Sum(c => c.MinAmount);
            var otherRewards = rewards.Where(r => !(r.Type == ChestBonusType.Coins)).ToList();
            Root["DescriptionText"].Text = rewAmount.ToString();
            Action clicked = () =>
            {
                eventQueue.Enqueue(new SlotClicked<CoinsBoostPackSlot> { Value = this });
            };
            // The button and the reward widgets share one handler, so every click path enqueues
            // the same event.
            Root["Btn"].Clicked += clicked;
            var rewardWidgets = Toolbox.SetupRewards(otherRewards, Root["Rewards"], _ => clicked());
            // This drives the "Get{RewardCount}" animation; for example, two extra rewards run
            // "Get2".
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
            // PackNumber is 0-based while the config values are 1-based.
            Root["BestValueGroup"].Visible = PackNumber + 1 == The.Config.CoinsBoostPacksBestValuePack;
            Root["MostPopularGroup"].Visible = PackNumber + 1 == The.Config.CoinsBoostPacksMostPopularPack;
        }

        private void SetRewardsCount()
        {

            // With zero extra rewards, no layout animation is played.
            if (RewardCount > 0)
            {
                var orientation = The.Application.IsPortraitOrientation ? "Portrait" : "Landscape";
                Root["Rewards"].RunAnimation($"Get{RewardCount}", orientation);
            }
        }

        protected override void OrientationApplied()
        {
            base.OrientationApplied();
            // Reapplies the reward layout after an orientation change.
            SetRewardsCount();
        }
    }
}
