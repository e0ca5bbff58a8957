/*
 * Model for avatar elements bought with a resource. The price and currency come from its config.
 * It counts as unlocked only when the base check passes and the player's progress already holds
 * its data. For a locked element, SetupAvatarElement shows the currency badge and disables the
 * check mark, while unlocked elements are left unchanged.
 */
using Match.Avatars.SelectAvatarDialog;
using Match.Components;

namespace Match.Avatars.Paid
{
	public class PaidAvatarElementModel : AvatarElementModel
	{
		private readonly PaidAvatarElementConfig config;
		
		public override string AssetPath => $"Shell/Ui/Social/Avatars/{Data.Type}/Paid/{Data.Name}";
		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) => 
			base.IsUnlocked(progress) && 
			progress.AvatarsProgress.AvatarElements.Contains(Data);

		public override bool MarkAsSeenOnClose => true;

		public int Cost => config.Cost;
		public ResourceType ResourceType => config.ResourceType;
		public override string SeenTypeAnimationName { get; } = "PaidNewIndication";

		public PaidAvatarElementModel(PaidAvatarElementConfig config, AvatarElementData data) : base(data)
		{
			this.config = config;
		}

		public override void SetupAvatarElement(AvatarElement avatarElement, GameProgress progress)
		{
			if (IsUnlocked(progress))
			{
				return;
			}
			
			// Plays the "ResourceType" animation from the marker named after the resource type on
			// the Currency node, which selects the matching icon.
			avatarElement.Root["Currency"].RunAnimation(ResourceType.ToString(), "ResourceType");
			avatarElement.CurrencyIndication.Show(true);
			avatarElement.CheckMarkDisabled = true;
		}
	}
}
