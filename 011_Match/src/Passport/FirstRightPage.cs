/*
 * Right page of the opening spread. It binds four statistics slots and a passport-number slot to
 * named child widgets of its root, and disposes them in Dispose before the base page is disposed.
 */
using System.Collections.Generic;
using Match.Passport.Slots;

namespace Match.Passport
{
    public class FirstRightPage : Page
    {
        public List<PassportSlot> StatisticsSlots { get; } = new();
        public PassportNumberSlot NumberSlot { get; }

        public FirstRightPage(PassportController passport) : base(passport, "FirstPageR")
        {
            Root.RunAnimation("Shown");
            StatisticsSlots.Add(new LevelsCompletedSlot(Root["Statistics/LevelsCompleted"], Passport));
            StatisticsSlots.Add(new LongestStreakSlot(Root["Statistics/LongestStreak"], Passport));
            StatisticsSlots.Add(new CitiesCompletedSlot(Root["Statistics/CitiesCompleted"], Passport));
            StatisticsSlots.Add(new IslandLevelSlot(Root["Statistics/IslandLevel"], Passport));
            NumberSlot = new PassportNumberSlot(Root["NumberSlot"], Passport);
        }

        public override void Dispose()
        {
            foreach (var widget in StatisticsSlots)
            {
                widget.Dispose();
            }
            // Cleared after disposal so the page keeps no references to disposed slots.
            StatisticsSlots.Clear();
            NumberSlot.Dispose();

            base.Dispose();
        }
    }
}
