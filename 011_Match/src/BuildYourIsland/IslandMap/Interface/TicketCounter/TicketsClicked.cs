using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.TicketCounter
{
	/// <summary>
	/// Click event of ticket counter
	/// </summary>
	public class TicketsClicked : BasicEventInstanced<TicketsClicked>
	{
	}
}
