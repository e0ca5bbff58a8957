/*
 * Binds an Objective-C protocol whose single callback receives a push payload, possibly null, and
 * whether the app was in the foreground.
 */
using Foundation;
using StoreKit;
using UIKit;
using ObjCRuntime;
using CoreFoundation;
using UserNotifications;

namespace CyvaRio {
	[Model, BaseType (typeof(NSObject))]
	[Protocol]
	interface bfgPushNotificationDelegate 
	{
		[Export ("didReceivePushNotificationWithPayload:whileAppInForeground:")]
		void WhileAppInForeground ([NullAllowed] NSDictionary payload, bool appInForeground);
	}
}
