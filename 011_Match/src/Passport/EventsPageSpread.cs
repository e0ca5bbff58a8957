/*
 * Passport spread for the events group. Its left page is fixed, and its right page is built from
 * the list of cities supplied at construction.
 */
using System.Collections.Generic;

namespace Match.Passport
{
    public class EventsPageSpread : PageSpread
    {
        private readonly List<City> cities;

        public EventsPageSpread(List<City> cities) : base(PagesGroup.Events)
        {
            this.cities = cities;
        }

        public override Page CreateLeftPage(PassportController passport) => new EventsLeftPage(passport);

        public override Page CreateRightPage(PassportController passport) => new EventsRightPage(passport, cities);
    }
}
