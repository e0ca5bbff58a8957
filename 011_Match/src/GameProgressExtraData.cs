using System;
using ProtoBuf;

namespace Match
{
    [ProtoContract]
	public class GameProgressExtraData : ICloneable
    {
		[Yuzu.YuzuMember]
        [ProtoMember(1)]
		public int ServerProgressCheckSum;

		[Yuzu.YuzuMember]
        [ProtoMember(2)]
		public int LocalProgressCheckSum;

		[Yuzu.YuzuMember]
        [ProtoMember(3)]
		public int ServerProgressBrainCloudCheckSum;

		[Yuzu.YuzuMember]
        [ProtoMember(4)]
		public int LocalProgressBrainCloudCheckSum;

		[Yuzu.YuzuMember]
        [ProtoMember(5)]
		public ulong ServerProgressCheckSumXXHash64;

		[Yuzu.YuzuMember]
        [ProtoMember(6)]
		public ulong LocalProgressCheckSumXXHash64;

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public GameProgressExtraData DeepClone()
		{
			return (GameProgressExtraData)MemberwiseClone();
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
