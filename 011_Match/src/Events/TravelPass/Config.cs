/*
 * Holds TravelPass settings with constructor defaults: empty stage and elite reward lists, an
 * ExtraMoves end-of-moves reward configured with 5, notify stages 10, 20 and 30, the unlock level
 * from BuildYourIslandUnlockManager, and one extra life. StageConfig holds one stage's points
 * threshold, free and premium reward lists, and a chest tier of 1 by default.
 */
using System.Collections.Generic;
using Match.BuildYourIsland;

namespace Match.Events.TravelPass;

public class Config
{
    public bool Enabled;
    public UnlockRange UnlockRange;
    public List<StageConfig> StageConfigs;
    public List<ChestBonusConfig> ElitePassRewards;
    public string UniqueId;
    public ChestBonusConfig EndOfMovesReward;
    public List<int> CollectYourRewardsNotifyStages;
    public int LevelsCompletedToUnlock;
    public int ExtraLives;

    public Config()
    {
        StageConfigs = new List<StageConfig>();
        ElitePassRewards = new List<ChestBonusConfig>();
        UniqueId = string.Empty;
        EndOfMovesReward = new ChestBonusConfig(ChestBonusType.ExtraMoves, 5);
        CollectYourRewardsNotifyStages = new List<int> { 10, 20, 30 };
        LevelsCompletedToUnlock = BuildYourIslandUnlockManager.TravelPassEventUnlockLevel;
        ExtraLives = 1;
    }
}

public class StageConfig
{
    public int Threshold;
    public List<ChestBonusConfig> FreeBranchRewards = new List<ChestBonusConfig>();
    public List<ChestBonusConfig> PremiumBranchRewards = new List<ChestBonusConfig>();
    public int ChestTier = 1;
}
