using ProtoBuf;
using Yuzu;
using Lime;
using System;

namespace Match.BuildYourIsland
{
	[ProtoContract]
	public class MonumentProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string StatueId;

		[YuzuMember]
		[ProtoMember(2)]
		public bool IsPurchased;

		[YuzuMember]
		[ProtoMember(3)]
		public ProtoDateTime CooldownEndTime = new ProtoDateTime();

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public MonumentProgress DeepClone()
		{
			var other = (MonumentProgress)MemberwiseClone();
			if (CooldownEndTime != null) other.CooldownEndTime = (ProtoDateTime)CooldownEndTime.Clone();
			return other;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
