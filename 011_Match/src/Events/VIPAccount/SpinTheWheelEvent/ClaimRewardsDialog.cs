/*
 * Loads the spin-the-wheel reward dialog from the event folder with its "Show" animation, starting
 * the load in the constructor. The claim button only closes the dialog.
 */
using System.Collections.Generic;
using System.IO;
using Lime;
using Match.ScreensAndDialogs.SceneElements;

namespace Match.Events.VIPAccount.SpinTheWheelEvent
{
    public class ClaimRewardsDialog : AsyncDialog
    {
        public ClaimRewardsDialog(Event @event) : base(Path.Combine(@event.GetFolderPath(), "RewardDialog"), "Show")
        {
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            Root["BtnClaim"].Clicked += Close;

            yield break;
        }
    }
}
