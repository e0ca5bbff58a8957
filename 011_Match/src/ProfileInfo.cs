using System;
using ProtoBuf;

namespace Match
{
    [ProtoContract]
	public class ProfileInfo : ICloneable
    {
		[Yuzu.YuzuMember]
        [ProtoMember(1)]
		public DateTime UpdatedTimeStamp;

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public ProfileInfo DeepClone()
		{
			return (ProfileInfo)MemberwiseClone();
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
