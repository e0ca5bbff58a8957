/*
 * Subscribes a purchase handler to BFGPurchaseManager.ProductPurchased for the life of a using
 * scope and unsubscribes it on Dispose. The productId overloads hand back a PurchaseResult that
 * the handler fills when an event for that product arrives.
 */
using System;

namespace Match
{
	public struct ProductPurchaseHandlerLock : IDisposable
	{
		private ProductPurchasedHandler handler;

		public ProductPurchaseHandlerLock(ProductPurchasedHandler handler)
		{
			this.handler = handler;
			BFGPurchaseManager.ProductPurchased += handler;
		}

		public void Dispose()
		{
			BFGPurchaseManager.ProductPurchased -= handler;
		}

		public static ProductPurchaseHandlerLock Create(ProductPurchasedHandler handler)
		{
			return new ProductPurchaseHandlerLock(handler);
		}

		public static ProductPurchaseHandlerLock Create(string productId, out PurchaseResult purchaseResult)
		{
			var result = purchaseResult = new PurchaseResult();
			return new ProductPurchaseHandlerLock((success, id, txId, restoring) =>
			{
				// Events for other products are ignored, and each matching event overwrites the
				// earlier data.
				if (id == productId)
				{
					result.SetData(new PurchaseData
					{
						IsSuccess = success,
						TransactionId = txId,
						Restoring = restoring
					});
				}
			});
		}

		public static ProductPurchaseHandlerLock Create(Product product, out PurchaseResult purchaseResult)
		{
			return Create(product.Id, out purchaseResult);
		}
	}
}
