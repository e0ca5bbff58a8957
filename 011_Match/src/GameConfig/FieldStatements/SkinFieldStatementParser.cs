/*
 * Handles keys ending in SkinUnlock or SkinParticlesUnlock. It strips whichever suffix applies to
 * get a Skins member and parses the value as an UnlockRange. Any key ending in SamSkinUnlock also
 * ends in SkinUnlock, so it matches here too.
 */
using System;
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.FieldStatements {
    public class SkinFieldStatementParser : FieldStatementParser {
        // e.g: AvatarFrameSkinUnlock
        private const string SkinConfigSuffix = "SkinUnlock";
        private const string SkinParticlesConfigSuffix = "SkinParticlesUnlock";

        public override bool Match(ReadOnlySpan<char> key) {
            return key.EndsWith(SkinConfigSuffix) || key.EndsWith(SkinParticlesConfigSuffix);
        }

        public override Statement Parse(ParserContext context) {
            // "SkinParticlesUnlock" does not end in "SkinUnlock", so this flag alone decides which
            // suffix length to strip. For example, "FrameSkinParticlesUnlock" leaves "Frame" with
            // isParticle true.
            var isParticle = context.Key.EndsWith(SkinParticlesConfigSuffix);
            
            var skinName =
                    context.Key[..(context.Key.Length - (isParticle ? SkinParticlesConfigSuffix : SkinConfigSuffix).Length)];

            if (!Enum.TryParse(skinName, out Skins skin)) {
                return IgnoredFieldStatement.Error(this, "Failed to parse skin name", context);
            }

            var valueResult = context.CommonValueParser.ParseValue<UnlockRange>(context.Value);
            if (valueResult.Failure.HasValue) {
                return valueResult.ToFaultedStatement(this, context);
            }

            return new SkinFieldStatement(skin, valueResult.Result, isParticle, context);
        }
    }
}
