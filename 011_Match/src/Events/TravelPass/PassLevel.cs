/*
 * Protobuf-serializable travel pass tiers, declared in the order Free, Premium, Elite.
 */
using ProtoBuf;

namespace Match.Events.TravelPass
{
    [ProtoContract]
    public enum PassLevel
    {
        Free,
        Premium,
        Elite
    }
}
