/*
 * Base promo dialog with a hide-reminder checkbox. Each click on the checkbox flips a flag and
 * plays the Check or Uncheck animation. If the flag is set when the dialog closes, the current
 * server time goes into the subclass's PopupProgress.OmissionDate before the normal close.
 */
using Lime;

namespace Match
{
    public abstract class CommonPromoDialog : Dialog
    {
        private bool hideRemainder = false;

        protected abstract PopupProgress PopupProgress { get; }

        protected CommonPromoDialog(string path) : base(path, "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
        {
            Widget checkGroup = (Root)["HideReminderCheckGroup"];
            checkGroup.Visible = true;
            Widget check = checkGroup["Check"];
            checkGroup["BtnCheck"].Clicked = () =>
            {
                // Clicks are ignored while the check animation is still playing, so the flag and
                // the shown state cannot get out of step.
                if(check.DefaultAnimation.IsRunning)
                    return;

                hideRemainder = !hideRemainder;
                check.RunAnimation(hideRemainder ? "Check" : "Uncheck");
            };
        }

        public override void Close()
        {
            if (hideRemainder)
            {
                PopupProgress.OmissionDate = TimeServer.GetTime();
            }
            base.Close();
        }
    }
}
