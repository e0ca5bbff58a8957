using Lime;
using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>
/// Raised when a reward is tapped; carries the bubble target and the slot widget it belongs to.
/// </summary>
public class RewardClicked : BasicEvent
{
	public Match.Events.TravelPass.Bubble.BindTarget Target;
	public Widget Slot;
}
