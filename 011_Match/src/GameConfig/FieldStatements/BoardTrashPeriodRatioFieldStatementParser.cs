/*
 * Handles config keys ending in BoardTrashPeriodRatio. The key prefix names a City, and the value
 * is parsed by the shared CommonValueParser. Applying the statement writes the ratio into Config
 * for that city, replacing any previous value.
 */
using System;
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.FieldStatements {
    public class BoardTrashPeriodRatioFieldStatementParser : FieldStatementParser {
        private const string Suffix = nameof(BoardTrashPeriodRatio);

        public override bool Match(ReadOnlySpan<char> key) {
            return key.EndsWith(Suffix);
        }

        public override Statement Parse(ParserContext context) {
            // Removes the suffix so that "<City>BoardTrashPeriodRatio" leaves "<City>" to parse as
            // the enum. A bare suffix leaves an empty name, which fails to parse.
            if (!Enum.TryParse(context.Key[..^Suffix.Length], out City city)) {
                return IgnoredFieldStatement.Error(this, "Failed to parse enum City", context);
            }

            var result = context.CommonValueParser.ParseValue<BoardTrashPeriodRatio>(context.Value);
            if (result.Failure.HasValue) {
                return result.ToFaultedStatement(this, context);
            }

            return new BoardTrashPeriodRatioFieldStatement(city, result.Result, context);
        }
    }

    public class BoardTrashPeriodRatioFieldStatement : FieldStatement<Config> {
        public readonly City City;
        public readonly BoardTrashPeriodRatio Ratio;
        
        public BoardTrashPeriodRatioFieldStatement(City city, BoardTrashPeriodRatio ratio, ParserContext context) : base(context) {
            City = city;
            Ratio = ratio;
        }

        public override void Apply(Config config) {
            config.BoardTrashPeriodRatio[City] = Ratio;
        }
    }
}
