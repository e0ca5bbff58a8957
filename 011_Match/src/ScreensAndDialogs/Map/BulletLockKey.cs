/*
 * Keys for bullet locks; the ten members take implicit values 0 to 9, with AnimationSequence
 * first.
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
		CityResourceOfferSequence,
		BalloonRaceTutorial
	}
}
