using System;
using System.Runtime.Versioning;

using CoreFoundation;
using Foundation;
using ObjCRuntime;
using UIKit;

namespace CyvaRio {
	// @interface bfgManager : NSObject
	[BaseType (typeof(NSObject))]
	interface bfgManager {
		// +(BOOL)isInitialized;
		[Static]
		[Export ("isInitialized")]
		bool IsInitialized { get; }

		// +(int64_t)sessionCount;
		[Static]
		[Export ("sessionCount")]
		nint SessionCount { get; }

		// +(BOOL)isFirstTime;
		[Static]
		[Export ("isFirstTime")]
		bool IsFirstTime { get; }

		// +(NSNumber *)userID;
		// +(void)setUserID:(NSNumber *)value;
		[Static]
		[Export ("userID", ArgumentSemantic.Copy)]
		NSNumber UserID { get; set; }

		// +(BOOL)isInitialLaunch;
		[Static]
		[Export ("isInitialLaunch")]
		bool IsInitialLaunch { get; }

		// +(BOOL)attMeetsSystemRequirements;
		[Static]
		[Export ("attMeetsSystemRequirements")]
		bool AttMeetsSystemRequirements ();

		// +(void)requestTrackingAuthorization;
		[Static]
		[Export ("requestTrackingAuthorization")]
		[SupportedOSPlatform ("ios14.5")]
		void RequestTrackingAuthorization ();

		// +(BOOL)attSelectionRequired;
		[Static]
		[Export ("attSelectionRequired")]
		bool ATTSelectionRequired { get; }

		// +(BOOL)checkForInternetConnection;
		[Static]
		[Export ("checkForInternetConnection")]
		bool CheckForInternetConnection ();

		// +(BOOL)checkForInternetConnectionAndAlert:(BOOL)displayAlert;
		[Static]
		[Export ("checkForInternetConnectionAndAlert:")]
		bool CheckForInternetConnectionAndAlert (bool displayAlert);

		// +(void)limitEventAndDataUsage:(BOOL)limitData;
		[Static]
		[Export ("limitEventAndDataUsage:")]
		void LimitEventAndDataUsage (bool limitData);

		// +(BOOL)startWithParentViewController:(UIViewController *)parentViewController;
		[Static]
		[Export ("startWithParentViewController:")]
		bool StartWithParentViewController (UIViewController parentViewController);

		// +(BOOL)startWithLaunchOptions:(NSDictionary *)launchOptions parentViewController:(UIViewController *)parentViewController;
		[Static]
		[Export ("startWithLaunchOptions:parentViewController:")]
		bool StartWithLaunchOptions (NSDictionary launchOptions, UIViewController parentViewController);

		// +(BOOL)initWithLaunchOptions:(NSDictionary *)launchOptions;
		[Static]
		[Export ("initWithLaunchOptions:")]
		bool InitWithLaunchOptions (NSDictionary launchOptions);

		// +(UIInterfaceOrientation)currentOrientation;
		[Static]
		[Export ("currentOrientation")]
		UIInterfaceOrientation CurrentOrientation ();

		// +(UIViewController *)parentViewController;
		[Static]
		[Export ("parentViewController")]
		UIViewController ParentViewController ();

		// +(void)setParentViewController:(UIViewController *)parent __attribute__((deprecated));
		[Static]
		[Export ("setParentViewController:")]
		void SetParentViewController (UIViewController parent);

		// +(BOOL)applicationOpenURL:(NSURL *)url options:(NSDictionary<NSString *,id> *)options;
		[Static]
		[Export ("applicationOpenURL:options:")]
		bool ApplicationOpenURL (NSUrl url, [NullAllowed] NSDictionary<NSString, NSObject> options);

		// +(BOOL)applicationContinueUserActivity:(NSUserActivity *)userActivity restorationHandler:(void (^_Nullable)(NSArray * _Nullable))restorationHandler;
		[Static]
		[Export ("applicationContinueUserActivity:restorationHandler:")]
		bool ApplicationContinueUserActivity (NSUserActivity userActivity, [NullAllowed] Action<NSArray> restorationHandler);

