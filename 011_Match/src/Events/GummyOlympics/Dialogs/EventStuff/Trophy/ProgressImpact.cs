/*
 * Plays the "ProgressImpact" animation from its Start marker and returns a predicate that waits
 * until it stops.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland.Animations;

public class ProgressImpact : BasicAnimation
{
    public ProgressImpact(Widget root) : base(root.Animations.Find("ProgressImpact"))
    {
    }

    public WaitPredicate Show()
    {
        animation.Run("Start");
        return Lime.Task.WaitForAnimation(animation);
    }
}
