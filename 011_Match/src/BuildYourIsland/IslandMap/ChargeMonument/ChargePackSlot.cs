using System;
using Lime;

namespace Match.BuildYourIsland.IslandMap.ChargeMonument
{
    /// <summary>
    /// Used for working with ChargeMonument DialogWindow. Represents one slot (Pack) in such DialogWindow
    /// </summary>
    public class ChargePackSlot
    {
        /// <summary>
        /// Slot root widget
        /// </summary>
        public readonly Widget Root;

        /// <summary>
        /// Button inside of slot
        /// </summary>
        public Button Button => Root["BtnBuy"].AsButton;

        /// <summary>
        /// Reference to config of this slot
        /// </summary>
        public readonly MonumentStatueChargePackConfig Pack;

        /// <summary>
        /// Called when button is clicked 
        /// </summary>
        public Action Clicked;
        
        /// <summary>
        /// Animates the price text; also used by the tutorial to count the price down to zero.
        /// </summary>
        private ScoreUpdater scoreUpdater;

        public ChargePackSlot(Widget root, MonumentStatueChargePackConfig pack, MonumentStatueActivationType activationType)
        {
            Root = root;
            Pack = pack;

            // Make widget visible after init
            Root.Visible = true;

            // Run the marker of the activation type in the "MonumentType" animation
            Root.RunAnimation(activationType, "MonumentType");

            Widget price = Root["Price"];
            // Starts from 0 and is set to the real cost instantly, so no count-up is seen on open.
            scoreUpdater = new ScoreUpdater(price, 0,
                (int v) => { price.Text = $"<coins> </coins> {v}"; });
            scoreUpdater.Set(pack.Cost, immediate: true);
            switch (activationType)
            {
                case MonumentStatueActivationType.Active:
                    Root["Description"].AsIText.SetLocalizeArguments(Pack.ChargeUses.ToString());
                    break;
                // Any activation type other than Usage is shown as a duration in whole or
                // fractional days, e.g. 36 hours shows "1.5".
                case MonumentStatueActivationType.Passive:
                default:
                    Root["Description"].AsIText.SetLocalizeArguments(Pack.ChargeDuration.TotalDays.ToString());
                    break;
            }

            // Subscribe for clicked action
            Button.Clicked += () => Clicked?.Invoke();
        }

        public WaitPredicate RunNotEnoughAni()
        {
            return Task.WaitForAnimation(Root.RunAnimation("Run", "NotEnoughAni"));
        }

        public WaitPredicate RunTutorialFreeAni()
        {
            // Requires the slot layout to contain a "TutorialFree" animation with a "Countdown"
            // marker.
            var animation = Root.Animations.Find("TutorialFree");

            // The countdown takes exactly as long as the animation needs to go from the marker to
            // "CountUntilHere", so the price hits 0 in sync.
            float duration = (float)animation.CalcDurationForMarker("Countdown", "CountUntilHere");

            var marker = animation.Markers["Countdown"];
            Action countdownAction = null;
            countdownAction = () =>
            {
                scoreUpdater.Set(0, false, duration);
                // Unsubscribes itself so the countdown runs only once even if the animation is
                // replayed.
                animation.Markers["Countdown"].CustomAction -= countdownAction;
            };
            marker.CustomAction += countdownAction;

            animation.Run("Run");

            return Task.WaitForAnimation(animation);
        }
    }
}
