/*
 * Decides whether the daily reward calendar appears after a level ends, adding this level's win
 * flag and loss count to the map-entered event's checks.
 */
namespace Match.MapFlowManager
{
	public class DailyRewardOnLevelCompletedEvent<T> : DailyRewardOnMapEnteredEvent<T> where T : IMapInternals
	{
		private readonly bool won;
		private readonly int loseCount;

		public DailyRewardOnLevelCompletedEvent(City city, bool won, int loseCount) : base(city)
		{
			this.won = won;
			this.loseCount = loseCount;
		}


		public override bool ShouldShow(T mapInternals)
		{
			// Requires city data, map approval for this result, and either a due auto popup or a
			// pending silent-claim notification.
			return cityData != null &&
				mapInternals.CanShowRewardCalendar(won, loseCount) &&
				(RewardCalendar.ShouldTriggerAutoPopup() || cityData.NotificationAboutSilentRewardCalendarClaimPending);
		}
	}
}
