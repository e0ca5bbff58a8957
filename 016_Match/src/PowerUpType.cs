/*
 * Fifteen power-up kinds; the first fourteen share values with ChestBonusType, Sunshine does not.
 */
namespace Match
{
	public enum PowerUpType
	{
		Shovel,
		ExtraMoves,
		ExtraTime,
		Earthquake,
		Wind,
		BombFreeze,
		Waterfall,
		Cloud,
		Oasis,
		Stripes,
		FrozenTime,
		SonicWave,
		ColorBomb,
		Shuffle,
		Sunshine
	}
}
