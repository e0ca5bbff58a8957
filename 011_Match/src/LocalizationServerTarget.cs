/*
 * Localization server targets, serialized with protobuf, with Default = 0 and PC = 1.
 */
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum LocalizationServerTarget
	{
		[ProtoEnum]
		Default = 0,
		[ProtoEnum]
		PC = 1,
	}
}
