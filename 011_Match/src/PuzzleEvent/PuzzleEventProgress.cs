/*
 * Per-event saved state, written both by protobuf and Yuzu. The ProtoMember numbers are the stored
 * field tags, so changing them breaks reading existing data. The badge flag defaults to true.
 */
using System;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.PuzzleEvent
{
	[ProtoContract]
	public class PuzzleEventProgress
	{
		[YuzuMember, ProtoMember(1)]
		public bool NotificationShown { get; set; }

		[YuzuMember, ProtoMember(2)]
		public TimeSpan? SavedTime { get; set; }

		[YuzuMember, ProtoMember(3)]
		public bool ShouldShowIndicationBadge { get; set; } = true;
		
		[YuzuMember, ProtoMember(4)]
		public PuzzleEventStampType PreviousPuzzleStampType { get; set; }

		[YuzuMember, ProtoMember(5)]
		public ProtoDateTime PromoEndedTime { get; set; } = new ProtoDateTime();
	}
}
