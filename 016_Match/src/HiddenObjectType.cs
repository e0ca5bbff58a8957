/*
 * Hidden object kinds; Line is zero and Regular is declared last.
 */
namespace Match
{
	public enum HiddenObjectType
	{
		Line,
		Lightning,
		Bomb,
		Kite,
		Regular,
	}
}
