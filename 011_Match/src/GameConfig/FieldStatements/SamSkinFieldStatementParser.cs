/*
 * Handles keys ending in SamSkinUnlock. The prefix must name a SamSkin member, and the value is
 * parsed by CommonValueParser into an UnlockRange. Applying the statement passes the skin and its
 * range to SkinsConfig.AddSamSkinUnlockRange.
 */
using System;
using Match.ConfigParser;
using TravelMatch.Types.Sam;

namespace Match.GameConfig.FieldStatements {
    public class SamSkinFieldStatementParser : FieldStatementParser {
        private const string Suffix = "SamSkinUnlock";

        public override bool Match(ReadOnlySpan<char> key) {
            return key.EndsWith(Suffix);
        }

        public override Statement Parse(ParserContext context) {
            // Strips the suffix; "<SamSkin>SamSkinUnlock" leaves "<SamSkin>". Case-sensitive
            // Enum.TryParse rejects unknown names.
            if (!Enum.TryParse(context.Key[..^Suffix.Length], out SamSkin samSkin)) {
                return IgnoredFieldStatement.Error(this, "Failed to parse skin name", context);
            }

            var valueResult = context.CommonValueParser.ParseValue<UnlockRange>(context.Value);
            // A value parse failure is turned into a faulted statement, and no skin statement is
            // built.
            if (valueResult.Failure.HasValue) {
                return valueResult.ToFaultedStatement(this, context);
            }

            return new SamSkinFieldStatement(samSkin, valueResult.Result, context);
        }
    }

    public class SamSkinFieldStatement : FieldStatement<Config> {
        public readonly SamSkin SkinName;
        public readonly UnlockRange UnlockRange;
        
        public SamSkinFieldStatement(SamSkin skin, UnlockRange range, ParserContext context) : base(context) {
            SkinName = skin;
            UnlockRange = range;
        }

        public override void Apply(Config config) {
            config.SkinsConfig.AddSamSkinUnlockRange(SkinName, UnlockRange);
        }
    }
}
