/*
 * Monument statue charge states with explicit values 0 to 2, where Disabled is the default.
 */
namespace Match.BuildYourIsland
{
	public enum MonumentStatueChargeState
	{
		Disabled = 0,
		Charged = 1,
		Discharged = 2,
	}
}
