/*
 * Persisted claim state of one reward branch: whether it was claimed and which ChestBonus rewards
 * it holds. DeepClone clones each reward, so a copy can change without touching the source.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.Events.TravelPass;

[ProtoContract]
[DeepCloneGenerator]
public class StageRewardProgress : ICloneable
{
	[YuzuMember]
	[ProtoMember(1)]
	public bool IsClaimed;
	[YuzuMember]
	[ProtoMember(2)]
	public List<ChestBonus> Rewards = new List<ChestBonus>();

	public StageRewardProgress DeepClone()
	{
		var clone = (StageRewardProgress)MemberwiseClone();
		clone.Rewards = Rewards?.ConvertAll(r => r?.DeepClone());
		return clone;
	}

	object ICloneable.Clone() => DeepClone();
}
