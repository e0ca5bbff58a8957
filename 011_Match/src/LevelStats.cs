/*
 * Per-level progress record persisted through Yuzu and protobuf attributes. It holds rating,
 * attempts, top score, two flags and an optional nested list of branch level records.
 */
using System;
using System.Collections.Generic;
using Yuzu;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class LevelStats : ICloneable, IDeepEquals<LevelStats>
	{
		[YuzuMember]
		[ProtoMember(1)]
		public int rating;

		[YuzuMember]
		[ProtoMember(2)]
		public int attempts;

		[YuzuMember]
		[ProtoMember(3)]
		public int topScore;

		[YuzuMember]
		[ProtoMember(4)]
		public List<LevelStats> BranchLevels;

		[YuzuMember]
		[ProtoMember(5)]
		public int BranchTopLevelAttempts;

		[YuzuMember]
		[ProtoMember(6)]
		public bool KeyTierAlreadyCompleted;

		[YuzuMember]
		[ProtoMember(7)]
		public bool Synchronized;

		public LevelStats DeepClone()
		{
			// Branch levels are cloned recursively into a new list, keeping null entries; a null
			// list stays null in the clone.
			var clone = (LevelStats)MemberwiseClone();
			if (BranchLevels != null) {
				clone.BranchLevels = new List<LevelStats>(BranchLevels.Count);
				foreach (var x in BranchLevels) {
					clone.BranchLevels.Add(x?.DeepClone());
				}
			}
			return clone;
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}


		public bool DeepEquals(LevelStats other)
		{
			// Compares every serialized field, and branch lists element by element through the
			// null-aware sequence check.
			return
				other != null &&
				EqualityComparer<int>.Default.Equals(rating, other.rating) && EqualityComparer<int>.Default.Equals(attempts, other.attempts) && EqualityComparer<int>.Default.Equals(topScore, other.topScore) && IEnumerableExtensions.SequenceEqualWithNullCheck(BranchLevels, other.BranchLevels) && EqualityComparer<int>.Default.Equals(BranchTopLevelAttempts, other.BranchTopLevelAttempts) && EqualityComparer<bool>.Default.Equals(KeyTierAlreadyCompleted, other.KeyTierAlreadyCompleted) && EqualityComparer<bool>.Default.Equals(Synchronized, other.Synchronized);
		}
	}
}
