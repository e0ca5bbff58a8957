// Stand-in for Xamarin.iOS's UserNotifications: no notification center runs here, so no notification is
// delivered to the delegate.
using System;
using Foundation;
using ObjCRuntime;

namespace UserNotifications
{
	/// <summary>
	/// Delegate only stores its value here, where iOS's center calls it. The base delegate's
	/// methods have empty bodies and never call their completion handlers.
	/// </summary>
	public interface IUNUserNotificationCenterDelegate : INativeObject, IDisposable { }

	[Flags]
	public enum UNNotificationPresentationOptions : ulong
	{
		None = 0,
	}

	public class UNNotification : NSObject { }
	public class UNNotificationResponse : NSObject { }

	public partial class UNUserNotificationCenter : NSObject
	{
		public static UNUserNotificationCenter Current { get; } = new UNUserNotificationCenter ();
		public IUNUserNotificationCenterDelegate Delegate { get; set; }
	}

	public abstract class UNUserNotificationCenterDelegate : NSObject, IUNUserNotificationCenterDelegate
	{
		public virtual void DidReceiveNotificationResponse (UNUserNotificationCenter center, UNNotificationResponse response, Action completionHandler) { }
		public virtual void WillPresentNotification (UNUserNotificationCenter center, UNNotification notification, Action<UNNotificationPresentationOptions> completionHandler) { }
		public virtual void OpenSettings (UNUserNotificationCenter center, UNNotification notification) { }
	}
}
