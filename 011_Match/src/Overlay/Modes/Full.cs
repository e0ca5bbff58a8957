/*
 * Builds the general debug page each update: focused widget, connection type, memory in KB, draw
 * calls, open scenes, OGG stream count, id, node under the mouse, attached DLC count, orientations
 * and the mouse capture stack. Render saves Renderer.DrawCalls into a field, so Update reports the
 * count stored at the most recent Render call.
 */
using System.Linq;
using Lime;
using TravelMatch;
using TravelMatch.Types;

namespace Match.Overlay.Modes
{
    public class Full : OverlayMode
    {
        private int lastFrameDrawCalls;

        public Full() : base("Full") { }

        public override void Update(float delta)
        {
            AddInfoString($"Focus: {Widget.Focused}");

            // The WWAN bit is tested before IsDirect, so WWAN wins if both are set; if neither is
            // set, the raw flags are printed.
            Reachability.IsNetworkAvailable(out var flags);

            if ((flags & SystemConfiguration.NetworkReachabilityFlags.IsWWAN) != 0)
            {
                AddInfoString("Downliading over WAN");
            }
            else if ((flags & SystemConfiguration.NetworkReachabilityFlags.IsDirect) != 0)
            {
                AddInfoString("Downliading over WiFi");
            }
            else
            {
                AddInfoString($"Downloading over whoever damn knows (flags: {flags})");
            }

            AddInfoString($"HEAP {The.Application.GetManagedMemoryUsage() / 1024}Kb");
            AddInfoString($"WS {The.Application.GetWorkingSetSize() / 1024}Kb");
            
            AddInfoString($"DrawCalls: {lastFrameDrawCalls}");
            
            AddInfoString("Scenes: [" + string.Join(", ", Dialog.GetDialogNames()) + "]");
            AddInfoString($"OGG streams: {OggDecoder.GetCurrentStreamsCount()}");

            AddInfoString("Id: " + Toolbox.GetRaveID());

            AddInfoString($"Node: {WidgetContext.Current.NodeUnderMouse}");

            var aggrAssetBundle = AssetBundle.Current as AggregateAssetBundle;
            AddInfoString($"Attached DLC: {aggrAssetBundle.Count}");

            AddInfoString($"Orientations: " + string.Join(",", The.Application.ActiveOrientationMarkers));
            // Any exception while listing the capture scopes is swallowed, so the list is skipped
            // for that update and the rest of the page still shows. Entries that leave the stack
            // stay visible and fade for AddChangingList's default 3 seconds.
            try
            {
                AddChangingList("Mouse Capture Stack", new WidgetInput(null).EnumerateScopes().Select(s => s.ToString()));
            }
            catch { }
        }

        public override void Render()
        {
            lastFrameDrawCalls = Renderer.DrawCalls;
        }
    }
}
