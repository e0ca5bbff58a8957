/*
 * Holds the saved per-tournament progress, serialized with protobuf; the member numbers identify
 * fields in stored data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BFG;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class TournamentState : GameEventState
	{
		[ProtoMember(1)]
		public DateTime ActivationTime;

		[ProtoMember(2)]
		public DateTime CompletionTime;

		[ProtoMember(3)]
		public List<ScoreRecord> ScoreRecords = new List<ScoreRecord>();

		[ProtoMember(4)]
		public int LastCompletedLevel;

		[ProtoMember(5)]
		public bool CityCompletionRewardGiven;

		[ProtoMember(6)]
		public bool PendingReward;

		public override DateTime GetActivationTime()
		{
			return ActivationTime;
		}

		public override DateTime GetCompletionTime()
		{
			return CompletionTime;
		}

		/// <summary>
		/// Treats the first record as the local player's: it is created on the first call and
		/// overwritten on later calls.
		/// </summary>
		public void Store(long score)
		{
			if (!ScoreRecords.Any())
				ScoreRecords.Add(new ScoreRecord { Score = score, LocalPlayer = true });
			else
				ScoreRecords.First().Score = score;
		}

		/// <summary>
		/// Starts a new tournament at the current server time, clearing scores, level progress and
		/// both reward flags.
		/// </summary>
		public void Init()
		{
			ActivationTime = TimeServer.GetTime();
			CompletionTime = new DateTime();
			ScoreRecords = new List<ScoreRecord>();
			LastCompletedLevel = 0;
			CityCompletionRewardGiven = false;
			PendingReward = false;
		}
	}
}
