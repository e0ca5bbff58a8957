/*
 * Break kinds, with Default as zero and the rest naming specific effects.
 */
namespace Match
{
	public enum BreakType
	{
		Default,
		Earthquake,
		Waterfall,
		Kite,
		SonicWave,
		ColorBomb,
		Shovel,
		FlashBomb,
		Tornado,
		FlashBombFinish,
		Cloud,
		Oasis,
		Sunshine,
		HiddenObjectRelease
	}
}
