/*
 * Plays the FullProgressFX animation once and returns a predicate that waits for it; it is used
 * when a competition bar fills.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class FullProgressFXAnimation : BasicAnimation
	{
		public FullProgressFXAnimation(Widget root) : base(root.Animations.Find("FullProgressFX")) { }

		public WaitPredicate Play()
		{
			animation.Run("Play");
			return Task.WaitForAnimation(animation);
		}
	}
}
