/*
 * Boots the iOS app and relays system events to the game and its SDK bindings. Main installs the
 * serializer and deep-link listener, then hands control to UIKit with MatchAppDelegate as the
 * delegate. FinishedLaunching sets up logging, audio, crash reporting and the bindings, picks a
 * rendering backend, initializes Lime and then builds the Match application with any launching
 * notification ID. The other overrides forward URLs, pushes and user-activity calls to the
 * bindings and DeepLinkManager, and discard all textures when the app activates or goes to the
 * background. NotificationDelegate and RaveCurrentUserObserver are nested helpers that are
 * registered during launch.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using AVFoundation;
using AlreTia;
using CyvaRio;
using static CyvaRio.RaveSocial;
using CoreGraphics;
using Foundation;
using AlsaRo.Bindings;
using Lime;
using Match;
using Match.Performance;
using static Match.Performance.Trace;
using Match.SocialManager;
using UIKit;
using UserNotifications;
using Logger = Lime.Logger;
using Debug = Lime.Debug;
using Toolbox = Match.Toolbox;

public class Application
{
	public static void Main(string[] args)
	{
		Logger.Write("[Stub]:Main");
        // Both hooks are set before UIApplication.Main, which does not return while the app runs,
        // so nothing placed after it would run.
        LegacySerialization.Serializer = new Serializer();
        bfgGameReporting.SetDeepLinkListener(new BFGDeeplinkHandler());
        // The delegate is named by its registered Objective-C name, which must match the Register
        // attribute on MatchAppDelegate.
        UIApplication.Main(args, null, "MatchAppDelegate");
	}

    [Register("MatchAppDelegate")]
    public class MatchAppDelegate : AppDelegate
    {
        UIApplicationState applicationState;
        /// <summary>
        /// Static, so it outlives any single delegate instance and can tell whether launch setup
        /// has already run in this process.
        /// </summary>
        private static bool wasInitialized = false;

        public override bool FinishedLaunching(UIApplication application, NSDictionary launchOptions)
        {
            Match.Logger.OnWrite += ConsoleLogger.WriteLog;
            // Development and local builds use the level cast from -1 and production logs only
            // Critical; any other environment keeps the logger's current level. LoadSettings runs
            // afterwards.
            switch (Toolbox.GetExecutionEnvironment())
            {
                case ExecutionEnvironment.Development:
                case ExecutionEnvironment.Tftv_Local:
                    ConsoleLogger.Instance.LogLevel = (LogLevel)(-1);
                    break;
                case ExecutionEnvironment.Production:
                    ConsoleLogger.Instance.LogLevel = LogLevel.Critical;
                    break;
            }

            ConsoleLogger.Instance.LoadSettings();

            Logger.Write("[Stub]:FinishedLaunching");
            // Raises the pool minimum to 4 worker and 8 I/O completion threads, so the pool
            // creates that many before it starts throttling thread creation.
            ThreadPool.SetMinThreads(4, 8);
            UNUserNotificationCenter.Current.Delegate = new NotificationDelegate();
            // The ambient category mixes with audio from other apps and is silenced by the
            // ring/silent switch.
            AVAudioSession.SharedInstance().SetCategory(AVAudioSessionCategory.Ambient);
            AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().Start();

            using (TraceInOut())
            {
                // The Rave delegate is set from the ready callback rather than directly, so it is
                // attached only after Rave reports it is ready.
                bfgRave.ListenForRaveReady((raveID, error) =>
                {
                    Match.Logger.Write("Rave Ready, setting RaveDelegate");
                    bfgRave.SetDelegate(new RaveDelegate());
                });
                UsersManager.AddCurrentUserObserver(new RaveCurrentUserObserver());

                bfgManager.InitWithLaunchOptions(launchOptions ?? new NSDictionary());

                try
                {
                    // A null launchOptions becomes an empty dictionary; an already typed
                    // dictionary is used as is; any other dictionary is rebuilt from its values
                    // and keys.
                    NSDictionary<NSString, NSObject> options = launchOptions != null
                        ? launchOptions as NSDictionary<NSString, NSObject> ??
                          NSDictionary<NSString, NSObject>.FromObjectsAndKeys(launchOptions.Values, launchOptions.Keys)
                        : new NSDictionary<NSString, NSObject>();

                    global::AlsaRo.Bindings.Leanplum.ApplicationDidFinishLaunchingWithOptions(options);
                }
                catch (Exception ex)
                {
                    // If the real options make Leanplum throw, it is retried once with an empty
                    // set; a second failure is only logged, so launch goes on either way.
                    try
                    {
                        Match.Logger.Write("Leanplum.ApplicationDidFinishLaunchingWithOptions( NSDictionary<> ) raised exception: {0}\n\nRetrying with empty set.", ex.Message);
                        global::AlsaRo.Bindings.Leanplum.ApplicationDidFinishLaunchingWithOptions(new NSDictionary<NSString, NSObject>());
                    }
                    catch (Exception ex2)
                    {
                        Match.Logger.Write("Leanplum.ApplicationDidFinishLaunchingWithOptions( NSDictionary<>.Empty ) raised 2nd exception: {0}\n\n.", ex2.Message);
                    }
                }

                The.LeanplumManager.Initialize();
                // HTTP requests with a body send it at once instead of adding an Expect:
                // 100-continue header and waiting for the server's reply.
                ServicePointManager.Expect100Continue = false;

                // OpenGL is the fallback; Metal is chosen whenever the device supports it.
                var backend = RenderingBackend.OpenGL;
                if (MetalGameView.IsMetalSupported())
                {
                    backend = RenderingBackend.Metal;                   	
                }

                // Only logs a repeated launch; the flag is set before Lime is initialized, and
                // initialization still runs again.
                if (wasInitialized)
                {
                    Logger.Write("[Stub]:FinishedLaunching:was initialized!");
                }
                wasInitialized = true;
                Lime.Application.Initialize(
                    new ApplicationOptions
                    {
                        DecodeAudioInSeparateThread = false,
                        RenderingBackend = backend,
                    }
                );

                // Assigned before the Match.Application constructor runs; the new instance itself
                // isn't kept here.
                Match.Application.LaunchOptions = launchOptions;

                var options_ = new Dictionary<string, object>();
                NSObject notificationIDObject;
                int notificationID;
                // Passes the ID of a launching local notification to the game; for example a
                // user-info value of "42" yields options_["notification"] = 42, and a value that
                // isn't an integer adds nothing.
                if (launchOptions != null && launchOptions.ContainsKey(UIApplication.LaunchOptionsLocalNotificationKey) &&
                    (launchOptions[UIApplication.LaunchOptionsLocalNotificationKey] as UILocalNotification).UserInfo.TryGetValue(new NSString("notificaion_id"), out notificationIDObject) &&
                    Int32.TryParse(notificationIDObject.ToString(), out notificationID))
                {
                    options_.Add("notification", notificationID);
                }
                new Match.Application(new string[0], options_);
                UIApplication.SharedApplication.SetMinimumBackgroundFetchInterval(UIApplication.BackgroundFetchIntervalMinimum);

                // Grows the window frame by 0.001 in width and height, so the assigned frame
                // differs from the current one.
                Window.Frame = new CGRect(Window.Frame.X, Window.Frame.Y,
                    Window.Frame.Width + 0.001f,
                    Window.Frame.Height + 0.001f);
                return true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Write($"[Stub]:Dispose:{disposing}");
            base.Dispose(disposing);
        }

        public override bool OpenUrl(UIApplication application, NSUrl url, NSDictionary options)
        {
            Debug.Write("9 - OpenURL Fires : " + url.AbsoluteString);
            var option = new UIApplicationOpenUrlOptions(options);
            var sourceApplication = option.SourceApplication;
            var annotation = option.Annotation ?? new NSObject();
            NSDictionary<NSString, NSObject> openUrlOptions = null;

            // A typed options dictionary is built only when there are exactly two keys and two
            // values; otherwise openUrlOptions stays null, the self-link check is skipped and
            // bfgManager receives an empty dictionary.
            if(options.Keys.Length == 2 && options.Values.Length == 2)
            {
                openUrlOptions = new NSDictionary<NSString, NSObject>(new[] { options.Keys[0] as NSString, options.Keys[1] as NSString }, options.Values);
            }
            // A URL opened by this same app goes to DeepLinkManager first and ends here when it is
            // handled.
            if (openUrlOptions != null && ((NSDictionary) openUrlOptions)["UIApplicationOpenURLOptionsSourceApplicationKey"] as NSString == NSBundle.MainBundle.BundleIdentifier)
            {
                if (DeepLinkManager.Instance.HandleDeepLink(url.AbsoluteString))
                    return true;
            }

            if (sourceApplication == null)
            {
                sourceApplication = NSBundle.MainBundle.BundleIdentifier;
            }
          
            // All three handlers are called before the results are combined, so each one sees the
            // URL even when an earlier one handled it.
            var raveHandled = RaveSocial.HandleURL(url, sourceApplication, annotation);
            var bigFishHandled = bfgManager.ApplicationOpenURL(url, openUrlOptions ?? new NSDictionary<NSString, NSObject>());
            var otherHandled = base.OpenUrl(application, url, options);
            return raveHandled || bigFishHandled || otherHandled;
        }

        public override void RegisteredForRemoteNotifications(UIApplication application, NSData deviceToken)
        {
            base.RegisteredForRemoteNotifications(application, deviceToken);

            global::AlsaRo.Bindings.Leanplum.DidRegisterForRemoteNotificationsWithDeviceToken(deviceToken);

            Logger.Write("Push Device Token:{0}", deviceToken);
        }

        public override void ReceivedRemoteNotification(UIApplication application, NSDictionary userInfo)
        {
            base.ReceivedRemoteNotification(application, userInfo);
            global::AlsaRo.Bindings.Leanplum.DidReceiveRemoteNotification(userInfo);
            bfgManager.ApplicationDidReceiveRemoteNotification(userInfo);
            // The badge rises only for pushes received in the background; OnActivated resets it to
            // zero.
            if (UIApplication.SharedApplication.ApplicationState == UIApplicationState.Background)
            {
                UIApplication.SharedApplication.ApplicationIconBadgeNumber++;
            }

            Task.Run(() => { Thread.Sleep(5000); });
        }

        public override void DidRegisterUserNotificationSettings(UIApplication application, UIUserNotificationSettings notificationSettings)
        {
            global::AlsaRo.Bindings.Leanplum.DidRegisterUserNotificationSettings(notificationSettings);
        }

        public override void FailedToRegisterForRemoteNotifications(UIApplication application, NSError error)
        {
            global::AlsaRo.Bindings.Leanplum.DidFailToRegisterForRemoteNotificationsWithError(error);
        }

        public override void ReceivedLocalNotification(UIApplication application, UILocalNotification notification)
        {
            NSObject notificationIDObject;

            var state = application.ApplicationState;
            // In the inactive state a notification is followed only when more than 0.5 s has
            // passed since its fire date, e.g. fired at T and received at T+0.3 s is ignored,
            // received at T+2 s is followed.
            if ((state.HasFlag(UIApplicationState.Background)
                || (state.HasFlag(UIApplicationState.Inactive) && NSDate.Now.SecondsSinceReferenceDate - notification.FireDate.SecondsSinceReferenceDate > 0.5))
                && notification.UserInfo.TryGetValue(new NSString("notificaion_id"), out notificationIDObject))
            {
                int id;
                if (Int32.TryParse(notificationIDObject.ToString(), out id))
                {
                    // FollowNotification is sent to the main thread through Lime.
                    Lime.Application.InvokeOnMainThread(() => LocalNotifications.FollowNotification(id));
                }
            }
            Task.Run(() => { Thread.Sleep(5000); });
        }

		public override void OnActivated(UIApplication application)
		{
		    using(TraceInOut())
		    {
		        Logger.Write("[Stub]:OnActivated");
                Crashlytics.Log("Application: applicationDidBecomeActive");
		        UIApplication.SharedApplication.ApplicationIconBadgeNumber = 0;
		        Logger.Write("Start discarding textures on activated...");
		        Crashlytics.Log("Start discarding textures on activated...");
		        var sw = Stopwatch.StartNew();
		        // Every pooled texture is discarded on activation, and the time it takes goes to
		        // both the log and Crashlytics.
		        TexturePool.Instance.DiscardAllTextures();
		        var ElapsedTotalMilliseconds = sw.Elapsed.TotalMilliseconds;
		        Logger.Write($"Discarding textures takes {ElapsedTotalMilliseconds}ms");
		        Crashlytics.Log($"Discarding textures takes {ElapsedTotalMilliseconds}ms");
		        base.OnActivated(application);
		    }
		}

		public override void OnResignActivation(UIApplication application)
		{
		    using(TraceInOut())
		    {
		        Logger.Write("[Stub]:OnResignActivation");
		        Crashlytics.Log("Application: WillResignActive");
		        base.OnResignActivation(application);
		    }
		}

		public override void DidEnterBackground(UIApplication application)
		{
		    using(TraceInOut())
		    {
		        Logger.Write("[Stub]:DidEnterBackground");
                Crashlytics.Log("Application: DidEnterBackground");

                Logger.Write("Start discarding textures on background enter...");
                Crashlytics.Log("Start discarding textures on background enter...");
		        var sw = Stopwatch.StartNew();
		        TexturePool.Instance.DiscardAllTextures();
		        var ElapsedTotalMilliseconds = sw.Elapsed.TotalMilliseconds;
		        Logger.Write($"Discarding textures takes {ElapsedTotalMilliseconds}ms");
		        Crashlytics.Log($"Discarding textures takes {ElapsedTotalMilliseconds}ms");
		    }
		}

		public override void WillEnterForeground(UIApplication application)
		{
		    using(TraceInOut())
		    {
		        Logger.Write("[Stub]:WillEnterForeground");
                Crashlytics.Log("Application: WillEnterForeground");
                // Stores the state read on entering the foreground in the applicationState field.
                applicationState = UIApplication.SharedApplication.ApplicationState;

                CommonSocialManager.Instance.CheckFacebookStaleness();
            }
		}

		public override bool ContinueUserActivity(UIApplication application, NSUserActivity userActivity, UIApplicationRestorationHandler completionHandler)
		{
		    // bfgManager alone decides the return value; it gets an empty callback.
		    return bfgManager.ApplicationContinueUserActivity(userActivity, obj => { });
		}

		public override void ReceiveMemoryWarning(UIApplication application)
		{
			Logger.Write("[Stub]:ReceiveMemoryWarning");
			base.ReceiveMemoryWarning(application);
		}

        private class NotificationDelegate : UNUserNotificationCenterDelegate
        {
            /// <summary>
            /// Leanplum sees the response first; an exception from the completion handler is logged
            /// and not rethrown.
            /// </summary>
            public override void DidReceiveNotificationResponse(UNUserNotificationCenter center, UNNotificationResponse response, Action completionHandler)
            {
                Logger.Write("UNUserNotificationCenterDelegate DidReceiveNotificationResponse");
                global::AlsaRo.Bindings.Leanplum.DidReceiveNotificationResponse(response);

                try
                {
                    completionHandler?.Invoke();
                }
                catch (Exception ex)
                {
                    Logger.Write("[ERROR]: Error in NotificationDelegate.DidReceiveNotificationResponse completion handler: " + ex.Message);
                }
            }

            public override void WillPresentNotification(UNUserNotificationCenter center, UNNotification notification, Action<UNNotificationPresentationOptions> completionHandler)
            {
                Logger.Write("UNUserNotificationCenterDelegate WillPresentNotification");
                global::AlsaRo.Bindings.Leanplum.WillPresentNotification(notification);

                try
                {
                    // Passing None tells iOS to show no banner, sound or badge for a notification
                    // arriving while the app is in the foreground.
                    completionHandler?.Invoke(UNNotificationPresentationOptions.None);
                }
                catch (Exception ex)
                {
                    Logger.Write("[ERROR]: Error in NotificationDelegate.WillPresentNotification completion handler: " + ex.Message);
                }
            }

            // Handle iOS 12 notification-for-settings.
            public override void OpenSettings(UNUserNotificationCenter center, UNNotification notification)
            {
                Logger.Write("UNUserNotificationCenterDelegate OpenSettings");
            }
        }

        private class RaveCurrentUserObserver : CyvaRio.RaveCurrentUserObserver
        {
            /// <summary>
            /// A change to the "raveId" key clears RaveIdCache; every changed key is logged,
            /// including that one.
            /// </summary>
            public override void UserChanged(NSObject[] changedKeys)
            {
                foreach (var key in changedKeys)
                {
                    if (key.ToString() == "raveId")
                    {
                        RaveIdCache.Invalidate();
                    }

                    Logger.Write($"[RaveCurrentUserObserver]: Changed key : {key}");
                }
            }
        }
	}
}
