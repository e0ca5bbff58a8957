/*
 * Pairs an animation name with the name of its finished state, for playing a transition or jumping
 * straight to its end. Show and Hide are shared instances created on first use.
 */
using System;

namespace Match.DecorativeEventsLite;

public class UIAnimation
{
	public string Animation;
	public string ImmediateAnimation;

	public static Lazy<UIAnimation> Show = new Lazy<UIAnimation>(() => new UIAnimation
	{
		Animation = "Show",
		ImmediateAnimation = "Shown"
	});
	
	public static Lazy<UIAnimation> Hide = new Lazy<UIAnimation>(() => new UIAnimation
	{
		Animation = "Hide",
		ImmediateAnimation = "Hidden"
	});
}
