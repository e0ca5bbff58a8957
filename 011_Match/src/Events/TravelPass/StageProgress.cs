/*
 * Persisted state for one pass stage: its point threshold and its free and premium reward
 * branches. The config constructor copies the threshold and generates each branch's bonuses.
 * DeepClone clones both branches, so a copy's claim flags and rewards are separate from the
 * source's.
 */
using System;
using ProtoBuf;
using Yuzu;

namespace Match.Events.TravelPass;

[ProtoContract]
[DeepCloneGenerator]
public class StageProgress : ICloneable
{
	[YuzuMember]
	[ProtoMember(1)]
	public StageRewardProgress FreeBranch = new StageRewardProgress();

	[YuzuMember]
	[ProtoMember(2)]
	public StageRewardProgress PremiumBranch = new StageRewardProgress();

	[YuzuMember]
	[ProtoMember(3)]
	public int Threshold;

	/// <summary>
	/// Leaves Threshold at zero and both branches empty with no rewards. Serialisers can create
	/// instances through it.
	/// </summary>
	public StageProgress()
	{
	}

	public StageProgress(StageConfig stageConfig)
	{
		Threshold = stageConfig.Threshold;
		// Each branch gets bonuses generated from its own config reward list when the stage is
		// built.
		FreeBranch.Rewards = ChestBonusExtensions.GenerateBonuses(stageConfig.FreeBranchRewards);
		PremiumBranch.Rewards = ChestBonusExtensions.GenerateBonuses(stageConfig.PremiumBranchRewards);
	}

	public StageProgress DeepClone()
	{
		var clone = (StageProgress)MemberwiseClone();
		clone.FreeBranch = FreeBranch?.DeepClone();
		clone.PremiumBranch = PremiumBranch?.DeepClone();
		return clone;
	}

	object ICloneable.Clone() => DeepClone();
}
