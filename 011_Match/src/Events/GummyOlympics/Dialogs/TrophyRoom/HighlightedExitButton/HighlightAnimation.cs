/*
 * Drives the widget's Highlight animation. Show plays its Show marker and Reset goes back to Def;
 * each returns a predicate that completes when that run ends, so a caller can wait on it or ignore
 * it.
 */
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Events.GummyOlympics.Dialogs.TrophyRoom.HighlightedExitButton
{
    public class HighlightAnimation : BasicAnimation
    {
        public HighlightAnimation(Widget root) : base(root.Animations.Find("Highlight"))
        {
                
        }

        public WaitPredicate Show()
        {
            animation.Run("Show");
            
            return Lime.Task.WaitForAnimation(animation);
        }
        
        public WaitPredicate Reset()
        {
            animation.Run("Def");
            
            return Lime.Task.WaitForAnimation(animation);
        }
    }
}
