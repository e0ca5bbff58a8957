/*
 * Extends UserInfo with a Rave id and picture URL for social users.
 */
using Foundation;
using Match.BFGServices;
using static Match.RemoteStorage;
using TravelMatch.Types;
using Yuzu;

namespace Match.SocialManager
{
	public class UserInfoEx : UserInfo
	{
		public string RaveId;
		public string PictureURL;
	}
}
