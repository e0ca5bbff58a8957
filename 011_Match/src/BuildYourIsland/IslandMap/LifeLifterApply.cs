/*
 * Event type with no members, based on BasicEventInstanced over itself.
 */
namespace Match.BuildYourIsland.IslandMap
{
	public class LifeLifterApply : BasicEventInstanced<LifeLifterApply>
	{
	}
}
