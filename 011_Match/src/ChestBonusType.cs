/*
 * Protobuf-serializable list of chest reward kinds: boosters, currencies, lives, chests, keys,
 * infinite boosters, level helpers and event items. Only Shovel has an explicit value; every other
 * member takes the previous value plus one, so each name's wire number depends on its position.
 * protobuf-net writes an enum by its numeric value, so moving, inserting or removing a member
 * changes how existing data decodes.
 */
using ProtoBuf;

namespace Match
{
    [ProtoContract]
    public enum ChestBonusType {

        /// <summary>
        /// Shovel is pinned to zero, which also makes it the default for an unset field.
        /// </summary>
        [ProtoEnum]
        Shovel =0,

        [ProtoEnum]
        ExtraMoves,

        [ProtoEnum]
        ExtraTime,

        [ProtoEnum]
        Earthquake,

        [ProtoEnum]
        Wind,

        [ProtoEnum]
        BombFreeze,

        [ProtoEnum]
        Waterfall,

        [ProtoEnum]
        Cloud,

        [ProtoEnum]
        Oasis,

        [ProtoEnum]
        Stripes,

        [ProtoEnum]
        FrozenTime,

        [ProtoEnum]
        SonicWave,

        [ProtoEnum]
        ColorBomb,

        [ProtoEnum]
        Shuffle,

        /// <summary>
        /// Energy here is 14, while BoosterType.Energy is 0, so casting between the two enums by
        /// number does not line up.
        /// </summary>
        [ProtoEnum]
        Energy,

        [ProtoEnum]
        Lightning,

        [ProtoEnum]
        Kites,

        [ProtoEnum]
        PlasmaBall,

        [ProtoEnum]
        Coins,

        [ProtoEnum]
        GreenGems,

        [ProtoEnum]
        Tech,

        [ProtoEnum]
        Science,

        [ProtoEnum]
        Art,

        [ProtoEnum]
        Lives,

        [ProtoEnum]
        Vouchers,

        [ProtoEnum]
        Sunshine,

        [ProtoEnum]
        InfiniteLives,

        /// <summary>
        /// The chest entries run from 27 to 30 and differ from ChestKind values, where Bronze is 0.
        /// </summary>
        [ProtoEnum]
        BronzeChest,

        [ProtoEnum]
        SilverChest,

        [ProtoEnum]
        GoldChest,

        [ProtoEnum]
        DiamondChest,

        [ProtoEnum]
        SilverKey,

        [ProtoEnum]
        GoldKey,

        [ProtoEnum]
        InfiniteEnergy,

        [ProtoEnum]
        InfiniteLightning,

        [ProtoEnum]
        InfiniteKites,

        [ProtoEnum]
        InfinitePlasmaBall,

        [ProtoEnum]
        ResourcesForKB,

        [ProtoEnum]
        LevelHelperBonus1,

        [ProtoEnum]
        LevelHelperBonus2,

        [ProtoEnum]
        LevelHelperBonus3,

        [ProtoEnum]
        LevelHelperBonus4,

        [ProtoEnum]
        LevelHelperBonus5,

        [ProtoEnum]
        ExtraLives1,

        [ProtoEnum]
        ExtraLives2,

        [ProtoEnum]
        BingoBall,

        [ProtoEnum]
        BuildYourIslandTickets,

        [ProtoEnum]
        BuildYourIslandSpotSkin,

        [ProtoEnum]
        BuildYourIslandMonumentStatueSkin,

        [ProtoEnum]
        BuildYourIslandPearls,

        [ProtoEnum]
        BuildYourIslandTicketMania,

        [ProtoEnum]
        VIPAccount,

        [ProtoEnum]
        BuildYourIslandUpgrade,

        [ProtoEnum]
        BuildYourIslandEffect,

        [ProtoEnum]
        RewardCalendarStreak,

        [ProtoEnum]
        ExtraLives6,

        [ProtoEnum]
        AvatarElement,

        [ProtoEnum]
        AvatarFrame,

        [ProtoEnum]
        CreatureGuide_BBRE,

        /// <summary>
        /// The last member is 59; appending after it keeps every earlier number unchanged.
        /// </summary>
        [ProtoEnum]
        CreatureGuide_BBRH
    }
}
