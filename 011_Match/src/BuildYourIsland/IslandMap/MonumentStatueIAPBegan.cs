/*
 * Gameplay event carrying a MonumentStatueIAP value, compared by that value.
 */
using Match.BuildYourIsland.MonumentStatueIAP;

namespace Match.BuildYourIsland.IslandMap
{
	public class MonumentStatueIAPBegan : BasicGameplayEvent<MonumentStatueIAP.MonumentStatueIAP>
	{
	}
}
