/*
 * Handles three families of team tournament keys: consolation prize rank counts, per-rank and
 * consolation rewards, and level thresholds per league. The count and reward keys may end in
 * "League<n>". With that suffix, Apply writes to a per-league TournamentRewardConfig created on
 * first use; without it, Apply writes to the default player or team config. The key containing
 * "Player" selects the player side. Count and reward statements for the same league and side reach
 * the same object, so they combine whatever their order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.ConfigParser;

namespace Match.GameConfig.FieldStatements;

public class TeamTournamentPrizeRankFieldStatementParser : FieldStatementParser
{
    private const string TeamConsolationPrizeRankCountPrefix = "TeamTournamentTeamConsolationPrizeRankCount";
    private const string PlayerConsolationPrizeRankCountPrefix = "TeamTournamentPlayerConsolationPrizeRankCount";

    /// <summary>
    /// After "Consolation", these prefixes continue with "PrizeRankCount" while
    /// TeamTournamentFieldStatementParser's continue with "Reward", so each key is claimed by only
    /// one of the two parsers.
    /// </summary>
    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(TeamConsolationPrizeRankCountPrefix) || key.StartsWith(PlayerConsolationPrizeRankCountPrefix);

    public override Statement Parse(ParserContext context)
    {
        var success = int.TryParse(context.Value, out var count);
        if (!success)
            return IgnoredFieldStatement.Error(this, "Failed to parse count", context);

        // None of the prefixes contain "League", so the first match is the suffix. Everything
        // after it must be an integer; for example, "...PrizeRankCountLeague3" gives league 3.
        var leaguePosition = context.Key.IndexOf("League");
        int? league = null;
        if (leaguePosition != -1)
        {
           success = int.TryParse(context.Key.Substring(leaguePosition + "League".Length), out var l);
           if (!success)
               return IgnoredFieldStatement.Error(this, "Failed to parse league", context);
           league = l;
        }

        // The team prefix does not contain "Player", so this check tells the two prefixes apart.
        var isPlayerConfig = context.Key.Contains("Player");

        return new TeamTournamentPrizeRankFieldStatement(league, isPlayerConfig, count, context);
    }
}

public class TeamTournamentPrizeRankFieldStatement : FieldStatement<Config>
{
    /// <summary>
    /// Null means the default config rather than a per-league one.
    /// </summary>
    public readonly int? League;
    public readonly bool IsPlayerConfig;
    public readonly int Count;
    
    public TeamTournamentPrizeRankFieldStatement(int? league, bool isPlayerConfig, int count, ParserContext context) : base(context)
    {
        League = league;
        Count = count;
        IsPlayerConfig = isPlayerConfig;
    }

    public override void Apply(Config config)
    {
        TournamentRewardConfig tournamentRewardConfig;
        if (League != null)
        {
            // Player and team statements use separate dictionaries, so the same league number
            // holds a different config for each side.
            var configsPerLeague = IsPlayerConfig ? config.TeamTournamentPlayerRewardConfigsPerLeague : config.TeamTournamentTeamRewardConfigsPerLeague;
            // A league seen for the first time gets a fresh TournamentRewardConfig, not a copy of
            // the default one.
            if (!configsPerLeague.TryGetValue(League.Value, out tournamentRewardConfig))
            {
                tournamentRewardConfig = new TournamentRewardConfig();
                configsPerLeague[League.Value] = tournamentRewardConfig;
            }    
        }
        else
        {
            tournamentRewardConfig = IsPlayerConfig ? config.TeamTournamentDefaultPlayerRewardConfig : config.TeamTournamentDefaultTeamRewardConfig;
        }

        // Only the count is set; rewards already on the same object are left as they are.
        tournamentRewardConfig.ConsolationPrizeRankCount = Count;
    }
}

public class TeamTournamentFieldStatementParser : FieldStatementParser
{
    private const string PlayerRewardPrefix = "TeamTournamentPlayerRewardRank";
    private const string PlayerConsolationRewardPrefix = "TeamTournamentPlayerConsolationReward";
    private const string TeamRewardPrefix = "TeamTournamentTeamRewardRank";
    private const string TeamConsolationRewardPrefix = "TeamTournamentTeamConsolationReward";

    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(PlayerRewardPrefix) || key.StartsWith(PlayerConsolationRewardPrefix) || key.StartsWith(TeamRewardPrefix) || key.StartsWith(TeamConsolationRewardPrefix);

    public override Statement Parse(ParserContext context)
    {
        var rewardsParseResult = context.CommonValueParser.ParseValue<List<ChestBonusConfig>>(context.Value);
        List<ChestBonusConfig>? rewards;
        // Unlike the other reward parsers, a bad value does not drop the statement. It becomes a
        // warning and an empty list, so Apply still replaces that slot's reward with an empty
        // list.
        if (rewardsParseResult.Failure.HasValue)
        {
            context.Warning(rewardsParseResult.Original.Message);
            rewards = new List<ChestBonusConfig>();
        } else rewards = rewardsParseResult.Result;
        
        var leaguePosition = context.Key.IndexOf("League");
        int? league = null;
        if (leaguePosition != -1)
        {
            var success = int.TryParse(context.Key.Substring(leaguePosition + "League".Length), out var l);
            if (!success)
                return IgnoredFieldStatement.Error(this, "Failed to parse league", context);
            league = l;
        }

        var isPlayerConfig = context.Key.Contains("Player");

        int? rank = null;
        if (context.Key.StartsWith(PlayerRewardPrefix))
        {
            // The rank is the text between the prefix and "League". For example,
            // "TeamTournamentPlayerRewardRank3League2" gives rank 3 and league 2. Without a league
            // suffix, the whole remainder is the rank.
            var success = int.TryParse(context.Key[PlayerRewardPrefix.Length..].Split(new[]{ "League" }, StringSplitOptions.None)[0], out var r);
            if (!success)
                return IgnoredFieldStatement.Error(this, "Failed to parse reward rank", context);
            rank = r;
        }
        else if (context.Key.StartsWith(PlayerConsolationRewardPrefix))
        {
            // Consolation keys carry no rank, and a null rank makes Apply set ConsolationReward.
            rank = null;
        }
        else if (context.Key.StartsWith(TeamRewardPrefix))
        {
            var success = int.TryParse(context.Key[TeamRewardPrefix.Length..].Split(new[] { "League" }, StringSplitOptions.None)[0], out var r);
            if (!success)
                return IgnoredFieldStatement.Error(this, "Failed to parse reward rank", context);
            rank = r;
        }
        else if (context.Key.StartsWith(TeamConsolationRewardPrefix))
        {
            rank = null;
        }
        else
        {
            return IgnoredFieldStatement.Error(this, "Unknown reward field", context);
        }

        return new TeamTournamentFieldStatement(league, rank, isPlayerConfig, rewards, context);
    }
}

public class TeamTournamentFieldStatement : FieldStatement<Config>
{
    /// <summary>
    /// Null marks the consolation reward; otherwise this is the key into RewardByRank.
    /// </summary>
    public readonly int? Rank;
    public readonly int? League;
    public readonly bool IsPlayerConfig;
    public readonly List<ChestBonusConfig> Reward;

    public TeamTournamentFieldStatement(int? league, int? rank, bool isPlayerConfig, List<ChestBonusConfig> reward, ParserContext context) : base(context)
    {
        League = league;
        Rank = rank;
        Reward = reward;
        IsPlayerConfig = isPlayerConfig;
    }

    public override void Apply(Config config)
    {
        TournamentRewardConfig tournamentRewardConfig;
        if (League != null)
        {
            var configsPerLeague = IsPlayerConfig ? config.TeamTournamentPlayerRewardConfigsPerLeague : config.TeamTournamentTeamRewardConfigsPerLeague;
            if (!configsPerLeague.TryGetValue(League.Value, out tournamentRewardConfig))
            {
                tournamentRewardConfig = new TournamentRewardConfig();
                configsPerLeague[League.Value] = tournamentRewardConfig;
            }    
        }
        else
        {
            tournamentRewardConfig = IsPlayerConfig ? config.TeamTournamentDefaultPlayerRewardConfig : config.TeamTournamentDefaultTeamRewardConfig;
        }

        // Rank and consolation entries live on the TournamentRewardConfig chosen above, so only
        // the addressed slot is replaced.
        if (Rank != null)
        {
            tournamentRewardConfig.RewardByRank[Rank.Value] = Reward;
        }
        else
        {
            tournamentRewardConfig.ConsolationReward = Reward;
        }
    }
}

public class TeamTournamentLeagueFieldStatementParser : FieldStatementParser
{
    /// <summary>
    /// Keys like "TeamTournamentLevelThresholdLeague4" with an integer value set the level
    /// threshold for league 4. Both the key suffix and the value must parse as integers.
    /// </summary>
    private const string Prefix = "TeamTournamentLevelThresholdLeague";
    
    public override bool Match(ReadOnlySpan<char> key) => key.StartsWith(Prefix);

    public override Statement Parse(ParserContext context)
    {
        var success = int.TryParse(context.Key[Prefix.Length..], out var league);
        if (!success)
            return IgnoredFieldStatement.Error(this, "Failed to parse league", context);
        
        success = int.TryParse(context.Value, out var levels);
        if (!success)
            return IgnoredFieldStatement.Error(this, "Failed to parse levels", context);

        return new TeamTournamentLeagueFieldStatement(league, levels, context);
    }
}

public class TeamTournamentLeagueFieldStatement : FieldStatement<Config>
{
    public readonly int League;
    public readonly int Levels;

    public TeamTournamentLeagueFieldStatement(int league, int levels, ParserContext context) : base(context)
    {
        League = league;
        Levels = levels;
    }

    public override void Apply(Config config)
    {
        // Written through the indexer, so a repeated league overwrites the earlier threshold.
        config.TeamTournamentLeagueLevelThresholds[League] = Levels;
    }
}
