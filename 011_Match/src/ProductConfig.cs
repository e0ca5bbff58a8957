/*
 * Product settings whose fields are all nullable. With merges an override onto a base and returns
 * a new object without changing either one.
 */
using Lime;
using TravelMatch.Types;
using Yuzu;

namespace Match
{
    public class ProductConfig
    {
        public required ProductWoFConfig WoF;
        public required double? Value;
        public required bool? IsRecurring; // Represents whether the subscription is recurring.

        /// <summary>
        /// Each non-null field of the override wins, and null fields keep this object's values. For
        /// example, base Value 4.99 merged with an override whose Value is null and IsRecurring is
        /// true gives 4.99 and true. A null override yields a copy with this object's values.
        /// </summary>
        public ProductConfig With(ProductConfig? productConfig)
        {
            return new ProductConfig
            {
                WoF = WoF.With(productConfig?.WoF),
                Value = productConfig?.Value ?? Value,
                IsRecurring = productConfig?.IsRecurring ?? IsRecurring
            };
        }
    }
    
    public class ProductWoFConfig
    {
        public required bool? Enabled;
        public required int? Tier;

        public static ProductWoFConfig GetLegacyConfig()
        {
            // Enabled is true and Tier is -1.
            return new ProductWoFConfig { Enabled = true, Tier = -1 };
        }

        public ProductWoFConfig With(ProductWoFConfig? productWoFConfig)
        {
            return new ProductWoFConfig
            {
                Enabled = productWoFConfig?.Enabled ?? Enabled,
                Tier = productWoFConfig?.Tier ?? Tier
            };
        }
    }
}
