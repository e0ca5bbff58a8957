/*
 * Handles keys of the form <name>CoinPackShopDealTier<digit>. It splits each key into an item name
 * and a one-digit tier, parses the value as a ShopDeal, and returns a power-up or booster
 * statement. The name is tried as PowerUpType first, then as BoosterType.
 */
using System;
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.FieldStatements {
    public class CoinPackShopDealTierFieldStatementParser : FieldStatementParser {
        // e.g: HintCoinPackShopDealTier1
        private const string Suffix = "CoinPackShopDealTier";

        public override bool Match(ReadOnlySpan<char> key) {
            // Drops the last character, the tier digit, before testing the suffix, so only
            // single-digit tiers match.
            return key[..^1].EndsWith(Suffix);
        }

        public override Statement Parse(ParserContext context) {
            // The item name is everything before the first occurrence of the suffix.
            string boosterOrPowerupName = context.Key[..context.Key.IndexOf(Suffix)];
            if (!int.TryParse(context.Key[^1..], out int tierIndex)) {
                return
                    IgnoredFieldStatement.Error(this, "Invalid tier for coin pack reward", context);
            }

            // Tiers outside 1 to 4 are rejected, which keeps the 1-based index used when applying
            // within four slots.
            if (tierIndex < 1 || 4 < tierIndex) {
                return
                    IgnoredFieldStatement.Error(this, $"Wrong value for tier for coin pack reward 1 <= '{tierIndex}' <= 4", context);
            }

            var valueResult = context.CommonValueParser.ParseValue<ShopDeal>(context.Value);
            if (valueResult.Failure.HasValue) {
                return valueResult.ToFaultedStatement(this, context);
            }
            // A name valid in both enums becomes a power-up statement.
            if (Enum.TryParse(boosterOrPowerupName, out PowerUpType powerUpType)) {
                return new CoinPackShopDealTierPowerUpFieldStatement(tierIndex, powerUpType, valueResult.Result, context);
            }
            if (Enum.TryParse(boosterOrPowerupName, out BoosterType boosterType)) {
                return new CoinPackShopDealTierBoosterFieldStatement(tierIndex, boosterType, valueResult.Result, context);
            }
            // A name found in neither enum gives an ignored error statement.
            return IgnoredFieldStatement.Error($"Invalid powerup or booster '{boosterOrPowerupName}' for coin pack reward", context);
        }
    }
}
