/*
 * Declares a tap-to-skip click event and an autotest probe event.
 */
using Match.BuildYourIsland;

namespace Match
{
	public class TapToSkipClicked : BasicEventInstanced<TapToSkipClicked>
	{
	}

	public class AutoTestProbe : BasicEvent
	{
	}
}
