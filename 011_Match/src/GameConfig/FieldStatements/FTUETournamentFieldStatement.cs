/*
 * Parses keys like "FTUETournamentRewardRank5" into a statement that stores the reward list under
 * rank 5 in config.FTUETournamentRewardConfig.RewardByRank. The value is checked before the rank,
 * and the rank is used unchanged, with no range applied here.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class FTUETournamentFieldStatementParser : FieldStatementParser
{
    private const string RewardPrefix = "FTUETournamentRewardRank";

    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(RewardPrefix);

    public override Statement Parse(ParserContext context)
    {
        var wrappedParseResult = context.CommonValueParser.ParseValue<List<ChestBonusConfig>>(context.Value);
        if (wrappedParseResult.Failure.HasValue)
            return wrappedParseResult.ToFaultedStatement(this, context);

        var success = int.TryParse(context.Key[RewardPrefix.Length..], out var place);
        if (!success)
            return IgnoredFieldStatement.Error(this, "Failed to parse reward rank", context);

        return new FTUETournamentFieldStatement(place, wrappedParseResult.Result, context);
    }
}

public class FTUETournamentFieldStatement : FieldStatement<Config>
{
    public readonly int RewardPlace;
    public readonly List<ChestBonusConfig> Reward;

    public FTUETournamentFieldStatement(int place, List<ChestBonusConfig> reward, ParserContext context) : base(context)
    {
        RewardPlace = place;
        Reward = reward;
    }

    /// <summary>
    /// Writes through RewardByRank's indexer with the raw rank, so a later statement for the same
    /// rank overwrites an earlier one.
    /// </summary>
    public override void Apply(Config config) => config.FTUETournamentRewardConfig.RewardByRank[RewardPlace] = Reward;
}
