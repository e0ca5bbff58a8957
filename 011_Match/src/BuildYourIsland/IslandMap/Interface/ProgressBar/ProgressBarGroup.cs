/*
 * Declares two event types for progress bar clicks, with no data.
 */
namespace Match.BuildYourIsland.IslandMap.Interface.ProgressBar
{
    public class RewardClicked : BasicEventInstanced<RewardClicked> { }
    public class InfographicsClicked : BasicEventInstanced<InfographicsClicked> { }
}
