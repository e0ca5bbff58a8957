/*
 * Protobuf-stored building kinds; values are declared positions, so reordering changes saved data.
 */
using Yuzu;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum ResourceBuildingType
	{
		[ProtoEnum]
		None,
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
	}
}
