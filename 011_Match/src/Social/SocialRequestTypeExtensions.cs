/*
 * Maps social request types to the reward data the game shows for them: the power-up or booster
 * kind, the reward animation name, the reward amount and the localized request message. Amounts
 * come first from fixed cases and config values. Otherwise they come from the
 * SocialRequestAttribute on the enum member, read through reflection. GetMessage combines
 * GetAttribute with GetAdjustedResourceValue, and GetRewardAnimationName checks
 * GetPowerUpOrBoosterName before its own switch.
 */
using Lime;

namespace Match.Social
{
#pragma warning disable 0169
#pragma warning disable 0414
    public static class SocialRequestTypeExtensions
    {
        /// <summary>
        /// Returns the reward animation name for a request of this type and amount, or null for
        /// types that have none. Item gifts are handled before the switch. For example, SendShovel
        /// gives "SingleBooster" with amount 1 and "Booster" with amount 3, whether its mapping is
        /// a power-up or a booster.
        /// </summary>
        public static string GetRewardAnimationName(this SocialRequestType value, int amount)
        {
            // A non-null name means the type maps to a power-up or a booster, so both kinds share
            // the booster animation.
            if (value.GetPowerUpOrBoosterName() != null)
            {
                return amount == 1 ? "SingleBooster" : "Booster";
            }
            switch (value)
            {
                case SocialRequestType.SendLife:
                    // amount is only compared with 1, so 0 or negative amounts also get the plural
                    // "Lives" animation.
                    return amount == 1 ? "SingleLife" : "Lives";
                case SocialRequestType.SendVouchersPack1:
                case SocialRequestType.SendVouchersPack2:
                case SocialRequestType.SendVouchersPack3:
                    // All three voucher packs share one animation regardless of amount.
                    return "TravelVouchers";
            }
            return null;
        }

        /// <summary>
        /// Returns the enum name of the item the request sends, or null when it sends none. The
        /// power-up mapping is checked before the booster mapping. Callers treat null as "not an
        /// item gift".
        /// </summary>
        public static string GetPowerUpOrBoosterName(this SocialRequestType value)
        {
            var powerUpType = value.GetPowerUp();
            var boosterType = value.GetBooster();
            if (powerUpType != null)
            {
                return powerUpType.ToString();
            }
            if (boosterType != null)
            {
                return boosterType.ToString();
            }
            return null;
        }

        /// <summary>
        /// Returns null for every request type outside these eight cases, which is how
        /// GetPowerUpOrBoosterName tells item gifts apart.
        /// </summary>
        public static PowerUpType? GetPowerUp(this SocialRequestType value)
        {
            switch (value)
            {
                case SocialRequestType.SendCloud:
                    return PowerUpType.Cloud;
                case SocialRequestType.SendEarthquake:
                    return PowerUpType.Earthquake;
                case SocialRequestType.SendExtraMoves:
                    return PowerUpType.ExtraMoves;
                case SocialRequestType.SendExtraTime:
                    return PowerUpType.ExtraTime;
                case SocialRequestType.SendOasis:
                    return PowerUpType.Oasis;
                case SocialRequestType.SendShovel:
                    return PowerUpType.Shovel;
                case SocialRequestType.SendWaterfall:
                    return PowerUpType.Waterfall;
                case SocialRequestType.SendWind:
                    return PowerUpType.Wind;
            }
            return null;
        }

        /// <summary>
        /// Same pattern as GetPowerUp, covering the four booster gifts; any other type gives null.
        /// </summary>
        public static BoosterType? GetBooster(this SocialRequestType value)
        {
            switch (value)
            {
                case SocialRequestType.SendEnergy:
                    return BoosterType.Energy;
                case SocialRequestType.SendKites:
                    return BoosterType.Kites;
                case SocialRequestType.SendLightning:
                    return BoosterType.Lightning;
                case SocialRequestType.SendPlasmaBall:
                    return BoosterType.PlasmaBall;
            }
            return null;
        }

        /// <summary>
        /// Finds the enum field whose name matches the value's ToString and returns the first
        /// SocialRequestAttribute declared on it, or null when the member has none.
        /// </summary>
        public static SocialRequestAttribute GetAttribute(this SocialRequestType value)
        {
            var attributes = value.GetType().GetField(value.ToString()).
                GetCustomAttributes(typeof(SocialRequestAttribute), false) as SocialRequestAttribute[];
            return attributes.Length == 0 ? null : attributes[0];
        }

        /// <summary>
        /// Null when the member carries no attribute.
        /// </summary>
        public static string GetId(this SocialRequestType value)
        {
            var attribute = value.GetAttribute();
            return attribute != null ? attribute.Id : null;
        }

        /// <summary>
        /// Returns how many coins or vouchers the request grants. Coin and voucher packs are
        /// resolved here, some from fixed numbers and some from the config read at call time. Every
        /// other type falls back to its attribute, and to 0 when it has none.
        /// </summary>
        public static int GetAdjustedResourceValue(this SocialRequestType value)
        {
            switch (value)
            {
                case SocialRequestType.Send1Coin:
                    return 10;
                case SocialRequestType.Send5Coins:
                    return The.Config.LotterySmallCoinPackReward;
                case SocialRequestType.Send10Coins:
                    return The.Config.LotteryMediumCoinPackReward;
                case SocialRequestType.Send30Coins:
                    return The.Config.LotteryLargeCoinPackReward;
                case SocialRequestType.Send50Coins:
                    return 500;

                case SocialRequestType.SendVouchersPack1:
                    // Voucher packs read LotteryVoucherRewards at positions 0, 1 and 2, so that
                    // config list needs at least three entries.
                    return The.Config.LotteryVoucherRewards[0];
                case SocialRequestType.SendVouchersPack2:
                    return The.Config.LotteryVoucherRewards[1];
                case SocialRequestType.SendVouchersPack3:
                    return The.Config.LotteryVoucherRewards[2];

                default:
                    var attribute = value.GetAttribute();
                    return attribute != null ? attribute.GetAdjustedResourceValue() : 0;
            }
        }

        /// <summary>
        /// Localizes the attribute's Message. When the adjusted reward is positive, it is formatted
        /// with "N0" and passed as the argument; for example, Send50Coins passes 500 in
        /// group-separated form. A zero reward localizes the message without arguments. Returns
        /// null when the member has no attribute.
        /// </summary>
        public static string GetMessage(this SocialRequestType value)
        {
            var attribute = value.GetAttribute();

            if (attribute != null)
            {
                var reward = value.GetAdjustedResourceValue();
                if (reward > 0)
                    return attribute.Message.Localize(reward.Localize("N0"));
                else
                    return attribute.Message.Localize();
            }
            return null;
        }
    }
#pragma warning restore 0169
#pragma warning restore 0414
}
