/*
 * Opening spread of the passport, showing player info. Its badge count adds one when the reward
 * calendar is enabled and today's reward is unclaimed, plus the number of unseen avatar elements.
 * For example, an unclaimed calendar reward with 3 unseen elements gives 4.
 */
namespace Match.Passport
{
    public class FirstPageSpread : PageSpread
    {
        public FirstPageSpread() : base(PagesGroup.PlayerInfo) { }

        private bool HasUnclaimedRewardCalendarReward => RewardCalendar.Enabled && !RewardCalendar.ClaimedToday();
        private int UnseenAvatarElementsCount => AvatarLibrary.UnseenAvatarElementsCount;

        public override int NotificationsCount()
        {
            return (HasUnclaimedRewardCalendarReward ? 1 : 0) + UnseenAvatarElementsCount;
        }

        public override Page CreateLeftPage(PassportController passport) => new FirstLeftPage(passport);

        public override Page CreateRightPage(PassportController passport) => new FirstRightPage(passport);
    }
}
