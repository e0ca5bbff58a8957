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

		/// <summary>The SDK's record also names the player and its place in the standings.</summary>
		public string UserName;
		public string UserId;
		public int Rank;
	}
}
