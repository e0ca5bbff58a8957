/*
 * Two-state wrapper in which Enable and Disable run a transition marker, or the settled marker
 * when instant is set. They run it only when the state actually changes, and return a predicate
 * that waits on the animation, or one that has already completed when instant is set.
 */
using Lime;

namespace Match.BuildYourIsland.Animations
{
	public class EnableDisable : BasicAnimation
	{
		private bool? isEnabled;
		/// <summary>
		/// Reading this throws until Enable or Disable has been called at least once.
		/// </summary>
		public bool IsEnabled => isEnabled.Value;

		public EnableDisable(Animation animation) : base(animation) { }

		public WaitPredicate Enable(bool instant = false)
		{
			if (isEnabled != true)
			{
				isEnabled = true;
				animation.Run(instant ? "Enabled" : "Enable");
			}
			if (!instant)
			{
				return Task.WaitForAnimation(animation);
			}
			else
			{
				return TaskExtensions.CompletedPredicate;
			}
		}

		public WaitPredicate Disable(bool instant = false)
		{
			if (isEnabled != false)
			{
				isEnabled = false;
				animation.Run(instant ? "Disabled" : "Disable");
			}

			if (!instant)
			{
				return Task.WaitForAnimation(animation);
			}
			else
			{
				return TaskExtensions.CompletedPredicate;
			}
		}
	}
}
