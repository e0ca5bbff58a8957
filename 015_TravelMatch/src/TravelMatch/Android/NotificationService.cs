/*
 * Runs the same check as NotificationJobService, but as an IntentService. CheckForNotifications
 * runs synchronously on the worker thread, and the service stops once its queued intents are
 * handled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Lime;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Widget;

namespace TravelMatch.Android
{
	[Service(Exported = true, Enabled = true)]
	public class NotificationService : IntentService
	{
		public override void OnCreate ()
		{
			Logger.Write ("[NotificationService]: OnCreate");
			base.OnCreate ();
		}

		public override void OnDestroy ()
		{
			Logger.Write ("[NotificationService]: OnDestroy");
			base.OnDestroy ();
		}

		protected override void OnHandleIntent (Intent intent)
		{
            Logger.Write("[NotificationService]: HandleIntent");
            NotificationScheduler.CheckForNotifications (this);
		}
	}
}
