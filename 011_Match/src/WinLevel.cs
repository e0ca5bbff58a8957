/*
 * Builds and runs the dialog shown after a level is won. The constructor sets up the scene,
 * character and background, the score against the previous best, the Next button and the share
 * button, then calls UpdateFacebook. UpdateFacebook decides socialState and either starts filling
 * the friends leaderboard or shows a login prompt. When the prompt is shown, polling coroutines
 * call UpdateFacebook again once a login appears. Close plays the hide animation that matches
 * socialState and can queue an advertisement to run after the dialog is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.LevelLeaderboards;
using Match.Social;
using TravelMatch.Types;
using Match.ScreensAndDialogs.Map;
using Match.ScreensAndDialogs.SceneElements;
using SamSkin = TravelMatch.Types.Sam.SamSkin;
using SamAnimation = TravelMatch.Types.Sam.SamAnimation;
using SamWidget = TravelMatch.Types.Sam.SamWidget;

namespace Match
{
	public class WinLevel : Dialog
	{
		/// <summary>
		/// A single advertisement instance is used twice: Close checks it for readiness, and
		/// AdvertisementCoroutine shows and reports it.
		/// </summary>
		private readonly Advertisement.WinLevelAdvertisement advertisement = new Advertisement.WinLevelAdvertisement();

		/// <summary>
		/// Value names are appended to "Show" and "Hide" when animating the Win widget, for example
		/// "ShowFB" or "HideNoSocial", so each value needs matching animations in the scene.
		/// </summary>
		private enum SocialState
		{
			NoSocial,
			FB
		}

		private City city;
		private int score;
		private int myBestScore;
		private LevelIdentity levelIdentity;
		private bool topLevel;
		private string lvlTitle;
		/// <summary>
		/// Set at the end of Close. It keeps the Next handler and the reward dialog's OnAfterShow
		/// callback from closing this dialog a second time.
		/// </summary>
		private bool closed;
		private bool surpriseReward;
		/// <summary>
		/// Holds the last share-post task. A new post may start only when this is null or the task
		/// has completed.
		/// </summary>
		private Task postFBMsgTask;
		
		private Button soShareButton;
		private LevelInfo info;
		private SocialState socialState;
		/// <summary>
		/// True while the BeatFriends animation is shown, so Close knows to run its matching
		/// "Hide".
		/// </summary>
		private bool beatFriendsShown;
		private readonly int tier;
		private readonly int previousAttempts;

		public System.Action Complete;

		/// <summary>
		/// These flags force the beaten-friend panels to appear, falling back to the player's own
		/// data. They also send UpdateFacebook down the connected path without an access token.
		/// </summary>
		private bool cheatRunBeatFriendByScoreAnimation;
		private bool cheatRunBeatFriendByProgressAnimation;

		/// <summary>
		/// The scene variant comes from Toolbox.NewSO through GetScenePath. The base dialog is
		/// created before any field here is assigned.
		/// </summary>
		public WinLevel(City city, LevelInfo info, int score, int myBestScore, int previousAttempts, bool topLevel, string lvlTitle,
			LevelIdentity levelIdentity, int tier, int soLevelIndex, bool surpriseReward, bool backpackEnabled,
			bool isEoCTournament = false, bool cheatRunBeatFriendByScoreAnimation = false, bool cheatRunBeatFriendByProgressAnimation = false)
			: base(GetScenePath(Toolbox.NewSO(city, info)), "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None)
		{
			// preloading should be started as soon as possible
			ScreensAndDialogs.Map.Map.PreloadAssets(city);

			// set up itself
			this.info = info;
			this.city = city;
			this.levelIdentity = levelIdentity;
			this.previousAttempts = previousAttempts;
			this.tier = tier;
			this.score = score;
			this.myBestScore = myBestScore;
			this.topLevel = topLevel;
			this.lvlTitle = lvlTitle;
			this.surpriseReward = surpriseReward;
			this.cheatRunBeatFriendByProgressAnimation = cheatRunBeatFriendByProgressAnimation;
			this.cheatRunBeatFriendByScoreAnimation = cheatRunBeatFriendByScoreAnimation;


			// Sam's skin starts as the city's skin with the Theta animation. A hard level replaces
			// both. The tournament check runs last, so its skin wins over the hard-level skin,
			// while the hard-level animation is kept.
			SamSkin samSkin = city.GetSamSkin();
			SamAnimation samAnimation = SamAnimation.Theta;

			if (info.IsHard)
			{
				Root["HardLevel"].Visible = true;
				samSkin = SamSkin.HardLevel;
				samAnimation = SamAnimation.Will;

				Toolbox.ApplyHardLevelDecoration(Root);
			}

			if (isEoCTournament)
			{
				samSkin = SamSkin.EoCTournament;
			}

			if (surpriseReward) Root["SurpriseRewardGroup"].Visible = true;

			// The blurred background starts hidden; only the new-background branch below shows it
			// again.
			Root["BGBlur"].Visible = false;

			var recapTitle = Root.TryFindNode("Recap/TitleGroup/Title");
			if (recapTitle != null)
			{
				var text = recapTitle as SimpleText;
				text.OverflowMode = TextOverflowMode.Minify;
				
			}

			// The themed background is used only when the static toggle is set or the city is a
			// streak-event city; otherwise the plain BG is hidden.
			if (EnableMatch3Background || city.IsStreakEventCity())
			{
				Root["CoolShade"].Visible = false;
				
				if (city.UsingNewGameScreenBackground())
				{
					Root["BGBlur/BG"].Sprite = new SerializableSprite(Toolbox.PathCombine(city.GetDataPath(), "Match3Back", "BG_Blur"));
					Root["BGBlur"].Visible = true;
					Root["BG"].Visible = false;
				}
				else
				{
					Root["BGBlur"].Visible = false;

					if (!Root["BG"].TryRunAnimation(city.Id())) Root["BG"].RunAnimation("Def");
				}

				// if game uses screen resolution larger than background designed size - resize background
				float scale = Mathf.Max(The.World.Width, The.World.Height) / 1366f;

				if (scale >= 1f)
				{
					Root["BG"].Scale *= scale;
					Root["BGBlur/BG"].Scale *= scale;
				}

				if (city.IsReef()) Root["SecretaryGroup"].Visible = false;
				if (city.IsEverest()) Root["SecretaryGroup"].Visible = false;
			}
			else
			{
				Root["BG"].Visible = false;
			}

			SamWidget sam;
			if (Root.TryFind("Sam", out sam))
			{
				sam.Skin = samSkin;
				sam.Animation = samAnimation;
			}

			// The secretary area has three cases: an SO character scene when the city uses the new
			// rotation and an SO level index is given, a named secretary animation when the level
			// overrides it, or nothing at all.
			if (!city.IsEverest() || Everest.AllowSecretaryGroup)
			{
				// A soLevelIndex of -1 means there is no SO level; any other value indexes
				// city.GetSOConfigs().
				if (city.UsingNewLVLRotation() && soLevelIndex != -1)
				{
					Root["Sam"].Visible = false;
					Root["SecretaryGroup"].Visible = false;
					var soSecretaryContainer = Root["SecretaryGroupNew"];
					var soConfig = city.GetSOConfigs()[soLevelIndex];

					Frame soCharacterFrame;
					if (city.UsingSeparateCharacterScenes())
					{
						// Depending on the city, the character comes either from its own scene
						// with a "Def" animation or from one shared scene whose animation is named
						// after the character.
						soCharacterFrame = (Frame) Node.Load(city.GetCharacterScenePath(soConfig.Character));
						soCharacterFrame.RunAnimation("Def");
					}
					else
					{
						soCharacterFrame = (Frame) Node.Load(city.GetCharactersScenePath());
						soCharacterFrame.RunAnimation(soConfig.Character);
					}

					if (city == City.Halloween2018 || city == City.Halloween2021 || city == City.Halloween2024)
					{
						Halloween2018.TransformCharacterForDialogs(soCharacterFrame);
					}

					soSecretaryContainer.PushNode(soCharacterFrame);
					soSecretaryContainer.Visible = true;
				}

				else if (!string.IsNullOrEmpty(info.secretaryOverride))
				{
					// The override string is converted first, so legacy names map to current
					// animation names before SecretaryGroup runs them.
					var animationName = city.ConvertLegacySecretaryOverrides(info.secretaryOverride);
					Root["Sam"].Visible = false;
					var soSecretaryNewContainer = Root.TryFind<Widget>("SecretartGroupNew");
					if (soSecretaryNewContainer != null)
					{
						soSecretaryNewContainer.Visible = false;
					}
					Root["SecretaryGroup"].RunAnimation(animationName);

					if (Toolbox.IsSkinEnabled(TravelMatch.Types.Skins.Carnival))
					{
						// TryRunAnimation is used so that, when there is no Carnival variant, the
						// base animation started just above stays in place.
						Root["SecretaryGroup"].TryRunAnimation("Carnival" + animationName);
					}
				}

				else
				{
					Root["SecretaryGroup"].Visible = false;
				}
				
			}

			soShareButton = Root.TryFind<Button>("BtnSOShare");
			if (soShareButton != null)
			{
				soShareButton.Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Minify;
			}
			Root["ScoreValue"].Text = score.Localize("N0");
			Root["BestScore"].Text = "[50]Your best: <s>{0}</s>".Localize(myBestScore.Localize("N0"));

			// Examples: best 1000 and score 800 give "LessThanBest"; best 1000 and score 1200 give
			// "NewHighscore". A best of 0, as on a first win, or a score equal to the best keeps
			// "Def".
			var animationId = "Def";

			if (myBestScore > score)
				animationId = "LessThanBest";
			else if (myBestScore > 0 && score > myBestScore)
				animationId = "NewHighscore";

			// Selectors
			var scoreGroup = Root["ScoreGroup"];
			// Only levels without an SO index switch to NewGroup and hide BalloonRace; otherwise
			// these groups keep their scene defaults.
			if (soLevelIndex == -1)
			{
				scoreGroup["NewGroup"].Visible = true;
				scoreGroup["BalloonRace"].Visible = false;
			}
			
			scoreGroup.RunAnimation(animationId);

			// With a surprise reward, Next opens the reward dialog before completing; otherwise it
			// completes and closes at once.
			if (surpriseReward)
			{
				Root["BtnNext"].Clicked = NextButtonWithReward_Clicked;
			}
			else
			{
				Root["BtnNext"].Clicked = NextButton_Clicked;
			}
			
			if (!city.IsEverest() && !city.IsReef())
			{
				// The FB_Reward animation is picked from Index + SubIndex + 1, wrapped and shifted
				// by one, so consecutive levels cycle through numbered animations. Without a
				// levelIdentity it uses "1".
				var fbAnim = levelIdentity != null ? ((levelIdentity.Index + levelIdentity.SubIndex + 1).Wrap(0, 4) + 1).ToString() : "1";
				Root["FB_Reward"].RunAnimation(fbAnim);
			}
			
			if (!string.IsNullOrEmpty(info.successMessage) && soShareButton != null)
			{
				soShareButton.Visible = true;
				// Clicks are ignored while a post is in flight. Without an access token the click
				// only requests a Facebook connection and returns, so the player must press again
				// after connecting.
				soShareButton.Clicked = () =>
				{
					if ((postFBMsgTask == null || postFBMsgTask.Completed))
					{	
						if (The.SocialDatabase.AccessToken == null)
						{
							The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.WinLevel);
							return;
						}
						var message = info.successMessage.Localize(The.SocialDatabase.Me.LocalizedName, score);						
						var icon = CityExtensions.GetSOCompletionFacebookShareIconPath(city, info);
						postFBMsgTask = Root.Tasks.Add(PostFBMessage(message, icon));
					}
				};
			}
			

			// This must run before the final "Show" + socialState call, because it is what sets
			// socialState.
			UpdateFacebook();
			Action tryShowFinallyDoneDialog = () =>
			{
				// Example: a fifth or later attempt on a titled level outside Everest and Reef
				// shows FinallyDoneLevel, provided the iOS version check passes.
				if (!city.IsEverest() && !city.IsReef() && previousAttempts >= 5 && !string.IsNullOrEmpty(lvlTitle) && Toolbox.CheckiOSVersion(9, 0))
				{
					new FinallyDoneLevel(lvlTitle, tier, info, city, previousAttempts);
				}
			};
			Root["BtnInvite/Title"].OverflowMode = TextOverflowMode.Minify;

			// Backpack setup
			if (!backpackEnabled || !Backpack.GetSuitableBackpack(city).TrySetupBackpackAtWinLevel(The.Progress, city, Root, _ =>
			    {
				    tryShowFinallyDoneDialog();
			    }))
			{
				The.SoundManager.PlaySound("Win");
				tryShowFinallyDoneDialog();
			}
			// Secondary levels return from UpdateFacebook before socialState is assigned, so they
			// keep the default NoSocial and run "ShowNoSocial".
			Root["Win"].RunAnimation("Show" + socialState);
		}

		/// <summary>
		/// Runs once per frame until a Rave login exists, then calls UpdateFacebook once and ends.
		/// UpdateFacebook then moves on to the Facebook promo or the connected view.
		/// </summary>
		private IEnumerator<object> CheckAnySocialConnectionTask()
		{
			while (true)
			{
				if (Rave.IsLoggedIn())
				{
					UpdateFacebook();
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Runs once per frame until a Facebook access token exists, then calls UpdateFacebook,
		/// which now takes the connected path and starts UpdateFacebookTask.
		/// </summary>
		private IEnumerator<object> CheckFBConnectionTask()
		{
			while (true)
			{
				if (The.SocialDatabase.AccessToken != null)
				{
					UpdateFacebook();
					yield break;
				}

				yield return null;
			}
		}

		protected override bool NeedToAdjustForNotch(bool portrait)
		{
			return (false);
		}

		protected override bool NeedToConsiderHomeBar(bool portrait)
		{
			return false;
		}

		public void SetKingOfTheHill(bool value)
		{
			// This is public so a caller can switch the BeatFriendScore widget between the
			// king-of-the-hill and default looks after construction.
			Root["BeatFriendScore"].RunAnimation(value ? "KingOfTheHill" : "Def");
		}

		private void NextButton_Clicked()
		{
			if (!closed)
			{
				// Complete is invoked before Close, so the listener runs while the dialog is still
				// on screen.
				Complete.SafeInvoke();
				Close();
			}
		}

		private void NextButtonWithReward_Clicked()
		{
			// The reward dialog is opened on every click; this handler has no closed check of its
			// own.
			var surpriseRewardDialog = SurpriseReward.ShowRewardDialog(city.Data(The.Progress).SurpriseRewardData.NextRandomReward);
			// Complete is copied to a local so that the reward dialog's Closed handler calls the
			// delegate as it was at click time, after this dialog has already closed.
			var safeCompleteAction = Complete;
			surpriseRewardDialog.OnAfterShow = () =>
			{
				// This dialog closes once the reward dialog has appeared, and Complete fires only
				// when the reward dialog itself closes.
				if (!closed)
				{
					Close();
				}
			};
			surpriseRewardDialog.Closed += () =>
			{
				safeCompleteAction.SafeInvoke();
			};
		}

		private IEnumerator<object> PostFBMessage(string message, string icon)
		{
			// The share button is hidden before the post is awaited, so it stays hidden whatever
			// the post's outcome.
			if (soShareButton != null)
			{
				soShareButton.Visible = false;
			}
			var title = "[37]Yeah!".Localize();
			yield return The.SocialManager.PostUserWall(title, message, null, icon, null);
		}

		protected override bool HandleAndroidBackButton()
		{
			// The back button always takes the plain Next path, even when surpriseReward chose the
			// reward handler for the Next button.
			NextButton_Clicked();
			return true;
		}

		public override void Close()
		{
			// BeatFriends is hidden first and its flag cleared, so the overlay does not stay on
			// screen after the main hide animation starts.
			if (beatFriendsShown)
			{
				beatFriendsShown = false;
				Root["Win"].RunAnimation("Hide", "BeatFriends");
			}
			
			Root["Win"].RunAnimation("Hide" + socialState.ToString());

			// The ad is hooked to Hidden only for primary levels, and only when the ad is enabled
			// and already loaded; it then runs after the hide finishes.
			if (!info.isSecondary
				&& advertisement.IsEnabled()
				&& The.AdvertisementManager.IsAdvertisementReady(advertisement))
			{
				Hidden += ShowAdvertisement;
			}

			Hide();
			// closed is set after Hide, and from then on both Next handlers skip Close.
			closed = true;
		}

		private void ShowAdvertisement()
		{
			// The handler unsubscribes itself so the ad is shown once. It runs on World.Tasks
			// because this dialog's Root is being hidden.
			Hidden -= ShowAdvertisement;
			The.World.Tasks.Add(AdvertisementCoroutine());
		}

		private IEnumerator<object> AdvertisementCoroutine()
		{
			// The LockingFrame is held for the whole ad display and the tracking call.
			using (new LockingFrame())
			{
				var locationStats = new DataTracking.LocationStats(city, lvlTitle, tier, 0, "", "", 0, false, false, 0, 0);

				var taskResult = new TaskResult<AdvertisementPendingResult>();
				yield return The.AdvertisementManager.ShowAdvertisementTask(taskResult, advertisement, false, locationStats);
				// An ad counts as watched if it was rewarded, or if it is an interstitial whose
				// status reached Shown or Completed; only then is the "watch" event sent.
				bool watched = taskResult.Value.Rewarded
				               || (advertisement.Mode == AdvertisementMode.Interstitial
				                   && taskResult.Value.Status
				                   is AdvertisementStatus.Shown
				                   or AdvertisementStatus.Completed);

				if (watched)
				{
					DataTracking.FireEvent("app", "ads", advertisement.StatisticsName, "watch", 1,
						new DataTracking.StandardStats(),
						new DataTracking.UserStats(),
						locationStats,
						new DataTracking.BalanceStats(city),
						new DataTracking.FlagStats(),
						new DataTracking.ABTestStats(),
						new DataTracking.EventStats());
				}
			}
		}

		private void UpdateFacebook()
		{
			// Secondary levels leave both socialState and the social widgets untouched.
			if (info.isSecondary)
			{
				return;
			}
			// Cities without social features, and levels without an identity, go to NoSocial and
			// skip every social widget.
			if (city.IsEverest() || city.IsReef() || levelIdentity == null || city.IsSingleTierCity())
			{
				socialState = SocialState.NoSocial;
				return;
			}

			socialState = SocialState.FB;

			// This is the connected path: Slots show "Connecting" while UpdateFacebookTask loads
			// the leaderboard. The cheat flags also lead here, so the panels can be previewed
			// without logging in.
			if (The.SocialDatabase.AccessToken != null || cheatRunBeatFriendByProgressAnimation || cheatRunBeatFriendByScoreAnimation)
			{
				Root["Slots"].RunAnimation("Connecting");
				Root.Tasks.Add(UpdateFacebookTask());
			}
			else
			{
				// Without any Rave login, a generic login prompt is shown and
				// CheckAnySocialConnectionTask waits for a login before trying again.
				if (!Rave.IsLoggedIn())
				{
					Root["FB/FB"].RunAnimation("SIWA");
					Root["FB/FB/SIWA/SaveProgressBtn"].Clicked = () =>
					{
						The.SocialManager.ShowLoginOrStatusDialog(SocialManager.LoginPlacement.WinLevel);
					};

					Toolbox.SetupSocialButton(Root["FB/FB/SIWA/SocialIco"]);

					Root.Tasks.Add(CheckAnySocialConnectionTask());
					return;
				}
				
				// With a Rave login but no Facebook token, the promo or play-with-friends view is
				// shown and CheckFBConnectionTask waits for the token.
				Root["FB/FB"].RunAnimation(The.Progress.IsFacebookRewardLifeAchieved ? "PlayWithFriends" : "FBPromo");
				Root["BtnFB"].Clicked = BtnConnectClick;

				Root.Tasks.Add(CheckFBConnectionTask());
			}
		}

		/// <summary>
		/// This waits for the widgets and the beaten-friend check. BeatFriends is shown at once if
		/// the Win animation is already running its "ShownFB" marker; otherwise a custom action is
		/// attached so it appears when that marker is reached.
		/// </summary>
		private IEnumerator<object> UpdateFacebookTask()
		{
			var beatSomebodyResult = new TaskResult<bool>();
			yield return PrepareFacebookWidgets(beatSomebodyResult);
			var beatSomebody = beatSomebodyResult.Value;
			Root["FB/FB"].RunAnimation("Connected");

			if (beatSomebody && !beatFriendsShown)
			{
				if (Root["Win"].DefaultAnimation.RunningMarkerId != "ShownFB")
				{
					var marker = Root["Win"].DefaultAnimation.Markers["ShownFB"];
					marker.CustomAction += () =>
					{
						beatFriendsShown = true;
						Root["Win"].RunAnimation("Show", "BeatFriends");
					};
				}
				else
				{
					beatFriendsShown = true;
					Root["Win"].RunAnimation("Show", "BeatFriends");
				}
			}
		}

		private void BtnConnectClick()
		{
			The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.WinLevel);
		}

		/// <summary>
		/// Fills up to three leaderboard slots from the sorted list. Every slot holding the highest
		/// non-zero score gets the crown. For example, scores 500, 500 and 300 crown the first two
		/// slots, while all zeros crown none.
		/// </summary>
		private IEnumerator<object> PrepareFacebookWidgets(TaskResult<bool> beatSomebodyResult)
		{
			var me = GetMe();
			var getTopFriendsResult = new TaskResult<List<FriendData>>();
			yield return GetTopFriends(me, getTopFriendsResult);
			var friends = getTopFriendsResult.Value;
			var kingOfTheHillSlots = new List<Widget>();
			int maxScore = 0;
			int attendedFriends = 0;
			bool wasFirstFreeSlot = false;
			for (int i = 0; i < 3; i++)
			{
				var slot = Root["FB/FB"]["Slot{0:00}", i + 1];

				if (friends.Count > i)
				{
					slot.Visible = true;
					var friend = friends[i];

					var avatarWidget = slot["Avatar"];
					// The player's own slot uses the live The.Progress. Other players use their
					// stored progress, or an empty GameProgress when none is stored.
					var gameProgress = friend != me ? (friend.SocialUser.GameProgress ?? new GameProgress()) : The.Progress;
					AvatarElement.Create(avatarWidget, gameProgress, friend.SocialUser.AvatarSprite);

					if (friend.SocialUser.RaveId == The.SocialDatabase.Me.RaveId && The.Config.NewAvatarsEnabled)
						slot.RunAnimation("MeState", "NameTextColor");

					slot["Place"].Text = (i + 1).ToString();
					slot["LevelScore"].Text = friend.Score.Localize("N0");
					slot["Name"].Text = friend.SocialUser.LocalizedName;

					// The send button is hidden on the player's own slot, so no one sends a life
					// to themselves.
					slot["BtnSend"].Visible = friend.SocialUser != The.SocialDatabase.Me;
					slot["BtnSend"]["CheckGroup"].RunAnimation("Uncheck");
					
					// friend and slot are declared inside the loop, so each button's closure
					// targets its own slot's player.
					slot["BtnSend"].Clicked = () => SendGiveLifeRequest(friend.SocialUser, (Button)slot["BtnSend"]);

					if (friend.Score > maxScore)
					{
						maxScore = friend.Score;
						kingOfTheHillSlots.Clear();
						kingOfTheHillSlots.Add(slot);
					}
					else if (friend.Score == maxScore)
					{
						kingOfTheHillSlots.Add(slot);
					}
					attendedFriends++;
				}
				else
				{
					slot.Visible = false;
					if (!wasFirstFreeSlot)
					{
						wasFirstFreeSlot = true;
					}
				}

				if (maxScore != 0)
				{
					foreach (var slotKingOfTheHill in kingOfTheHillSlots)
					{
						slotKingOfTheHill["IsKingOfTheHill"].Visible = true;
					}
				}
			}

			var beatenFriendByScore = GetBeatenFriendByScore(friends);

			// The progress check runs only for the top level. When both checks find someone, the
			// progress panel is shown and the score panel is skipped.
			var beatenFriendByProgress = topLevel ? GetBeatenFriendByProgress() : null;

			if (beatenFriendByProgress != null)
			{
				ShowBeatenByProgressPanel(beatenFriendByProgress, me);
			}
			else if (beatenFriendByScore != null)
			{
				ShowBeatenByScorePanel(beatenFriendByScore, me);
			}

			beatSomebodyResult.Value = beatenFriendByScore != null || beatenFriendByProgress != null;

			// The friends list always contains the player, so attendedFriends is at least 1.
			// Example: two entries with a beaten friend give "2Slots", and two entries with none
			// give "2SlotsCentered".
			if (attendedFriends >= 3)
			{
				Root["Slots"].RunAnimation("Normal");
			}
			else if (attendedFriends == 1)
			{
				Root["Slots"].RunAnimation("1Slot");
			}
			else if (beatenFriendByProgress != null || beatenFriendByScore != null)
			{
				Root["Slots"].RunAnimation("2Slots");
			}
			else
			{
				Root["Slots"].RunAnimation("2SlotsCentered");
			}
		}

		private void SendGiveLifeRequest(Social.SocialUser friend, Button button)
		{
			if (Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
			{
				if (!The.ApplicationData.CanShareLifeToday())
				{
					// Hours are rounded up, so 2.1 hours left is shown as 3.
					var hours = (int) Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
					new AlertDialog("[6121]You've given all you can give! Come back in {0} to give your friends items!".Localize(Toolbox.FormatHours(hours)));
					return;
				}

				// The button stays disabled from sending until the response has been handled. When
				// messaging is off, the click does nothing past the checks above.
				if (The.BrainCloud.MessagingEnabled)
				{
					button.Enabled = false;
					Root.Tasks.Add(CoroutineDef());

					IEnumerator<object> CoroutineDef()
					{
						var taskResult = new TaskResult<Response>();
						yield return Messaging.SendRequest(friend.RaveId, SocialRequestType.SendLife, "win_level", taskResult);
						yield return Messaging.DefaultHandleResponseTask(taskResult.Value);
						button.Enabled = true;
					}
				}
			}
		}

		private void ShowBeatenByProgressPanel(Match.Social.SocialUser beatenFriend, FriendData me)
		{
			var group = Root["BeatFriendProgressGroup"];
			group.Visible = true;
			// The "High" side is always the player with live progress; the "Low" side is the
			// friend who was passed.
			AvatarElement.Create(group["High"]["Avatar"], The.Progress, me.SocialUser.AvatarSprite);

			var gameProgress = beatenFriend != The.SocialDatabase.Me ? (beatenFriend.GameProgress ?? new GameProgress()) : The.Progress;
			AvatarElement.Create(group["Low"]["Avatar"], gameProgress, beatenFriend.AvatarSprite);

			group["Text"].Text = "[51]You passed {0}!".Localize(beatenFriend.LocalizedName);
			group["BtnShare"].Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Minify;
			
			group["BtnShare"].Clicked = () =>
			{
				// The static tag lets only one progress-share task run on this Root at a time, and
				// repeat clicks are ignored until it ends.
				if (Root.Tasks.AnyTagged(PostBeatByProgressOnUserWallTaskTag)) return;
				DataTracking.FireEvent("UI", "complete_friends_level", city.ToString(), "fb_sharing", 0,
					new DataTracking.StandardStats(),
					new DataTracking.LocationStats(city, lvlTitle, tier, info.difficulty, string.Empty, string.Empty, previousAttempts, false, false, info.Hash),
					new DataTracking.ABTestStats(),
					new DataTracking.FlagStats(),
					new DataTracking.UserStats());
				Root.Tasks.Add(PostBeatByProgressOnUserWallTask(beatenFriend), PostBeatByProgressOnUserWallTaskTag);
			};
		}

		/// <summary>
		/// This object is used only by reference as a task tag. Because it is static, all instances
		/// share the same key, while each Root keeps its own task list.
		/// </summary>
		private static object PostBeatByProgressOnUserWallTaskTag = new object();

		private IEnumerator<object> PostBeatByProgressOnUserWallTask(Match.Social.SocialUser user)
		{
			var title = "[52]Let's go!".Localize();
			var validTitle = "[53]{0} has just overtaken you, can you do better?".Localize(The.SocialDatabase.Me.LocalizedName);
			yield return The.SocialManager.PostUserWall(title, validTitle, user.FacebookId, "Run.png");
			// The share button is hidden only after PostUserWall has been awaited.
			Root["BeatFriendProgressGroup"]["BtnShare"].Visible = false;
		}

		private static object PostBeatByScoreOnUserWallTaskTag = new object();

		/// <summary>
		/// Mirrors the progress panel, but shows scores and needs a network connection before it
		/// shares. Without one, a no-connection alert is shown instead.
		/// </summary>
		private void ShowBeatenByScorePanel(FriendData beatenFriend, FriendData me)
		{
			var group = Root["BeatFriendScoreGroup"];
			group.Visible = true;

			var groupHigh = group["High"];
			AvatarElement.Create(groupHigh["Avatar"], me.SocialUser.GameProgress, me.SocialUser.AvatarSprite);
			groupHigh["LevelScore"].Text = me.Score.Localize("N0");
			groupHigh["Name"].Text = me.SocialUser.LocalizedName;
			(groupHigh["Name"] as IText).OverflowMode = TextOverflowMode.Minify;

			var groupLow = group["Low"];
			var avatarWidget = groupLow["Avatar"];
			var gameProgress = beatenFriend != me ? (beatenFriend.SocialUser.GameProgress ?? new GameProgress()) : The.Progress;
			AvatarElement.Create(avatarWidget, gameProgress, beatenFriend.SocialUser.AvatarSprite);
			groupLow["LevelScore"].Text = beatenFriend.Score.Localize("N0");
			groupLow["Name"].Text = beatenFriend.SocialUser.LocalizedName;
			(groupLow["Name"] as IText).OverflowMode = TextOverflowMode.Minify;
			group["BtnShare"].Find<SimpleText>("Text").OverflowMode = TextOverflowMode.Minify;
			
			group["BtnShare"].Clicked = () =>
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					new NoInternetConnectionDialog(Layer.Alert);
				}
				else if (!Root.Tasks.AnyTagged(PostBeatByScoreOnUserWallTaskTag))
				{
					DataTracking.FireEvent("UI", "overtook_friends_score", city.ToString(), "fb_sharing",
						0,
						new DataTracking.StandardStats(),
						new DataTracking.LocationStats(city, lvlTitle, tier, info.difficulty, string.Empty,
							string.Empty, previousAttempts, false, false, info.Hash),
						new DataTracking.ABTestStats(),
						new DataTracking.FlagStats(),
						new DataTracking.UserStats());
					Root.Tasks.Add(PostBeatByScoreOnUserWallTask(beatenFriend.SocialUser),
						PostBeatByScoreOnUserWallTaskTag);
				} 
			};
		}

		private IEnumerator<object> PostBeatByScoreOnUserWallTask(Match.Social.SocialUser user)
		{
			var title = "[52]Let's go!".Localize();
			// The message template depends on the city and is filled with the player's name and
			// the level title.
			var validMessage = CityExtensions.FacebookBeatByScoreMessage(city).Localize(The.SocialDatabase.Me.LocalizedName, lvlTitle);
			yield return The.SocialManager.PostUserWall(title, validMessage, user.FacebookId, "Star.png");
			Root["BeatFriendScoreGroup"]["BtnShare"].Visible = false;
		}

		/// <summary>
		/// Picks the first friend in list order, highest score first, who is not the player and
		/// whose score lies between the old best (inclusive) and this run's score. Example: best
		/// 900, score 1200, friends 1500, 1000, 950, 800 → 1000; 800 is skipped because the old
		/// best already beat it.
		/// </summary>
		private FriendData GetBeatenFriendByScore(List<FriendData> friends)
		{
			FriendData beatenByScore = null;

			foreach (var friend in friends)
			{
				if (friend.SocialUser != The.SocialDatabase.Me && beatenByScore == null
					&& score > friend.Score
					&& friend.Score >= myBestScore)
				{
					beatenByScore = friend;
				}
			}

			if (beatenByScore == null && cheatRunBeatFriendByScoreAnimation)
			{
				beatenByScore = GetMe();
			}
			
			return beatenByScore;
		}

		/// <summary>
		/// Returns a user whose level count in this city equals this level's index. No loop exits
		/// early, so the last match found wins. The cheat flag falls back to the player.
		/// </summary>
		private Social.SocialUser GetBeatenFriendByProgress()
		{
			Social.SocialUser beatenByProgress = null;

			foreach (var user in The.SocialDatabase.Users)
			{
				if (user.GameProgress != null)
				{
					var data = user.GameProgress.GetCityData(levelIdentity.City);

					if (data.Levels.Count == levelIdentity.Index)
					{
						beatenByProgress = user;
					}
				}
			}

			if (beatenByProgress == null && cheatRunBeatFriendByProgressAnimation)
			{
				beatenByProgress = The.SocialDatabase.Me;
			}
			
			return beatenByProgress;
		}

		/// <summary>
		/// Fetches the level's leaderboard and drops the player's own entry, which is replaced by
		/// GetMe's score. The list is then sorted highest first, so index 0 is the top score.
		/// </summary>
		private IEnumerator<object> GetTopFriends(FriendData me, TaskResult<List<FriendData>> topFriendsResult)
		{
			var friends = new List<FriendData>();
			var leaderboard = new LevelLeaderboard(levelIdentity.City, levelIdentity.Index, levelIdentity.SubIndex);

			yield return leaderboard.FetchData();

			foreach (var item in leaderboard)
			{
				if (item.User != The.SocialDatabase.Me)
				{
					friends.Add(new FriendData
					{
						SocialUser = item.User,
						Score = (int) item.Score
					});
				}
			}

			friends.Add(me);
			Comparison<FriendData> sortScore = (a, b) => b.Score - a.Score;
			friends.Sort(sortScore);
			topFriendsResult.Value = friends;
		}

		private FriendData GetMe()
		{
			// Uses the higher of this run and the old best, so score 800 with best 1000 ranks the
			// player at 1000.
			int currentScore = Mathf.Max(score, myBestScore);
			return new FriendData
			{
				SocialUser = The.SocialDatabase.Me,
				Score = currentScore
			};
		}

		private class FriendData
		{
			public Social.SocialUser SocialUser;
			public int Score;
		}

		/// <summary>
		/// The constructor reads this, so changing it affects only dialogs created afterwards.
		/// </summary>
		public static bool EnableMatch3Background = false;

		/// <summary>
		/// The new-SO scene path is chosen when Toolbox.NewSO is true; otherwise the classic one is
		/// used.
		/// </summary>
		private static string GetScenePath(bool newSO)
		{
			if (!newSO)
				return "Shell/WinLevel";
			return "Shell/WinLevel_NEWSO";
		}
	}
}
