/*
 * Price settings for a paid avatar element; the cost defaults to 500.
 */
using Match.Components;

namespace Match.Avatars.Paid
{
	public class PaidAvatarElementConfig
	{
		public int Cost = 500;
		public ResourceType ResourceType;
		public AvatarElementType AvatarElementType;
	}
}
