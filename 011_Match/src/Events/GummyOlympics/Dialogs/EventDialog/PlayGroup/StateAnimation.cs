/*
 * Holds a play group's visual state and runs the marker named after it. Immediate calls add
 * "Stop", as in CompletedStop. CurrentState is set before the animation runs, so it reports the
 * target even mid-animation.
 */
using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup
{
	public class StateAnimation : BasicAnimation
	{
		public State CurrentState { get; private set; }
		public bool IsRunning => animation.IsRunning;
		
		public StateAnimation(Widget root) : base(root.Animations.Find("State")) { }

		public WaitPredicate SetState(State state, bool immediately)
		{
			CurrentState = state;
			animation.Run(immediately ? $"{state}Stop" : state.ToString());
			return Task.WaitForAnimation(animation);
		}
		
		public enum State
		{
			Block,
			Playable,
			ReadyToComplete,
			Complete,
			Completed,
			FinalCompleted,
			FirstTapToPlay,
			BackToCompleted
		}
	}
}
