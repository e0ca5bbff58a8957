/*
 * Parses "Tournament<Place>Reward" keys, which may end in "League<n>", into a statement that sets
 * one placement reward. Without a league, the default TournamentRewardConfig is changed; with one,
 * the per-league entry is looked up and created on first use. The value is parsed before the
 * league, and the place is picked by testing the prefixes in order.
 */
using System;
using System.Collections.Generic;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class TournamentFieldStatementParser : FieldStatementParser
{
    private const string FirstPlaceRewardPrefix = "TournamentFirstPlaceReward";
    private const string SecondPlaceRewardPrefix = "TournamentSecondPlaceReward";
    private const string ThirdPlaceRewardPrefix = "TournamentThirdPlaceReward";
    private const string ConsolationRewardPrefix = "TournamentConsolationReward";

    /// <summary>
    /// Keys starting with "EoC" or "TeamTournament" do not start with these prefixes, so they are
    /// left to their own parsers.
    /// </summary>
    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(FirstPlaceRewardPrefix) || key.StartsWith(SecondPlaceRewardPrefix) || key.StartsWith(ThirdPlaceRewardPrefix) || key.StartsWith(ConsolationRewardPrefix);

    public override Statement Parse(ParserContext context)
    {
        var rewardsParseResult = context.CommonValueParser.ParseValue<List<ChestBonusConfig>>(context.Value);
        if (rewardsParseResult.Failure.HasValue)
            return rewardsParseResult.ToFaultedStatement(this, context);
        
        // No prefix contains "League", so its first occurrence marks the suffix. For example,
        // "TournamentSecondPlaceRewardLeague2" gives league 2, and non-integer text after it fails
        // the statement.
        var position = context.Key.IndexOf("League");
        int? league = null;
        if (position != -1)
        {
            var success = int.TryParse(context.Key.Substring(position + "League".Length), out var l);
            if (!success)
                return IgnoredFieldStatement.Error(this, "Failed to parse league", context);
            league = l;
        }

        // Consolation is the fallback. Since Match accepted the key, it is reached only when the
        // key starts with the consolation prefix.
        var place = TournamentFieldStatement.Place.Consolation;
        if (context.Key.StartsWith(FirstPlaceRewardPrefix))
            place = TournamentFieldStatement.Place.First;
        else if (context.Key.StartsWith(SecondPlaceRewardPrefix))
            place = TournamentFieldStatement.Place.Second;
        else if (context.Key.StartsWith(ThirdPlaceRewardPrefix))
            place = TournamentFieldStatement.Place.Third;

        return new TournamentFieldStatement(league, place, rewardsParseResult.Result, context);
    }
}

public class TournamentFieldStatement : FieldStatement<Config>
{
    public readonly Place RewardPlace;
    /// <summary>
    /// Null selects TournamentDefaultRewardConfig.
    /// </summary>
    public readonly int? League;
    public readonly List<ChestBonusConfig> Reward;

    public enum Place
    {
        First,
        Second,
        Third,
        Consolation,
    }

    public TournamentFieldStatement(int? league, Place place, List<ChestBonusConfig> reward, ParserContext context) : base(context)
    {
        League = league;
        RewardPlace = place;
        Reward = reward;
    }

    public override void Apply(Config config)
    {
        TournamentRewardConfig tournamentRewardConfig;
        if (League != null)
        {
            // A new league entry starts from a freshly constructed TournamentRewardConfig, not
            // from the default config. Places not set for that league keep whatever that
            // constructor gives them.
            if (!config.TournamentRewardConfigsPerLeague.TryGetValue(League.Value, out tournamentRewardConfig))
            {
                tournamentRewardConfig = new TournamentRewardConfig();
                config.TournamentRewardConfigsPerLeague[League.Value] = tournamentRewardConfig;
            }    
        }
        else
        {
            tournamentRewardConfig = config.TournamentDefaultRewardConfig;
        }

        // Only the property for this place is replaced and other places on the same config are
        // kept, so statements for one league can arrive in any order.
        switch (RewardPlace)
        {
            case Place.First:
                tournamentRewardConfig.FirstPlaceReward = Reward;
                break;
            case Place.Second:
                tournamentRewardConfig.SecondPlaceReward = Reward;
                break;
            case Place.Third:
                tournamentRewardConfig.ThirdPlaceReward = Reward;
                break;
            case Place.Consolation:
                tournamentRewardConfig.ConsolationReward = Reward;
                break;
        }
    }
}
