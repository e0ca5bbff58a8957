using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;

namespace Match
{

	[ProtoContract]
	public class PurchasesValueStats : ICloneable
	{
		/// <summary>
		/// Where purchases that occurred by date. Updates once a day in the UpdateEntries method.
		/// </summary>
		[YuzuMember, ProtoMember(1)]
		public List<double> Entries = new List<double>();

		/// <summary>
		/// Days count in entries.
		/// </summary>
		public readonly int MaxDays = 28;

		/// <summary>
		/// Date of last entries update.
		/// </summary>
		[YuzuMember, ProtoMember(2)]
		public DateTime LastUpdateDate;

		/// <summary>
		/// Used to get the last month's purchases.
		/// Add empty entries after the last updating and return the last month's purchases.
		/// </summary>
		public double UpdateEntriesAndGetTotalValue(DateTime now)
		{
			UpdateEntries(now);
			return Entries.Sum();
		}

		/// <summary>
		/// Used to add purchases to today's entry.
		/// Called after the payment of the purchase.
		/// </summary>
		public void UpdateEntriesAndAddValue(DateTime now, double value)
		{
			UpdateEntries(now);
			if (Entries.Count == 0) {
				// first entry ever
				Entries.Add(0);
			}
			Entries[Entries.Count - 1] += value;
		}

		/// <summary>
		/// Updates the last day's purchases value entry.
		/// </summary>
		void UpdateEntries(DateTime now)
		{
			DateTime lastUpdate = LastUpdateDate.ToLocalTime().Date;
			DateTime nowDate = now.ToLocalTime().Date;

			// account for changed purchase date
			if (lastUpdate < nowDate) {
				int daysToUpdate = Math.Min((int)(nowDate - lastUpdate).TotalDays, MaxDays);

				// account for missed days between now and LastUpdateDate
				if (daysToUpdate > 0) {
					Entries.AddRange(Enumerable.Repeat(0.0, daysToUpdate));
				}

				if (Entries.Count > MaxDays) {
					Entries.RemoveRange(0, Entries.Count - MaxDays);
				}

				LastUpdateDate = now;
			}
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public PurchasesValueStats DeepClone()
		{
			var __result = (PurchasesValueStats)MemberwiseClone();
			if (this.Entries != null) {
				__result.Entries = new List<double>(this.Entries.Count);
				foreach (var entriesItem in this.Entries) {
					__result.Entries.Add(entriesItem);
				}
			}
			return __result;
		}

		[System.CodeDom.Compiler.GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object
			ICloneable.
			Clone()
		{
			return DeepClone();
		}
	}
}
