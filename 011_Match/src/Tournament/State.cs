/*
 * Fourteen tournament states with implicit values; Initial is 0 and FinalLeaderboardReceived is
 * 13.
 */
namespace Match.Tournament
{
	public enum State
	{
		Initial,
		ActiveNotRegistered,
		ActiveAndRegistered,
		GracePeriod,
		UserScorePending,
		FinalLeaderboardPending,
		RewardPending,
		EndPending,
		Completed,
		Invalid,
		NonExisting,
		LastChance,
		Ended,
		FinalLeaderboardReceived
	}
}
