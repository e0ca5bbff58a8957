/*
 * Frame for players who are both honorary citizens and holders of the anniversary passport badge,
 * on top of the base check. Its conditions exclude those of the plain honorary and plain passport
 * frames, so at most one of the three unlocks for a player.
 */
using Match.Avatars.SelectAvatarDialog;
using Match.Components;

namespace Match.Avatars.Special
{
	public class HonoraryAnniversaryAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => "Shell/Ui/Social/Avatars/Frame/Reward/HonoraryAnniversaryPassportBadge";
		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) => 
			base.IsUnlocked(progress) && 
			progress.HonoraryCitizen &&
			progress.AnniversaryPassportBadge;
		public override string SeenTypeAnimationName { get; } = "NewIndication";
		
		public HonoraryAnniversaryAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
