/*
 * Parses a CityLevelsCompletedFilter block of the form "City, count" and builds a filter on how
 * many levels the player has recorded for that city. The parser checks four things in order: the
 * token count, the City enum name, the integer, and that the count is not negative. It returns an
 * ignored error statement at the first failure. The filter reads raw city data from the supplied
 * player parameters.
 */
using System;
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.BlockStatements {
    public class CityLevelsCompletedBlockStatementParser : SegmentFilterBlockStatementParser {
        public CityLevelsCompletedBlockStatementParser() : base("CityLevelsCompletedFilter", "FilterEnd") { }

        protected override BlockStatement ParseInternal(ParserContext context) {
            // For example, "<City>, 5" gives two tokens; any other token count is rejected below.
            var tokens = context.Value.SplitTrim(',', false);

            if (tokens.Length != 2) {
                return IgnoredBlockStatement.Error(this, $"Expected 2 tokens instead of {tokens.Length}", context);
            }

            if (!Enum.TryParse(tokens[0], out City city)) {
                return IgnoredBlockStatement.Error(this, $"Failed to parse City from '{tokens[0]}'", context);
            }

            if (!int.TryParse(tokens[1], out var levels)) {
                return IgnoredBlockStatement.Error(this, $"Failed to parse int levels from '{tokens[1]}'", context);
            }

            if (levels < 0) {
                return IgnoredBlockStatement.Error(this, $"Levels can't be less than zero", context);
            }

            return new CityLevelsCompletedBlockStatement(city, levels, context);
        }
    }

    public class CityLevelsCompletedBlockStatement : SegmentFilterBlockStatement {
        public readonly City City;
        public readonly int LevelsCompleted;
        
        public CityLevelsCompletedBlockStatement(City city, int levels, ParserContext context) : base(context) {
            City = city;
            LevelsCompleted = levels;
        }
        
        protected override bool CheckInternal(PlayerParameters parameters) {
            var cityData = parameters.Progress.GetCityDataRaw(City);
            if (cityData == null) {
                // Not started playing this city yet
                return false;
            }

            // A zero threshold passes for any city the player has started, even when no level list
            // exists yet.
            if (LevelsCompleted == 0) {
                return true;
            }

            if (cityData.Levels == null) {
                return false;
            }
            
            // Passes once at least LevelsCompleted entries are recorded; a threshold of 3 passes
            // with 3 or more levels.
            return LevelsCompleted <= cityData.Levels.Count;
        }

        public override string ToDebugString() {
            // The debug text reads the global The.Progress instead of the parameters, and shows 0
            // when the city data or its level list is missing.
            return GetDebugStringPrefix() + $"CityLevelsCompletedFilter: {City}, {LevelsCompleted} | ({The.Progress.GetCityDataRaw(City)?.Levels?.Count ?? 0})"; 
        }
    }
}
