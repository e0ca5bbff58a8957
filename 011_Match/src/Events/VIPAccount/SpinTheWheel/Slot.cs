/*
 * Pairs a chest bonus with its rarity tier for one spin-the-wheel slot and puts both on a slot
 * widget. The rarity picks the widget's animation and the bonus fills its item template.
 */
using Lime;

namespace Match.Events.VIPAccount.SpinTheWheel
{
    public class Slot
    {
        public enum ItemRarity
        {
            Basic,
            Medium,
            Advanced,
            High,
            Premium,
        }

        public ChestBonus Bonus { get; }
        public readonly ItemRarity Rarity;

        public Slot(ChestBonus bonus, ItemRarity itemRarity)
        {
            Bonus = bonus;
            Rarity = itemRarity;

            // The fields are set before the check, but an Amount below 1, for example 0, still
            // makes construction throw. A null bonus also fails here.
            if (bonus.Amount < 1) {
                throw new System.ArgumentException("Amount should be greater than zero.");
            }
        }

        public void ApplyToWidget(Widget w)
        {
            // The rarity's enum name is the marker run on the "Rarity" animation; for example High
            // runs "High".
            w.RunAnimation(Rarity.ToString(), "Rarity");
            w["Item"].RunAnimation("CircleHidden", "Circle");
            RewardDialogs.RewardDialog.SetupRewardTemplate(w["Item"], Bonus);
        }
    }
}
