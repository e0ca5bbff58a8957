/*
 * Maps each set type to the name sent with tracking events. Any type not listed gives null.
 */
namespace Match.Events
{
	public static class ConversionOffersSetTypeExtension
	{
		public static string GetDataTrackingName(this ConversionOfferSetType type)
		{
			return type switch
			{
				ConversionOfferSetType.Primary => "conversion_offer_primary",
				ConversionOfferSetType.Secondary => "conversion_offer_secondary",
				ConversionOfferSetType.Reconversion => "conversion_offer_reconversion",
				_=> null
			};
		}
	}
}
