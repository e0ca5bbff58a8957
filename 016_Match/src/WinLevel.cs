/*
 * Builds the dialog shown after a level is won. The constructor picks the scene, background,
 * character and score icon from the city, the level info and the scores, then wires the buttons.
 * UpdateFacebook runs once at construction and again on every SocialManager.Synced until Close
 * unsubscribes it. When an access token exists, PrepareFacebookWidgets ranks the player with the
 * friends who completed the level, fills up to three slots and may show a panel about a beaten
 * friend. Wall posts go through the inherited tasks list, and invites and life gifts go through
 * the local workflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BFGServices;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.Map.Everest;
using Match.ScreensAndDialogs.Map.Halloween2018;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;

namespace Match
{
	public class WinLevel : Dialog
	{
		private City city;
		private int score;
		private int myBestScore;
		/// <summary>
		/// Set only inside GetMe and read by GetBeatenFriendByScore, so GetMe must run first, as
		/// PrepareFacebookWidgets does; it stays 0 when the level was not completed before.
		/// </summary>
		private int myPreviousScore;
		private LevelIdentity levelIdentity;
		private bool topLevel;
		private string lvlTitle;
		/// <summary>
		/// Set by Close; NextButton_Clicked checks it so that Complete fires at most once, even if
		/// Next and the back button both fire.
		/// </summary>
		private bool closed;
		/// <summary>
		/// Holds the invite and send-life tasks; it is stepped from Root.Updated, which the
		/// constructor hooks up.
		/// </summary>
		private CoolWorkflow workflow = new CoolWorkflow();
		private CoolWorkflow.Task postFBMsgTask;
		private Button soShareButton;
		private LevelInfo info;
		public Action Complete;
		public static bool EnableMatch3Background = false;

		public WinLevel(City city, LevelInfo info, int score, int myBestScore, int previousAttempts, bool topLevel, string lvlTitle, LevelIdentity levelIdentity, bool suppressCarnival, RecordedVideo video, int soLevelIndex)
			: base(GetScenePath(city, Toolbox.NewSO(city, info)), "Show", Layer.Dialog, ShouldSuppressCarnival(info) | suppressCarnival, city)
		{
			this.info = info;
			this.city = city;
			this.levelIdentity = levelIdentity;
			this.score = score;
			this.myBestScore = myBestScore;
			this.topLevel = topLevel;
			this.lvlTitle = lvlTitle;
			Root.Updated += workflow.Update;
			// special case - hard level
			var samSkin = city.GetSamSkin();
			var samAnimation = Sam.Animation.Happy;
			// Hard levels override the skin and the animation chosen just above.
			if (info.IsHard) {
				Root["HardLevel"].Visible = true;
				samSkin = Sam.Skin.HardLevel;
				samAnimation = Sam.Animation.WarriorWin;
				Toolbox.ApplyHardLevelDecoration(Root);
			}
			Root["BGBlur"].Visible = false;
			Node titleNode = Root.TryFindNode("Recap/TitleGroup/Title");
			if (titleNode != null) {
				(titleNode as SimpleText).OverflowMode = TextOverflowMode.Ellipsis;
			}
			// Themed background branch: the shade is hidden and a blurred city background or a
			// per-city BG animation is used instead.
			if (EnableMatch3Background || 
				city.IsReef() ||
				city.IsEverest () ||
				city.IsLasVegas ()) {
				Root["CoolShade"].Visible = false;
				if (city.UsingNewGameScreenBackground()) {
					Root ["BGBlur/BG"].Texture = new SerializableTexture (Toolbox.PathCombine (city.GetDataPath (), "Match3Back", "BG_Blur"));
					Root ["BGBlur"].Visible = true;
					Root ["BG"].Visible = false;
				} else {
					Root ["BGBlur"].Visible = false;
					// Falls back to the "Def" animation when the scene has no animation named
					// after the city id.
					if (!Root ["BG"].TryRunAnimation (city.Id ())) {
						Root ["BG"].RunAnimation("Def");
					}
				}
				// Scales the background against a 1366-unit reference on the longer world side,
				// and only ever up: a 2048-wide world gives 1.5, while 1024 gives 0.75 and leaves
				// BG unscaled.
				var targetWidth = Lime.Mathf.Max(The.World.Width, The.World.Height);
				var scale = targetWidth / 1366f;
				if (scale >= 1) {
					Root ["BG"].Scale *= scale;
				}

				if (city.IsReef()) {
					Root["SecretaryGroup"].Visible = false;
				}

				if (city.IsEverest()) {
					Root ["SecretaryGroup"].Visible = false;
				}

				if (city.IsLasVegas ()) {
					Root ["SecretaryGroup"].Visible = false;
				}
			} else {
				Root["BG"].Visible = false;
			}
			Sam.Clip(Root);
			Sam.ApplySkin(Root, samSkin, samAnimation);
			// Character panel: Everest cities skip it unless AllowSecretaryGroup is set.
			if (!city.IsEverest() || AllowSecretaryGroup) {
				// With the new level rotation and a valid SO index, the character comes from that
				// SO config's animation and is pushed into SecretaryGroupNew in place of Sam and
				// the old group.
				if (city.UsingNewLVLRotation() && soLevelIndex != -1) {
					Root ["Sam"].Visible = false;
					Root ["SecretaryGroup"].Visible = false;
					var newWidget = Root ["SecretaryGroupNew"];

					var soConfig = city.GetSOConfigs () [soLevelIndex];
					var character = new Frame (city.GetCharactersScenePath ());
					character.RunAnimation (soConfig.Character);
					if (city == City.Halloween2018) {
						character.TransformCharacterForDialogs ();
					}
					newWidget.PushNode (character);
					newWidget.Visible = true;
				} else if (!string.IsNullOrEmpty (info.secretaryOverride)) {
					var newSecretary = city.ConvertLegacySecretaryOverrides (info.secretaryOverride);
					Root ["Sam"].Visible = false;
					Widget newWidget = Root.TryFind<Widget> ("SecretartGroupNew");
					if (newWidget != null) {
						newWidget.Visible = false;
					}
					Root["SecretaryGroup"].RunAnimation (newSecretary);
					if (!suppressCarnival && Toolbox.CarnivalSkin()) {
						Root["SecretaryGroup"].TryRunAnimation("Carnival" + newSecretary);
					}
				} else {
					Root["SecretaryGroup"].Visible = false;
				}
			}
			soShareButton = Root.TryFind<Button>("BtnSOShare");
			if (soShareButton != null) {
				soShareButton.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Ellipsis;
			}
			Root["ScoreValue"].Text = score.Localize();
			Root["BestScore"].Text = "[50]Your best: <s>{0}</s>".Localize(myBestScore.Localize());
			var icon = "Def";
			// Icon choice: LessThanBest when the stored best beats this run, and NewHighscore when
			// the score beats a positive best or, in BalloonRace only, for a first positive score
			// with no best. For example, score 500 with best 0 gives "Def" outside BalloonRace.
			if (myBestScore > score) {
				icon = "LessThanBest";
			} else if ((city == City.BalloonRace && score > 0 && myBestScore == 0) ||
			           (myBestScore > 0 && (score > myBestScore))) {
				icon = "NewHighscore";
			}
			var scoreGroup = Root ["ScoreGroup"];
			// The layout is set up only for non-SO levels. BalloonRace shows the gain over the
			// best score, so score 1200 with best 900 shows "+300".
			if (soLevelIndex == -1) {
				if (city == City.BalloonRace) {
					scoreGroup ["NewGroup"].Visible = false;
					scoreGroup ["BalloonRace"].Visible = true;
					scoreGroup ["AddScore"].Text = string.Format ("+{0}", (score - myBestScore).Localize ());
				} else {
					scoreGroup ["NewGroup"].Visible = true;
					scoreGroup ["BalloonRace"].Visible = false;
				}
			}
			scoreGroup.RunAnimation(icon);
			Root["BtnNext"].Clicked = NextButton_Clicked;
			Root["BtnInvite"].Clicked = BtnInviteClick;
			if (!city.IsEverest ()
				&& !city.IsReef()
				&& !The.Application.NonSocialMode
			    && city != City.LasVegas) {
				// The reward animation name is derived from the level index and sub-index; it is
				// "1" when levelIdentity is null.
				string lvl = (levelIdentity != null)
					? ((levelIdentity.Index + levelIdentity.SubIndex + 1).Wrap(0, 4) + 1).ToString()
					: "1";
				Root ["FB_Reward"].RunAnimation(lvl);
			}

			// The FinallyDoneLevel dialog needs at least 5 previous attempts and a title, excludes
			// Everest, Reef and OutbackChallenge, and also depends on the iOS version check.
			if (!city.IsEverest() && !city.IsReef() && city != City.OutbackChallenge && previousAttempts >= 5 && !string.IsNullOrEmpty(lvlTitle) && Toolbox.CheckiOSVersion(9,0)) {
				new FinallyDoneLevel(lvlTitle, info.IsHard);
			}

			if (video != null && !string.IsNullOrEmpty(lvlTitle)) {
				new ShareVideoDialog (lvlTitle, video);
			}

			if (!string.IsNullOrEmpty(info.successMessage) && soShareButton != null) {
				soShareButton.Visible = true;
				soShareButton.Clicked = () => {
					// Ignores clicks while an earlier post is still running; without an access
					// token it asks for a Facebook connection instead of posting.
					if (postFBMsgTask == null || postFBMsgTask.Completed) {
						if (The.SocialDatabase.AccessToken == null) {
							The.SocialManager.RequestFacebookConnection ();
						} else {
							var msg = info.successMessage.Localize (The.SocialDatabase.Me.LocalizedName, score);
							var img = city.GetSOCompletionFacebookShareIconPath (info); 
							postFBMsgTask = tasks.Add (PostFBMessage (msg, img));
						}
					}
				};
			}

			The.SocialManager.Synced += UpdateFacebook;
			// All three friend slots start hidden; PrepareFacebookWidgets shows the ones it fills.
			for (int i = 0; i < 3; i++) {
				var slot = Root["FB"]["Slot{0:00}", i + 1];
				slot.Visible = false;
			}
			Root["BeatFriendProgressGroup"].Visible = false;
			Root["BeatFriendScoreGroup"].Visible = false;
			UpdateFacebook();
			(Root ["BtnInvite/Title"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			Root.Updating += Update;
		}

		protected override bool NeedToAdjustForNotch(bool portrait) => false;

		protected override bool NeedToConsiderHomeBar(bool portrait) => false;

		/// <summary>
		/// Carnival skin is suppressed whenever the level overrides the secretary; the constructor
		/// ORs this with the caller's flag.
		/// </summary>
		private static bool ShouldSuppressCarnival(LevelInfo levelInfo) {
			return !string.IsNullOrEmpty (levelInfo.secretaryOverride);
		}

		public void SetKingOfTheHill(bool value)
		{
			Root["BeatFriendScore"].RunAnimation(value ? "KingOfTheHill" : "Def");
		}

		private void NextButton_Clicked()
		{
			if (!closed) {
				Complete.SafeInvoke ();
				Close();
			}
		}

		private IEnumerator<object> PostFBMessage(string message, string icon) {
			if (soShareButton != null) {
				soShareButton.Visible = false;
			}
			string subject = "[37]Yeah!".Localize();
			yield return The.SocialManager.PostUserWall(subject, message, null, icon, null);
		}

		protected override bool HandleAndroidBackButton()
		{
			NextButton_Clicked();
			return true;
		}

		public override void Close()
		{
			// Uses the FBHide animation when the social panel is showing. Unsubscribing stops
			// later syncs from rebuilding a closing dialog.
			Hide(Root["FB"].Visible ? "FBHide" : "Hide");
			The.SocialManager.Synced -= UpdateFacebook;
			closed = true;
		}

		private void UpdateFacebook()
		{
			// Secondary levels leave the social panel untouched, keeping the scene's own
			// visibility.
			if (info.isSecondary) {
				return;
			}
			if (this.city == City.LasVegas ||
				this.city.IsEverest() || this.city.IsReef() ||
				The.Application.NonSocialMode || this.levelIdentity == null || 
				city.IsSingleTierCity()) {
				Root ["FB"].Visible = false;
				return;
			} else {
				Root["FB"].Visible = true;
			}
			// Switches the Win animation's Shown marker to play, and ExpandedFB as well when a
			// friend was beaten.
			Root["Win"].Markers.Find("Shown").Action = MarkerAction.Play;
			bool beatSomebody = false;
			if (The.SocialDatabase.AccessToken != null) {
				PrepareFacebookWidgets(out beatSomebody);
				Root["FB"].RunAnimation("Connected");
				if (beatSomebody) {
					Root["Win"].Markers.Find("ExpandedFB").Action = MarkerAction.Play;
				}
			} else {
				// Without a token the panel shows either a promo or a play-with-friends prompt,
				// depending on whether the Facebook life reward is already earned.
				Root["FB"].RunAnimation(The.Progress.IsFacebookRewardLifeAchieved ? "PlayWithFriends" : "FBPromo");
				Root["BtnFB"].Clicked = BtnConnectClick;
			}
		}

		void BtnConnectClick()
		{
			The.SocialManager.RequestFacebookConnection();
		}

		void BtnInviteClick()
		{
			workflow.Add(InviteFriendTask());
		}

		IEnumerator<object> InviteFriendTask()
		{
			yield return The.SocialManager.InviteFriendsViaRequest();
			Toolbox.LogCustomPlacement("invite_friends");
		}

		/// <summary>
		/// The friends list always includes the player, sorted by descending score, so at least one
		/// slot is filled. Every slot tied at the top score gets the crown, but only when that
		/// score is nonzero: scores 900, 900, 400 crown slots 1 and 2.
		/// </summary>
		private void PrepareFacebookWidgets(out bool beatSomebody)
		{
			var me = GetMe();
			var friends = GetTopFriends(me);
			var king = new List<Widget>();
			int bestScore = 0;
			int res = 0;
			bool freeSlots = false;
			for (int i = 0; i < 3; i++) {
				Widget slot = Root["FB"]["Slot{0:00}", i + 1];
				if (friends.Count > i) {
					slot.Visible = true;
					FriendData friend = friends[i];
					var avatarElement = new AvatarElement(slot["Avatar"], friend.SocialUser.GameProgress);
					avatarElement.Texture = friend.SocialUser.AvatarTexture;
					slot["Place"].Text = (i + 1).ToString();
					slot["LevelScore"].Text = friend.Score.Localize();
					slot["Name"].Text = friend.SocialUser.LocalizedName;
					// The send-life button is hidden on the player's own slot.
					slot["BtnSend"].Visible = friend.SocialUser != The.SocialDatabase.Me;
					slot["BtnSend"]["CheckGroup"].RunAnimation("Uncheck");
					slot["BtnSend"].Clicked = () => SendGiveLifeRequest(friend.SocialUser, (Button) slot["BtnSend"]);
					if (friend.Score > bestScore) {
						bestScore = friend.Score;
						king.Clear();
						king.Add(slot);
					} else if (friend.Score == bestScore) {
						king.Add(slot);
					}
					res++;
				} else {
					slot.Visible = false;
					if (!freeSlots) {
						freeSlots = true;
					}
				}
				if (bestScore != 0) {
					foreach (Widget widget in king) {
						widget["IsKingOfTheHill"].Visible = true;
					}
				}
			}
			var beatAnyone = GetBeatenFriendByScore(friends);
			// Progress overtakes are checked only on the top level, and that panel takes priority
			// over the score panel.
			var beatenFriend = this.topLevel ? GetBeatenFriendByProgress() : null;
			if (beatenFriend != null) {
				ShowBeatenByProgressPanel(beatenFriend, me);
			} else if (beatAnyone != null) {
				ShowBeatenByScorePanel(beatAnyone, me);
			}
			beatSomebody = beatAnyone != null || beatenFriend != null;
			// res counts the filled slots: 3 gives "Normal", 1 gives "1Slot", and 2 gives "2Slots"
			// when a beaten panel is shown, otherwise "2SlotsCentered".
			if (res >= 3) {
				Root["Slots"].RunAnimation("Normal");
			} else if (res == 1) {
				Root["Slots"].RunAnimation("1Slot");
			} else if (beatenFriend != null || beatAnyone != null) {
				Root["Slots"].RunAnimation("2Slots");
			} else {
				Root["Slots"].RunAnimation("2SlotsCentered");
			}
		}

		private void SendGiveLifeRequest(SocialUser friend, Button button) {
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert()) {
				if (!The.ApplicationData.CanShareLifeToday()) {
					// Hours are rounded up, so 2.1 hours left shows as 3.
					int hours = (int)Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
					new AlertDialog("[6121]You've given all you can give! Come back in {0} to give your friends items!".Localize(Toolbox.FormatHours(hours)), city == City.LasVegas);
					return;
				}
				// The BFG path disables the button and passes it to SendLife; otherwise a social
				// SendLife request for one life is queued on workflow.
				if (Toolbox.IsBFGGiftingEnabled()) {
					button.Enabled = false;
					BFGServiceManager.SendLife(friend, workflow, true, button: button);
				}
				else {
					workflow.Add(SendGiveLifeRequestTask(friend.Id));
				}
			}
		}

		private static IEnumerator<object> SendGiveLifeRequestTask(string userId)
		{
			yield return The.SocialManager.SendRequest(SocialRequestType.SendLife, 1, userId);
		}

		private void ShowBeatenByProgressPanel(SocialUser beatenFriend, FriendData me)
		{
			var bfpg = Root["BeatFriendProgressGroup"];
			bfpg.Visible = true;
			var highAvatar = new AvatarElement(bfpg["High"]["Avatar"], me.SocialUser.GameProgress);
			highAvatar.Texture = me.SocialUser.AvatarTexture;
			var lowAvatar = new AvatarElement(bfpg["Low"]["Avatar"], beatenFriend.GameProgress);
			lowAvatar.Texture = beatenFriend.AvatarTexture;
			bfpg["Text"].Text = "[51]You passed {0}!".Localize(beatenFriend.LocalizedName);
			var text = bfpg["BtnShare"].Find<SimpleText> ("Text");
			text.OverflowMode = TextOverflowMode.Ellipsis;
			bfpg["BtnShare"].Clicked = () => {
				// Only one wall post at a time: any pending task in tasks blocks the click.
				if (tasks.HasTasks()) {
					// task is in progress
					return;
				}
				tasks.Add(PostBeatByProgressOnUserWall(beatenFriend));
			};
		}

		private IEnumerator<object> PostBeatByProgressOnUserWall(SocialUser user)
		{
			string subject = "[52]Let's go!".Localize();
			string message = "[53]{0} has just overtaken you, can you do better?".Localize(The.SocialDatabase.Me.LocalizedName);
			yield return The.SocialManager.PostUserWall(subject, message, user.Id, pictureUrl: null, imageAssetName: "Run.png");
			// The share button is hidden only after the post iterator resumes.
			Root["BeatFriendProgressGroup"]["BtnShare"].Visible = false;
		}

		private void ShowBeatenByScorePanel(FriendData beatenFriend, FriendData me)
		{
			var bfsg = Root["BeatFriendScoreGroup"];
			bfsg.Visible = true;
			var scoreWidgetHigh = bfsg["High"];
			var highAvatar = new AvatarElement(scoreWidgetHigh["Avatar"], me.SocialUser.GameProgress);
			highAvatar.Texture = me.SocialUser.AvatarTexture;
			scoreWidgetHigh["LevelScore"].Text = me.Score.Localize();
			scoreWidgetHigh["Name"].Text = me.SocialUser.LocalizedName;
			(scoreWidgetHigh["Name"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			var scoreWidgetLow = bfsg["Low"];
			var lowAvatar = new AvatarElement(scoreWidgetLow["Avatar"], beatenFriend.SocialUser.GameProgress);
			lowAvatar.Texture = beatenFriend.SocialUser.AvatarTexture;
			scoreWidgetLow["LevelScore"].Text = beatenFriend.Score.Localize();
			scoreWidgetLow["Name"].Text = beatenFriend.SocialUser.LocalizedName;
			(scoreWidgetLow["Name"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
			var text = bfsg["BtnShare"].Find<SimpleText> ("Text");
			text.OverflowMode = TextOverflowMode.Ellipsis;
			bfsg["BtnShare"].Clicked = () => {
				if (!Toolbox.IsNetworkAvailable()) {
					new NoInternetConnectionDialog((city == City.LasVegas), Layer.Alert);
					return;
				}
				if (tasks.HasTasks()) {
					// task is in progress
					return;
				}
				tasks.Add(PostBeatByScoreOnUserWall(beatenFriend.SocialUser));
			};
		}

		private IEnumerator<object> PostBeatByScoreOnUserWall(SocialUser user)
		{
			string subject = "[52]Let's go!".Localize();
			string message = city.FacebookBeatByScoreMessage()
				.Localize(The.SocialDatabase.Me.LocalizedName, lvlTitle);
			yield return The.SocialManager.PostUserWall(subject, message, user.Id, pictureUrl: null, imageAssetName: "Star.png");
			Root["BeatFriendScoreGroup"]["BtnShare"].Visible = false;
		}

		/// <summary>
		/// Picks the first other friend, in descending score order, whose score lies below this run
		/// and at or above the player's previous best, meaning someone just overtaken. With score
		/// 800, previous 500 and friends at 900, 700 and 600, it picks 700.
		/// </summary>
		private FriendData GetBeatenFriendByScore(List<FriendData> friends)
		{
			FriendData beatenFriend = null;
			foreach (FriendData friend in friends) {
				if (friend.SocialUser != The.SocialDatabase.Me) {
					if (beatenFriend == null && score > friend.Score && friend.Score >= myPreviousScore) {
						beatenFriend = friend;
					}
				}
			}
			return beatenFriend;
		}

		/// <summary>
		/// Matches a user whose level count for this city equals this level's index; when several
		/// match, the last one in Users order wins.
		/// </summary>
		private SocialUser GetBeatenFriendByProgress()
		{
			SocialUser beatenFriend = null;
			foreach (var friend in The.SocialDatabase.Users) {
				if (friend.GameProgress != null && friend.GameProgress.GetCityData(levelIdentity.City).Levels.Count == levelIdentity.Index) {
					beatenFriend = friend;
				}
			}
			return beatenFriend;
		}

		/// <summary>
		/// Collects users who completed this level along with their top scores, appends the player,
		/// and sorts by b.Score minus a.Score, highest first.
		/// </summary>
		private List<FriendData> GetTopFriends(FriendData me)
		{
			var friends = new List<FriendData>();
			foreach (SocialUser user in The.SocialDatabase.Users) {
				if (user.GameProgress != null && user.GameProgress.IsLevelCompleted(levelIdentity)) {
					var f = new FriendData() { SocialUser = user, Score = user.GameProgress.GetLevel(levelIdentity).topScore };
					friends.Add(f);
				}
			}
			friends.Add(me);
			Comparison<FriendData> com = (FriendData a, FriendData b) => {
				return b.Score - a.Score;
			};
			friends.Sort(com);
			return friends;
		}

		private FriendData GetMe()
		{
			// The player's score is the highest of this run, the best passed in and the stored top
			// score for the level.
			var bestScore = (int)Lime.Mathf.Max(score, myBestScore);
			if (The.Progress.IsLevelCompleted(levelIdentity)) {
				myPreviousScore = The.Progress.GetLevel(levelIdentity).topScore;
				bestScore = (int)Lime.Mathf.Max(bestScore, myPreviousScore);
			}
			return new FriendData() { SocialUser = The.SocialDatabase.Me, Score = bestScore };
		}

		private class FriendData
		{
			public SocialUser SocialUser;
			public int Score;
		}

		/// <summary>
		/// Uses the NEWSO scene variant when newSO is true.
		/// </summary>
		private static string GetScenePath(City city, bool newSO)
		{
			if (newSO) {
				return "Shell/WinLevel_NEWSO.scene";
			}
			return "Shell/WinLevel.scene";
		}

		/// <summary>
		/// Runs on Root.Updating, which is hooked at the end of the constructor, and checks the
		/// cheats hotspot every update.
		/// </summary>
		private void Update(float delta)
		{
			if (WasCheatsHotSpotClicked()) {
				ShowCheatsMenu();
			}
		}
		private void ShowCheatsMenu()
		{
		}
	}
}
