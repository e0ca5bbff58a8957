/*
 * Plain data carrier bundling a level's identity, outcome, loss count, rewards and claim-rewards
 * dialog.
 */
namespace Match
{
    public class LevelTrackerPayload
    {
        public int Level;
        public int SubLevel;
        public bool Won;
        public int LoseCount;
        public ScreensAndDialogs.Map.Rewards Rewards;
        public RewardDialogs.ClaimRewards ClaimRewardsDialog;
        public bool IsTopLevel;
    }
}
