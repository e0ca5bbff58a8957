using ProtoBuf;
using Yuzu;
using Lime;
using System;
using System.Collections.Generic;

namespace Match.BuildYourIsland
{
	[ProtoContract]
	public class SeasonalSpecialOfferProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public UnlockRange UnlockRange;

		[YuzuMember]
		[ProtoMember(2)]
		public bool IsActive;

		[YuzuMember]
		[ProtoMember(3)]
		public bool IsPurchased;

		[YuzuMember]
		[ProtoMember(4)]
		public string PackId;
		
		[YuzuMember]
		[ProtoMember(5)]
		public List<ChestBonus> Rewards = new List<ChestBonus>();

		[YuzuMember]
		[ProtoMember(6)]
		public PopupProgress PopupProgress = new PopupProgress();

		[YuzuMember]
		[ProtoMember(7)]
		public bool NeedShowBadgeTutorial = true;

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public SeasonalSpecialOfferProgress DeepClone()
		{
			var other = (SeasonalSpecialOfferProgress)MemberwiseClone();
			if (Rewards != null) {
				other.Rewards = new List<ChestBonus>(Rewards.Count);
				foreach (var i6 in Rewards)
					other.Rewards.Add(i6?.DeepClone());
			}
			other.PopupProgress = this.PopupProgress?.DeepClone();
			return other;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}


}
