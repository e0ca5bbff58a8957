/*
 * Cascade event types, serialized with protobuf, with explicit values 0 to 2.
 */
using ProtoBuf;

namespace Match.Events
{
	[ProtoContract]
	public enum CascadeEventType
	{
		Marbles = 0,
		Items = 1,
		LineBonuses = 2,
	}
}
