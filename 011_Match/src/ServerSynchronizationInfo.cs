using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;

namespace Match
{
    [ProtoContract]
    public class ServerSynchronizationInfo : ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public long Timestamp;

        [YuzuMember]
        [ProtoMember(2)]
        public ulong Checksum;

        [YuzuMember]
        [ProtoMember(3)]
        public string Platform;

        [YuzuMember]
        [ProtoMember(4)]
        public string ClientVersion;

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public ServerSynchronizationInfo DeepClone()
        {
            return (ServerSynchronizationInfo)MemberwiseClone();
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
