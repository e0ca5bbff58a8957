/*
 * Base class that holds one Lime animation for derived state wrappers to drive.
 */
using Lime;

namespace Match.BuildYourIsland.Animations
{
	public abstract class BasicAnimation
	{
		protected Animation animation { get; }

		public BasicAnimation(Animation animation)
		{
			this.animation = animation;
		}
	}
}
