using System;
using System.Collections.Generic;
using Lime;
using Match.BFGServices;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class HighscoresPanel
	{
		private class HighscoreItem
		{
			public Widget Widget;
			public Button SendButton;
			public LevelStats Stats;
			public bool Me;
		}

		private City city;
		private Widget root;
		private CoolWorkflow workflow;
		private int level;
		private int subLevel;
		private bool haveFacebook;
		private Dialog sourceDialog;
		private List<HighscoreItem> items;
		private ListView fbSlots;

		public HighscoresPanel(City city, Widget root, CoolWorkflow tasks, int level, int subLevel, Dialog source)
		{
			this.city = city;
			this.root = root;
			workflow = tasks;
			this.level = level;
			this.subLevel = subLevel;
			sourceDialog = source;
			haveFacebook = root.TryFindNode("FBRotation") != null;
			SetupHighscoresPanel();
			tasks.Add(RefreshSendButtonsTask());
		}

		private void SetupHighscoresPanel()
		{
			if (!haveFacebook) {
				return;
			}
			var node = root.TryFindNode("PicRotation/BtnInvite");
			if (node != null) {
				node.UnlinkAndDispose();
			}
			foreach (var txt in root.DescendantsOf<SimpleText>("Connect")) {
				txt.OverflowMode = TextOverflowMode.AdjustHeight;
			}
			if (The.SocialDatabase.AccessToken == null && city != City.BalloonRace) {
				if (The.Progress.IsFacebookRewardLifeAchieved) {
					root["FBRotation"].RunAnimation("PlayWithFriends");
				} else {
					root["FBRotation"].RunAnimation("FBPromo");
				}
				root["FBRotation"]["BtnFB1"].Clicked = () => The.SocialManager.RequestFacebookConnection();
				root["FBRotation"]["BtnFB2"].Clicked = () => The.SocialManager.RequestFacebookConnection();
				string animation = (1 + (level + subLevel + 1).Wrap(0, 4)).ToString();
				root["FB_Reward"].RunAnimation(animation);
				workflow.Add(CheckFBConnectionTask());
			} else {
				items = CreateHighscoreItems();
				RecreateFBSlots();
				SetupMeAndFirstButtons();
			}
		}

		public void OrientationChanged()
		{
			if (fbSlots != null) {
				fbSlots.Content.Unlink();
				RecreateFBSlots();
			}
		}

		void RecreateFBSlots()
		{
			fbSlots = new ListView((Frame)root["Slots"], The.Application.IsPortraitOrientation ? ScrollDirection.Horizontal : ScrollDirection.Vertical, false);
			fbSlots.ScrollWhenContentFits = false;

			int index = 1;
			foreach (var item in items) {
				var place = item.Widget["Place"];
				place.Text = (index++).ToString();
				item.Widget.Visible = true;
				item.Widget.Unlink();
				if (item.Me) {
					item.Widget.RunAnimation("We");
				}
				fbSlots.Add(item.Widget);
			}

			if (items.Count == 0) {
				root["FBRotation"].RunAnimation("BeFirstOne");
			}
		}

		void InviteFriend()
		{
			workflow.Add(InviteFriendTask());
		}

		IEnumerator<object> InviteFriendTask()
		{
			if (!Toolbox.IsNetworkAvailable()) {
				new NoInternetConnectionDialog(false, Layer.Alert);
				yield break;
			}
			yield return The.SocialManager.InviteFriendsViaRequest(null);
			Toolbox.LogCustomPlacement("invite_friends");
		}

		IEnumerator<object> CheckFBConnectionTask()
		{
			while (true) {
				if (The.SocialDatabase.AccessToken != null) {
					root["FBRotation"].RunAnimation("Connected");
					SetupHighscoresPanel();
					break;
				}
				yield return 0;
			}
		}

		private void SetupMeAndFirstButtons()
		{
			root["BtnFirst"].Clicked = () => fbSlots.ScrollToItem(items[0].Widget, false);
			root["BtnMe"].Clicked = () => {
				int meIndex = items.FindIndex(item => item.Me);
				fbSlots.ScrollToItem(items[meIndex].Widget, false);
			};

			root.Updated += delta => {
				bool scrollContentFits;
				if (The.Application.IsPortraitOrientation) {
					scrollContentFits = fbSlots.Content.Width <= root["Slots"].Width;
				} else {
					scrollContentFits = fbSlots.Content.Height <= root["Slots"].Height;
				}
				bool levelCompleted = The.Progress.GetCityData(city).IsLevelCompleted(level, subLevel);

				root["BtnFirst"].Visible = !scrollContentFits;
				root["BtnMe"].Visible = !scrollContentFits && levelCompleted;
			};
		}

		private List<HighscoreItem> CreateHighscoreItems()
		{
			var items = new List<HighscoreItem>();
			HighscoreItem item;

			// Create friends records
			foreach (var friend in The.SocialDatabase.Users) {
				if (TryCreateItem(friend, friend.GameProgress, out item)) {
					items.Add(item);
				}
			}

			// Create record for me
			if (!The.Progress.GetCityData(city).IsLevelCurrent(level, subLevel) && TryCreateItem(The.SocialDatabase.Me, The.Progress, out item)) {
				item.Widget["Name"].Text = "[90]Me";
				item.Widget["BtnSend"].Visible = false;
				item.Me = true;
				items.Add(item);
			}

			// Sort records by highscore and show the IsKingOfTheHill image for the top scorers
			items.Sort((a, b) => b.Stats.topScore.CompareTo(a.Stats.topScore));
			if (items.Count > 0) {
				int topUsersScore = items[0].Stats.topScore;
				if (topUsersScore > 0) {
					items[0].Widget["IsKingOfTheHill"].Visible = true;
					for (int i = 1; i < items.Count; i++) {
						var nextItem = items[i];
						if (nextItem.Stats.topScore < topUsersScore) {
							break;
						}
						nextItem.Widget["IsKingOfTheHill"].Visible = true;
					}
				}
			}

			return items;
		}

		private bool TryCreateItem(SocialUser friend, GameProgress progress, out HighscoreItem item)
		{
			item = null;
			if (progress == null) {
				return false;
			}

			bool isLevelCurrent = progress.GetCityData(city).IsLevelCurrent(level, subLevel);
			bool isLevelCompleted = progress.GetCityData(city).IsLevelCompleted(level, subLevel);
			if (!isLevelCurrent && !isLevelCompleted) {
				return false;
			}

			if (isLevelCurrent && level == 0 && !city.IsUnlockedInProgress(progress)) {
				return false;
			}

			Widget prototype = root["SlotPrototype"];
			Widget friendWidget = prototype.DeepCloneFast<Widget>();

			((IText)friendWidget["Name"]).OverflowMode = TextOverflowMode.AdjustHeight;
			((IText)friendWidget["LevelScore"]).OverflowMode = TextOverflowMode.AdjustHeight;
			friendWidget["Name"].Text = friend.LocalizedName;
			AvatarElement avatar = new AvatarElement(friendWidget["Avatar"], progress);
			avatar.Texture = friend.AvatarTexture;

			var btnSend = friendWidget.Find<Button>("BtnSend");
			btnSend.Clicked = () => {
				SendGiveLifeRequest(friend, (Button)friendWidget["BtnSend"]);
			};
			btnSend.Draggable = true;
			btnSend.Visible = The.ApplicationData.CanShareLifeToday();

			LevelStats stats = null;
			if (isLevelCurrent) {
				stats = new LevelStats();
				friendWidget["LevelScore"].Text = "-";
			} else {
				stats = progress.GetCityData(city).Levels[level];
				if (subLevel >= 0) {
					stats = stats.BranchLevels[subLevel];
				}
				friendWidget["LevelScore"].Text = stats.topScore.Localize();
			}

			item = new HighscoreItem {
				Widget = friendWidget,
				SendButton = btnSend,
				Stats = stats
			};
			return true;
		}

		private IEnumerator<object> RefreshSendButtonsTask()
		{
			while (true) {
				if (items != null) {
					bool enSendButtons = The.ApplicationData.CanShareLifeToday();
					foreach (var item in items) {
						if (item.SendButton != null) {
							item.SendButton.Visible = enSendButtons && !item.Me;
						}
					}
				}
				yield return 0;
			}
		}

		void SendGiveLifeRequest(SocialUser friend, Button button)
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				return;
			}
			if (!The.ApplicationData.CanShareLifeToday()) {
				int hours = (int)Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
				var alert = "[6121]You've given all you can give! Come back in {0} to give your friends items!".Localize(Toolbox.FormatHours(hours));
				new AlertDialog(alert, city == City.LasVegas);
				return;
			}
#if __ANDROID__
			if (Toolbox.IsBFGGiftingEnabled()) {
				button.Enabled = false;
				BFGServiceManager.SendLife(friend, workflow, true, sourceDialog, button);
				return;
			}
#endif
			workflow.Add(SendGiveLifeRequestTask(friend.Id));
		}

		private static IEnumerator<object> SendGiveLifeRequestTask(string userId)
		{
			yield return The.SocialManager.SendRequest(SocialRequestType.SendLife, 1, userId, null, false);
		}
	}
}
