/*
 * Like a plain state switch, but a change plays a transition marker named From{old}To{new}. It
 * plays the plain state marker instead on the first switch or when instant is set, and in the
 * instant case the returned predicate is already complete. ForceState sets the state and runs the
 * plain marker without any check.
 */
using Lime;
using System;

namespace Match.BuildYourIsland.Animations
{
	public class TransitionStateAnimation<T> : BasicAnimation where T : struct
	{
		private T? state;

		public bool HasValue => state.HasValue;
		public T State => state.Value;

		public TransitionStateAnimation(Widget root) : this(root.Animations.Find("State")) { }
		public TransitionStateAnimation(Animation animation) : base(animation) { }

		public WaitPredicate SwitchState(T state, bool instant = false)
		{
			if (!this.state.Equals(state))
			{
				// For example, going from Closed to Open runs FromClosedToOpen.
				var stateId = instant || !this.state.HasValue ? state.ToString() : ($"From{this.state}To{state}");
				this.state = state;
				animation.Run(stateId);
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

		// Use it carefully. It prohibits state transition
		public void ForceState(T state)
		{
			this.state = state;
			animation.Run(state.ToString());
		}
	}

}
