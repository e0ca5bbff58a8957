/*
 * Wraps IronSource rewarded video for the game, with all state held in static fields shared across
 * calls. Init starts the SDK on a background task and registers a listener whose callbacks update
 * adReady, resume audio and run AfterShow on the main thread. TryPlayAd is the usual entry point:
 * it stores an AfterShow that records the view, runs the caller's reward action, saves and logs,
 * then pauses audio and calls PlayAd if IsAdReady passes. IsAdReady checks API level,
 * availability, config switches and SDK capping, then, unless forced, level, daily and interval
 * limits, leaving the refusal reason in NoVideoReason.
 */
using System;
using Lime;
using Android.App;
using Com.Dalrivel.Belvadex.Bfgreporting;
using Com.Lorvodor.Mediationsdk;
using Com.Lorvodor.Mediationsdk.Integration;
using Com.Lorvodor.Mediationsdk.Logger;
using Com.Lorvodor.Mediationsdk.Model;
using Com.Lorvodor.Mediationsdk.Sdk;

namespace Match
{
    public class VideoAdManager
    {
        /// <summary>
        /// SDK callbacks may arrive off the main thread, so audio and AfterShow work is posted with
        /// InvokeOnMainThread, while logging and the adReady flag are written directly.
        /// </summary>
        private class IronSourceRewardVideoListener : Java.Lang.Object, IRewardedVideoListener
        {
            public void OnRewardedVideoAdClicked(Placement perPlacement)
            {
                Logger.Write("IronSource - Ad Clicked - " + perPlacement.PlacementName);
            }

            public void OnRewardedVideoAdClosed()
            {
                Logger.Write("IronSource - Ad Closed");
                // Resumes the audio paused by TryPlayAd whether or not a reward was granted.
                Lime.Application.InvokeOnMainThread(() => Lime.AudioSystem.ResumeAll());
            }

            public void OnRewardedVideoAdEnded()
            {
                Logger.Write("IronSource - Ad Ended");
            }

            public void OnRewardedVideoAdOpened()
            {
                Logger.Write("IronSource - Ad Opened");
            }

            public void OnRewardedVideoAdRewarded(Placement perPlacement)
            {
                Logger.Write($"IronSource - Ad Rewarded - {perPlacement.PlacementName} with {perPlacement.RewardName}({perPlacement.RewardAmount})");
                BfgGameReporting.SharedInstance().LogRewardedVideoSeenWithProvider("ironsource", perPlacement.PlacementName);
                // AfterShow is cleared after running, so a repeated reward callback grants nothing
                // until TryPlayAd sets it again.
                Lime.Application.InvokeOnMainThread(() =>
                {
                    AfterShow?.Invoke();
                    AfterShow = null;
                });
            }

            public void OnRewardedVideoAdShowFailed(IronSourceError error)
            {
                Logger.Write("IronSource - Show Failed - " + error.ErrorMessage);
                Lime.Application.InvokeOnMainThread(() => Lime.AudioSystem.ResumeAll());
            }

            public void OnRewardedVideoAdStarted()
            {
                Logger.Write("IronSource - Ad Started");
            }

            public void OnRewardedVideoAvailabilityChanged(bool available)
            {
                Logger.Write("IronSource - Video Availability changed to " + available);
                // While this flag is false, IsAdReady refuses every placement.
                adReady = available;
            }
        }

        public static bool testMode = false;
        public static bool skipBasicChecks = false;
        /// <summary>
        /// Holds one pending reward action, set by TryPlayAd and consumed by the reward callback or
        /// the test confirmation. A new TryPlayAd replaces one that was never used.
        /// </summary>
        public static Action AfterShow = null;
        private static bool adReady = false;
        /// <summary>
        /// Holds the reason for the most recent IsAdReady refusal and is read by VideoAdDebugInfo.
        /// </summary>
        public static string NoVideoReason = "";
        public VideoAdManager() { }
        /// <summary>
        /// Member names are sent to the SDK as placement strings through ToString, so renaming one
        /// changes the placement, for example bank sends "bank".
        /// </summary>
        public enum VideoLocation
        {
            DefaultRewardedVideo = 0,
            RefillLives,
            NeedLives,
            bank,
            StartOfLevel,
            WheelOfFortune,
            QuestWheel
        }

