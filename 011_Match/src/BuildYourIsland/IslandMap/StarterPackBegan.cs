/*
 * Event type with no members, derived from BasicEventInstanced over itself.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public class StarterPackBegan : BasicEventInstanced<StarterPackBegan>
	{
	}
}
