/*
 * Shows the event's infographics scene, which closes on OK or the back button only after a
 * 0.7-second delay.
 */
using System.Collections.Generic;
namespace Match.Events.TravelPass;

public class InfographicsDialog : AsyncDialog
{
    private bool closeEnabled;

    public InfographicsDialog(TravelPassEvent @event) : base($"{@event.GetFolderPath()}/InfographicsDialog", "Show")
    {
        StartLoading();
    }

    protected override IEnumerator<object> InitializeTask()
    {
        Root!["BtnOk"].Clicked += () =>
        {
            if (closeEnabled)
            {
                Close();
            }
        };
        // Until this delay fires, both ways of closing are ignored.
        Root!.Tasks.Add(Lime.Task.Delay(0.7f, () => closeEnabled = true));
        yield break;
    }

    protected override bool HandleAndroidBackButton()
    {
        if (closeEnabled)
        {
            Close();
        }

        // The base result is returned whether or not the dialog closed.
        return base.HandleAndroidBackButton();
    }
}
