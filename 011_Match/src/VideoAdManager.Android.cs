/*
 * Gates and shows rewarded video ads through the mediation SDK and applies the reward bookkeeping
 * afterwards. IsAdReady checks, in order, the device API level, the SDK's availability flag, a
 * per-placement config switch, the SDK's placement cap and then player-based limits, leaving the
 * text of the last check it ran in NoVideoReason. TryPlayAd stores the reward step in AfterShow,
 * pauses audio and shows the ad. The listener's rewarded callback runs AfterShow on the main
 * thread and clears it, while the close and failure callbacks only resume audio.
 */
using System;
using Android.App;
using Com.Lorvodor.Mediationsdk;
using Com.Lorvodor.Mediationsdk.Logger;
using Com.Lorvodor.Mediationsdk.Model;
using Com.Lorvodor.Mediationsdk.Sdk;
using Lime;
using Com.Dalrivel.Belvadex.Bfgreporting;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Match
{
	public class VideoAdManager
	{
		/// <summary>
		/// Member names go to the SDK as placement names through ToString, so renaming one, such as
		/// bank, changes the placement that is shown and capped.
		/// </summary>
		public enum VideoLocation
		{
			DefaultRewardedVideo = 0,
			RefillLives = 1,
			NeedLives = 2,
			bank = 3,
			StartOfLevel = 4,
			WheelOfFortune = 5,
			QuestWheel = 6,
		}

		public static bool testMode = false;
		public static bool skipBasicChecks = false;
		public static Action AfterShow = null;
		private static bool adReady = false;
		public static string NoVideoReason = "";

		public static void Init (Activity activity)
		{
			Logger.Write ("VideoAdManager.Init");
			// Until the listener reports availability, adReady stays false and IsAdReady refuses
			// every placement.
			_ = Task.Run (() => {
				IronSource.Init (activity, "YOUR_IRONSOURCE_APP_KEY");
				IronSource.SetRewardedVideoListener (new IronSourceRewardVideoListener ());
			});
		}

		public static void Dispose ()
		{
			IronSource.RemoveRewardedVideoListener ();
		}

		public static void PlayAd (VideoLocation placementName, bool forceShow = false)
		{
			if (testMode)
			{
				string text = "Imagine this is a video ad. Anything you do will say the ad was watched.";
				Action action = () => {
					AfterShow.SafeInvoke (); AfterShow = null;
				};
				new Confirmation (text, action);
			}
			if (!Toolbox.IsNetworkAvailable ()) {
				new NoInternetConnectionDialog ();
				return;
			}
			// Readiness is checked again here, so a change since the caller's own check still
			// blocks the show.
			if (!IsAdReady (placementName, forceShow)) {
				new AlertDialog ("[6486]No video available at the time.".Localize ());
				return;
			}
			IronSource.ShowRewardedVideo (placementName.ToString ());
		}

		public static bool IsAdReady (VideoLocation placmentName, bool forceShow = false)
		{
			if (!Toolbox.IsDeviceGreaterThanEqualTo (The.Config.VideoAdsMinAPI))
			{
				NoVideoReason = "device under min API.";
				return false;
			}
			if (!adReady)
			{
				NoVideoReason = "provider has no ad for us.";
				return false;
			}
			// A config value of 0 turns the placement off; DefaultRewardedVideo has no switch and
			// is treated as on.
			int num = 0;
			switch (placmentName) {
			case VideoLocation.NeedLives:
				num = The.Config.NonPayersRewardedVideoNeedLivesActive;
				break;
			case VideoLocation.QuestWheel:
				num = The.Config.NonPayersRewardedVideoQuestWheelActive;
				break;
			case VideoLocation.RefillLives:
				num = The.Config.LivesRefillEnabled;
				break;
			case VideoLocation.StartOfLevel:
				num = The.Config.NonPayersRewardedVideoStartLevelActive;
				break;
			case VideoLocation.bank:
				num = The.Config.NonPayersRewardedVideoShopBankActive;
				break;
			case VideoLocation.WheelOfFortune:
				num = The.Config.NonPayersRewardedVideoWOFActive;
				break;
			default:
				num = 1;
				break;
			}

			if (num == 0)
			{
				NoVideoReason = "turned off by Config.";
				return false;
			}
			if (IronSource.IsRewardedVideoPlacementCapped (placmentName.ToString())) {
				NoVideoReason = "placement is capped.";
				return false;
			}
			// forceShow skips only the player-based limits below; the device, availability, config
			// and cap checks still apply.
			if (forceShow)
				return true;
			// Any past purchase makes the player a payer. The minimum-levels check applies to
			// everyone, while the daily count and the spacing between views are checked only for
			// payers. Each block overwrites NoVideoReason even when it passes, so that text only
			// matters when false is returned.
			bool hasPayed = The.Progress.NumTransactions > 0;
			bool flag = true;
			if (flag)
			{
				int num2 = hasPayed ? The.Config.PayersRewardedVideoMinLevelCompleted : The.Config.NonPayersRewardedVideoMinLevelCompleted;
				flag &= (num2 <= The.Progress.TotalLevelsCompleted);
				NoVideoReason = "under min levels played";
			}
			if (hasPayed && flag)
			{
				int num3 = hasPayed ? The.Config.PayersRewardedVideoViewsPerDay : The.Config.NonPayersRewardedVideoViewsPerDay;
				// With a cap of 3 and 3 views already counted, a view is allowed again only once a
				// full day has passed since the day start.
				flag &= ((TimeServer.GetTime (false) - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1 || (The.Progress.RewardedVideoStartLevelSeenTodayCount < num3));
				NoVideoReason = "reach max videos per day";
			}
			if (hasPayed && flag)
			{
				int num4 = hasPayed ? The.Config.PayersRewardedVideoMinTimeBetweenViews : The.Config.NonPayersRewardedVideoMinTimeBetweenViews;
				flag &= ((TimeServer.GetTime (false) - The.Progress.RewardedVideoStartLevelLastSeenDateTime).TotalSeconds >= num4);
				NoVideoReason = "time between videos is still counting down.";
			}
			return flag;
		}

		public static void ValidateIntegration ()
		{
			Com.Lorvodor.Mediationsdk.Integration.IntegrationHelper.ValidateIntegration (ActivityDelegate.Instance.Activity);
		}

		public static void ToggleVideoAdTesting ()
		{
			// Turning test mode on marks an ad as ready; turning it off reloads readiness from the
			// SDK.
			testMode = !testMode;
			if (testMode)
			{
				adReady = true;
			}
			else
				adReady = IronSource.IsRewardedVideoAvailable;
		}

		public static string VideoAdDebugInfo ()
		{
			var text = string.Empty;
			foreach (VideoLocation location in Enum.GetValues (typeof (VideoLocation)))
			{
				text += $"{location.ToString ()}: {(IsAdReady (location) ? "Ready" : NoVideoReason)}\n";
			}
			return text;
		}

		public static void TryPlayAd (VideoLocation place, Action onAfterShown)
		{
			// AfterShow is replaced on every call, so only the latest request's reward step runs.
			// It resumes audio and starts a new daily window when a day has passed. It then counts
			// the view, records its time, grants the caller's reward, saves and logs an analytics
			// event.
			AfterShow = () => {
				AudioSystem.ResumeAll ();
				if ((TimeServer.GetTime (false) - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1)
				{
					The.Progress.RewardedVideoStartLevelDayStartDateTime = TimeServer.GetTime (false);
					The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
				}
				The.Progress.RewardedVideoStartLevelSeenTodayCount++;
				The.Progress.RewardedVideoStartLevelLastSeenDateTime = TimeServer.GetTime (false);
				onAfterShown.Invoke ();
				The.ApplicationData.Save ();
				Kontagent.FireEvent ("watched", 1, 1, "rewarded_video", place.ToString (), "", new AvailableValue <string> ("ironsource"), null, false);
			};
			// Audio paused here is resumed by AfterShow or by the listener's close and failure
			// callbacks.
			if (IsAdReady (place)) {
				AudioSystem.PauseAll ();
				PlayAd (place);
				return;
			}
			ShowNoRenraTecVideoAlert ();
		}

		static void ShowNoRenraTecVideoAlert ()
		{
			if (!Toolbox.IsNetworkAvailable ()) {
				new NoInternetConnectionDialog ();
				return;
			}
			new AlertDialog ("[6486]No video available at the time.".Localize ());
		}

		class IronSourceRewardVideoListener : Java.Lang.Object, IRewardedVideoListener
		{
			public void OnRewardedVideoAdClicked (Placement p0)
			{
				Logger.Write ("IronSource - Ad Clicked - " + p0.PlacementName);
			}

			public void OnRewardedVideoAdClosed ()
			{
				Logger.Write ("IronSource - Ad Closed");
				Lime.Application.InvokeOnMainThread (() => AudioSystem.ResumeAll ());
			}

			public void OnRewardedVideoAdEnded ()
			{
				Logger.Write ("IronSource - Ad Ended");
			}

			public void OnRewardedVideoAdOpened ()
			{
				Logger.Write ("IronSource - Ad Opened");
			}

			public void OnRewardedVideoAdRewarded (Placement p0)
			{
				Logger.Write ($"IronSource - Ad Rewarded - {p0.PlacementName} with {p0.RewardName}({p0.RewardAmount})");
				BfgGameReporting.SharedInstance().LogRewardedVideoSeenWithProvider ("ironsource", p0.PlacementName);
				// The reward step runs on the main thread and is then cleared, so a second
				// rewarded callback finds AfterShow null and does nothing.
				Lime.Application.InvokeOnMainThread (() => {
					AfterShow?.Invoke ();
					AfterShow = null;
				});
			}

			public void OnRewardedVideoAdShowFailed (LorvoDorError p0)
			{
				Logger.Write ("IronSource - Show Failed - " + p0.ErrorMessage);
				Lime.Application.InvokeOnMainThread (() => AudioSystem.ResumeAll ());
			}

			public void OnRewardedVideoAdStarted ()
			{
				Logger.Write ("IronSource - Ad Started");
			}

			public void OnRewardedVideoAvailabilityChanged (bool p0)
			{
				Logger.Write ("IronSource - Video Availability changed to " + p0);
				adReady = p0;
			}
		}
	}
}
