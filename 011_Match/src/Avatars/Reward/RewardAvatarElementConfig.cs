/*
 * Config that names only the avatar element type for a reward.
 */
namespace Match.Avatars.Reward
{
	public class RewardAvatarElementConfig
	{
		public AvatarElementType AvatarElementType;
	}
}
