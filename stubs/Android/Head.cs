// Stand-in for the Mono.Android host classes that the Android head (activities, services, notifications) names:
// lifecycle methods are plain virtuals that the start calls; intents and bundles keep their extras and data; the
// system services are kept once each: the job scheduler and the alarm manager keep what is scheduled, which the
// launcher runs while the app is in the background, and a notification posted is logged.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android
{
	public sealed class Resource
	{
		public sealed class Style
		{
			public const int ThemeNoTitleBarFullScreen = 16973831;
		}
	}
}

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		public static void UpdateIdValues () { }
	}
}

namespace Java.Lang
{
	public sealed partial class Class
	{
		public string Name { get; private set; }
		internal Type Type { get; private set; }
		public static Class FromType (Type type) => new Class { Name = type.FullName, Type = type };
	}

	public sealed partial class String
	{
		public static String ValueOf (string value) => new String (value);
	}

	public static class JavaSystem
	{
		public static long CurrentTimeMillis () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		public static string GetProperty (string key) => null;
	}
}

namespace Java.Interop
{
	[AttributeUsage (AttributeTargets.Method)]
	public sealed class ExportAttribute : Attribute { }
}

namespace Java.IO
{
	public class File : Java.Lang.Object { }
}

namespace Android.Content
{
	public abstract partial class Context
	{
		public const string ActivityService = "activity";
		public const string AlarmService = "alarm";
		public const string JobSchedulerService = "jobscheduler";

		protected Context () { }
		public Context ApplicationContext => this;
		public string PackageName => null;
		public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources ();
		public Java.Lang.Object GetSystemService (string name) => name switch {
			ActivityService => new ActivityManager (),
			AlarmService => AlarmManager.Instance,
			JobSchedulerService => Android.App.Job.JobScheduler.Instance,
			_ => null,
		};
		public virtual void StartActivity (Intent intent) { }
		public ComponentName StartService (Intent service) => null;
		public Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter) => null;
		public void UnregisterReceiver (BroadcastReceiver receiver) { }
		public virtual void SetTheme (int resid) { }
	}

	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName (Context context, Java.Lang.Class cls) { Class = cls; }
		internal Java.Lang.Class Class { get; }
		public string ClassName => Class.Name;
	}

	public partial class Intent
	{
		public Intent () { }
		public Intent (Context packageContext, Type type) { Component = new ComponentName (packageContext, Java.Lang.Class.FromType (type)); }
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public ComponentName Component { get; }
		public Bundle Extras { get; private set; }

		Intent Put (string name, object value)
		{
			(Extras ??= new Bundle ()).Put (name, value);
			return this;
		}

		public Intent PutExtra (string name, bool value) => Put (name, value);
		public Intent PutExtra (string name, int value) => Put (name, value);
		public Intent PutExtra (string name, string value) => Put (name, value);

		public Intent PutExtras (Bundle extras)
		{
			foreach (var p in extras.Values)
				Put (p.Key, p.Value);
			return this;
		}

		public bool GetBooleanExtra (string name, bool defaultValue) => Extras == null ? defaultValue : Extras.Get (name, defaultValue);
		public int GetIntExtra (string name, int defaultValue) => Extras == null ? defaultValue : Extras.Get (name, defaultValue);
		public string GetStringExtra (string name) => Extras?.Get<string> (name, null);
	}
}

namespace Android.Content.Res
{
	public sealed partial class Resources
	{
		// No string resources are shipped: each is a blank placeholder.
		public string GetString (int id) => "";
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Landscape = 0,
		SensorPortrait = 7,
	}
}

namespace Android.OS
{
	public sealed partial class Bundle
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object> ();

