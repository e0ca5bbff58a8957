// Stand-in for Mono.Android's Android.* classes that the bindings name: peers that only keep their handle,
// with no Android host behind them.
using System;
using Android.Runtime;

namespace Android.Content
{
	public abstract partial class Context : Java.Lang.Object
	{
		protected Context (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public partial class Intent : Java.Lang.Object
	{
		public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
		public const string ActionScreenOff = "android.intent.action.SCREEN_OFF";
		public const string ActionScreenOn = "android.intent.action.SCREEN_ON";
		public const string ActionView = "android.intent.action.VIEW";

		public Intent (string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public ActivityFlags Flags { get; private set; }
		public Intent AddFlags (ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 0x20000000,
	}
	public class IntentSender : Java.Lang.Object { }
	public interface ISharedPreferences : IJavaObject { }
}

namespace Android.App
{
	public partial class Activity : Android.Content.Context
	{
		protected Activity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Support.V4.App
{
	public partial class FragmentActivity : Android.App.Activity
	{
		protected FragmentActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Net
{
	// A parsed link keeps its text.
	public abstract class Uri : Java.Lang.Object
	{
		/// <summary>
		/// Parse only stores the text, so a null string is accepted and ToString then gives null;
		/// Android's Uri.parse throws on a null string.
		/// </summary>
		public static Uri Parse (string uriString) => new StringUri { text = uriString };
		sealed class StringUri : Uri
		{
			internal string text;
			public override string ToString () => text;
		}
	}
}

namespace Android.OS
{
	public sealed partial class Bundle : Java.Lang.Object { }
	public class Handler : Java.Lang.Object { }
	public sealed class Parcel : Java.Lang.Object { }
}

namespace Android.Util
{
	public interface IAttributeSet : IJavaObject { }
}

namespace Android.Views
{
	public partial class View : Java.Lang.Object
	{
		protected View (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public interface IOnClickListener : IJavaObject { }
		public interface IOnLayoutChangeListener : IJavaObject { }
	}

	public abstract class ViewGroup : View
	{
		protected ViewGroup (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Widget
{
	public class Button : Android.Views.View
	{
		protected Button (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public class FrameLayout : Android.Views.ViewGroup
	{
		protected FrameLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public class LayoutParams : Java.Lang.Object { }
	}
}

namespace Org.Apache.Http
{
	public interface IHttpEntity : IJavaObject { }
	public interface IHttpResponse : IJavaObject { }
}
