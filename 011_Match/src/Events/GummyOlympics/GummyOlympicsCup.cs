/*
 * Cups serialized with protobuf, with explicit values Bronze 0, Silver 1 and Gold 2.
 */
using ProtoBuf;

namespace Match.Events.GummyOlympics
{
	[ProtoContract]
	public enum GummyOlympicsCup
	{
		[ProtoEnum] Bronze = 0,
		[ProtoEnum] Silver = 1,
		[ProtoEnum] Gold = 2
	}
}
