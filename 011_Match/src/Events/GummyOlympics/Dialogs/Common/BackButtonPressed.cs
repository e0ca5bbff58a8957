/*
 * A shared event instance that signals a press of the back button.
 */
using Match.BuildYourIsland;

namespace Match.Events.GummyOlympics.Dialogs.Common
{
	public class BackButtonPressed : BasicEventInstanced<BackButtonPressed> { }
}
