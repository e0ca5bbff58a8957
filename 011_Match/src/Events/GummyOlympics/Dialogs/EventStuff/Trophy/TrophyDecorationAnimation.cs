/*
 * Runs the "TrophyDecoration" animation at the marker spelled like the chosen Decoration value, so
 * enum names must match marker names.
 */
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.EventStuff.Trophy;

using BuildYourIsland.Animations;

public class TrophyDecorationAnimation : BasicAnimation
{
    public enum Decoration
    {
        None,
        TrophyRoomRing,
        TrophyRoomActive
    }
    
    public TrophyDecorationAnimation(Widget root) : base(root.Animations.Find("TrophyDecoration"))
    {
    }

    public void Show(Decoration decoration)
    {
        animation.Run(decoration.ToString());
    }
}
