/*
 * Lists power-up types, numbered from Shovel = 0.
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
		Sunshine,
	}
}
