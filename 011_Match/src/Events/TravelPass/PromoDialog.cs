/*
 * Promotes the travel pass event with a countdown and records in IsAccepted whether OK was
 * pressed; the dialog closes itself when the event time runs out.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Tutorial;

namespace Match.Events.TravelPass;

public class PromoDialog : CommonPromoDialog
{
    private TravelPassEvent @event;

    public bool IsAccepted { get; private set; }

    protected override PopupProgress PopupProgress => @event.Progress.PopupProgress;

    private bool canExit = true;

    public PromoDialog(TravelPassEvent @event, bool showReminder) : base($"{@event.GetFolderPath()}/PromoDialog")
    {
        this.@event = @event;
        // On the first showing, the tutorial is marked shown and saved at once, and the close and
        // back buttons are disabled, so only OK or expiry closes the dialog.
        if (!TutorialType.TravelPassPromoTutorial.IsShown())
        {
            TutorialType.TravelPassPromoTutorial.SetAsShown(save: true);
            canExit = false;
            Root!["BtnClose"].Visible = false;
        }

        Root!["HideReminderCheckGroup"].Visible = showReminder;
        Root!["BtnClose"].Clicked = Close;
        Root!["BtnOk"].Clicked = () =>
        {
            IsAccepted = true;
            Close();
        };
        Root!.Tasks.Add(UpdateTimeTask).Advance(0);
    }

    protected override bool HandleAndroidBackButton()
    {
        if (canExit)
        {
            Close();
        }

        // True is returned even when closing is blocked, so the press is always consumed.
        return true;
    }

    private IEnumerator<object> UpdateTimeTask()
    {
        var timer = (IText)Root!["TimerText"];
        while (true)
        {
            var time = @event.GetTimeLeft();
            if (time <= TimeSpan.Zero)
            {
                timer.Text = Toolbox.GetFormattedTime(TimeSpan.Zero);
                Close();
                yield break;
            }

            timer.Text = Toolbox.GetFormattedTime(time);
            yield return null;
        }
        // ReSharper disable once IteratorNeverReturns
    }
}
