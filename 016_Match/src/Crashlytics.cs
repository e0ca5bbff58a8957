/*
 * Routes managed .NET errors into Crashlytics on Android. BeforeFabricInitialize parks the default
 * Java handler behind a DummyUncaughtExceptionHandler, and AfterFabricInitialize keeps whatever
 * handler was installed in between, restores the old default and hooks three managed
 * unhandled-exception events. Each hooked exception first gets its message, type, stack, ABI list
 * and memory figures stored as custom keys. It is then turned into a Java Throwable by ToThrowable
 * and handed to the kept handler. RecordException reuses the same conversion for non-fatal
 * reports, and the class also forwards log lines and Answers events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;

#pragma warning disable CS1591

namespace Match
{
	public static class Crashlytics
	{
		/// <summary>
		/// Java default handler saved before the SDK starts and put back once it has.
		/// </summary>
		private static Java.Lang.Thread.IUncaughtExceptionHandler defaultExceptionHandler = null;
		/// <summary>
		/// Set only by AfterFabricInitialize; it is null before then, and HandleException calls it
		/// unconditionally, so the two initialize calls must run first.
		/// </summary>
		private static Java.Lang.Thread.IUncaughtExceptionHandler crashlyticsNativeHandler = null;

		public static void BeforeFabricInitialize()
		{
			defaultExceptionHandler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
			Java.Lang.Thread.DefaultUncaughtExceptionHandler = new DummyUncaughtExceptionHandler();
		}

		public static void AfterFabricInitialize()
		{
			crashlyticsNativeHandler = Java.Lang.Thread.DefaultUncaughtExceptionHandler;
			Java.Lang.Thread.DefaultUncaughtExceptionHandler = defaultExceptionHandler;

			// Android-side raises, AppDomain-level crashes and unobserved task faults each arrive
			// through their own event, and all three funnel into HandleException.
			AndroidEnvironment.UnhandledExceptionRaiser += (s, a) =>
			{
				HandleException(a.Exception);
			};

			AppDomain.CurrentDomain.UnhandledException += (s, a) =>
			{
				HandleException((Exception)a.ExceptionObject);
			};

			TaskScheduler.UnobservedTaskException += (s, a) =>
			{
				HandleException(a.Exception);
			};
		}

		/// <summary>
		/// Sends a non-fatal report: the exception is flattened by ToThrowable and logged directly,
		/// without going through the native crash handler.
		/// </summary>
		public static void RecordException(Exception e)
		{
			global::Com.Crashlytics.Android.Crashlytics.LogException(ToThrowable(e));
		}

		public static void Log(string msg)
		{
			global::Com.Crashlytics.Android.Crashlytics.Log(msg);
		}

		/// <summary>
		/// Formats with string.Format first, so braces in args are not reinterpreted by the SDK.
		/// </summary>
		public static void Log(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		/// <summary>
		/// Rebuilds a managed stack trace as file, line, class and method records for Java
		/// StackTraceElements. With no file info, the class name stands in for the file, cut at the
		/// first '+&lt;', so a nested type named Foo+&lt;Bar&gt;d__1 reports Foo.
		/// </summary>
		private static List<StackFrame> GetStackFrames(Exception exception)
		{
			List<StackFrame> frames = new List<StackFrame>();
			// GetFrames may return null, in which case the loop sees an empty array and the result
			// is an empty list.
			foreach (System.Diagnostics.StackFrame frame in new System.Diagnostics.StackTrace(exception, true).GetFrames() ?? new System.Diagnostics.StackFrame[0])
			{
				var method = frame.GetMethod();
				var type = (method != null) ? method.ReflectedType : null;
				var tname = (type != null) ? type.FullName : null;

				var filename = frame.GetFileName();
				if (filename.IsNullOrWhiteSpace())
				{
					filename = tname ?? "(unknown file)";
					var plusIndex = filename.IndexOf("+<");
					if (plusIndex > -1)
						filename = filename.Substring(0, plusIndex);
				}
				else
				{
					// Backslashes become the platform separator before GetFileName, so a path such
					// as C:\src\A.cs reduces to A.cs.
					filename = System.IO.Path.GetFileName(filename.Replace('\\', System.IO.Path.DirectorySeparatorChar));
				}

				frames.Add(new StackFrame
				{
					FileName = filename,
					LineNumber = frame.GetFileLineNumber(),
					Class = tname ?? "(unknown type)",
					Method = (method != null) ? GetFullNameForStackTrace(method) : "(unknown method)"
				});
			}

			return frames;
		}

		/// <summary>
		/// Produces text like "Name[T1,T2] (Type1 name1, Type2 name2)". A method of a closed
		/// generic type is swapped for the same method on the open definition, matched by
		/// MetadataToken, so List&lt;int&gt;.Add prints as "Add (T item)" rather than with int.
		/// </summary>
		private static string GetFullNameForStackTrace(System.Reflection.MethodBase mi)
		{
			var sb = new System.Text.StringBuilder();

			// Get generic method definition
			var declaringType = mi.DeclaringType;
			if (declaringType.IsGenericType && !declaringType.IsGenericTypeDefinition)
				declaringType = declaringType.GetGenericTypeDefinition();
			foreach (var method in declaringType.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			{
				if (method.MetadataToken == mi.MetadataToken)
				{
					mi = method;
					break;
				}
			}

			// Add method name
			sb.Append(mi.Name);

			// Add method generics
			if (mi.IsGenericMethod)
			{
				var gens = mi.GetGenericArguments();
				sb.Append("[");
				for (int j = 0; j < gens.Length; j++)
				{
					if (j > 0)
						sb.Append(",");
					sb.Append(gens[j].Name);
				}
				sb.Append("]");
			}

			// Add method params
			var ps = mi.GetParameters();
			sb.Append(" (");
			for (int j = 0; j < ps.Length; j++)
			{
				if (j > 0)
					sb.Append(", ");

				// Get generic parameter definition
				var paramType = ps[j].ParameterType;
				// Closed generic parameter types are reduced to their definitions too, so a
				// List<string> parameter prints as System.Collections.Generic.List`1[T].
				if (paramType.IsGenericType && !paramType.IsGenericTypeDefinition)
					paramType = paramType.GetGenericTypeDefinition();

				sb.Append(paramType);

				// Parameters without a name print their type alone.
				if (ps[j].Name != null)
				{
					sb.Append(" ");
					sb.Append(ps[j].Name);
				}
			}
			sb.Append(")");

			return sb.ToString();
		}

		private static readonly System.Text.RegularExpressions.Regex StackTraceRegex = new System.Text.RegularExpressions.Regex(@"\s*at\s*(.*)\.(.*\(.*\))(.*?)\n");
		private static readonly System.Text.RegularExpressions.Regex FileRegex = new System.Text.RegularExpressions.Regex(@"in (\S+):(\d+)");

		/// <summary>
		/// One frame's fields, in the shape passed to Java.Lang.StackTraceElement.
		/// </summary>
		private class StackFrame
		{
			public string FileName;
			public int LineNumber;
			public string Class;
			public string Method;
		}

		/// <summary>
		/// Logs a named Answers event; a null attribute map gives an event with no attributes.
		/// </summary>
		public static void CustomEvent(string name, Dictionary<string, object> attributes = null)
		{
			var e = new global::Com.Crashlytics.Android.Answers.Shim.KitEvent(name);
			e.PutAttributes(attributes);

			global::Com.Crashlytics.Android.Answers.Shim.AnswersOptionalLogger.Get().LogKitEvent(e);
		}

		/// <summary>
		/// Boxed .NET numbers become the matching Java boxed types so they stay numeric; decimal
		/// goes through its string form into BigDecimal, and everything else, including bool and
		/// byte, is sent as a string, with null values sent as null.
		/// </summary>
		public static void PutAttributes(this global::Com.Crashlytics.Android.Answers.Shim.KitEvent kitEvent, Dictionary<string, object> customAttributes)
		{
			if (customAttributes == null)
				return;
			foreach (KeyValuePair<string, object> attribute in customAttributes)
			{
				if (attribute.Value is Int32)
					kitEvent.PutAttribute(attribute.Key, Java.Lang.Integer.ValueOf((int)attribute.Value));
				else if (attribute.Value is Int64)
					kitEvent.PutAttribute(attribute.Key, Java.Lang.Long.ValueOf((long)attribute.Value));
				else if (attribute.Value is float)
					kitEvent.PutAttribute(attribute.Key, Java.Lang.Float.ValueOf((float)attribute.Value));
				else if (attribute.Value is double)
					kitEvent.PutAttribute(attribute.Key, Java.Lang.Double.ValueOf((double)attribute.Value));
				else if (attribute.Value is short)
					kitEvent.PutAttribute(attribute.Key, Java.Lang.Short.ValueOf((short)attribute.Value));
				else if (attribute.Value is sbyte)
					kitEvent.PutAttribute(attribute.Key, Java.Lang.Byte.ValueOf((sbyte)attribute.Value));
				else if (attribute.Value is decimal)
					kitEvent.PutAttribute(attribute.Key, new Java.Math.BigDecimal(attribute.Value.ToString()));
				else
					kitEvent.PutAttribute(attribute.Key, attribute.Value?.ToString());
			}
		}

		/// <summary>
		/// All custom keys are set first and the kept native handler is called last, so the keys
		/// are already stored when that handler receives the Throwable.
		/// </summary>
		private static void HandleException(Exception e)
		{
			if (e == null)
				return;

			// Log info about managed exception
			SetString("managed exception stack trace", e.StackTrace ?? string.Empty);
			SetString("managed exception message", e.Message);
			SetString("managed exception", e.GetType().FullName);
			SetString("LastLoadedImage", Lime.Texture2D.LastLoadedImagePath);
			SetString("SupportedABIs", string.Join(", ", Android.OS.Build.SupportedAbis));
			SetString("os.arch", Java.Lang.JavaSystem.GetProperty("os.arch"));
			SetMemoryInfo(e);

			// Log exception
			Lime.Logger.Error(e.ToString());

			// Handle exception
			crashlyticsNativeHandler.UncaughtException(Java.Lang.Thread.CurrentThread(), ToThrowable(e));
		}

		private static void SetString(string label, string value)
		{
			global::Com.Crashlytics.Android.Crashlytics.SetString(label, value);
		}

		/// <summary>
		/// Stores memory figures as custom keys, each as a readable size followed by the exact byte
		/// count. Any failure is caught and only logged, so HandleException still reaches the
		/// native handler.
		/// </summary>
		private static void SetMemoryInfo(Exception e)
		{
			try
			{
				Func<long, string> FormatBytes = (bytes) => string.Format("{0} ({1} bytes)", Toolbox.FormatBytes(bytes), bytes);

				var setInt64 = new Action<string, long>((label, bytes) =>
				{
					SetString(label, FormatBytes(bytes));
				});

				// ActivityManager per-process figures are in kilobytes, so they are multiplied by
				// 1024 and keyed "process:label"; 2048 KB is stored with 2097152 bytes.
				var setInt64AndProcessInfo = new Action<string, string, long>((process, label, kbytes) =>
				{
					SetString(process + ":" + label, FormatBytes(kbytes * 1024L));
				});

				var tm = GC.GetTotalMemory(false);
				setInt64("Mono.GC.TotalMemory", tm);

				var textures = Lime.TexturePool.Instance.GetTextureReferences()
					.Where(r => r.IsAlive)
					.Select(r => r.Target as Lime.ITexture);

				var texturesMemory = 0;
				foreach (var t in textures)
					texturesMemory += t.MemoryUsed;
				setInt64("Textures.TexturePool", texturesMemory);
				setInt64("Textures.TotalMemory", Lime.CommonTexture.TotalMemoryUsed);

				var runtime = Java.Lang.Runtime.GetRuntime();
				setInt64("Runtime: Used mem", runtime.TotalMemory() - runtime.FreeMemory());
				setInt64("Runtime: Max heap size", runtime.MaxMemory());
				// Room the Java heap still has: max minus current size plus free space in it; with
				// max 256 MB, total 100 MB and free 20 MB that gives 176 MB.
				setInt64("Runtime: Available heap size", runtime.MaxMemory() - runtime.TotalMemory() + runtime.FreeMemory());
				setInt64("Native: HeapAllocatedSize", Android.OS.Debug.NativeHeapAllocatedSize);
				setInt64("Native: NativeHeapFreeSize", Android.OS.Debug.NativeHeapFreeSize);
				setInt64("Native: NativeHeapSize", Android.OS.Debug.NativeHeapSize);

				var activity = Lime.ActivityDelegate.Instance?.Activity;
				if (activity != null)
				{
					var am = activity.GetSystemService(Android.Content.Context.ActivityService) as Android.App.ActivityManager;
					if (am != null)
					{
						var memoryInfo = new Android.App.ActivityManager.MemoryInfo();
						am.GetMemoryInfo(memoryInfo);
						setInt64("MemoryInfo: TotalMem", memoryInfo.TotalMem);
						setInt64("MemoryInfo: AvailMem", memoryInfo.AvailMem);
						setInt64("MemoryInfo: Threshold", memoryInfo.Threshold);
						SetString("MemoryInfo: lowMemory", memoryInfo.LowMemory.ToString());

						// The per-process breakdown is collected only for Lime exceptions and
						// out-of-memory errors.
						if (e is Lime.Exception || e is OutOfMemoryException)
						{
							var procs = am.RunningAppProcesses;
							// GetProcessMemoryInfo returns one entry per requested pid, so
							// memInfo[i] belongs to procs[i].
							var memInfo = am.GetProcessMemoryInfo(procs.Select(p => p.Pid).ToArray());

							for (int i = 0; i < memInfo.Length; i++)
							{
								var proc = procs[i];
								var mem = memInfo[i];
								setInt64AndProcessInfo(proc.ProcessName, "DalvikPrivateDirty", mem.DalvikPrivateDirty);
								setInt64AndProcessInfo(proc.ProcessName, "DalvikSharedDirty", mem.DalvikSharedDirty);
								setInt64AndProcessInfo(proc.ProcessName, "DalvikPss", mem.DalvikPss);
								setInt64AndProcessInfo(proc.ProcessName, "NativePrivateDirty", mem.NativePrivateDirty);
								setInt64AndProcessInfo(proc.ProcessName, "NativeSharedDirty", mem.NativeSharedDirty);
								setInt64AndProcessInfo(proc.ProcessName, "NativePss", mem.NativePss);
								setInt64AndProcessInfo(proc.ProcessName, "OtherPrivateDirty", mem.OtherPrivateDirty);
								setInt64AndProcessInfo(proc.ProcessName, "OtherSharedDirty", mem.OtherSharedDirty);
								setInt64AndProcessInfo(proc.ProcessName, "OtherPss", mem.OtherPss);
								setInt64AndProcessInfo(proc.ProcessName, "TotalPrivateDirty", mem.TotalPrivateDirty);
								setInt64AndProcessInfo(proc.ProcessName, "TotalSharedDirty", mem.TotalSharedDirty);
								setInt64AndProcessInfo(proc.ProcessName, "TotalPss", mem.TotalPss);
								setInt64AndProcessInfo(proc.ProcessName, "TotalPrivateClean", mem.TotalPrivateClean);
								setInt64AndProcessInfo(proc.ProcessName, "TotalSharedClean", mem.TotalSharedClean);
								setInt64AndProcessInfo(proc.ProcessName, "TotalSwappablePss", mem.TotalSwappablePss);
								foreach (var stat in new[] {
									"summary.java-heap",
									"summary.native-heap",
									"summary.code",
									"summary.stack",
									"summary.graphics",
									"summary.private-other",
									"summary.system",
									"summary.total-pss",
									"summary.total-swap" })
								{
									// Stats come back as strings and are treated as kilobytes like
									// the fields above; blank or missing ones are skipped.
									var str = mem.GetMemoryStat(stat);
									if (!str.IsNullOrWhiteSpace())
										setInt64AndProcessInfo(proc.ProcessName, stat, long.Parse(str));
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Lime.Logger.Error("failed to SetMemoryInfo" + ex.ToString());
			}
		}

		private static Exception ParseJavaProxyThrowable(Java.Lang.Throwable error)
		{
			var stackTrace = error.StackTrace.Substring(error.StackTrace.IndexOf(":"));
			var message = stackTrace.Substring(0, stackTrace.IndexOf("\n"));
			stackTrace = stackTrace.Substring(stackTrace.IndexOf("\n"));
			return new ParsedProxyThrowable(message, stackTrace);
		}

		/// <summary>
		/// AggregateException layers are peeled through InnerException, keeping only the first
		/// inner exception each time. A Java Throwable passes through unchanged; anything else
		/// becomes a new Throwable with the message, the rebuilt stack frames and, converted
		/// recursively, its inner exception as the cause.
		/// </summary>
		private static Java.Lang.Throwable ToThrowable(Exception exception)
		{
			while (exception is AggregateException)
				exception = exception.InnerException;

			var ret = exception as Java.Lang.Throwable;
			if (ret != null)
				return ret;

			ret = new Java.Lang.Throwable(exception.Message);
			var stackTrace = GetStackFrames(exception).Select(f => new Java.Lang.StackTraceElement(f.Class, f.Method, f.FileName, f.LineNumber));
			ret.SetStackTrace(stackTrace.ToArray());

			if (exception.InnerException != null)
				ret.InitCause(ToThrowable(exception.InnerException));

			return ret;
		}
	}
}
