/*
 * Shows whether Firebase analytics is enabled in the debug data, and shows nothing when no debug
 * data instance is available.
 */
using Match.Testing;

namespace Match.Overlay.Modes
{
    public class FirebaseAnalytics : OverlayMode
    {
        public FirebaseAnalytics() : base("FirebaseAnalytics")
        {
        }

        public override void Update(float delta)
        {
            if (DebugData.TryGetInstance(out var debugData))
            {
                AddInfoString($"Enabled :{debugData.FirebaseAnalyticsEnabled}");
            }
        }
    }
}
