/*
 * Saved tournament progress, serialized by protobuf-net under the numbered ProtoMember tags, which
 * must stay stable for stored data to load. It exposes its times through the GameEventState
 * overrides and keeps the local player's score in the first score record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public class TournamentState : GameEventState
	{
		///<summary>
		///Серверное время активации данного турнира
		///</summary>
		[ProtoMember(1)]
		public DateTime ActivationTime;
		
		///<summary>
		///Серверное время завершения турника, DateTime(0) если еще не закончен
		///</summary>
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
			return this.ActivationTime;
		}
		
		public override DateTime GetCompletionTime()
		{
			return this.CompletionTime;
		}
		
		///<summary>
		///Обновить текущий счет
		///</summary>
		public void Store(long score)
		{
      // The first record is taken as the local player's, and the first Store call creates it.
      if (!ScoreRecords.Any())
      {
          ScoreRecords.Add(new ScoreRecord { Score = score, LocalPlayer = true });
      }
      else
      {
          ScoreRecords.First().Score = score;
      }
    }

    /// <summary>
    /// Starts a fresh tournament at the current server time, clearing scores, the level counter and
    /// the reward flags.
    /// </summary>
    public void Init()
    {
			ActivationTime = TimeServer.GetTime();
			CompletionTime = new DateTime(0);
			ScoreRecords = new List<ScoreRecord>();
			LastCompletedLevel = 0;
			CityCompletionRewardGiven = false;
			PendingReward = false;
		}
	}
}
