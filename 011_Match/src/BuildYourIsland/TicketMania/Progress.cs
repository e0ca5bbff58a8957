/*
 * Saved state of the ticket event, serialized by both Yuzu and protobuf-net. DeepClone copies
 * every field and gives the copy its own PopupProgress; the copy's stays null if the source's is
 * null.
 */
using System;
using ProtoBuf;
using Yuzu;

namespace Match.BuildYourIsland.TicketMania;

[ProtoContract]
public class Progress : ICloneable
{
	/// <summary>
	/// Each ProtoMember number keys its field in saved data, so changing or reusing a number breaks
	/// reading existing saves.
	/// </summary>
	[YuzuMember]
	[ProtoMember(1)]
	public UnlockRange UnlockRange;

	[YuzuMember]
	[ProtoMember(2)]
	public PopupProgress PopupProgress = new PopupProgress();

	[YuzuMember]
	[ProtoMember(3)]
	public int TotalCollectedTickets;

	[YuzuMember]
	[ProtoMember(4)]
	public int LevelsPlayed;

	[YuzuMember]
	[ProtoMember(5)]
	public bool IsActive;

	[YuzuMember]
	[ProtoMember(6)]
	public bool IsHardCoded;

	[YuzuMember]
	[ProtoMember(7)]
	public bool IsHardCodedCompleted;

	[YuzuMember]
	[ProtoMember(8)]
	public UnlockRange HardCodedGracePeriod;

	[YuzuMember]
	[ProtoMember(9)]
	public bool BypassLaunchRestriction;

	[YuzuMember]
	[ProtoMember(10)]
	public bool GoldenOfferPromoPending;

	[YuzuMember]
	[ProtoMember(11)]
	public bool EndingMessagePending;

	/// <summary>
	/// True only while the event is active in its hard-coded mode.
	/// </summary>
	public bool IsHardCodedActive => IsActive && IsHardCoded;

	public Progress DeepClone()
	{
		Progress obj = (Progress)MemberwiseClone();
		obj.PopupProgress = PopupProgress?.DeepClone();
		return obj;
	}

	object ICloneable.Clone()
	{
		return DeepClone();
	}
}
