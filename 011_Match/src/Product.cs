/*
 * Each product registers itself by full id in a shared concurrent registry when constructed. Its
 * value comes from config, with a default as fallback, and its display price comes from the price
 * info it has received.
 */
using System;
using System.Collections.Concurrent;

namespace Match
{
	public class Product
	{
		public static readonly ConcurrentDictionary<string, Product> Products = new ConcurrentDictionary<string, Product>();

		public readonly string ShortId;
		public readonly double DefaultValue;
		public readonly string Id;
		public readonly bool Consumable;

		public bool HasActualPriceInfo;
		public Purchases.ProductPriceInfo PriceInfo;

		/// <summary>
		/// Derives the full id from the short id through Purchases.GetFullSKU.
		/// </summary>
		public Product(string shortId, double defaultValue, bool consumable = true) : this(Purchases.GetFullSKU(shortId), shortId, defaultValue, consumable)
		{
		}

		public Product(string fullId, string shortId, double defaultValue, bool consumable = true)
		{
			ShortId = shortId;
			Id = fullId;
			DefaultValue = defaultValue;
			Consumable = consumable;
			// A second product with the same full id throws, so each id can be registered only
			// once per process.
			if (!Products.TryAdd(fullId, this)) {
				throw new FailedToAddProductIdException(fullId);
			}
		}

		public double GetValue()
		{
			if (The.Config.ProductValues.TryGetValue(ShortId, out var value)) {
				return value;
			}

			return DefaultValue;
		}

		public string GetPrice()
		{
			if (!HasActualPriceInfo) {
				return string.Empty;
			}

			// For example, "1 000 ₽" with a no-break space becomes "1 000 RUB".
			return PriceInfo.priceString?.Replace('\u00A0', ' ') // no break space -> space
				?.Replace("₽", "RUB")?.Replace("₩", "KRW") // ruble, won signs -> country code
					?? string.Empty;
		}

		/// <summary>
		/// Lets a Product be used where its string id is expected; a null Product becomes null.
		/// </summary>
		public static implicit operator string(Product p)
		{
			return p == null ? null : p.Id;
		}
	}

	public static class ProductExtensions
	{
		public static bool Contains(this Product[] products, string id)
		{
			// Null entries are skipped rather than throwing.
			return Array.Exists(products, p => p?.Id == id);
		}

		public static int IndexOf(this Product[] products, string id)
		{
			return Array.FindIndex(products, p => p?.Id == id);
		}
	}
}
