using ProtoBuf;

namespace Match
{
	/// <summary>
	/// One player's score in a tournament's standings.
	/// </summary>
	[ProtoContract]
	public class ScoreRecord
	{
		[ProtoMember(1)]
		public long Score;

		[ProtoMember(2)]
		public bool LocalPlayer;
	}
}
