/*
 * Bonus types that can be spawned, numbered from AreaBomb = 0.
 */
namespace Match
{
	public enum SpawnableBonusType
	{
		AreaBomb,
		LineBomb,
		Lightning,
		Plasmaball,
		Kite,
		Moves,
	}
}
