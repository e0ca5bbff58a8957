/*
 * Holds one event skin's unlock range and whether it applies to the particles variant. Apply
 * passes both to SkinsConfig.AddEventSkinUnlockRange.
 */
using Match.ConfigParser;
using TravelMatch.Types;

namespace Match.GameConfig.FieldStatements {
    public class SkinFieldStatement : FieldStatement<Config> {
        public readonly Skins Skin;
        public readonly UnlockRange UnlockRange;
        public readonly bool IsParticle;
        
        public SkinFieldStatement(Skins skin, UnlockRange range, bool isParticle, ParserContext context) : base(context) {
            Skin = skin;
            UnlockRange = range;
            IsParticle = isParticle;
        }

        public override void Apply(Config config) {
            config.SkinsConfig.AddEventSkinUnlockRange(Skin, IsParticle, UnlockRange);
        }
    }
}