		internal void Put (string key, object value) { Values[key] = value; }
		internal T Get<T> (string key, T defaultValue) => Values.TryGetValue (key, out var v) && v is T t ? t : defaultValue;
		public string GetString (string key, string defaultValue) => Get (key, defaultValue);
		public void PutString (string key, string value) => Put (key, value);
		public void PutBoolean (string key, bool value) => Put (key, value);
		public void PutByteArray (string key, byte[] value) => Put (key, value);
	}

	public enum BuildVersionCodes
	{
		JellyBean = 16,
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>The host's API level; no device is there, so it stays 0 unless the start sets it.</summary>
			public static BuildVersionCodes SdkInt;
		}
	}

	public static class SystemClock
	{
		public static long ElapsedRealtime () => System.Environment.TickCount64;
	}

	public static class Environment
	{
		public const string DirectoryMovies = "Movies";
		public static Java.IO.File GetExternalStoragePublicDirectory (string type) => null;
	}
}

namespace Android.Views
{
	[Flags]
	public enum StatusBarVisibility
	{
		Visible = 0,
		LayoutStable = 0x100,
		LayoutHideNavigation = 0x200,
		LayoutFullscreen = 0x400,
	}

	[Flags]
	public enum SystemUiFlags
	{
		Fullscreen = 0x4,
	}

	public partial class View
	{
		internal View () { }
		public StatusBarVisibility SystemUiVisibility { get; set; }
	}

	public class Window : Java.Lang.Object
	{
		public View DecorView { get; } = new View ();
	}
}

namespace Android.App
{
	public sealed partial class ActivityAttribute
	{
		public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public string Permission { get; set; }
	}

	public static class Application
	{
		public static System.Threading.SynchronizationContext SynchronizationContext { get; } = new System.Threading.SynchronizationContext ();
	}

	/// <summary>Lifecycle virtuals that the start calls in the host's order; the bases do nothing.</summary>
	public partial class Activity
	{
		public Activity () { }
		public Intent Intent { get; set; }
		public Window Window { get; } = new Window ();
		public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }
		public void Finish () { }
		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnBackPressed () { }
		public virtual void OnLowMemory () { }
		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
		public virtual void OnWindowFocusChanged (bool hasFocus) { }
		public virtual bool OnPrepareOptionsMenu (IMenu menu) => false;

		/// <summary>
		/// The host's launcher, on a device of API level 28: makes the assembly's [Activity (MainLauncher = true)] class
		/// with a MAIN intent ("--notification ID": the intent of a tapped local notification, with the extras that the
		/// game's NotificationScheduler gives it; "--link URL": a VIEW intent with the link as its data), calls
		/// OnCreate, OnStart and OnResume, runs the engine's window for half of the frames that "--frames N" asks
		/// (600 by default), presses Back, warns of low memory, then OnPause, runs the jobs and the alarms that are due
		/// ("--notifications-now": every alarm), brings it back by the notification tapped again ("--notification ID":
		/// OnNewIntent), OnResume and the other half, and pauses it again.
		/// </summary>
		public static void Launch (System.Reflection.Assembly assembly, string [] args)
		{
			var frames = Lime.Application.FramesAsked (args);
			Build.VERSION.SdkInt = (BuildVersionCodes) 28;
			// A phone runs the app in its own folder.
			System.Environment.CurrentDirectory = AppContext.BaseDirectory;
			var type = Array.Find (assembly.GetTypes (), t => (Attribute.GetCustomAttribute (t, typeof (ActivityAttribute)) as ActivityAttribute)?.MainLauncher == true);
			var activity = (Activity) Activator.CreateInstance (type);
			activity.Intent = new Intent { Action = "android.intent.action.MAIN" };
			if (Array.IndexOf (args, "--notification") is var n && n >= 0)
				activity.Intent.PutExtra ("message", "local note").PutExtra ("notification_id", int.Parse (args [n + 1]));
			if (Array.IndexOf (args, "--link") is var l && l >= 0) {
				activity.Intent.Action = "android.intent.action.VIEW";
				activity.Intent.Data = Android.Net.Uri.Parse (args [l + 1]);
			}
			activity.OnCreate (null);
			activity.OnStart ();
			activity.OnResume ();
			Lime.Application.RunFrames (frames / 2);
			activity.OnBackPressed ();
			activity.OnLowMemory ();
			activity.OnPause ();
			RunBackgroundWork (activity, Array.IndexOf (args, "--notifications-now") >= 0);
			if (n >= 0)
				activity.OnNewIntent (new Intent { Action = "android.intent.action.MAIN" }.PutExtra ("message", "local note").PutExtra ("notification_id", int.Parse (args [n + 1])));
			activity.OnResume ();
			Lime.Application.RunFrames (frames - frames / 2);
			activity.OnPause ();
			RunBackgroundWork (activity, Array.IndexOf (args, "--notifications-now") >= 0);
		}

