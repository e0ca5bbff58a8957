/*
 * Uses the mutable-city jump rule, but also skips the animation when the completed count is a
 * multiple of LevelsForReward.
 */
namespace Match.Bullets
{
	public class PuzzleCityBulletsController : ReskinnableCityBulletsController
	{
		public Match.ScreensAndDialogs.Map.PuzzleEventStaticCityConfig Config;

		protected override bool ShouldRunJumpAnimation => 
		GetDecorationOfType<FBAvatarBulletsDecoration>() != null &&
		CityData.Levels.Count > 0 && Bullets.Count > CityData.Levels.Count && advanceCurrentBullet &&
		CityData.Levels.Count % Config.LevelsForReward != 0; //после вкусняшки не хотим показывать ганс. анимацию
	}
}
