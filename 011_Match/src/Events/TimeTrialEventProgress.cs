using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using ProtoBuf;
using Yuzu;
using TravelMatch.Types;

namespace Match.Events
{
	[ProtoContract]
	public class TimeTrialEventProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public PopupProgress PopupProgress = new PopupProgress();

		[YuzuMember]
		[ProtoMember(2)]
		public UnlockRange UnlockRange;

		[YuzuMember]
		[ProtoMember(3)]
		public LevelIdentity StartLevel;

		[YuzuMember]
		[ProtoMember(4)]
		public ProtoDateTime LastCompleteDate = new ProtoDateTime();

		[YuzuMember]
		[ProtoMember(5)]
		public bool IsActivationHandled;

		[YuzuMember]
		[ProtoMember(6)]
		public bool IsRewardClaimed;

		[YuzuMember]
		[ProtoMember(7)]
		public bool IsEndMessageShown;

		[YuzuMember]
		[ProtoMember(8)]
		public City? LastPlayedInCity;

		[YuzuMember]
		[ProtoMember(9)]
		public BadgeProgress BadgeProgress = new BadgeProgress();

		[YuzuMember]
		[ProtoMember(10)]
		public List<ChestBonus> PendingRewards = new List<ChestBonus>();

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public TimeTrialEventProgress DeepClone()
		{
			var clone = (TimeTrialEventProgress)MemberwiseClone();
			clone.PopupProgress = PopupProgress?.DeepClone();
			clone.StartLevel = StartLevel?.DeepClone();
			if (LastCompleteDate != null)
				clone.LastCompleteDate = (ProtoDateTime)LastCompleteDate.Clone();
			clone.BadgeProgress = BadgeProgress?.DeepClone();
			if (PendingRewards != null)
			{
				clone.PendingRewards = new List<ChestBonus>(PendingRewards.Count);
				foreach (var bonus in PendingRewards)
					clone.PendingRewards.Add(bonus?.DeepClone());
			}
			return clone;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() => DeepClone();
	}
}
