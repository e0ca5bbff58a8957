/*
 * Static logging front that filters messages by the AllowedLevels flags and forwards the format
 * and arguments, unformatted, to OnWrite subscribers. Exceptions go straight to OnException
 * without level filtering. With no subscribers, nothing is written.
 */
using System;

namespace Match
{
	public class Logger
	{
		/// <summary>
		/// A level passes only when all its bits are set here, since WriteLog uses HasFlag.
		/// </summary>
		public static LogLevel AllowedLevels = LogLevel.All;

		public static event Action<LogLevel, string, object[]> OnWrite;
		public static event Action<Exception> OnException;

		#region Write methods

		/// <summary>
		/// A null object is written as "&lt;null&gt;".
		/// </summary>
		public static void Write(object obj)
		{
			if (obj == null) {
				Write("<null>");
				return;
			}
			Write(obj.ToString());
		}

		/// <summary>
		/// Messages without a level are logged at Trace.
		/// </summary>
		public static void Write(string format, params object[] args)
		{
			if (format == null) {
				Write("<null>");
				return;
			}
			WriteLog(LogLevel.Trace, format, args);
		}

		public static void Write(LogLevel level, string format, params object[] args)
		{
			// A null format is replaced by "<null>" at the same level.
			if (format == null) {
				Write(level, "<null>");
				return;
			}
			WriteLog(level, format, args);
		}

		public static void Info(string format, params object[] args)
		{
			WriteLog(LogLevel.Info, format, args);
		}

		public static void Debug(string format, params object[] args)
		{
			WriteLog(LogLevel.Debug, format, args);
		}

		public static void Warn(string format, params object[] args)
		{
			WriteLog(LogLevel.Warning, format, args);
		}

		public static void Error(string format, params object[] args)
		{
			WriteLog(LogLevel.Error, format, args);
		}

		public static void Fatal(string format, params object[] args)
		{
			WriteLog(LogLevel.Fatal, format, args);
		}

		public static void GameBox(string format, params object[] args)
		{
			WriteLog(LogLevel.GameBox, format, args);
		}

		public static void Script(string format, params object[] args)
		{
			WriteLog(LogLevel.Script, format, args);
		}

		public static void M3Tests(string format, params object[] args)
		{
			WriteLog(LogLevel.M3Tests, format, args);
		}

		/// <summary>
		/// Not filtered by AllowedLevels.
		/// </summary>
		public static void WriteException(Exception exception)
		{
			OnException?.Invoke(exception);
		}

		public static void DataTracking(string format, params object[] args)
		{
			WriteLog(LogLevel.DataTracking, format, args);
		}

		public static void BrainCloud(string format, params object[] args)
		{
			WriteLog(LogLevel.BrainCloud, format, args);
		}

		#endregion

		static void WriteLog(LogLevel level, string format, params object[] args)
		{
			// Filtered messages never reach subscribers, so args are not formatted for them.
			if (!AllowedLevels.HasFlag(level)) return;
			OnWrite?.Invoke(level, format, args);
		}
	}
}
