/*
 * Settings that gate the offer wall's multiplier, promo and multiplier display.
 */
namespace Match
{
	public partial class Config
	{
		public UnlockRange OfferWallMultiplierUnlockRange;
		public bool OfferWallPromoEnabled;
		public bool OfferWallDisplayMultiplier;
	}
}
