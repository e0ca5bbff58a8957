using ProtoBuf;
using System;
using Yuzu;

namespace Match.BuildYourIsland
{
	[ProtoContract]
	public class SpotSkinRewardData : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string AreaId;

		[YuzuMember]
		[ProtoMember(2)]
		public string SpotId;

		[YuzuMember]
		[ProtoMember(3)]
		public string SkinId;

		[YuzuMember]
		[ProtoMember(4)]
		public string UpgradeId;

		[YuzuMember]
		[ProtoMember(5)]
		public string EffectId;

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public SpotSkinRewardData DeepClone()
		{
			var other = (SpotSkinRewardData)MemberwiseClone();
			return other;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}

	}

	[ProtoContract]
	public class MonumentStatueRewardData
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string StatueId;

	}
}
