/*
 * Tournament goal kinds serialized by protobuf-net, with values 0 to 4 in declaration order.
 */
using ProtoBuf;

namespace Match.Tournament
{
	[ProtoContract]
	public enum TournamentGoalType
	{
		[ProtoEnum]
		LineBomb,

		[ProtoEnum]
		AreaBomb,

		[ProtoEnum]
		Lightning,

		[ProtoEnum]
		Combination,
		
		[ProtoEnum]
		Level
	}
}
