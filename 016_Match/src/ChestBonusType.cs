/*
 * Protobuf-serialized reward kinds a chest can give: power-ups, boosters, currencies, chests,
 * keys, infinite items and level helper bonuses.
 */
using Lime;
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum ChestBonusType
	{
		/// <summary>
		/// No ProtoEnum sets an explicit value, so the stored number is the declared position;
		/// inserting or reordering members changes how saved data decodes.
		/// </summary>
		[ProtoEnum]
		Shovel,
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
		/// Shovel through Shuffle match PowerUpType's values 0 to 13, but Energy to PlasmaBall are
		/// 14 to 17 here, not BoosterType's 0 to 3.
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
	}
}
