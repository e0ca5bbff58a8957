/*
 * Protobuf-stored chest kinds; values are declared positions, so Free is 3 and Diamond 4.
 */
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum ChestKind
	{
		[ProtoEnum]
		Bronze,
		[ProtoEnum]
		Silver,
		[ProtoEnum]
		Gold,
		[ProtoEnum]
		Free,
		[ProtoEnum]
		Diamond
	}
}
