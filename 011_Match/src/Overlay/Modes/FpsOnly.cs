/*
 * Adds no info lines of its own on Update.
 */
namespace Match.Overlay.Modes
{
    public class FpsOnly : OverlayMode
    {
        public FpsOnly() : base("FPS_Only")
        {
        }

        public override void Update(float delta)
        {
        }
    }
}
