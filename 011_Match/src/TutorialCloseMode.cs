/*
 * Tutorial close modes, with Auto = 0 as the default.
 */
namespace Match
{
	public enum TutorialCloseMode
	{
		Auto,
		TapAnywhere,
		ManualBlocking,
		ManualNonBlocking,
		ClickThrough
	}
}
