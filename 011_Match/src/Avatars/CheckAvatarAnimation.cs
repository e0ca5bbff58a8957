/*
 * Extends ShowHide with ShowPurchase, which marks the view shown, runs that marker and returns a
 * wait for the animation.
 */
using Match.BuildYourIsland.Animations;
using Lime;

namespace Match.Avatars
{
    public class CheckAvatarAnimation: ShowHide
    {
        public CheckAvatarAnimation(Animation ani) : base(ani)
        {
            
        }
        
        public WaitPredicate ShowPurchase()
        {
            isShown = true;
            animation.Run("ShowPurchase");
            return Task.WaitForAnimation(animation);
        }
    }
}
