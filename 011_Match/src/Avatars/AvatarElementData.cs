using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;

namespace Match.Avatars
{
    [ProtoContract]
    public class AvatarElementData : IComparable<AvatarElementData>, ICloneable
    {
        [YuzuMember]
        [ProtoMember(1)]
        public string Name;

        [YuzuMember]
        [ProtoMember(2)]
        public AvatarElementType Type;

        public string Id => $"{Name}.{Type}";

        public override int GetHashCode()
        {
            return HashCode.Combine(Name, Type);
        }

        public override bool Equals(object obj)
        {
            var other = obj as AvatarElementData;

            return other != null
                && EqualityComparer<string>.Default.Equals(Name, other.Name)
                && Type.Equals(other.Type);
        }

        public int CompareTo(AvatarElementData other)
        {
            if (other == null)
            {
                return 1;
            }

            int comparison = Comparer<Enum>.Default.Compare(Type, other.Type);
            if (comparison == 0)
            {
                comparison = Comparer<string>.Default.Compare(Name, other.Name);
            }
            return comparison;
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        public AvatarElementData DeepClone()
        {
            var copy = (AvatarElementData)MemberwiseClone();
            return copy;
        }

        [GeneratedCode("DeepCloneGenerator", "0.0.1")]
        object ICloneable.Clone()
        {
            return DeepClone();
        }
    }
}
