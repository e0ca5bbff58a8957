/*
 * Map bullet lock keys naming animation, tutorial, arrival and reward sequences.
 */
namespace Match.ScreensAndDialogs.Map
{
	public enum BulletLockKey
	{
		AnimationSequence,
		NewBonus,
		KeyBuildingTutorial,
		Arrival,
		TreasureSpotTutorial,
		MoscowBookPresentation,
		MarathonRewardSequence,
		TournamentSequence,
		BalloonRaceTutorial,
	}
}
