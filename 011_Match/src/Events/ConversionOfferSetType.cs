/*
 * Conversion offer set types, with None as the default value 0.
 */
namespace Match.Events
{
	public enum ConversionOfferSetType
	{
		None,
		Primary,
		Secondary,
		Reconversion,
	}
}
