using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.BuildYourIsland
{
	[ProtoContract]
	public class NewSpecialOfferProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string Id;

		[YuzuMember]
		[ProtoMember(2)]
		public List<ChestBonus> Rewards;

		[YuzuMember]
		[ProtoMember(3)]
		public HashSet<string> PurchasedOfferIds = new HashSet<string>();

		[YuzuMember]
		[ProtoMember(4)]
		public UnlockRange UnlockRange;

		[YuzuMember]
		[ProtoMember(5)]
		public int Price;

		[YuzuMember]
		[ProtoMember(6)]
		public NewSpecialOfferConfig.PurchaseCurrency PurchaseType;

		[YuzuMember]
		[ProtoMember(7)]
		public PopupProgress PopupProgress = new PopupProgress();

		[YuzuMember]
		[ProtoMember(8)]
		public string IAPId;

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public NewSpecialOfferProgress DeepClone() {
			var other = (NewSpecialOfferProgress)MemberwiseClone();
			if (Rewards != null) {
				other.Rewards = new List<ChestBonus>(Rewards.Count);
				foreach (var i6 in Rewards)
					other.Rewards.Add(i6?.DeepClone());
			}
			if (PurchasedOfferIds != null) {
				other.PurchasedOfferIds = new HashSet<string>(PurchasedOfferIds.Count);
				foreach (var i7 in PurchasedOfferIds)
					other.PurchasedOfferIds.Add(i7);
			}
			other.PopupProgress = this.PopupProgress?.DeepClone();
			return other;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() {
			return DeepClone();
		}
	}
}
