/*
 * Save button event; one shared instance is enqueued on every click.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class ButtonSaveClicked : BasicEventInstanced<ButtonSaveClicked>{}
}
