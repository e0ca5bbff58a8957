using System.CodeDom.Compiler;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars
{
    [ProtoContract]
    public class AvatarsProgress : System.ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public AvatarData UserAvatar = AvatarLibraryHelper.DefaultAvatarData;

        [YuzuMember]
        [ProtoMember(2)]
        public SortedSet<string> AvatarElementsSeen = new SortedSet<string>();

        [YuzuMember]
        [ProtoMember(3)]
        public SortedSet<AvatarElementData> AvatarElements = new SortedSet<AvatarElementData>();
        
        [YuzuMember]
        [ProtoMember(4)]
        public SortedSet<int> AvatarElementTypesSeen = new SortedSet<int>();

        [YuzuMember]
        [ProtoMember(5)]
        public bool HasHonoraryFrameBeenApplied = false;

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public AvatarsProgress DeepClone()
        {
            var copy = (AvatarsProgress)MemberwiseClone();
            copy.UserAvatar = UserAvatar?.DeepClone();
            if (AvatarElementsSeen != null)
            {
                copy.AvatarElementsSeen = new SortedSet<string>();
                foreach (var pair in AvatarElementsSeen)
                {
                    copy.AvatarElementsSeen.Add(pair);
                }
            }
            if (AvatarElements != null)
            {
                copy.AvatarElements = new SortedSet<AvatarElementData>();
                foreach (var pair in AvatarElements)
                {
                    copy.AvatarElements.Add(pair?.DeepClone());
                }
            }
            if (AvatarElementTypesSeen != null)
            {
                copy.AvatarElementTypesSeen = new SortedSet<int>();
                foreach (var pair in AvatarElementTypesSeen)
                {
                    copy.AvatarElementTypesSeen.Add(pair);
                }
            }
            return copy;
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object System.ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
