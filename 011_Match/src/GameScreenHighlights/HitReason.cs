/*
 * Hit causes take implicit values from 0, so Undefined is default(HitReason) and reordering shifts
 * every later value.
 */
namespace Match.GameScreenHighlights
{
	public enum HitReason
	{
		Undefined,
		Match,
		VerticalLineBonus,
		HorizontalLineBonus,
		AreaBombBonus,
		Earthquake,
		Waterfall,
		Sunshine,
		Shovel,
		Cloud,
		Oasis,
		SonicWave,
		SonicWaveFirstHit,
		ColorBomb,
		Empty,
		Booster,
		Collateral,
		SwapRocket,
		BarrierRocket
	}
}
