/*
 * Extends RemoteStorage.UserInfo with the Rave id and the avatar picture URL.
 */
namespace Match.SocialManager
{
	using Match.Social;

	public class UserInfoEx : RemoteStorage.UserInfo
	{
		public string RaveId;
		public string PictureURL;
	}
}
