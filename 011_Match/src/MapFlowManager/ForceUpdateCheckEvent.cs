/*
 * Map-flow event, marked to show once, that fires while the game is locked for a forced update. It
 * disposes any locking frame on a concrete Map first, then yields until a new UpdateForcer
 * disappears.
 */
using System.Collections.Generic;
using Match.ScreensAndDialogs.Map;

namespace Match.MapFlowManager
{
    public class ForceUpdateCheckEvent<T> : MapFlowEvent<T> where T : IMapInternals
    {
        public override bool ShowOnce => true;

        public override IEnumerator<object> PlayEventTask(T mapInternals)
        {
            if (mapInternals is Map map)
            {
                // Non-Map implementations skip this, and a missing frame is tolerated.
                map.ForceUpdaterLockingFrame?.Dispose();
            }

            var updateForcer = new UpdateForcer(false);
            yield return updateForcer.WaitForDisappear();
        }

        public override bool ShouldShow(T mapInternals)
        {
            return UpdateForcer.IsGameLocked;
        }
    }
}
