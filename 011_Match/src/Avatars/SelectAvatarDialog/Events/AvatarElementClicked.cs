/*
 * Event carrying the tapped avatar element, which the controller scrolls to and selects.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class AvatarElementClicked : BasicEvent<AvatarElement>
	{
		public AvatarElementClicked(){}
	}
}
