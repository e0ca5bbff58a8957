/*
 * Gameplay event carrying a MonumentStatueIAP, equal when the values are equal.
 */
using Match.BuildYourIsland.MonumentStatueIAP;

namespace Match.BuildYourIsland.IslandMap
{
	public class MonumentStatueIAPEnded : BasicGameplayEvent<MonumentStatueIAP.MonumentStatueIAP>
	{
	}
}
