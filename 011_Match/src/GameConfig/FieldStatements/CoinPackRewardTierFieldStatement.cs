/*
 * Parses keys of the form "<Name>CoinPackRewardTier<n>", where n is a single digit from 1 to 4,
 * and routes the reward list to a power-up or booster coin pack entry. Name is tried first as a
 * PowerUpType, then as a BoosterType, so a name valid in both goes to the power-up table. Apply
 * only assigns Reward on an entry looked up by tier and type.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class CoinPackRewardTierFieldStatementParser : FieldStatementParser
{
    private const string Suffix = "CoinPackRewardTier";
    
    /// <summary>
    /// Drops the last character before comparing, so exactly one character must follow the suffix.
    /// "XCoinPackRewardTier12" fails because "XCoinPackRewardTier1" does not end with the suffix.
    /// </summary>
    public override bool Match(ReadOnlySpan<char> key) => 
        key[..^1].EndsWith(Suffix);

    public override Statement Parse(ParserContext context)
    {
        var name = context.Key.Substring(0, context.Key.IndexOf(Suffix));
        
        // Only the final character is read, so the tier is one digit, and the check below narrows
        // it to 1..4.
        var success = int.TryParse(context.Key.Substring(context.Key.Length - 1, 1), out var tier);
        if (!success)
            return IgnoredFieldStatement.Error(this, "Invalid tier for coin pack reward", context);
        if (tier is < 1 or > 4)
            return IgnoredFieldStatement.Error(this, $"Wrong value for tier for coin pack reward 1 <= '{tier}' <= 4", context);

        var rewardResult = context.CommonValueParser.ParseValue<List<ChestBonusConfig>>(context.Value);
        if (rewardResult.Failure.HasValue)
            return rewardResult.ToFaultedStatement(this, context);
        
        if (Enum.TryParse<PowerUpType>(name, out var powerUpType))
            return new CoinPackRewardTierPowerUpFieldStatement(tier, powerUpType, rewardResult.Result, context);

        if (Enum.TryParse<BoosterType>(name, out var boosterType))
            return new CoinPackRewardTierBoosterFieldStatement(tier, boosterType, rewardResult.Result, context);

        return IgnoredFieldStatement.Error($"Invalid powerup or booster '{name}' for coin pack reward", context);
    }
}

public class CoinPackRewardTierPowerUpFieldStatement : FieldStatement<Config>
{
    public readonly int Tier;
    public readonly PowerUpType PowerUp;
    public readonly List<ChestBonusConfig> Rewards;

    public CoinPackRewardTierPowerUpFieldStatement(int tier, PowerUpType powerUp, List<ChestBonusConfig> rewards, 
        ParserContext context) : base(context)
    {
        Tier = tier;
        PowerUp = powerUp;
        Rewards = rewards;
    }

    public override void Apply(Config config)
    {
        // Tier 1..4 maps to index 0..3. The tier slot and the entry for this power-up must already
        // exist, since nothing here creates them.
        config.PowerUpCoinPackConfigs[Tier - 1][PowerUp].Reward = Rewards;
    }
}

public class CoinPackRewardTierBoosterFieldStatement : FieldStatement<Config>
{
    public readonly int Tier;
    public readonly BoosterType Booster;
    public readonly List<ChestBonusConfig> Rewards;

    public CoinPackRewardTierBoosterFieldStatement(int tier, BoosterType booster, List<ChestBonusConfig> rewards, 
        ParserContext context) : base(context)
    {
        Tier = tier;
        Booster = booster;
        Rewards = rewards;
    }

    public override void Apply(Config config)
    {
        config.BoosterCoinPackConfigs[Tier - 1][Booster].Reward = Rewards;
    }
}
