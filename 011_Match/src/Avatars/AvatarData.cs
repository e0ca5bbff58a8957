using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars
{
    [ProtoContract]
    public class AvatarData : ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public AvatarElementData Portrait;

        [YuzuMember]
        [ProtoMember(2)]
        public AvatarElementData Frame;

        [YuzuMember]
        [ProtoMember(3)]
        public AvatarElementData Background;

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public AvatarData DeepClone()
        {
            var copy = (AvatarData)MemberwiseClone();
            copy.Portrait = Portrait?.DeepClone();
            copy.Frame = Frame?.DeepClone();
            copy.Background = Background?.DeepClone();
            return copy;
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
