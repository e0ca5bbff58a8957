/*
 * Secondary level statuses, serialized with protobuf, with explicit values 0 to 2.
 */
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum SecondaryLevelStatus
	{
		[ProtoEnum]
		Initial = 0,
		[ProtoEnum]
		Unlocked = 1,
		[ProtoEnum]
		Activated = 2
	}
}
