/*
 * Filters console log lines through a flag mask held by one shared instance, and saves that mask
 * to or loads it from a settings file in the documents directory.
 */
using System;
using System.IO;
using Yuzu;
using ConsolerColors = System.Console;

namespace Match
{
	public class ConsoleLogger
	{
		public static ConsoleLogger Instance { get; private set; } = new ConsoleLogger();

		[YuzuRequired] public LogLevel LogLevel = DefaultLogLevel;
		/// <summary>
		/// The bitwise complement of None, so every flag other than those in None is enabled.
		/// </summary>
		public const LogLevel DefaultLogLevel = ~LogLevel.None;

		public static string LogSettingsPath {
			get { return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), "LogSettings.json"); }
		}

		public static void WriteLog(LogLevel level, string format, params object[] args)
		{
			// A line is written when any bit of the level overlaps the mask.
			if ((Instance.LogLevel & level) != 0) {
				// Formatting happens only when args are present, so text containing braces but no
				// args is printed as is.
				var message = args.Length > 0 ? string.Format(format, args) : format;
				ConsolerColors.WriteLine($"[{level}] {message}");
			}
		}

		public void LoadSettings()
		{
			// A missing file leaves LogLevel unchanged, and so does a read error, which is only
			// logged.
			if (File.Exists(LogSettingsPath)) {
				try {
					LogLevel = The.Persistence.ReadFromFile<ConsoleLogger>(LogSettingsPath).LogLevel;
				} catch (Exception e) {
					Logger.Error("Failed to read LogSettings: " + e.Message);
				}
			}
		}

		public void SaveSettings()
		{
			try {
				The.Persistence.WriteToFile(LogSettingsPath, this);
			} catch (Exception e) {
				Logger.Error("Failed to save LogSettings: " + e.Message);
			}
		}

		public void RemoveSettings()
		{
			try {
				File.Delete(LogSettingsPath);
			} catch (Exception e) {
				Logger.Error("Failed to remove LogSettings: " + e.Message);
			}
		}
	}

}
