// Stand-in for the crash-report and analytics SDK classes (namespaces Firebase.Crashlytics, Firebase.Analytics) that
// 011 calls on iOS and whose binding is not in the tree. No native SDK runs: reports and events are logged and sent nowhere.
using CyvaRio;
using Foundation;

namespace Firebase.Crashlytics
{
	public class StackFrame : NSObject
	{
		public StackFrame (string symbol, string file, nint line) { }
	}

	public class ExceptionModel : NSObject
	{
		public ExceptionModel (string name, string reason) { }
		public StackFrame [] StackTrace { get; set; }
	}

	public class FIRCrashlytics : NSObject
	{
		static readonly FIRCrashlytics shared = new FIRCrashlytics ();
		public static FIRCrashlytics Crashlytics () => shared;
		public void SetUserID (string userId) => NativeSdk.Call ();
		public void RecordExceptionModel (ExceptionModel exceptionModel) => NativeSdk.Call ();
	}
}

namespace Firebase.Analytics
{
	public static class Analytics
	{
		public static void SetUserProperty (string value, string name) => NativeSdk.Call ();
		public static void LogEvent (string name, NSDictionary<NSString, NSObject> parameters) => NativeSdk.Call ();
		public static void SetAnalyticsCollectionEnabled (bool analyticsCollectionEnabled) => NativeSdk.Call ();
	}
}
