/*
 * Lets the localization server write its own debug lines into this page each frame.
 */
using Lime;

namespace Match.Overlay.Modes
{
	public class LocalizationMode : OverlayMode
	{
		public LocalizationMode() : base("LocalizationMode")
		{
		}

		public override void Update(float delta)
		{
			LocalizationServer.Instance.WriteDebugOverlay((x) => AddInfoString(x));
		}
	}
}
