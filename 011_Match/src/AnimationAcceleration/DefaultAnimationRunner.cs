/*
 * Plain animation runner with a fixed speed of 1 that starts animations directly on the widget,
 * without tracking widgets or changing their speed.
 */
using Lime;

namespace Match.AnimationAcceleration;

public class DefaultAnimationRunner : IAnimationRunner
{
	public float CurrentAnimationSpeed => 1f;

	public Animation RunAnimation(Widget widget, string markerId, string animationId = null)
	{
		return widget.RunAnimation(markerId, animationId);
	}

	public bool TryRunAnimation(Widget widget, string markerId, string animationId = null)
	{
		return widget.TryRunAnimation(markerId, animationId);
	}
}
