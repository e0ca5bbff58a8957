/*
 * Persisted Travel Pass state, stored through both Yuzu and protobuf attributes. The event flows
 * read and change this state. CompletedRewardsToClaim is applied and emptied when the event ends.
 * CollectYourRewardsNotifiedStages gains stage indices as reminders are shown. PopupProgress
 * supplies the promo popup's omission date. DeepClone copies each list and PopupProgress, so a
 * clone's collections can change without affecting the source.
 */
using System;
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.Events.TravelPass;

[ProtoContract]
[DeepCloneGenerator]
public class Progress : ICloneable
{
	[YuzuMember]
	[ProtoMember(1)]
	public bool IsActivated;

	[YuzuMember]
	[ProtoMember(2)]
	public string UniqueId = string.Empty;

	[YuzuMember]
	[ProtoMember(3)]
	public UnlockRange UnlockRange;

	[YuzuMember]
	[ProtoMember(4)]
	public PassLevel PassLevel;

	[YuzuMember]
	[ProtoMember(5)]
	public int StageIndex;

	[YuzuMember]
	[ProtoMember(6)]
	public int PassPoints;

	/// <summary>
	/// The ProtoMember numbers identify fields in saved protobuf data, so changing an existing
	/// number stops older saves from mapping onto it.
	/// </summary>
	[YuzuMember]
	[ProtoMember(7)]
	public List<StageProgress> StageProgresses = new List<StageProgress>();

	/// <summary>
	/// Rewards still owed. The end-of-event flow applies them, replaces the list with an empty one
	/// and saves.
	/// </summary>
	[YuzuMember]
	[ProtoMember(8)]
	public List<ChestBonus> CompletedRewardsToClaim = new List<ChestBonus>();

	[YuzuMember]
	[ProtoMember(9)]
	public int LastVisiblePoints;

	[YuzuMember]
	[ProtoMember(10)]
	public List<ChestBonus> ElitePassRewards;

	[YuzuMember]
	[ProtoMember(11)]
	public PopupProgress PopupProgress = new PopupProgress();

	/// <summary>
	/// Stage indices already used for a collect-your-rewards reminder. Entries are added as
	/// reminders are shown and are never removed.
	/// </summary>
	[YuzuMember]
	[ProtoMember(12)]
	public List<int> CollectYourRewardsNotifiedStages = new List<int>();

	[YuzuMember]
	[ProtoMember(13)]
	public int Version;

	/// <summary>
	/// Read by the event-ended map flow to decide whether the ending sequence shows.
	/// </summary>
	[YuzuMember]
	[ProtoMember(14)]
	public bool EndingPending;

	public Progress DeepClone()
	{
		// MemberwiseClone copies the value fields and references. Each collection below is then
		// replaced by a copy, and null members stay null.
		var clone = (Progress)MemberwiseClone();
		clone.StageProgresses = StageProgresses?.ConvertAll(s => s?.DeepClone());
		clone.CompletedRewardsToClaim = CompletedRewardsToClaim?.ConvertAll(r => r?.DeepClone());
		clone.ElitePassRewards = ElitePassRewards?.ConvertAll(r => r?.DeepClone());
		clone.PopupProgress = PopupProgress?.DeepClone();
		// Integers need no per-item clone, so a new list with the same values is enough.
		clone.CollectYourRewardsNotifiedStages = CollectYourRewardsNotifiedStages == null ? null : new List<int>(CollectYourRewardsNotifiedStages);
		return clone;
	}

	object ICloneable.Clone() => DeepClone();
}