		// The system's part while the app is away: each scheduled job starts in its service, and the alarms that are
		// due (or all) reach their receivers.
		static void RunBackgroundWork (Context context, bool allAlarms)
		{
			foreach (var job in Android.App.Job.JobScheduler.Instance.TakeAll ())
				((Android.App.Job.JobService) Activator.CreateInstance (job.Service.Class.Type)).OnStartJob (new Android.App.Job.JobParameters ());
			foreach (var alarm in AlarmManager.Instance.TakeDue (allAlarms))
				((BroadcastReceiver) Activator.CreateInstance (alarm.Intent.Component.Class.Type)).OnReceive (alarm.Context, alarm.Intent);
		}
	}

	public abstract class Service : Context
	{
		public virtual void OnCreate () { }
		public virtual void OnDestroy () { }
	}

	public abstract class IntentService : Service
	{
		protected abstract void OnHandleIntent (Intent intent);
	}

	public sealed class ActivityManager : Java.Lang.Object
	{
		public int MemoryClass => 0;
	}

	public sealed class Notification : Java.Lang.Object
	{
		internal string Title, Text;
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x8000000,
		CancelCurrent = 0x10000000,
		OneShot = 0x40000000,
	}

	public sealed class PendingIntent : Java.Lang.Object
	{
		internal Context Context;
		internal Intent Intent;
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Context = context, Intent = intent };
		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent { Context = context, Intent = intent };
	}

	public enum AlarmType
	{
		ElapsedRealtime = 3,
	}

	/// <summary>Keeps each alarm (on the elapsed-realtime clock) until the launcher takes it.</summary>
	public sealed class AlarmManager : Java.Lang.Object
	{
		internal static readonly AlarmManager Instance = new AlarmManager ();
		readonly List<(long At, PendingIntent Operation)> alarms = new List<(long, PendingIntent)> ();

		public void Set (AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			lock (alarms)
				alarms.Add ((triggerAtMillis, operation));
		}

		internal PendingIntent [] TakeDue (bool all)
		{
			lock (alarms) {
				var due = alarms.FindAll (a => all || a.At <= SystemClock.ElapsedRealtime ());
				alarms.RemoveAll (due.Contains);
				return due.ConvertAll (a => a.Operation).ToArray ();
			}
		}
	}
}

namespace Android.App.Job
{
	public enum BackoffPolicy
	{
		Linear = 0,
	}

	public enum NetworkType
	{
		Any = 1,
	}

	public sealed class JobParameters : Java.Lang.Object { }

	public abstract class JobService : Service
	{
		public abstract bool OnStartJob (JobParameters @params);
		public abstract bool OnStopJob (JobParameters @params);
		public void JobFinished (JobParameters @params, bool wantsReschedule) { }
	}

	/// <summary>Keeps each job by its id until the launcher takes it; scheduling answers success (1).</summary>
	public sealed partial class JobScheduler
	{
		internal static readonly JobScheduler Instance = new JobScheduler ();
		readonly Dictionary<int, JobInfo> jobs = new Dictionary<int, JobInfo> ();

		public int Schedule (JobInfo job)
		{
			lock (jobs)
				jobs [job.Id] = job;
			return 1;
		}

		public void Cancel (int jobId)
		{
			lock (jobs)
				jobs.Remove (jobId);
		}

		internal JobInfo [] TakeAll ()
		{
			lock (jobs) {
				var all = new JobInfo [jobs.Count];
				jobs.Values.CopyTo (all, 0);
				jobs.Clear ();
				return all;
			}
		}
	}

	public sealed partial class JobInfo
	{
		internal int Id;
		internal ComponentName Service;

