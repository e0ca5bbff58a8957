/*
 * Event that makes the controller rebuild the element list for the current orientation.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class OrientationChanged : BasicEventInstanced<OrientationChanged> {}
}
