/*
 * Tells whether a progress bar reward is single or multiple.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
	public enum RewardType
	{
		Single,
		Multiple
	}
}
