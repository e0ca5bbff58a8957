/*
 * Schedules and shows the game's local notifications on Android. SendAndroidNotification packs the
 * text into a broadcast intent and sets an alarm. When the alarm fires, OnReceive on this same
 * receiver builds the notification, and tapping it opens MainActivity with the notification id.
 * CheckForNotifications subscribes to the game's scheduling events only for the length of one
 * LocalNotifications.Schedule call. The static CurrentMessages list is shared with MainActivity,
 * which clears it when notifications are cancelled.
 */
using System;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.App;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Lime;

namespace TravelMatch.Android
{
	[BroadcastReceiver]
	public class NotificationScheduler : BroadcastReceiver
	{
		private static Random random = new Random();
		private const int NotificationIdentifier = 123321;
		/// <summary>
		/// Texts already shown since the last cancel. A repeated text is dropped, and under the
		/// fixed id the list is joined into the expanded body.
		/// </summary>
		public static List<string> CurrentMessages = new List<string>();

		public static void SendAndroidNotification(Context context, string message, int time, int id)
		{
			SendAndroidNotification(context, message, time, id, Build.VERSION.SdkInt < BuildVersionCodes.JellyBean);
		}

		public static void SendAndroidNotification(Context context, string message, int time, int id, bool squash)
		{
			var notificationIntent = new Intent(context, typeof(NotificationScheduler));
			// Stores the inverse of squash. OnReceive reads it back into a variable also named
			// squash, so passing squash true here leads to the fixed id there.
			notificationIntent.PutExtra("generate_id", !squash);
			notificationIntent.PutExtra("is_colorful", Match.The.Config.EnableColorfulNotifications != 0);
			notificationIntent.PutExtra("message", message);
			notificationIntent.PutExtra("title", context.Resources.GetString(TravelMatch.Resource.String.app_name));
			notificationIntent.PutExtra("identifier", id);
			notificationIntent.PutExtra("collapsed_content_text", message);
			notificationIntent.PutExtra("expanded_content_title", "[5931]You've missed something!".Localize());
			notificationIntent.PutExtra("summary_text", "[3346]Tap to Go Gummy!".Localize());

			// The request code is the id, so alarms with different ids stay separate. With squash,
			// a new alarm for the same id overwrites the pending intent's extras; without it, the
			// pending intent can fire only once.
			PendingIntentFlags flags = squash ? PendingIntentFlags.UpdateCurrent : PendingIntentFlags.OneShot;
			var pendingIntent = PendingIntent.GetBroadcast(context, id, notificationIntent, flags);
			var alarmManager = (AlarmManager)context.GetSystemService(Service.AlarmService);
			// time is in seconds from now on the elapsed-realtime clock. For example, 3600 sets
			// the alarm at ElapsedRealtime() + 3,600,000 ms, which does not wake the device.
			alarmManager.Set(AlarmType.ElapsedRealtime, SystemClock.ElapsedRealtime() + (time * 1000), pendingIntent);
		}

		/// <summary>
		/// The finally block detaches both lambdas even if scheduling throws, so they never outlive
		/// this call. Scheduling errors are logged and not rethrown.
		/// </summary>
		public static void CheckForNotifications(Context context)
		{
			Match.ScheduleNotificationDelegate scheduleSeparate = (string msg, int time, int id) => NotificationScheduler.SendAndroidNotification(context, msg, time, id, false);
			Match.ScheduleNotificationDelegate schedule = (string msg, int time, int id) => NotificationScheduler.SendAndroidNotification(context, msg, time, id);

			try
			{
				Match.LocalNotifications.ScheduleSeparateNotification += scheduleSeparate;
				Match.LocalNotifications.ScheduleNotification += schedule;

				Logger.Write("[NotificationService] CheckForNotifications: {0}", Match.The.Config);
				try
				{
					Match.LocalNotifications.Schedule(prepareForFacebookNotification: false, calledFromBackground: true, calledFromNotificationService: false);
				}
				catch (Exception e)
				{
					Logger.Write("[NotificationService] Fail: {0}", e);
				}
				Logger.Write("[NotificationService] Done");
			}
			finally
			{
				Match.LocalNotifications.ScheduleSeparateNotification -= scheduleSeparate;
				Match.LocalNotifications.ScheduleNotification -= schedule;
			}
		}

		/// <summary>
		/// Missing message or title abandons the alarm. The duplicate check runs before anything is
		/// built.
		/// </summary>
		public override void OnReceive(Context context, Intent intent)
		{
			var squash = intent.GetBooleanExtra("generate_id", false);
			var isColorful = intent.GetBooleanExtra("is_colorful", false);
			var message = intent.GetStringExtra("message");
			var title = intent.GetStringExtra("title");
			var collapsedContentText = intent.GetStringExtra("collapsed_content_text");
			var expandedContentTitle = intent.GetStringExtra("expanded_content_title");
			var summaryText = intent.GetStringExtra("summary_text");
			int identifier = intent.GetIntExtra("identifier", -1);

			if (message == null || title == null)
				return;

			// A random id gives each alarm its own notification. The fixed 123321 makes every such
			// alarm replace one shared notification.
			var id = squash ? random.Next() : NotificationIdentifier;
			if (CurrentMessages.Contains(message))
			{
				return;
			}
			CurrentMessages.Add(message);

			var builder = new NotificationCompat.Builder(context, "general")
				.SetSmallIcon(TravelMatch.Resource.Drawable.small_icon)
				.SetContentTitle(title)
				.SetContentText(collapsedContentText)
				.SetWhen(Java.Lang.JavaSystem.CurrentTimeMillis())
				.SetAutoCancel(true);
			try
			{
				Bitmap bitmap = BitmapFactory.DecodeResource(context.Resources, TravelMatch.Resource.Drawable.large);
				builder.SetLargeIcon(bitmap);
			}
			catch
			{
			}
			// Every tap reuses request code 0 with UpdateCurrent, so the latest notification's id
			// overwrites the extras of any earlier pending tap intent.
			var intent2 = new Intent(context, typeof(Match.MainActivity));
			intent2.PutExtra("message", "local note");
			intent2.PutExtra("notification_id", identifier);
			var pendingIntent = PendingIntent.GetActivity(context, 0, intent2, PendingIntentFlags.UpdateCurrent);
			builder.SetContentIntent(pendingIntent);

			// The colourful custom layout shows the title and raw message. Otherwise an expandable
			// text style is used.
			if (isColorful && Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
			{
				var contentView = new RemoteViews(context.PackageName, TravelMatch.Resource.Layout.notification);
				contentView.SetTextViewText(TravelMatch.Resource.Id.title, title);
				contentView.SetTextViewText(TravelMatch.Resource.Id.text, message);
				builder.SetCustomContentView(contentView);
			}
			else
			{
				var style = new NotificationCompat.BigTextStyle();
				if (id != NotificationIdentifier)
				{
					style.BigText(message);
				}
				else
				{
					// Under the shared id, the expanded body lists every message shown since the
					// last cancel, one per line.
					style.BigText(string.Join(Java.Lang.JavaSystem.GetProperty("line.separator"), CurrentMessages));
				}
				style.SetBigContentTitle(expandedContentTitle);
				style.SetSummaryText(summaryText);
				builder.SetStyle(style);
			}

			var notification = builder.Build();

			NotificationManagerCompat manager = NotificationManagerCompat.From(context);
			manager.Notify(id, notification);
		}

		private static int GetNotificationIcon()
		{
			if (!Match.Toolbox.IsLollipopOrGreater())
				return TravelMatch.Resource.Drawable.large;
			return TravelMatch.Resource.Drawable.small_icon;
		}
	}
}
