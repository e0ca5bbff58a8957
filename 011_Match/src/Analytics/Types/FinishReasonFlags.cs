/*
 * Bit flags for finish reasons, Win, Abort and one Lose_ value per cause, which can be OR-ed
 * together. No member uses bit 9, and Abort sits at bit 11, value 2048, between the goal-fail
 * bits.
 */
using System;

namespace Match.Analytics.Types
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
		Lose_IceGoalFail = 1 << 8,
		Lose_LineBombGoalFail = 1 << 10,
		Lose_AreaBombGoalFail = 1 << 12,
		Lose_MatchAroundGoalFail = 1 << 13,
		Lose_TrashGoalFail = 1 << 14,
		Lose_HiddenObjectGoalFail = 1 << 15,
		Abort = 1 << 11,
	}
}
