/*
 * Shows a start-level dialog's leaderboard of social friends, but only when the dialog has an
 * "FBRotation" node. SetupHighscoresPanel picks a state from the social access token and the login
 * status. Until a token exists, it starts polling tasks that call SetupHighscoresPanel again once
 * the player logs in or connects. Once a token exists, the leaderboard is fetched, rows become
 * sorted HighscoreItem widgets in a ListView, and the First/Me scroll buttons are wired up.
 * Send-life buttons on other players' rows are shown or hidden every frame by the daily sharing
 * limit. Each one starts a messaging task and stays disabled until that task ends.
 */
using Lime;
using System;
using System.Collections.Generic;
using Match.Social;

namespace Match.ScreensAndDialogs.StartLevelDialog
{
	public class HighscoresPanel
	{
		private City city;
		private Widget root;
		private int level;
		private int subLevel;
		private bool haveFacebook;
		private Dialog sourceDialog;
		private List<HighscoreItem> items;
		private ListView fbSlots;
		private Match.LevelLeaderboards.LevelLeaderboard leaderboard;

		public HighscoresPanel(City city, int level, int subLevel, Dialog source)
		{
			this.city = city;
			this.level = level;
			this.subLevel = subLevel;
			root = source.Root;
			sourceDialog = source;
			// Without this node, SetupHighscoresPanel returns at once and no slots are ever built.
			haveFacebook = root.TryFindNode("FBRotation") != null;
			leaderboard = new Match.LevelLeaderboards.LevelLeaderboard(city, level, subLevel);
			SetupHighscoresPanel();
			// Runs even before items exist, and skips its work while items is still null.
			root.Tasks.Add(RefreshSendButtonsTask());
		}

		private class HighscoreItem
		{
			public Widget Widget;
			public Button SendButton;
			public long TopScore;
			public bool Me;
		}

		private void SetupHighscoresPanel()
		{
			if (!haveFacebook)
				return;

			Node btnInvite = root.TryFindNode("PicRotation/BtnInvite");
			if (btnInvite != null) {
				btnInvite.UnlinkAndDispose();
			}

			foreach (SimpleText st in root.DescendantsOf<SimpleText>("Connect")) {
				st.OverflowMode = TextOverflowMode.Ellipsis;
			}

			// There are three states: not logged in (sign-in offer), logged in without a token
			// (Facebook offer), or token present (fetch and show).
			if (The.SocialDatabase.AccessToken == null) {
				if (!Rave.IsLoggedIn()) {
					// Give player a chance to enter some socnet
					root["FBRotation"].RunAnimation("SIWA");
					root["FBRotation/SIWA/SaveProgressBtn"].Clicked = () => {
						The.SocialManager.ShowLoginOrStatusDialog(Match.SocialManager.LoginPlacement.StartLevelHighscores);
					};
					Toolbox.SetupSocialButton(root["FBRotation/SIWA/SocialIco"]);
					// When login appears, setup runs again and falls into one of the other two
					// branches.
					root.Tasks.Add(WaitForAnyLogin());
				} else {
					ShowConnectToFacebook();
				}
			} else {
				root.Tasks.Add(WaitForLeaderboardAndCreateSlots());
			}
		}

		private IEnumerator<object> WaitForLeaderboardAndCreateSlots()
		{
			Task fetchLeaderboardTask = root.Tasks.Add(leaderboard.FetchData());
			Task delayBeforeConnectingAnimationTask = root.Tasks.Add(DelayBeforeConnectingAnimation());
			// Waits until either the fetch or the 0.3 delay finishes. If the fetch wins, the
			// "Connecting" animation is never shown.
			yield return Task.WaitWhile(() => !fetchLeaderboardTask.Completed && !delayBeforeConnectingAnimationTask.Completed);
			if (!fetchLeaderboardTask.Completed) {
				root["FBRotation"].RunAnimation("Connecting");
				yield return Task.WaitWhile(() => !fetchLeaderboardTask.Completed);
			}
			root["FBRotation"].RunAnimation("Connected");
			// Items must exist before the slots are built, and fbSlots must exist before
			// SetupMeAndFirstButtons, whose handlers use both.
			items = CreateHighscoreItems();
			yield return RecreateFBSlots(isInitialization: true);
			SetupMeAndFirstButtons();
		}

		internal static IEnumerator<object> DelayBeforeConnectingAnimation()
		{
			yield return 0.3;
		}

		private IEnumerator<object> WaitForAnyLogin()
		{
			while (!Rave.IsLoggedIn())
				yield return 0;
			SetupHighscoresPanel();
		}

