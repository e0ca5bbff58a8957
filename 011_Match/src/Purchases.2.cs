using System.Collections.Generic;
using Lime;

namespace Match
{
	public static partial class Purchases
	{
		public const string AbilityResourceExchange = "AbilityResourceExchange";

		/// <summary>The product id without the store prefix.</summary>
		public static string GetShortId(string id)
		{
			var prefix = GetFullSKU("");
			return id != null && id.StartsWith(prefix) ? id.Substring(prefix.Length) : id;
		}

		/// <summary>False when the purchase could not start (no network, no price, not allowed).</summary>
		public static bool StartPurchase(string productId, City? city = null) => BFGPurchaseManager.Purchase(productId);

		/// <summary>Starts the purchase and waits for the store's answer for that product; result.Value is true on success.</summary>
		public static IEnumerator<object> MakePurchaseTask(string productId, City? city, TaskResult<bool> result)
		{
			bool? success = null;
			ProductPurchasedHandler handler = (ok, id, transactionId, restoring) => {
				if (id == productId) {
					success = ok;
				}
			};
			BFGPurchaseManager.ProductPurchased += handler;
			try {
				if (StartPurchase(productId, city)) {
					while (success == null) {
						yield return null;
					}
				}
			} finally {
				BFGPurchaseManager.ProductPurchased -= handler;
			}
			result.Value = success == true;
		}
	}
}
