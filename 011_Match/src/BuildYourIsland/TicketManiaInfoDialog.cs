/*
 * A dialog that shows the ticket mania duration in whole hours and closes through its OK button or
 * the Android back button. Input is locked while it shows.
 */
using System.Collections.Generic;
using Lime;

namespace Match.BuildYourIsland
{
    public class TicketManiaInfoDialog : AsyncDialog
    {
        System.TimeSpan duration;
        
        public TicketManiaInfoDialog(TicketMania.TicketMania @event, System.TimeSpan duration) :
            base($"{@event.GetFolderPath()}/InfoScreenDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
        {
            this.duration = duration;
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            ((IText)Root["Description"]).SetLocalizeArguments(((int)duration.TotalHours).ToString());
            Root.Find<Lime.Widget>("BtnOk").Clicked += Close;
            
            Root.Tasks.Add(LockWhileShowingTask);
            yield break;
        }

        protected override bool HandleAndroidBackButton()
        {
            Close();
            return base.HandleAndroidBackButton();
        }

        private IEnumerator<object> LockWhileShowingTask()
        {
            // The lock is held for as long as the task waits on Root and is released when the task
            // ends.
            using (new LockingFrame())
            {
                yield return Root;
            }
        }
    }
}
