/*
 * Two statements store a parsed ShopDeal on the coin pack config for one tier. One is keyed by
 * PowerUpType and the other by BoosterType.
 */
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.FieldStatements {
    public class CoinPackShopDealTierPowerUpFieldStatement : FieldStatement<Config> {
        public readonly int Tier;
        public readonly PowerUpType PowerUp;
        public readonly ShopDeal Deal;

        public CoinPackShopDealTierPowerUpFieldStatement(int tier, PowerUpType powerUp, ShopDeal deal, ParserContext context) : base(context) {
            Tier = tier;
            PowerUp = powerUp;
            Deal = deal;
        }

        public override void Apply(Config config) {
            // Tier is 1-based and the parser limits it to 1 through 4, so tier 1 writes index 0.
            // The existing entry's ShopDeal is assigned in place.
            config.PowerUpCoinPackConfigs[Tier - 1][PowerUp].ShopDeal = Deal;
        }
    }

    public class CoinPackShopDealTierBoosterFieldStatement : FieldStatement<Config> {
        public readonly int Tier;
        public readonly BoosterType Booster;
        public readonly ShopDeal Deal;
        
        public CoinPackShopDealTierBoosterFieldStatement(int tier, BoosterType booster, ShopDeal deal, ParserContext context) : base(context) {
            Tier = tier;
            Booster = booster;
            Deal = deal;
        }

        public override void Apply(Config config) {
            // Uses the same 1-based tier-to-index mapping as the power-up statement.
            config.BoosterCoinPackConfigs[Tier - 1][Booster].ShopDeal = Deal;
        }
    }
}
