/*
 * Wraps a stand's stage widget in a show/hide animation, so the intro can reveal the stage and
 * hide it again.
 */
using Lime;
using Yuzu;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom.TrophiesGroup
{
    public class StageGroup
    {
        public ShowHide ShowHideAni { get; }
        
        public StageGroup(Widget root)
        {
            ShowHideAni = new ShowHide(root);
        }
    }
}
