/*
 * Shows a struct value through markers named by its ToString. SwitchState plays up to that marker
 * and returns a wait. ApplyState instead stops playback, jumps to the end frame of the marker and
 * applies the animators at that time at once. Both skip the work when the value is unchanged, and
 * a null state never counts as equal.
 */
using System;
using Lime;

namespace Match.BuildYourIsland.Animations
{
	public class SimpleStateAnimation<T> : BasicAnimation where T : struct
	{
		private T? state;

		public bool HasValue => state.HasValue;
		public T State => state.Value;

		public SimpleStateAnimation(Widget root) : this(root.Animations.Find("State")) { }
		public SimpleStateAnimation(Animation animation) : base(animation) { }

		public WaitPredicate SwitchState(T state)
		{
			if (!this.state.Equals(state))
			{
				this.state = state;
				animation.Run(state.ToString());
			}
			return Task.WaitForAnimation(animation);
		}

		public void ApplyState(T state)
		{
			if (!this.state.Equals(state))
			{
				this.state = state;
				var marker = animation.FindAnimationEndMarker(state.ToString());
				animation.IsRunning = false;
				animation.Frame = marker.Frame;
				animation.AnimationEngine.ApplyAnimatorsAndExecuteTriggers(animation, animation.Time, animation.Time, true);
			}
		}
	}
}
