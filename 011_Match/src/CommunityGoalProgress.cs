using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;

namespace Match
{
	[ProtoContract]
	public class CommunityGoalProgress : ICloneable
	{
		[YuzuMember, ProtoMember(1)]
		public int Goal;

		[YuzuMember, ProtoMember(2)]
		public string GoalName;

		[YuzuMember, ProtoMember(3)]
		public UnlockRange UnlockRange;

		[YuzuMember, ProtoMember(4)]
		public List<RewardList> Rewards = new List<RewardList>();
		
		[YuzuMember, ProtoMember(5)]
		public List<RewardList> PendingRewards = new List<RewardList>();

		[YuzuMember, ProtoMember(6)]
		public DateTime LastUpdateTime;

		[YuzuMember, ProtoMember(7)]
		public int LastSeenTotalContribution;

		[YuzuMember, ProtoMember(8)]
		public int TotalContribution;

		[YuzuMember, ProtoMember(9)]
		public int NotYetCommitedContribution;

		[YuzuMember, ProtoMember(10)]
		public List<int> StageContributions = new List<int>();
		
		[YuzuMember, ProtoMember(11)]
		public bool EndMessageShown;

		[YuzuMember, ProtoMember(12)]
		public PopupProgress PopupProgress = new PopupProgress();

		public int ProcessingContribution;

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			LastUpdateTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastUpdateTime);
		}

		public int PlayerContribution
		{
			get
			{
				var list = StageContributions;
				return list == null ? 0 : list.Sum();
			}
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public CommunityGoalProgress DeepClone()
		{
			var clone = (CommunityGoalProgress) MemberwiseClone();
			if (Rewards != null)
			{
				clone.Rewards = new List<RewardList>(Rewards.Count);
				foreach (var reward in Rewards)
				{
					clone.Rewards.Add(reward?.DeepClone());
				}
			}
			if (PendingRewards != null)
			{
				clone.PendingRewards = new List<RewardList>(PendingRewards.Count);
				foreach (var reward in PendingRewards)
				{
					clone.PendingRewards.Add(reward?.DeepClone());
				}
			}
			if (StageContributions != null)
			{
				clone.StageContributions = new List<int>(StageContributions.Count);
				foreach (var stageContribution in StageContributions)
				{
					clone.StageContributions.Add(stageContribution);
				}
			}
			clone.PopupProgress = PopupProgress?.DeepClone();
			return clone;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
