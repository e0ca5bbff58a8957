/*
 * Event enqueued when the drag gesture on the dialog root is recognized.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class DragRecognized : BasicEventInstanced<DragRecognized>{}
}
