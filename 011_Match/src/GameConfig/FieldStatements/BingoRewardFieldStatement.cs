/*
 * Turns a key such as "BingoReward3", whose value is a list of ChestBonusConfig, into a statement
 * that stores that list at 1-based slot 3 of config.BingoReward. The value is parsed before the
 * index, so a bad value is reported even when the index is also bad.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class BingoRewardFieldStatementParser : FieldStatementParser
{
    private const string Prefix = "BingoReward";

    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(Prefix);

    public override Statement Parse(ParserContext context)
    {
        var listResult = context.CommonValueParser.ParseValue<List<ChestBonusConfig>>(context.Value);
        if (listResult.Failure.HasValue)
            return listResult.ToFaultedStatement(this, context);

        var indexString = context.Key[Prefix.Length..];
        var success = int.TryParse(indexString, out var index);
        if (!success)
            return IgnoredFieldStatement.Error(this, "Failed to parse index", context);

        // Zero and negatives are rejected because Apply writes to Index - 1.
        if (index < 1)
            return IgnoredFieldStatement.Error(this, $"Index must be in range 1 <= '{index}'", context);

        return new BingoRewardFieldStatement(index, listResult.Result, context);
    }
}

public class BingoRewardFieldStatement : FieldStatement<Config>
{
    public readonly int Index;
    public readonly List<ChestBonusConfig> Rewards;

    public BingoRewardFieldStatement(int index, List<ChestBonusConfig> rewards, ParserContext context) : base(context)
    {
        Index = index;
        Rewards = rewards;
    }

    public override void Apply(Config config)
    {
        // Missing slots before Index are padded with empty entries. Example: with Count 1 and
        // Index 4, two empty entries are added (Count 3) and Rewards is appended as slot 4. With
        // Count 5, slot 4 is overwritten instead.
        if (config.BingoReward.Count < Index)
        {
            while (config.BingoReward.Count < Index - 1)
            {
                config.BingoReward.Add(new());
            }
            config.BingoReward.Add(Rewards);
        }
        else
        {
            config.BingoReward[Index - 1] = Rewards;
        }
    }
}
