/*
 * Shows the cached current city next to a freshly calculated one, so a stale cache shows up as a
 * mismatch.
 */
using System;

namespace Match.Overlay.Modes
{
    public class CurrentCity : OverlayMode
    {
        public CurrentCity() : base("CurrentCity")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString($"Cached value: {The.Progress.GetCurrentCity()}");
            AddInfoString($"Calculated value: {The.Progress.CalculateCurrentCity()}");
        }
    }
}
