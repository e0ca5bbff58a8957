/*
 * Prints one fixed message line and reports no runtime data.
 */
using Lime;

namespace Match.Overlay.Modes
{
	public class Uwp : OverlayMode
	{
		public Uwp() : base("Uwp") { }

		public override void Update(float delta)
		{
			AddInfoString("You are neither on uwp nor on window, get out of my swamp!!!");
		}
	}
}
