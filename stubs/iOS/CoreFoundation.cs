// Stand-in for Xamarin.iOS's CoreFoundation: nothing crosses to a native side, so a string handed over
// gets a fresh handle and nothing comes back.
using ObjCRuntime;

namespace CoreFoundation
{
	public class CFString
	{
		public static NativeHandle CreateNative (string value) => value == null ? NativeHandle.Zero : Handles.Next ();
		public static void ReleaseNative (NativeHandle handle) { }
		public static string FromHandle (NativeHandle handle) => Runtime.GetNSObject (handle)?.ToString ();
	}

	public class CFArray
	{
		public static string [] StringArrayFromHandle (NativeHandle handle) => null;
		public static T [] ArrayFromHandle<T> (NativeHandle handle) where T : class, INativeObject => null;
	}
}
