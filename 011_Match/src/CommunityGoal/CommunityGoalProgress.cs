using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using ProtoBuf;
using Match.CommunityGoal;

namespace Match.CommunityGoal
{
	/// <summary>
	/// Wraps one reward list so that a list of lists can be serialized by protobuf, which can't
	/// hold nested lists directly.
	/// </summary>
	[ProtoContract]
	public class RewardList
	{
		[ProtoMember(1)]
		public List<ChestBonus> Value = new List<ChestBonus>();

		public static RewardList Create(List<ChestBonus> rewards)
		{
			return new RewardList { Value = rewards };
		}

		/// <summary>
		/// Wraps each inner list in order. The inner lists are referenced, not copied.
		/// </summary>
		public static List<RewardList> Create(IEnumerable<List<ChestBonus>> rewards)
		{
			return
				(from r in rewards select Create(r))
				.ToList();
		}
	}

	/// <summary>
	/// Saved state of a community goal. The ProtoMember numbers must stay stable, or stored saves
	/// will no longer load.
	/// </summary>
	[ProtoContract]
	public class CommunityGoalProgress
	{
		[ProtoMember(1)]
		public int Goal;

		[ProtoMember(2)]
		public string GoalName;

		[ProtoMember(3)]
		public UnlockRange UnlockRange;

		[ProtoMember(4)]
		public List<RewardList> Rewards = new List<RewardList>();

		[ProtoMember(5)]
		public List<RewardList> PendingRewards = new List<RewardList>();

		[ProtoMember(6)]
		public DateTime LastUpdateTime;

		[ProtoMember(7)]
		public int LastSeenTotalContribution;

		[ProtoMember(8)]
		public int TotalContribution;

		[ProtoMember(9)]
		public int NotYetCommitedContribution;

		[ProtoMember(10)]
		public List<int> StageContributions = new List<int>();

		[ProtoMember(11)]
		public bool EndMessageShown;

		/// <summary>
		/// To prevent user to lose collected progress need save it before server response
		/// Value that is sent to server and server ditn't respond yet.
		/// </summary>
		public int ProcessingContribution;

		/// <summary>
		/// Progress made by this player to reach goal
		/// </summary>
		public int PlayerContribution {
			get {
				// A null StageContributions list counts as 0. This sums the player's own
				// contributions across stages.
				return StageContributions?.Sum() ?? 0;
			}
		}
	}
}
