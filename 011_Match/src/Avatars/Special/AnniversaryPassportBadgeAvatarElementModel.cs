/*
 * Anniversary passport badge frame, unlocked when the base check passes and the player has the
 * badge but is not an honorary citizen. Honorary citizens with the badge get the honorary
 * anniversary frame instead.
 */
using Match.Avatars.Paid;
using Match.Avatars.SelectAvatarDialog;
using Match.Components;

namespace Match.Avatars.Special
{
	public class AnniversaryPassportBadgeAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => "Shell/Ui/Social/Avatars/Frame/Reward/AnniversaryPassportBadge";
		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) => 
			base.IsUnlocked(progress) && 
			!progress.HonoraryCitizen &&
			progress.AnniversaryPassportBadge;
		public override string SeenTypeAnimationName { get; } = "NewIndication";
		
		public AnniversaryPassportBadgeAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