		// +(void)applicationDidRegisterForRemoteNotificationsWithDeviceToken:(NSData *)deviceToken;
		[Static]
		[Export ("applicationDidRegisterForRemoteNotificationsWithDeviceToken:")]
		void ApplicationDidRegisterForRemoteNotificationsWithDeviceToken (NSData deviceToken);

		// +(void)applicationDidFailToRegisterForRemoteNotificationsWithError:(NSError *)error;
		[Static]
		[Export ("applicationDidFailToRegisterForRemoteNotificationsWithError:")]
		void ApplicationDidFailToRegisterForRemoteNotificationsWithError (NSError error);

		// +(void)applicationDidReceiveLocalNotification;
		[Static]
		[Export ("applicationDidReceiveLocalNotification")]
		void ApplicationDidReceiveLocalNotification ();

		// +(void)applicationDidReceiveRemoteNotification:(NSDictionary *)userInfo;
		[Static]
		[Export ("applicationDidReceiveRemoteNotification:")]
		void ApplicationDidReceiveRemoteNotification (NSDictionary userInfo);

		// +(void)applicationDidRegisterUserNotificationSettings:(UIUserNotificationSettings *)notificationSettings;
		[Static]
		[Export ("applicationDidRegisterUserNotificationSettings:")]
		void ApplicationDidRegisterUserNotificationSettings (UIUserNotificationSettings notificationSettings);

		// +(void)showSupport;
		[Static]
		[Export ("showSupport")]
		void ShowSupport ();

		// +(void)showTerms;
		[Static]
		[Export ("showTerms")]
		void ShowTerms ();

		// +(void)showPrivacy;
		[Static]
		[Export ("showPrivacy")]
		void ShowPrivacy ();

		// +(BOOL)showWebBrowser:(NSString * _Nonnull)startPage;
		[Static]
		[Export ("showWebBrowser:")]
		bool ShowWebBrowser ([NullAllowed] string startPage);

		// +(void)removeWebBrowser;
		[Static]
		[Export ("removeWebBrowser")]
		void RemoveWebBrowser ();

		// +(BOOL)didAcceptPolicyControl:(NSString * _Nonnull)policyControl;
		[Static]
		[Export ("didAcceptPolicyControl:")]
		bool DidAcceptPolicyControl (string policyControl);

		// +(void)setAttributionUserID:(NSString * _Nullable)attributionUserID;
		[Static]
		[Export ("setAttributionUserID:")]
		void SetAttributionUserID ([NullAllowed] string attributionUserID);

		// +(BOOL)isPaused;
		[Static]
		[Export ("isPaused")]
		bool IsPaused ();

		// +(void)addPauseResumeDelegate:(id<bfgManager_PauseResumeDelegate> _Nonnull)delegate;
		[Static]
		[Export ("addPauseResumeDelegate:")]
		void AddPauseResumeDelegate (bfgManagerPauseResumeDelegate @delegate);

		// +(void)removePauseResumeDelegate:(id<bfgManager_PauseResumeDelegate> _Nonnull)delegate;
		[Static]
		[Export ("removePauseResumeDelegate:")]
		void RemovePauseResumeDelegate (bfgManagerPauseResumeDelegate @delegate);

		// +(void)addPolicyListener:(id _Nonnull)listener willShowPolicies:(void (^_Nullable)(NSString * _Nonnull))willShowPolicies onPoliciesCompleted:(void (^_Nullable)(BOOL, long, NSString * _Nonnull))onPoliciesCompleted;
		[Static]
		[Export ("addPolicyListener:willShowPolicies:onPoliciesCompleted:")]
		unsafe void AddPolicyListener (NSObject listener, [NullAllowed] bfgManagerWillShowPoliciesBlock willShowPolicies, [NullAllowed] bfgManagerOnPoliciesCompletedBlock onPoliciesCompleted);

		// +(void)removePolicyListener:(id _Nonnull)listener;
		[Static]
		[Export ("removePolicyListener:")]
		void RemovePolicyListener (NSObject listener);

		// +(NSMutableDictionary *)debugDictionary;
		[Static]
		[Export ("debugDictionary")]
		NSMutableDictionary DebugDictionary ();
	}
}
