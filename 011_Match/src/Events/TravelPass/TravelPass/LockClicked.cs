using Match.BuildYourIsland;

namespace Match.Events.TravelPass.TravelPass;

/// <summary>
/// Raised when a locked branch is tapped; IsPremium tells whether that branch is the premium one.
/// </summary>
public class LockClicked : BasicEvent
{
	public readonly bool IsPremium;

	public LockClicked(bool isPremium) => IsPremium = isPremium;
}
