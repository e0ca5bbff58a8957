/*
 * Shop slot that pays coins for watching a rewarded ad at the shop coin-payout location. The
 * payout is fixed at construction from whether the player is a payer. Unlike the purchase slots,
 * InitializeTask does not wait for a base initialization: it plays one- or two-coin art, enqueues
 * a SlotClicked on the button and shows the slot at once.
 */
using Lime;
using Match.Advertisement;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;
using System.Collections.Generic;

namespace Match.Shop.Coins
{
    public class RewardedVideoSlot : BasicSlot, IShowHideSlot, IAdvertisementSlot
    {
        public readonly int RewardAmount;
        private EventQueue eventQueue;

        protected override string ScenePath => "Shell/UiScenes/Shop/CoinsFrame/SlotWatchVideo";

        public ShowHide ShowHideAni { get; private set; }

        public AdvertisementLocation AdvertisementLocation => AdvertisementLocation.ShopAdCoinPayout;

        public RewardedVideoSlot(EventQueue eventQueue)
        {
            this.eventQueue = eventQueue;
            // The amount is read once here; it does not change if the player becomes a payer while
            // the slot exists.
            RewardAmount = The.Progress.IsPayer() ? The.Config.ShopAdCoinPayoutAmountForPayers : The.Config.ShopAdCoinPayoutAmountForNonPayers;
        }

        protected override IEnumerator<object> InitializeTask()
        {
            Root.Id = "RewardedVideo";
            // Any amount other than 1 uses the two-coin art; for example, 5 still shows two coins.
            Root["CoinsGroup"].RunAnimation(RewardAmount == 1 ? "Coin" : "2Coins");
            Root["Btn"].Clicked += () =>
            {
                eventQueue.Enqueue(new SlotClicked<RewardedVideoSlot> { Value = this });
            };
            ShowHideAni = new ShowHide(Root);
            ShowHideAni.Show(true);
            yield break;
        }

        public Widget[] GetAnimatedWidgets()
        {
            // Returns the coin widgets that match the art chosen above: one for an amount of 1,
            // otherwise the two coins.
            return RewardAmount == 1 ? new[] { Root["CoinsGroup/Coin"] } : new Widget[] { Root["CoinsGroup/2Coins/Coin1"], Root["CoinsGroup/2Coins/Coin2"] };
        }

        public WaitPredicate RunRemoveAnimation() => Task.WaitForAnimation(Root.RunAnimation("Hide", "HideAni"));

    }
}
