/*
 * Plays the Show or Hide marker of the FingerTap animation; each call returns a predicate that
 * waits until it ends.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class FingerTapAnimation : BasicAnimation
	{
		public FingerTapAnimation(Widget root) : base(root.Animations.Find("FingerTap")) { }

		public WaitPredicate Show()
		{
			animation.Run("Show");
			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate Hide()
		{
			animation.Run("Hide");
			return Task.WaitForAnimation(animation);
		}
	}
}
