/*
 * Background dim strength; Medium is declared first, so it is zero.
 */
namespace Match
{
	public enum TutorialBackgroundDim
	{
		Medium,
		Light,
		Dark,
	}
}
