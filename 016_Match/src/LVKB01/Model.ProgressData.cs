/*
 * Protobuf-serialized player counters for the jackpot, games played, coins, jackpots won and win
 * streaks, plus star counts for each mission.
 */
using System.Collections.Generic;

namespace Match.LVKB01 {

	public partial class ModelNew {

		[ProtoBuf.ProtoContract]
		public class ProgressData {
			[ProtoBuf.ProtoMember(0)]
			public int CurrentJackpotValue;

			[ProtoBuf.ProtoMember(1)]
			public int GamesPlayedCount;

			[ProtoBuf.ProtoMember(2)]
			public int CoinsWonCount;

			[ProtoBuf.ProtoMember(3)]
			public int JackpotsWonCount;

			/// <summary>
			/// OverwriteList makes a loaded list replace these three default zeros rather than
			/// being added after them.
			/// </summary>
			[ProtoBuf.ProtoMember(4, OverwriteList = true)]
			public List<int> MissionStarCounts = new List<int> { 0, 0, 0 };

			[ProtoBuf.ProtoMember(5)]
			public int WonInARowTimesCount;
		}

	}
}
