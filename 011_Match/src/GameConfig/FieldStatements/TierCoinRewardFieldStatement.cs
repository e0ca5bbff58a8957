/*
 * Parses "<Name>TierCoinRewards" keys, whose value is a list of non-negative integers, into coin
 * tiers for a city. "AllFlowCities" and "AllEventCities" set defaults, and a City name adds a
 * per-city entry. Apply re-parses the name to pick the target.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class TierCoinRewardsFieldStatementParser : FieldStatementParser
{
    private const string Suffix = "TierCoinRewards";

    public override bool Match(ReadOnlySpan<char> key) => key.EndsWith(Suffix);

    public override Statement Parse(ParserContext context)
    {
        // Match guarantees that the key ends with the suffix, so IndexOf finds it and the name is
        // the text before its first occurrence.
        var name = context.Key.Substring(0, context.Key.IndexOf(Suffix));

        var listResult = context.CommonValueParser.ParseValue<List<int>>(context.Value, 3);
        if (listResult.Failure != null)
            return listResult.ToFaultedStatement(this, context);
        
        var coins = listResult.Result;
        // A single negative entry rejects the whole list.
        foreach (var coin in coins)
            if (coin < 0)
                return IgnoredFieldStatement.Error(this, $"Negative tier reward {coin} not allowed", context);

        // The city name is validated here, so Apply's enum lookup succeeds for any statement this
        // parser builds.
        if (name != "AllFlowCities" && name != "AllEventCities" &&
            !Toolbox.TryParseEnum<City>(name, out var _))
            return IgnoredFieldStatement.Error(this, "Invalid city", context);

        return new TierCoinRewardsFieldStatement(name, coins, context);
    }
}

public class TierCoinRewardsFieldStatement : FieldStatement<Config>
{
    public readonly string CityName;
    public readonly List<int> Coins;

    public TierCoinRewardsFieldStatement(string cityName, List<int> coins, ParserContext context) : base(context)
    {
        CityName = cityName;
        Coins = coins;
    }

    public override void Apply(Config config)
    {
        if (CityName == "AllFlowCities")
        {
            config.CityCoinsConfig.SetDefaultCoinsConfig(Coins);
        }
        else if (CityName == "AllEventCities")
        {
            config.CityCoinsConfig.SetDefaultEventCoinsConfig(Coins);
        }
        else if (Toolbox.TryParseEnum<City>(CityName, out var cityEnumValue))
        {
            config.CityCoinsConfig.Add(cityEnumValue, Coins);
        }
    }
}
