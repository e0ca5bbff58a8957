using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.Animations;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>The pass header: its button offers the premium pass while the pass is active and not yet bought.</summary>
public class PassGroup
{
	public enum State { Active, Activation, Premium }

	public Widget Root { get; }
	public StateAnimation<State> StateAni { get; }

	public PassGroup(Widget root, EventQueue eventQueue)
	{
		Root = root;
		StateAni = new StateAnimation<State>(Root);
		Root["BtnActivate"].Clicked += () => eventQueue.Enqueue(BasicEventInstanced<ActivateClicked>.Instance);
	}
}