		public sealed class Builder : Java.Lang.Object
		{
			readonly JobInfo job = new JobInfo ();
			public Builder (int jobId, ComponentName jobService) { job.Id = jobId; job.Service = jobService; }
			public Builder SetBackoffCriteria (long initialBackoffMillis, BackoffPolicy backoffPolicy) => this;
			public Builder SetRequiredNetworkType (NetworkType networkType) => this;
			public Builder SetRequiresCharging (bool requiresCharging) => this;
			public Builder SetRequiresDeviceIdle (bool requiresDeviceIdle) => this;
			public JobInfo Build () => job;
		}
	}
}

namespace Android.Widget
{
	public class RemoteViews : Java.Lang.Object
	{
		public RemoteViews (string packageName, int layoutId) { }
		public void SetTextViewText (int viewId, string text) { }
	}
}

namespace Android.Support.V4.App
{
	public partial class FragmentActivity
	{
		public FragmentActivity () { }
	}

	public class NotificationCompat : Java.Lang.Object
	{
		public abstract class Style : Java.Lang.Object { }

		public class BigTextStyle : Style
		{
			public BigTextStyle BigText (string cs) => this;
			public BigTextStyle SetBigContentTitle (string title) => this;
			public BigTextStyle SetSummaryText (string cs) => this;
		}

		public class Builder : Java.Lang.Object
		{
			readonly Notification notification = new Notification ();
			public Builder (Context context, string channelId) { }
			public Builder SetAutoCancel (bool autoCancel) => this;
			public Builder SetContentIntent (PendingIntent intent) => this;
			public Builder SetContentText (string text) { notification.Text = text; return this; }
			public Builder SetContentTitle (string title) { notification.Title = title; return this; }
			public Builder SetCustomContentView (Android.Widget.RemoteViews contentView) => this;
			public Builder SetLargeIcon (Android.Graphics.Bitmap icon) => this;
			public Builder SetSmallIcon (int icon) => this;
			public Builder SetStyle (Style style) => this;
			public Builder SetWhen (long when) => this;
			public Notification Build () => notification;
		}
	}

	public sealed class NotificationManagerCompat : Java.Lang.Object
	{
		public static NotificationManagerCompat From (Context context) => new NotificationManagerCompat ();
		public void Notify (int id, Notification notification) => Console.WriteLine ($"[Android stand-in] notification posted: {id} {notification.Title}: {notification.Text}");
		public void CancelAll () { }
	}
}

namespace Lime
{
	/// <summary>
	/// The engine's Android side: made once with the game's initializer, which runs when the activity is created
	/// (no GL surface waits here); the activity hands each lifecycle call on.
	/// </summary>
	public class ActivityDelegate
	{
		Action gameInitializer;

		public ActivityDelegate (Action gameInitializer)
		{
			this.gameInitializer = gameInitializer;
			Instance = this;
		}

		public static ActivityDelegate Instance { get; private set; }
		public Activity Activity { get; private set; }
		// No GL surface runs here.
		public Android.Views.View GameView => null;

		public void OnCreate (Activity activity, Bundle bundle)
		{
			Activity = activity;
			var initializer = gameInitializer;
			gameInitializer = null;
			initializer?.Invoke ();
		}

		public void OnStart () { }
		public void OnResume () => (Application.MainWindow as Window)?.Activate ();
		public void OnPause () => (Application.MainWindow as Window)?.Deactivate ();
		public void OnStop () { }
		public void OnDestroy () { }
		// The game's handler of the Back button (Application.TryHandleAndroidBackButton); the engine's back key presses it too.
		public static event Func<bool> BackButtonPressed;
		static ActivityDelegate () => Application.BackKeyPressed += () => BackButtonPressed?.Invoke ();
		public void OnBackPressed () => BackButtonPressed?.Invoke ();
		public void OnLowMemory () { }
		// Handed on to the game's handlers.
		public event Action<int, Result, Intent> ActivityResult;
		public void OnActivityResult (int requestCode, Result resultCode, Intent data) => ActivityResult?.Invoke (requestCode, resultCode, data);
		public void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
		// No system bars here to hide or show.
		public static void HideSystemUI () { }
		public static void ShowSystemUI () { }
	}
}
