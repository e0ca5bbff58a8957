/*
 * Handles config keys ending in BoardItemRatio. The key prefix names a City, and the shared
 * CommonValueParser turns the value into a BoardItemRatio. Applying the statement stores the ratio
 * for that city in Config, overwriting any earlier entry.
 */
using System;
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.FieldStatements {
    public class BoardItemRatioFieldStatementParser : FieldStatementParser {
        private const string Suffix = nameof(BoardItemRatio);

        public override bool Match(ReadOnlySpan<char> key) {
            return key.EndsWith(Suffix);
        }

        public override Statement Parse(ParserContext context) {
            // Strips the suffix; a key "<City>BoardItemRatio" leaves "<City>" to parse, while an
            // unknown prefix is rejected.
            if (!Enum.TryParse(context.Key[..^Suffix.Length], out City city)) {
                return IgnoredFieldStatement.Error(this, "Failed to parse enum City", context);
            }

            var result = context.CommonValueParser.ParseValue<BoardItemRatio>(context.Value);
            // A value parse failure is converted into a faulted statement carrying that failure.
            if (result.Failure.HasValue) {
                return result.ToFaultedStatement(this, context);
            }

            return new BoardItemRatioFieldStatement(city, result.Result, context);
        }
    }

    public class BoardItemRatioFieldStatement : FieldStatement<Config> {
        public readonly City City;
        public readonly BoardItemRatio Ratio;
        
        public BoardItemRatioFieldStatement(City city, BoardItemRatio ratio, ParserContext context) : base(context) {
            City = city;
            Ratio = ratio;
        }

        public override void Apply(Config config) {
            config.BoardItemRatio[City] = Ratio;
        }
    }
}
