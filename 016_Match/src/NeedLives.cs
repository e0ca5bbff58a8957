#define rewardVideoLives

using System;
using Lime;
using System.Collections.Generic;
using Match.Social;

#if rewardVideoLives
using IronSourceAndroid;
#endif

namespace Match
{
	public class NeedLives : Dialog
	{
		public static Dialog Show (City city, Action closed, BuyLives.KontagentHandler kontagentEvent = null)
		{
			if (The.Application.NonSocialMode) {
				var dlgInstance = new BuyLives (city);

				dlgInstance.KontagentEvent = kontagentEvent;
				dlgInstance.Closed = (success) => {
					closed.SafeInvoke ();
				};

				return dlgInstance;
			} else {
				return new NeedLives (city) {
					KontagentEvent = kontagentEvent,
					Closed = closed
				};
			}
		}

		CoolWorkflow workflow = new CoolWorkflow ();
		City city;
		Lime.Task rewardedVideoTask;
		public Action Closed;
		public BuyLives.KontagentHandler KontagentEvent;

		public NeedLives (City city) : base ("Shell/NeedLives", "Show", Layer.Dialog, true)
		{
			this.city = city;
			Root ["Buy"].AsSimpleText.OverflowMode = TextOverflowMode.Loose;
			Root.Updated += workflow.Update;
			Root ["BtnFriends"].Clicked = BtnFriendsClick;
			Root ["BtnBuyLives"].Clicked = BtnBuyLivesClick;
			Root ["BtnCancel"].Clicked = BtnCancelClick;
			SetupRewardedVideo ();
			Root.Tasks.Add (CheatMenuTask ());
		}

		IEnumerator<object> CheatMenuTask ()
		{
			while (true) {
				if (WasCheatsHotSpotClicked ()) {
					ShowCheatsMenu ();
				}
				yield return null;
			}
		}

		void ShowCheatsMenu ()
		{
			var menu = new RainbowDash.Menu (The.World);
			menu.Show ();
		}

		void SetupRewardedVideo ()
		{
			#if rewardVideoLives
			Root ["BtnMovie"].Clicked = () => {
				// rewardedVideoTask != null - start rewared videos only one at a time
				if (rewardedVideoTask == null || rewardedVideoTask.Completed) {
					rewardedVideoTask = Root.Tasks.Add (ButtonRewardedVideoClicked ());
					rewardedVideoTask.Advance (0f);
				}
			};
			#endif
			RefreshRewardedVideo ();
		}

		IEnumerator<object> ButtonRewardedVideoClicked (bool skipVideoWatching = false)
		{
#if rewardVideoLives
			VideoAdManager.AfterShow  = () => {
				AudioSystem.ResumeAll ();

				if ((TimeServer.GetTime(false) - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1) {
					The.Progress.RewardedVideoStartLevelDayStartDateTime = TimeServer.GetTime(false);
					The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				}

				The.Progress.RewardedVideoStartLevelSeenTodayCount ++;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = TimeServer.GetTime(false);

				int livesToRestore = (The.Progress.NumTransactions > 0 ? The.Config.PayersRewardedVideoNeedLivesLivesRestored : The.Config.NonPayersRewardedVideoNeedLivesLivesRestored);
				livesToRestore = Math.Min(livesToRestore, The.Progress.GetMaxLives() - The.Progress.Lives);
				The.Progress.AddLives(livesToRestore);
				The.ApplicationData.Save();
				Close ();
				Kontagent.FireEvent("watched", 1, 1, "rewarded_video", "need_lives", "", new ValueHolder<string> ("ironsource"));
			};

			if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.NeedLives)) {
				AudioSystem.PauseAll ();
				VideoAdManager.PlayAd(VideoAdManager.VideoLocation.NeedLives);
			} else {
				ShowNoRenraTecVideoAlert();
				yield break;
			}
#endif
			yield break;
		}

		private void ShowNoRenraTecVideoAlert() {
			if (!Toolbox.IsNetworkAvailable ()) {
				new NoInternetConnectionDialog (city == City.LasVegas, Layer.Alert);
				return;
			}
			new AlertDialog ("[6486]No video available at the time.".Localize(), city == City.LasVegas);
		}

		void RefreshRewardedVideo ()
		{
			#if rewardVideoLives
			string uniqueUserId = The.SocialDatabase.Me.Id;
			var isPayers  = The.Progress.NumTransactions > 0;
			bool showRewardedVideo = false;
			bool enabledInConfig = (isPayers ? The.Config.PayersRewardedVideoNeedLivesActive != 0 : The.Config.NonPayersRewardedVideoNeedLivesActive != 0);
			char[] cohortsInConfig = (isPayers ? The.Config.PayersRewardedVideoNeedLivesCohorts : The.Config.NonPayersRewardedVideoNeedLivesCohorts);
			if ((enabledInConfig && Toolbox.IsInCohort (uniqueUserId, cohortsInConfig)) || VideoAdManager.testMode) {
				if (VideoAdManager.IsAdReady(VideoAdManager.VideoLocation.NeedLives)) {
					showRewardedVideo = true;
				} else {
					showRewardedVideo = false;
				}
			} else {
				showRewardedVideo = false;
			}
			Root ["Win"].RunAnimation(showRewardedVideo ? "WatchVideo" : "NoLives");
			#endif
		}

		protected override bool HandleAndroidBackButton ()
		{
			BtnCancelClick ();
			return true;
		}

		public override void Close ()
		{
			base.Close ();
			Closed.SafeInvoke ();
		}

		void BtnFriendsClick ()
		{
			if (!Toolbox.IsSocialFeaturesEnabledForCurrentIOSVersionOrShowAlert())
			{
				return;
			}

			if (!The.ApplicationData.CanRequestLifeToday()) {
				int totalWaitingHours = (int)Math.Ceiling(The.ApplicationData.TimeUntilNextLifeShareOrRequest().TotalHours);
				new AlertDialog ("[6494]You've requested all the lives you can! Come back in {0} to ask your friends again!".Localize (Toolbox.FormatHours(totalWaitingHours)), false);
				return;
			}

			if (The.SocialDatabase.AccessToken == null) {
				The.SocialManager.RequestFacebookConnection ();
				return;
			}

			if (Toolbox.IsBFGGiftingEnabled()) {
				SocialRequestType requestType = SocialRequestType.AskForLife;
				var prizeData = new PrizeData(0, "Life", PrizeCategory.Lives, requestType, () => {}, 0);
				new SelectFriends (SelectFriends.Type.AskForLife, prizeData, "[6869]You've asked for lives!", true, city);
				Close ();
				return;
			}

			workflow.Add (AskFriendsForLivesTask ());
		}

		IEnumerator<object> AskFriendsForLivesTask ()
		{
			yield return The.SocialManager.SendRequest (SocialRequestType.AskForLife, The.Config.LivesRequestedFromFriendsPerDay - The.ApplicationData.RequestedLivesCounter);
			Close ();
		 }

		void BtnBuyLivesClick ()
		{
			Root ["WinGroup"].RunAnimation ("Hide");
			var buyLives = new BuyLives (city);
			buyLives.KontagentEvent = KontagentEvent;
			buyLives.Closed = (success) =>  {
				if (success) {
					Close ();
				} else {
					Root ["WinGroup"].RunAnimation ("Show");
				}
			};
		}

		void BtnCancelClick ()
		{
			Toolbox.LogCustomPlacement ("need_lives");
			Close ();
		}
	}
}
