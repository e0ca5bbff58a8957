/*
 * Enumerates named text fields, grouped by goal, timer, blocker bomb, stone, limit and other
 * settings.
 */
namespace Match
{
	public enum TxtFields
	{
		ScienceGoalFld,
		EngineeringGoalFld,
		AestheticsGoalFld,

		TimerCountFld,

		BlockerBombCapacityFld,
		MoreBlockerBombFld,
		BlockerBombTurnsFld,

		// Stones
		MoreStonesFld,
		StoneTurnsFld,

		TimeLimitFld,

		DifficultyFld,
		TurnLimitFld,

		TrashFld,

		TornadoFld,

		ScoreFld,
	}
}
