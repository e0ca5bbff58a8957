/*
 * Drives the "CheckMarkAnimation" animation. Each method runs one marker and returns a predicate
 * that callers can yield on until the animation stops.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland.Animations;

public class CheckMarkAnimation : BasicAnimation
{
    public CheckMarkAnimation(Widget root) : base(root.Animations.Find("CheckMarkAnimation"))
    {
    }

    public WaitPredicate Show(bool instant)
    {
        // An instant show jumps to the Shown marker instead of playing Show.
        animation.Run(instant ? "Shown" : "Show");
        return Lime.Task.WaitForAnimation(animation);
    }
    
    public WaitPredicate HideReward()
    {
        animation.Run("HideReward");
        return Lime.Task.WaitForAnimation(animation);
    }
    
    public WaitPredicate ShowReward()
    {
        animation.Run("ShowReward");
        return Lime.Task.WaitForAnimation(animation);
    }
}
