// Stand-in for the AlsaRo binding's generated types that are not in the tree (namespace AlsaRo.Bindings):
// the ones that 010's generated extensions and 011's inbox name, and the messaging SDK's static class. No native
// SDK runs: calls are logged and do nothing, the start answers failed, the inbox is empty.
using System;
using CyvaRio;
using Foundation;
using ObjCRuntime;
using UIKit;
using UserNotifications;

namespace AlsaRo.Bindings
{
	public interface IAlsaro_SocketIODelegate : INativeObject, System.IDisposable { }
	public interface IAlsaro_WebSocketDelegate : INativeObject, System.IDisposable { }
	public interface ILPVarDelegate : INativeObject, System.IDisposable { }

	[Register ("Alsaro_SocketIO", true)]
	public class Alsaro_SocketIO : NSObject { }
	[Register ("Alsaro_SocketIOPacket", true)]
	public class Alsaro_SocketIOPacket : NSObject { }
	[Register ("Alsaro_WebSocket", true)]
	public class Alsaro_WebSocket : NSObject { }
	[Register ("LPInbox", true)]
	public class LPInbox : NSObject
	{
		public nuint Count => 0;
		public nuint UnreadCount => 0;
		public LPInboxMessage [] AllMessages => new LPInboxMessage [0];
		public LPInboxMessage [] UnreadMessages => new LPInboxMessage [0];
		public string [] MessagesIds => new string [0];
		public void DisableImagePrefetching () => NativeSdk.Call ();
		public void DownloadMessages () => NativeSdk.Call ();
	}

	[Register ("LPInboxMessage", true)]
	public class LPInboxMessage : NSObject
	{
		public string MessageId { get; }
		public string Title { get; }
		public string Subtitle { get; }
		public NSDate DeliveryTimestamp { get; }
		public NSDate ExpirationTimestamp { get; }
		public bool IsRead { get; }
		public string ImageFilePath { get; }
		public NSUrl ImageURL { get; }
		public NSDictionary Data { get; }
		public void MarkAsRead () => NativeSdk.Call ();
		public void Read () => NativeSdk.Call ();
		public void Remove () => NativeSdk.Call ();
	}

	public enum LeanplumActionKind : ulong { Action = 2 }

	public delegate bool LeanplumActionBlock (LPActionContext context);

	public class LPActionArg : NSObject
	{
		public static LPActionArg ArgNamed (string name, string defaultValue) => new LPActionArg ();
	}

	public class LPActionContext : NSObject
	{
		public NSDictionary Args { get; }
		public void ActionDismissed () => NativeSdk.Call ();
	}

	public class ActionsTrigger : NSObject { }

	public class MessageDisplayChoice : NSObject
	{
		/// <summary>
		/// Show and DelayIndefinitely give objects that nothing here tells apart, while the SDK's
		/// two choices differ.
		/// </summary>
		public static MessageDisplayChoice Show () => new MessageDisplayChoice ();
		public static MessageDisplayChoice DelayIndefinitely () => new MessageDisplayChoice ();
	}

	public class LPActionManager : NSObject
	{
		public static LPActionManager Shared { get; } = new LPActionManager ();
		public void PrioritizeMessages (Func<LPActionContext [], ActionsTrigger, LPActionContext []> handler) => NativeSdk.Call ();
		public void ShouldDisplayMessage (Func<LPActionContext, MessageDisplayChoice> handler) => NativeSdk.Call ();
		public void TriggerDelayedMessages () => NativeSdk.Call ();
	}

	public static class Leanplum
	{
		/// <summary>
		/// Always null here, even after SetUserId, where the SDK returns the current user's id.
		/// </summary>
		public static string UserId => null;
		public static string DeviceId { get; set; }
		public static LPInbox Inbox { get; } = new LPInbox ();
		public static void SetAppId (string appId, string accessKey) => NativeSdk.Call ();
		public static void SetAppIdProduction (string appId, string accessKey) => NativeSdk.Call ();
		public static void DefineAction (string name, LeanplumActionKind kind, LPActionArg [] args, NSDictionary<NSString, NSObject> options, LeanplumActionBlock responder, LeanplumActionBlock dismissAction) => NativeSdk.Call ();
		/// <summary>
		/// The response runs at once, before this call returns. The SDK answers only after its
		/// start request to the server finishes.
		/// </summary>
		public static void StartWithResponseHandler (Action<bool> response) { NativeSdk.Call (); response (false); }
		public static void ClearUserContent () => NativeSdk.Call ();
		public static void SetUserId (string userId) => NativeSdk.Call ();
		public static void SetUserAttributes (NSDictionary attributes) => NativeSdk.Call ();
		/// <summary>
		/// The completion is never called here, where the SDK calls it once the content update
		/// ends.
		/// </summary>
		public static void ForceContentUpdate (Action completion) => NativeSdk.Call ();
		public static void Track (string eventName, NSDictionary<NSString, NSObject> parameters) => NativeSdk.Call ();
		public static void Track (string eventName, double value, string info, NSDictionary<NSString, NSObject> parameters) => NativeSdk.Call ();
		public static void ApplicationDidFinishLaunchingWithOptions (NSDictionary<NSString, NSObject> launchOptions) => NativeSdk.Call ();
		public static void DidRegisterForRemoteNotificationsWithDeviceToken (NSData token) => NativeSdk.Call ();
		public static void DidReceiveRemoteNotification (NSDictionary userInfo) => NativeSdk.Call ();
		public static void DidRegisterUserNotificationSettings (UIUserNotificationSettings settings) => NativeSdk.Call ();
		public static void DidFailToRegisterForRemoteNotificationsWithError (NSError error) => NativeSdk.Call ();
		public static void DidReceiveNotificationResponse (UNNotificationResponse response) => NativeSdk.Call ();
		public static void WillPresentNotification (UNNotification notification) => NativeSdk.Call ();
	}
	[Register ("LPVar", true)]
	public class LPVar : NSObject { }
}
