/*
 * Shows a reward box filled with the given rewards. The constructor only stores its arguments, and
 * InitializeTask uses them once the scene is loaded to set the title, fill the slots and, for the
 * EoC tournament variant, apply its decoration. Closing, by button or back key, runs the optional
 * callback first.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match.RewardDialogs
{
    public class RandomReward : RewardDialog
    {
        private Action onClose;
        private string customTitle;
        private BoxType boxType;
        private List<ChestBonus> rewards;
        private bool eocTournament;

        protected override IEnumerator<object> InitializeTask()
        {
            // Base setup runs first so the scene is ready before its widgets are changed.
            yield return base.InitializeTask();

            var title = (Root["Title"] as IText);
            title.OverflowMode = TextOverflowMode.Ellipsis;

            Root["BtnOk"].Clicked = Close;

            if (!string.IsNullOrEmpty(customTitle))
            {
                Root["Title"].Text = customTitle;
            }

            // Descriptions are on and tap-to-open is off, so the rewards open right away.
            SetupRewards(Root, rewards, boxType, true, false, eocTournament);

            // The EoC variant hides the standard box group and shows its own box, cup and
            // fireworks instead.
            if (eocTournament)
            {
                Toolbox.ApplyEoCTournamentDecoration(Root);
                Root["EoCTournamentBoxGroup"].Visible = true;
                Root["EoCTournamentCupGroup"].Visible = true;
                Root["Dialog/BoxGroup"].Visible = false;

                Root["FireworksGroup"].Visible = true;
                Root["FireworksGroup"].RunAnimation("Start");
            }
        }

        public RandomReward(
            List<ChestBonus> rewards, 
            BoxType boxType, 
            string customTitle = null, 
            Action onClose = null, 
            bool eocTournament = false) : base(
                "Shell/RandomReward",
                "Show")
        {
            this.onClose = onClose;
            this.customTitle = customTitle;
            this.rewards = rewards;
            this.boxType = boxType;
            this.eocTournament = eocTournament;
        }

        public override void Close()
        {
            // The callback runs before the dialog itself closes.
            onClose.SafeInvoke();
            base.Close();
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return true;
        }
    }
}
