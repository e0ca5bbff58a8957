/*
 * ANSI escape sequences for bright console colors, and a formatter that wraps a log level name in
 * a color chosen by its severity.
 */
using ColoredConsole = System.Console;

namespace Match
{
	public static class ConsoleColors
	{
		public const string Normal = "\x1b[39m";
		public const string Red = "\x1b[91m";
		public const string Yellow = "\x1b[93m";
		public const string Blue = "\x1b[94m";
		public const string Green = "\x1b[92m";
		public const string Magenta = "\x1b[95m";
		public const string Cyan = "\x1b[96m";

		public static string FormatLevel(LogLevel level)
		{
			// Redirected output gets the plain name, so no escape codes reach files or pipes.
			if (ColoredConsole.IsOutputRedirected) {
				return level.ToString();
			}

			// Levels not listed below keep the Normal color, and the trailing Normal resets the
			// color after the name.
			string colorCode = ConsoleColors.Normal;
			switch (level) {
				case LogLevel.Error:
				case LogLevel.Fatal:
					colorCode = ConsoleColors.Red;
					break;
				case LogLevel.Warning:
					colorCode = ConsoleColors.Yellow;
					break;
				case LogLevel.Info:
				case LogLevel.Debug:
				case LogLevel.Trace:
					colorCode = ConsoleColors.Green;
					break;
				case LogLevel.Stats:
				case LogLevel.Analytics:
				case LogLevel.Persistence:
				case LogLevel.Localization:
				case LogLevel.Asset:
				case LogLevel.Http:
					colorCode = ConsoleColors.Cyan;
					break;
			}
			return colorCode + level.ToString() + ConsoleColors.Normal;
		}
	}
}
