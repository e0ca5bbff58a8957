/*
 * Grows or shrinks the bar through the Size animation. Instant calls jump to the Increased or
 * Reduced end markers, others play Increase or Reduce.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class SizeAnimation : BasicAnimation
	{
		public SizeAnimation(Widget root) : base(root.Animations.Find("Size")) { }

		public WaitPredicate Increase(bool instantly)
		{
			animation.Run(instantly ? "Increased" : "Increase");
			return Task.WaitForAnimation(animation);
		}
		
		public WaitPredicate Reduce(bool instantly)
		{
			animation.Run(instantly ? "Reduced" : "Reduce");
			return Task.WaitForAnimation(animation);
		}
	}
}
