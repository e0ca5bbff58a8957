/*
 * Board item kinds serialized with protobuf. Marble1 to Marble11 take values 0 to 10, so
 * SpecialCount = 11 is one past the last marble. Special kinds take negative values, with gaps at
 * -3 and -10 to -12, and the two Random kinds sit at 100000 and 100001.
 */
using ProtoBuf;

namespace Match
{
	[ProtoContract]
	public enum ItemKind
	{
		None = -25,
		KiteGenerator = -24,
		WrappedCandy = -23,
		Generator = -22,
		SurpriseReward = -21,

		Key = -20,
		ExtraMovesBomb = -19,

		Sticker3 = -18,
		Sticker2 = -17,
		Sticker1 = -16,

		Trash3 = -15,
		Trash2 = -14,
		Trash1 = -13,

		BlockerBomb = -9,

		FakePaper33 = -8,
		FakePaper23 = -7,
		FakePaper22 = -6,
		FakePaper11 = -5,

		PlasmaBall = -4,
		FlashBomb = -2,

		Cornerstone = -1,
		Marble1 = 0,
		Marble2 = 1,
		Marble3 = 2,
		Marble4 = 3,
		Marble5 = 4,
		Marble6 = 5,
		Marble7 = 6,
		Marble8 = 7,
		Marble9 = 8,
		Marble10 = 9,
		Marble11 = 10,

		/// <summary>
		/// Set far above every other value here, so it cannot overlap a marble or special kind.
		/// </summary>
		Random = 100000,
		RandomItemForMatch3Tests = 100001,

		// Range bounds and aliases that callers compare against.
		SpecialCount = 11, Grid1 = SpecialCount,
		/// <summary>
		/// Many names share one value, such as Blue, Red and Apple, which all equal 0.
		/// Enum.ToString and Enum.GetName may return any of the names for a shared value, so
		/// compare values, not names.
		/// </summary>
		Marble0 = Marble1, Blue = Marble1, Blue1 = Marble1, Red = Marble1, Apple = Marble1, Jewel1 = Marble1, Circle_Red = Marble1, BonusFirst = Marble1, Fly = Marble1, Butterfly = Marble11,
		Instruction1 = Marble3, BasicMarble1 = Marble4, ColorMarble3 = Marble11,
		/// <summary>
		/// TrashDead aliases None, -25, the lowest value in the enum.
		/// </summary>
		Toy5 = Trash3, Toy3 = Trash1, GenShuffle = Trash1, PaperLU = FakePaper11, PaperRD = FakePaper33, TrashDead = None,
	}
}
