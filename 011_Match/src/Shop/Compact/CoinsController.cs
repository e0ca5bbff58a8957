/*
 * Compact-shop controller for coins. It decides which coin pack slots to offer and animates the
 * gold counter. CreateSlots yields the pack at minPack and, if one exists, the next pack. Then it
 * yields the starter pack when that is offered and its coins plus current gold cover the need;
 * otherwise, when config allows, it yields a later pack that carries infinite lives.
 */
using Lime;
using Match.BuildYourIsland;
using Match.Shop.Coins;
using System.Collections.Generic;
using System.Linq;

namespace Match.Shop.Compact
{
    public class CoinsController : Controller
    {
        private int needCoins;
        private int minPack;

        public CoinsController(City city, int needCoins, int minPack, string attemptedPurchaseItemId) : base(city, attemptedPurchaseItemId)
        {
            this.needCoins = needCoins;
            this.minPack = minPack;
        }

        protected override IEnumerable<BasicSlot> CreateSlots()
        {
            yield return new Coins.CompactCoinsPackSlot(minPack, eventQueue);

            if (minPack < The.Config.ShopCoinPackAmounts.Length)
            {
                yield return new Coins.CompactCoinsPackSlot(minPack + 1, eventQueue)
                    ;
            }

            // For example, needing 1200 with 800 starter-pack coins and 500 gold gives 1300, so
            // the starter pack is offered.
            if (The.Progress.CanOfferStarterPackInShop() &&
                needCoins <= The.Config.StarterPackContents.Where(r => r.Type == ChestBonusType.Coins).Select(r => r.MinAmount).Sum() + The.Progress.Gold)
            {
                yield return new StarterPackSlot(eventQueue);
            }
            else
            {
                // These two flags only matter when the config is not set to always use three
                // slots.
                var firstPackWithInfinityLives = The.Config.GetInfiniteLivesDurationForCoinPack(minPack) > 0;
                var secondPackWithInfinityLives = The.Config.GetInfiniteLivesDurationForCoinPack(minPack + 1) > 0;
                // if (three slots mode is enabled) - which means coins scene have more expensive packs 
                // then if (there is no infinity lives in given pack) 
                if (The.Config.CompactShopSlotWithInfiniteLivesEnabled &&
                    (The.Config.CompactShopSlotWithInfiniteLivesAlwaysUse3Slots || (!firstPackWithInfinityLives && !secondPackWithInfinityLives)))
                {
                    // Scans from two packs above minPack and yields only the first pack with
                    // infinite lives, if there is one.
                    for (var i = minPack + 2; i < The.Config.ShopCoinPackAmounts.Length; i++)
                    {
                        if (The.Config.GetInfiniteLivesDurationForCoinPack(i) > 0)
                        {
                            // we show card with infinite lives
                            yield return new Coins.CompactCoinsPackSlot(i, eventQueue);
                            break;
                        }
                    }
                }
            }
        }

        protected override IEnumerator<object> FlyResourcesAni(HardPurchaseSlot slot)
        {
            // After a purchase, rolls the counter up to the new gold and waits until the roll
            // stops.
            dialog.ScoreUpdater.RollTo(The.Progress.Gold);
            yield return Task.WaitWhile(() => dialog.ScoreUpdater.Playing);
        }

        public override IEnumerator<object> InitializeTask()
        {
            // Sets the counter to the current gold before the base initialization saves its colour
            // and adds the slots.
            dialog.ScoreUpdater.Set(The.Progress.Gold, true, -1);
            dialog.Root.RunAnimation("Coins", "ResourceType");
            yield return base.InitializeTask();
        }
    }
}
