/*
 * Holds the saved state of one cascade event: its name, unlock range, thresholds, per-stage
 * rewards, score and display flags. It can be serialized through both Yuzu and protobuf, and the
 * protobuf tags must stay stable. Initialized carries no serialization attributes.
 */
using System;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using TravelMatch.Types;
using Yuzu;

namespace Match.Events
{
	[ProtoContract]
	public class CascadeEventProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string Name;

		[YuzuMember]
		[ProtoMember(2)]
		public UnlockRange UnlockRange;

		[YuzuMember]
		[ProtoMember(3)]
		public CascadeEventType Type;

		[YuzuMember]
		[ProtoMember(4)]
		public TimeSpan ElapsedTime;

		[YuzuMember]
		[ProtoMember(5)]
		public int Score;

		/// <summary>
		/// With OverwriteList set, protobuf-net replaces the array on deserialization rather than
		/// appending to it.
		/// </summary>
		[YuzuMember]
		[ProtoMember(6, OverwriteList = true)]
		public int[] Thresholds;

		[YuzuMember]
		[ProtoMember(7)]
		public List<RewardList> Rewards;

		[YuzuMember]
		[ProtoMember(8)]
		public PopupProgress PopupProgress;

		[YuzuMember]
		[ProtoMember(9)]
		public ItemKind CollectedMarble;

		/// <summary>
		/// This value starts at -1, below any zero-based reward index.
		/// </summary>
		[YuzuMember]
		[ProtoMember(10)]
		public int LastClaimedRewardNumber = -1;
		[YuzuMember]
		[ProtoMember(11)]
		public bool EndMessageShown;
		[YuzuMember]
		[ProtoMember(12)]
		public bool Completed;
		[YuzuMember]
		[ProtoMember(13)]
		public BadgeProgress BadgeProgress = new BadgeProgress();

		public bool Initialized;

		/// <summary>
		/// A valid progress needs exactly one reward list per threshold. For example, 12 thresholds
		/// require 12 RewardList entries.
		/// </summary>
		public bool IsValid() =>
			Name != null 
			&& !UnlockRange.IsDefault() 
			&& !Toolbox.IsNullOrEmpty(Thresholds)
			&& !Toolbox.IsNullOrEmpty(Rewards)
			&& Thresholds.Length == Rewards.Count;

		public CascadeEventProgress DeepClone()
		{
			// MemberwiseClone shares reference members, so the array, the list and the nested
			// progress objects are replaced with copies afterwards. A null RewardList entry stays
			// null in the copy.
			var clone = (CascadeEventProgress)MemberwiseClone();
			if (Thresholds != null)
			{
				clone.Thresholds = new int[Thresholds.Length];
				Thresholds.CopyTo(clone.Thresholds, 0);
			}
			if (Rewards != null)
			{
				clone.Rewards = new List<RewardList>(Rewards.Count);
				foreach (var reward in Rewards)
					clone.Rewards.Add(reward?.DeepClone());
			}
			clone.PopupProgress = PopupProgress?.DeepClone();
			clone.BadgeProgress = BadgeProgress?.DeepClone();
			return clone;
		}

		object ICloneable.Clone() => DeepClone();
	}
}
