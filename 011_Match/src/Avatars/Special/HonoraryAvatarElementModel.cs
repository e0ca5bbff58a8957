/*
 * Honorary citizen frame, unlocked for honorary citizens without the anniversary passport badge,
 * after the base check. Holders of the badge get the anniversary version instead.
 */
using Match.Avatars.SelectAvatarDialog;
using Match.Components;

namespace Match.Avatars.Special
{
	public class HonoraryAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => "Shell/Ui/Social/Avatars/Frame/Reward/HonoraryCitizen";
		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) =>
			base.IsUnlocked(progress) &&
			progress.HonoraryCitizen && 
			!progress.AnniversaryPassportBadge;
		public override string SeenTypeAnimationName { get; } = "NewIndication";
		
		public HonoraryAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
