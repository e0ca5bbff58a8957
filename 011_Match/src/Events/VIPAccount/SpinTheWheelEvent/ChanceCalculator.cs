/*
 * Picks the rarity of the next spin-the-wheel reward. It starts from the root event's base chances
 * and lowers the chance of each rarity for every non-premium reward since the last premium one.
 * The amount taken off is moved to High and Premium, and after enough misses the pick becomes a
 * 50/50 split between those two.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Events.VIPAccount.SpinTheWheel;

namespace Match.Events.VIPAccount.SpinTheWheelEvent
{
    public class ChanceCalculator
    {
        private readonly SpinTheWheel.Event @event;

        public ChanceCalculator(SpinTheWheel.Event @event) =>
            this.@event = @event;

        /// <summary>
        /// A value in [0, 100) is matched against cumulative ranges. For example, with Basic 40,
        /// Medium 30 and Advanced 20 walked in that order, 75 falls in Advanced's [70, 90). If no
        /// range matches, Basic is returned.
        /// </summary>
        public Slot.ItemRarity GetNextRandomRarityType(System.Random random)
        {
            var chances = GetChances(@event.Progress.ReceivedRewards);
            var randomValue = Mathf.RandomFloat(random, 0, 100);
            var chanceSum = 0f;

            foreach (var chance in chances)
            {
                if (randomValue >= chanceSum && randomValue < chanceSum + chance.Value)
                {
                    return chance.Key;
                }

                chanceSum += chance.Value;
            }

            return Slot.ItemRarity.Basic;
        }

        public Dictionary<Slot.ItemRarity, float> GetChances(List<ChestBonus> receivedRewards)
        {
            var chance = @event.RootEvent.BaseChances;
            var receivedRewardsCopy = receivedRewards.ToList();
            var lostSum = 0f;

            // The walk goes from the newest reward back and stops at the first Premium one, so
            // only the misses since then count.
            for (var i = receivedRewardsCopy.Count - 1; i >= 0; i--)
            {
                var reward = receivedRewardsCopy[i];
                var rarity = GetRarityOfChestBonus(reward);
                if (rarity == Slot.ItemRarity.Premium)
                {
                    break;
                }

                lostSum += @event.Config.ChanceDropValue;
                chance[rarity] = Mathf.Max(0, chance[rarity] - @event.Config.ChanceDropValue);
            }

            // This is the number of non-premium rewards counted. For example, with a drop of 2 and
            // misses Basic, Medium, Basic, lostSum is 6, so 3 losses.
            var losesCount = lostSum / @event.Config.ChanceDropValue;
            if (losesCount >= @event.Config.MaxLoseCount)
            {
                return HighGuaranteedChances;
            }

            // Without the guarantee, the 6 from that example gives High and Premium 3 each.
            chance[Slot.ItemRarity.High] += lostSum / 2;
            chance[Slot.ItemRarity.Premium] += lostSum / 2;

            return chance;
        }

        /// <summary>
        /// This is the first rarity holding a bonus of the same type and amount. If none matches,
        /// FirstOrDefault yields a default pair whose Key is Basic.
        /// </summary>
        private Slot.ItemRarity GetRarityOfChestBonus(ChestBonus bonus) =>
            @event.Rewards.FirstOrDefault(bonuses => bonuses.Value.Any(b => b.Type == bonus.Type && b.Amount == bonus.Amount)).Key;

        private Dictionary<Slot.ItemRarity, float> HighGuaranteedChances => new Dictionary<Slot.ItemRarity, float>
        {
            { Slot.ItemRarity.Basic, 0 },
            { Slot.ItemRarity.Medium, 0 },
            { Slot.ItemRarity.Advanced, 0 },
            { Slot.ItemRarity.High, 50 },
            { Slot.ItemRarity.Premium, 50 },
        };
    }
}
