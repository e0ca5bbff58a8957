/*
 * Stamps page for an event city; its scene name is "EventPage" plus the stamp count, for example
 * EventPage3.
 */
using Lime;
using RainbowDash;
using RD = RainbowDash;

namespace Match.Passport
{
	class EventCityRightPage : StampsPage
    {
        public EventCityRightPage(City city, PassportController passport, int stampCount) : base(city, passport, "EventPage"+stampCount, stampCount)
        {
        }
    }


}
