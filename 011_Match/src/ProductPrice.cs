/*
 * Callback that reports a product's updated price as a string, a currency and a numeric value.
 */
namespace Match
{
	public delegate void ProductPriceUpdatedHandler(string productId, string priceString, string currency, double value);
}
