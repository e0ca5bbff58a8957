/*
 * Turns scheduling events from Match.LocalNotifications into delayed AlarmManager broadcasts, then
 * shows each broadcast as a status-bar notification. CheckForNotifications subscribes two handlers
 * for the duration of one Schedule call, and each raised event becomes a call to
 * SendAndroidNotification. That call packs the text into intent extras and sets the alarm. When
 * the alarm fires, OnReceive unpacks those extras, drops message text already shown in this
 * process, and posts the notification. The generate_id extra decides whether it gets a fresh
 * random id or the shared fixed one.
 */
using System;
using Android.Content;
using Lime;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.OS;
using Android.App;
using Android.Widget;
using Android.Graphics;
using System.Reflection;
using System.Linq;

namespace TravelMatch.Android
{
	[BroadcastReceiver]
	public class NotificationScheduler : BroadcastReceiver
	{
		/// <summary>
		/// Fixed notification id used when squashing. Every squashed notification reuses it and so
		/// replaces the previous one in the tray.
		/// </summary>
		private const int NotificationIdentifier = 123321;
		private static Random random = new Random ();

		public static void SendAndroidNotification (Context context, string message, int time, int id)
		{
			// Squashes only on devices below JellyBean.
			SendAndroidNotification (context, message, time, id, Build.VERSION.SdkInt < BuildVersionCodes.JellyBean);
		}

		/// <summary>
		/// When squashing, generate_id is false, so OnReceive posts under the fixed id. The
		/// PendingIntent is then updated in place rather than one-shot.
		/// </summary>
		public static void SendAndroidNotification (Context context, string message, int time, int id, bool squash)
		{
			var alarmIntent = new Intent (context, typeof(NotificationScheduler));
			alarmIntent.PutExtra ("generate_id", !squash);
			alarmIntent.PutExtra ("is_colorful", Match.The.Config.EnableColorfulNotifications != 0);
			alarmIntent.PutExtra ("message", message);
			alarmIntent.PutExtra ("title", context.Resources.GetString (Resource.String.AppName));
			alarmIntent.PutExtra ("identifier", id);
			alarmIntent.PutExtra ("collapsed_content_text", message);
			alarmIntent.PutExtra ("expanded_content_title", "[5931]You've missed something!".Localize ());
			alarmIntent.PutExtra ("summary_text", "[3346]Tap to Go Gummy!".Localize ());

			// The request code is the caller's id, so a later call with the same id matches this
			// PendingIntent instead of adding a second one.
			var pendingIntent = PendingIntent.GetBroadcast (context, id, alarmIntent, squash ? PendingIntentFlags.UpdateCurrent : PendingIntentFlags.OneShot);
			var alarmManager = (AlarmManager)context.GetSystemService (Context.AlarmService);
			// time is in seconds from now, on the elapsed-realtime clock. For example, 3600 gives
			// now plus 3,600,000 ms, so the alarm fires one hour later.
			alarmManager.Set (AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime () + time * 1000L, pendingIntent);
		}

		public static void CheckForNotifications (Context context)
		{
			Match.ScheduleNotificationDelegate squashed = (msg, time, id) => {
				SendAndroidNotification (context, msg, time, id, false);
			};

			Match.ScheduleNotificationDelegate nonSquashed = (msg, time, id) => {
				SendAndroidNotification (context, msg, time, id);
			};
			// The finally block removes both handlers, so later checks do not stack subscriptions
			// and set duplicate alarms.
			try {
				Match.LocalNotifications.ScheduleSeparateNotification += squashed;
				Match.LocalNotifications.ScheduleNotification += nonSquashed;

				Logger.Write ("[NotificationService] CheckForNotifications: {0}", Match.The.Config);
				try {
					// Failures in Schedule are logged and swallowed, so the caller's job or
					// service still completes.
					Match.LocalNotifications.Schedule (false, true);
				} catch (Exception e) {
					Logger.Write ("[NotificationService] Fail: {0}", e);
				}
				Logger.Write ("[NotificationService] Done");
			} finally {
				Match.LocalNotifications.ScheduleSeparateNotification -= squashed;
				Match.LocalNotifications.ScheduleNotification -= nonSquashed;
			}
		}

