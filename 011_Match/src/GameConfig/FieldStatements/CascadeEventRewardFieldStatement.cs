/*
 * Parses keys like "CascadeEventReward2" into a statement that places a reward list at 1-based
 * slot 2 of config.CascadeEventRewards. It follows the bingo reward parser, but Apply converts
 * each ChestBonusConfig into a ChestBonus built from its Type and MaxAmount and wraps them with
 * RewardList.Create.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class CascadeEventRewardFieldStatementParser : FieldStatementParser
{
    private const string Prefix = "CascadeEventReward";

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

        if (index < 1)
            return IgnoredFieldStatement.Error(this, $"Index must be in range 1 <= '{index}'", context);

        return new CascadeEventRewardFieldStatement(index, listResult.Result, context);
    }
}

public class CascadeEventRewardFieldStatement : FieldStatement<Config>
{
    public readonly int Index;
    public readonly List<ChestBonusConfig> Rewards;

    public CascadeEventRewardFieldStatement(int index, List<ChestBonusConfig> rewards, ParserContext context) : base(
        context)
    {
        Index = index;
        Rewards = rewards;
    }

    public override void Apply(Config config)
    {
        // The conversion runs on every Apply, so each application stores a freshly built
        // RewardList, and only Type and MaxAmount carry over from each config entry.
        var rewards = RewardList.Create(Rewards.Select(v => new ChestBonus(v.Type, v.MaxAmount)).ToList());
        // Gaps before Index are filled with new() placeholders and then the list is appended; an
        // existing slot is replaced in place.
        if (config.CascadeEventRewards.Count < Index)
        {
            while (config.CascadeEventRewards.Count < Index - 1)
            {
                config.CascadeEventRewards.Add(new());
            }
            config.CascadeEventRewards.Add(rewards);
        }
        else
        {
            config.CascadeEventRewards[Index - 1] = rewards;
        }
    }
}
