using static System.FormattableString;

namespace Match
{
	/// <summary>
	/// Thin wrappers that always log at LogLevel.Debug, so they are dropped when AllowedLevels
	/// excludes Debug.
	/// </summary>
	public static class Debug
	{
		public static void Write(string message)
		{
			Logger.Write(LogLevel.Debug, message);
		}

		/// <summary>
		/// Calls ToString of specified object.
		/// </summary>
		public static void Write(object value)
		{
			Write(value.ToString());
		}

		/// <summary>
		/// Writes a debug message with format arguments.
		/// </summary>
		public static void Write(string msg, params object[] args)
		{
			Logger.Write(LogLevel.Debug, msg, args);
		}
	}
}
