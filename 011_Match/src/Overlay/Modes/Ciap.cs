/*
 * Shows the two CIAP tier values read from the current game config on each frame.
 */
namespace Match.Overlay.Modes
{
    public class Ciap : OverlayMode
    {
        public Ciap() : base("CIAP")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString($"Ciap1Tier: {The.Config.CIAP1Tier}");
            AddInfoString($"Ciap2Tier: {The.Config.CIAP2Tier}");
        }
    }
}
