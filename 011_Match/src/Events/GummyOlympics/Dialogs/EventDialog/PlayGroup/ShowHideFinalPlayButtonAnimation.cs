/*
 * Hides the final play button through the ShowHide animation; immediately jumps to the Hidden
 * marker instead of playing Hide.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class ShowHideFinalPlayButtonAnimation : BasicAnimation
	{
		public ShowHideFinalPlayButtonAnimation(Widget root) : base(root.Animations.Find("ShowHide")) { }

		public WaitPredicate Hide(bool immediately = false)
		{
			animation.Run(immediately ? "Hidden" : "Hide");
			return Task.WaitForAnimation(animation);
		}
	}
}
