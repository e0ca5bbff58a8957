/*
 * Saved state of the VIP offer event, serialized by both ProtoBuf and Yuzu, whose member numbers
 * must stay fixed for stored data to load. DeepClone replaces the popup and badge progress with
 * their own DeepClone results, while UnlockRange and IsOfferShown are carried over by
 * MemberwiseClone alone.
 */
using System;
using ProtoBuf;
using Yuzu;

namespace Match.Events.VIPAccount.IAP
{
	[ProtoContract]
	public class Progress : ICloneable
	{
		[ProtoMember(1), YuzuMember]
		public UnlockRange UnlockRange;
		[ProtoMember(2), YuzuMember]
		public PopupProgress PopupProgress = new PopupProgress();
		[ProtoMember(3), YuzuMember]
		public BadgeProgress BadgeProgress = new BadgeProgress();
		[ProtoMember(4), YuzuMember]
		public bool IsOfferShown;

		public Progress DeepClone()
		{
			var clone = (Progress)MemberwiseClone();
			clone.PopupProgress = PopupProgress?.DeepClone();
			clone.BadgeProgress = BadgeProgress?.DeepClone();
			return clone;
		}

		object ICloneable.Clone() => DeepClone();
	}
}
