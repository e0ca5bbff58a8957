/*
 * Pairs the name of an animation that plays through with the name of its already-finished state.
 * It lets callers check whether a widget's current animation is either one. Show and Hide are
 * shared instances, created on first access.
 */
using System;
using Lime;

namespace Match.DecorativeEvents
{
	public class UIAnimation
	{
		public string Animation;

		public string ImmediateAnimation;

		/// <summary>
		/// Compares string values, so a widget at "Shown" counts as running the Show animation.
		/// </summary>
		public bool IsCurrentAnimation(Widget widget) => widget.CurrentAnimation == Animation || widget.CurrentAnimation == ImmediateAnimation;

		public static Lazy<UIAnimation> Show = new Lazy<UIAnimation>(() => {
			return new UIAnimation() {
				Animation = "Show",
				ImmediateAnimation = "Shown"
			};
		});

		public static Lazy<UIAnimation> Hide = new Lazy<UIAnimation>(() => {
			return new UIAnimation() {
				Animation = "Hide",
				ImmediateAnimation = "Hidden"
			};
		});
	}
}
