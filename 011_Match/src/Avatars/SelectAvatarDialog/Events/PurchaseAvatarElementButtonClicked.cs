/*
 * Event carrying the element whose purchase button was pressed.
 */
using Match.BuildYourIsland;

namespace Match.Avatars.SelectAvatarDialog.Events
{
	public class PurchaseAvatarElementButtonClicked : BasicEvent<AvatarElement>
	{
		public PurchaseAvatarElementButtonClicked(){}
	}
}
