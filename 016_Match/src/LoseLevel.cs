/*
 * Builds and drives the dialog shown after a level is lost. The constructor picks the title,
 * heart, secretary and button states from the city, the hard-level flag and the current lives,
 * then wires the button handlers and a per-frame Update. Update polls time-based life
 * regeneration. While canCheckLives is true, it reacts to any change in lives by refreshing the
 * counts, title and Play button, and it hides the buy/ask buttons once lives go from zero to
 * positive. AfterShow runs an optional Everest tutorial and may open a refill dialog that pauses
 * those checks until it closes. Play and Back close the dialog once, reporting true or false
 * through Closed.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.ScreensAndDialogs.GameScreen;
using Match.ScreensAndDialogs.Map;
using Match.Social;
using Match.Tutorial;
using Match.WhatsNew;
using RainbowDash;

namespace Match
{
	public class LoseLevel : Dialog
	{
		/// <summary>
		/// Invoked with true from Play or false from Back, just before the dialog closes.
		/// </summary>
		public Action<bool> Closed;

		private LevelInfo levelInfo;
		/// <summary>
		/// Lives count last seen by Update; any difference from the current value triggers the
		/// refresh of counters and buttons.
		/// </summary>
		private int prevLives;
		/// <summary>
		/// Runs the ask-friends request task; it is advanced from Update, so it only progresses
		/// while the dialog updates.
		/// </summary>
		private CoolWorkflow workflow = new CoolWorkflow();
		private Widget lifeAddTimer;
		private Widget lifePlusGroup;
		private City city;
		/// <summary>
		/// False while a refill-lives dialog from AfterShowTask is open, so Update leaves the lives
		/// display alone until that dialog's close callback sets it back to true.
		/// </summary>
		private bool canCheckLives = true;
		/// <summary>
		/// Guards Play and Back so that Closed fires and Close runs at most once.
		/// </summary>
		private bool closed;
		/// <summary>
		/// Records whether the buy/ask group was shown, so Close runs its Hide animation only when
		/// needed.
		/// </summary>
		private bool buyAskFriendsButtonsShown;
		/// <summary>
		/// Current rewarded-video task; a new one starts only when none exists or the last one has
		/// completed, so repeated taps don't stack.
		/// </summary>
		private Lime.Task rewardedVideoTask;

		/// <summary>
		/// A non-empty secretary override suppresses the carnival skin in the base dialog, as does
		/// the explicit flag; a soLevelIndex of -1 skips the rotation character.
		/// </summary>
		public LoseLevel(City city, LevelInfo levelInfo, GoalsPanelFiller goalsPanelFiller, bool bombExploded, bool loseLife, bool suppressCarnival, int soLevelIndex) :
			base(GetScenePath(city), "Show", Layer.Dialog, ShouldSuppressCarnival(levelInfo) || suppressCarnival, city)
		{
			var skin = city.GetSamSkin();
			var animation = Sam.Animation.Confused;
			// Hard levels switch Sam to the warrior-lose skin and animation and show the hard
			// decorations; the skin is applied only after the reef and Everest toggles below.
			if (levelInfo.IsHard)
			{
				Root["HardLevel"].Visible = true;
				skin = Sam.Skin.HardLevel;
				animation = Sam.Animation.WarriorLose;
				Toolbox.ApplyHardLevelDecoration(Root);
			}

			if (city.IsReef())
			{
				Root["BigBarrierReef"].Visible = true;
				Root["SecretaryGroup"].Visible = false;
			}

			if (city.IsEverest())
			{
				Root["ShadeIce"].Visible = true;
				Root["SecretaryGroup"].Visible = false;
			}

			Sam.Clip(Root);
			Sam.ApplySkin(Root, skin, animation);

			this.city = city;
			this.levelInfo = levelInfo;
			prevLives = The.Progress.Lives;
			lifeAddTimer = Root["LifeAddTimer"];
			lifePlusGroup = Root["LifePlusGroup"];
			Root.Find<SimpleText>("Title").OverflowMode = TextOverflowMode.Minify;
			Root.Find<SimpleText>("TimeLeftToGet").OverflowMode = TextOverflowMode.Minify;
			goalsPanelFiller.FillGoalPanel(Root, false);
			Root["NewLivesCount"].Text = The.Progress.Lives.ToString();
			// The old count is one higher than the current count when a life was just lost and
			// lives are below the maximum, e.g. 3 lives now shows 4; at the maximum both counts
			// match.
			Root["OldLivesCount"].Text = (loseLife && The.Progress.Lives < The.Progress.GetMaxLives() ? (The.Progress.Lives + 1) : The.Progress.Lives).ToString();

			// Title priority is reef, then Everest, then out of lives (outside LasVegas and
			// without infinite lives), and otherwise bomb-exploded or try-again.
			if (city.IsReef())
			{
				Root["TitleGroup"].RunAnimation("BigBarrierReef");
			}
			else if (city.IsEverest())
			{
				Root["TitleGroup"].RunAnimation("Challenge");
			}
			else if (The.Progress.Lives == 0 && city != City.LasVegas && !The.Progress.InfiniteLives())
			{
				Root["TitleGroup"].RunAnimation("NoLives");
			}
			else
			{
				Root["TitleGroup"].RunAnimation(bombExploded ? "BombExploded" : "TryAgain");
			}

			if (!city.IsReef())
			{
				if (!city.IsEverest() || Everest.AllowSecretaryGroup)
				{
					// With the new rotation and a valid index, a character from the city's
					// character scene replaces both Sam and the old secretary group, playing that
					// level's configured character animation.
					if (city.UsingNewLVLRotation() &&
						soLevelIndex != -1)
					{
						Root["Sam"].Visible = false;
						Root["SecretaryGroup"].Visible = false;
						Widget secretaryGroup = Root["SecretaryGroupNew"];
						var soConfig = city.GetSOConfigs()[soLevelIndex];
						var character = new Frame(city.GetCharactersScenePath());
						character.RunAnimation(soConfig.Character);
						if (city == City.Halloween2018)
						{
							Halloween2018.TransformCharacterForDialogs(character);
						}
						secretaryGroup.PushNode(character);
						secretaryGroup.Visible = true;
					}
					else if (!string.IsNullOrEmpty(levelInfo.secretaryOverride))
					{
						// Old override names are converted per city before being used as the
						// secretary animation.
						string anim = CityExtensions.ConvertLegacySecretaryOverrides(city, levelInfo.secretaryOverride);
						Root["Sam"].Visible = false;
						Root["SecretaryGroup"].RunAnimation(anim);
						// It's a dirty hack to fix issue with Puh overlaying pumpkin.
						if (city == City.BBQParty)
						{
							(Root["SecretaryGroup"] as Frame).ClipChildren = ClipMethod.ScissorTest;
						}
						// The carnival variant is attempted with TryRunAnimation on top of the
						// base secretary animation.
						if (!suppressCarnival && Toolbox.CarnivalSkin())
						{
							Root["SecretaryGroup"].TryRunAnimation("Carnival" + anim);
						}
					}
					else
					{
						Root["SecretaryGroup"].Visible = false;
					}
				}
			}
			// Play is hidden in reef and Everest; elsewhere it needs lives, LasVegas or infinite
			// lives.
			Root["BtnPlay"].Visible = !city.IsReef() && !city.IsEverest() && (The.Progress.Lives > 0 || city == City.LasVegas || The.Progress.InfiniteLives());

			if (The.Progress.InfiniteLives() || city == City.LasVegas)
			{
				Root["Heart"].RunAnimation("InfiniteLives");
			}
			else if (loseLife && The.Progress.Lives < The.Progress.GetMaxLives())
			{
				// The lost-life heart uses the same condition that made the old count one higher.
				Root["Heart"].RunAnimation("LostLife");
			}
			else
			{
				Root["Heart"].RunAnimation("NormalAppear");
			}
			Root["BtnAskFriends"].Visible = !The.Application.NonSocialMode;
			Root["Free"].Visible = !The.Application.NonSocialMode;
			// With no lives left, the buy/ask buttons appear and the rewarded-video button is
			// wired.
			if (The.Progress.Lives == 0 && city != City.LasVegas && !The.Progress.InfiniteLives())
			{
				Root["BuyAskFriendsButtons"].RunAnimation("Show");
				buyAskFriendsButtonsShown = true;
				SetupRewardedVideo();
			}

			Root["BtnPlay"].Clicked = BtnPlayClick;
			Root["BtnBack"].Clicked = BtnBackClick;
			Root["BtnLives"].Clicked = BtnLivesClick;
			Root["BtnAskFriends"].Clicked = BtnAskFriendsClick;
			Root["BtnBuyLives"].Clicked = BtnBuyLivesClick;
			Root.Updating += Update;

			// Runs for the dialog's lifetime and checks the cheats hotspot once per frame.
			Root.Tasks.Add(CheatMenuTask());
		}

		protected override void AfterShow()
		{
			base.AfterShow();

			Root.Tasks.Add(AfterShowTask());
		}

		private IEnumerator<object> AfterShowTask()
		{
			// The Everest tutorial is marked as shown and saved before it is displayed, so it
			// appears at most once; the task then waits for it to disappear.
			if (city.IsEverest() && !TutorialType.EverestLose.IsShown())
			{
				TutorialType.EverestLose.SetAsShown();
				The.ApplicationData.Save();

				yield return NewTutorialDialog(new TutorialData
					{
						Text = "[9779]Everest lose tutorial message placeholder"
					}, city)
					.WaitForDisappear();
			}

			if (The.Progress.CanRefillLives())
			{
				// If a refill dialog opens, lives checks stop until its close callback re-enables
				// them; if none opens, checks stay on.
				var refillLivesDialog = RefillLives.ShowIfNeedded(city, () => { canCheckLives = true; });
				canCheckLives = refillLivesDialog == null;
			}
		}

		private IEnumerator<object> CheatMenuTask()
		{
			while (true)
			{
				if (WasCheatsHotSpotClicked())
				{
					ShowCheatsMenu();
				}
				yield return null;
			}
		}

		private void ShowCheatsMenu()
		{
			var menu = new Menu(The.World, (int)LegacyCheats.ShowMenuForRandomLevels);
			menu.Show();
		}

		private void SetupRewardedVideo()
		{
			Root["BtnMovie"].Clicked = () =>
			{
				if (rewardedVideoTask == null || rewardedVideoTask.Completed)
				{
					rewardedVideoTask = Root.Tasks.Add(ButtonRewardedVideoClicked());
					// Advance(0) runs the task's first step within this click rather than waiting
					// for the next update.
					rewardedVideoTask.Advance(0);
				}
			};
			RefreshRewardedVideo();
		}

		private IEnumerator<object> ButtonRewardedVideoClicked(bool skipVideoWatching = false)
		{
			// The callback is set before the ad plays, so the reward is granted when the ad
			// manager calls it after showing.
			VideoAdManager.AfterShow = () =>
			{
				AudioSystem.ResumeAll();

				// The daily counter restarts once at least a full day has passed since the stored
				// day start, e.g. 25 hours later it resets to 0 and then becomes 1.
				if ((TimeServer.GetTime() - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1)
				{
					The.Progress.RewardedVideoStartLevelDayStartDateTime = TimeServer.GetTime();
					The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				}
				The.Progress.RewardedVideoStartLevelSeenTodayCount++;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = TimeServer.GetTime();

				// Players with any transaction and players without one get separate configured
				// amounts, capped to the missing lives, e.g. a configured 5 with 3 of 5 lives adds
				// 2.
				var movieRestoreLives = The.Progress.NumTransactions > 0 ?
					The.Config.PayersRewardedVideoNeedLivesLivesRestored :
					The.Config.NonPayersRewardedVideoNeedLivesLivesRestored;
				movieRestoreLives = Math.Min(movieRestoreLives, The.Progress.GetMaxLives() - The.Progress.Lives);
				The.Progress.AddLives(movieRestoreLives);

				// Saves right away so the granted lives and counters are stored.
				The.ApplicationData.Save();

				Kontagent.FireEvent("watched", 1, 1, "rewarded_video", "lose_level", "", new ay<string>("ironsource"), null, false);
			};

			// If no ad is ready, an alert is shown and the task ends.
			if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.NeedLives, false))
			{
				// mute sounds while video is playing to prevent simultaneous playing of both
				AudioSystem.PauseAll();

				VideoAdManager.PlayAd(VideoAdManager.VideoLocation.NeedLives);
			}
			else
			{
				ShowNoRenraTecVideoAlert();
				yield break;
			}
		}

		private void ShowNoRenraTecVideoAlert()
		{
			// Without network, a no-connection dialog replaces the generic no-video alert.
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog(city == City.LasVegas);
				return;
			}

			new AlertDialog("[6486]No video available at the time.".Localize(), city == City.LasVegas);
		}

		private void RefreshRewardedVideo()
		{
			var buyAskFriendsButtonsNeedRewardedVideo = false;
			var isPayer = The.Progress.NumTransactions > 0;
			var socialPlayerId = The.SocialDatabase.Me.Id;
			// The video option needs the feature switch for this player's payer group to be on and
			// the social id to fall in that group's cohorts, or test mode; an ad must also be
			// ready.
			var needLivesActive = isPayer ? The.Config.PayersRewardedVideoNeedLivesActive != 0 : The.Config.NonPayersRewardedVideoNeedLivesActive != 0;
			var needLivesCohorts = isPayer ? The.Config.PayersRewardedVideoNeedLivesCohorts : The.Config.NonPayersRewardedVideoNeedLivesCohorts;
			if ((needLivesActive && Toolbox.IsInCohort(socialPlayerId, needLivesCohorts))
			    || VideoAdManager.testMode)
			{
				if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.NeedLives))
				{
					buyAskFriendsButtonsNeedRewardedVideo = true;
				}
				else
				{
					buyAskFriendsButtonsNeedRewardedVideo = false;
				}
			}
			else
			{
				buyAskFriendsButtonsNeedRewardedVideo = false;
			}

			// WatchVideo shows the buy/ask group with the video option, while NoLives shows it
			// without one.
			Root["BuyAskFriendsButtonsGroup"].RunAnimation(buyAskFriendsButtonsNeedRewardedVideo ? "WatchVideo" : "NoLives");
		}

		private static bool ShouldSuppressCarnival(LevelInfo levelInfo)
		{
			return !string.IsNullOrEmpty(levelInfo.secretaryOverride);
		}

		private void Update(float delta)
		{
			// Lives regenerated by elapsed time are added first, so the comparison below sees
			// them.
			The.ApplicationData.GetLivesByTime();
			if (canCheckLives && The.Progress.Lives != prevLives && city != City.LasVegas && !The.Progress.InfiniteLives())
			{
				if (The.Progress.Lives > prevLives)
				{
					Root["Heart"].RunAnimation("ALive");
					Root["HeartSmGroup"].RunAnimation("Alive");
				}

				Root["NewLivesCount"].Text = The.Progress.Lives.ToString();
				if (!city.IsEverest() && !city.IsReef())
				{
					Root["TitleGroup"].RunAnimation(The.Progress.Lives == 0 && city != City.LasVegas && !The.Progress.InfiniteLives() ? "NoLives" : "TryAgain");
					Root["BtnPlay"].Visible = The.Progress.Lives > 0 || city == City.LasVegas || The.Progress.InfiniteLives();
				}
				// Going from zero lives to some brings Play in and hides the buy/ask buttons.
				if (prevLives == 0 && The.Progress.Lives > 0 && city != City.LasVegas && !The.Progress.InfiniteLives())
				{
					Root["ButtonsGroup"].RunAnimation("PlayAppear");
					Root["BuyAskFriendsButtons"].RunAnimation("Hide");
					buyAskFriendsButtonsShown = false;
				}
				prevLives = The.Progress.Lives;
			}
			// The plus badge shows while lives can still be restored, and the timer shows only at
			// zero lives.
			lifePlusGroup.Visible = (The.Progress.Lives > 0 && The.Progress.CanRestoreLives() && city != City.LasVegas && !The.Progress.InfiniteLives());
			lifeAddTimer.Visible = (The.Progress.Lives == 0 && city != City.LasVegas && !The.Progress.InfiniteLives());
			if (lifeAddTimer.Visible)
			{
				var timeLeft = The.Progress.GetSecondsUntilNextLife();
				// A negative time switches the timer to its Full animation instead of a countdown.
				if (timeLeft >= 0)
				{
					lifeAddTimer.RunAnimation("Time");
					lifeAddTimer["TimeLeftToGet"].Text = Toolbox.GetFormattedTime(timeLeft, true);
				}
				else
				{
					lifeAddTimer.RunAnimation("Full");
				}
			}
			// Advances the ask-friends workflow with this frame's delta.
			workflow.Update(delta);
		}

		private void BtnPlayClick()
		{
			if (!closed)
			{
				Closed.SafeInvoke(true);
				Close();
				closed = true;
			}
		}

		private void BtnLivesClick()
		{
			// The need-lives dialog opens only when lives can be restored, outside LasVegas and
			// without infinite lives.
			if (The.Progress.CanRestoreLives() && city != City.LasVegas && !The.Progress.InfiniteLives())
			{
				NeedLives.Show(city, null, KontagentEventHandler);
			}
		}

		private void BtnBackClick()
		{
			if (!closed)
			{
				Closed.SafeInvoke(false);
				Close();
				closed = true;
			}
		}

		private void BtnAskFriendsClick()
		{
			// The checks run in order: social features allowed, daily request limit, social login,
			// and then either friend selection or a direct request.
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
			{
				return;
			}
			if (!The.ApplicationData.CanRequestLifeToday()) {
				// The remaining wait is rounded up to whole hours, e.g. 2.1 hours is shown as 3.
				var hoursLeft = (int)Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
				new AlertDialog("[6494]You've requested all the lives you can! Come back in {0} to ask your friends again!".Localize(Toolbox.FormatHours(hoursLeft)), city == City.LasVegas);
				return;
			}

			// Without an access token, the player is sent to connect the social account and must
			// tap again afterwards.
			if (The.SocialDatabase.AccessToken == null)
			{
				The.SocialManager.RequestFacebookConnection();
				return;
			}
			if (Toolbox.IsBFGGiftingEnabled())
			{
				var requestType = SocialRequestType.AskForLife;
				// An ask-for-life prize has zero price and resource amount and an empty win
				// handler.
				var prize = new PrizeData(0, "Life", PrizeCategory.Lives, requestType, () => { }, resourceAmount: 0);
				new SelectFriends(SelectFriends.Type.AskForLife,
				                  prize,
				                  "[6869]You've asked for lives!",
				                  dojo: true,
				                  city: city);
			}
			else
			{
				workflow.Add(AskFriendsForLivesTask());
			}
		}

		private IEnumerator<object> AskFriendsForLivesTask()
		{
			// Requests as many lives as are still allowed today: the daily config limit minus the
			// lives already requested.
			yield return The.SocialManager.SendRequest(SocialRequestType.AskForLife,
				The.Config.LivesRequestedFromFriendsPerDay - The.ApplicationData.RequestedLivesCounter);
		}

		private void BtnBuyLivesClick()
		{
			// The dialog stays shaded while buy-lives is open and is unshaded when that dialog
			// closes, whatever the result.
			Root.RunAnimation("Shade");
			var buyLives = new BuyLives(city);
			buyLives.KontagentEvent = KontagentEventHandler;
			buyLives.Closed = delegate (bool success)
			{
				Root.RunAnimation("Unshade");
			};
		}

		private void KontagentEventHandler(string n, int v, int l, string st1, string st2, string st3)
		{
			// Forwards analytics events from child dialogs, adding the lose_level tag.
			Kontagent.FireEvent(n, v, l, st1, st2, st3, new ao<string>("lose_level"));
		}

		public override void Close()
		{
			// Hides the buy/ask buttons if they are still shown, then performs the base close.
			if (buyAskFriendsButtonsShown)
			{
				buyAskFriendsButtonsShown = false;
				Root["BuyAskFriendsButtons"].RunAnimation("Hide");
			}
			base.Close();
		}

		private static string GetScenePath(City city)
		{
			return "Shell/LoseLevel.Sam.scene";
		}
	}
}
