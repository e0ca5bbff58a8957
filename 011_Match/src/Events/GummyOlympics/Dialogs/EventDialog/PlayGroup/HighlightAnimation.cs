/*
 * Runs the highlight animation, choosing the ShowFinal or Show marker from the flag, and returns a
 * predicate waiting for its end.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class HighlightAnimation : BasicAnimation
	{
		public HighlightAnimation(Widget root) : base(root.Animations.Find("HighlightAnimation")) { }

		public WaitPredicate Play(bool isFinalAnimation)
		{
			animation.Run(isFinalAnimation ? "ShowFinal" : "Show");
			return Task.WaitForAnimation(animation);
		}
	}
}
