/*
 * On the Tokyo map, with exactly 96 level entries and the TokyoSeaManHelpAccept offer not
 * accepted, the next level is super locked and the avatar jump is suspended.
 */
namespace Match.Bullets
{
    public sealed class TokyoMapBulletsController : MapBulletsController
    {
        protected override bool ShouldNextLevelBeSuperLocked => base.ShouldNextLevelBeSuperLocked || 
                                                                (CityData.Levels.Count == 96 && 
                                                                !The.Progress.AcceptedMapOffers.Contains("TokyoSeaManHelpAccept"));

        protected override bool ShouldSuspendAvatarJumpAnimation => CityData.Levels.Count == 96 &&
                                                                    !The.Progress.AcceptedMapOffers.Contains("TokyoSeaManHelpAccept");
    }
}
