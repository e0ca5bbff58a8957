/*
 * Model for default avatar elements. Assets load from the Default folder under the element type,
 * there is no unlock message, and the element is marked seen when the dialog closes.
 */
using Match.Avatars.SelectAvatarDialog;

namespace Match.Avatars.Default
{
	public class DefaultAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => $"Shell/Ui/Social/Avatars/{Data.Type}/Default/{Data.Name}";
		public override string UnlockMessage => null;
		public override bool MarkAsSeenOnClose => true;
		public override string SeenTypeAnimationName { get; } = "PaidNewIndication";

		public DefaultAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
