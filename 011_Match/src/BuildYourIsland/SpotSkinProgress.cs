using System;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.BuildYourIsland
{
	[ProtoContract]
	public class SpotSkinProgress : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public bool WasSeen;

		[YuzuMember]
		[ProtoMember(2)]
		public ProtoDateTime UnlockTime;

		[YuzuMember]
		[ProtoMember(3)]
		public bool WasNewSeen;

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public SpotSkinProgress DeepClone()
		{
			var other = (SpotSkinProgress)MemberwiseClone();
			if (UnlockTime != null) other.UnlockTime = (ProtoDateTime)UnlockTime.Clone();
			return other;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
