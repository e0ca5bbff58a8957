/*
 * A timed-gates city map that overrides collectible setup so that it creates none.
 */
namespace Match.ScreensAndDialogs.Map
{
    public class EggHunt2021 : TimedGatesCityMap
    {
        protected override void CreateCollectibles()
        {
        }
    }
}
