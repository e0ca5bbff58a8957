/*
 * Shows the deep link manager's debug text as one line each frame.
 */
namespace Match.Overlay.Modes
{
    public class DeepLink : OverlayMode
    {
        public DeepLink() : base("DeepLink")
        {
        }

        public override void Update(float delta)
        {
            AddInfoString(DeepLinkManager.Instance.DeeplinkDebugInfo());
        }
    }
}
