/*
 * Marker event type for options clicks, carrying no data.
 */
using Lime;

namespace Match.BuildYourIsland.IslandMap.Interface.Options
{
	public class OptionsClicked : BasicEventInstanced<OptionsClicked>
	{
	}
}
