/*
 * Hosts the game inside a single Android activity and wires its lifecycle to the game's
 * ActivityDelegate and to the publishing, ads, crash-reporting and notification libraries.
 * OnCreate configures those libraries, creates the game once per process, and forwards any launch
 * URI to DeepLinkManager on the game's main thread. While the activity is resumed, the game's
 * LocalNotifications events schedule alarms through NotificationScheduler. On pause those handlers
 * are detached and a background job or service is started instead. The static flag and the static
 * notification message list are shared across activity instances within the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;

using Com.Dalrivel.Belvadex;
using Com.Dalrivel.Belvadex.Bfgreporting;
using Com.Dalrivel.Belvadex.Deeplinking;
using CO.Valmelia.Sdk;
using CO.Valmelia.Sdk.UI;
using CO.Valmelia.Sdk.Core;
using Lime;
using Match.BFGServices;
using Match;
using Xamarin.Facebook;
using Android.Support.V4.App;
using Android;
using Android.Content.PM;
using System.IO;
using Com.Lorvodor.Mediationsdk;
using Android.Content.Res;
using System.Security.Cryptography;
using TravelMatch;
using TravelMatch.Android;

namespace Match
{
	/// <summary>
	/// Single-task launcher that handles orientation, keyboard and screen-size changes itself, so
	/// rotation calls OnConfigurationChanged instead of recreating the activity. The four VIEW
	/// filters route browsable links into OnCreate or OnNewIntent, and both reach CheckIntent.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize,
		Theme = "@style/SplashTheme",
		LaunchMode=global::Android.Content.PM.LaunchMode.SingleTask,
		MainLauncher = true,
		HardwareAccelerated = true)]
	[IntentFilter(new string[] { "android.intent.action.VIEW" }, Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "https", DataHost = "deeplink.example")]
	[IntentFilter(new string[] { "android.intent.action.VIEW" }, Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "https", DataHost = "share.example", DataPathPrefix = "/rdxm")]
	[IntentFilter(new string[] { "android.intent.action.VIEW" }, Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "gummydrop", DataHost = "*")]
	[IntentFilter(new string[] { "android.intent.action.VIEW" }, Categories = new string[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" }, DataScheme = "bfggummydrop", DataHost = "*")]
	public class MainActivity : LorvozaActivity, IBfgDeepLinkListener
	{
		private bool isDestroyed = false;
		// Static, so it survives recreation of the activity within the same process and the game
		// is built only by the first OnCreate.
		private static bool activityDelegateInitialized = false;
		// Created and registered in OnStart and unregistered in OnStop, so those two calls must
		// stay paired.
		private BfgScreenReceiver screenReceiver;

		// Order matters: settings are initialized before they are read, the publishing manager is
		// initialized between the two crash-reporter hooks, and the game is created before
		// ActivityDelegate.Instance receives OnCreate.
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			var intent = Intent;
			string action = intent.Action;
			Android.Net.Uri appData = intent.Data;

			RaveToast.SetImplementation(new RaveToastDisplay());
			BfgSettings.InitializeWithContext(ApplicationContext);

			// Only when the stored store name is the literal text "null" (any case) is it inferred
			// from the package name. If the name contains both words, the google check runs second
			// and wins.
			if (BfgSettings.Get("app_store") != null && BfgSettings.Get("app_store").ToString().Equals("null", StringComparison.InvariantCultureIgnoreCase))
			{
				if (ApplicationContext.PackageName.Contains("amazon"))
					BfgSettings.Set("app_store", Java.Lang.String.ValueOf("amazon"));
				if (ApplicationContext.PackageName.Contains("google"))
					BfgSettings.Set("app_store", Java.Lang.String.ValueOf("google"));
			}

			RaveSettings.Set("RaveSettings.Android.SkipPermissionChecks", true);

			// make sure we have called BFGManager.InitializeWithActivity before other Fabric frameworks
			Crashlytics.BeforeFabricInitialize();
			LorvozaManager.InitializeWithActivity(this, bundle);
			Crashlytics.AfterFabricInitialize();
            
            LorvozaManager.ActivityCreated(this);
            BfgRave.SharedInstance().SetDelegate(new RaveDelegate());
			// The null-conditional means the deep-link listener is registered only if the tracker
			// instance already exists.
			BfgDeepLinkTracker.Instance?.SetDeepLinkListener(this);
			BFGAndroidNotificationCenter.Instance.Initialize();

			InitializeRenratec();

			Lime.LegacySerialization.Serializer = new Serializer();
			SetTheme(Android.Resource.Style.ThemeNoTitleBarFullScreen);

			// Runs only on the first OnCreate in the process. Later instances reuse the existing
			// game and only forward lifecycle calls.
			if (!activityDelegateInitialized) {
				activityDelegateInitialized = true;

				RaveUsers.AddCurrentUserObserver (new CurrentUserObserver ());
				new ActivityDelegate (() => {
					Logger.Write("GameInitializer Started");

                    // Only the presence of a file named UseVulkan in the documents directory is
                    // checked, and its contents are never read. Without it the game renders with
                    // OpenGL.
                    var configFile = System.IO.Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "UseVulkan");
                    var renderingBackend = RenderingBackend.OpenGL;
                    if (System.IO.File.Exists(configFile))
                    {
                        renderingBackend = RenderingBackend.Vulkan;
                    }
					Lime.Application.Initialize(new ApplicationOptions {
                        DecodeAudioInSeparateThread = false,
                        RenderingBackend = renderingBackend
                    });
					
					LorvozaManager.AddPolicyListener(new Match.Application.GDPRPolicyListener());
					Lime.Application.IsInputAccelerationListening = false;
					var sharedData = new Dictionary<string, object> { };
					// -1 is the default for a missing extra. Any other id is handed to the game
					// through sharedData under the key "notification".
					var notificationId = intent.GetIntExtra("notification_id", -1);
					if(notificationId != -1)
					{
						sharedData.Add("notification", notificationId);
					}
					new Match.Application(new String[]{}, sharedData);
					Application.OnWindowFocusChanged(true);
					Application.Instance.facebookCallbackMananger = CallbackManagerFactory.Create();
					Logger.Write("GameInitializer Finished");
				});
			}

			Achievements.Initialize();
			InitializeKochava();
			// Lays the content out under the status and navigation bars while keeping the layout
			// stable. OnWindowFocusChanged then hides the system UI when focus arrives.
			Window.DecorView.SystemUiVisibility =
				StatusBarVisibility.Visible |
				StatusBarVisibility.LayoutHideNavigation |
				StatusBarVisibility.LayoutStable |
				StatusBarVisibility.LayoutFullscreen;

			FacebookSdk.SdkInitialize(ApplicationContext);

			Logger.Write("BFG Push Token |{0}|", Com.Dalrivel.Belvadex.LorvozaPush.LorvozaPushManager.PushToken);
			Lime.Debug.Write("App launched with action: {0}\nwith data:{1}", new object[] { action, appData });

			isDestroyed = false;

			ActivityDelegate.Instance.OnCreate(this, bundle);

			// A launch intent that carries a data URI, such as a tapped link, is routed through
			// the same deep-link path as OnNewIntent.
			if (Intent != null)
			{
				CheckIntent(Intent);
			}

			// anrWatchdog is created by its field initializer near the end of the class, so it
			// already exists here.
			anrWatchdog.Start();
		}

		// When custom placements are disabled, any activity whose class name contains
		// "interstitial" in any case is silently not started, and nothing is returned to the
		// caller.
		public override void StartActivity(Intent intent)
		{
			if (Toolbox.DisableCustomPlacements && intent.Component?.ClassName?.ToLower().Contains("interstitial") == true)
			{
				Logger.Write("[MainActivity] skipped interstitial: {0}", intent.Component.ClassName);
				return;
			}
			base.StartActivity(intent);
		}

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);

			int id = intent.GetIntExtra("notification_id", -1);
			if (id != -1) {
				// The local function re-queues itself on every game update until the game exists
				// and has finished OnCreate. Only then does it follow the notification on the main
				// thread, so a tap that arrives during startup is not lost.
				void follow() {
					if (Match.Application.Instance != null && Match.Application.Instance.OnCreateFinished) {
						global::Lime.Application.InvokeOnMainThread (() => LocalNotifications.FollowNotification (id));
					} else {
						global::Lime.Application.InvokeOnNextUpdate (follow);
					}
				}
				follow ();
			}

			CheckIntent(intent);
		}

		// Static and tolerant of a null intent or null data. Only intents that carry a URI are
		// forwarded, and the handling is deferred to the game's main thread.
		private static void CheckIntent(Intent intent)
		{
			var uri = intent?.Data?.ToString();
			if (uri != null) {
				Match.Application.InvokeOnMainThread(() => DeepLinkManager.Instance.HandleDeepLink (uri));
			}
		}

		private static void InitializeKochava()
		{
		}

		// Subscribes this activity to the game's notification events. OnResume removes the
		// handlers before adding them, so a repeated resume does not subscribe twice.
		private void SetupLocalNotificationsHandlers()
		{
			LocalNotifications.ScheduleSeparateNotification += SendSeparateAndroidNotification;
			LocalNotifications.ScheduleNotification += SendAndroidNotification;
			LocalNotifications.CancelNotification += CancelNotifications;
		}

		// Removing a handler that is not subscribed has no effect in C#, so this is safe to call
		// in any state.
		private void RemoveLocalNotificationsHandlers()
		{
			LocalNotifications.ScheduleSeparateNotification -= SendSeparateAndroidNotification;
			LocalNotifications.ScheduleNotification -= SendAndroidNotification;
			LocalNotifications.CancelNotification -= CancelNotifications;
		}

		private void SendSeparateAndroidNotification(string message, int time, int id)
		{
			SendAndroidNotification(message, time, id, false);
		}

		private void SendAndroidNotification(string message, int time, int id)
		{
			// Before JellyBean, squash is true, so NotificationScheduler reuses one fixed
			// notification id and merges the messages into it.
			SendAndroidNotification(message, time, id, Build.VERSION.SdkInt < BuildVersionCodes.JellyBean);
		}

		private void SendAndroidNotification(string message, int time, int id, bool squash)
		{
			TravelMatch.Android.NotificationScheduler.SendAndroidNotification(this, message, time, id, squash);
		}

		// Cancels job 1, which StartNotificationService schedules, then removes every shown
		// notification and empties CurrentMessages so the scheduler's duplicate check starts over.
		// A NullReferenceException is reported to the crash reporter. Any other failure is only
		// logged as a warning.
		private void CancelNotifications()
		{
			try
			{
				if ((int)Build.VERSION.SdkInt >= 21)
				{
					var js = (JobScheduler)GetSystemService(Service.JobSchedulerService);
					js.Cancel(1);
				}
				NotificationManagerCompat.From(this).CancelAll();
				TravelMatch.Android.NotificationScheduler.CurrentMessages.Clear();
			}
			catch (NullReferenceException e)
			{
				Crashlytics.RecordException(new FailedToCancelNotificationsDueToNRE(e));
			}
			catch (Exception e)
			{
				Logger.Warn("Couldn\'t cancel local notification: " + e.Message);
			}
		}

		private void InitializeRenratec()
		{
		}

		class FailedToCancelNotificationsDueToNRE : Exception {
			public FailedToCancelNotificationsDueToNRE(Exception e) : base("Failed to cancel notification due to NRE", e) {}
		}

		// Only re-initializes the publishing settings with the receiver's context after the device
		// finishes booting.
		[BroadcastReceiver(Enabled=true), IntentFilter(new[] {Android.Content.Intent.ActionBootCompleted})]
		public class BootReceiver : BroadcastReceiver
		{
			public override void OnReceive (Context context, Intent intent)
			{
				BfgSettings.InitializeWithContext(context);
			}
		}

		protected override void OnStart()
		{
			Crashlytics.Log("[MainActivity]: OnStart called");
			base.OnStart();

			// Both screen-off and screen-on broadcasts go to one receiver for as long as the
			// activity is started.
			var filter = new IntentFilter(Android.Content.Intent.ActionScreenOff);
			filter.AddAction(Android.Content.Intent.ActionScreenOn);

			screenReceiver = new BfgScreenReceiver();

			RegisterReceiver(screenReceiver, filter);

			ActivityDelegate.Instance.OnStart();
		}

        // The game decides through a flag whether the platform handles Back, which may finish the
        // activity, or the game handles it.
        public override void OnBackPressed()
        {
            if (Application.CallBaseAndroidActivityOnBackPressed)
            {
                base.OnBackPressed();
            }
            else
            {
                ActivityDelegate.Instance.OnBackPressed();
            }
        }

        // A set speedupEnabled flag makes this call skip scheduling and clears the flag, so only
        // that one pause is skipped. Otherwise the in-activity handlers are detached, so
        // scheduling while paused no longer goes through this activity.
        private void StartNotificationService()
        {
            if (LocalNotifications.speedupEnabled)
            {
                LocalNotifications.speedupEnabled = false;
                return;
            }

            RemoveLocalNotificationsHandlers();

            var stopwatch = new Stopwatch();
            stopwatch.Start();

            if ((int)Build.VERSION.SdkInt >= 21)
            {
                var javaClass = Java.Lang.Class.FromType(typeof(NotificationJobService));
                var component = new ComponentName(this, javaClass);
                // Job id 1 is the id that CancelNotifications cancels. After a failure the job
                // retries with a linear backoff starting at 10000 ms, and it needs no idle device
                // or charging.
                var notificationJob = new JobInfo.Builder(1, component)
                    .SetBackoffCriteria(10000, BackoffPolicy.Linear)
                    .SetRequiredNetworkType(NetworkType.Any)
                    .SetRequiresDeviceIdle(false)
                    .SetRequiresCharging(false)
                    .Build();
                var scheduler = (JobScheduler)GetSystemService(Service.JobSchedulerService);
                var result = scheduler.Schedule(notificationJob);
                Logger.Write("[NotificationService] Scheduling : {0}", result);
            }
            else
            {
                // Below API 21 there is no JobScheduler, so a started service is used instead.
                Intent intent = new Intent(this, typeof(NotificationService));
                StartService(intent);
            }

            stopwatch.Stop();
            Logger.Write("[Diagnostic]: StartNotificationService : {0}", stopwatch.ElapsedMilliseconds);
        }

        private class PossibleANROnPause : Exception
        {
            public PossibleANROnPause(string message) : base(message)
            {
            }
        }

		// Each log line reports the milliseconds elapsed since the start of OnPause, not the time
		// for that step. If the whole method takes more than 5 × 1000 = 5000 ms, a
		// PossibleANROnPause exception is recorded without being thrown.
		protected override void OnPause()
		{
			Crashlytics.Log("[MainActivity]: OnPause called");
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			base.OnPause();
			Logger.Write("[MainActivity]: base.OnPause() : {0}", stopwatch.ElapsedMilliseconds);

			ActivityDelegate.Instance.OnPause();
			StartNotificationService();
			Logger.Write("[MainActivity]: Instance.OnPause() : {0}", stopwatch.ElapsedMilliseconds);

			BFGServiceManager.UpdateCheckLocalNotesTimer(BFGServiceManager.CheckNotesTimerIntervalBackground);
			Logger.Write("[MainActivity]: UpdateCheckLocalNotesTimer : {0}", stopwatch.ElapsedMilliseconds);

            IronSource.OnPause(this);
			Logger.Write("[MainActivity]: IronSource.OnPause : {0}", stopwatch.ElapsedMilliseconds);
			stopwatch.Stop();

            if (stopwatch.ElapsedMilliseconds > 5 * 1000) {
                Logger.Write("Possible ANR in OnPause: taken {0}ms", stopwatch.ElapsedMilliseconds);
                Crashlytics.RecordException(new PossibleANROnPause("Possible ANR in OnPause"));
            }
		}

		protected override void OnResume()
		{
			Crashlytics.Log("[MainActivity]: OnResume called");
			base.OnResume();
            // Re-attaches the notification handlers that StartNotificationService detached on
            // pause.
            RemoveLocalNotificationsHandlers();
            SetupLocalNotificationsHandlers();
			ActivityDelegate.Instance.OnResume();

			BFGServiceManager.UpdateCheckLocalNotesTimer(BFGServiceManager.CheckNotesTimerInterval);

			// Calling stop before start restarts that library's session on every resume.
			ValmeLia.OnStop(this);
			ValmeLia.OnStart(this);

			IronSource.OnResume(this);

			// NotificationScheduler puts "local note" in the "message" extra of the tap intent.
			// The background task polls every 5 seconds until the game has finished OnCreate, then
			// fires the "opened" event once.
			if (this.Intent.Extras != null){
				string message = this.Intent.Extras.GetString("message", "");
				if (!message.IsNullOrWhiteSpace()){
					Logger.Write("Opened with notification {0}", message);
					Task.Run(
						() => {
							while(Match.Application.Instance == null || !Match.Application.Instance.OnCreateFinished)
							{
								Thread.Sleep(5000);
							}
							Kontagent.FireEvent("opened", 1, 1, "notification", "local");
						}
					);
				}
			}
		}

		public override void OnLowMemory()
		{
			// Stays -1 in the log if the activity manager or its memory class cannot be read.
			int memClass = -1;
			try
			{
				var actMgr  = GetSystemService (ActivityService) as ActivityManager;
				memClass = actMgr.MemoryClass;
			}
			catch
			{
			}
			Logger.Write("[MainActivity]: OnLowMemory called, memory class: {0}", memClass);
			base.OnLowMemory();
			The.Application.OnLowMemory();
			ActivityDelegate.Instance.OnLowMemory();
		}

		protected override void OnDestroy()
		{
			Crashlytics.Log("[MainActivity]: OnDestroy called");
			base.OnDestroy();
			BFGAndroidNotificationCenter.Instance.Terminate();
			VideoAdManager.Dispose();
			ActivityDelegate.Instance.OnDestroy();
			isDestroyed = true;
		}

		protected override void OnStop()
		{
			Crashlytics.Log("[MainActivity]: OnStop called");
			base.OnStop();
			UnregisterReceiver(screenReceiver);

			ActivityDelegate.Instance.OnStop();
		}

		// Errors from the base call, the delegate or the social callback manager are recorded and
		// swallowed. The callback manager receives the result only when ActivityDelegate.Instance
		// exists.
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
            try
            {
                base.OnActivityResult(requestCode, resultCode, data);

				if(ActivityDelegate.Instance != null)
				{
                    ActivityDelegate.Instance.OnActivityResult(requestCode, resultCode, data);

                    if (Application.Instance.facebookCallbackMananger != null)
                    {
                        Application.Instance.facebookCallbackMananger.OnActivityResult(requestCode, (int)resultCode, data);
                    }
				}
            }
            catch (Exception e)
            {
                Crashlytics.RecordException(new Exception($"Failed to execute on activity result: {e}", e));
            }
		}

		public override void OnConfigurationChanged (Android.Content.Res.Configuration newConfig)
		{
			Crashlytics.Log("[MainActivity]: OnConfigurationChanged called");
			base.OnConfigurationChanged(newConfig);
			ActivityDelegate.Instance.OnConfigurationChanged(newConfig);
		}

		// Each focus change is passed to the game. Gaining focus also hides the system bars again.
		public override void OnWindowFocusChanged(bool focus)
		{
			Crashlytics.Log("[MainActivity]: OnWindowFocusChanged({0}) called", focus);
			Match.Application.OnWindowFocusChanged(focus);
			if (focus) {
				HideSystemUI();
			}
		}

		// Enumerator used as a coroutine: it shows the system UI synchronously on the Android main
		// context, yields 0.1f to whatever drives the enumerator, and then hides the UI again.
		public static System.Collections.Generic.IEnumerator<object> HideSystemUiVisibilityTask()
		{
			Android.App.Application.SynchronizationContext.Send(_ => ShowSystemUI(), null);
			yield return 0.1f;
			Android.App.Application.SynchronizationContext.Send(_ => HideSystemUI(), null);
		}

		static void HideSystemUI()
		{
			Match.Application.HideSystemUI ();
		}

		static void ShowSystemUI()
		{
			Match.Application.ShowSystemUI ();
		}

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			// do not show options menu
			return false;
		}

		// p0 is the link and p1 an error text. The log formats pass p2 as the provider and p3 as
		// milliseconds since provider launch. A non-empty link is handled on the game's main
		// thread. An error is only logged.
		public void DidReceiveDeferredDeepLink(string p0, string p1, int p2, long p3)
		{
			if (!string.IsNullOrEmpty(p0)) {
				Logger.Write("BFGDEEP - Receive deep link |{0}| from provider {1}, in {2} millis since provider launch.", p0, p2, p3);
				global::Lime.Application.InvokeOnMainThread(()=> {
					DeepLinkManager.Instance.HandleDeepLink(p0);
				});
			}
			if (!string.IsNullOrEmpty(p1)) {
				Logger.Write("BFGDEEP - Receive error for deep link |{0}| from provider {1}, in {2} millis since provider launch.", p1, p2, p3);
			}
		}

		// Only the link string is used. The parameter dictionary and p2 are ignored.
		public void OnDeepLinkReceived(string p0, IDictionary<string, string> p1, string p2)
		{
			if (!string.IsNullOrEmpty(p0)) {
				Logger.Write("BFGDEEP - Receive deep link |{0}|.", p0);
				global::Lime.Application.InvokeOnMainThread(()=> { 
					DeepLinkManager.Instance.HandleDeepLink(p0);
				});
			}
		}

		private ANRWatchdog anrWatchdog = new ANRWatchdog ();

		// Invalidates the cached id whenever a change set reports the "raveId" key. Every changed
		// key is logged.
		class CurrentUserObserver : Java.Lang.Object, IRaveUsersManagerRaveCurrentUserObserver {

			void IRaveUsersManagerRaveCurrentUserObserver.UserChanged (global::System.Collections.Generic.ICollection<string> changedKeys)
			{
				foreach (var key in changedKeys) {

					if (key.ToString () == "raveId") {
						Match.SocialManager.RaveIdCache.Invalidate ();
					}

					Logger.Write("[RaveCurrentUserObserver]: Changed key : " + key);
				}
			}
		}
	}

    /// <summary>
    /// Both methods are empty, so toasts requested by the social SDK show nothing.
    /// </summary>
    public class RaveToastDisplay : Java.Lang.Object, IRaveToastDisplay
    {
        public void ShowToast(Context p0, string p1)
        {
        }

        public void ShowWelcomeUserToast(Context p0, string p1)
        {
        }
    }
}
