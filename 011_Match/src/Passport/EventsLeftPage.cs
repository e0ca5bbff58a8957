/*
 * Builds the event-statistics left page from the EventCityLeftPage template and wires three slots
 * to its LevelsCompleted, MarksCollected and EventStamps nodes. Dispose disposes every slot before
 * the base page removes the root.
 */
using System.Collections.Generic;
using Lime;
using Match.Passport.Slots;

namespace Match.Passport
{
	public class EventsLeftPage : Page
	{
		public List<PassportSlot> StatisticsSlots { get; } = new();
		
		public EventsLeftPage(PassportController passport) : base(passport, "EventCityLeftPage")
		{
			Root.RunAnimation("Shown");

			StatisticsSlots.Add(new EventLevelsCompletedSlot(Root["LevelsCompleted"], passport));
			StatisticsSlots.Add(new EventMarksCollectedSlot(Root["MarksCollected"], passport));
			StatisticsSlots.Add(new EventStampsCollectedSlot(Root["EventStamps"], passport));
		}
		
		public override void Dispose()
		{
			foreach (var slot in StatisticsSlots) {
				slot.Dispose();
			}
			
			base.Dispose();
		}
	}
}
