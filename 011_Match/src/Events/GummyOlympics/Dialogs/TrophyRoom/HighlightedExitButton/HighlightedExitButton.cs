/*
 * Extends the shared exit button, which posts its clicks to the given event queue, with a
 * highlight animation read from the same root widget.
 */
using Match.BuildYourIsland;
using Match.Events.GummyOlympics.Dialogs.Common.ExitButton;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom.HighlightedExitButton
{
    public class HighlightedExitButton : ExitButton
    {
        public HighlightAnimation HighlightAnimation { get; }
        
        public HighlightedExitButton(Widget root, EventQueue eventQueue) : base(root, eventQueue)
        {
            HighlightAnimation = new HighlightAnimation(root);
        }
    }
}
