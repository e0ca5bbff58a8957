/*
 * Tutorial close modes: auto, tap anywhere, manual blocking or not, click-through.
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
