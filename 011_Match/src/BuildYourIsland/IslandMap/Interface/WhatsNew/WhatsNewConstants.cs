using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.WhatsNew
{
	
	public class RevealClicked : BasicEventInstanced<RevealClicked>
	{ }

	public class ClaimClicked : BasicEventInstanced<ClaimClicked>
	{ }

	/// <summary> Reward slot was clicked. </summary>
	public class SlotClicked : BasicEvent<BasicSlot>
	{
	}

}
