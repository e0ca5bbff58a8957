/*
 * Holds a player's decorative event state: the running event's progress, the list of completed
 * events and two lifetime totals. Upgrade raises those totals from a fixed table of per-event
 * figures, keyed by event name, but only counts events that appear in the completed list.
 * DeepClone copies the current progress and each completed entry so the clone shares none of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Yuzu;
using ProtoBuf;

namespace Match.DecorativeEventsLite;

[ProtoContract]
public class DecorativeEventData : ICloneable
{
	[YuzuMember]
	[ProtoMember(1)]
	public DecorativeEventLiteProgress CurrentProgress;

	[YuzuMember]
	[ProtoMember(2)]
	public List<CompletedDecorativeEventLiteProgress> CompletedDecorativeEventProgresses = new List<CompletedDecorativeEventLiteProgress>();

	[YuzuMember]
	[ProtoMember(3)]
	public int TotalDecoratedSpots;

	[YuzuMember]
	[ProtoMember(4)]
	public int TotalItemsCollected;

	public void Upgrade()
	{
		// With no completed list there is nothing to total, so both statistics keep their stored
		// values.
		if (this.CompletedDecorativeEventProgresses == null) {
			return;
		}

		// The table is built once here and shared by both upgrade steps.
		var previousStatistic = GetPreviousStatistic();

		UpgradeTotalDecoratedSpotsStatistic(previousStatistic);
		UpgradeTotalItemsCollectedStatistic(previousStatistic);
	}

	void UpgradeTotalDecoratedSpotsStatistic(Dictionary<string, (int, int)> previousStatistic)
	{
		int total = 0;
		// Events whose name is missing from the table add nothing. A name that appears twice in
		// the list is counted twice.
		foreach(var decEvent in CompletedDecorativeEventProgresses) {
			if(previousStatistic.TryGetValue(decEvent.EventName, out var statistic)) {
				total += statistic.Item1;
			}
		}
		// Credits the table totals only when they exceed the stored value, so the upgrade only
		// ever increases the count. For example, with a stored value of 10 and table entries of 29
		// and 27, the result is 56.
		if (total > this.TotalDecoratedSpots) {
			this.TotalDecoratedSpots = total;
		}
	}

	/// <summary>
	/// This follows the same rule as the spots upgrade but sums the second tuple value. For
	/// example, completed "9thBirthday" and "PaintedEggs2023" give 4050 + 3250 = 7300, which
	/// replaces a stored total only if that total is lower than 7300.
	/// </summary>
	void UpgradeTotalItemsCollectedStatistic(Dictionary<string, (int, int)> previousStatistic)
	{
		int total = 0;
		foreach(var decEvent in CompletedDecorativeEventProgresses) {
			if(previousStatistic.TryGetValue(decEvent.EventName, out var statistic)) {
				total += statistic.Item2;
			}
		}
		if (total > this.TotalItemsCollected) {
			this.TotalItemsCollected = total;
		}
	}

	/// <summary>
	/// Each entry pairs a decorated-spot count (Item1) with an items-collected count (Item2) for
	/// one event name. The lookups are exact and case-sensitive.
	/// </summary>
	static Dictionary<string, (int, int)> GetPreviousStatistic()
	{
		return new Dictionary<string, (int TotalDecoratedSpots, int TotalItemsCollected)>
		{
			{ "9thBirthday", (29, 4050) },
			{ "Halloween2023", (27, 4050) },
			{ "LittleMermaidPicture", (25, 3250) },
			{ "VegetabeGardenPictureEvent", (30, 4050) },
			{ "FathersDay2023", (30, 4050) },
			{ "GardenTeaParty", (29, 4050) },
			{ "PetAdoptionPark", (28, 4050) },
			{ "HoliDecorLite", (27, 4050) },
			{ "CuteLove2023", (30, 4050) },
			{ "NewYearCat2023", (29, 4050) },
			{ "8thbirthday", (26, 4050) },
			{ "PetMonth2022", (25, 4050) },
			{ "Superhero2022", (29, 4050) },
			{ "PaintedEggs2023", (25, 3250) },
		};
	}

	public DecorativeEventData DeepClone()
	{
		var clone = (DecorativeEventData)MemberwiseClone();
		clone.CurrentProgress = CurrentProgress?.DeepClone();
		if (CompletedDecorativeEventProgresses != null) {
			// The list is given the original's count as its capacity, and each entry is
			// deep-cloned. Null entries stay null, and a null list stays null through
			// MemberwiseClone.
			clone.CompletedDecorativeEventProgresses = new List<CompletedDecorativeEventLiteProgress>(CompletedDecorativeEventProgresses.Count);
			foreach (var completed in CompletedDecorativeEventProgresses) {
				clone.CompletedDecorativeEventProgresses.Add(completed?.DeepClone());
			}
		}
		return clone;
	}

	object ICloneable.Clone()
	{
		return DeepClone();
	}
}
