/*
 * Debug page for the offer wall. It shows the availability state text for each OfferWallLocation
 * value, the multiplier state and its two config flags, and the multiplier's remaining time, which
 * appears only while the multiplier is available.
 */
using Match.OfferWall;

namespace Match.Overlay.Modes
{
	public class OfferWall : OverlayMode
	{
		public OfferWall() : base("OfferWall")
		{
		}

		public override void Update(float delta)
		{
			foreach (var location in Toolbox.GetEnumValues<OfferWallLocation>()) {
				The.OfferWallManager.IsOfferWallAvailable(location, out string state);
				AddInfoString($"Offer Wall Status: {state}");
			}
			
			The.OfferWallManager.IsOfferWallMultiplierAvailable(out string multiplierState);
			AddInfoString($"Multiplier Status: {multiplierState}");
			AddInfoString($"Display x2 Enabled: {The.Config.OfferWallDisplayMultiplier}");
			AddInfoString($"Multiplier Promo Enabled: {The.Config.OfferWallPromoEnabled}");
			if (The.OfferWallManager.IsOfferWallMultiplierAvailable())
			{
				AddInfoString($"Multiplier time left: {The.OfferWallManager.GetMultiplierTimeLeft()}");
			}
		}
	}
}
