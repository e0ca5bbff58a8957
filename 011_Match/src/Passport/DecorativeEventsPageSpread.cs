/*
 * Passport spread for completed decorative events. The progress list is stored as passed in and
 * given to the right page on creation. HasEvent matches entries by exact event name.
 */
using System.Collections.Generic;
using System.Linq;
using Match.DecorativeEvents;
using Match.Tutorial;
using static Match.Tutorial.TutorialTypeExtensions;

namespace Match.Passport
{
    public class DecorativeEventsPageSpread : PageSpread
    {
        private readonly List<CompletedDecorativeEventProgress> events;

        public DecorativeEventsPageSpread(List<CompletedDecorativeEventProgress> events) : base(PagesGroup.Decorative)
        {
            this.events = events;
        }

        public bool HasEvent(string eventName) => events.Any(e => e.EventName == eventName);

        public override Page CreateLeftPage(PassportController passport) => new DecorativeEventsLeftPage(passport);

        public override Page CreateRightPage(PassportController passport) => new DecorativeEventsRightPage(passport, events);
    }
}
