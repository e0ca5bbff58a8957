/*
 * Wraps one stage's reward progress together with its stage index and premium flag, and exposes
 * that progress's rewards and claimed state read-only.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match.Events.TravelPass;

public struct BranchEntry
{
    internal readonly StageRewardProgress progress;
    public readonly int StageIndex;
    public readonly bool IsPremium;

    public readonly IReadOnlyList<ChestBonus> Rewards => progress.Rewards;
    public readonly bool IsClaimed => progress.IsClaimed;
    /// <summary>
    /// Adds up Amount over the coin rewards only, so it is zero when the stage has no coin reward.
    /// </summary>
    public readonly int EoCCoinsReward => Rewards.Where(r => r.Type == ChestBonusType.Coins).Sum(r => r.Amount);

    public BranchEntry(StageRewardProgress progress, int stageIndex, bool isPremium)
    {
        this.progress = progress;
        StageIndex = stageIndex;
        IsPremium = isPremium;
    }
}
