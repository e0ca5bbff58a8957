/*
 * Plays the "Run" marker of a "NotEnoughTickets" animation, either found on a root widget or
 * passed in directly, and returns a predicate that waits for it to finish.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.BuildYourIsland.IslandMap.Interface.SidePanel
{
	public class NotEnoughTickets : BasicAnimation
	{
		public NotEnoughTickets(Animation animation)
			: base(animation)
		{
		}

		public NotEnoughTickets(Widget root)
			: base(root.Animations.Find("NotEnoughTickets"))
		{
		}

		public WaitPredicate Run()
		{
			animation.Run("Run");
			return Task.WaitForAnimation(animation);
		}
	}
}
