/*
 * Tracks how a player's level attempts go over several windows: the current and previous session,
 * today and yesterday, a rolling list of wins per day capped at MaxDaysStored entries, win
 * streaks, and the times of the last win and the last fail. OnLevelPlayed is the entry point for
 * each played level. It feeds the daily counters, the session counters and, for levels that pass a
 * city and tier filter, the streak. Daily state rolls over lazily: every daily getter first calls
 * UpdateLevelsAttemptsToday, which compares the stored date with the time server's local date.
 * Session state rolls over only when ResetCurrentSessionStatistics is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;using Yuzu;
using ProtoBuf;


namespace Match
{
	/// <summary>
	/// This class save statistics about user attempts for the level. 
	/// </summary>
	[ProtoContract]
	public class LevelAttemptsStatistics : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public int LevelsCompletedCurrentSession;

		[YuzuMember]
		[ProtoMember(2)]
		public int LevelsAttemptsCurrentSession;

		[YuzuMember]
		[ProtoMember(3)]
		public int LevelsCompletedLastSession;

		[YuzuMember]
		[ProtoMember(4)]
		public int LevelsAttemptsLastSession;

		/// <summary>
		/// field is public only for test purposes
		/// </summary>
		[YuzuMember]
		[ProtoMember(5)]
		public int levelsCompletedYesterday;

		/// <summary>
		/// field is public only for test purposes
		/// </summary>
		[YuzuMember]
		[ProtoMember(6)]
		public int levelsAttemptsYesterday;

		/// <summary>
		/// field is public only for test purposes
		/// </summary>
		[YuzuMember]
		[ProtoMember(7)]
		public DateTime levelsCompletedTodayDate;

		/// <summary>
		/// field is public only for test purposes
		/// </summary>
		[YuzuMember]
		[ProtoMember(8)]
		public int levelsAttemptsToday;

		/// <summary>
		/// field is public only for test purposes
		/// </summary>
		[YuzuMember]
		[ProtoMember(9)]
		public int levelsCompletedToday;

		/// <summary>
		/// field is public only for test purposes
		/// </summary>
		[YuzuMember]
		[ProtoMember(10)]
		public List<int> levelsCompletedPerDay = new List<int>();

		/// <summary>
		/// Caps both the length of the per-day list and how many empty day buckets a single
		/// rollover appends.
		/// </summary>
		const int MaxDaysStored = 20;

		[YuzuMember]
		[ProtoMember(11)]
		public int LongestStreak = 0;

		[YuzuMember]
		[ProtoMember(12)]
		public int CurrentStreak = 0;


		[YuzuMember]
		[ProtoMember(13)]
		public ProtoDateTime LastWin = new ProtoDateTime();

		[YuzuMember]
		[ProtoMember(14)]
		public ProtoDateTime LastFail = new ProtoDateTime();

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			levelsCompletedTodayDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(levelsCompletedTodayDate);
		}

		/// <summary>
		/// Each of these getters rolls the daily counters forward before reading, so a read made
		/// after midnight returns the new day's values and not stale ones.
		/// </summary>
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
			// Copies the session counters into the last-session fields before zeroing them, so
			// calling this twice in a row leaves the last-session values at zero.
			LevelsCompletedLastSession = LevelsCompletedCurrentSession;
			LevelsAttemptsLastSession = LevelsAttemptsCurrentSession;
			LevelsCompletedCurrentSession = 0;
			LevelsAttemptsCurrentSession = 0;
		}

		public void IncreaseSessionLevelsAttempts(bool won)
		{
			if (won)
			{
				LevelsCompletedCurrentSession++;
			}

			LevelsAttemptsCurrentSession++;
		}

		/// <summary>
		/// Excludes the four listed cities, any tier of 3 or more, and two Sydney primary-level
		/// cases. For example, Sydney with 25 level entries and tier 1 returns false, as does tier
		/// -1 with a level below the level count.
		/// </summary>
		private bool NeedToUpdateLongestStreak(int level, int tier, City city, bool isSecondaryLevel = false)
		{
			var needToUpdate = true;

			
			if (city == City.BigBarrierReef || city == City.Everest || 
			    city == City.HardEverest || city == City.Yucatan)
			{
				needToUpdate = false;
			}

			
			else if (tier >= 3)
			{
				needToUpdate = false;
			}

			
			else if (city == City.Sydney && !isSecondaryLevel)
			{
				var progressSydneyCity = The.Progress.GetCityData(City.Sydney);
	
				
				var getRidOfLvl30 = progressSydneyCity.Levels.Count < 30 && tier == 1;
				
				
				var hardSequenceCompleted = level < progressSydneyCity.Levels.Count && tier == -1;
				if (getRidOfLvl30 || hardSequenceCompleted)
				{
					needToUpdate = false;
				}
			}

			return needToUpdate;
		}



		public void UpdateLongestStreak(bool won)
		{
			if (won)
			{
				CurrentStreak += 1;

				if (CurrentStreak > LongestStreak)
				{
					LongestStreak = CurrentStreak;
				}
			}
			else
			{
				// A counted loss breaks the streak, but LongestStreak keeps its best value.
				CurrentStreak = 0;
			}
		}

		private void UpdateLevelsAttemptsToday()
		{
			// Both dates are reduced to local calendar dates, so the day boundary follows the
			// device's time zone.
			var dateWhenAttemptsToday = levelsCompletedTodayDate.ToLocalTime().Date;
			var currentDate = TimeServer.GetTime(false).ToLocalTime().Date;
			if (dateWhenAttemptsToday != currentDate)
			{
				// Example: a stored Monday and a current Thursday give 3 days. Yesterday's
				// counters are then zeroed because the gap is not exactly one day, and three zero
				// buckets are appended. A gap of 30 days is capped at 20. If the stored date is
				// later than now, nothing is appended, but today's counters are still reset.
				var daysCount = Math.Min((int)(currentDate - dateWhenAttemptsToday).TotalDays, MaxDaysStored);
				if (daysCount == 1)
				{
					levelsCompletedYesterday = levelsCompletedToday;
					levelsAttemptsYesterday = levelsAttemptsToday;
				}
				else
				{
					levelsCompletedYesterday = 0;
					levelsAttemptsYesterday = 0;
				}

				levelsCompletedToday = 0;
				levelsAttemptsToday = 0;

				if(daysCount > 0)
				{
					levelsCompletedPerDay.AddRange(Enumerable.Repeat(0, daysCount));
				}
				
				// Drops the oldest buckets from the front so the newest MaxDaysStored days remain.
				if (levelsCompletedPerDay.Count > MaxDaysStored)
				{
					levelsCompletedPerDay.RemoveRange(0, levelsCompletedPerDay.Count - MaxDaysStored);
				}

				// Stores the full timestamp, which the next call reduces to a local date again.
				levelsCompletedTodayDate = TimeServer.GetTime(false);
			}
		}

		public void IncreaseLevelsAttemptsToday(bool won)
		{
			UpdateLevelsAttemptsToday();
			if (won)
			{
				levelsCompletedToday++;
				// The last list entry is today's bucket, and an empty list gets one before it is
				// incremented.
				if (levelsCompletedPerDay.Count == 0)
				{
					levelsCompletedPerDay.Add(0);
				}
				levelsCompletedPerDay[levelsCompletedPerDay.Count - 1]++;
			}
			levelsAttemptsToday++;
		}
		
		public int GetLevelsCompletedFor(int days)
		{
			UpdateLevelsAttemptsToday();
			// Sums the newest `days` buckets, today included. A value larger than Count sums the
			// whole list, and 0 gives 0.
			return levelsCompletedPerDay.TakeLast(days).Sum();
		}

		public int GetLevelsCompletedToday()
		{
			return GetLevelsCompletedAt(1);
		}

		public int GetLevelsCompletedYesterday() 
		{
			return GetLevelsCompletedAt(2);
		}

		public int GetLevelsCompletedAt(int day)
		{
			UpdateLevelsAttemptsToday();
			// The day index counts back from the newest bucket, so 1 is today and 2 is yesterday.
			// An index above Count yields 0.
			if (levelsCompletedPerDay.Count < day)
			{
				return 0;
			}

			return levelsCompletedPerDay[levelsCompletedPerDay.Count - day];
		}

		public void OnLevelPlayed(bool isWon, int level, int tier, City city, bool isSecondaryLevel = false)
		{
			// Daily and session counts are always updated, while the streak is updated only for
			// levels that pass the filter.
			IncreaseLevelsAttemptsToday(isWon);
			IncreaseSessionLevelsAttempts(isWon);
			
			if (NeedToUpdateLongestStreak(level, tier, city, isSecondaryLevel))
			{
				UpdateLongestStreak(isWon);
			}

			if (isWon)
			{
				LastWin = (ProtoDateTime)TimeServer.GetTime(false);
			}
			else
			{
				LastFail = (ProtoDateTime)TimeServer.GetTime(false);
			}
		}

		public LevelAttemptsStatistics DeepClone()
		{
			// MemberwiseClone shares the list and the two date objects with the original, so each
			// is replaced with a copy to keep the clone independent.
			var clone = (LevelAttemptsStatistics)MemberwiseClone();
			if (levelsCompletedPerDay != null)
			{
				clone.levelsCompletedPerDay = new List<int>(levelsCompletedPerDay);
			}
			if (LastWin != null)
			{
				clone.LastWin = (ProtoDateTime)LastWin.Clone();
			}
			if (LastFail != null)
			{
				clone.LastFail = (ProtoDateTime)LastFail.Clone();
			}
			return clone;
		}

		object ICloneable.Clone()
		{
			return DeepClone();
		}
	}
}
