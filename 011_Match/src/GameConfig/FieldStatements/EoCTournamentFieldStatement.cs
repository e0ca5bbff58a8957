/*
 * Parses the four "EoCTournament...Reward" keys into a statement that sets one placement reward on
 * config.EoCTournamentDefaultRewardConfig. Parse decides the place by testing the prefixes in
 * order, and Apply writes the reward list to the matching property. There is no league variant,
 * and any text after the prefix is ignored.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class EoCTournamentFieldStatementParser : FieldStatementParser
{
    private const string FirstPlaceRewardPrefix = "EoCTournamentFirstPlaceReward";
    private const string SecondPlaceRewardPrefix = "EoCTournamentSecondPlaceReward";
    private const string ThirdPlaceRewardPrefix = "EoCTournamentThirdPlaceReward";
    private const string ConsolationRewardPrefix = "EoCTournamentConsolationReward";

    /// <summary>
    /// These keys start with "EoC", so TournamentFieldStatementParser, whose prefixes begin with
    /// "Tournament", does not match them.
    /// </summary>
    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(FirstPlaceRewardPrefix) || key.StartsWith(SecondPlaceRewardPrefix) || key.StartsWith(ThirdPlaceRewardPrefix) || key.StartsWith(ConsolationRewardPrefix);

    public override Statement Parse(ParserContext context)
    {
        var rewardsParseResult = context.CommonValueParser.ParseValue<List<ChestBonusConfig>>(context.Value);
        if (rewardsParseResult.Failure.HasValue)
            return rewardsParseResult.ToFaultedStatement(this, context);
        
        // Consolation is the fallback. Since Match accepted the key, reaching it means the key
        // starts with the consolation prefix.
        var place = EoCTournamentFieldStatement.Place.Consolation;
        if (context.Key.StartsWith(FirstPlaceRewardPrefix))
            place = EoCTournamentFieldStatement.Place.First;
        else if (context.Key.StartsWith(SecondPlaceRewardPrefix))
            place = EoCTournamentFieldStatement.Place.Second;
        else if (context.Key.StartsWith(ThirdPlaceRewardPrefix))
            place = EoCTournamentFieldStatement.Place.Third;

        return new EoCTournamentFieldStatement(place, rewardsParseResult.Result, context);
    }
}

public class EoCTournamentFieldStatement : FieldStatement<Config>
{
    public readonly Place RewardPlace;
    public readonly List<ChestBonusConfig> Reward;

    /// <summary>
    /// Selects which of the four reward properties Apply overwrites.
    /// </summary>
    public enum Place
    {
        First,
        Second,
        Third,
        Consolation,
    }

    public EoCTournamentFieldStatement(Place place, List<ChestBonusConfig> reward, ParserContext context) : base(context)
    {
        RewardPlace = place;
        Reward = reward;
    }

    public override void Apply(Config config)
    {
        // The whole list reference is assigned, so a later statement for the same place replaces
        // an earlier one instead of merging with it.
        switch (RewardPlace)
        {
            case Place.First:
                config.EoCTournamentDefaultRewardConfig.FirstPlaceReward = Reward;
                break;
            case Place.Second:
                config.EoCTournamentDefaultRewardConfig.SecondPlaceReward = Reward;
                break;
            case Place.Third:
                config.EoCTournamentDefaultRewardConfig.ThirdPlaceReward = Reward;
                break;
            case Place.Consolation:
                config.EoCTournamentDefaultRewardConfig.ConsolationReward = Reward;
                break;
        }
    }
}
