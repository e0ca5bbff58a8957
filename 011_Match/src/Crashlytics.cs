using System;

using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Foundation;
using ObjCRuntime;

namespace Match
{
	public static class Crashlytics
	{
		#region Objective-C interop

		[DllImport(Constants.FoundationLibrary, EntryPoint = "NSSetUncaughtExceptionHandler")]
		private static extern void NSSetUncaughtExceptionHandler(IntPtr handler);

		[DllImport(Constants.FoundationLibrary, EntryPoint = "NSGetUncaughtExceptionHandler")]
		private static extern IntPtr NSGetUncaughtExceptionHandler();

		#endregion

		#region Common C# Code

		class StackFrame
		{
			public string FileName;
			public int LineNumber;
			public string Class;
			public string Method;
		}

		private static List<StackFrame> GetStackFrames(Exception exception)
		{
			var result = new List<StackFrame>();

			var stackTrace = new System.Diagnostics.StackTrace(exception, true);

			var stackFrames = stackTrace.GetFrames();

			foreach (var frame in stackFrames ?? Array.Empty<System.Diagnostics.StackFrame>())
			{
				var method = frame.GetMethod();
				var type = method != null ? method.ReflectedType : null;
				var className = type != null ? type.FullName : null;
				var file = frame.GetFileName();

				// Without debug symbols there is no file name, so the class name is used instead.
				// Compiler-generated nested names such as "Ns.Foo+<Bar>d__3" are cut at "+<" to
				// give "Ns.Foo".
				if (file.IsNullOrWhiteSpace())
				{
					file = className ?? "(unknown file)";
					var cutoffIndex = file.IndexOf("+<");

					if (cutoffIndex > -1)
						file = file.Substring(0, cutoffIndex);
				}
				else
				{
					// Backslashes are normalized first so Path.GetFileName strips a Windows-style
					// build path down to the bare file name.
					file = System.IO.Path.GetFileName(file.Replace('\\', System.IO.Path.DirectorySeparatorChar));
				}

				result.Add(new StackFrame
				{
					FileName = file,
					LineNumber = frame.GetFileLineNumber(),
					Class = className == null ? "(unknown type)" : className,
					Method = method == null ? "(unknown method)" : GetFullNameForStackTrace(method)
				});
			}

			return result;
		}

