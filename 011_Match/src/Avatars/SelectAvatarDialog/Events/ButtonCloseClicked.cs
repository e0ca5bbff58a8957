/*
 * Close button event; one shared instance is enqueued on every click.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class ButtonCloseClicked : BasicEventInstanced<ButtonCloseClicked>{}
}
