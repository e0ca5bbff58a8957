/*
 * Holds the saved progress of decorative events, stored through Yuzu and protobuf, and lifts two
 * running totals from a fixed table of figures per event. Upgrade builds that table once and hands
 * it to both total upgraders. Each upgrader sums the figures of the completed events it finds by
 * name and only ever raises its stored total. DeepClone copies the object member by member, then
 * gives the clone its own cloned current progress and a new list of cloned completed entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using ProtoBuf;

namespace Match.DecorativeEvents
{
	/// <summary>
	/// The ProtoMember numbers identify fields in serialized data, so changing them stops older
	/// saved data from mapping onto these fields.
	/// </summary>
	[ProtoContract]
	public class DecorativeEventData : ICloneable
	{
		[YuzuMember, ProtoMember(1)]
		public DecorativeEventProgress CurrentProgress;

		[YuzuMember, ProtoMember(2)]
		public List<CompletedDecorativeEventProgress> CompletedDecorativeEventProgresses = new List<CompletedDecorativeEventProgress>();

		[YuzuMember, ProtoMember(3)]
		public int TotalDecoratedSpots;

		[YuzuMember, ProtoMember(4)]
		public int TotalItemsCollected;

		public void Upgrade()
		{
			// With a null list both totals stay unchanged, since enumerating it in the upgraders
			// would throw.
			if (CompletedDecorativeEventProgresses == null)
			{
				return;
			}
			var previousStatistic = GetPreviousStatistic();
			UpgradeTotalDecoratedSpotsStatistic(previousStatistic);
			UpgradeTotalItemsCollectedStatistic(previousStatistic);
		}

		/// <summary>
		/// Sums the table figures of completed events and takes that sum only when it exceeds the
		/// stored total. For example, Christmas2023 and Spring2023 give 19 + 21 = 40 spots, so a
		/// total of 10 becomes 40, while a total of 45 stays 45.
		/// </summary>
		private void UpgradeTotalDecoratedSpotsStatistic(Dictionary<string, (int decoratedSpots, int _)> previousStatistic)
		{
			int x = 0;
			foreach (var progress in CompletedDecorativeEventProgresses)
			{
				// Completed events whose name is not in the table add nothing, and a name listed
				// twice is counted twice.
				if (previousStatistic.TryGetValue(progress.EventName, out var statistic))
				{
					x += statistic.decoratedSpots;
				}
			}
			if (x > TotalDecoratedSpots)
			{
				TotalDecoratedSpots = x;
			}
		}

		/// <summary>
		/// Works like the spots upgrade: Christmas2023 and Spring2023 give 4050 + 3500 = 7550,
		/// which replaces the total only if the total is lower.
		/// </summary>
		private void UpgradeTotalItemsCollectedStatistic(Dictionary<string, (int _, int itemsCollected)> previousStatistic)
		{
			int x = 0;
			foreach (var progress in CompletedDecorativeEventProgresses)
			{
				if (previousStatistic.TryGetValue(progress.EventName, out var statistic))
				{
					x += statistic.itemsCollected;
				}
			}
			if (x > TotalItemsCollected)
			{
				TotalItemsCollected = x;
			}
		}

		/// <summary>
		/// Names are matched exactly and case-sensitively with the default string comparer, and a
		/// new dictionary is built on each call.
		/// </summary>
		private static Dictionary<string, (int decoratedSpots, int itemsCollected)> GetPreviousStatistic()
		{
			return new Dictionary<string, (int, int)>
			{
				{"Christmas2023", (19, 4050)},
				{"TrickOrTreat2023", (19, 3475)},
				{"Christmas2022", (19, 4050)},
				{"Spring2023", (21, 3500)},
				{"Halloween2022", (19, 4050)},
				{"Summer2022", (19, 4050)},
				{"Valentines2022", (19, 4050)},
				{"Christmas2021", (19, 4300)},
				{"Halloween2021", (19, 4300)},
				{"7thBirthday", (19, 4050)},
				{"Summer2021", (19, 4050)},
				{"Easter2021", (19, 4050)},
				{"Christmas2020", (20, 3150)},
				{"Halloween", (19, 3475)},
			};
		}

		public DecorativeEventData DeepClone()
		{
			// MemberwiseClone already copies the two integer totals, and the lines below replace
			// the shared references.
			var clone = (DecorativeEventData)MemberwiseClone();
			clone.CurrentProgress = CurrentProgress?.DeepClone();
			// A null list stays null in the clone, because MemberwiseClone already copied that
			// null.
			if (CompletedDecorativeEventProgresses != null)
			{
				clone.CompletedDecorativeEventProgresses = new List<CompletedDecorativeEventProgress>(CompletedDecorativeEventProgresses.Count);
				foreach (var progress in CompletedDecorativeEventProgresses)
				{
					// Null entries stay null, so the clone keeps the count and order of the source
					// list.
					clone.CompletedDecorativeEventProgresses.Add(progress?.DeepClone());
				}
			}
			return clone;
		}

		object ICloneable.Clone() => DeepClone();
	}
}
