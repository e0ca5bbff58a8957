/*
 * Frame reward unlocked while the VIP account spin-the-wheel event is active, on top of the base
 * check. Because the check is evaluated each time, the frame relocks when the event ends.
 */
namespace Match.Avatars.Special
{
	public class VipAccountAvatarElementModel : AvatarElementModel
	{
		public override string AssetPath => "Shell/Ui/Social/Avatars/Frame/Reward/VipAccount";
		public override string UnlockMessage => null;
		public override bool IsUnlocked(GameProgress progress) => 
			base.IsUnlocked(progress) && 
			The.EventManager.VIPAccount.SpinTheWheelEvent.IsActive();

		public override string SeenTypeAnimationName { get; } = "NewIndication";

		public VipAccountAvatarElementModel(AvatarElementData data) : base(data)
		{
		}
	}
}
