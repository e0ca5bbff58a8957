/*
 * Shows a dialog that states the bet amount, lets the player confirm or cancel it, and offers a
 * tick box to hide this reminder. The tick state is kept on the dialog, so the confirm and cancel
 * callbacks, which receive the dialog, can read it.
 */
namespace Match.LVKB00
{
    using Lime;
    using System;

    public class BetReminder : Dialog
    {
        public bool HideReminderChecked { get; private set; }

        public BetReminder(int bet, Action<BetReminder> onConfirm, Action<BetReminder> onCancel)
            : base(
            "Game/Levels/LasVegas/BetReminder",
            "Show",
            Layer.Dialog,
            true,
            City.LasVegas,
            false,
            DataTracking.PurchaseLocation.None)
        {
            Root["Text"].Text = "You're betting <Coins> </Coins>{0}".Localize(bet);
            (Root["MinifyText"] as IText).OverflowMode = TextOverflowMode.Minify;

            var reminderGroup = (Widget)Root["HideReminderCheckGroup"];

            reminderGroup["BtnCheck"].Clicked = () =>
            {
                // The flag starts false, and each click flips it and then plays the matching
                // animation, so the check mark and the flag stay in step.
                this.HideReminderChecked = !this.HideReminderChecked;
                reminderGroup["Check"].RunAnimation(this.HideReminderChecked ? "Check" : "Uncheck");
            };

            Root["BtnOk"].Clicked = () =>
            {
                Close();
                onConfirm.SafeInvoke(this);
            };

            Root["BtnCancel"].Clicked = () =>
            {
                Close();
                onCancel.SafeInvoke(this);
            };
        }
    }
}
