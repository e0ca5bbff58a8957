// Stand-in for the Mono.Android host classes that the game's Android files name (manifest attributes, broadcast
// receivers, intents, device folders): no Android system runs here, so nothing is delivered to a receiver and
// the system answers its type's default.
using System;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
		public bool HardwareAccelerated { get; set; }
		public Android.Content.PM.LaunchMode LaunchMode { get; set; }
		public bool MainLauncher { get; set; }
		public string Theme { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { }
		public string[] Categories { get; set; }
		public string DataHost { get; set; }
		public string DataPathPrefix { get; set; }
		public string DataScheme { get; set; }
	}
}

namespace Android.Content
{
	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
	}

	public class IntentFilter : Java.Lang.Object
	{
		/// <summary>
		/// The action passed here, and any passed to AddAction, is dropped; Android's IntentFilter
		/// keeps its actions and matches intents against them.
		/// </summary>
		public IntentFilter (string action) { }
		public void AddAction (string action) { }
	}
}

namespace Android.Content.Res
{
	public sealed class Configuration : Java.Lang.Object { }
	public sealed partial class Resources : Java.Lang.Object { }
}

namespace Android.App.Job
{
	public sealed partial class JobScheduler : Java.Lang.Object { }
	public sealed partial class JobInfo : Java.Lang.Object { }
}

namespace Android.Graphics
{
	public sealed class Bitmap : Java.Lang.Object { }

	public static class BitmapFactory
	{
		/// <summary>
		/// Always null, as if the resource could not be decoded; Android's DecodeResource returns
		/// the decoded bitmap.
		/// </summary>
		public static Bitmap DecodeResource (Android.Content.Res.Resources res, int id) => null;
	}
}

namespace Android.Views
{
	public interface IMenu : Android.Runtime.IJavaObject { }
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		KeyboardHidden = 0x20,
		Orientation = 0x80,
		ScreenSize = 0x400,
	}

	public enum LaunchMode
	{
		SingleTask = 2,
	}
}
