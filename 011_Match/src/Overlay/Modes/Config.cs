/*
 * Hands the overlay's line writer to the config manager, which writes the lines.
 */
using Lime;

namespace Match.Overlay.Modes
{
    public class Config : OverlayMode
    {
        public Config() : base("Config")
        {
        }

        public override void Update(float delta)
        {
	        CfgManager.WriteDebugOverlay(AddInfoString);
        }
    }
}
