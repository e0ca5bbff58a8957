/*
 * Bit flags for how a level finished: one win bit, seven loss bits and abort at bit 11, which can
 * be combined.
 */
using System;
using ProtoBuf;
using Lime;

namespace Match.Statistics
	{
	[Flags]
	public enum FinishReasonFlags
		{
		None = 0,

		Win = 1 << 0,

		Lose_TimeBomb = 1 << 1,
		Lose_OutOfMoves = 1 << 2,
		Lose_TilesFail = 1 << 3,
		Lose_SouvenirGoalFail = 1 << 4,
		Lose_ScoreGoalFail = 1 << 5,
		Lose_ResourceGoalFail = 1 << 6,
		Lose_OutOfTime = 1 << 7,

		Abort = 1 << 11
		}
	}
