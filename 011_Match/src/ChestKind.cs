/*
 * Protobuf-serializable chest tiers with explicit values, so Free at 3 sits numerically between
 * Gold and Diamond.
 */
using ProtoBuf;
using YuzuMemberAttribute = Yuzu.YuzuMemberAttribute;

namespace Match
{
    [ProtoContract]
    public enum ChestKind
    {
        [ProtoEnum]
        Bronze = 0,

        [ProtoEnum]
        Silver = 1,

        [ProtoEnum]
        Gold = 2,

        [ProtoEnum]
        Free = 3,

        [ProtoEnum]
        Diamond = 4,
    }
}
