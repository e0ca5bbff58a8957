// Stand-in for Xamarin.iOS's UserNotifications: no notification center runs here.
using ObjCRuntime;

namespace UserNotifications
{
	public interface IUNUserNotificationCenterDelegate : INativeObject, System.IDisposable { }
}