        static public void Init(Activity activity) {
            Logger.Write("VideoAdManager.Init");
            // SDK start-up runs on a thread-pool task so Init returns at once. The listener is
            // attached after IronSource.Init on that same task.
            System.Threading.Tasks.Task.Run(() =>
            {
                IronSource.Init(activity, "YOUR_IRONSOURCE_APP_KEY");
                IronSource.SetRewardedVideoListener(new IronSourceRewardVideoListener());
            });
        }

        public static void Dispose() {
            IronSource.RemoveRewardedVideoListener();
        }

        static public void PlayAd(VideoLocation placementName, bool forceShow = false)
        {
            if (testMode) {
                new Match.Confirmation("Imagine this is a video ad. Anything you do will say the ad was watched.", () => {
                    AfterShow.SafeInvoke();
                    AfterShow = null;
                });
            }

            // When offline, audio paused by the caller is resumed and a no-connection dialog is
            // shown instead of an ad.
            if (!Toolbox.IsNetworkAvailable()) {
                Lime.AudioSystem.ResumeAll();
                new NoInternetConnectionDialog(false, Layer.Alert);
                return;
            }

            // forceShow is passed through, so a forced call skips the level, daily and interval
            // limits but not the earlier checks.
            if (IsAdReady(placementName, forceShow)) {
                IronSource.ShowRewardedVideo(placementName.ToString());
            } else {
                Lime.AudioSystem.ResumeAll();
                new AlertDialog("[6486]No video available at the time.".Localize(), false);
            }
        }

