/*
 * Saved state of the repurchase offer, serialized by both ProtoBuf and Yuzu. It holds the unlock
 * range, popup progress, first-show flag and the five reward lists stored by
 * TryActivateWithRewards, and the numbered members must keep their numbers for stored data to
 * load.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.Events.VIPAccount.RepurchaseIAP
{
	[ProtoContract]
	public class Progress : ICloneable
	{
		[ProtoMember(1), YuzuMember]
		public UnlockRange UnlockRange;
		[ProtoMember(2), YuzuMember]
		public PopupProgress PopupProgress = new PopupProgress();
		[ProtoMember(3), YuzuMember]
		public List<ChestBonusConfig> BasicRewards;
		[ProtoMember(4), YuzuMember]
		public List<ChestBonusConfig> MediumRewards;
		[ProtoMember(5), YuzuMember]
		public List<ChestBonusConfig> AdvancedRewards;
		[ProtoMember(6), YuzuMember]
		public List<ChestBonusConfig> HighRewards;
		[ProtoMember(7), YuzuMember]
		public List<ChestBonusConfig> PremiumRewards;
		[ProtoMember(8), YuzuMember]
		public bool IsOfferShown;

		/// <summary>
		/// Each reward list is rebuilt with ConvertAll over DeepClone of every entry, so the clone
		/// gets its own lists; null lists and null entries stay null. UnlockRange and IsOfferShown
		/// come across through MemberwiseClone alone.
		/// </summary>
		public Progress DeepClone()
		{
			var clone = (Progress)MemberwiseClone();
			clone.PopupProgress = PopupProgress?.DeepClone();
			clone.BasicRewards = BasicRewards?.ConvertAll(r => r?.DeepClone());
			clone.MediumRewards = MediumRewards?.ConvertAll(r => r?.DeepClone());
			clone.AdvancedRewards = AdvancedRewards?.ConvertAll(r => r?.DeepClone());
			clone.HighRewards = HighRewards?.ConvertAll(r => r?.DeepClone());
			clone.PremiumRewards = PremiumRewards?.ConvertAll(r => r?.DeepClone());
			return clone;
		}

		object ICloneable.Clone() => DeepClone();
	}
}
