/*
 * Four booster kinds; Energy is the zero default and there is no None.
 */
namespace Match
{
	public enum BoosterType
	{
		Energy,
		Lightning,
		Kites,
		PlasmaBall,
	}
}
