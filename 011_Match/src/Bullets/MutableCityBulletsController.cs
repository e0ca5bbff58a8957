
/*
 * Runs the jump animation only when an avatar decoration exists, a level is completed, a bullet
 * lies beyond them and advanceCurrentBullet is set.
 */
namespace Match.Bullets
{
    public class MutableCityBulletsController : ReskinnableCityBulletsController
    {
        protected override bool ShouldRunJumpAnimation => GetDecorationOfType<FBAvatarBulletsDecoration>() != null &&
                                                              CityData.Levels.Count > 0 &&
                                                              Bullets.Count > CityData.Levels.Count &&
                                                              advanceCurrentBullet;
    }
}
