/*
 * The monument timed bonus is either Ready = 0 or on Cooldown.
 */
namespace Match.BuildYourIsland.IslandMap.MonumentsSummary
{
	public enum MonumentTimedBonusState
	{
		Ready = 0,
		Cooldown,
	}
}
