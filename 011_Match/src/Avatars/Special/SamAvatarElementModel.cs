/*
 * Model for the fixed Sam avatar asset; it is never unlocked, whatever the progress holds, and the
 * base check is skipped.
 */
namespace Match.Avatars.Special
{
	public class SamAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => "Shell/Ui/Social/Avatars/Avatar_Sam";

		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) => false;

		public override string SeenTypeAnimationName { get; } = "NewIndication";
		
		public SamAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
