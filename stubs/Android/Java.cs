// Stand-in for Mono.Android's Java classes (namespaces Java.Lang, Java.IO, Java.Util): peers that only keep
// their handle; no Java object is ever made, so a handle lookup always answers null.
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	public class Object : IJavaObject
	{
		public Object () { }
		public Object (IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
		public IntPtr Handle { get; private set; }
		public virtual JniPeerMembers JniPeerMembers => null;
		protected virtual IntPtr ThresholdClass => IntPtr.Zero;
		protected virtual Type ThresholdType => GetType ();
		protected void SetHandle (IntPtr value, JniHandleOwnership transfer) { Handle = value; }
		public void Dispose () { Dispose (true); }
		protected virtual void Dispose (bool disposing) { Handle = IntPtr.Zero; }
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;
		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;
	}

	public class Throwable : System.Exception, IJavaObject
	{
		public IntPtr Handle => IntPtr.Zero;
		public void Dispose () { }
	}

	public class Exception : Throwable { }

	public class Thread : Object
	{
		public interface IUncaughtExceptionHandler : IJavaObject
		{
			void UncaughtException (Thread t, Throwable e);
		}
	}

	public interface ICharSequence : IJavaObject { }
	public interface IRunnable : IJavaObject { }

	public sealed partial class String : Object, ICharSequence
	{
		public String (string value) { }
	}

	public abstract class Enum : Object
	{
		protected Enum (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	public sealed partial class Class : Object { }
	public sealed class Boolean : Object { }
	public sealed class Integer : Object { }
	public sealed class Long : Object { }
	public sealed class Float : Object { }
}

namespace Java.IO
{
	public interface ISerializable : IJavaObject { }
	public interface IExternalizable : ISerializable { }
	public interface IObjectInput : IJavaObject { }
	public interface IObjectOutput : IJavaObject { }
}

namespace Java.Util
{
	public class Date : Java.Lang.Object { }
	public class Hashtable : Java.Lang.Object { }
	public class Vector : Java.Lang.Object { }

	public class TimeZone : Java.Lang.Object
	{
		public static TimeZone Default => new TimeZone ();
		/// <summary>
		/// This is the host's .NET zone id, which on Windows is a Windows zone name; Java's getID
		/// gives a tz database name instead.
		/// </summary>
		public string ID => TimeZoneInfo.Local.Id;
	}
}

namespace Java.Util.Concurrent
{
	public class ConcurrentHashMap : Java.Lang.Object { }
}

namespace Org.Json
{
	public class JSONObject : Java.Lang.Object
	{
		/// <summary>
		/// Always null, even for a key that is present; Java's getString returns the value and
		/// throws for a missing name.
		/// </summary>
		public string GetString (string name) => null;
	}
}
