/*
 * Declares an event type for pearl counter clicks, with no data.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.PearlCounter
{
	public class PearlCounterClicked : BasicEventInstanced<PearlCounterClicked> { }
}
