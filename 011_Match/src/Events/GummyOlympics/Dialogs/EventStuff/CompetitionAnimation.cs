/*
 * Wraps the widget's "Competition" animation so a caller can jump it to the marker named after a
 * competition.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff;

using BuildYourIsland.Animations;

public class CompetitionAnimation : BasicAnimation
{
    public CompetitionAnimation(Widget root) : base(root.Animations.Find("Competition"))
    {
    }

    public void SetState(string competition)
    {
        animation.Run(competition);
    }
}