		/// <summary>
		/// Static, so it holds every message shown since the process started. No code here removes
		/// entries.
		/// </summary>
		public static List<string> CurrentMessages = new List<string> ();

		public override void OnReceive (Context context, Intent intent)
		{
			// A random id keeps separate notifications apart. The fixed id makes squashed ones
			// overwrite each other.
			var id = intent.GetBooleanExtra ("generate_id", false) ? random.Next () : NotificationIdentifier;
			var isColorful = intent.GetBooleanExtra ("is_colorful", false);
			var message = intent.GetStringExtra ("message");
			var title = intent.GetStringExtra ("title");
			var collapsedContentText = intent.GetStringExtra ("collapsed_content_text");
			var expandedContentTitle = intent.GetStringExtra ("expanded_content_title");
			var summaryText = intent.GetStringExtra ("summary_text");
			// Defaults to -1 when the extra is missing. It is passed on to MainActivity as-is.
			var notificationId = intent.GetIntExtra ("identifier", -1);

			// Without a message or title, nothing is posted.
			if (message == null || title == null) {
				return;
			}

			// The same text is never shown twice in one process, even under a different
			// identifier.
			if (CurrentMessages.Contains (message)) {
				return;
			}

			CurrentMessages.Add (message);

			var builder = new NotificationCompat.Builder (context, "general").SetSmallIcon (Resource.Drawable.icon_lollipop).SetContentTitle (title).SetContentText (collapsedContentText).SetWhen (Java.Lang.JavaSystem.CurrentTimeMillis ()).SetAutoCancel (true);

			// The large icon is optional. If decoding throws, the notification is posted without
			// it.
			try {
				var appIcon = BitmapFactory.DecodeResource (context.Resources, Resource.Drawable.icon);
				builder.SetLargeIcon (appIcon);
			} catch {
			}

			var notificationIntent = new Intent (context, typeof(Match.MainActivity));
			notificationIntent.PutExtra ("message", "local note");
			notificationIntent.PutExtra ("notification_id", notificationId);
			// CancelCurrent replaces any earlier PendingIntent with this request code, so a tap
			// delivers this notification's identifier.
			var contentIntent = PendingIntent.GetActivity (context, id, notificationIntent, PendingIntentFlags.CancelCurrent);

			builder.SetContentIntent (contentIntent);

			// The custom RemoteViews layout shows only the title and message. The big-text fields
			// are used only on the other branch.
			if (isColorful && Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean) {			
				var view = new RemoteViews (context.PackageName, Resource.Layout.LocalNotification);
				view.SetTextViewText (Resource.Id.Title, title);
				view.SetTextViewText (Resource.Id.Message, message);
				builder.SetCustomContentView (view);
			} else {
				var bigTextStyle = new NotificationCompat.BigTextStyle ();

				// Under the fixed id, the expanded text lists every shown message. For example,
				// after "A" then "B", the replacing notification shows "A" and "B" on separate
				// lines.
				if (id != NotificationIdentifier) {
					bigTextStyle.BigText (message);
				} else {
					var allMessages = string.Join (Java.Lang.JavaSystem.GetProperty ("line.separator"), CurrentMessages);
					bigTextStyle.BigText (allMessages);
				}

				bigTextStyle.SetBigContentTitle (expandedContentTitle);
				bigTextStyle.SetSummaryText (summaryText);
				builder.SetStyle (bigTextStyle);
			}

			var notification = builder.Build ();

			// Posting with an id already in the tray replaces that notification.
			NotificationManagerCompat.From (context).Notify (id, notification);
		}

		static int GetNotificationIcon ()
		{
			// Uses icon_lollipop on Lollipop or newer, otherwise the standard icon.
			bool useWhiteIcon = Match.Toolbox.IsLollipopOrGreater ();
			return useWhiteIcon ? Resource.Drawable.icon_lollipop : Resource.Drawable.icon;
		}
	}
}
