/*
 * Shows a reward dialog listing up to five chest rewards. It plays a "Get" animation matching the
 * count and fills numbered slots with clones of a hidden template. Voucher rewards and booster
 * rewards are drawn differently. The close button and the Android back button both end in Close,
 * which runs the caller's callback before the dialog closes.
 */
namespace Match
{
    using System;
    using System.Collections.Generic;
    using Lime;

    public class RandomReward : Dialog
    {
        private Action onClose;

        public RandomReward(List<ChestBonus> rewards, bool mega, Action onClose) : base("Shell/RandomReward", "Show", false)
        {
            this.onClose = onClose;
            Root["BtnOk"].Clicked = Close;
            // The cap keeps slot names within Reward01 to Reward05. With 7 rewards, count is 5 and
            // the last two rewards are not shown.
            int count = Math.Min(rewards.Count, 5);
            // With no rewards, no animation runs and the loop below adds nothing.
            if (count > 0)
            {
                Root["Rewards"].RunAnimation("Get" + count);
            }

            Root["IsMegaBox"].Visible = mega;

            var rewardTemplate = Root["RewardTemplate"];
            for (int i = 0; i < count; i++)
            {
                // Each slot gets its own clone so the template stays untouched, and each clone is
                // made visible explicitly.
                var reward = rewardTemplate.DeepCloneFast().AsWidget;
                reward.Visible = true;
                Root["Reward0" + (i + 1)].AddNode(reward);
                reward.CenterOnParent();

                // A voucher reward uses its own animation and label. Any other type selects a
                // booster animation named after the enum value.
                if (rewards[i].Type == ChestBonusType.Vouchers)
                {
                    reward.RunAnimation("TravelVouchers");
                    reward["VauchersValue"].Text = rewards[i].Amount.Localize();
                }
                else
                {
                    reward["BoosterType"].RunAnimation(rewards[i].Type.ToString());
                    reward["Counter"].Text = rewards[i].Amount.Localize();
                }                
            }
        }

        public override void Close()
        {
            // The callback runs before base.Close.
            onClose.SafeInvoke();
            base.Close();
        }

        /// <summary>
        /// Returning true reports the back press as handled after the dialog closes.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            Close();
            return true;
        }

    }
}
