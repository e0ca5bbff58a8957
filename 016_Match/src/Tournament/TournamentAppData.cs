/*
 * Tournament settings serialized by protobuf-net, where fields are identified by their ProtoMember
 * numbers.
 */
using ProtoBuf;

namespace Match.Tournament
{
	[ProtoContract]
	public class TournamentAppData
	{
		[ProtoMember(1)]
		public int CurrentConfig { get; set; }

		[ProtoMember(2)]
		public bool UseMachineName { get; set; }

		[ProtoMember(3)]
		public bool LinkRaveIdToName { get; set; }
	}
}
