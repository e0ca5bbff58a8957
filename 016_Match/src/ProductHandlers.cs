/*
 * Store callbacks for price updates and purchase results; restoring defaults to false.
 */
namespace Match
{
	public delegate void ProductPriceUpdatedHandler(string productId, string priceString, string currency, double value);

	public delegate void ProductPurchasedHandler(bool isSuccess, string productId, string transactionId, bool restoring = false);
}
