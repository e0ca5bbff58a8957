/*
 * Runs the root's Highlight animation at its On or Off marker when the flag changes. Both calls
 * return a predicate that waits for that animation, even when nothing was restarted.
 */
using Lime;

namespace Match.BuildYourIsland.Animations
{
	public class Highlight : BasicAnimation
	{
		private bool? isHighlightEnabled;
		public bool IsHighlightEnabled => isHighlightEnabled.Value;

		public Highlight(Widget root) : base(root.Animations.Find("Highlight")) { }

		public WaitPredicate EnableHighlight()
		{
			if (isHighlightEnabled != true)
			{
				isHighlightEnabled = true;
				animation.Run("On");
			}
			return Task.WaitForAnimation(animation);
		}

		public WaitPredicate DisableHighlight()
		{
			if (isHighlightEnabled != false)
			{
				isHighlightEnabled = false;
				animation.Run("Off");
			}
			return Task.WaitForAnimation(animation);
		}
	}
}
