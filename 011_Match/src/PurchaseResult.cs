/*
 * Holds purchase data once SetData runs; WaitPurchase waits until then, and Purchase throws before
 * it.
 */
using Lime;

namespace Match
{
	public class PurchaseResult
	{
		private PurchaseData? purchase;
		public PurchaseData Purchase => purchase.Value;

		public void SetData(PurchaseData purchaseData)
		{
			purchase = purchaseData;
		}

		public WaitPredicate WaitPurchase()
		{
			return Task.WaitWhile(() => !purchase.HasValue);
		}
	}
}
