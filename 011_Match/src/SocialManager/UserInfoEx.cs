using Admix;
using BigFish.API;
using Foundation;
using Match.BFGServices;
using Match.Core;
using RemoteStorage;
using TravelMatch.Client;
using TravelMatch.Types;
using Yuzu;

namespace Match.SocialManager
{
	/// <summary>
	/// Adds the Rave account id and picture URL to the user info.
	/// </summary>
	public class UserInfoEx : UserInfo
	{
		public string RaveId;
		public string PictureURL;
	}
}
