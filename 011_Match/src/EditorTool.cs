/*
 * Level editor tools, numbered implicitly in declaration order. Leveled tool groups carry
 * NextSubTool attributes whose first argument links each level to another member of the same
 * group, forming a closed cycle. Their second argument names the same member throughout a group.
 * The third argument is false on every one except IceCubeLv3, and HideToolInLevelEditor marks Kite
 * and PlasmaBall.
 */
using System;

namespace Match
{
    public enum EditorTool
    {
        NormalCell,
        ArmourLv1,
        ArmourLv2,
        /// <summary>
        /// The block cycle runs Lv1, Lv2, Lv3, then back to Lv1, with BlockLv1 as the shared second
        /// argument.
        /// </summary>
        [NextSubTool(EditorTool.BlockLv2, EditorTool.BlockLv1, false)]
        BlockLv1,
        [NextSubTool(EditorTool.BlockLv3, EditorTool.BlockLv1, false)]
        BlockLv2,
        [NextSubTool(EditorTool.BlockLv1, EditorTool.BlockLv1, false)]
        BlockLv3,
        Item1,
        Item2,
        Item3,
        Item4,
        Item5,
        Item6,
        Item7,
        Item8,
        Item9,
        Item10,
        Item11,
        /// <summary>
        /// Chain has only two levels, so its cycle alternates between Lv1 and Lv2.
        /// </summary>
        [NextSubTool(EditorTool.ChainLvl2, EditorTool.ChainLvl1, false)]
        ChainLvl1,
        [NextSubTool(EditorTool.ChainLvl1, EditorTool.ChainLvl1, false)]
        ChainLvl2,
        Cornerstone,
        BlockerBomb,
        Desert,
        DeepDesert,
        Portal,
        TimedMarble,
        PowerUp,
        [NextSubTool(EditorTool.StickerLv2, EditorTool.StickerLv1, false)]
        StickerLv1,
        [NextSubTool(EditorTool.StickerLv3, EditorTool.StickerLv1, false)]
        StickerLv2,
        [NextSubTool(EditorTool.StickerLv1, EditorTool.StickerLv1, false)]
        StickerLv3,
        Walls,
        /// <summary>
        /// The ice cube cycle runs downward, Lv1 to Lv3 to Lv2 to Lv1, and the group shares
        /// IceCubeLv3 rather than its first level.
        /// </summary>
        [NextSubTool(EditorTool.IceCubeLv3, EditorTool.IceCubeLv3, false)]
        IceCubeLv1,
        [NextSubTool(EditorTool.IceCubeLv1, EditorTool.IceCubeLv3, false)]
        IceCubeLv2,
        /// <summary>
        /// This is the only NextSubTool attribute here with true as its third argument.
        /// </summary>
        [NextSubTool(EditorTool.IceCubeLv2, EditorTool.IceCubeLv3, true)]
        IceCubeLv3,
        /// <summary>
        /// Trash cycles upward like Block but shares TrashLv3 as its second argument.
        /// </summary>
        [NextSubTool(EditorTool.TrashLv2, EditorTool.TrashLv3, false)]
        TrashLv1,
        [NextSubTool(EditorTool.TrashLv3, EditorTool.TrashLv3, false)]
        TrashLv2,
        [NextSubTool(EditorTool.TrashLv1, EditorTool.TrashLv3, false)]
        TrashLv3,
        [NextSubTool(EditorTool.WallLv2, EditorTool.WallLv1, false)]
        WallLv1,
        [NextSubTool(EditorTool.WallLv3, EditorTool.WallLv1, false)]
        WallLv2,
        [NextSubTool(EditorTool.WallLv1, EditorTool.WallLv1, false)]
        WallLv3,
        IceBomb,
        ExtraMovesBomb,
        MatchAround,
        HiddenObject,
        FallDirection,
        Random,
        Lock,
        Key,
        Spawner,
        CornerstoneTarget,
        Walker,
        /// <summary>
        /// Baking mold has five levels starting at Lv0, cycling from Lv0 through Lv4 and back.
        /// </summary>
        [NextSubTool(EditorTool.BakingMoldLv1, EditorTool.BakingMoldLv0, false)]
        BakingMoldLv0,
        [NextSubTool(EditorTool.BakingMoldLv2, EditorTool.BakingMoldLv0, false)]
        BakingMoldLv1,
        [NextSubTool(EditorTool.BakingMoldLv3, EditorTool.BakingMoldLv0, false)]
        BakingMoldLv2,
        [NextSubTool(EditorTool.BakingMoldLv4, EditorTool.BakingMoldLv0, false)]
        BakingMoldLv3,
        [NextSubTool(EditorTool.BakingMoldLv0, EditorTool.BakingMoldLv0, false)]
        BakingMoldLv4,
        Carpet,
        BoosterSpawnForbidden,
        Generator,
        SpawnWeights,
        Conveyor,
        WaterCell,
        SpawnOrder,
        [HideToolInLevelEditor]
        Kite,
        [HideToolInLevelEditor]
        PlasmaBall,
        /// <summary>
        /// Wrapped candy, like ice cube, cycles Lv1 to Lv3 to Lv2 and shares Lv3.
        /// </summary>
        [NextSubTool(EditorTool.WrappedCandyLv3, EditorTool.WrappedCandyLv3, false)]
        WrappedCandyLv1,
        [NextSubTool(EditorTool.WrappedCandyLv1, EditorTool.WrappedCandyLv3, false)]
        WrappedCandyLv2,
        [NextSubTool(EditorTool.WrappedCandyLv2, EditorTool.WrappedCandyLv3, false)]
        WrappedCandyLv3,
        [NextSubTool(EditorTool.KiteGeneratorLv2, EditorTool.KiteGeneratorLv1, false)]
        KiteGeneratorLv1,
        [NextSubTool(EditorTool.KiteGeneratorLv3, EditorTool.KiteGeneratorLv1, false)]
        KiteGeneratorLv2,
        [NextSubTool(EditorTool.KiteGeneratorLv1, EditorTool.KiteGeneratorLv1, false)]
        KiteGeneratorLv3,
        /// <summary>
        /// Members after the attributed groups still take consecutive values, so inserting a tool
        /// shifts every later number.
        /// </summary>
        KiteGeneratorTarget,
        HorizontalLineBomb,
        VerticalLineBomb,
        AreaBomb,
        Lightning,
    }
}
