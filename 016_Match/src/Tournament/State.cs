/*
 * Enumerates tournament states; Initial is value zero, so an unset field holds it.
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
		Invalid
	}
}
