namespace Match
{
	/// <summary>
	/// Names of Cell.blocked values as the board code reads them; the values are Board's blocker
	/// constants.
	/// </summary>
	public static class Blocked
	{
		public const int
			None = Board.None,
			Yellow1 = Board.Obstacle1, Yellow2 = Board.Obstacle2, Yellow3 = Board.Obstacle3,
			Wall1005 = Board.Obstacle1, Wall1010 = Board.Obstacle2, Wall1050 = Board.Obstacle3,
			Sticker1005 = Board.Sticker1, Sticker1010 = Board.Sticker2, Sticker1050 = Board.Sticker3,
			Wall2005 = Board.Sticker1, Wall2010 = Board.Sticker2, Wall2050 = Board.Sticker3,
			IceCubeIdle1 = Board.IceCube1, IceCubeIdleBegin2020 = Board.IceCube1,
			IceCubeChain1 = Board.Chain1,
			Desert2020 = Board.Desert, Desert2020Deep = Board.DeepDesert,
			Walker = Board.Walker, GeneratorReplacement = Board.Generator, KiteGenerator = Board.KiteGenerator;
	}

	public static class BlockedType
	{
		public const int None = Board.None, DeepDesert = Board.DeepDesert, Rocket = Board.Desert,
			Chibi = Board.Walker, WalkerHalf = Board.Walker, CarpetBlocked = Board.Walker;
	}

	public static class BlockType
	{
		public const int Normal = Board.None, Cloud = Board.Desert, Walker = Board.Walker;
	}

	public static class CellBlockType
	{
		public const int None = Board.None, StickerYellow = Board.Sticker1, StickerRed = Board.Sticker3;
	}

	/// <summary>
	/// Cell.blocked values of cells that other effects leave alone: a walker's cocoon and the
	/// generators that hold backpack and gift items.
	/// </summary>
	public static class SpecialFlags
	{
		public const int Cocoon = Board.Walker, Backpack = Board.Generator, Gift = Board.KiteGenerator;
	}

	public static class CellLockState
	{
		public const int None = 0;
	}

	public static class ItemState
	{
		public const CellState Normal = CellState.Idle;
	}

	/// <summary>
	/// Blocker kinds by Cell.blocked value, grouped by strength (1 to 3 hits).
	/// </summary>
	public enum BlockerType
	{
		Obstacle1 = Board.Obstacle1, Obstacle2 = Board.Obstacle2, Obstacle3 = Board.Obstacle3,
		Stone = Board.Sticker1, Stone2 = Board.Sticker2, Tornado = Board.Sticker3,
		Baffle1 = Board.IceCube1, Baffle2 = Board.IceCube2, Baffle3 = Board.IceCube3,
		BlockerBomb = Board.Chain1, RangedStone = Board.Chain2, SnitchMarbleSpill = Board.Chain2,
		CementMixer = Board.Desert, DeepDesert = Board.DeepDesert, BigBlocker = Board.Walker,
		BakingMoldMin = Board.BakingMoldEmpty, BakingMoldMax = Board.BakingMoldFour,
		Generator = Board.Generator, KiteGenerator = Board.KiteGenerator
	}
}
