/*
 * Tutorial background dim levels. Medium is declared first, so it is the default value 0.
 */
namespace Match
{
	public enum TutorialBackgroundDim
	{
		Medium,
		Light,
		Dark,
		ExtraDark
	}
}
