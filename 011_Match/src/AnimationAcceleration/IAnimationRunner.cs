/*
 * Runs a marker animation on a widget, optionally by animation id, and reports the current speed.
 * TryRunAnimation returns a bool where RunAnimation returns the Animation.
 */
using Lime;

namespace Match.AnimationAcceleration
{
	public interface IAnimationRunner
	{
		Animation RunAnimation(Widget widget, string markerId, string animationId = null);
		bool TryRunAnimation(Widget widget, string markerId, string animationId = null);
		float CurrentAnimationSpeed { get; }
	}
}
