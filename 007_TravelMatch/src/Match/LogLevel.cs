using System;

namespace Match
{
	/// <summary>
	/// Flags: levels are combined with |. All is -1, which sets every bit, including unnamed ones.
	/// </summary>
	[Flags]
	public enum LogLevel
	{
		None = 0,
		Debug = 1 << 0,
		Trace = 1 << 1,
		Info = 1 << 2,
		Warning = 1 << 3,
		Error = 1 << 4,
		Fatal = 1 << 5,
		GameBox = 1 << 6,
		Script = 1 << 7,
		Engine = 1 << 8,
		DataTracking = 1 << 9,
		BrainCloud = 1 << 10,
		M3Tests = 1 << 11,
		All = -1
	}
}
