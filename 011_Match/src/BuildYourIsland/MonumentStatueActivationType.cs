/*
 * Monument statue activation types, with explicit values Active = 0 and Passive = 1.
 */
namespace Match.BuildYourIsland
{
	public enum MonumentStatueActivationType
	{
		Active = 0,
		Passive = 1,
	}
}
