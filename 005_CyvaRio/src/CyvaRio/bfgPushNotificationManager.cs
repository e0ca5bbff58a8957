/*
 * Binds a native class whose static methods register for push notifications, with or without
 * categories, set the icon badge, and install the bfgPushNotificationDelegate receiver.
 */
using System;
using Foundation;
using StoreKit;
using UIKit;
using ObjCRuntime;
using CoreFoundation;
using UserNotifications;

namespace CyvaRio {
	[BaseType (typeof(NSObject))]
	interface bfgPushNotificationManager : IUNUserNotificationCenterDelegate {
		[Export ("registerForPushNotifications")]
		[Static]
		void RegisterForPushNotifications ();
		
		[Export ("registerForPushNotificationsWithCategories:")]
		[Static]
		void RegisterForPushNotificationsWithCategories ([NullAllowed] UIUserNotificationCategory [] categories);
		
		/// <summary>
		/// Because nuint is unsigned, a negative badge value cannot be passed.
		/// </summary>
		[Export ("setIconBadgeNumber:")]
		[Static]
		void SetIconBadgeNumber (nuint badgeNumber);
		
		[Export ("setPushNotificationDelegate:")]
		[Static]
		void SetPushNotificationDelegate ([NullAllowed] bfgPushNotificationDelegate @delegate);
	}
}
