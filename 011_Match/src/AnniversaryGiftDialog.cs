/*
 * Runs the anniversary gift dialog: the open button stops the jingle and plays "Open", and when
 * that animation stops the claim button group appears. When the default animation reaches its
 * "StartRewardAnim" marker, the reward slots are filled with clones of a detached template, one
 * per chest gift plus an optional passport slot. Tapping a reward plays its description. Only the
 * claim button closes the dialog, because the back button is swallowed. The closing flag makes
 * sure the onClose callback fires once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
    public class AnniversaryGiftDialog : Dialog
    {
        public delegate void CloseHandler(bool claimed);

        /// <summary>
        /// Receives claimed=true from the claim button; it is called before the dialog itself
        /// closes.
        /// </summary>
        CloseHandler onClose;
        /// <summary>
        /// Set on the first Close(bool), so later claim taps return early and do not call onClose
        /// again.
        /// </summary>
        bool closing = false;
        Widget rewardTemplate;

        public AnniversaryGiftDialog(List<ChestBonus> gifts, AnniversarySpecialGift specialGift, CloseHandler onClose) : base("Shell/BirthdayGift", "Show", Layer.Dialog)
        {
            this.onClose = onClose;
            ((IText)Root["Bubble"]["Text"]).OverflowMode = TextOverflowMode.ShrinkToFit;

            // The template is removed from the tree so it is not drawn in place, and it is made
            // visible so each clone starts out visible.
            rewardTemplate = Root["RewardTemplate"];
            rewardTemplate.Unlink();
            rewardTemplate.Visible = true;

            Root.DefaultAnimation.Markers["StartRewardAnim"].CustomAction = () => {
                RunGetAnimation(gifts, specialGift);
            };
            Root["OpenGiftButton"].Clicked += () => {
                // If the jingle is playing, it fades out over 0.5 before the opening animation
                // starts.
                var music = Root.TryFind<Audio>("PassportJingleShort");
                if (music != null && music.IsPlaying()) {
                    music.FadeTime = 0.5f;
                    music.Stop();
                }
                Root.RunAnimation("Open");
                Root.AnimationStopped += () => {
                    Root["BtnClaimGroup"].RunAnimation("Show");
                };
            };
            Root["BtnClaim"].Clicked = () => {
                // Turning off hit testing stops further taps on the claim button once claiming has
                // begun.
                Root["BtnClaim"].HitTestMethod = HitTestMethod.None;
                Close(true);
            };
        }

        private void RunGetAnimation(List<ChestBonus> gifts, AnniversarySpecialGift specialGift)
        {
            // The slot count includes one extra slot for a special gift. For example, 4 chest
            // gifts plus a special gift play "Get5". With no gifts at all, nothing is animated or
            // filled.
            var amount = specialGift == AnniversarySpecialGift.None ? gifts.Count : gifts.Count + 1;
            if (amount == 0)
                return;
            Root["Rewards"].RunAnimation($"Get{amount}");
            for (int i = 0; i < gifts.Count; i++) {
                SetupSlot(i, chestReward: gifts[i]); //Заполняем каждый слот наградой
            }
            // Only PassportBadge gets a special slot, and it goes right after the chest gifts, at
            // index gifts.Count.
            if (specialGift == AnniversarySpecialGift.PassportBadge) {
                SetupSlot(gifts.Count, specialReward: "Passport");
            }
        }

        private void SetupSlot(int slotIndex, ChestBonus chestReward = null, string specialReward = null, int value = -1)
        {
            // Slot names are one-based and two digits wide: index 0 maps to "Rewards/Reward01" and
            // index 9 to "Rewards/Reward10".
            var slot = Root[$"Rewards/Reward{slotIndex + 1:00}"];
            var t = rewardTemplate.DeepCloneFast<Widget>();
            if (chestReward != null) {
                Match.RewardDialogs.RewardDialog.SetupRewardTemplate(t, chestReward);
            } else if(specialReward != null) {
                t.RunAnimation(specialReward);
                if(value != -1)
                t["Value"].Text = value.Localize("N0");
            }
            // Clearing the slot first leaves exactly one reward clone in it.
            slot.Nodes.Clear();
            slot.AddNode(t);
            t.Position = slot.Size / 2;
            // The handler captures the chest type and amount, or the special name; amount is -1
            // when there is no chest reward.
            t["Button"].Clicked += () => {
                ShowDescription(chestReward?.Type, specialReward, chestReward?.Amount ?? -1);
            };
        }

        void ShowDescription(ChestBonusType? type, string specialType, int amount = -1)
        {
            // The animation name is the bonus type's name, then the special name, and "Shovel"
            // when both are null.
            var anim = type.HasValue ? type.ToString() : specialType ?? "Shovel"; 
            Root["DescriptionGroup"].TryRunAnimation(anim, null, 0);
            // Only timed bonus types with a known amount put that amount, formatted as hours and
            // minutes, into the description text.
            if (amount != -1 && type.HasValue)
                if (ChestBonus.IsTimedBonusType(type.Value))
                    ((IText)Root["DescriptionGroup/Text"]).SetLocalizeArguments(Toolbox.FormatHoursAndMinutes(amount));
        }

        public void Close(bool claimed)
        {
            if (closing)
                return;
            onClose?.Invoke(claimed);
            closing = true;
            Close();
        }

        /// <summary>
        /// Returns true without closing, so the back press is consumed and the dialog stays open.
        /// </summary>
        protected override bool HandleAndroidBackButton()
        {
            return true;
        }
    }
}
