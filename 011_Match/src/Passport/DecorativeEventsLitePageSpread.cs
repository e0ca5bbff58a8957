/*
 * Passport spread that lists completed lite decorative events. The list passed in is kept as given
 * and handed to the right page when that page is created. HasEvent lets callers check whether a
 * named event already sits on this spread.
 */
using System.Collections.Generic;
using System.Linq;
using Match.DecorativeEventsLite;

namespace Match.Passport
{
    public class DecorativeEventsLitePageSpread : PageSpread
    {
        private readonly List<CompletedDecorativeEventLiteProgress> events;

        public DecorativeEventsLitePageSpread(List<CompletedDecorativeEventLiteProgress> events) : base(PagesGroup.DecorativeLite)
        {
            this.events = events;
        }

        public bool HasEvent(string eventName) => events.Any(e => e.EventName == eventName);

        public override Page CreateLeftPage(PassportController passport) => new DecorativeEventsLiteLeftPage(passport);

        public override Page CreateRightPage(PassportController passport) => new DecorativeEventsLiteRightPage(passport, events);
    }
}