		private void ShowConnectToFacebook()
		{
			if (The.Progress.IsFacebookRewardLifeAchieved)
				root["FBRotation"].RunAnimation("PlayWithFriends");
			else
				root["FBRotation"].RunAnimation("FBPromo");
			root["FBRotation"]["BtnFB1"].Clicked = () => { The.SocialManager.RequestFacebookConnection(Match.SocialManager.LoginPlacement.StartLevelHighscores); };
			root["FBRotation"]["BtnFB2"].Clicked = () => { The.SocialManager.RequestFacebookConnection(Match.SocialManager.LoginPlacement.StartLevelHighscores); };
			// Chooses which numbered "FB_Reward" animation to run from level and subLevel.
			string animationName = (NumericExtensions.Wrap(level + subLevel + 1, 0, 4) + 1).ToString();
			root["FB_Reward"].RunAnimation(animationName);
			// Polls every frame until a token appears, then re-runs setup, which takes the fetch
			// branch.
			root.Tasks.Add(CheckFBConnectionTask());
		}

		public void OrientationChanged()
		{
			if (fbSlots != null) {
				// Only the old content is detached. RecreateFBSlots unlinks each item widget and
				// adds it to a fresh ListView whose scroll direction suits the new orientation.
				fbSlots.Content.Unlink();
				root.Tasks.Add(RecreateFBSlots(isInitialization: false));
			}
		}

		private IEnumerator<object> RecreateFBSlots(bool isInitialization)
		{
			// Portrait scrolls horizontally and landscape vertically. BtnFirst/BtnMe visibility
			// checks the matching axis.
			fbSlots = new ListView(root["Slots"], The.Application.IsPortraitOrientation ? ScrollDirection.Horizontal : ScrollDirection.Vertical, isClippingNeeded: false);
			fbSlots.ScrollWhenContentFits = false;
			// Places follow the sorted order one by one, so tied scores still get different place
			// numbers.
			int place = 1;
			foreach (HighscoreItem item in items) {
				item.Widget.RunAnimation("Hidden");
				item.Widget["Place"].Text = (place++).ToString();
				item.Widget["SlotPrototype"].Visible = true;
				item.Widget.Unlink();
				if (item.Me) {
					item.Widget["SlotPrototype"].RunAnimation("We");
				}
				fbSlots.Add(item.Widget);
				if (isInitialization) {
					item.Widget.RunAnimation("Show");
					// On first display each slot animates in 0.2 apart. On rebuild the slots
					// appear at once in their "Shown" state.
					yield return 0.2f;
				} else {
					item.Widget.RunAnimation("Shown");
				}
			}
			if (items.Count == 0)
				root["FBRotation"].RunAnimation("BeFirstOne");
		}

		private IEnumerator<object> CheckFBConnectionTask()
		{
			while (true) {
				if (The.SocialDatabase.AccessToken != null) {
					root["FBRotation"].RunAnimation("Connected");
					SetupHighscoresPanel();
					yield break;
				} else {
					yield return 0;
				}
			}
		}

		private void SetupMeAndFirstButtons()
		{
			root["BtnFirst"].Clicked = () => {
				fbSlots.ScrollToItem(items[0].Widget);
			};
			root["BtnMe"].Clicked = () => {
				int i = items.FindIndex(item => item.Me);
				fbSlots.ScrollToItem(items[i].Widget);
			};
			// Recomputed every frame, because content size and level completion can change while
			// the dialog is open.
			root.Updated += delta => {
				bool isContentFits = The.Application.IsPortraitOrientation ? fbSlots.Content.Width <= root["Slots"].Width : fbSlots.Content.Height <= root["Slots"].Height;
				bool isLevelCompleted = The.Progress.GetCityData(city).IsLevelCompleted(level, subLevel);
				root["BtnFirst"].Visible = !isContentFits;
				root["BtnMe"].Visible = !isContentFits && isLevelCompleted;
			};
		}

		private List<HighscoreItem> CreateHighscoreItems()
		{
			List<HighscoreItem> r = new List<HighscoreItem>();
			foreach (var row in leaderboard) {
				HighscoreItem item;
				if (TryCreateItem(row, out item)) {
					r.Add(item);
				}
			}
			// Descending by score, so rows with score -1 (no score) sort to the end.
			r.Sort((a, b) => b.TopScore.CompareTo(a.TopScore));
			if (r.Count > 0) {
				long maxScore = r[0].TopScore;
				// Every row tied with the top score gets the crown. For scores 500, 500, 300, the
				// first two are crowned. A top score of 0 or less crowns no one.
				if (maxScore > 0) {
					r[0].Widget["IsKingOfTheHill"].Visible = true;
					for (int i = 1; i < r.Count; i++) {
						if (r[i].TopScore < maxScore)
							break;
						r[i].Widget["IsKingOfTheHill"].Visible = true;
					}
				}
			}
			return r;
		}

