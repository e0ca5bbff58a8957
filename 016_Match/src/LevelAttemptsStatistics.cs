/*
 * Counts levels played and won, both per session and per local calendar day, in fields serialized
 * by protobuf member number. Session counters move to the last-session fields only when
 * ResetCurrentSessionStatistics is called. Daily counters roll over lazily: each daily getter and
 * IncreaseLevelsAttemptsToday first runs UpdateLevelsAttemptsToday, which compares the stored date
 * with TimeServer's time. OnLevelPlayed updates both the daily and session counters.
 */
using ProtoBuf;
using System;

namespace Match
{
	[ProtoContract]
	public class LevelAttemptsStatistics
	{
		[ProtoMember(1)]
		public int LevelsCompletedCurrentSession;

		[ProtoMember(2)]
		public int LevelsAttemptsCurrentSession;

		[ProtoMember(3)]
		public int LevelsCompletedLastSession;

		[ProtoMember(4)]
		public int LevelsAttemptsLastSession;

		[ProtoMember(5)]
		public int levelsCompletedYesterday;

		[ProtoMember(6)]
		public int levelsAttemptsYesterday;

		[ProtoMember(7)]
		public DateTime levelsCompletedTodayDate;

		[ProtoMember(8)]
		public int levelsAttemptsToday;

		[ProtoMember(9)]
		public int levelsCompletedToday;

		public int LevelsCompletedYesterday
		{
			get
			{
				UpdateLevelsAttemptsToday();
				return levelsCompletedYesterday;
			}
		}

		public int LevelsAttemptsYesterday
		{
			get
			{
				UpdateLevelsAttemptsToday();
				return levelsAttemptsYesterday;
			}
		}

		public DateTime LevelsCompletedTodayDate
		{
			get
			{
				UpdateLevelsAttemptsToday();
				return levelsCompletedTodayDate;
			}
		}

		public int LevelsAttemptsToday
		{
			get
			{
				UpdateLevelsAttemptsToday();
				return levelsAttemptsToday;
			}
		}

		public int LevelsCompletedToday
		{
			get
			{
				UpdateLevelsAttemptsToday();
				return levelsCompletedToday;
			}
		}

		public void ResetCurrentSessionStatistics()
		{
			// Last-session values must be copied before the current ones are zeroed.
			LevelsCompletedLastSession = LevelsCompletedCurrentSession;
			LevelsAttemptsLastSession = LevelsAttemptsCurrentSession;
			LevelsCompletedCurrentSession = 0;
			LevelsAttemptsCurrentSession = 0;
		}	

		public void IncreaseSessionLevelsAttempts(bool won)
		{
			if (won) LevelsCompletedCurrentSession++;
			LevelsAttemptsCurrentSession++;
		}

		private void UpdateLevelsAttemptsToday()
		{
			// Compares local dates, so crossing local midnight resets even after minutes.
			var savedDate = this.levelsCompletedTodayDate.ToLocalTime().Date;
			var curDate = TimeServer.GetTime(false).ToLocalTime().Date;
			if (savedDate != curDate) {
				// Saved Monday, now Tuesday: today's counts become yesterday's. Saved Monday, now
				// Thursday, or clock moved backwards: yesterday becomes zero.
				if ((curDate - savedDate).Days == 1) {
					this.levelsCompletedYesterday = this.levelsCompletedToday;
					this.levelsAttemptsYesterday = this.levelsAttemptsToday;
				} else {
					this.levelsCompletedYesterday = 0;
					this.levelsAttemptsYesterday = 0;
				}
				this.levelsCompletedToday = 0;
				this.levelsAttemptsToday = 0;
				// Stores the full time; only its date part is compared later.
				this.levelsCompletedTodayDate = TimeServer.GetTime(false);
			}
		}

		public void IncreaseLevelsAttemptsToday(bool won)
		{
			// Rolls over first so the increment counts toward the current day.
			UpdateLevelsAttemptsToday();
			if (won) levelsCompletedToday++;
			levelsAttemptsToday++;
		}

		public void OnLevelPlayed(bool won)
		{
			IncreaseLevelsAttemptsToday(won);
			IncreaseSessionLevelsAttempts(won);
		}


	}
}
