/*
 * A purchase callback, plus a struct that holds the same result fields except the product id. The
 * restoring argument defaults to false.
 */
namespace Match
{
	public delegate void ProductPurchasedHandler(bool isSuccess, string productId, string transactionId, bool restoring = false);

	public struct PurchaseData
	{
		public bool IsSuccess;
		public string TransactionId;
		public bool Restoring;
	}
}