		private bool TryCreateItem(Match.LevelLeaderboards.LevelLeaderboardItem row, out HighscoreItem item)
		{
			item = null;

			// If this function returns false, then item not added and this friend won't have a slot.
			var widget = root["SlotPrototypeGroup"].DeepCloneFast<Widget>();
			((IText)widget["Name"]).OverflowMode = TextOverflowMode.Ellipsis;
			((IText)widget["LevelScore"]).OverflowMode = TextOverflowMode.Ellipsis;
			widget["Name"].Text = row.User.LocalizedName;
			// A row with no progress falls back to a new GameProgress for the avatar.
			ScreensAndDialogs.SceneElements.AvatarElement.Create(widget["Avatar"], row.Progress ?? new GameProgress(), row.User.AvatarSprite);
			var sendButton = widget.Find<Button>("BtnSend");
			// The handler captures this row's user and widget, so each slot sends to its own
			// friend.
			sendButton.Clicked = () => SendGiveLifeRequest(row.User, (Button)widget["BtnSend"]);
			sendButton.Visible = The.ApplicationData.CanShareLifeToday();
			if (row.Score == -1) {
				widget["LevelScore"].Text = "-";
			} else {
				// Truncated to int and formatted with group separators ("N0"), for example 12345
				// becomes "12,345" in an English locale.
				widget["LevelScore"].Text = ((int)row.Score).Localize("N0");
			}
			item = new HighscoreItem {
				Widget = widget,
				SendButton = sendButton,
				TopScore = row.Score
			};
			// The player's own row gets "Me" and no send button, and SendButton is cleared so
			// RefreshSendButtonsTask leaves it hidden.
			if (row.User.RaveId == The.SocialDatabase.Me.RaveId) {
				item.Widget["Name"].Text = "[90]Me";
				item.Widget["BtnSend"].Visible = false;
				item.SendButton = null;
				item.Me = true;
			}
			return true;
		}

		IEnumerator<object> RefreshSendButtonsTask()
		{
			// Loops for as long as root's task list keeps it, once per frame.
			while (true) {
				if (items != null) {
					bool visible = The.ApplicationData.CanShareLifeToday();
					foreach (var item in items) {
						if (item.SendButton != null) {
							item.SendButton.Visible = visible;
						}
					}
				}
				yield return 0;
			}
		}

		private void SendGiveLifeRequest(SocialUser friend, Button button)
		{
			// The checks run in order: social features available, then the daily share limit, then
			// messaging enabled. If messaging is off, the click does nothing.
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				return;
			}
			if (!The.ApplicationData.CanShareLifeToday()) {
				// Rounded up, so 2.1 remaining hours shows as 3.
				int hours = (int)Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
				new AlertDialog(Lime.StringExtensions.Localize("[6121]You've given all you can give! Come back in {0} to give your friends items!", Toolbox.FormatHours(hours)), Layer.Alert);
				return;
			}
			if (The.BrainCloud.MessagingEnabled) {
				// Disabled before the task starts so repeated taps cannot send twice.
				// SendGiveLifeRequestTask enables it again at the end.
				button.Enabled = false;
				root.Tasks.Add(SendGiveLifeRequestTask(friend, button));
			}
		}

		private IEnumerator<object> SendGiveLifeRequestTask(SocialUser friend, Button button)
		{
			TaskResult<Response> taskResult = new TaskResult<Response>();
			Logger.Write("[HighscoresPanel]:Sending life to " + friend.RaveId);
			// SendRequest stores its response in taskResult, which the following steps read.
			yield return Messaging.SendRequest(friend.RaveId, SocialRequestType.SendLife, "start_level", taskResult);
			Logger.Write("[HighscoresPanel]:Sending life to " + friend.RaveId + " completed, now handle response");
			yield return Messaging.DefaultHandleResponseTask(taskResult.Value);
			Logger.Write("[HighscoresPanel]: response from sending life to " + friend.RaveId + " handled");
			// The confirmation prompt appears only on success. The button is re-enabled in either
			// case, after any prompt has disappeared.
			if (taskResult.Value.IsSuccess) {
				string messageText = Lime.StringExtensions.Localize("[5761]You sent a life to {0}!", friend.Name);
				var agent = new PromptAskForLife(friend, messageText);
				yield return agent.WaitForDisappear();
			}
			button.Enabled = true;
		}
	}
}
