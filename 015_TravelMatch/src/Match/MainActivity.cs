/*
 * Starts the SDKs and the Lime game application in the app's launcher activity, then passes most
 * Android lifecycle callbacks on to ActivityDelegate.Instance. OnCreate runs the SDK setup in a
 * fixed order. A static flag makes game initialization happen once per process, even when the
 * activity is recreated. Deep links from the launch intent, from OnNewIntent and from the
 * deep-link listener callbacks are all posted to the Lime main thread and handed to
 * DeepLinkManager. Local-notification events are bound to this activity while it is resumed. On
 * pause, unless LocalNotifications.speedupEnabled is set, they are unbound and a background
 * notification job or service is started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.App.Job;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Util;
using Java.Interop;
using Com.BFG.SystemUtils;
using Com.Dalrivel.Belvadex;
using Com.Dalrivel.Belvadex.BfgPush;
using Com.Dalrivel.Belvadex.Bfgreporting;
using CO.Valmelia.Sdk;
using Lime;
using DBG = System.Diagnostics.Debug;
using CO.Valmelia.Sdk.Core;
using CO.Valmelia.Sdk.UI;
using Com.Dalrivel.Belvadex.Deeplinking;
using Match.BFGServices;
using TravelMatch.Android;
using Xamarin.Facebook;
using System.Threading;
using System.Threading.Tasks;
using Badge = TravelMatch.Badge;
using Com.Lorvodor.Mediationsdk;
using ReactiveWeb.Toolbox;
using com.digitalturbine.tusclient;
using System.Diagnostics;

namespace Match
{
	[Activity(Theme = "@style/SplashTheme",
	          LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
	          MainLauncher=true,
	          HardwareAccelerated = true,
	          ConfigurationChanges =
		ConfigChanges.ScreenSize | ConfigChanges.Orientation |
		ConfigChanges.KeyboardHidden)]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "https", DataHost = "lanritec.tlnk.io")]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "https", DataHost = "lanritec.onelink.me", DataPathPrefix = "/rdxm")]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "lanritec", DataHost = "*")]
	[IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "bfglanritec", DataHost = "*")]
	public class MainActivity : BfgActivity, IBfgDeepLinkListener
	{
		private bool isDestroyed;
		// Static, so it keeps its value when Android recreates the activity in the same process.
		// It is set before the ActivityDelegate is built, so any later OnCreate skips game
		// initialization.
		private static bool activityDelegateInitialized;
		// A new receiver is created and registered in each OnStart, and unregistered in the
		// matching OnStop.
		private BfgScreenReceiver screenReceiver;

		public MainActivity()
		{
		}

		[BroadcastReceiver(Enabled = true)]
		[IntentFilter(new[] { Intent.ActionBootCompleted })]
		public class BootReceiver : BroadcastReceiver
		{
			public override void OnReceive(Context context, Intent intent)
			{
				BfgSettings.InitializeWithContext(context);
			}
		}

		static MainActivity()
		{
		}

        // Started as the last step of OnCreate, after all other initialization.
        private ANRWatchdog anrWatchdog = new ANRWatchdog();
	
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			var intent = Intent;
			var intentAction = intent.Action;
			var intentData = intent.Data;

            var toastDisplay = new RaveToastDisplay();
            RaveToast.SetImplementation(toastDisplay);

            // BFG
			BfgSettings.InitializeWithContext(ApplicationContext);
            // The value is replaced only when the stored app_store value is the literal text
            // "null", compared ignoring case. If Get returns null, nothing changes. A package name
            // that matches both checks ends up with the second value, because it is set last.
            if (BfgSettings.Get("app_store") != null && BfgSettings.Get("app_store").ToString().Equals("null", StringComparison.InvariantCultureIgnoreCase))
            {
                if (ApplicationContext.PackageName.Contains("amazon"))
                {
                    BfgSettings.Set("app_store", "amazon");
                }
                if (ApplicationContext.PackageName.Contains("google"))
                {
                    BfgSettings.Set("app_store", "google");
                }
            }
			RaveSettings.Set("RaveSettings.Android.SkipPermissionChecks", true);

            // These two calls bracket BfgManager initialization, so the crash reporter is prepared
            // before that setup and finished after it.
            Crashlytics.BeforeFabricInitialize();
			BfgManager.InitializeWithActivity(this, bundle);
            Crashlytics.AfterFabricInitialize();

			BfgManager.ActivityCreated(this);
            BfgRave.SharedInstance().SetDelegate(new RaveDelegate());

			BfgDeepLinkTracker.Instance.SetDeepLinkListener(this);

			BFGAndroidNotificationCenter.Instance.Initialize();

			InitializeRenratec();

			Lime.Serialization.Serializer = new global::Serializer();
			
			SetTheme (Android.Resource.Style.ThemeNoTitleBarFullscreen);

			if (!activityDelegateInitialized)
            {
                activityDelegateInitialized = true;
				// The lambda captures the launch intent, so only the intent that first created the
				// activity seeds the game's start data.
				new ActivityDelegate(() =>
				{
					Logger.Write ("GameInitializer Started");
					Lime.Application.Initialize (new ApplicationOptions { 
						DecodeAudioInSeparateThread = false });
					var data = new Dictionary<string, object>();
					// -1 means the extra is absent. For example, a launch intent carrying
					// notification_id 7 passes { "notification": 7 } to the Application
					// constructor.
					var notificationId = intent.GetIntExtra("notification_id", -1);
					if (notificationId != -1)
					{
						data.Add("notification", notificationId);
					}
					new Application(new string[0], data);
					Application.OnWindowFocusChanged(true);
					Application.Instance.facebookCallbackMananger = CallbackManagerFactory.Create();
					Logger.Write ("GameInitializer Finished");
				});
			}

			Achievements.Initialize();

			InitializeKochava();

            // These layout flags let content draw behind the system bars. The bars themselves are
            // hidden in OnWindowFocusChanged.
            Window.DecorView.SystemUiVisibility = (StatusBarVisibility)(SystemUiFlags.LayoutStable | SystemUiFlags.LayoutHideNavigation | SystemUiFlags.LayoutFullscreen);

			FacebookSdk.SdkInitialize (ApplicationContext);

			Logger.Write("BFG Push Token |{0}|", BfgPushManager.PushToken);
			

			Lime.Debug.Write("App launched with action: {0}\nwith data:{1}", intentAction, intentData);

			isDestroyed = false;

			// Runs after the game delegate is constructed, so the delegate's own OnCreate sees the
			// initialized application.
			ActivityDelegate.Instance.OnCreate (this, bundle);
			// Handles a deep link carried by the launch intent. OnNewIntent covers intents that
			// arrive later.
			if (Intent != null)
			{
				CheckIntent(Intent);
			}

			anrWatchdog.Start();
        }

        public override void StartActivity(Intent intent)
        {
            // While Toolbox.DisableCustomPlacements is true, any launch whose component class name
            // contains "interstitial", in any case, is logged and dropped. An intent without a
            // component compares null to true, so it starts normally.
            if (Toolbox.DisableCustomPlacements && intent.Component?.ClassName?.ToLower().Contains("interstitial") == true)
            {
                Logger.WriteRaw("[MainActivity] skipped interstitial: {0}", intent.Component.ClassName);
                return;
            }
            base.StartActivity(intent);
        }

		protected override void OnNewIntent(Intent intent)
		{
			base.OnNewIntent(intent);

			// The notification is followed on the Lime main thread. The same intent is then also
			// checked for a deep link.
			var notificationId = intent.GetIntExtra("notification_id", -1);
			if (notificationId != -1)
			{
				Lime.Application.InvokeOnMainThread(() => LocalNotifications.FollowNotification(notificationId));
			}

			CheckIntent(intent);
		}

		// Does nothing when the intent or its data URI is null. Otherwise it defers the URL string
		// to the main thread.
		static void CheckIntent(Intent intent)
		{
			var dataUrl = intent?.Data?.ToString();
			if (dataUrl != null)
			{
				Lime.Application.InvokeOnMainThread(() => DeepLinkManager.Instance.HandleDeepLink(dataUrl));
			}
		}

		static void InitializeKochava()
		{
		}

		// Subscribing twice would make each event run twice, which is why OnResume removes these
		// handlers before adding them.
		private void SetupLocalNotificationsHandlers()
		{
			LocalNotifications.ScheduleSeparateNotification += SendSeparateAndroidNotification;
			LocalNotifications.ScheduleNotification += SendAndroidNotification;
			LocalNotifications.CancelNotification += CancelNotifications;
		}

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
			// Squashing is requested only on API levels below JellyBean. Separate notifications
			// never squash.
			SendAndroidNotification(message, time, id, (int)Build.VERSION.SdkInt < (int)BuildVersionCodes.JellyBean);
		}

		private void SendAndroidNotification(string message, int time, int id, bool squash)
		{
			var context = this as Context;
			NotificationScheduler.SendAndroidNotification(context, message, time, id, squash);
		}

		// Job id 1 matches the job scheduled in StartNotificationService. Any failure while
		// cancelling is only logged as a warning.
		private void CancelNotifications()
		{
			try
			{
				if ((int)Build.VERSION.SdkInt >= 21)
				{
					((JobScheduler)GetSystemService(JobSchedulerService)).Cancel(1);
				}
				NotificationManagerCompat.From(this).CancelAll();
				NotificationScheduler.CurrentMessages.Clear();
			}
			catch (Exception e)
			{
				Logger.Warn("Couldn't cancel local notification: " + e.Message);
			}
		}

		private void InitializeRenratec()
		{
		}

		protected override void OnStart()
		{
			Crashlytics.Log("[MainActivity]: OnStart called");
			base.OnStart();
			// Listens for both screen-off and screen-on broadcasts through one receiver. It must
			// be paired with the UnregisterReceiver in OnStop.
			var filter = new IntentFilter(Intent.ActionScreenOff);
			filter.AddAction(Intent.ActionScreenOn);
			screenReceiver = new BfgScreenReceiver();
			RegisterReceiver(screenReceiver, filter);
			ActivityDelegate.Instance.OnStart ();
		}

		public override void OnBackPressed()
		{
			// The game decides, through this flag, whether Android's default back behavior runs or
			// the delegate handles back.
			if (Application.CallBaseAndroidActivityOnBackPressed)
			{
				base.OnBackPressed();
			}
			else
			{
				ActivityDelegate.Instance.OnBackPressed();
			}
		}

		private void StartNotificationService()
		{
			// The speedup flag skips one pause only, because it is reset to false right after this
			// block.
			if (!LocalNotifications.speedupEnabled)
			{
				// Unbinding stops notification events raised while in the background from reaching
				// this activity; OnResume binds them again.
				RemoveLocalNotificationsHandlers();
				var diagnosticTimer = new System.Diagnostics.Stopwatch();
				diagnosticTimer.Start();

				// API 21 and above schedules job id 1 with a linear backoff of 10000 ms and any
				// network. Older versions start the plain service directly.
				if ((int)Build.VERSION.SdkInt >= 21)
				{
					Java.Lang.Class schedulerMessage = Java.Lang.Class.FromType(typeof(TravelMatch.Android.NotificationJobService));
					ComponentName jobScheduler = new ComponentName(this, schedulerMessage);
					JobInfo job = new JobInfo.Builder(1, jobScheduler)
						.SetBackoffCriteria(10000, BackoffPolicy.Linear)
						.SetRequiredNetworkType(NetworkType.Any)
						.SetRequiresDeviceIdle(false)
						.SetRequiresCharging(false)
						.Build();
					var sheduleResult = ((JobScheduler)GetSystemService(JobSchedulerService)).Schedule(job);

					Logger.Write("[NotificationService] Scheduling : {0}", sheduleResult);
				}
				else
				{
					Intent intent = new Intent(this, typeof(TravelMatch.Android.NotificationService));
					StartService(intent);
				}
				diagnosticTimer.Stop();
				Logger.Write("[Diagnostic]: StartNotificationService : {0}", diagnosticTimer.ElapsedMilliseconds);
			}
			LocalNotifications.speedupEnabled = false;
		}

		protected override void OnPause()
		{
			Crashlytics.Log("[MainActivity]: OnPause called");
			var timer = new System.Diagnostics.Stopwatch();
			timer.Start();
			// The stopwatch logs the cumulative time after each pause step.
			base.OnPause();
			Logger.Write("[MainActivity]: base.OnPause() : {0}", timer.ElapsedMilliseconds);
			ActivityDelegate.Instance.OnPause ();
			StartNotificationService();
			Logger.Write("[MainActivity]: Instance.OnPause() : {0}", timer.ElapsedMilliseconds);
			BFGServiceManager.UpdateCheckLocalNotesTimer(BFGServiceManager.CheckNotesTimerIntervalBackground);
			Logger.Write("[MainActivity]: UpdateCheckLocalNotesTimer : {0}", timer.ElapsedMilliseconds);
			IronSource.OnPause(this);
			timer.Stop();
			Logger.Write("[MainActivity]: IronSource.OnPause : {0}", timer.ElapsedMilliseconds);
			// If the whole pause sequence took over 5000 ms, it is recorded as a non-fatal
			// exception for crash reporting.
			if (timer.ElapsedMilliseconds > 5000)
			{
			    Logger.Write("Possible ANR in OnPause: taken {0}ms", timer.ElapsedMilliseconds);
                Crashlytics.RecordException(new PossibleANROnPause("Possible ANR in OnPause"));
			}
		}

        // Exists only so slow pauses appear as a distinct exception type in crash reports.
        private class PossibleANROnPause: Exception
        {
            public PossibleANROnPause(string message) : base( message ) { }
        }

		protected override void OnResume()
		{
			Crashlytics.Log("[MainActivity]: OnResume called");
			base.OnResume();
			// Removing first keeps exactly one subscription per event across repeated resumes.
			RemoveLocalNotificationsHandlers();
			SetupLocalNotificationsHandlers();
			ActivityDelegate.Instance.OnResume ();
			BFGServiceManager.UpdateCheckLocalNotesTimer(BFGServiceManager.CheckNotesTimerInterval);
			// Stops and then starts RaveSocial on every resume.
			RaveSocial.OnStop(this);
			RaveSocial.OnStart(this);
			IronSource.OnResume(this);

			// Reads the activity's Intent. OnNewIntent does not replace it, so this is the intent
			// that created the activity.
			if (Intent.Extras != null)
			{
				var notificationMessage = Intent.Extras.GetString("message", "");
				if(!notificationMessage.IsNullOrWhiteSpace())
				{
					Logger.Write("Opened with notification {0}", notificationMessage);

					// The worker thread checks every 5 seconds until Application.Instance exists
					// and has finished OnCreate, and only then reports the "opened" event.
					Task.Run(() => {
						while (Application.Instance == null || !Application.Instance.OnCreateFinished)
						{
							Thread.Sleep(5000);
						}

						Kontagent.FireEvent("opened", 1, 1, "notification", "local", "", null, null, false);
					});
				}
			}
		}

		public override void OnLowMemory()
		{
            // Stays -1 when the memory class can't be read, and the failure is swallowed so the
            // low-memory handling still runs.
            var memClass = -1;
            try
            {
                memClass = (GetSystemService(ActivityService) as Android.App.ActivityManager).MemoryClass;
            }
            catch { }
            Logger.Write("[MainActivity]: OnLowMemory called, memory class: {0}", memClass);
            base.OnLowMemory();
			ActivityDelegate.Instance.OnLowMemory ();
		}

		protected override void OnDestroy()
		{
			Crashlytics.Log("[MainActivity]: OnDestroy called");
			base.OnDestroy();
			BFGAndroidNotificationCenter.Instance.Terminate();
			VideoAdManager.Dispose();
			ActivityDelegate.Instance.OnDestroy ();
			isDestroyed = true;
		}

		protected override void OnStop()
		{
			Crashlytics.Log("[MainActivity]: OnStop called");
			base.OnStop();
			// Removes the receiver registered in OnStart.
			UnregisterReceiver(screenReceiver);
			ActivityDelegate.Instance.OnStop ();
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// Any exception here is wrapped in KurlikException and recorded, not rethrown.
			try
			{
				base.OnActivityResult (requestCode, resultCode, data);
				if (ActivityDelegate.Instance != null)
				{
					ActivityDelegate.Instance.OnActivityResult (requestCode, resultCode, data);
					// The Facebook callback manager gets the result only when the delegate exists
					// and the manager was created during game initialization.
					if (Application.Instance.facebookCallbackMananger != null)
					{
						Application.Instance.facebookCallbackMananger.OnActivityResult(requestCode, (int)resultCode, data);
					}
				}
			}
			catch (Exception e)
			{
				Crashlytics.RecordException(new KurlikException(
					string.Format("Failed to execute on activity result: {0}", e), e));
			}
		}

		public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
		{
			Crashlytics.Log("[MainActivity]: OnConfigurationChanged called");
			base.OnConfigurationChanged(newConfig);
			ActivityDelegate.Instance.OnConfigurationChanged (newConfig);
		}

		public override void OnWindowFocusChanged(bool focus)
        {
			Crashlytics.Log("[MainActivity]: OnWindowFocusChanged({0}) called", focus);
            Application.OnWindowFocusChanged(focus);
			// Once a game world exists, hiding is scheduled as a world task. Before that, the
			// system UI is hidden at once.
			if (focus)
            {
				if (Application.Instance != null && Application.Instance.World != null)
				{
					// NOTE The system UI is brought up briefly with some delay, which is the start of an animation to hide it.
					Application.Instance.World.Tasks.Add(HideSystemUiVisibilityTask());
				}
				else
				{
					ActivityDelegate.HideSystemUI();
				}
            }
        }

        // Runs as a world task. It shows the system UI, yields 0.1f to the task runner, then hides
        // it. Each Send blocks until its action has run on the UI synchronization context.
        public static IEnumerator<object> HideSystemUiVisibilityTask()
        {
            Android.App.Application.SynchronizationContext.Send(_ =>
            {
                ShowSystemUI();
            }, null);
            yield return 0.1f;
            Android.App.Application.SynchronizationContext.Send(_ =>
            {
                HideSystemUI();
            }, null);
        }

        private static void HideSystemUI()
        {
            ActivityDelegate.HideSystemUI();
        }

        private static void ShowSystemUI()
        {
            ActivityDelegate.ShowSystemUI();
        }

		public override bool OnPrepareOptionsMenu(IMenu menu)
		{
			// Returning false keeps the options menu from being shown.
			return false;
		}

		// As the log lines label them, p0 is the link, p1 an error, p2 the provider and p3 the
		// milliseconds since provider launch. A link and an error can both be handled in one call.
		public void DidReceiveDeferredDeepLink(string p0, string p1, int p2, long p3)
		{
			if (!string.IsNullOrEmpty(p0))
			{
				Logger.Write("BFGDEEP - Receive deep link |{0}| from provider {1}, in {2} millis since provider launch.", p0, p2, p3);
				Lime.Application.InvokeOnMainThread(() => DeepLinkManager.Instance.HandleDeepLink(p0));
			}

			if (!string.IsNullOrEmpty(p1))
			{
				Logger.Write("BFGDEEP - Receive error for deep link |{0}| from provider {1}, in {2} millis since provider launch.", p1, p2, p3);
			}
		}

		public void OnDeepLinkReceived(string p0, IDictionary<string, string> p1, string p2)
		{
			// Empty or null links are ignored. The parameter dictionary and p2 are not used.
			if (!string.IsNullOrEmpty(p0))
			{
				Logger.Write("BFGDEEP - Receive deep link |{0}|.", p0);
				Lime.Application.InvokeOnMainThread(() => DeepLinkManager.Instance.HandleDeepLink(p0));
			}
		}
	}

	/// <summary>
	/// Installed through RaveToast.SetImplementation in OnCreate. Both methods are empty, so toasts
	/// sent through it draw nothing.
	/// </summary>
	public class RaveToastDisplay : Java.Lang.Object, IRaveToastDisplay
	{
		public void ShowToast(Context context, string s)
		{
		}

		public void ShowWelcomeUserToast(Context context, string s)
		{
		}
	}
}
