/*
 * Debug page for the social layer. It shows cached friend and event counts, the Facebook token and
 * permissions, friend-list access, update status and server time. It then prints one line per
 * cached friend with name, profile source, city and level, and the progress and avatar timestamps.
 */
using CyvaRio;
using Match.Social;
using Match.SocialManager;

namespace Match.Overlay.Modes
{
	public class Friends : OverlayMode
	{
		public Friends() : base("Friends")
		{
		}

		public override void Update(float delta)
		{
			AddInfoString($"Cached friends: {The.SocialDatabase.Users.Count}");
			AddInfoString($"Cached events: {The.SocialDatabase.UserEvents.Count}");
			AddInfoString("FBToken: " + The.SocialManager.GetFacebookAccessToken());
			var socialManager = The.SocialManager as iOSSocialManager;
			AddInfoString($"Can access to friend list: {socialManager.CanAccessToFriendList}");
			AddInfoString($"ClassicLoginMode: {bfgRave.FacebookClassicLoginModeEnabled}");
			AddInfoString("Permissions: " + bfgRave.GetCurrentFacebookPermissions);
			AddInfoString("Friends update status: " + SocialActionsManager.Instance.FriendsUpdateStatus);
			AddInfoString($"Now: {TimeServer.GetTime()}");
			AddInfoString("Friends:");
			foreach (var friend in The.SocialDatabase.Users) {
				string levelText = GetCurrentLevelText(friend);
				AddInfoString($"  {friend.Name}|{friend.ProfileSource}|{levelText}" +
					$"|{friend.GameProgressTimestamp}|{friend.AvatarTimestamp}");
			}
		}

		/// <summary>
		/// Builds the city-and-level text: a friend without progress shows No progress, a city with
		/// no data shows level 1, and otherwise the count of level entries is used, so 12 entries
		/// give city(12).
		/// </summary>
		string GetCurrentLevelText(SocialUser friend)
		{
			if (friend.GameProgress == null) {
				return "No progress";
			}

			var currentCity = friend.GameProgress.GetCurrentCity();
			var cityData = friend.GameProgress.GetCityDataRaw(currentCity);
			if (cityData == null) {
				return $"{currentCity}(1)";
			}

			var currentLevel = cityData.Levels.Count;
			return $"{currentCity}({currentLevel})";
		}
	}
}
