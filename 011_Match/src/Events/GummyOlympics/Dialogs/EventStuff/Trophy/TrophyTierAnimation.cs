/*
 * Maps a cup and an extension count to a "TrophyTier" marker. SetState jumps to that marker, and
 * ShowUpgradeTo plays its "To" transition.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland.Animations;

public class TrophyTierAnimation : BasicAnimation
{
    public TrophyTierAnimation(Widget root) : base(root.Animations.Find("TrophyTier"))
    {
    }

    public void SetState(GummyOlympicsCup? cup, int extension)
    {
        animation.Run(GetMarker(cup, extension));
    }

    public WaitPredicate ShowUpgradeTo(GummyOlympicsCup? cup, int extension)
    {
        animation.Run("To" + GetMarker(cup, extension));
        return Lime.Task.WaitForAnimation(animation);
    }
    
    /// <summary>
    /// No cup gives None, and any positive extension gives Extra whatever the cup. Otherwise the
    /// marker is the cup's enum name. For example, extension 1 makes ShowUpgradeTo play ToExtra.
    /// </summary>
    private string GetMarker(GummyOlympicsCup? cup, int extension)
    {
        if (!cup.HasValue)
        {
            return "None";
        }

        if (extension > 0)
        {
            return "Extra";
        }

        return $"{cup}";
    }
}
