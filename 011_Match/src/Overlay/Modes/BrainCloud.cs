/*
 * Hands the overlay's line writer to the BrainCloud wrapper, which supplies the lines.
 */
using Lime;

namespace Match.Overlay.Modes;

public class BrainCloud : OverlayMode
{
	public BrainCloud() : base("BrainCloud")
	{
	}
		
	public override void Update(float delta)
	{	
		WELRARIOBrainCloudWrapper.WriteDebugOverlay(AddInfoString);
	}
}
