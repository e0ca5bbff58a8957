/*
 * A dialog whose scene is loaded from the event's folder. Loading starts in the constructor, and
 * the dialog closes on either the OK button or the Android back button.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland.IslandMap
{
    public class InfographicsDialog : AsyncDialog
    {
        public InfographicsDialog(BuildYourIsland @event, bool showManually = false)
            : base($"{@event.GetFolderPath()}/InfographicsDialog", "Show", Layer.Dialog,
                showManually, DataTracking.PurchaseLocation.None, true, false)
        {
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            Root["BtnOk"].Clicked += Close;
            yield break;
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            // Close runs first, and then the base result is returned to the caller.
            return base.HandleAndroidBackButton();
        }
    }
}
