using Lime;
using Match.BuildYourIsland.Animations;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>A state animation whose switch can be immediate (jumping to the state's marker).</summary>
public class StateAnimation<T> : TransitionStateAnimation<T> where T : struct
{
	public StateAnimation(Widget root) : base(root) { }

	public StateAnimation(Animation animation) : base(animation) { }

	public new WaitPredicate SwitchState(T state, bool immediately = false) => base.SwitchState(state, immediately);
}
