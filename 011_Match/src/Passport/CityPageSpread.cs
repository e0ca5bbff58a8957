/*
 * Passport spread for a single city. An event city is filed under the puzzles group and any other
 * city under the progression group. The right page gets one stamp per key building in the city's
 * config.
 */
using Match.PuzzleEvent;

namespace Match.Passport
{
    public class CityPageSpread : PageSpread
    {
        public City City { get; }

        public CityPageSpread(City city)
            : base(city.IsEventCity() ? PagesGroup.Puzzles : PagesGroup.ProgressionCity)
        {
            City = city;
        }

        public override int NotificationsCount() => CityTools.GetUnclaimedRewardsCount(City);

        public override Page CreateLeftPage(PassportController passport) => new CityLeftPage(City, passport);

        public override Page CreateRightPage(PassportController passport) => new StampsPage(City, passport, CityTools.GetConfig(City).KeyBuildings.Count);

        /// <summary>
        /// Non-event cities are always listed. An event city appears only once it is unlocked, or
        /// when the global map has every city unlocked.
        /// </summary>
        public override bool IsAvailable() => !City.IsEventCity() || GlobalMap.AllCitiesAreUnlocked || CityTools.IsUnlocked(City);
    }
}
