/*
 * Model for reward avatar elements, with assets from the Reward folder. It is unlocked only when
 * the base check passes and the player's progress already lists this element's data. It uses the
 * "NewIndication" seen animation.
 */
using Match.Components;
using Match.Avatars.SelectAvatarDialog;

namespace Match.Avatars.Reward
{
	public class RewardAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => $"Shell/Ui/Social/Avatars/{Data.Type}/Reward/{Data.Name}";
		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) => 
			base.IsUnlocked(progress) && 
			progress.AvatarsProgress.AvatarElements.Contains(Data);

		public override string SeenTypeAnimationName { get; } = "NewIndication";

		public RewardAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
