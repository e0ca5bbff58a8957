/*
 * Bit flags recording how a level ended: a win, an abort, or one or more loss reasons combined.
 */
using System;

namespace Match.Analytics.Types
{
	[Flags]
	public enum FinishReasonFlags
	{
		None = 0,
		Win = 1,
		Lose_TimeBomb = 2,
		Lose_OutOfMoves = 4,
		Lose_TilesFail = 8,
		Lose_SouvenirGoalFail = 16,
		Lose_ScoreGoalFail = 32,
		Lose_ResourceGoalFail = 64,
		Lose_OutOfTime = 128,
		Lose_IceGoalFail = 256,
		Lose_LineBombGoalFail = 1024,
		Lose_AreaBombGoalFail = 4096,
		Lose_MatchAroundGoalFail = 8192,
		Lose_TrashGoalFail = 16384,
		Lose_HiddenObjectGoalFail = 32768,
		/// <summary>
		/// Abort sits at 2048, between the LineBomb and AreaBomb values.
		/// </summary>
		Abort = 2048,
	}
}
