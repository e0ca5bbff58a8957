/*
 * Resource building types, serialized with protobuf, with implicit values from None = 0 to
 * Generator = 9, so reordering the members changes stored values.
 */
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum ResourceBuildingType
	{
		[ProtoEnum]
		None = 0,
		[ProtoEnum]
		Science,
		[ProtoEnum]
		Industrial,
		[ProtoEnum]
		Art,
		[ProtoEnum]
		ResourceExchange,
		[ProtoEnum]
		Casino,
		[ProtoEnum]
		GreenGemFactory,
		[ProtoEnum]
		UnderMaintenance,
		[ProtoEnum]
		MemoryGame,
		[ProtoEnum]
		Generator
	}
}
