/*
 * Event carrying the chosen element type; the controller refills the list with it.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class BookmarkClicked : BasicEvent<AvatarElementType>
	{
		public BookmarkClicked(){}
	}
}