		private static string GetFullNameForStackTrace(MethodBase mi)
		{
			// Try to output a reasonable approximation that looks
			// like C#. Output doesn't include method visibility
			// or modifiers (abstract, readonly etc). Currently it
			// also doesn't include property atributes like ref or out.

			var sb = new StringBuilder();
			var ci = mi.DeclaringType;

			// Closed generic types are mapped to their definition so the metadata-token search
			// below matches the declared method rather than a constructed instance.
			if (ci.IsGenericType && !ci.IsGenericTypeDefinition)
				ci = ci.GetGenericTypeDefinition();

			// Constructors are not returned by GetMethods, so for them the loop finds no match and
			// the original MethodBase is kept.
			foreach (var cur_mi in ci.GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
				if (cur_mi.MetadataToken == mi.MetadataToken)
				{
					mi = cur_mi;
					break;
				}

			sb.Append(mi.Name);

			if (mi.IsGenericMethod)
			{
				var args = mi.GetGenericArguments();
				sb.Append('[');

				for (var n = 0; n < args.Length; n++)
				{
					if (n > 0)
						sb.Append(',');

					sb.Append(args[n].Name);
				}

				sb.Append(']');
			}

			sb.Append(" (");
			var parms = mi.GetParameters();
			for (var i = 0; i < parms.Length; i++)
			{
				if (i > 0)
					sb.Append(", ");

				var pi = parms[i];
				var pt = pi.ParameterType;

				if (pt.IsGenericType && !pt.IsGenericTypeDefinition)
					pt = pt.GetGenericTypeDefinition();

				// Generic parameters print as their definition, for example
				// System.Collections.Generic.List`1[T] rather than the closed type.
				sb.Append(pt.ToString());

				if (pi.Name != null)
				{
					sb.Append(' ');
					sb.Append(pi.Name);
				}
			}

			sb.Append(')');

			return sb.ToString();
		}


		private class ParsedProxyThrowable : Exception
		{
			public ParsedProxyThrowable(string message, string stackTrace)
				:base(message)
			{
				this.stackTrace = stackTrace;
			}

			/// <summary>
			/// Overridden so the parsed Java trace is reported instead of the empty managed one.
			/// </summary>
			public override string StackTrace
			{
				get
				{
					return stackTrace;
				}
			}

			private readonly string stackTrace;
		}

		private static readonly Regex StackTraceRegex = new Regex(@"\s*at\s*(.*)\.(.*\(.*\))(.*?)\n");
		private static readonly Regex FileRegex = new Regex(@"in (\S+):(\d+)");

		public static void Log(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		#endregion

		#region Native Implementation

		/// <summary>
		/// Must run before the crash SDK initializes: whatever handler is installed at that moment
		/// is the one the SDK chains to, so the no-op handler ends up as its "previous" handler
		/// instead of the runtime default.
		/// </summary>
		public static void BeforeFabricInitialize()
		{
			// Fabric sets a custom exception handler and forwards all exception to the previous exception handler.
			// We want fabric to send all exceptions to Crashlytics but do not want Xamarin.iOS to handle uncaught exceptions.
			// So we set a dummy exception handler before we call Fabric and save the default one.
			// Then we restore the default handler after Fabric is initialized and keep the crashlytics exception handler.

			dummyHandlerPointer = Marshal.GetFunctionPointerForDelegate<UncaughtExceptionDelegate>(DummyUncaughtExceptionHandler);
			defaultExceptionHandler = NSGetUncaughtExceptionHandler();
			NSSetUncaughtExceptionHandler(dummyHandlerPointer);
		}

		public static void AfterFabricInitialize()
		{
			Firebase.Crashlytics.FIRCrashlytics.Crashlytics().SetUserID(Toolbox.GetRaveID());
			SetKey("ENV", Toolbox.GetExecutionEnvironment().ToString());
			// Order matters: read the SDK's handler before restoring the saved one, since the
			// restore call replaces it.
			crashlyticsExceptionHandler = NSGetUncaughtExceptionHandler();
			NSSetUncaughtExceptionHandler(defaultExceptionHandler);

			AppDomain.CurrentDomain.UnhandledException += (s, a) =>
			{
				if (a.ExceptionObject is Exception exception)
					HandleException(exception);
			};

			TaskScheduler.UnobservedTaskException += (s, a) => HandleException(a.Exception);
		}

		static void SetCommonInfo()
		{
			// An empty string is sent when no config is loaded, so the key is always present on
			// the report.
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey("Config version", new NSString(The.Config?.Version.ToString() ?? ""));
			var plugins = string.Join(", ", RavePlugins.GetUsedPlugins());
			// The key is only written when at least one plugin is in use.
			if (!string.IsNullOrEmpty(plugins))
				AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey("Social plugins", new NSString(plugins));
		}

		public static void RecordException(Exception exception)
		{
			Logger.Write(exception);
			SetCommonInfo();

			// Frames with no method name fall back to the class alone; otherwise they use
			// "Class.Method (params)".
			var crashlyticsStack = GetStackFrames(exception)
				.Select(frame => new Firebase.Crashlytics.StackFrame(string.IsNullOrEmpty(frame.Method) ? frame.Class :  frame.Class + "." + frame.Method, frame.FileName, frame.LineNumber))
				.ToList();

			// Each inner exception gets a marker frame (type name in place of the symbol, message
			// in place of the file, line 0), followed by its own frames, all appended to one flat
			// stack.
			for (var innerException = exception.InnerException; innerException != null; innerException = innerException.InnerException)
			{
				crashlyticsStack.Add(new Firebase.Crashlytics.StackFrame(innerException.GetType().ToString(), innerException.Message, 0));
				crashlyticsStack.AddRange(GetStackFrames(innerException).Select(frame => new Firebase.Crashlytics.StackFrame(string.IsNullOrEmpty(frame.Method) ? frame.Class :  frame.Class + "." + frame.Method, frame.FileName, frame.LineNumber)));
			}

			var model = new Firebase.Crashlytics.ExceptionModel(exception.GetType().ToString(), exception.Message)
			{
				StackTrace = crashlyticsStack.ToArray()
			};
			Firebase.Crashlytics.FIRCrashlytics.Crashlytics().RecordExceptionModel(model);
		}

		#endregion

		public static void CustomEvent(string name, Dictionary<string, object> attributes = null)
		{
			FirebaseAnalytics.LogEvent(name, attributes);
		}

		static NSDictionary<NSString, NSObject> ToNsDictionary(IDictionary<string, object> source)
		{
			if (source == null)
				return null;

			// The key and value collections are enumerated in matching order, so keys[i] pairs
			// with vals[i].
			var keys = new object[source.Keys.Count];
			var i = 0;
			foreach (var key in source.Keys)
			{
				keys[i] = key;
				i++;
			}

			var vals = new object[source.Values.Count];
			source.Values.CopyTo(vals, 0);

			return NSDictionary<NSString, NSObject>.FromObjectsAndKeys(vals, keys);
		}

		// Experimental logging :-/

		public static void Log(string msg)
		{
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().Log(msg);
		}


		public static void SetKey(string key, string value)
		{
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey(key, new NSString(value));
		}


		#region ObjC

		// To handle exceptions thrown by C# code we need to pass a static method with MonoPInvokeCallback
		// attribute and manual function pointer. Trampolines don't work here

		[MonoNativeFunctionWrapper]
		private delegate void UncaughtExceptionDelegate(IntPtr obj);

		/// <summary>
		/// Zero until BeforeFabricInitialize runs; if AfterFabricInitialize is called without it,
		/// this zero pointer is what gets installed as the handler.
		/// </summary>
		private static IntPtr	defaultExceptionHandler;
		private static IntPtr	crashlyticsExceptionHandler;
		/// <summary>
		/// Kept in a static field so the pointer stays reachable for as long as native code can
		/// call it.
		/// </summary>
		private static IntPtr	dummyHandlerPointer;

		[MonoPInvokeCallback(typeof (UncaughtExceptionDelegate))]
		private static void DummyUncaughtExceptionHandler(IntPtr obj)
		{
			// Do nothing.
			// defaultExceptionHandler will be set at AfterFabricInitialization step
		}

		#endregion

		#region C# Implementation

		private static void HandleException(Exception exception)
		{
			if (exception == null)
				return;

			// refreshing UserID for crashlytics on exception
			// it can happen that we got exception with wrong userID if user logged out and another
			// user logged in without process restart
			Firebase.Crashlytics.FIRCrashlytics.Crashlytics().SetUserID(Toolbox.GetRaveID());

			// Crashlytics has limited data transfer to card
			// we cannot send stack trace and text message fully because of these limitations
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey("managed exception stack trace", new NSString(exception.StackTrace ?? string.Empty));
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey("managed exception message", new NSString(exception.Message));
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey("managed exception", new NSString(exception.GetType().FullName));

			// Send the amount of texture memory being used
			AlreTia.Firebase.Crashlytics.bfgCrashlytics.GetInstance().SetCustomKey("Lime.CommonTexture.TotalMemoryUsed", new NSString(Lime.CommonTexture.TotalMemoryUsed.ToString()));

			// Log exception to the standard Match logger
			Logger.Write(exception.ToString());

			bool sendException = true;

			// Unwrap unhandled exceptions wrapped in an AggregateException
			while (exception is AggregateException)
			{
				exception = exception.InnerException;
			}

			// Objective-C exceptions surfacing as managed exceptions are not recorded here; the
			// keys and log line above are still written for them.
			if (exception is ObjCRuntime.ObjCException)
			{
				sendException = false;
			}

			if (sendException)
			{
				// Send exception to Crashlytics
				RecordException(exception);
			}
		} 

		#endregion

		public static void WriteLog(LogLevel level, string format, params object[] args)
		{
			// With no arguments the format string is used verbatim, so braces in a plain message
			// do not throw. Example: level Warning with "x={0}" and 5 gives "[Warning] x=5".
			var message = $"[{level}] {(args.Length == 0 ? format : string.Format(format, args))}";
			Log(message);
		}
	}

	class DummyUncaughtExceptionHandler : Java.Lang.Object, Java.Lang.Thread.IUncaughtExceptionHandler
	{
		public void UncaughtException(Java.Lang.Thread t, Java.Lang.Throwable e)
		{
		}
	}
}