        // forceShow parameter is used to bypass the level, daily limit and interval checks when we want to ignore these checks in certain situations
        public static bool IsAdReady(VideoLocation placmentName, bool forceShow = false)
        {
            // Checks run in order, and the first failure sets NoVideoReason and returns false.
            if (!Toolbox.IsDeviceGreaterThanEqualTo(The.Config.VideoAdsMinAPI)) {
                NoVideoReason = "device under min API.";
                return false;
            }

            if (!adReady) {
                NoVideoReason = "provider has no ad for us.";
                return false;
            }

            int placmentVisible = 0;

            // Config values are ints where 0 turns a placement off. DefaultRewardedVideo and any
            // value not listed count as on.
            switch (placmentName)
            {
                case VideoLocation.NeedLives:
                    placmentVisible = The.Config.NonPayersRewardedVideoNeedLivesActive;
                    break;
                case VideoLocation.QuestWheel:
                    placmentVisible = The.Config.NonPayersRewardedVideoQuestWheelActive;
                    break;
                case VideoLocation.RefillLives:
                    placmentVisible = The.Config.LivesRefillEnabled;
                    break;
                case VideoLocation.StartOfLevel:
                    placmentVisible = The.Config.NonPayersRewardedVideoStartLevelActive;
                    break;
                case VideoLocation.bank:
                    placmentVisible = The.Config.NonPayersRewardedVideoShopBankActive;
                    break;
                case VideoLocation.WheelOfFortune:
                    placmentVisible = The.Config.NonPayersRewardedVideoWOFActive;
                    break;
                default:
                    placmentVisible = 1;
                    break;
            }

            if(placmentVisible == 0)
            {
                NoVideoReason = "turned off by Config.";
                return false;
            }

            // Capping is checked even when forceShow is set.
            if (IronSource.IsRewardedVideoPlacementCapped(placmentName.ToString()))
            {
                NoVideoReason = "placement is capped.";
                return false;
            }

            if (forceShow) {
                return true;
            }

            // ready is true for players with at least one transaction and selects payer
            // thresholds. The daily and interval limits below apply only when it is true.
            bool ready = The.Progress.NumTransactions > 0;
            bool result = true;
            if (result) {
                long minLvlCompleted = ready ? The.Config.PayersRewardedVideoMinLevelCompleted : The.Config.NonPayersRewardedVideoMinLevelCompleted;
                // Example: a minimum of 10 levels with 8 completed gives false.
                result = result && !(minLvlCompleted > The.Progress.CalcTotalLevelsCompleted());
                NoVideoReason = "under min levels played";
            }
            if (ready) {
                if (result) {
                    long videoViewsPerDay = ready ? The.Config.PayersRewardedVideoViewsPerDay : The.Config.NonPayersRewardedVideoViewsPerDay;
                    // Passes when a day has gone by since the window started or today's count is
                    // below the daily limit, for example limit 3 with 2 seen passes.
                    result = result && (TimeServer.GetTime() - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1 || The.Progress.RewardedVideoStartLevelSeenTodayCount < videoViewsPerDay;
                    NoVideoReason = "reach max videos per day";
                }
                if (result) {
                    long minTimeBetweenViews = ready ? The.Config.PayersRewardedVideoMinTimeBetweenViews : The.Config.NonPayersRewardedVideoMinTimeBetweenViews;
                    // Example: a 300-second minimum with the last view 120 seconds ago refuses.
                    result = result && (TimeServer.GetTime() - The.Progress.RewardedVideoStartLevelLastSeenDateTime).TotalSeconds >= minTimeBetweenViews;
                    NoVideoReason = "time between videos is still counting down.";
                }
            }
            return result;
        }

        // use this just once during development and initial implmentation - dev setting
        public static void ValidateIntegration()
        {
            IntegrationHelper.ValidateIntegration(ActivityDelegate.Instance.Activity);
        }

        /// <summary>
        /// Test mode forces adReady on, and leaving it reads availability back from the SDK.
        /// </summary>
        public static void ToggleVideoAdTesting() {
            testMode = !testMode;
            if (testMode) {
                adReady = true;
            } else {
                adReady = IronSource.IsRewardedVideoAvailable;
            }
        }

        /// <summary>
        /// Calls IsAdReady without forceShow for every placement, producing one line per enum value
        /// with "Ready" or that placement's first failing reason.
        /// </summary>
        public static string VideoAdDebugInfo() {
            string result = string.Empty;
            foreach (VideoLocation loc in System.Enum.GetValues(typeof(VideoLocation))) {
                result += loc.ToString() + ": " + (IsAdReady(loc) ? "Ready" : NoVideoReason) + "\n";
            }
            return result;
        }

        public static void TryPlayAd(VideoLocation place, Action onAfterShown) {
            // Runs only after a reward is granted. If at least a day has passed since the window
            // start, the window restarts now with the count at 0 before this view is counted, so a
            // window started 30 hours ago with count 3 ends with count 1.
            AfterShow = () => {
                Lime.AudioSystem.ResumeAll();

                if ((TimeServer.GetTime() - The.Progress.RewardedVideoStartLevelDayStartDateTime).TotalDays >= 1) {
                    The.Progress.RewardedVideoStartLevelDayStartDateTime = TimeServer.GetTime();
                    The.Progress.RewardedVideoStartLevelSeenTodayCount = 0;
                }

                The.Progress.RewardedVideoStartLevelSeenTodayCount++;
                The.Progress.RewardedVideoStartLevelLastSeenDateTime = TimeServer.GetTime();
                onAfterShown.Invoke();
                // Save runs after the caller's reward action, so what that action changes is
                // written in the same save.
                The.ApplicationData.Save();
                Kontagent.FireEvent("watched", 1, 1, "rewarded_video", place.ToString(), "",
                    new { provider = "ironsource" });
            };

            if (IsAdReady(place)) {
                // Audio paused here is resumed by AfterShow, by the close or show-failed
                // callbacks, or by PlayAd when it cannot show an ad.
                Lime.AudioSystem.PauseAll();
                PlayAd(place);
            } else {
                ShowNoRenraTecVideoAlert();
            }
        }

        /// <summary>
        /// Gives no IsAdReady reason to the player: offline shows the no-connection dialog, and
        /// otherwise a generic no-video alert appears.
        /// </summary>
        static private void ShowNoRenraTecVideoAlert()
        {
            if (!Toolbox.IsNetworkAvailable()) {
                new NoInternetConnectionDialog(false, Layer.Alert);
                return;
            }
            new AlertDialog("[6486]No video available at the time.".Localize(), false);
        }
    }
}
