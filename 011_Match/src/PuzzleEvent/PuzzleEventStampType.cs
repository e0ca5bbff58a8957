/*
 * protobuf-net maps these stamp states by numeric value, which comes from declaration order, so
 * reordering changes stored data.
 */
using ProtoBuf;

namespace Match.PuzzleEvent
{
	[ProtoContract]
	public enum PuzzleEventStampType
	{
		[ProtoEnum]
		None,
		
		[ProtoEnum]
		Active,
		
		[ProtoEnum]
		Unfinished,
		
		[ProtoEnum]
		Completed
	}
}
