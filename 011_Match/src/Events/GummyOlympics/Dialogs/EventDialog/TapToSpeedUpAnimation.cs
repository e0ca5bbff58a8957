/*
 * Shows or hides the tap-to-speed-up hint with the root's "TapToSpeedUp" animation, returning a
 * predicate that completes when the animation ends.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class TapToSpeedUpAnimation : BasicAnimation
	{
		public TapToSpeedUpAnimation(Widget root)
			: base(root.Animations.Find("TapToSpeedUp"))
		{

		}
		
		public WaitPredicate Show()
		{
			animation.Run("Show");
			return animation.WaitForAnimation();
		}
		
		public WaitPredicate Hide()
		{
			animation.Run("Hide");
			return animation.WaitForAnimation();
		}
	}
}
