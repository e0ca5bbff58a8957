/*
 * Level editor tool palette; members carrying NextSubTool name another member as their next
 * sub-tool.
 */
using System;
using Yuzu;

namespace Match
{
	public enum EditorTool
	{
		NormalCell,
		ArmourLv1,
		ArmourLv2,

		/// <summary>
		/// Block, Sticker, Trash and Wall levels each loop Lv1 to Lv2 to Lv3 and back to Lv1; Chain
		/// loops between its two levels.
		/// </summary>
		[NextSubTool(BlockLv2)]
		BlockLv1,
		[NextSubTool(BlockLv3)]
		BlockLv2,
		[NextSubTool(BlockLv1)]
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
		[NextSubTool(ChainLvl2)]
		ChainLvl1,
		[NextSubTool(ChainLvl1)]
		ChainLvl2,
		Cornerstone,
		BlockerBomb,
		Desert,
		DeepDesert,
		Portal,
		TimedMarble,
		PowerUp,
		[NextSubTool(StickerLv2)]
		StickerLv1,
		[NextSubTool(StickerLv3)]
		StickerLv2,
		[NextSubTool(StickerLv1)]
		StickerLv3,
		Walls,
		IceCube,
		[NextSubTool(TrashLv2)]
		TrashLv1,
		[NextSubTool(TrashLv3)]
		TrashLv2,
		[NextSubTool(TrashLv1)]
		TrashLv3,
		[NextSubTool(WallLv2)]
		WallLv1,
		[NextSubTool(WallLv3)]
		WallLv2,
		[NextSubTool(WallLv1)]
		WallLv3,
		IceBomb,
		ExtraMovesBomb,
		MatchAround,
		HiddenObject,
		FallDirection,
		Random,
		Lock,
		Key,
	}
}
