/*
 * Builds a diagnostic table of purchasable products by merging five sources: the predefined
 * product catalog, the ids registered with the purchase manager, store prices, default client
 * values and configured client values. The sources are merged in that order into a dictionary
 * keyed by full product id. Each later source only adds ids not yet present and never alters an
 * earlier entry. PrintProducts writes the merged table to the log as fixed-width columns.
 */
using System.Collections.Generic;
using System.Linq;

namespace Match.Testing
{
    public static class PurchasesTesting
    {
        /// <summary>
        /// One merged row; the nullable values stay null when no source supplied them, and Defined
        /// is true only for catalog entries.
        /// </summary>
        public class ProductInfo
        {
            public string Id;
            public bool Registered;
            public string StorePrice;
            public double? ClientValue;
            public double? DefaultClientValue;
            public bool Defined;
        }

        public static List<ProductInfo> GetProductInfos()
        {
            var allProducts = Product.Products; // All products predefined in Match, including store and inner.
            var registeredProductsList = BFGPurchaseManager.GetRegisteredProducts(); // Products that are defined by app.
            var storeProductDict = Product.Products.ToDictionary(p => p.Key, p => p.Value.PriceInfo); // Products with defined store price.
            var configInnerIdToValueDict = The.Config.ProductValues;
            // Default values are keyed by short id, so catalog entries sharing a short id keep
            // only the last one's value.
            var defaultValueDict = new Dictionary<string, double>();
            foreach (var product in Product.Products)
            {
                defaultValueDict[Purchases.GetShortId(product.Key)] = product.Value.DefaultValue;
            }

            var productInfos = new SortedDictionary<string, ProductInfo>();

            // Adding shop products: every product defined in Match when Purchases configuration is filled.
            foreach (var product in allProducts)
            {
                var productInfo = new ProductInfo
                {
                    Id = product.Key,
                    Registered = registeredProductsList.Contains(product.Key),
                    DefaultClientValue = (product.Value.DefaultValue > 0) ? product.Value.DefaultValue : (double?)null,
                    StorePrice = product.Value.PriceInfo.priceString,
                    Defined = true,
                };
                // Configured client values are keyed by short id; catalog entries use their own
                // ShortId, while later loops derive it from the full id.
                if (configInnerIdToValueDict.TryGetValue(product.Value.ShortId, out var value))
                {
                    productInfo.ClientValue = value;
                }
                productInfos.Add(product.Key, productInfo);
            }

            // Adding products that are definetely in gporder32.txt or other defined order files.
            foreach (var product in registeredProductsList)
            {
                // Catalog entries already carry every field, so registered ids found there are
                // skipped.
                if (productInfos.ContainsKey(product))
                {
                    continue;
                }

                var productInfo = new ProductInfo { Id = product, Registered = true };
                if (storeProductDict.TryGetValue(product, out var storeProduct))
                {
                    productInfo.StorePrice = storeProduct.priceString;
                }
                if (defaultValueDict.TryGetValue(Purchases.GetShortId(product), out var defaultValue) && defaultValue > 0)
                {
                    productInfo.DefaultClientValue = defaultValue;
                }
                if (configInnerIdToValueDict.TryGetValue(Purchases.GetShortId(product), out var value))
                {
                    productInfo.ClientValue = value;
                }

                productInfos.Add(product, productInfo);
            }

            // Adding products defined on store, but not defined in any order file, so they still may be in it.
            foreach (var productStorePrice in storeProductDict)
            {
                var product = productStorePrice.Key;
                if (!productInfos.TryGetValue(product, out var productInfo))
                {
                    productInfo = new ProductInfo { Id = product, StorePrice = productStorePrice.Value.priceString, Registered = false };
                    if (defaultValueDict.TryGetValue(Purchases.GetShortId(product), out var defaultValue) && defaultValue > 0)
                    {
                        productInfo.DefaultClientValue = defaultValue;
                    }
                    if (configInnerIdToValueDict.TryGetValue(Purchases.GetShortId(product), out var value))
                    {
                        productInfo.ClientValue = value;
                    }

                    productInfos.Add(product, productInfo);
                }
            }

            // Adding products that have defined default value and that we don't know for sure will be in gporder32.txt. Most likely these products are removed from gporder32.txt.
            foreach (var defaultValue in defaultValueDict)
            {
                // Short ids are expanded back to full ids; unlike the earlier loops, the default
                // is copied here without the greater-than-zero filter.
                var product = Purchases.GetFullSKU(defaultValue.Key);
                if (!productInfos.TryGetValue(product, out var productInfo))
                {
                    productInfo = new ProductInfo
                    {
                        Id = product,
                        Registered = false,
                        DefaultClientValue = defaultValue.Value,
                    };
                    if (configInnerIdToValueDict.TryGetValue(Purchases.GetShortId(product), out var value))
                    {
                        productInfo.ClientValue = value;
                    }

                    productInfos.Add(product, productInfo);
                }
            }

            // Adding products that have defined client value and that we don't know for sure will be in gporder32.txt. Most likely these products are removed from gporder32.txt.
            foreach (var value in configInnerIdToValueDict)
            {
                // Only a client value is known for these ids, so price and default stay unset.
                var product = Purchases.GetFullSKU(value.Key);
                if (!productInfos.TryGetValue(product, out var productInfo))
                {
                    productInfo = new ProductInfo
                    {
                        Id = product,
                        Registered = false,
                        ClientValue = value.Value,
                    };
                    productInfos.Add(product, productInfo);
                }
            }

            // Rows come out ordered by Id under SortedDictionary's default string comparer.
            return productInfos.ToList().Select(p => p.Value).ToList();
        }

        public static void PrintProducts()
        {
            Logger.Write($"{"Id",-100} | {"Registered",-14} | {"DefaultClientValue",-18} | {"ClientValue",-15} | {"StorePrice",-10} | ");
            foreach (var productInfo in GetProductInfos())
            {
                // Ids over 100 characters overflow the padded column and break alignment, so they
                // get a note in the last column.
                var longId = productInfo.Id.Length > 100;
                // Defined is checked first, so any row not from the catalog prints the alarm text
                // whatever its Registered flag.
                var registered = !productInfo.Defined ? "NOT DEFINED, ALARM" : productInfo.Registered ? "Registered" : "Not Registered";
                Logger.Write($"{productInfo.Id,-100} | {registered,-14} | {(productInfo.DefaultClientValue.HasValue ? productInfo.DefaultClientValue.ToString() : "No default value"),-18} | {(productInfo.ClientValue.HasValue ? productInfo.ClientValue.ToString() : "No client value"),-15} | {productInfo.StorePrice ?? "No price",-10} | {(longId ? "Id is longer than 100 characters" : "")}");
            }
        }
    }
}
