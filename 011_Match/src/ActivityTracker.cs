/*
 * Keeps a rolling count of activity per local calendar day, at most 28 days deep. Entries holds
 * one counter per day, oldest first, and its last element belongs to the day of LastUpdateDate.
 * IncreaseCount pads Entries with zeros for the days that have passed, trims the oldest, then
 * increments the last slot. CountFor only reads, and leaves out the elapsed days that have no
 * entry yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;

namespace Match
{
	[ProtoContract]
	public partial class ActivityTracker : System.ICloneable
	{
		public const int MaxDays = 28;

		[YuzuMember]
		[ProtoMember(1)]
		public List<int> Entries = new List<int>();

		[YuzuMember]
		[ProtoMember(2)]
		public System.DateTime LastUpdateDate = new System.DateTime();

		void UpdateEntries()
		{
			var lastDate = LastUpdateDate.ToLocalTime().Date;
			var currentDate = TimeServer.GetTime().ToLocalTime().Date;

			if (lastDate < currentDate) {
				// If the last update was on day 10 and today is day 13, three zero entries are
				// appended, one per day; a longer gap still adds at most 28.
				var count = Math.Min((int)(currentDate - lastDate).TotalDays, MaxDays);
				if (count > 0) {
					Entries.AddRange(Enumerable.Repeat(0, count));
				}

				if (Entries.Count > MaxDays) {
					Entries.RemoveRange(0, Entries.Count - MaxDays);
				}

				LastUpdateDate = TimeServer.GetTime();
			}
		}

		public void IncreaseCount()
		{
			UpdateEntries();
			if (Entries.Count == 0) {
				Entries.Add(0);
			}
			Entries[Entries.Count - 1]++;
		}

		public int CountFor(int days)
		{
			if(days > MaxDays) {
				days = MaxDays;
			}
			var lastDate = LastUpdateDate.ToLocalTime().Date;
			var currentDate = TimeServer.GetTime().ToLocalTime().Date;

			var count = 0;
			if (lastDate < currentDate) {
				// Days since the last update have no entries yet
				days -= Math.Min((int)(currentDate - lastDate).TotalDays, MaxDays);
			}
			// Walks back from the newest entry. If more days have passed than were requested, days
			// is already zero or below and the sum stays 0.
			for (var i = Entries.Count - 1; i >= 0 && days > 0; i--, days--) {
				count += Entries[i];
			}
			return count;
		}

		public int TotalCount()
		{
			return CountFor(MaxDays);
		}

		public ActivityTracker Clone()
		{
			return new ActivityTracker {
				Entries = Entries.ToList(),
				LastUpdateDate = LastUpdateDate
			};
		}
	}
}
