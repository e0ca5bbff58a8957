/*
 * Suspends the avatar jump when the current bullet is level index 3 and advanceCurrentBullet is
 * set.
 */
namespace Match.Bullets
{
    public class MoscowMapBulletsController : MapBulletsController
    {
        protected override bool ShouldSuspendAvatarJumpAnimation => CurrentBullet.LevelIdentity.Index == 3 && advanceCurrentBullet;
    }
}
